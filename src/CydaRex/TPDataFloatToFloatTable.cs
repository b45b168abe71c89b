using System.Collections.Generic;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// Data class for specifying a Float To Float conversion (extended from DataFloatToGeneric class).
	/// </summary>
	[System.Serializable]
	public class DataFloatToFloat : DataFloatToGeneric<float>
	{ }

	/// <summary>
	/// Asset data class. <br></br>
	/// Simply holds a List of Float To Float conversions.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataFloatToFloatTable", menuName = "TP Lib/Float To Float Table", order = -700)]
	public class DataFloatToFloatTable : DataFloatToGenericTable<DataFloatToFloat, float>
	{ }
}
