/*
 * Groups the material packs of one font at one importance within a font assembly, under the id
 * "<assemblyId>_<importance>". Each constructor first adds packs for the materials it is given,
 * keeping only valid ones. It then fills in any category that FontManager.MaterialsByImportances
 * lists for this importance but no pack covers yet. The file-based constructor instead creates one
 * pack per category of the default assembly from a font file. IsValid then checks that every
 * listed category ended up with a pack, so FontManager's category table must be loaded before
 * these objects are built.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using CydaRex.Localization.ScriptableObjects;
using static CydaRex.Localization.ScriptableObjects.EditorFontAssembly;

namespace CydaRex.Localization.Fonts
{
    public class FontAssets
    {
        private int importance;
        private string id;
        private TMP_FontAsset fontAsset;
        private List<FontAssetMaterialPack> fontAssetMaterialPacks = new List<FontAssetMaterialPack>();

        public FontAssets(string fontAssemblyId, EditorFontAssets fontDatas)
        {
            importance = fontDatas.Importance;
            // With FontAssetIdFormat "{0}_{1}", assembly "Main" and importance 2 give "Main_2";
            // LocalizedFont compares this id to decide whether its text must change font.
            id = string.Format(FontManager.Constants.FontAssetIdFormat, fontAssemblyId, importance);
            fontAsset = fontDatas.TMP_FontAsset;

            for (int i = 0; i < fontDatas.Materials.Count; i++)
            {
                FontAssetMaterialPack fontAssetMaterialPack = new FontAssetMaterialPack(fontAsset, fontDatas.Materials[i].Category, importance, fontDatas.Materials[i]);
                if (fontAssetMaterialPack.IsValid)
                {
                    fontAssetMaterialPacks.Add(fontAssetMaterialPack);
                }
            }
            CompleteFontAssetMaterialPacks(fontAsset);
        }

        public FontAssets(int importance, string fontAssemblyId, TMP_FontAsset fontAsset, List<MaterialWithCategory> materials = null)
        {
            this.importance = importance;
            id = string.Format(FontManager.Constants.FontAssetIdFormat, fontAssemblyId, this.importance);
            this.fontAsset = fontAsset;
            // A null list is allowed and leaves only the category fill-in step.
            if (materials != null)
            {
                for (int i = 0; i < materials.Count; i++)
                {
                    FontAssetMaterialPack fontAssetMaterialPack = new FontAssetMaterialPack(fontAsset, materials[i].Category, importance, materials[i]);
                    if (fontAssetMaterialPack.IsValid)
                    {
                        fontAssetMaterialPacks.Add(fontAssetMaterialPack);
                    }
                }
            }

            CompleteFontAssetMaterialPacks(fontAsset);
        }

        public FontAssets(int importance, string fontAssemblyId, DirectoryInfo directory, string fontPath)
        {
            this.importance = importance;
            id = string.Format(FontManager.Constants.FontAssetIdFormat, fontAssemblyId, this.importance);
            // This path leaves the fontAsset field null; each pack carries its own runtime font
            // asset instead.
            CompleteFontAssetMaterialPacks(directory, fontPath);
        }

        public TMP_FontAsset FontAsset => fontAsset;

        public string Id => id;

        public int Importance => importance;

        public List<FontAssetMaterialPack> FontAssetMaterialPacks => fontAssetMaterialPacks;

        public bool IsValid()
        {
            // Compares counts only: with categories ["Base","Outline"] at importance 1, exactly
            // two packs are needed, and an importance absent from the table makes the set invalid.
            return fontAssetMaterialPacks != null && FontManager.MaterialsByImportances.ContainsKey(Importance)
                                                  && fontAssetMaterialPacks.Count == FontManager.MaterialsByImportances[Importance].Count;
        }

        private void CompleteFontAssetMaterialPacks(TMP_FontAsset fontAsset)
        {
            Dictionary<int, List<string>> materialsByImportances = FontManager.MaterialsByImportances;
            if (materialsByImportances.ContainsKey(Importance))
            {
                for (int i = 0; i < materialsByImportances[Importance].Count; i++)
                {
                    string materialCategory = materialsByImportances[Importance][i];
                    // The Find guard stops a category already supplied from getting a second pack.
                    if (fontAssetMaterialPacks.Find(x => x.MaterialCategory == materialCategory) == null)
                    {
                        // Created without a material, this pack comes out invalid and is not
                        // added, so a missing category only logs a warning and leaves the count
                        // short for IsValid.
                        FontAssetMaterialPack fontAssetMaterialPack = new FontAssetMaterialPack(fontAsset, materialCategory, Importance);
                        if (fontAssetMaterialPack.IsValid)
                        {
                            fontAssetMaterialPacks.Add(fontAssetMaterialPack);
                        }
                    }
                }
            }
        }

        private void CompleteFontAssetMaterialPacks(DirectoryInfo dir, string fontPath)
        {
            // Requires the default assembly to have an entry at this importance; if Find returns
            // null the loop dereferences it and throws.
            EditorFontAssets defaultEditorFontAssets = FontSettings.DefaultFontAssembly.FontAssets.Find(x => x.Importance == importance);
            for (int i = 0; i < defaultEditorFontAssets.Materials.Count; i++)
            {
                MaterialWithCategory defaultMat = defaultEditorFontAssets.Materials[i];
                if (fontAssetMaterialPacks.Find(x => x.MaterialCategory == defaultMat.Category) == null)
                {
                    // Each category reads the font file anew, so N categories create N separate
                    // font assets and atlases from the same file.
                    FontAssetMaterialPack fontAssetMaterialPack = new FontAssetMaterialPack(dir, fontPath, defaultMat.Category, importance);
                    if (fontAssetMaterialPack.IsValid)
                    {
                        fontAssetMaterialPacks.Add(fontAssetMaterialPack);
                    }
                }
            }
        }
    }
}
