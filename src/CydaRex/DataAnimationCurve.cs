/*
 * A ScriptableObject asset holding one AnimationCurve, evaluated at a given time to give a float
 * value.
 */
namespace CydaRex
{
	using UnityEngine;


	[CreateAssetMenu(fileName = "NewDataAnimationCurve", menuName = "TP Lib/Animation Curve", order = -1000)]
	public class DataAnimationCurve : ScriptableObject
	{
		#region VariableDeclaration

		/// <summary>
		/// The default curve runs from value 0 at time 0 to value 1 at time 1.
		/// </summary>
		[SerializeField] private AnimationCurve _curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		public AnimationCurve Curve { get { return _curve; } }

		#endregion

		#region PublicMethods

		public float Evaluate(float t)
		{
			return _curve.Evaluate(t);
		}

		#endregion
	}
}
