using System;
using System.Collections.Generic;
using System.Reflection;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using CydaRex.Debugging;
using CydaRex.Localization.ScriptableObjects;

namespace CydaRex.Localization.Fonts
{
    /// <summary>
    /// Swaps the styles of registered texts for versions generated from the current font assembly,
    /// using reflection on TextMeshPro internals; Init must run before any other call, since the
    /// cached reflection members and the style sheet start null.
    /// </summary>
    public static class TMP_StyleHacker
    {
        // Cached variables to speed up assignments.
        private static FieldInfo fieldInfoStyleSheetStyleList = null;
        /// <summary>
        /// Rebuilds the style sheet's lookup dictionary, so edits made to the style list take
        /// effect.
        /// </summary>
        private static MethodInfo methodInfoStyleSheetLoadStyleDictionaryInternal = null;
        /// <summary>
        /// Non-public TMP_Style constructor taking a name, an opening tag and a closing tag.
        /// </summary>
        private static ConstructorInfo constructorInfoStyle = null;

        // Registered texts and the StyleSheet assigned to them.
        private static HashSet<TMP_Text> registeredTexts = new HashSet<TMP_Text>();
        /// <summary>
        /// One shared sheet assigned to every registered text, so a single edit updates them all.
        /// </summary>
        private static TMP_StyleSheet styleSheet = null;

        // Style Override Datas
        private static List<StyleOverrideDatas> stylesOverrideDatas = new List<StyleOverrideDatas>();


        // Public fonctions
        public static void UnregisterText(TMP_Text text)
        {
            // Texts that are destroyed should be removed here, otherwise later refreshes still
            // mark them dirty.
            registeredTexts.Remove(text);
        }

        /// <summary>
        /// Registering the same text twice is harmless because the set ignores duplicates.
        /// </summary>
        public static void AssignStyleSheet(TMP_Text text)
        {
            // Can't edit styles with TMP Essentialds, so do nothing
            if (!FontSettings.CanOverrideStyles)
                return;

            // Replace StyleSheets
            text.styleSheet = styleSheet;

            // Register the text, to request future updates
            registeredTexts.Add(text);

            // Request an update
            text.SetAllDirty();
        }

        public static void Init()
        {
            // Can't edit styles with TMP Essentialds, so do nothing
            if (!FontSettings.CanOverrideStyles)
                return;

            // Pre-cache FieldInfo and MethodInfo
            fieldInfoStyleSheetStyleList = typeof(TMP_StyleSheet).GetField("m_StyleList", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reflection lookups return null when the member does not exist, and the later Invoke
            // and GetValue calls then throw.
            methodInfoStyleSheetLoadStyleDictionaryInternal = typeof(TMP_StyleSheet).GetMethod("LoadStyleDictionaryInternal", BindingFlags.NonPublic | BindingFlags.Instance);
            constructorInfoStyle = typeof(TMP_Style).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(string), typeof(string), typeof(string) }, null);

            // Create the new StyleSheet
            styleSheet = ScriptableObject.CreateInstance<TMP_StyleSheet>();

            // Fill the first styleSheet with all the default styles
            var oldStyleList = (List<TMP_Style>)fieldInfoStyleSheetStyleList.GetValue(TMP_Settings.defaultStyleSheet);
            // CreateInstance leaves the private list empty; the defaults are copied into it so
            // styles that are not overridden keep working.
            var newStyleList = (List<TMP_Style>)fieldInfoStyleSheetStyleList.GetValue(styleSheet);
            foreach (var oldStyle in oldStyleList)
            {
                // The same TMP_Style instances are shared with the default sheet, which is why
                // overrides replace entries instead of editing them.
                newStyleList.Add(oldStyle);
            }

            // Generate Datas to override Tags
            GenerateStyleOverrideDatas();

            // Assign StyleSheet
            RefreshStyleSheet();
        }

        /// <summary>
        /// Call after the font assembly index changes; styles whose generated data is not valid
        /// keep their previous tags.
        /// </summary>
        public static void RefreshStyleSheet()
        {
            // Can't edit styles with TMP Essentialds, so do nothing
            if (!FontSettings.CanOverrideStyles)
                return;

            // Apply all the modified tags
            for (int i = 0; i < stylesOverrideDatas.Count; i++)
            {
                // Generate Datas in override TMP Tags
                StyleOverrideDatas.Style style = stylesOverrideDatas[i].GenerateStyleDatas(FontManager.CurrentFontAssemblies[FontManager.FontAssemblyIndex]);

                // The dictionary is rebuilt after each replacement rather than once after the
                // loop.
                if (style.IsValid())
                {
                    // Modify TMP Tags
                    TMPStyleSheet_AddOrReplaceStyle(style.StyleKey, style.OpenTag, style.CloseTag);
                    TMPStyleSheet_ApplyStyleChanges();
                }
            }

            // Request an update
            RefreshAllTMProUGUIObjects();
        }

        /// <summary>
        /// Appends without clearing, so calling Init twice would duplicate every override entry.
        /// </summary>
        private static void GenerateStyleOverrideDatas()
        {
            for (int i = 0; i < FontSettings.StylesOverridable.Count; i++)
            {
                FontSettings.EditorStyleOverrideDatas editorStyleOverrideDatas = FontSettings.StylesOverridable[i];
                StyleOverrideDatas tagOverrideData = new StyleOverrideDatas(editorStyleOverrideDatas.StyleKey,
                    editorStyleOverrideDatas.MaterialCategory, editorStyleOverrideDatas.Importance);

                stylesOverrideDatas.Add(tagOverrideData);
            }
        }

        private static void TMPStyleSheet_AddOrReplaceStyle(string styleName, string openingTag, string closingTag)
        {
            // The new style's hashCode is derived from its name, and that hash is what the
            // replacement below matches on.
            TMP_Style newStyle = (TMP_Style)constructorInfoStyle.Invoke(new object[] { styleName, openingTag, closingTag });

            var styleList = (List<TMP_Style>)fieldInfoStyleSheetStyleList.GetValue(styleSheet);

            for (int i = 0; i < styleList.Count; i++)
            {
                // Only the first match is removed, which keeps the list to one entry per style
                // name.
                if (styleList[i].hashCode == newStyle.hashCode)
                {
                    styleList.RemoveAt(i);
                    break;
                }
            }

            // Appended whether or not a match was found, so a new key adds a style.
            styleList.Add(newStyle);
        }

        private static void TMPStyleSheet_ApplyStyleChanges()
        {
            // Without this the text still resolves the old tags from the cached dictionary.
            methodInfoStyleSheetLoadStyleDictionaryInternal.Invoke(styleSheet, null);
        }

        private static void RefreshAllTMProUGUIObjects()
        {
            foreach (var text in registeredTexts)
            {
                // Dirtying forces each text to re-parse its content against the updated sheet.
                text.SetAllDirty();
            }
        }
    }
}
