using System.Collections.Generic;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// Data class for specifying a Float To Color conversion (extended from DataFloatToGeneric class).
	/// </summary>
	[System.Serializable]
	public class DataFloatToColor : DataFloatToGeneric<Color>
	{ }

	/// <summary>
	/// Asset data class. <br></br>
	/// Simply holds a List of Float To Color conversions.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataFloatToColorTable", menuName = "TP Lib/Float To Color Table", order = -700)]
	public class DataFloatToColorTable : DataFloatToGenericTable<DataFloatToColor, Color>
	{ }
}
