using System;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// Logs through UnityEngine.Debug and raises LogForwarding for every entry, so listeners such
	/// as the DebugManager can echo them.
	/// </summary>
	public static class TPDebug
	{
		public static event Action<LogType, object>	LogForwarding;

		public static void			Log(object message, UnityEngine.Object context = null)
		{
			Debug.Log(message, context);
			LogForwarding?.Invoke(LogType.Log, message);
		}

		public static void			LogWarning(object message, UnityEngine.Object context = null)
		{
			Debug.LogWarning(message, context);
			LogForwarding?.Invoke(LogType.Warning, message);
		}

		public static void			LogError(object message, UnityEngine.Object context = null)
		{
			Debug.LogError(message, context);
			LogForwarding?.Invoke(LogType.Error, message);
		}
	}
}
