/*
 * Shows or hides its GameObject to follow debug mode. Awake subscribes to
 * DebugManager.DebugModeChanged, OnDestroy unsubscribes, and each change passes the new flag to
 * SetActive.
 */
using CydaRex.Debugging;
using UnityEngine;

namespace CydaRex
{
	public class ActivateOnDebugMode : MonoBehaviour
	{
		#region Debug
		[Space(10)]
		// Inspector
		public ActivateOnDebugModeDebug				DbgDataActivateOnDebugMode;
		[System.Serializable]
		public class ActivateOnDebugModeDebug
		{
		}
		#endregion Debug


		// Methods
		protected void Awake()
		{
			DebugManager.DebugModeChanged			+= TPDebug_DebugModeChanged;
		}
		protected void OnDestroy()
		{
			DebugManager.DebugModeChanged			-= TPDebug_DebugModeChanged;
		}

		protected void TPDebug_DebugModeChanged(bool enable)
		{
			gameObject.SetActive(enable);
		}
	}
}
