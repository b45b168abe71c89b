using UnityEngine;

namespace CydaRex
{

	/// <summary>
	/// ScriptableObject asset that simply refers to an array of audio clips.
	/// </summary>
	[CreateAssetMenu(fileName = "NewDataAudioClipTable", menuName = "TP Lib/AudioClip Table", order = -900)]
	public class DataAudioClipTable : ScriptableObject
	{
		#region VariableDeclarations

		[SerializeField] private AudioClip[] _clips;
		public AudioClip[] _Clips { get { return _clips; } }

		/// <summary>
		/// An empty or unset table gives null.
		/// </summary>
		public AudioClip _RandomClip { get { if (_clips == null || _clips.Length == 0) return null; return TPHelpers.RandomElement<AudioClip>(_clips); } }

		#endregion

		#region AccessMethods

		/// <summary>
		/// Get the clip from the array, at the specified index.
		/// </summary>
		/// <param name="index">The index in the data table.</param>
		/// <returns></returns>
		public AudioClip GetClipAt(int index)
		{
			// Clamped like GetColorAt; an empty array still throws.
			index = Mathf.Clamp(index, 0, _clips.Length - 1);
			return _clips[index];
		}

		#endregion
	}
}
