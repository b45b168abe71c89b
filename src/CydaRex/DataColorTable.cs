using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// ScriptableObject asset that simply refers to an array of colors.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataColorTable", menuName = "TP Lib/Color Table", order = -900)]
	public class DataColorTable : ScriptableObject
	{
		#region VariableDeclarations

		[SerializeField] private Color[] _colors;
		public Color[] _Colors { get { return _colors; } }

		/// <summary>
		/// An empty or unset table gives white instead of throwing.
		/// </summary>
		public Color _RandomColor { get { if (_colors == null || _colors.Length == 0) return Color.white; return _colors.RandomElement<Color>(); } }

		#endregion

		#region AccessMethods

		/// <summary>
		/// Get the color from the array, at the specified index.
		/// </summary>
		/// <param name="index">The index in the data table.</param>
		/// <returns></returns>
		public Color GetColorAt(int index)
		{
			// Indexes outside the range are clamped to the first or last entry. Example: with 3
			// colours, -2 gives 0 and 7 gives 2.
			index = Mathf.Clamp(index, 0, _colors.Length - 1);
			return _colors[index];
		}

		#endregion
	}
}
