/*
 * Keeps a TextMeshPro text on the font and material that the selected font assembly assigns to its
 * role. Init reads that role from the text's starting font: its importance and material category
 * as found in the default assembly, plus the id of that default entry. On enable it assigns the
 * style sheet, subscribes to FontManager.OnFontAssemblyChanged when autoSubscribe is set, and
 * refreshes. RefreshFont swaps font and material only when the current assembly does not already
 * contain the recorded id.
 */
using TMPro;
using CydaRex.Localization.ScriptableObjects;
using UnityEngine;

namespace CydaRex.Localization.Fonts
{
    public class LocalizedFont : MonoBehaviour, ILocalizedFont
    {
        [SerializeField] private bool autoSubscribe = true;
        [SerializeField] private TMP_Text textMesh;

        private bool initialized = false;

        public int Importance { get; set; }
        public string MaterialCategory { get; set; }

        public bool FontSettingsIsntActivated => !FontSettings.IsActivated;

        /// <summary>
        /// Fetches the TMP_Text on the same GameObject on first use when none was assigned in the
        /// inspector.
        /// </summary>
        public TMP_Text Text
        {
            get
            {
                if (textMesh == null)
                {
                    textMesh = GetComponent<TMP_Text>();
                }
                return textMesh;
            }
        }

        public bool AutoSubscribe
        {
            get
            {
                return autoSubscribe;
            }

            set
            {
                autoSubscribe = value;
            }
        }

        public bool IsSubscribed { get; set; } = false;
        public string FontAssetId { get; set; } = null;

        public void RefreshFont()
        {
            // Does nothing while the object is inactive in the hierarchy; the next OnEnable
            // refreshes instead.
            if (gameObject.activeInHierarchy && FontSettings.IsActivated)
            {
                if (FontSettings.IsActivated && !initialized)
                {
                    Init();
                }
                // Both calls must succeed: if the current assembly already holds the id, or has no
                // pack for this importance and category (e.g. importance -1), the text is left
                // unchanged.
                if (FontManager.ShouldChangeFontAsset(FontAssetId) &&
                    FontManager.TryGetFontAndMaterial(
                        MaterialCategory,
                        Importance,
                        FontManager.CurrentFontAssemblies[FontManager.FontAssemblyIndex],
                        out Material material,
                        out TMP_FontAsset fontAsset,
                        out string newFontAssetId)
                    )
                {
                    Text.font = fontAsset;
                    Text.fontMaterial = material;
                    // Recording the new id makes a later refresh against the same assembly a
                    // no-op.
                    FontAssetId = newFontAssetId;
                }
            }
        }

        public void Subscribe(bool state)
        {
            if (FontSettings.IsActivated)
            {
                // IsSubscribed prevents adding the handler twice or removing it when absent, so
                // repeated calls from a parent, OnDisable and OnDestroy are harmless.
                if (state && !IsSubscribed)
                {
                    FontManager.OnFontAssemblyChanged += RefreshFont;
                    IsSubscribed = true;
                }
                else if (!state && IsSubscribed)
                {
                    FontManager.OnFontAssemblyChanged -= RefreshFont;
                    IsSubscribed = false;
                }
            }
        }

        private void Awake()
        {
            if (FontSettings.IsActivated && !initialized)
            {
                Init();
            }
        }

        private void Init()
        {
            // Must run before any font swap, since both lookups match the text's current font
            // against the default assembly.
            Importance = FontManager.GetImportance(Text);
            MaterialCategory = FontManager.GetMaterialCategory(Text);
            // Seeds the id with the default assembly's entry, so a text already on that font is
            // not swapped while the default assembly is selected.
            FontAssetId = string.Format(FontManager.Constants.FontAssetIdFormat, FontManager.DefaultFontAssembly.Id, Importance);
            initialized = true;
        }

        private void OnEnable()
        {
            if (FontSettings.IsActivated)
            {
                if (!initialized)
                {
                    Init();
                }
                TMP_StyleHacker.AssignStyleSheet(Text);
                if (autoSubscribe)
                {
                    Subscribe(true);
                }
                RefreshFont();
            }
        }

        private void OnDisable()
        {
            if (FontSettings.IsActivated)
            {
                Subscribe(false);
                // Only the disable path unregisters the text from the style helper; OnEnable
                // assigns it again.
                TMP_StyleHacker.UnregisterText(Text);
            }
        }

        private void OnDestroy()
        {
            if (FontSettings.IsActivated)
            {
                Subscribe(false);
            }
        }
    }
}
