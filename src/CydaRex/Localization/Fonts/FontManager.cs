/*
 * Keeps, in static state, the font assemblies available per language, which list is current and
 * which index in it is selected, and notifies listeners when that choice changes. Init builds
 * everything lazily on the first call that needs it while FontSettings is activated. It loads the
 * material categories per importance, then each language's font assemblies, then the style-sheet
 * helper and the TMP and Localizer hooks. Texts call ShouldChangeFontAsset and
 * TryGetFontAndMaterial to pick a font and material by importance and category. GetImportance and
 * GetMaterialCategory read those values back from a text's starting font. A language or index
 * change refreshes the style sheet before raising OnFontAssemblyChanged.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using CydaRex.Localization.ScriptableObjects;
using CydaRex.Log;
using UnityEngine;
using static CydaRex.Localization.ScriptableObjects.EditorFontAssembly;

namespace CydaRex.Localization.Fonts
{
    public class FontManager : CLogger<FontManager>
    {
        public delegate void OnFontAssemblyChangedNotification();

        private static List<FontAssembly> currentFontAssemblies;
        /// <summary>
        /// Maps a language name to its assemblies; all languages of one settings group share a
        /// single list instance.
        /// </summary>
        private static Dictionary<string, List<FontAssembly>> everyFontAssemblies = new Dictionary<string, List<FontAssembly>>();
        /// <summary>
        /// Importance to the material category names expected at that importance;
        /// FontAssets.IsValid counts its packs against these lists.
        /// </summary>
        private static Dictionary<int, List<string>> materialsByImportances = new Dictionary<int, List<string>>();
        private static int fontAssemblyIndex = 0;
        private static FontAssembly defaultFontAssembly;
        private static bool initialized = false;

        public static OnFontAssemblyChangedNotification OnFontAssemblyChanged;

        public static Dictionary<string, List<FontAssembly>> EveryFontAssemblies => everyFontAssemblies;

        public static Dictionary<int, List<string>> MaterialsByImportances => materialsByImportances;


        public static List<FontAssembly> CurrentFontAssemblies => currentFontAssemblies;

        public static int FontAssemblyIndex => fontAssemblyIndex;

        public static FontAssembly DefaultFontAssembly => defaultFontAssembly;

        public static List<FontAssembly> GetFontAssemblies(string language)
        {
            // The same guard opens the public entry points, so any of them can trigger the
            // one-time Init.
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }
            if (EveryFontAssemblies.ContainsKey(language))
            {
                return everyFontAssemblies[language];
            }
            else
            {
                // An unknown language gets a fresh one-item list on each call, so the reference
                // check in OnLanguageHasChanged sees a change every time.
                return new List<FontAssembly>() { defaultFontAssembly };
            }
        }

        public static int GetImportance(TMP_Text text)
        {
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }
            // Matches by reference against the default assembly only; a text whose font belongs to
            // no default FontAssets gets -1, for which later lookups find no pack.
            for (int i = 0; i < defaultFontAssembly.FontAssets.Count; i++)
            {
                if (defaultFontAssembly.FontAssets[i].FontAsset != null && defaultFontAssembly.FontAssets[i].FontAsset == text.font)
                {
                    return defaultFontAssembly.FontAssets[i].Importance;
                }
            }
            return -1;
        }

        public static string GetMaterialCategory(TMP_Text text)
        {
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }
            for (int i = 0; i < defaultFontAssembly.FontAssets.Count; i++)
            {
                if (defaultFontAssembly.FontAssets[i].FontAsset != null && defaultFontAssembly.FontAssets[i].FontAsset == text.font)
                {
                    for (int j = 0; j < defaultFontAssembly.FontAssets[i].FontAssetMaterialPacks.Count; j++)
                    {
                        // A matching font whose shared material is none of the packs' materials
                        // falls through to FontSettings.DefaultMaterialCategory.
                        if (defaultFontAssembly.FontAssets[i].FontAssetMaterialPacks[j].Material == text.fontSharedMaterial)
                        {
                            return defaultFontAssembly.FontAssets[i].FontAssetMaterialPacks[j].MaterialCategory;
                        }
                    }
                }
            }
            return FontSettings.DefaultMaterialCategory;
        }

        public static void OnAssemblyIndexHasChanged(int index)
        {
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }
            // Clamps into the current list: with 3 assemblies, 5 becomes 2 and -1 becomes 0; an
            // empty list gives 0.
            index = Mathf.Clamp(index, 0, Mathf.Max(0, CurrentFontAssemblies.Count - 1));
            fontAssemblyIndex = index;
            // The sheet is rebuilt before listeners run, so texts refreshing on the event find it
            // already updated.
            TMP_StyleHacker.RefreshStyleSheet();

            if (OnFontAssemblyChanged != null)
            {
                OnFontAssemblyChanged();
            }
        }

        public static void OnLanguageHasChanged()
        {
            List<FontAssembly> fontAssemblies = GetFontAssemblies(Localizer.language);
            // Reference comparison: the same language again, or another language sharing the list,
            // causes no reset; a different list resets the index to 0.
            if (fontAssemblies != currentFontAssemblies)
            {
                currentFontAssemblies = fontAssemblies;
                fontAssemblyIndex = 0;
                TMP_StyleHacker.RefreshStyleSheet();
                if (OnFontAssemblyChanged != null)
                {
                    OnFontAssemblyChanged();
                }
            }
        }

        public static void LoadNativeFonts()
        {
            // Without a default language nothing is loaded and the existing tables are left as
            // they are.
            if (FontSettings.DefaultLanguage == null)
            {
                return;
            }
            everyFontAssemblies.Clear();
            // The default assembly is added without an IsValid check, unlike the assemblies of the
            // groups below.
            defaultFontAssembly = new FontAssembly(FontSettings.DefaultFontAssembly);
            EveryFontAssemblies.Add(FontSettings.DefaultLanguage, new List<FontAssembly>());
            EveryFontAssemblies[FontSettings.DefaultLanguage].Add(defaultFontAssembly);

            for (int i = 0; i < FontSettings.LanguagesAndFontAssemblies.Count; i++)
            {
                List<FontAssembly> fontAssemblies = new List<FontAssembly>();
                for (int j = 0; j < FontSettings.LanguagesAndFontAssemblies[i].FontAssemblies.Count; j++)
                {
                    FontAssembly fontAssembly = new FontAssembly(FontSettings.LanguagesAndFontAssemblies[i].FontAssemblies[j]);
                    if (fontAssembly.IsValid())
                    {
                        fontAssemblies.Add(fontAssembly);
                    }
                }
                // Every name in the group points at the same list object, so a change to one
                // language's list shows in the others.
                for (int j = 0; j < FontSettings.LanguagesAndFontAssemblies[i].LanguageNames.Count; j++)
                {
                    if (EveryFontAssemblies.ContainsKey(FontSettings.LanguagesAndFontAssemblies[i].LanguageNames[j]) && FontSettings.LanguageCanSupportsMultipleFontAssembly)
                    {
                        // A new list, since the old one may be shared by the languages of an earlier group.
                        EveryFontAssemblies[FontSettings.LanguagesAndFontAssemblies[i].LanguageNames[j]] = EveryFontAssemblies[FontSettings.LanguagesAndFontAssemblies[i].LanguageNames[j]].Concat(fontAssemblies).ToList();
                    }
                    else
                    {
                        // Dictionary.Add throws if the name is already a key, as for a name
                        // repeated across groups, or the default language, when multiple
                        // assemblies per language are not allowed.
                        EveryFontAssemblies.Add(FontSettings.LanguagesAndFontAssemblies[i].LanguageNames[j], fontAssemblies);
                    }
                }
            }

            // Runs inside Init with initialized already true, so the nested GetFontAssemblies call
            // does not re-enter Init.
            currentFontAssemblies = GetFontAssemblies(Localizer.language);
            Instance.Log("Every fonts and languages loaded !", CLogLevel.NORMAL);
        }

        public static bool ShouldChangeFontAsset(
            string fontAssetId,
            string languageName = null,
            int fontAssemblyIndex = -1)
        {
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }
            languageName = languageName ?? Localizer.language;
            // -1 stands for the currently selected index.
            fontAssemblyIndex = fontAssemblyIndex == -1 ? FontAssemblyIndex : fontAssemblyIndex;

            // Throws if the index exceeds this language's list, e.g. index 1 for a language that
            // falls back to the single default assembly.
            FontAssembly fontAssembly = GetFontAssembliesForLanguage(languageName)[fontAssemblyIndex];

            // Example: id "Main_2" against an assembly whose ids are "Main_1" and "Main_2" returns
            // false; a null id never matches and returns true.
            for (int i = 0; i < fontAssembly.FontAssets.Count; i++)
            {
                if (fontAssetId == fontAssembly.FontAssets[i].Id)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool TryGetFontAndMaterial(
            string materialCategory,
            int importance,
            FontAssembly fontAssembly,
            out Material material,
            out TMP_FontAsset fontAsset,
            out string fontAssetId)
        {
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }

            // Returns the first FontAssets in list order that has this importance and a pack for
            // the category; a FontAssets with the right importance but no such pack does not stop
            // the search.
            for (int i = 0; i < fontAssembly.FontAssets.Count; i++)
            {
                if (importance == fontAssembly.FontAssets[i].Importance)
                {
                    FontAssetMaterialPack foundPack = fontAssembly.FontAssets[i].FontAssetMaterialPacks
                        .Find(x => x.MaterialCategory == materialCategory);
                    if (foundPack != null)
                    {
                        fontAsset = foundPack.FontAsset;
                        // Packs built from a font file keep their material on the font asset
                        // instead of in Material, hence the fallback.
                        material = foundPack.Material != null ? foundPack.Material : foundPack.FontAsset.material;
                        fontAssetId = fontAssembly.FontAssets[i].Id;
                        return true;
                    }
                }
            }
            // All out values are null on failure, so callers rely on the return value alone.
            fontAsset = null;
            material = null;
            fontAssetId = null;
            return false;
        }

        private static List<FontAssembly> GetFontAssembliesForLanguage(string languageName)
        {
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }
            // Same result as a direct key lookup; an unknown name falls back to a one-item list
            // holding the first assembly of the default language.
            foreach (KeyValuePair<string, List<FontAssembly>> entry in EveryFontAssemblies)
            {
                if (entry.Key == languageName)
                {
                    return entry.Value;
                }
            }

            return new List<FontAssembly>() { EveryFontAssemblies[FontSettings.DefaultLanguage][0] };
        }

        private static void Init()
        {
            // Set first because LoadNativeFonts calls GetFontAssemblies, whose guard would
            // otherwise call Init again.
            initialized = true;
            // Categories load before fonts since FontAssets validates its packs against them.
            LoadMaterialsCategories();
            LoadNativeFonts();
            TMP_StyleHacker.Init();
            TMP_Text.OnFontAssetRequest += OnFontAssetRequest;
            Localizer.onLocalize += OnLanguageHasChanged;
        }

        private static void LoadMaterialsCategories()
        {
            for (int i = 0; i < FontSettings.MaterialsByImportances.Count; i++)
            {
                FontSettings.EditorMaterialsDictionnary materialsDictionnary = FontSettings.MaterialsByImportances[i];
                // The first entry per importance wins; later duplicates and null entries are
                // ignored, and the stored list is the settings' own list reference.
                if (materialsDictionnary != null && !MaterialsByImportances.ContainsKey(materialsDictionnary.Importance))
                {
                    materialsByImportances.Add(materialsDictionnary.Importance, materialsDictionnary.MaterialCategories);
                }
            }
        }

        /// <summary>
        /// Hooked to TMP_Text.OnFontAssetRequest to resolve a requested font by name. It searches
        /// every language's assemblies in dictionary order and returns the first match, or null
        /// when none has it.
        /// </summary>
        private static TMP_FontAsset OnFontAssetRequest(int hashCode, string fontAssetName)
        {
            for (int i = 0; i < everyFontAssemblies.Count; i++)
            {
                var items = everyFontAssemblies.ElementAt(i);
                for (int j = 0; j < items.Value.Count; j++)
                {
                    TMP_FontAsset foundFont = items.Value[j].FindFontAssetInPacks(fontAssetName);
                    if (foundFont != null)
                    {
                        return foundFont;
                    }
                }
            }
            return null;
        }

        protected override void Awake()
        {
            // The logger's own Awake runs first, then a scene instance can trigger Init.
            base.Awake();
            if (!initialized && FontSettings.IsActivated)
            {
                Init();
            }
        }

        public class Constants
        {
            /// <summary>
            /// Assembly id then importance, e.g. "Main_2".
            /// </summary>
            public const string FontAssetIdFormat = "{0}_{1}";
        }
    }
}
