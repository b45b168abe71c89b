/*
 * At Start, gives each listed SpriteRenderer a random color between two bounds. With no list, it
 * colors the first SpriteRenderer found on this object or its children.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StartRandomColor : MonoBehaviour
{	
	#region VariableDeclarations

	[SerializeField] protected bool _uniform;
	[SerializeField] protected Color _minColor;
	[SerializeField] protected Color _maxColor;
	

	[SerializeField] private SpriteRenderer[] _targets;

	[Serializable]
	public class StartRandomTransformDebug {}
	public StartRandomTransformDebug CustomDebug;

	#endregion

	protected void Start()
	{
		if(_targets == null || _targets.Length == 0)
		{
			SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
			if(sr != null)
				RandomColor(sr);
		} 
		else
		{
			RandomColors(_targets);
		}
	}

	public void RandomColors(SpriteRenderer[] renderers)
	{
		for(int i = 0; i < renderers.Length; i++)
			if(renderers[i] != null)
				RandomColor(renderers[i]);
	}

	public void RandomColor(SpriteRenderer sr)
	{
		Color randomizedColor;
		// Uniform mode picks one weight for all channels, so the result lies on the straight line
		// between the two colors; for example, weight 0.5 between black and white gives mid grey.
		if(_uniform)
		{
			float weight = UnityEngine.Random.value;
			randomizedColor = Color.Lerp(_minColor, _maxColor, weight);
		}
		else
		{
			// Otherwise each channel, alpha included, comes from a separate
			// TPHelpers.RandomIfNotEqual call on that channel's own bounds.
			randomizedColor = new Color(
				TPHelpers.RandomIfNotEqual(_minColor.r, _maxColor.r),
				TPHelpers.RandomIfNotEqual(_minColor.g, _maxColor.g),
				TPHelpers.RandomIfNotEqual(_minColor.b, _maxColor.b),
				TPHelpers.RandomIfNotEqual(_minColor.a, _maxColor.a)
				);
		}
		
		sr.color = randomizedColor;
	}
}
