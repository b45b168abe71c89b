using System;
using System.Collections.Generic;
using UnityEngine;

namespace CydaRex.Localization
{
	/// <summary>
	/// Localized texts by key, read from a CSV whose header is ",&lt;language&gt;,&lt;language&gt;..." (the keys' column unnamed).
	/// The file named by Constants.__LOCALIZATION_FILENAME is loaded from Resources on first use.
	/// </summary>
	public static class Localizer
	{
		#region Variables
		private const string						__SETTINGS_PATH		= "Loc/Loc_Settings";

		/// <summary>
		/// Raised after every language change and every LoadCSV.
		/// </summary>
		public static Action						onLocalize;

		private static LocalizerSettings			_settings;
		private static bool							_loaded;
		private static List<string>					_languages			= new List<string>();
		private static Dictionary<string, string[]>	_texts				= new Dictionary<string, string[]>();
		private static string						_language;
		#endregion Variables


		#region Accessors
		/// <summary>
		/// The LocalizerSettings asset, or null when there is none.
		/// </summary>
		public static LocalizerSettings				mlocalizerSettings
		{
			get
			{
				if (_settings == null)
				{
					_settings						= Resources.Load<LocalizerSettings>(__SETTINGS_PATH);
				}
				return								_settings;
			}
		}

		/// <summary>
		/// The current language, LocalizerSettings.GetDefaultLanguage() until one is chosen. Only a
		/// language of the file can be set.
		/// </summary>
		public static string						language
		{
			get
			{
				LoadIfNeeded();
				return								_language ?? LocalizerSettings.GetDefaultLanguage();
			}
			set
			{
				LoadIfNeeded();
				if (_languages.Contains(value))
				{
					_language						= value;
					onLocalize?.Invoke();
				}
			}
		}
		#endregion Accessors


		#region Methods
		/// <summary>
		/// The key's text in the current language, or in the backup language where that cell is
		/// empty; an unknown key gives the key itself.
		/// </summary>
		public static string						Get(string key)
		{
			LoadIfNeeded();
			string[] texts;
			if (key == null || !_texts.TryGetValue(key, out texts))
			{
				return								key;
			}

			string text								= GetCell(texts, _languages.IndexOf(language));
			if (string.IsNullOrEmpty(text))
			{
				text								= GetCell(texts, LocalizerSettings.GetBackupLanguageIndex(_languages.ToArray()));
			}
			return									text;
		}

		public static void							SelectNextLanguage()
		{
			SelectLanguage(1);
		}

		public static void							SelectPreviousLanguage()
		{
			SelectLanguage(-1);
		}

		/// <summary>
		/// Merge false replaces every key, true adds or overwrites keys. Columns named by
		/// LocalizerSettings.ShouldIgnoreColumn are skipped.
		/// </summary>
		public static void							LoadCSV(byte[] bytes, bool merge)
		{
			_loaded									= true;
			ByteReader reader						= new ByteReader(bytes);
			BetterList<string> header				= reader.ReadCSV();
			if (header == null)
			{
				return;
			}

			if (!merge)
			{
				_languages							= new List<string>();
				_texts								= new Dictionary<string, string[]>();
			}

			// Maps each kept column of the file to its language index.
			List<KeyValuePair<int, int>> columns	= new List<KeyValuePair<int, int>>();
			for (int i = 1; i < header.size; i++)
			{
				if (LocalizerSettings.ShouldIgnoreColumn(header[i]))
				{
					continue;
				}
				if (!_languages.Contains(header[i]))
				{
					_languages.Add(header[i]);
				}
				columns.Add(new KeyValuePair<int, int>(i, _languages.IndexOf(header[i])));
			}

			for (BetterList<string> row = reader.ReadCSV(); row != null; row = reader.ReadCSV())
			{
				if (string.IsNullOrEmpty(row[0]))
				{
					continue;
				}

				string[] texts;
				_texts.TryGetValue(row[0], out texts);
				Array.Resize(ref texts, _languages.Count);
				foreach (KeyValuePair<int, int> column in columns)
				{
					texts[column.Value]				= column.Key < row.size ? row[column.Key] : string.Empty;
				}
				_texts[row[0]]						= texts;
			}

			// The current language stays only if the file still has it.
			if (!_languages.Contains(_language))
			{
				_language							= null;
			}
			onLocalize?.Invoke();
		}

		private static void							LoadIfNeeded()
		{
			if (_loaded)
			{
				return;
			}
			_loaded									= true;

			TextAsset asset							= Resources.Load<TextAsset>(global::Constants.__LOCALIZATION_FILENAME);
			if (asset != null)
			{
				LoadCSV(asset.bytes, false);
			}
		}

		private static void							SelectLanguage(int step)
		{
			LoadIfNeeded();
			if (_languages.Count == 0)
			{
				return;
			}
			int index								= _languages.IndexOf(language) + step;
			language								= _languages[(index % _languages.Count + _languages.Count) % _languages.Count];
		}

		private static string						GetCell(string[] texts, int index)
		{
			return									index >= 0 && index < texts.Length ? texts[index] : null;
		}
		#endregion Methods
	}
}
