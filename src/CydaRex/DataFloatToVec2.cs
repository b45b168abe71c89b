using System;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// [Serializable] lets Unity store these entries inside the table asset's list.
	/// </summary>
	[Serializable]
	public class		DataFloatToVec2 : DataFloatToGeneric<Vector2> {}

	/// <summary>
	/// Just an example. Create a class like this for all your keyvalues and have a [Serializable] version of it.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataFloatToVec2Table", menuName = "TP Lib/Float To Vec2 Table", order = -700)]
	public class DataFloatToVec2Table : DataFloatToGenericTable<DataFloatToVec2, Vector2> {}
}
