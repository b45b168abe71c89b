/*
 * Keeps TextMeshPro font assets grouped by importance level, each with materials tagged by
 * category, and checks them in the Odin inspector. Each EditorFontAssets entry is compared with
 * the FontSettings singleton: its importance must appear in FontSettings.MaterialsByImportances,
 * and its material categories are matched against the list stored there for that importance. The
 * validation methods serve as InfoBox visibility conditions. Each call rebuilds a private message
 * string and returns whether its box shows, so a message is only current after its condition
 * method has run. The assembly also reports importance levels used by more than one entry.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CydaRex.Localization.ScriptableObjects
{
    [CreateAssetMenu(fileName = "FontAssembly", menuName = "TP Lib/Localization/FontAssembly", order = -800)]
    public class EditorFontAssembly : SerializedScriptableObject
    {
        [Serializable]
        public class EditorFontAssets
        {
            private bool hasntFontAsset => TMP_FontAsset == null;

            /// <summary>
            /// Message buffers that the InfoBox attributes read through their "$" member
            /// references. Each is overwritten by its matching Show method before it is displayed.
            /// </summary>
            private string missingMaterialCategoriesText = string.Empty;
            private string inexistantMaterialCategoriesForImportance = string.Empty;
            private string emptyMaterials = string.Empty;
            private string duplicatedMaterialCategories = string.Empty;

            /// <summary>
            /// Each box takes its text from the "$" field and its visibility from the named method
            /// or "@" expression. Two warn about category mismatches with FontSettings, and one is
            /// an error shown when FontSettings has no entry for this importance.
            /// </summary>
            [InfoBox("$missingMaterialCategoriesText", InfoMessageType.Warning, "ShowMissingMaterialCategoriesInfoBox")]
            [InfoBox("$inexistantMaterialCategoriesForImportance", InfoMessageType.Warning, "ShowInexistantMaterialCategoriesForImportance")]
            [InfoBox("Does not exist. Please check Font Settings !", InfoMessageType.Error, "@!DoesImportanceExist()")]
            public int Importance;

            /// <summary>
            /// These errors flag entries with no Material assigned and categories used by more than
            /// one entry.
            /// </summary>
            [InfoBox("$emptyMaterials", InfoMessageType.Error, "ShowEmptyMaterials")]
            [InfoBox("$duplicatedMaterialCategories", InfoMessageType.Error, "ShowDuplicatedMaterialCategories")]
            public List<MaterialWithCategory> Materials = new List<MaterialWithCategory>();

            /// <summary>
            /// In EditorFontsUtility.BakeMaterials, entries without a font asset are skipped, and
            /// baked material copies sample this asset's atlas texture.
            /// </summary>
            public TMPro.TMP_FontAsset TMP_FontAsset;

            /// <summary>
            /// Lists each category that FontSettings defines for this importance but no entry in
            /// Materials carries. Example: settings list Default and Outline, Materials holds only
            /// Default, so the text becomes "Missing Material Categories : Outline" and the method
            /// returns true. If no settings entry matches Importance, it returns false and the text
            /// keeps only its heading.
            /// </summary>
            public bool ShowMissingMaterialCategoriesInfoBox()
            {
                missingMaterialCategoriesText = "Missing Material Categories :";
                bool showMessageBox = false;
                FontSettings.EditorMaterialsDictionnary materialsCategories = FontSettings.MaterialsByImportances.Find(x => x.Importance == Importance);
                int missingMaterialCount = 0;

                if (materialsCategories != null)
                {
                    for (int i = 0; i < materialsCategories.MaterialCategories.Count; i++)
                    {
                        MaterialWithCategory materialCategory = Materials.Find(x => x.Category == materialsCategories.MaterialCategories[i] && (x.Category != string.Empty || x.Category != null));

                        if (materialCategory == null)
                        {
                            // The first name is preceded by a space and later ones by ", ", giving
                            // "heading : A, B".
                            missingMaterialCategoriesText += (missingMaterialCount > 0 ? ", " : " ") + materialsCategories.MaterialCategories[i];
                            missingMaterialCount++;
                            showMessageBox = true;
                        }
                    }

                    // This note is appended whenever a settings entry exists, even when nothing is
                    // missing, so only the return value decides whether the box shows.
                    missingMaterialCategoriesText += "\r\n Don't worry in Editor missing Materials are created in runtime, but this FontAssembly won't be available in Build.";
                }

                return showMessageBox;
            }

            /// <summary>
            /// This is the reverse check. It reports categories used in Materials that the settings
            /// entry for this importance does not list, and it skips entries with a null or empty
            /// category.
            /// </summary>
            public bool ShowInexistantMaterialCategoriesForImportance()
            {
                inexistantMaterialCategoriesForImportance = $"These Material Categories doesn't exist for this Importance Level {Importance} :";
                bool showMessageBox = false;
                FontSettings.EditorMaterialsDictionnary materialsCategories = FontSettings.MaterialsByImportances.Find(x => x.Importance == Importance);
                int inexistantMaterialCategoryCount = 0;

                if (materialsCategories != null)
                {
                    for (int i = 0; i < Materials.Count; i++)
                    {
                        // List.Find returns null for a string list with no match, and that null is
                        // the "not listed" signal.
                        string materialCategory = materialsCategories.MaterialCategories.Find(x => x == Materials[i].Category);

                        if (materialCategory == null && !string.IsNullOrEmpty(Materials[i].Category))
                        {
                            inexistantMaterialCategoriesForImportance += (inexistantMaterialCategoryCount > 0 ? ", " : " ") + Materials[i].Category;
                            inexistantMaterialCategoryCount++;
                            showMessageBox = true;
                        }
                    }
                }

                return showMessageBox;
            }

            /// <summary>
            /// Names each entry whose Material is unassigned. The label "Empty Category" is used
            /// when the entry's category is null or empty.
            /// </summary>
            public bool ShowEmptyMaterials()
            {
                emptyMaterials = "These Materials are empty :";
                bool showMessageBox = false;
                int emptyMaterialCount = 0;

                for (int i = 0; i < Materials.Count; i++)
                {
                    if (Materials[i].Material == null)
                    {
                        emptyMaterials += (emptyMaterialCount > 0 ? ", " : " ") + (string.IsNullOrEmpty(Materials[i].Category) ? "Empty Category" : Materials[i].Category);
                        emptyMaterialCount++;
                        showMessageBox = true;
                    }
                }

                return showMessageBox;
            }

            /// <summary>
            /// The first pass collects each repeated category once, and the second pass formats
            /// them. Example: categories Default, Outline and Default give "These Materials are
            /// duplicated : Default".
            /// </summary>
            public bool ShowDuplicatedMaterialCategories()
            {
                duplicatedMaterialCategories = "These Materials are duplicated :";
                bool showMessageBox = false;
                int duplicatedMaterialCount = 0;
                List<string> duplicatedEntries = new List<string>();

                for (int i = 0; i < Materials.Count; i++)
                {
                    // Every occurrence of a repeated category reaches this test, so the Contains
                    // check keeps only one copy of it.
                    if (Materials.FindAll(x => x.Category == Materials[i].Category).Count > 1 && !duplicatedEntries.Contains(Materials[i].Category))
                    {
                        duplicatedEntries.Add(Materials[i].Category);
                    }
                }

                for (int i = 0; i < duplicatedEntries.Count; i++)
                {
                    duplicatedMaterialCategories += (duplicatedMaterialCount > 0 ? ", " : " ") + (string.IsNullOrEmpty(duplicatedEntries[i]) ? "Empty Category" : duplicatedEntries[i]);

                    duplicatedMaterialCount++;
                    showMessageBox = true;
                }

                return showMessageBox;
            }

            /// <summary>
            /// Backs the "@!DoesImportanceExist()" error box on Importance, using the same lookup
            /// as the two category checks.
            /// </summary>
            public bool DoesImportanceExist()
            {
                return FontSettings.MaterialsByImportances.Find(x => x.Importance == Importance) != null;
            }
        }
        /// <summary>
        /// Pairs a Material with a category string. The fields are serialized but read-only from
        /// outside, so only the constructor sets them. The implicit conversion lets a wrapper be
        /// passed where a Material is expected, but it dereferences its argument, so a null wrapper
        /// throws NullReferenceException.
        /// </summary>
        [Serializable]
        public class MaterialWithCategory
        {
            [SerializeField] private Material material;
            [SerializeField] private string category;

            public MaterialWithCategory(Material material, string type = null)
            {
                this.material = material;
                category = type;
            }

            public Material Material => material;
            public string Category => category;

            public static implicit operator Material(MaterialWithCategory materialWithCategory)
            {
                return materialWithCategory.Material;
            }

            /// <summary>
            /// Category choices come from the categories text file through EditorFontsUtility, and
            /// the result is null when that resource is absent.
            /// </summary>
            public IEnumerable<string> GetCategories()
            {
                return EditorFontsUtility.GetMaterialsCategories();
            }
        }

        private string duplicatedImportanceText;

        [InfoBox("$duplicatedImportanceText", InfoMessageType.Error, "ShowDuplicatedImportance")]
        public List<EditorFontAssets> FontAssets = new List<EditorFontAssets>();
        public string Id;

        /// <summary>
        /// Uses the same two-pass pattern as ShowDuplicatedMaterialCategories, applied to
        /// Importance values. Example: importances 0, 1, 1, 2, 2 give "These Importance Levels are
        /// duplicated : 1, 2". Every collected value is appended, so the separator can use the
        /// index i directly.
        /// </summary>
        public bool ShowDuplicatedImportance()
        {
            duplicatedImportanceText = "These Importance Levels are duplicated :";
            bool showMessageBox = false;
            List<int> duplicatedEntries = new List<int>();

            for (int i = 0; i < FontAssets.Count; i++)
            {
                if (FontAssets.FindAll(x => x.Importance == FontAssets[i].Importance).Count > 1 && !duplicatedEntries.Contains(FontAssets[i].Importance))
                {
                    duplicatedEntries.Add(FontAssets[i].Importance);
                }
            }

            for (int i = 0; i < duplicatedEntries.Count; i++)
            {
                duplicatedImportanceText += (i > 0 ? ", " : " ") + duplicatedEntries[i];
                showMessageBox = true;
            }

            return showMessageBox;
        }

    }

}
