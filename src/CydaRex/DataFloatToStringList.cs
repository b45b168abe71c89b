using System;
using System.Collections.Generic;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// Each threshold maps to a whole list of strings rather than a single string.
	/// </summary>
	[Serializable]
	public class		DataFloatToStringList : DataFloatToGeneric<List<string>> {}

	/// <summary>
	/// Just an example. Create a class like this for all your keyvalues and have a [Serializable] version of it.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataFloatToStringListTable", menuName = "TP Lib/Float To StringList Table", order = -700)]
	public class DataFloatToStringListTable : DataFloatToGenericTable<DataFloatToStringList, List<string>> {}
}
