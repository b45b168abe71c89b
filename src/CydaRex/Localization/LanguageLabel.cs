/*
 * Keeps a TextMeshPro label's font and material in step with a chosen language through
 * FontManager. Start, or a call to SetTargettedLanguage, runs Init once to record the label's
 * importance, material category and a default font asset id. RefreshFont then swaps font and
 * material when FontManager reports that the current id should change for languageName. Subscribe
 * ties RefreshFont to FontManager.OnFontAssemblyChanged and uses IsSubscribed so the handler is
 * added or removed at most once. Start and SetTargettedLanguage do nothing unless
 * FontSettings.IsActivated.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using CydaRex.Localization.Fonts;
using CydaRex.Localization.ScriptableObjects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;


namespace CydaRex.Localization
{
	public class LanguageLabel : MonoBehaviour, ILocalizedFont
	{
		[SerializeField]
		private bool autoSubscribe = true;
		[SerializeField]
		private ActiveKind activeKind;
		[SerializeField]
		private string languageName = "English";
		[SerializeField]
		private TMP_Text textMesh;
		private string currentLanguage;

		public enum ActiveKind
		{
			Hierarchy,
			Self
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

		public int Importance { get; set; }

		public string MaterialCategory { get; set; }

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

		public bool IsSubscribed { get; set; }

		public string FontAssetId { get; set; }

		private bool initialized;

		public void RefreshFont()
		{
			// An inactive label keeps its old font, and the swap is also skipped when FontManager
			// decides FontAssetId need not change for languageName.
			if ((activeKind == ActiveKind.Hierarchy ? gameObject.activeInHierarchy : gameObject.activeSelf) && FontManager.ShouldChangeFontAsset(FontAssetId, languageName, 0))
			{
				List<FontAssembly> fontAssemblies = FontManager.GetFontAssemblies(languageName);
				// Only the first assembly for the language is used; if the lookup fails, font,
				// material, FontAssetId and currentLanguage are all left as they were.
				if (FontManager.TryGetFontAndMaterial(MaterialCategory, Importance, fontAssemblies[0], out Material material, out TMP_FontAsset fontAsset, out string id))
				{
					Text.font = fontAsset;
					Text.fontMaterial = material;
					FontAssetId = id;
					currentLanguage = languageName;
				}
			}
		}

		public void SetTargettedLanguage(string currentLanguage)
		{
			if (FontSettings.IsActivated)
			{
				if (!initialized)
				{
					Init();
				}
				languageName = currentLanguage;
				RefreshFont();
			}
		}

		public void Subscribe(bool state)
		{
			if (state && !IsSubscribed)
			{
				FontManager.OnFontAssemblyChanged += TriggerRefreshFont;
				IsSubscribed = true;
				return;
			}
			if (!state && IsSubscribed)
			{
				FontManager.OnFontAssemblyChanged -= TriggerRefreshFont;
				IsSubscribed = false;
			}
		}

		private void TriggerRefreshFont()
		{
			RefreshFont();
		}

		private IEnumerable<string> GetLanguageIds()
		{
			return LocalizationUtils.GetLanguageIds();
		}
		
		private void Init()
		{
			Importance = FontManager.GetImportance(Text);
			MaterialCategory = FontManager.GetMaterialCategory(Text);
			// FontAssetId starts from the default assembly's id, so the first
			// ShouldChangeFontAsset check compares the language against that default.
			FontAssetId = string.Format(FontManager.Constants.FontAssetIdFormat, FontManager.DefaultFontAssembly.Id, Importance);
			currentLanguage = languageName;
			initialized = true;
		}

		private void Start()
		{
			if (FontSettings.IsActivated)
			{
				if (!initialized)
				{
					Init();
				}
				RefreshFont();
			}
		}
	}
}
