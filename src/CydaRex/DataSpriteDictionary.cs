/*
 * Asset that maps string ids to sprites. Odin's SerializedScriptableObject lets the Dictionary
 * field be stored and edited.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;
using Object = UnityEngine.Object;

namespace CydaRex
{
	[CreateAssetMenu(fileName = "NewDataSpriteDictionary", menuName = "TP Lib/Sprite Dictionary", order = -800)]
	public class DataSpriteDictionary : SerializedScriptableObject
	{
		// Inspector
		[SerializeField]
		private Dictionary<string, Sprite>	sprite							= new Dictionary<string, Sprite>();

		/// <summary>
		/// Returns null for an id with no entry instead of throwing; a null id makes TryGetValue
		/// throw.
		/// </summary>
		public Sprite						GetSpriteById(string statId)
		{
			if (sprite.TryGetValue(statId, out Sprite dicSprite))
			{
                return dicSprite;
            }
			return null;
		}
	}
}
