using Sirenix.OdinInspector;
using UnityEngine;

namespace CydaRex
{
	/// <summary>
	/// Scene singleton. Get() gives the registered instance, else one found in the loaded scenes,
	/// else a new GameObject named after T carrying a new T.
	/// </summary>
	public abstract class TPSingleton<T> : SerializedMonoBehaviour where T : SerializedMonoBehaviour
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

		[Tooltip("Logs the singleton's own warnings and errors")]
		public bool					Verbose;

		/// <summary>
		/// Whether an instance is live, without creating one.
		/// </summary>
		public static bool			Exist()
		{
			if (_instance == null)
			{
				_instance			= FindObjectOfType<T>();
			}
			return					_instance != null;
		}

		public static T				Get()
		{
			if (!Exist())
			{
				_instance			= new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return					_instance;
		}
		#endregion Instance


		#region Behaviour
		/// <summary>
		/// Registers this instance; a second copy destroys its own GameObject.
		/// </summary>
		protected virtual void		Awake()
		{
			if (_instance == null)
			{
				_instance			= this as T;
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
			}
		}
		#endregion Behaviour
	}
}
