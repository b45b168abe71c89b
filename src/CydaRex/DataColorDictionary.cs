using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// Uses Odin Inspector to show a custom Dictionary asset that can be stored as an asset.<br></br>
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataColorDictionary", menuName = "TP Lib/Color Dictionary", order = -800)]
	public class DataColorDictionary : SerializedScriptableObject
	{
		#region VariableDeclarations

		/// <summary>
		/// A plain Dictionary is not serialized by Unity; it is stored through Odin's
		/// SerializedScriptableObject.
		/// </summary>
		[SerializeField]
		private Dictionary<string, DataColor> colors = new Dictionary<string, DataColor>();

		#endregion

		#region AccessMethods

		/// <summary>
		/// Get the color of the DataColor the corresponds to the <em>statId</em> given in parameter.
		/// </summary>
		/// <param name="statId">The key of the dictionary (<br></br>e.g. character ID, stat ID, etc.).</param>
		/// <returns>DataColor._Color</returns>
		public Color? GetColorById(string statId)
		{
			// A null statId makes TryGetValue throw an ArgumentNullException.
			DataColor stat = null;
			// Returns null for an unknown key, not a default colour, so callers must check
			// HasValue.
			if (colors.TryGetValue(statId, out stat))
				return stat._Color;
			return null;
		}

		/// <summary>
		/// Get the DataColor._HexCode (hex code of the DataColor._Color) that corresponds to the <em>statId</em> given in parameter.
		/// </summary>
		/// <param name="statId">The key of the dictionary (<br></br>e.g. character ID, stat ID, etc.).</param>
		/// <returns>DataColor._HexCode</returns>
		public string GetColorHexCodeById(string statId)
		{
			DataColor stat = null;
			// Returns null for an unknown key; otherwise the colour in RRGGBBAA form without '#'.
			if(colors.TryGetValue(statId, out stat))
				return stat._HexCode;
			return null;
		}

		#endregion
	}
}
