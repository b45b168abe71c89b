using System;
using UnityEngine;


/// <summary>
/// <para>Changes sorting transparency of the attached Camera component at startup, useful if used with SortingLayers</para>
/// <para> Not sure whether this is still usefull or needed</para>
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class TPChangeCameraSortMode : MonoBehaviour
{
	#region VariableDeclarations

	/// <summary>
	/// Sorting mode of transparent objects
	/// </summary>
	[SerializeField] private TransparencySortMode _transparencySortMode;

	[Serializable]
	public class TPChangeCameraSortModeDebug {}

	public TPChangeCameraSortModeDebug DbgDataTPChangeCameraSortModeDebug;

	#endregion

	/// <summary>
	/// Runs on every enable, and also in the editor because of ExecuteInEditMode, so a changed mode
	/// shows without entering play mode.
	/// </summary>
	protected void OnEnable()
	{
		Camera cam = GetComponent<Camera>();
		// RequireComponent keeps a Camera on the object, so the check only matters if the
		// component is removed by other means.
		if(cam != null)
			cam.transparencySortMode = _transparencySortMode;
	}
}
