using UnityEngine;


/// <summary>
/// <para>This class was created to enable GameObjects that are meant to be disabled in the editor for various reasons</para>
/// <para>Typically, GameObjects can't be enabled in the editor when they're a child of a disabled GameObject</para>
/// <para>We opted to put this class on some root so that all its children can be accesible from it, in order to enable the targetted ones.</para>
/// <para>The _disableInAwake variable give us the freedom to disable the targets either in Awkae() or in Start()</para>
/// <para>Start() is usually the (potentially) better choice because we want the targets to be initialized normally before disabling them</para>
/// </summary>
public class TPEnableGOsOnGameStart : MonoBehaviour
{
	#region VariableDeclarations

	[Tooltip("These will be enabled during Awake()")]
	public GameObject[] ToEnable;

	[Tooltip("These will be disabled during Start(), or Awake() if _disableInAwake is set to true")]
	public GameObject[] ToDisable;

	[Tooltip("Usually we let this to false, to let the ToDisable targets be initialized (Start) before disabling them.\nOnly set to true if you specifically want them not to be initialized.")]
	[SerializeField] private bool _disableInAwake;

	[SerializeField]
	[Tooltip("little hack, maybe make it by default if it doesn't break the game")]
	private bool _dontDoItIfDisabled;

	[System.Serializable]
	public class TPEnableGOsOnGameStartDebug { }
	public TPEnableGOsOnGameStartDebug DbgDataTPEnableGOsOnGameStartDebug;

	#endregion

	/// <summary>
	/// Awake always enables before it disables, so an object listed in both arrays ends up
	/// inactive.
	/// </summary>
	protected void Awake()
	{
		// Only skips when the component itself is unchecked; while unchecked, neither list is
		// touched in Awake or Start.
		if(_dontDoItIfDisabled && !enabled)
			return;
		EnableTargets();
		// Disabling here stops targets from running their own Start, because an object disabled
		// before its first frame never starts.
		if(_disableInAwake)
			DisableTargets();
	}

	protected void Start()
	{
		// Same guard as Awake, so a disabled component leaves both lists unchanged.
		if(_dontDoItIfDisabled && !enabled)
			return;
		// Start runs after every Awake in the scene, so targets disabled here have already run
		// Awake and OnEnable.
		if(!_disableInAwake)
			DisableTargets();
	}

	public void DisableTargets()
	{
		// Null entries are skipped, but a null array throws.
		for(int i = 0; i < ToDisable.Length; i++)
			if(ToDisable[i] != null)
				ToDisable[i].SetActive(false);
	}

	public void EnableTargets()
	{
		for(int i = 0; i < ToEnable.Length; i++)
			if(ToEnable[i] != null)
				ToEnable[i].SetActive(true);
	}
}
