using System.Collections;
using UnityEngine;

/// <summary>
///     Script that displays and hides an animated object depending on the `Show` and `Hide` triggers send to the animator.
/// </summary>
[RequireComponent(typeof(Animator))]
public class TPAnimatedDisplay : MonoBehaviour
{
    private const string __TRIGGERNAME_DISPLAY = "Show";
    private const string __TRIGGERNAME_HIDE = "Hide";

    /// <summary>
    /// Shared by all instances and computed on the first Awake; -1 means not computed yet.
    /// </summary>
    private static int __ANIMATOR_HASH_DISPLAYED = -1;
    private static int __ANIMATOR_HASH_HIDDEN = -1;
    private static int __ANIMATOR_HASH_DISPLAYING = -1;
    private static int __ANIMATOR_HASH_HIDING = -1;

    protected Animator _animator;

    private Coroutine _displayCoroutine;
    
    public TPAnimatedDisplayDebug DbgDataTPAnimatedDisplay;
    
    protected void Awake()
    {
        if (__ANIMATOR_HASH_DISPLAYED == -1) {
            __ANIMATOR_HASH_DISPLAYED = Animator.StringToHash("Displayed");
        }

        if (__ANIMATOR_HASH_HIDDEN == -1) {
            __ANIMATOR_HASH_HIDDEN = Animator.StringToHash("Hidden");
        }

        if (__ANIMATOR_HASH_DISPLAYING == -1) {
            __ANIMATOR_HASH_DISPLAYING = Animator.StringToHash("Appear");
        }

        if (__ANIMATOR_HASH_HIDING == -1) {
            // The hiding state is looked up by the trigger name, so it must be called Hide, and
            // the displaying state Appear.
            __ANIMATOR_HASH_HIDING = Animator.StringToHash(__TRIGGERNAME_HIDE);
        }

        _animator = GetComponent<Animator>();

        // Without an Animator the component disables itself; every getter except _IsInitialized
        // still checks for null.
        if (_animator == null) {
            enabled = false;
            return;
        }
    }
    
    protected void OnEnable()
    {
    }

    /// <summary>
    ///     Display/Hide animated object by playing the animation associated to the trigger.
    /// </summary>
    public virtual IEnumerator Display(bool display) {
        // Ends at once while the animator is missing or not initialized, for example before the
        // GameObject has first been active.
        if (_animator == null || !_animator.isInitialized) {
            yield break;
        }

        // In the target state already: stop unless a display coroutine is still running. A running
        // one, for either state, is stopped and replaced so the latest request wins.
        if ((display && _IsDisplayed) || (!display && _IsHidden)) {
            if (_displayCoroutine == null) {
                yield break;
            } else {
                StopCoroutine(_displayCoroutine);
            }
        } else if (_displayCoroutine != null) {
            StopCoroutine(_displayCoroutine);
        }

        // The handle is kept so a later call can stop it, and yielding it lets callers wait on
        // Display.
        _displayCoroutine = StartCoroutine(DisplayInternal(display));
        yield return _displayCoroutine;
    }

    /// <summary>
    ///     The core of the display of the animated object.
    /// </summary>
    private IEnumerator DisplayInternal(bool display) {
        // remove any previous triggers
        _animator.ResetTrigger(display ? __TRIGGERNAME_HIDE : __TRIGGERNAME_DISPLAY);

        // send the trigger that should display the object
        _animator.SetTrigger(display ? __TRIGGERNAME_DISPLAY : __TRIGGERNAME_HIDE);

        // wait until the display has been done
        yield return display ? WaitUntilDisplayed() : WaitUntilHidden();
         // Cleared only when the wait finishes, so a non-null handle means a display or hide is in
         // flight.
         _displayCoroutine = null;
    }

