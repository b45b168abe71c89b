/*
 * Holds the project-wide localization font configuration. It is loaded lazily from Resources as a
 * singleton and exposed through static properties that font assemblies and EditorFontsUtility
 * read. It maps groups of language names to font assemblies, names a default font assembly,
 * language and material category, lists the material categories each importance level needs, and
 * holds style override entries. Inspector helpers fill dropdowns from the categories text file,
 * the language id source and the TextMeshPro default style sheet. Context-menu actions write the
 * categories file and bake missing materials into every configured font assembly.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace CydaRex.Localization.ScriptableObjects
{
    [CreateAssetMenu(fileName = "FontSettings", menuName = "TP Lib/Localization/FontSettings", order = -800)]
    public class FontSettings : SerializedScriptableObject
    {
        /// <summary>
        /// Stays null until the first read of Instance loads the asset.
        /// </summary>
        private static FontSettings instance;

        /// <summary>
        /// Wraps a language name. The two implicit conversions let a LanguageKey and a string be
        /// used in place of each other, and GetLanguageIds supplies the dropdown choices.
        /// </summary>
        [Serializable]
        public struct LanguageKey
        {
            public string LanguageName;

            public IEnumerable<string> GetLanguageIds()
            {
                return LocalizationUtils.GetLanguageIds();
            }

            public LanguageKey(string languageName)
            {
                LanguageName = languageName;
            }

            public static implicit operator string(LanguageKey languageKey)
            {
                return languageKey.LanguageName;
            }

            public static implicit operator LanguageKey(string d)
            {
                return new LanguageKey(d);
            }
        }

        /// <summary>
        /// Represents one inspector element: a set of language names that share a list of font
        /// assemblies. Languages joins the names to form the element label. Elements created
        /// through AddLanguageAndFontAssembly start with both lists empty.
        /// </summary>
        [Serializable]
        public struct EditorLanguageFontAssembly
        {
            [HideLabel()]
            public List<string> LanguageNames;

            public List<EditorFontAssembly> FontAssemblies;

            public string Languages => string.Join(", ", LanguageNames);

            public IEnumerable<string> GetLanguageIds()
            {
                return LocalizationUtils.GetLanguageIds();
            }
        }
        /// <summary>
        /// Represents one style override entry, combining a style name from the default TextMeshPro
        /// style sheet, a material category and an importance level.
        /// </summary>
        [Serializable]
        public struct EditorStyleOverrideDatas
        {
            public string StyleKey;
            public string MaterialCategory;

            public int Importance;

            public IEnumerable<string> GetMaterialCategories()
            {
                return EditorFontsUtility.GetMaterialsCategories();
            }

            public IEnumerable<string> GetStyleKeys()
            {
                return EditorFontsUtility.GetStyleNames();
            }
        }
        /// <summary>
        /// Holds the categories required at one importance level. The EditorFontAssets checks find
        /// the entry whose Importance matches theirs, and CurrentLangueName supplies list labels
        /// such as "Importance 2".
        /// </summary>
        [Serializable]
        public class EditorMaterialsDictionnary
        {
            public int Importance;

            [ValueDropdown("GetMaterialCategories", IsUniqueList = true, AppendNextDrawer = true)]
            public List<string> MaterialCategories;

            public string CurrentLangueName => "Importance " + Importance;

            public IEnumerable<string> GetMaterialCategories()
            {
                return EditorFontsUtility.GetMaterialsCategories();
            }
        }

        /// <summary>
        /// Every static accessor except IsActivated reads through Instance without a null check.
        /// They throw NullReferenceException if no asset exists at Resources/Loc/FontSettings.
        /// </summary>
        public static bool CanOverrideStyles => Instance.canOverrideStyles;

        public static EditorFontAssembly DefaultFontAssembly => Instance.defaultFontAssembly;

        public static string DefaultLanguage => Instance.defaultLanguage;

        public static string DefaultMaterialCategory => Instance.defaultMaterialCategory;

        /// <summary>
        /// The only accessor that handles a missing asset, returning false in that case.
        /// </summary>
        public static bool IsActivated => Instance != null && Instance.activateLocalizedFonts;

        public static List<EditorLanguageFontAssembly> LanguagesAndFontAssemblies => Instance.languagesAndFontAssemblies;

        public static bool LanguageCanSupportsMultipleFontAssembly => Instance.languageCanSupportsMultipleFontAssembly;

        public static List<EditorMaterialsDictionnary> MaterialsByImportances => Instance.materialsByImportance;

        public static List<EditorStyleOverrideDatas> StylesOverridable => Instance.stylesOverridable;

        /// <summary>
        /// Unity's overloaded == also treats a destroyed asset as null, so the asset is reloaded in
        /// that case. The load path "Loc/FontSettings" corresponds to
        /// Constants.FontSettingsFullPath under Assets/Resources.
        /// </summary>
        public static FontSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<FontSettings>("Loc/FontSettings");
                }

                return instance;
            }
        }

        [SerializeField]
        private bool activateLocalizedFonts = true;
        [SerializeField]
        private bool languageCanSupportsMultipleFontAssembly;

        /// <summary>
        /// The custom add function creates elements with empty lists so that later code can append
        /// to them. Each element is drawn inside a box by the Begin and End methods, and its label
        /// comes from Languages.
        /// </summary>
        [SerializeField]
        [ListDrawerSettings(CustomAddFunction = "AddLanguageAndFontAssembly", OnBeginListElementGUI = "BeginDrawChoppingBlockElement", OnEndListElementGUI = "EndDrawChoppingBlockElement", ListElementLabelName = "Languages")]
        private List<EditorLanguageFontAssembly> languagesAndFontAssemblies = new List<EditorLanguageFontAssembly>();

        [Title("Literal Text Overridable Settings", "If Can Override Styles is not checked, all styles will be overriden by defaults Settings")]
        [SerializeField]
        [ListDrawerSettings(OnBeginListElementGUI = "BeginDrawChoppingBlockElement", OnEndListElementGUI = "EndDrawChoppingBlockElement", ListElementLabelName = "StyleKey")]
        private bool canOverrideStyles;

        [SerializeField]
        private List<EditorStyleOverrideDatas> stylesOverridable = new List<EditorStyleOverrideDatas>();
        /// <summary>
        /// BakeMaterials takes the importance levels and per-importance categories from this
        /// assembly and copies its materials into the other assemblies.
        /// </summary>
        [SerializeField]
        private EditorFontAssembly defaultFontAssembly;
        [SerializeField]
        private string defaultLanguage;
        [SerializeField]
        [ValueDropdown("GetCategories", IsUniqueList = true)]
        private string defaultMaterialCategory;

        /// <summary>
        /// AddMaterial numbers each new entry by the current list count, giving 0, 1, 2 and so on.
        /// Removing or editing entries can leave gaps or repeats, and lookups by Importance then
        /// use the first match.
        /// </summary>
        [SerializeField]
        [ListDrawerSettings(CustomAddFunction = "AddMaterial", OnBeginListElementGUI = "BeginDrawChoppingBlockElement", OnEndListElementGUI = "EndDrawChoppingBlockElement", ListElementLabelName = "CurrentLangueName")]
        private List<EditorMaterialsDictionnary> materialsByImportance = new List<EditorMaterialsDictionnary>();

        /// <summary>
        /// This static message buffer is rebuilt on every call to
        /// ShowMultipleFontAssembliesForLanguage.
        /// </summary>
        private static string languagesWithMultipleFontAssembliesText = string.Empty;

        /// <summary>
        /// Writes the categories file that GetMaterialsCategories later loads from Resources path
        /// "Loc/MaterialsCategories" and splits into one category per line. File.CreateText
        /// replaces any existing content with the three fixed categories written here.
        /// </summary>
        [ContextMenu("Generate Materials Category TextFile")]
        public void GenerateMaterialsCategoryTextFile()
        {
            string path = EditorFontsUtility.Constants.MaterialCategoriesFullPath;

            if (!File.Exists(path))
            {
                // Takes everything before the last '/', so the folder is "Assets/Resources/Loc".
                string folderPath = path.Substring(0, path.LastIndexOf('/'));

                if (!string.IsNullOrEmpty(folderPath) && !Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                    TPDebug.LogWarning($"Path {folderPath} didn't exist, so it had to be created.", null);
                }
            }

            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine("Default");
                sw.WriteLine("Outline");
                sw.WriteLine("BigOutline");
            }

            TPDebug.Log($"Success ! You created your Materials Categories text file at path : {path}", null);
        }

        /// <summary>
        /// Baking covers every font assembly in every language group that has at least one font
        /// asset. For each importance level where an assembly has a font asset, it adds copies of
        /// the default assembly's materials for any categories that assembly lacks.
        /// </summary>
        [ContextMenu("Try Bake Materials")]
        public void TryBake()
        {
            EditorFontsUtility.BakeMaterials();
        }

        private bool DoesMaterialCategoriesTextFileExist()
        {
            return Resources.Load<TextAsset>(EditorFontsUtility.Constants.MaterialCategoriesResourcesPath) == null;
        }

        public IEnumerable<string> GetCategories()
        {
            return EditorFontsUtility.GetMaterialsCategories();
        }

        public IEnumerable<string> GetLanguageIds()
        {
            return LocalizationUtils.GetLanguageIds();
        }

        private void AddLanguageAndFontAssembly()
        {
            languagesAndFontAssemblies.Add(new EditorLanguageFontAssembly { LanguageNames = new List<string>(), FontAssemblies = new List<EditorFontAssembly>() });
        }

        private void AddMaterial()
        {
            materialsByImportance.Add(new EditorMaterialsDictionnary { Importance = materialsByImportance.Count, MaterialCategories = new List<string>() });
        }

        /// <summary>
        /// Odin calls these in pairs around each list element. Each element is wrapped in a "box"
        /// vertical group, so every Begin needs its End.
        /// </summary>
        private void BeginDrawChoppingBlockElement(int index)
        {
            GUILayout.BeginVertical("box");
        }

        private void EndDrawChoppingBlockElement(int index)
        {
            GUILayout.EndVertical();
        }

        /// <summary>
        /// Adds up the font assembly counts for each language name across all groups and lists
        /// every name whose total exceeds 1. Example: group A holds fr and de with one assembly,
        /// and group B holds fr with one assembly, so fr totals 2 and is listed. If multiple
        /// assemblies are allowed, the method returns false before counting.
        /// </summary>
        private bool ShowMultipleFontAssembliesForLanguage(List<EditorLanguageFontAssembly> parameters)
        {
            languagesWithMultipleFontAssembliesText = "These languages are trying to supports more than 1 FontAssembly: ";

            if (LanguageCanSupportsMultipleFontAssembly)
            {
                return false;
            }

            Dictionary<string, int> languageNameAndFontAssemblyCountDictionnary = new Dictionary<string, int>();

            foreach (EditorLanguageFontAssembly item in parameters)
            {
                for (int i = 0; i < item.LanguageNames.Count; i++)
                {
                    if (!languageNameAndFontAssemblyCountDictionnary.ContainsKey(item.LanguageNames[i]))
                    {
                        languageNameAndFontAssemblyCountDictionnary.Add(item.LanguageNames[i], item.FontAssemblies.Count);
                    }
                    else
                    {
                        // A language that appears in several groups collects the counts from all
                        // of them, which is how a language spread over several groups is detected.
                        languageNameAndFontAssemblyCountDictionnary[item.LanguageNames[i]] += item.FontAssemblies.Count;
                    }
                }
            }

            int languageWithMultipleFontAssemblyCount = 0;

            for (int i = 0; i < languageNameAndFontAssemblyCountDictionnary.Count; i++)
            {
                KeyValuePair<string, int> fontAssemblyCount = languageNameAndFontAssemblyCountDictionnary.ElementAt(i);

                if (fontAssemblyCount.Value > 1)
                {
                    languagesWithMultipleFontAssembliesText += (languageWithMultipleFontAssemblyCount > 0 ? ", " : " ") + fontAssemblyCount.Key;
                    languageWithMultipleFontAssemblyCount++;
                }
            }

            return languageWithMultipleFontAssemblyCount > 0;
        }
    }

}
