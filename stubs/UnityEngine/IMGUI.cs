// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn: controls keep the
// keyboard focus by control name, a focused text field edits its TextEditor on KeyDown events carrying
// a character (and Backspace), and labels, text areas and fields record their text in
// StandIn.Loop.DrawnTexts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

    public class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool control { get; set; }
        public void Use() => type = EventType.Used;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public const float CharacterWidth = 7f, LineHeight = 16f;
        public string name = string.Empty;
        public RectOffset padding = new RectOffset();
        public RectOffset margin = new RectOffset();

        /// <summary>
        /// Size comes from fixed numbers: 7 pixels per character and a 16-pixel line, plus padding.
        /// Unity measures with the style's font, so widths will differ; for example, "abc" with no
        /// padding is always 21 by 16 here.
        /// </summary>
        public Vector2 CalcSize(GUIContent content) =>
            new Vector2((content.text ?? string.Empty).Length * CharacterWidth + padding.horizontal, LineHeight + padding.vertical);

        public static implicit operator GUIStyle(string styleName) => GUI.skin.GetStyle(styleName);
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle { name = "label" };
        /// <summary>The label style, or a plain default style of that name.</summary>
        public GUIStyle GetStyle(string styleName) =>
            string.Equals(styleName, "label", StringComparison.OrdinalIgnoreCase) ? label : new GUIStyle { name = styleName };
    }

    public sealed class GUILayoutOption { }

    public class TextEditor
    {
        string textValue = string.Empty;
        public int cursorIndex, selectIndex;

        public string text
        {
            get => textValue;
            set
            {
                textValue = value ?? string.Empty;
                cursorIndex = Math.Min(cursorIndex, textValue.Length);
                selectIndex = Math.Min(selectIndex, textValue.Length);
            }
        }

        public void MoveTextEnd() => cursorIndex = selectIndex = textValue.Length;

        // Replaces the selection (or inserts at the cursor) with the typed text.
        internal void Type(string typed)
        {
            int start = Math.Min(cursorIndex, selectIndex), end = Math.Max(cursorIndex, selectIndex);
            textValue = textValue.Substring(0, start) + typed + textValue.Substring(end);
            cursorIndex = selectIndex = start + typed.Length;
        }

        internal void Backspace()
        {
            if (cursorIndex != selectIndex) Type(string.Empty);
            else if (cursorIndex > 0) { selectIndex = cursorIndex - 1; Type(string.Empty); }
        }
    }

    public static class GUIUtility
    {
        static readonly Dictionary<int, object> states = new Dictionary<int, object>();
        public static int keyboardControl { get; set; }

        public static object GetStateObject(Type type, int controlID)
        {
            if (!states.TryGetValue(controlID, out var state) || !type.IsInstanceOfType(state))
                states[controlID] = state = Activator.CreateInstance(type);
            return state;
        }

        internal static void Reset() { states.Clear(); keyboardControl = 0; }
    }

    public static class GUILayoutUtility
    {
        /// <summary>
        /// Always returns the same 100 by 16 rect at the origin. Unity returns the rect of the last
        /// layout control drawn.
        /// </summary>
        public static Rect GetLastRect() => new Rect(0, 0, 100f, GUIStyle.LineHeight);
    }

    public static class GUI
    {
        static string nextControlName, focusedName = string.Empty;
        static int controlCount;
        static GUISkin skinValue;

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get => skinValue ?? (skinValue = ScriptableObject.CreateInstance<GUISkin>());
            set => skinValue = value;
        }

        public static void SetNextControlName(string name) => nextControlName = name;
        public static string GetNameOfFocusedControl() => focusedName;
        public static void FocusControl(string name) => focusedName = name ?? string.Empty;

        internal static void BeginPass() => controlCount = 0;

        internal static void ResetState()
        {
            nextControlName = null;
            focusedName = string.Empty;
            skinValue = null;
            color = Color.white;
            GUIUtility.Reset();
        }

        internal static string TextField(string text, bool multiline)
        {
            int id = ++controlCount;
            string name = nextControlName;
            nextControlName = null;
            if (string.IsNullOrEmpty(name) || name != focusedName) return text;

            GUIUtility.keyboardControl = id;
            var editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
            editor.text = text;
            var e = Event.current;
            if (e != null && e.type == EventType.KeyDown)
            {
                if (e.keyCode == KeyCode.Backspace) { editor.Backspace(); e.Use(); }
                else if (e.character != '\0' && (multiline || (e.character != '\n' && e.character != '\r'))) { editor.Type(e.character.ToString()); e.Use(); }
            }
            return editor.text;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The expand argument is ignored and the option carries nothing, because this stub does no
        /// layout.
        /// </summary>
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();

        /// <summary>
        /// Areas, groups, spaces and scroll views have empty bodies here, so nothing is laid out or
        /// clipped. In Unity these calls place and clip the controls inside them.
        /// </summary>
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        static void Drawn(string control, string text) => StandIn.Loop.DrawnTexts.Add(new KeyValuePair<string, string>(control, text));

        public static void Label(string text, params GUILayoutOption[] options) => Drawn("Label", text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Drawn("Label", text);

        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Drawn("TextArea", text);
            return GUI.TextField(text, true);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            string result = GUI.TextField(text, false);
            Drawn("TextField", result);
            return result;
        }
    }
}
