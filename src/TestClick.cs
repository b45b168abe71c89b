/*
 * Logs "Clicked" through TPDebug.Log, with this component as context, whenever OnClick is called.
 */
using UnityEngine;
using CydaRex;
public class TestClick : MonoBehaviour
{
    [System.Serializable]
    public class TestEnableDebug
    {
        
    }
    public TestEnableDebug CustomDebug;
    
    public void OnClick () {
        TPDebug.Log("Clicked", this);
    }
}
