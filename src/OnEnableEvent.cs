/*
 * Invokes a serialized UnityEvent each time the component is enabled, first activation included.
 * _OnEnable creates the event when the serialized field is null, so listeners can always be added.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class OnEnableEvent : MonoBehaviour
{
    [SerializeField] private UnityEvent _onEnable;

    [Space(10)] public OnEnableEventDebug DbgDataOnEnableEvent;

    protected void OnEnable()
    {
        _OnEnable.Invoke();
    }

    public UnityEvent _OnEnable {
        get {
            if (_onEnable == null)
            {
                _onEnable = new UnityEvent();
            }

            return _onEnable;
        }
    }
    
    [Serializable]
    public class OnEnableEventDebug
    {
    }
}
