/*
 * Asset holding an array of strings, read either by clamped index or at random.
 */
using System;
using UnityEngine;

namespace CydaRex
{
	[CreateAssetMenu(fileName = "NewDataStringTable", menuName = "TP Lib/String Table", order = -900)]
	public class DataStringTable : ScriptableObject
	{
		[SerializeField]	private String[]		_strings;
		public string[]								_Strings			{get{ return _strings;										}}
		public string								_RandomString		{get{ return _strings == null || _strings.Length == 0 ? null : _strings.RandomElement();	}}

		/// <summary>
		/// Clamps the index into range, so with 4 strings -3 reads index 0 and 99 reads index 3.
		/// </summary>
		public string								GetStringAt(int index)
		{
			index									= Mathf.Clamp(index, 0, _strings.Length-1);
			return _strings[index];
		}
	}
}