    /// <summary>
    ///     Is the object displayed or not ?
    /// </summary>
    public bool _IsDisplayed {
        get {
            if (_animator == null || !_animator.isInitialized) {
                return false;
            }
            // Compares the layer 0 short name only, so the state must be named Displayed whatever
            // sub-state machine holds it.
            return _animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_DISPLAYED;
        }
    }

    /// <summary>
    ///     Is the object hidden or not ?
    /// </summary>
    public bool _IsHidden {
        get {
            if (_animator == null || !_animator.isInitialized) {
                return false;
            }
            return _animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_HIDDEN;
        }
    }
    
    /// <summary>
    ///     Is the animated object displaying or hiding ?
    /// </summary>
    public bool _IsTransitionning {
        get {
            if (_animator == null || !_animator.isInitialized) {
                return false;
            }
            // True during any layer 0 transition, not only Show or Hide ones.
            return _animator.IsInTransition(0);              
        }
    }

    /// <summary>
    ///     Is the animated object displaying ?
    /// </summary>
    public bool _IsDisplaying {
        get {
            if (_animator == null || !_animator.isInitialized) {
                return false;
            }
            return _animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_DISPLAYING;
        }
    }

    /// <summary>
    ///     Is the animated object hidding ?
    /// </summary>
    public bool _IsHiding {
        get {
            if (_animator == null || !_animator.isInitialized) {
                return false;
            }
            return _animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_HIDING;
        }
    }

    /// <summary>
    ///     Is animator initialized ?
    /// </summary>
    public bool _IsInitialized {
        get {
            return _animator.isInitialized;
        }
    }

    /// <summary>
    ///     Waits until the object has been displayed.
    /// </summary>
    public IEnumerator WaitUntilDisplayed() {
        // Polled once per frame. While the animator is uninitialized, _IsDisplayed stays false and
        // the wait keeps going.
        yield return new WaitUntil(() => _IsDisplayed);
    }

    /// <summary>
    ///     Waits until the object has been hidden.
    /// </summary>
    public IEnumerator WaitUntilHidden() {
        yield return new WaitUntil(() => _IsHidden);
    }

    /// <summary>
    ///     Sets the object to the given state.
    /// </summary>
    public void SetState(bool display) {
        if (_animator == null || !_animator.isInitialized) {
            return;
        }

        if ((display && _IsDisplayed) || (!display && _IsHidden)) {
            return;
        }

        ResetTriggers();
        // Jumps straight to the end state with no transition. Triggers are reset first so a
        // pending Show or Hide cannot move it back out.
        _animator.Play(display ? __ANIMATOR_HASH_DISPLAYED : __ANIMATOR_HASH_HIDDEN);
    }

    /// <summary>
    ///     Set a speed modifier for the rest of the animation.
    /// </summary>
    public void SetSpeed(float speed) {
        if (_animator == null || !_animator.isInitialized) {
            return;
        }

        // Animator.speed scales every layer of this animator, not only the display animation.
        _animator.speed = speed;
    }

    /// <summary>
    ///     Resets the display and hide triggers of the animator.
    /// </summary>
    public void ResetTriggers() {
        if (_animator == null || !_animator.isInitialized) {
            return;
        }

        _animator.ResetTrigger(__TRIGGERNAME_HIDE);
        _animator.ResetTrigger(__TRIGGERNAME_DISPLAY);
    }

    /// <summary>
    /// Add the param that is restored when the gameObject is hidden and displayed again
    /// </summary>
    public void SetFloatParam(string id, float val, bool saveForDeactivation = false)
    {
        // animator not null
        if (_animator == null || !_animator.isInitialized)
        {
            return;
        }

        _animator.SetFloat(id, val);

        if (saveForDeactivation)
        {
            // Adds the restorer on first use; from then on, its OnEnable reapplies the value each
            // time the object is re-enabled.
            TPHelpers.AddComponentIfMissing<SetAnimatorParamsOnEnable>(gameObject).SaveParam(id, val);
        }
    }

    [System.Serializable]
    public class TPAnimatedDisplayDebug
    {
    
    }
}
