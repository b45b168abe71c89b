/*
 * Subtitle entries keyed by float threshold. Each Subtitle holds a localization key and an end
 * time, and the table asset finds the entry for a float through the generic threshold search.
 */
using System;
using UnityEngine;

namespace CydaRex
{
	[Serializable]
	public class Subtitle
	{
		[SerializeField] protected string			_localizationKey;
		public string								_LocalizationKey	{ get{ return _localizationKey;	}}

		/// <summary>
		/// Stays -1 unless set in the inspector.
		/// </summary>
		[SerializeField] protected float			_endTime			= -1;
		public float								_EndTime			{ get{ return _endTime;			}}
	}
	[Serializable]
	public class		DataFloatToSubtitle : DataFloatToGeneric<Subtitle> {}

	[CreateAssetMenu(fileName = "NewDataFloatToSubtitleTable", menuName = "TP Lib/Float To Subtitle Table", order = -700)]
	public class DataFloatToSubtitleTable : DataFloatToGenericTable<DataFloatToSubtitle, Subtitle> {}
}
