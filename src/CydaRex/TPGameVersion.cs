/*
 * Writes the game version into a Text and/or TextMeshProUGUI on the same object at Start. In Awake
 * it also logs the version as a warning outside the Windows editor. The version comes from the
 * static __GetGameVersion delegate when one is set, and otherwise from global
 * Constants.__GAME_VERSION.
 */
using CydaRex.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace CydaRex
{
	public class TPGameVersion : MonoBehaviour
	{
		private Text							_lbl;
		private TMPro.TextMeshProUGUI			_labelTextMeshPro;

		public static GetGameVersionFunction	__GetGameVersion;
		public delegate string					GetGameVersionFunction();

		protected void							Awake()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				TPDebug.LogWarning(GameVersion, this);
			}
			if (_lbl == null)
			{
				_lbl								= GetComponent<Text>();
				_labelTextMeshPro					= GetComponent<TMPro.TextMeshProUGUI>();
			}
		}

		protected void							Start()
		{
			if (_lbl != null)
			{
				_lbl.text					= GameVersion;
			}
			if (_labelTextMeshPro != null)
			{
				_labelTextMeshPro.text		= GameVersion;
			}
		}

		public string							GameVersion
		{
			get
			{
				if (__GetGameVersion == null)
				{
					return global::Constants.__GAME_VERSION;
				}
				else
				{
					return __GetGameVersion();
				}
			}
		}

		/// <summary>
		/// Reads and writes only the legacy Text label's color.
		/// </summary>
		public Color							Color
		{
			get
			{
				return						_lbl.color;
			}
			set
			{
				_lbl.color					= value;
			}
		}
	}
}
