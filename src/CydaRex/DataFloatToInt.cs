using System;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// [Serializable] lets Unity store these entries inside the table asset's list.
	/// </summary>
	[Serializable]
	public class		DataFloatToInt : DataFloatToGeneric<int> {}

	/// <summary>
	/// Just an example. Create a class like this for all your keyvalues and have a [Serializable] version of it.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataFloatToIntTable", menuName = "TP Lib/Float To Int Table", order = -700)]
	public class DataFloatToIntTable : DataFloatToGenericTable<DataFloatToInt, int> {}
}
