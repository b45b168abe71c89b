using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     Store animator parameters then sets them back when re-enabling the component.
///     You application should be when you disable & enable again a GameObject containing an Animator. It is destroying many
///     times parameters fading by enabling again the gameObject and the Animator has resetted params. Caution that unity
///     animator has a null reference but does not really store anything until the animator componenet is enabled the game
///     object at least once.
/// </summary>
[RequireComponent(typeof(Animator))]
public class SetAnimatorParamsOnEnable : MonoBehaviour
{
    /// <summary>
    /// Only float parameters are kept, and only the last value saved under each name.
    /// </summary>
    private Dictionary<string, float> _floatParams = new Dictionary<string, float>();

    private Animator _animator;

    [Space(10)]
    public SetAnimatorParamsOnEnableDebug DbgDataSetAnimatorParamsOnEnable;
    
    protected void Awake()
	{
        // Awake runs before the first OnEnable, so the cached animator is already set there.
        _animator = GetComponent<Animator>();
	}

    protected void OnEnable()
    {
        // animator not null
        if (_animator != null)
        {
            // Saved values are reapplied on every enable, because the Animator has reset its
            // parameters by then.
            RestoreParams();
        }        
    }

    public void SaveParam (string id, float val) {
        _floatParams[id] = val;
    }

    public void RestoreParams () {
        _floatParams.ForEach((k, v) => _animator.SetFloat(k, v));
    }

    [System.Serializable]
    public class SetAnimatorParamsOnEnableDebug
    {
    
    }
}
