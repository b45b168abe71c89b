/*
 * Localization settings asset reached through Localizer.mlocalizerSettings. Its static helpers
 * read that instance and fall back to Constants when there is no instance or a feature's toggle is
 * off. It picks the default language, the backup language and its index, which column titles to
 * skip, and the keys that step between languages. Setting BackupLanguage only stores a
 * non-serialized custom value, which reads return just while ForceCustomBackupLanguage is true and
 * the value is non-empty.
 */
using System;
using System.Linq;
using Sirenix.OdinInspector;
using CydaRex.Localization;
using UnityEngine;

namespace CydaRex
{
	[CreateAssetMenu(fileName = "Loc_Settings", menuName = "TP Lib/Localization/Settings", order = -200)]
	public class LocalizerSettings : SerializedScriptableObject
	{
		#region Attributes
		public static LocalizerSettings Instance => Localizer.mlocalizerSettings;

		[SerializeField]
		private bool							canCustomDefaultLanguage		= true;
		[SerializeField]
		private string							defaultLanguage					= Constants.NoSettingsDefaultLanguage;

		[SerializeField, Space(4)]
		private bool							canIgnoreColumns				= true;
		[SerializeField, Space(4)]
		private string[]						columnsToIgnore;

		[SerializeField, Space(4)]
		private bool							canCustomBackupLanguage			= true;
		[SerializeField]
		private string							backupLanguage					= "French";
		[NonSerialized]
		private bool							forceCustomBackupLanguage;
		[NonSerialized]
		private string							customBackupLanguage			= string.Empty;
		public string							BackupLanguage			{ get => forceCustomBackupLanguage && !string.IsNullOrEmpty(customBackupLanguage) ? customBackupLanguage : backupLanguage; set => customBackupLanguage = value; }
		public string							CustomBackupLanguage	{ get => customBackupLanguage; }
		public bool								ForceCustomBackupLanguage	{ get => forceCustomBackupLanguage; set => forceCustomBackupLanguage = value; }


		[SerializeField]
		private KeyCode							selectNextLanguageInput			= KeyCode.KeypadPlus;
		[SerializeField]
		private KeyCode							selectPrevLanguageInput			= KeyCode.KeypadMinus;
		#endregion Attributes


		#region Methods
		public static bool						Exist()
		{
			return Instance != null;
		}

		/// <summary>
		/// A key left at default(KeyCode), which is KeyCode.None, turns the shortcut off. Instance
		/// is read without a null check, so a settings instance must exist.
		/// </summary>
		public static bool						CanSelectNextLanguage()
		{
			return Instance.selectNextLanguageInput != default(KeyCode) && Input.GetKeyDown(Instance.selectNextLanguageInput);
		}
		public static bool						CanSelectPreviousLanguage()
		{
			return Instance.selectPrevLanguageInput != default(KeyCode) && Input.GetKeyDown(Instance.selectPrevLanguageInput);
		}

		/// <summary>
		/// Finds the backup language's position in languages by exact string match. Returns 0 when
		/// there are no settings, the toggle is off, or the name is empty or not found. For
		/// example, languages {English, French} with backup French gives 1.
		/// </summary>
		public static int						GetBackupLanguageIndex(string[] languages)
		{
			if (!Exist() || !Instance.canCustomBackupLanguage)
			{
				return Constants.NoSettingsBackupLanguageIndex;
			}
			if (string.IsNullOrEmpty(Instance.BackupLanguage))
			{
				return Constants.NoSettingsBackupLanguageIndex;
			}

			for (int i = 0; i < languages.Length; i++)
			{
				if (languages[i] == Instance.BackupLanguage)
				{
					return i;
				}
			}

			return Constants.NoSettingsBackupLanguageIndex;
		}

		public static string					GetDefaultLanguage()
		{
			if (Exist() && !string.IsNullOrEmpty(Instance.defaultLanguage) && Instance.canCustomDefaultLanguage)
			{
				return Instance.defaultLanguage;
			}
			else
			{
				return Constants.NoSettingsDefaultLanguage;
			}
		}

		/// <summary>
		/// False without settings, with the toggle off, or with a null or empty list; otherwise the
		/// result of an exact, case-sensitive match against columnsToIgnore.
		/// </summary>
		public static bool						ShouldIgnoreColumn(string columnTitle)
		{
			return Exist() && Instance.canIgnoreColumns && Instance.columnsToIgnore != null
				&& Instance.columnsToIgnore.Length != 0
				&& Instance.columnsToIgnore.Contains(columnTitle);
		}

		#endregion Methods


		#region Constants
		public static class Constants
		{
			// These shouldn't need to be changed.
			public const int NoSettingsBackupLanguageIndex		= 0;
			public const string NoSettingsDefaultLanguage		= "English";
		}
		#endregion Constants


		public const string shortcutId = "Solrotix/DownloadLocAndRefresh";
	}
}
