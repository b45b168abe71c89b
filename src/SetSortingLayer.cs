/*
 * Applies a serialized sorting layer name, and optionally a sorting order, to a Renderer. The
 * component's own Renderer is fetched once in Awake, and the settings are applied to it again on
 * every enable.
 */
using System;
using UnityEngine;


/// <summary>
/// Sets the sorting layer (and optionally the sorting order) of the attached Renderer when enabled.
/// </summary>
public class SetSortingLayer : MonoBehaviour
{
	#region VariableDeclarations

	[SerializeField] protected string _sortingLayer = "Default";
	[SerializeField] protected bool _ChangeSortingOrder = true;
	[SerializeField] protected int _sortingOrder;

	private Renderer _renderer;

	[Serializable]
	public class SetSortingLayerDebug {}
	public SetSortingLayerDebug CustomDebug;

	#endregion

	protected void Awake()
	{
		_renderer = GetComponent<Renderer>();
	}

	protected void OnEnable()
	{
		SetForRenderer(_renderer);
	}

	/// <summary>
	/// Public so that other renderers can take the same settings; a null renderer only logs an
	/// error.
	/// </summary>
	public void SetForRenderer(Renderer r)
	{
		if(r != null)
		{
			r.sortingLayerName = _sortingLayer;
			if(_ChangeSortingOrder)
				r.sortingOrder = _sortingOrder;
		}
		else
		{
			CydaRex.TPDebug.LogError("renderer is null. Aborting...", this);
		}
	}
}
