/*
 * Writes a console message, with this component as context, each time it is enabled or disabled.
 */
using System;
using UnityEngine;

public class TestEnable : MonoBehaviour
{
    [Serializable]
    public class TestEnableDebug
    {
        
    }
    public TestEnableDebug CustomDebug;
    
    protected void OnEnable() {
        Debug.Log("Enabled", this);
    }

    protected void OnDisable() {
        Debug.Log("Disabled", this);
    }
}
