/*
 * Copies one transform's world position onto another on the axes ticked in FollowOnAxes and leaves
 * the other axes unchanged. _direction picks which side moves: FollowTarget moves this object to
 * the target, and TargetFollowsMe moves the target to this object. SetPosition does the copy once
 * whenever a non-null target is assigned through Target. After that it runs every frame in the
 * Update, FixedUpdate or LateUpdate that matches _updateType, or never with None.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace CydaRex
{
	public class FollowPosition : MonoBehaviour
	{
		// Inspector
		#region Serialize Fields
		[SerializeField]	protected Transform				_target;

		[SerializeField]	protected AllowedAxes			FollowOnAxes;
		[System.Serializable] public class AllowedAxes
		{
			public bool										X;
			public bool										Y;
			public bool										Z;
		}

		[SerializeField]	protected E_Direction			_direction;
		public enum E_Direction
		{
			FollowTarget,
			TargetFollowsMe
		}

		[SerializeField]	protected E_UpdateType			_updateType = E_UpdateType.Update;
		public enum E_UpdateType
		{
			None,
			Update,
			FixedUpdate,
			LateUpdate
		}
		#endregion Serialize Fields


		#region Debug
		[Space(10)]
		// Inspector
		public FollowPositionDebug				DbgDataFollowPosition;
		[System.Serializable]
		public class FollowPositionDebug
		{
		}
		#endregion Debug


		// Methods
		#region Accessors
		public Transform					Target
		{
			get
			{
				return						_target;
			}
			set
			{
				_target						= value;
				if (_target != null)
				{
					SetPosition(); // To be sure they have the same position
				}
			}
		}
		#endregion Accessors


		#region Set Position
		[ContextMenu("Set Position")]
		public void							SetPosition()
		{
			if (Target == null)
				return;

			// Both ends swap together, so with TargetFollowsMe and only X ticked, the target takes
			// this object's x and keeps its own y and z.
			Transform						objectToSet			= _direction == E_Direction.FollowTarget ? transform : Target;
			Transform						fromObject			= _direction == E_Direction.FollowTarget ? Target : transform;

			objectToSet						.position			= new Vector3(
											FollowOnAxes.X ? fromObject.position.x : objectToSet.position.x,
											FollowOnAxes.Y ? fromObject.position.y : objectToSet.position.y,
											FollowOnAxes.Z ? fromObject.position.z : objectToSet.position.z);
		}
		#endregion Set Position


		#region Behaviour
		protected void						Start()
		{
			// Goes through the setter so that a target set in the inspector snaps into place once
			// at start.
			if (_target != null)
			{
				Target						= _target;
			}
		}

		protected void						Update()
		{
			if (_updateType != E_UpdateType.Update)
				return;

			SetPosition();
		}

		protected void						FixedUpdate()
		{
			if (_updateType != E_UpdateType.FixedUpdate)
				return;

			SetPosition();
		}

		protected void						LateUpdate()
		{
			if (_updateType != E_UpdateType.LateUpdate)
				return;

			SetPosition();
		}
		#endregion Behaviour
	}
}
