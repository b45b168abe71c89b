/*
 * Sets an Animator float parameter to a value from TPHelpers.RandomFloatInRange over _speedRange,
 * by default each time the object is enabled. Execute caches the Animator and the parameter hash
 * on its first call, and it does nothing while the Animator is inactive or disabled.
 */
using UnityEngine;

/// <summary>
///     Applies a random state speed multiplier at start
/// </summary>
[RequireComponent(typeof(Animator))]
public class MecanimRandomSpeed : MonoBehaviour
{
    [SerializeField] private bool _executeOnEnable = true;
    [SerializeField] private Vector2 _speedRange = new Vector2(0.9f, 1.1f);
    [SerializeField] [Tooltip("Name of the Animator Parameter linked to the speed of the state to affect")] private string _animatorSpeedParameterName = "AnimSpeed";

    private int _animatorSpeedParameter = -1;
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

        // The hash is computed only once, so a later change to _animatorSpeedParameterName does
        // not reach this instance.
        if (_animatorSpeedParameter == -1) {
            _animatorSpeedParameter = Animator.StringToHash(_animatorSpeedParameterName);
        }

        if (!_animator.isActiveAndEnabled) {
            return;
        }

        _animator.SetFloat(_animatorSpeedParameter, TPHelpers.RandomFloatInRange(_speedRange));
    }
}
