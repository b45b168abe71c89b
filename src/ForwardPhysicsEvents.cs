/*
 * Relays the 2D and 3D collision and trigger enter and exit callbacks that Unity sends to this
 * object onto another GameObject, by calling SendMessage with the same method name and argument.
 * Each handler does nothing when no target is set, and DontRequireReceiver stops a target without
 * a matching method from logging an error.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ForwardPhysicsEvents : MonoBehaviour
{
	#region VariableDeclarations

	/// <summary>
	/// Receiver of every relayed message; while it is null, all events are dropped.
	/// </summary>
	[SerializeField] private GameObject _target;

	[Serializable]
	public class ForwardPhysicsEventsDebug {}
	public ForwardPhysicsEventsDebug CustomDebug;

	#endregion

	#region Events 2D forwarding

	private void OnCollisionEnter2D(Collision2D other){
		if(_target != null)
			_target.SendMessage("OnCollisionEnter2D", other, SendMessageOptions.DontRequireReceiver);
	}

	private void OnCollisionExit2D(Collision2D other){
		if (_target != null)
			_target.SendMessage("OnCollisionExit2D", other, SendMessageOptions.DontRequireReceiver);
	}

	private void OnTriggerEnter2D(Collider2D other){
		if (_target != null)
			_target.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
	}

	private void OnTriggerExit2D(Collider2D other){
		if (_target != null)
			_target.SendMessage("OnTriggerExit2D", other, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The 3D handlers below mirror the 2D ones, so the target gets the same message names it would
	/// get from its own colliders.
	/// </summary>
	private void OnCollisionEnter(Collision other)
	{
		if (_target != null)
			_target.SendMessage("OnCollisionEnter", other, SendMessageOptions.DontRequireReceiver);
	}

	private void OnCollisionExit(Collision other)
	{
		if (_target != null)
			_target.SendMessage("OnCollisionExit", other, SendMessageOptions.DontRequireReceiver);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (_target != null)
			_target.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
	}

	private void OnTriggerExit(Collider other)
	{
		if (_target != null)
			_target.SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

}
