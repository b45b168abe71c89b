/*
 * UnityEvent subclasses for bool, string, float and int arguments, marked Serializable so they can
 * be inspector fields.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace CydaRex
{
    [Serializable] public class BoolEvent		: UnityEvent<bool>			{}
    [Serializable] public class StringEvent		: UnityEvent<string>		{}
    [Serializable] public class FloatEvent		: UnityEvent<float>			{}
    [Serializable] public class IntEvent		: UnityEvent<int>			{}
}
