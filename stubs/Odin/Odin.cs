// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization): the serialized base
// classes and the inspector attributes. There is no inspector: the attributes only carry their arguments,
// and the serialized bases are the engine's MonoBehaviour and ScriptableObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Unlike Odin's class, which serializes fields Unity cannot (such as dictionaries) with its
    /// own serializer, this stub adds nothing to MonoBehaviour.
    /// </summary>
    public class SerializedMonoBehaviour : MonoBehaviour { }

    public class SerializedScriptableObject : ScriptableObject { }

    public enum InfoMessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class InfoBoxAttribute : Attribute
    {
        /// <summary>
        /// This stub discards its arguments, while Odin's attribute keeps them for its inspector.
        /// </summary>
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIfMemberName = null) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string valuesGetter) { }
        public bool IsUniqueList { get; set; }
        public bool AppendNextDrawer { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ListDrawerSettingsAttribute : Attribute
    {
        public string CustomAddFunction { get; set; }
        public string OnBeginListElementGUI { get; set; }
        public string OnEndListElementGUI { get; set; }
        public string ListElementLabelName { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TitleAttribute : Attribute
    {
        public TitleAttribute(string title, string subtitle = null) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideLabelAttribute : Attribute { }

    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;
        public ValueDropdownItem(string text, T value) { Text = text; Value = value; }
    }

    public class ValueDropdownList<T> : List<ValueDropdownItem<T>>
    {
        public void Add(string text, T value) => Add(new ValueDropdownItem<T>(text, value));
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}
