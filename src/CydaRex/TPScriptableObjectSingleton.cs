/*
 * Lazily finds and caches the first loaded asset of type T using Resources.FindObjectsOfTypeAll.
 * It logs an error when none is found, except for the quiet lookup that Exist uses.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace CydaRex
{
	public class TPScriptableObjectSingleton<T> : SerializedScriptableObject where T: SerializedScriptableObject
	{
		#region Instance
		private static T			_instance;
		public static T				Instance
		{
			get
			{
				return				Get();
			}
		}
		public static bool			Exist()
		{
			return					Get(true) != null;
		}
		#endregion Instance


		#region Methods
		public static T				Get()
		{
			return					Get(false);
		}
		private static T			Get(bool dontLog)
		{
			if (_instance == null)
			{
				// Searched only while nothing is cached, so a failed lookup repeats on each call.
				// When several assets are loaded, the first one returned wins.
				T[]					gos = Resources.FindObjectsOfTypeAll<T>();
				if (gos != null && gos.Length > 0)
				{
					_instance		= gos[0];
				}
				if (!dontLog && _instance == null)
				{
					Debug.LogError("Need to have an instance within the scene in order to make a singleton."
						+ "\nPlease add a [" + typeof(T).Name + "] to the scene.");
				}
			}
			return					_instance;
		}
		#endregion Methods
	}
}
