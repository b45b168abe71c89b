using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// Data class, to specify a new color asset.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataColor", menuName = "TP Lib/Color", order = -1000)]
	public class DataColor : ScriptableObject
	{
		#region VariableDeclarations

		[SerializeField] private Color _color = Color.white;
		public Color _Color { get { return _color; } }

		/// <summary>
		/// Eight hex digits, RRGGBBAA, with no leading '#'. Example: white gives FFFFFFFF.
		/// </summary>
		public string _HexCode { get { return ColorUtility.ToHtmlStringRGBA(_color); } }

		#endregion
	}
}
