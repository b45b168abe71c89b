using UnityEngine;
/// <summary>
///     Component that puts the current animation to a random frame when the animation is created.
///     Useless if animation loops, application in special cases for show, to uniformize a batch of objects before
///     animations, or to create illusions to players. After this component is disabled the animation
///     may play faster/slower to come back to normal.
/// </summary>
[RequireComponent(typeof(Animator))]
public class MecanimStartRandomFrame : MonoBehaviour
{
    [SerializeField] private bool _executeOnEnable = true;

    private Animator _animator;

    private void OnEnable () {
        if (_executeOnEnable) {
            Execute();
        }
    }

    public void Execute () {
        if (_animator == null) {
            _animator = GetComponent<Animator>();
        }

        // Skipped while the animator is inactive or disabled.
        if (!_animator.isActiveAndEnabled) {
            return;
        }

        // Restarts the current layer 0 state at a random normalized time in [0,1], so objects
        // sharing a clip fall out of step.
        _animator.Play(_animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, Random.value);
    }
}
