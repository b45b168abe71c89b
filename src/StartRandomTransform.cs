/*
 * At Start, randomizes the local position, rotation and scale of each listed Transform, or of this
 * object's own Transform when the list is empty. Each of the three is applied only when its flag
 * is set, and every axis is drawn separately between its min and max.
 */
using System;
using UnityEngine;

/// <summary>
/// <para>Script used to initialize the position, rotation and scale of a gamobject with the given bounds.</para>
/// </summary>
public class StartRandomTransform : MonoBehaviour
{
	#region VariableDeclarations

	[SerializeField] protected bool _randomPos;
	[SerializeField] protected Vector3 _minPos;
	[SerializeField] protected Vector3 _maxPos;

	[SerializeField] protected bool _randomRotation;
	[SerializeField] protected Vector3 _minRotation;
	[SerializeField] protected Vector3 _maxRotation;

	[SerializeField] protected bool _randomScale;
	[SerializeField] protected Vector3 _minScale;
	[SerializeField] protected Vector3 _maxScale;

	public Transform[] _targets;

	[Serializable]
	public class StartRandomTransformDebug {}
	public StartRandomTransformDebug CustomDebug;

	#endregion

	protected void Start()
	{
		if(_targets == null || _targets.Length == 0)
			RandomTransform(transform);
		else
			RandomTransforms(_targets);
	}

	public void RandomTransforms(Transform[] tr)
	{
		for(int i = 0; i < tr.Length; i++)
			if(tr[i] != null)
				RandomTransform(tr[i]);
	}

	public void RandomTransform(Transform tr)
	{
		if(_randomPos)
			tr.localPosition = new Vector3(
				RandomIfNotEqual(_minPos.x, _maxPos.x),
				RandomIfNotEqual(_minPos.y, _maxPos.y),
				RandomIfNotEqual(_minPos.z, _maxPos.z));

		// These bounds are Euler angles in degrees, drawn per axis and then combined into one
		// rotation.
		if(_randomRotation)
			tr.localRotation = Quaternion.Euler(
				RandomIfNotEqual(_minRotation.x, _maxRotation.x),
				RandomIfNotEqual(_minRotation.y, _maxRotation.y),
				RandomIfNotEqual(_minRotation.z, _maxRotation.z));

		if(_randomScale)
			tr.localScale = new Vector3(
				RandomIfNotEqual(_minScale.x, _maxScale.x),
				RandomIfNotEqual(_minScale.y, _maxScale.y),
				RandomIfNotEqual(_minScale.z, _maxScale.z));
	}

	/// <summary>
	/// Equal bounds return the value unchanged, so min 1 and max 1 pin that axis at 1; otherwise
	/// Random.Range returns a float between a and b inclusive.
	/// </summary>
	private float RandomIfNotEqual(float a, float b)
	{
		return a == b ? a : UnityEngine.Random.Range(a, b);
	}

	
}
