/*
 * Scans the active scene's root objects and all their descendants, inactive ones included, for
 * AudioSources whose clip is the chosen one. Analyse only logs each match. Replace also swaps the
 * clip and then clears the replacement field, so a second Replace aborts until a new clip is
 * assigned.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Editor utility that finds every AudioSource of the active scene using a given clip,
/// and either logs them or replaces the clip with another one.
/// </summary>
public class ReplaceAudioClipInstances : MonoBehaviour
{
	#region VariableDeclarations

	[Header("Replacement data")]
	[SerializeField] private AudioClip _clipToRemove;
	[SerializeField] private AudioClip _clipToAdd;

	[Header("Targeted components")]
	[SerializeField] private bool _targetAudioClips = true;

	[Serializable]
	public class ReplaceAudioClipInstancesDebug {}
	[Space(10)]
	public ReplaceAudioClipInstancesDebug DbgDataReplaceAudioClipInstances;

	#endregion

	[ContextMenu("Analyse")]
	public void Analyse()
	{
		Debug.Log("--- Analysis ---");
		Execute(true);
		Debug.Log("--- Finished Analysis ---");
	}

	[ContextMenu("Replace")]
	public void Replace()
	{
		Debug.Log("--- Replacement ---");
		if(_clipToAdd == null)
		{
			CydaRex.TPDebug.LogError("_clipToAdd can't be null. Aborting...", this);
			return;
		}
		Execute(false);
		_clipToAdd = null;
		Debug.Log("--- Finished Replacing AudioClip Instances ---");
	}

	/// <summary>
	/// Shared walk: with onlyLog true the sources are left untouched, and with false every match
	/// gets the replacement clip.
	/// </summary>
	private void Execute(bool onlyLog)
	{
		if(_clipToRemove == null)
		{
			CydaRex.TPDebug.LogError("_clipToRemove can't be null. Aborting...", this);
			return;
		}
		if(!onlyLog && _clipToAdd == null)
		{
			CydaRex.TPDebug.LogError("_clipToAdd can't be null. Aborting...", this);
			return;
		}

		GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
		if(roots == null)
			return;

		foreach(GameObject root in roots)
		{
			// When _targetAudioClips is off, every root is skipped, so nothing is logged or
			// changed.
			if(root == null || !_targetAudioClips)
				continue;

			AudioSource[] sources = root.GetComponentsInChildren<AudioSource>(true);
			if(sources == null)
				continue;

			foreach(AudioSource source in sources)
			{
				// Matching is by clip reference, and a source with no clip never matches because
				// _clipToRemove was checked for null above.
				if(source == null || source.clip != _clipToRemove)
					continue;

				Debug.Log(string.Format("- AudioSource '{0}' in Root '{1}'", source, root), source);
				if(!onlyLog)
					source.clip = _clipToAdd;
			}
		}
	}
}
