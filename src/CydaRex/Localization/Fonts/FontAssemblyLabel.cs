using System.Collections.Generic;
using TMPro;
using CydaRex.Localization.ScriptableObjects;
using UnityEngine;

namespace CydaRex.Localization.Fonts
{
    /// <summary>
    /// Simple way to make a test of a FontAssembly and ease the visualisation of it in game.
    /// Place it on a TextMeshProUGUI GameObject and then specify the index of the FontAssembly a, it will automatically assign the TMP_FontAsset and assign to the text his corresponding FontAssembly Id
    /// </summary>
    public class FontAssemblyLabel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI textMeshPro;
        [SerializeField] private int targettedFontAssemblyIndex;

        private int importance;
        private string materialCategory;
        private string fontAssetId;

        private bool FontSettingsIsntActivated => !FontSettings.IsActivated;

        /// <summary>
        /// Assigns the current index of the FontAssembly and assign the associated Id in the text if assignIdToText is enabled
        /// </summary>
        public void SetTargettedFontAssemblyIndex(int fontAssemblyIndex, bool assignIdToText = true)
        {
            targettedFontAssemblyIndex = fontAssemblyIndex;

            // The index must be valid for CurrentFontAssemblies, or the list lookup throws.
            FontAssembly targetedFontAssembly = FontManager.CurrentFontAssemblies[targettedFontAssemblyIndex];

            if (targetedFontAssembly.FontAssets[0].FontAsset != textMeshPro.font && FontManager.TryGetFontAndMaterial(materialCategory, importance, targetedFontAssembly, out Material material, out TMP_FontAsset font, out string fontAssetId))
            {
                textMeshPro.font = font;
                textMeshPro.fontMaterial = material;
                this.fontAssetId = fontAssetId;
            }

            if (assignIdToText)
            {
                textMeshPro.text = targetedFontAssembly.Id;
            }
        }

        /// <summary>
        /// Assigns the current index of the FontAssembly through the Id and assign the associated Id in the text if assignIdToText is enabled
        /// </summary>
        public void SetTargettedFontAssemblyIndex(string fontAssemblyId, bool assignIdToText = true)
        {
            FontAssembly targetedFontAssembly = null;

            // Searches every list of sets; if several share the Id, the last match wins.
            foreach (List<FontAssembly> fontAssemblies in FontManager.EveryFontAssemblies.Values)
            {
                for (int i = 0; i < fontAssemblies.Count; i++)
                {
                    FontAssembly fontAssembly = fontAssemblies[i];

                    if (fontAssembly.Id == fontAssemblyId)
                    {
                        targetedFontAssembly = fontAssembly;
                    }
                }
            }

            // An unknown Id leaves the font and the text unchanged.
            if (targetedFontAssembly == null)
            {
                return;
            }

            // Find returns null if the set has no entry for this importance, and the next line
            // would then throw.
            FontAssets fontAssets = targetedFontAssembly.FontAssets.Find(x => x.Importance == importance);

            // Skips reloading when this label already shows the same font asset Id, so repeated
            // calls do not reassign the material.
            if (fontAssets.Id != this.fontAssetId && FontManager.TryGetFontAndMaterial(materialCategory, importance, targetedFontAssembly, out Material material, out TMP_FontAsset font, out string fontAssetId))
            {
                textMeshPro.font = font;
                textMeshPro.fontMaterial = material;
                this.fontAssetId = fontAssetId;
            }

            if (assignIdToText)
            {
                textMeshPro.text = targetedFontAssembly.Id;
            }
        }

        private void Start()
        {
            if (FontSettings.IsActivated)
            {
                // Category and importance are read from the text's current font once, before
                // anything here swaps it.
                materialCategory = FontManager.GetMaterialCategory(textMeshPro);
                importance = FontManager.GetImportance(textMeshPro);
                FontAssembly targetedFontAssembly = FontManager.CurrentFontAssemblies[targettedFontAssemblyIndex];
                FontAssets fontAssets = targetedFontAssembly.FontAssets.Find(x => x.Importance == importance);

                // fontAssetId is still null on first Start, so the font is always applied once
                // when TryGetFontAndMaterial succeeds.
                if (this.fontAssetId != fontAssets.Id && FontManager.TryGetFontAndMaterial(materialCategory, importance, targetedFontAssembly, out Material material, out TMP_FontAsset font, out string fontAssetId))
                {
                    textMeshPro.font = font;
                    textMeshPro.fontMaterial = material;
                    this.fontAssetId = fontAssetId;
                }
            }
        }
    }
}
