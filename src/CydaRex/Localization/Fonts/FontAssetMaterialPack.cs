/*
 * Pairs one TextMeshPro font asset with one material for a material category at a given
 * importance, and turns the pair into a rich-text font tag. One constructor builds the font asset
 * at runtime from a font file and gives it a copy of the default assembly's material for the same
 * importance and category. The other wraps an existing font asset and material. IsValid is fixed
 * at construction and lets owners such as FontAssets decide whether to keep the pack.
 */
using System.IO;
using TMPro;
using CydaRex.Localization.ScriptableObjects;
using CydaRex.Log;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;

namespace CydaRex.Localization.Fonts
{
    public class FontAssetMaterialPack
    {
        private TMP_FontAsset fontAsset;
        private Material material;
        private string materialCategory;
        private bool isValid;

        public FontAssetMaterialPack(
            DirectoryInfo dir,
            string fontPath,
            string materialCategory,
            int importance)
        {
            this.materialCategory = materialCategory;
            // The default assembly must hold an entry at this importance with a material of this
            // category, or the Find chain below yields null and throws.
            EditorFontAssembly mainAssembly = FontSettings.DefaultFontAssembly;
            // Builds a dynamic SDF font asset from the file at dir/fontPath with sampling size 54,
            // padding 10 and a 1024 by 1024 atlas; a null result returns early and leaves the pack
            // invalid.
            TMP_FontAsset textMeshProFont = TMP_FontAsset.CreateFontAsset(
                new Font(
                    Path.Combine(dir.FullName, fontPath)),
                    54,
                    10,
                    GlyphRenderMode.SDFAA,
                    1024,
                    1024);
            if (textMeshProFont == null)
            {
                return;
            }
            // The name is what font tags refer to; e.g. fontPath "Body.ttf" and category "Outline"
            // give "Body.ttf - <formatted importance> - Outline".
            textMeshProFont.name = fontPath + " - " + string.Format(EditorFontsUtility.Constants.FormatedImportance, importance) + " - " + MaterialCategory;
            // Copies the default assembly's material of the same category, at this importance,
            // then points it at the new atlas so the shader samples this font's glyphs.
            Material textMeshProFontMaterial = new Material(mainAssembly.FontAssets.Find(x => x.Importance == importance)
                    .Materials.Find(x => x.Category == materialCategory).Material)
                {
                    name = (MaterialCategory ?? "")
                };
            textMeshProFontMaterial.SetTexture(EditorFontsUtility.Constants.MainTexShaderPropertyName, textMeshProFont.atlasTexture);
            // The material is stored only on the font asset and the material field stays null, so
            // GetStyleOpeningTag emits a font-only tag and FontManager.TryGetFontAndMaterial falls
            // back to FontAsset.material.
            textMeshProFont.material = textMeshProFontMaterial;

            fontAsset = textMeshProFont;
            isValid = fontAsset != null;
        }

        public FontAssetMaterialPack(
            TMP_FontAsset fontAsset,
            string materialCategory,
            int importance,
            Material material = null)
        {
            this.fontAsset = fontAsset;
            this.materialCategory = materialCategory;
            this.material = material;
            // A missing material is logged, not thrown; the pack is marked invalid so its owner
            // drops it.
            if (material == null)
            {
                FontManager.Instance.LogWarning("Material shoudn't be null ! The FontAssembly wich contains this FontAssetMaterialPack won't be used ! (FontAsset name : " + fontAsset?.name, CLogLevel.MAJOR);
            }
            isValid = material != null && fontAsset != null;
        }

        public TMP_FontAsset FontAsset => fontAsset;

        public bool IsValid => isValid;

        public Material Material => material;

        public string MaterialCategory => materialCategory;

        public string GetStyleOpeningTag()
        {
            // Example: font "Body SDF" with material "Outline" gives <font="Body SDF"
            // material="Outline">; without a material only the font is named.
            if (material != null)
            {
                return "<font=\"" + fontAsset.name + "\" material=\"" + material.name + "\">";
            }
            else
            {
                return "<font=\"" + fontAsset.name + "\">";
            }
        }
    }
}
