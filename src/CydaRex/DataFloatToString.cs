using System;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// [Serializable] lets Unity store these entries inside the table asset's list.
	/// </summary>
	[Serializable]
	public class		DataFloatToString : DataFloatToGeneric<string> {}

	/// <summary>
	/// Just an example. Create a class like this for all your keyvalues and have a [Serializable] version of it.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataFloatToStringTable", menuName = "TP Lib/Float To String Table", order = -700)]
	public class DataFloatToStringTable : DataFloatToGenericTable<DataFloatToString, string> {}
}
