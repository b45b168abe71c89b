// Stand-in for TextMesh Pro (TMPro): text components with a font asset, a material and a style sheet,
// font assets built from a font file, and style sheets with the private members that code reaches by
// reflection (TMP_StyleSheet.m_StyleList, TMP_StyleSheet.LoadStyleDictionaryInternal(), TMP_Style's
// non-public constructor). Nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;
using UnityEngine.UI;

namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode { SDFAA = 4169 }
}

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        /// <summary>Asked for a font asset named in a rich-text tag that no loaded asset has.</summary>
        public static event Func<int, string, TMP_FontAsset> OnFontAssetRequest;

        public string text { get; set; } = string.Empty;
        public TMP_FontAsset font { get; set; }
        public Material fontSharedMaterial { get; set; }
        public Material fontMaterial { get => fontSharedMaterial; set => fontSharedMaterial = value; }
        public TMP_StyleSheet styleSheet { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_FontAsset : ScriptableObject
    {
        public Material material { get; set; }
        public Texture2D atlasTexture { get; set; }

        /// <summary>A font asset for the font file, with an atlas of the given size; null when the file can't be read.</summary>
        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode, int atlasWidth, int atlasHeight)
        {
            if (font == null || !File.Exists(font.path)) return null;
            var asset = CreateInstance<TMP_FontAsset>();
            asset.name = font.name;
            asset.atlasTexture = new Texture2D(atlasWidth, atlasHeight, TextureFormat.ARGB32, false);
            return asset;
        }
    }

    public class TMP_Style
    {
        [SerializeField] string m_Name;
        [SerializeField] int m_HashCode;
        [SerializeField] string m_OpeningDefinition;
        [SerializeField] string m_ClosingDefinition;

        internal TMP_Style(string styleName, string styleOpeningDefinition, string styleClosingDefinition)
        {
            m_Name = styleName;
            m_HashCode = styleName.ToLowerInvariant().GetHashCode();
            m_OpeningDefinition = styleOpeningDefinition;
            m_ClosingDefinition = styleClosingDefinition;
        }

        public string name => m_Name;
        public int hashCode => m_HashCode;
        public string styleOpeningDefinition => m_OpeningDefinition;
        public string styleClosingDefinition => m_ClosingDefinition;
    }

    public class TMP_StyleSheet : ScriptableObject
    {
        [SerializeField] List<TMP_Style> m_StyleList = new List<TMP_Style>();
        Dictionary<int, TMP_Style> m_StyleLookupDictionary;

        void LoadStyleDictionaryInternal()
        {
            m_StyleLookupDictionary = new Dictionary<int, TMP_Style>();
            foreach (var style in m_StyleList)
                if (!m_StyleLookupDictionary.ContainsKey(style.hashCode)) m_StyleLookupDictionary.Add(style.hashCode, style);
        }
    }

    public static class TMP_Settings
    {
        /// <summary>The project's default style sheet, set by the host as the settings asset would hold it.</summary>
        public static TMP_StyleSheet defaultStyleSheet { get; set; }
    }
}
