/*
 * Describes a named text style that maps to a font and material chosen by importance and material
 * category. GenerateStyleDatas resolves it against a given font assembly into a Style holding the
 * opening and closing rich-text tags. Style turns null parts into empty strings and is valid only
 * when key, opening and closing tag are all non-empty.
 */
namespace CydaRex.Localization.Fonts
{
    public class StyleOverrideDatas
    {
        private string styleKey;
        private string materialCategory;
        private int importance;

        public StyleOverrideDatas(string styleKey, string materialCategory, int importance)
        {
            this.styleKey = styleKey;
            this.materialCategory = materialCategory;
            this.importance = importance;
        }

        public string StyleKey => styleKey;
        public string MaterialCategory => materialCategory;
        public int Importance => importance;

        public Style GenerateStyleDatas(FontAssembly fontAssembly)
        {
            FontAssets fontAssets = fontAssembly.FontAssets.Find(x => x.Importance == importance);
            if (fontAssets == null)
            {
                // No font at this importance yields a Style of three empty strings, which IsValid
                // rejects.
                return new Style(null, null, null);
            }
            else
            {
                // A category with no pack at this importance gives no opening tag, which IsValid rejects.
                string openingTag = fontAssets.FontAssetMaterialPacks.Find(x => x.MaterialCategory == materialCategory)?.GetStyleOpeningTag();
                // E.g. key "Title" with a pack of font "Body SDF" and material "Outline" gives
                // <font="Body SDF" material="Outline"> and </font>.
                return new Style(styleKey, openingTag, "</font>");
            }
        }

        public class Style
        {
            public Style(string styleKey, string openTag, string closeTag)
            {
                StyleKey = styleKey ?? string.Empty;
                OpenTag = openTag ?? string.Empty;
                CloseTag = closeTag ?? string.Empty;
            }

            public Style(string openTag, string closeTag)
            {
                // The key is empty here, so a Style built by this constructor never passes
                // IsValid.
                StyleKey = string.Empty;
                OpenTag = openTag ?? string.Empty;
                CloseTag = closeTag ?? string.Empty;
            }

            public string CloseTag { get; }

            public string OpenTag { get; }

            public string StyleKey { get; }

            public bool IsValid()
            {
                return !string.IsNullOrEmpty(StyleKey) && !string.IsNullOrEmpty(OpenTag) && !string.IsNullOrEmpty(CloseTag);
            }
        }
    }
}
