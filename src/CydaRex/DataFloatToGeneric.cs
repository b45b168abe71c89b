using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace CydaRex
{
	/// <summary>
	/// One threshold and value pair; the tables of these pairs map a float onto a value.
	/// </summary>
	[Serializable]
	public class DataFloatToGeneric<V>
	{
		#region VariableDeclarations

		/// <summary>
		/// The given value
		/// </summary>
		[FormerlySerializedAs("Key")]
		public float Threshold;
		/// <summary>
		/// The value to output given Key
		/// </summary>
		public V Value;

		#endregion
	}
}
