/*
 * Pairs float thresholds with DataSpriteTable assets and makes a table asset of them for the
 * generic threshold lookups.
 */
using System;
using UnityEngine;

namespace CydaRex
{
	[Serializable]
	public class		DataFloatToSpriteTable : DataFloatToGeneric<DataSpriteTable> {}
	[CreateAssetMenu(fileName = "NewDataFloatToSpriteTableTable", menuName = "TP Lib/Float To DataSpriteTable Table", order = -700)]
	public class DataFloatToSpriteTableTable : DataFloatToGenericTable<DataFloatToSpriteTable, DataSpriteTable> {}
}
