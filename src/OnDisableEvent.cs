/*
 * Invokes a serialized UnityEvent whenever the component is disabled, running listeners set in the
 * inspector or added through _OnDisable. The getter creates the event when the field is null, so
 * callers never get null.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class OnDisableEvent : MonoBehaviour
{
    [SerializeField] private UnityEvent _onDisable;

    [Space(10)] public OnDisableEventDebug DbgDataOnDisableEvent;

    protected void OnDisable()
    {
        _OnDisable.Invoke();
    }

    public UnityEvent _OnDisable {
        get {
            if (_onDisable == null)
            {
                _onDisable = new UnityEvent();
            }

            return _onDisable;
        }
    }
    
    [Serializable]
    public class OnDisableEventDebug
    {
    }
}
