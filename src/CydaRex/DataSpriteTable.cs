/*
 * Asset holding an array of sprites, read either by clamped index or at random.
 */
using UnityEngine;

namespace CydaRex
{
	[CreateAssetMenu(fileName = "NewDataSpriteTable", menuName = "TP Lib/Sprite Table", order = -900)]
	public class DataSpriteTable : ScriptableObject
	{
		[SerializeField]	private Sprite[]		_sprites;
		public Sprite[]								_Sprites		{get{ return _sprites;										}}
		public Sprite								_RandomSprite	{get{ return _sprites == null || _sprites.Length == 0 ? null : _sprites.RandomElement();	}}

		/// <summary>
		/// Clamps the index into range, so with 4 sprites -3 reads index 0 and 99 reads index 3.
		/// </summary>
		public Sprite								GetSpriteAt(int index)
		{
			index									= Mathf.Clamp(index, 0, _sprites.Length-1);
			return _sprites[index];
		}
	}
}
