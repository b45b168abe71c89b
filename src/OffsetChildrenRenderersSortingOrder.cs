using System;
using UnityEngine;


/// <summary>
/// Offsets the SortingOrder of every renderer found under the target root by a given amount.
/// </summary>
public class OffsetChildrenRenderersSortingOrder : MonoBehaviour
{
	#region VariableDeclarations

	[Tooltip("All renderers children of this game object will have their SortingOrder offset by the given amount.\nIf left empty, will default to self.")]
	[SerializeField] private GameObject _targetRoot;

	public int Offset;
	public bool ExecuteOnAwake;

	[Serializable]
	public class OffsetChildrenRenderersSortingOrderDebug {}
	public OffsetChildrenRenderersSortingOrderDebug DbgDataOffsetChildrenRenderersSortingOrder;

	#endregion

	/// <summary>
	/// Runs the offset once per Awake; running it again, for example through the context menu,
	/// stacks another offset.
	/// </summary>
	protected void Awake()
	{
		if(ExecuteOnAwake)
			DoOffset();
	}

	/// <summary>
	/// Also callable from the inspector context menu, where each call adds Offset again.
	/// </summary>
	[ContextMenu("Execute")]
	public void DoOffset()
	{
		// The fallback is stored, so later calls reuse self even if a root is assigned afterwards.
		if(_targetRoot == null)
			_targetRoot = gameObject;
		TPHelpers.OffsetAllChildrenRenderersSortingOrder(_targetRoot, Offset);
	}
}
