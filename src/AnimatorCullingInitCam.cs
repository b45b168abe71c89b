/*
 * Deactivates its own GameObject half a second after Start has run, checking the elapsed game time
 * in every Update.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class AnimatorCullingInitCam : MonoBehaviour
{
    private const float _delayBeforeDeactivation = 0.5f;

    /// <summary>
    /// -1 marks that Start has not recorded a time yet, so Update does nothing until it has.
    /// </summary>
    private float _startTime = -1.0f;
    
    protected void Start()
    {
        _startTime = Time.time;
    }

    protected void Update()
    {
        if (_startTime == -1.0f)
        {
            return;
        }
        
        if (Time.time >= _startTime + _delayBeforeDeactivation)
        {
            gameObject.SetActive(false);
        }
    }

    [System.Serializable]
    public class AnimatorCullingInitCamDebug
    {
    
    }
    public AnimatorCullingInitCamDebug CustomDebug;
}
