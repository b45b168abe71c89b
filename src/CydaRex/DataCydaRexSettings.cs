/*
 * Settings asset, made from the TP Lib/Settings menu, that holds one inspector-assigned
 * DataDownloadGSheetCsv and exposes it read-only.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace CydaRex
{
	[CreateAssetMenu(fileName = "New CydaRex Settings", menuName = "TP Lib/Settings", order = -100)]
	public class DataCydaRexSettings : ScriptableObject
	{
		[SerializeField] private DataDownloadGSheetCsv				_currentDownloadGSheetCsv;
		public DataDownloadGSheetCsv								_CurrentDownloadGSheetCsv	{ get { return _currentDownloadGSheetCsv; } }
	}
}
