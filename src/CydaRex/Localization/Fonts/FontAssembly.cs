/*
 * Builds a runtime set of font assets from an editor asset, one entry per importance level. The
 * constructor keeps only valid entries. CompleteFontAssets then fills any importance that the
 * default assembly defines but this one lacks. IsValid checks the final count against
 * FontManager.MaterialsByImportances.
 */
using System.Collections.Generic;
using CydaRex.Localization.ScriptableObjects;
using CydaRex.Localization.Fonts;
using UnityEngine;

namespace CydaRex.Localization.Fonts
{
    public class FontAssembly
    {
        public List<FontAssets> FontAssets { get; set; } = new List<FontAssets>();
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// At the beginning of the game the defined FontAssemblies in the FontManager will use this constructor
        /// </summary>
        public FontAssembly(EditorFontAssembly fontAssemblyScriptableObject)
        {
            // With null input, Id stays empty and the list stays empty, so IsValid returns false.
            if (fontAssemblyScriptableObject == null)
            {
                return;
            }

            Id = fontAssemblyScriptableObject.Id;
            for (int i = 0; i < fontAssemblyScriptableObject.FontAssets.Count; i++)
            {
                FontAssets fontAssets = new FontAssets(Id, fontAssemblyScriptableObject.FontAssets[i]);

                // Dropped entries can leave fewer items than the editor list holds.
                if (fontAssets.IsValid())
                {
                    FontAssets.Add(fontAssets);
                }
            }

            // Fills gaps from FontAssets[0] after the valid entries are collected; a set with none
            // stays empty, which IsValid rejects.
            if (FontAssets.Count > 0)
            {
                CompleteFontAssets();
            }
        }

        public bool IsValid()
        {
            // For example, three importance levels in MaterialsByImportances need exactly three
            // entries here.
            return FontAssets != null && FontAssets.Count > 0 && FontAssets.Count == FontManager.MaterialsByImportances.Count;
        }

        public TMPro.TMP_FontAsset FindFontAssetInPacks(string fontAssetName)
        {
            // Linear search over every pack of every entry; returns the first asset whose name
            // matches, or null.
            for (int i = 0; i < FontAssets.Count; i++)
            {
                FontAssets fontAssets = FontAssets[i];

                for (int j = 0; j < fontAssets.FontAssetMaterialPacks.Count; j++)
                {
                    if (fontAssets.FontAssetMaterialPacks[j].FontAsset.name == fontAssetName)
                    {
                        return fontAssets.FontAssetMaterialPacks[j].FontAsset;
                    }
                }
            }

            return null;
        }

        protected void CompleteFontAssets()
        {
            EditorFontAssembly defFontAssembly = FontSettings.DefaultFontAssembly;

            for (int i = 0; i < defFontAssembly.FontAssets.Count; i++)
            {
                // If the default defines importances 0, 1 and 2 and this assembly supplied only 1,
                // entries for 0 and 2 are added.
                if (FontAssets.Find(x => x.Importance == defFontAssembly.FontAssets[i].Importance) == null)
                {
                    // Gap entries reuse the first collected entry's font asset, with null as the
                    // last argument.
                    FontAssets fontAssets = new FontAssets(defFontAssembly.FontAssets[i].Importance, Id, FontAssets[0].FontAsset, null);

                    if (fontAssets.IsValid())
                    {
                        FontAssets.Add(fontAssets);
                    }
                }
            }
        }
    }
}
