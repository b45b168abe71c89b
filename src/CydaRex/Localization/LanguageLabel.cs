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
/// <summary>
/// Label that switches its TMP font and material to suit languageName when font settings are
/// active.
/// </summary>
public class LanguageLabel : MonoBehaviour, ILocalizedFont
	{
		[SerializeField]
		private bool autoSubscribe = true;
		[SerializeField]
		private LanguageLabel.ActiveKind activeKind;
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
				return this.autoSubscribe;
			}
			set
			{
				this.autoSubscribe = value;
			}
		}

		public int Importance { get; set; }

		public string MaterialCategory { get; set; }

		public TMP_Text Text
		{
			get
			{
				if (this.textMesh == null)
				{
					this.textMesh = base.GetComponent<TMP_Text>();
				}
				return this.textMesh;
			}
		}

		public bool IsSubscribed { get; set; }

		public string FontAssetId { get; set; }

		private bool initialized;

		public void RefreshFont()
		{
			// Only acts when the object counts as active under activeKind and the manager says the
			// font should change.
			if ((this.activeKind == LanguageLabel.ActiveKind.Hierarchy ? base.gameObject.activeInHierarchy : base.gameObject.activeSelf) && FontManager.ShouldChangeFontAsset(this.FontAssetId, this.languageName, 0))
			{
				List<FontAssembly> fontAssemblies = FontManager.GetFontAssemblies(this.languageName);
				Material material;
				TMP_FontAsset tmp_FontAsset;
				string id;
				// Always uses the first font assembly for the language; an empty list would throw
				// here.
				if (FontManager.TryGetFontAndMaterial(this.MaterialCategory, this.Importance, fontAssemblies[0], out material, out tmp_FontAsset, out id))
				{
					this.Text.font = tmp_FontAsset;
					this.Text.fontMaterial = material;
					this.FontAssetId = id;
					// Fields change only on success, so a failed lookup leaves the previous font
					// in place.
					this.currentLanguage = this.languageName;
				}
			}
		}

		/// <summary>
		/// Ignored entirely while FontSettings is inactive; the language is not even stored.
		/// </summary>
		public void SetTargettedLanguage(string currentLanguage)
		{
			if (FontSettings.IsActivated)
			{
				if (!this.initialized)
				{
					this.Init();
				}
				this.languageName = currentLanguage;
				this.RefreshFont();
			}
		}

		/// <summary>
		/// IsSubscribed guards against adding the handler twice or removing it when not added.
		/// </summary>
		public void Subscribe(bool state)
		{
			if (state && !this.IsSubscribed)
			{
				FontManager.OnFontAssemblyChanged += this.TriggerRefreshFont;
				this.IsSubscribed = true;
				return;
			}
			if (!state && this.IsSubscribed)
			{
				FontManager.OnFontAssemblyChanged -= this.TriggerRefreshFont;
				this.IsSubscribed = false;
			}
		}

		private void TriggerRefreshFont()
		{
			this.RefreshFont();
		}

		private IEnumerable<string> GetLanguageIds()
		{
			return LocalizationUtils.GetLanguageIds();
		}
		
		private void Init()
		{
			this.Importance = FontManager.GetImportance(this.Text);
			this.MaterialCategory = FontManager.GetMaterialCategory(this.Text);
			// Starting id combines the default assembly id and importance, for example "Id_2".
			this.FontAssetId = string.Format("{0}_{1}", FontManager.DefaultFontAssembly.Id, this.Importance);
			this.currentLanguage = this.languageName;
			this.initialized = true;
		}

		private void Start()
		{
			if (FontSettings.IsActivated)
			{
				if (!this.initialized)
				{
					this.Init();
				}
				this.RefreshFont();
			}
		}
	}
}
