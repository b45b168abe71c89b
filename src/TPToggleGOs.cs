using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Utility class meant to be very simple in its use.
/// Attribute it to a GameObject, give it some targets, and specify the desired behaviour.
/// It can then activate/deactivate its targets OnEnable()/OnDisable(), or it can be used by other scripts (or Events or UnityEngine.UI.Button components)
/// using the provided methods, when wanting to Toggle GameObjects, deactivate them all or activate them.
/// </summary>
public class TPToggleGOs : MonoBehaviour
{
	#region VariableDeclarations

	[SerializeField] protected List<GameObject> _gameObjects;

	[Header("Automatic behaviour")]
	[SerializeField] protected bool _activateThemOnEnable;
	[SerializeField] protected bool _deactivateThemOnDisable;
	[SerializeField] protected bool _invertEnableAndDisableBehaviour;

	[System.Serializable]
	public class TPToggleGOsDebug{ }
	[Space(10)]
	public TPToggleGOsDebug DbgDataTPToggleGOs;

	#endregion


	/// <summary>
	/// With the invert flag set, enabling this component deactivates the targets instead.
	/// </summary>
	protected void OnEnable() 
	{
		if(_activateThemOnEnable)
			SetActiveAll(!_invertEnableAndDisableBehaviour);
	}

	/// <summary>
	/// The mirror of OnEnable: normally deactivates, and with the invert flag set it activates
	/// instead.
	/// </summary>
	protected void OnDisable()
	{
		if(_deactivateThemOnDisable)
			SetActiveAll(_invertEnableAndDisableBehaviour);
	}

	public void ToggleGameObjects()
	{
		// Each object flips on its own activeSelf, so mixed states stay mixed rather than being
		// synchronised.
		foreach(GameObject go in _gameObjects)
			go.SetActive(!go.activeSelf);
	}

	public void SetActiveAll(bool active)
	{
		// A null entry in the list throws here, unlike the array loops elsewhere.
		foreach(GameObject go in _gameObjects)
			go.SetActive(active);
	}
}
