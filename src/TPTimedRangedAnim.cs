/*
 * Base class for animations that run back and forth between two ends. Update turns the elapsed
 * time into progress from 0 to 1 and calls the subclass's OnUpdate, and at 1 it calls StartAnim,
 * which reverses the direction and restarts the clock. Subclasses supply OnStart and OnUpdate.
 */
using UnityEngine;

public abstract class TPTimedRangedAnim : MonoBehaviour
{
    public bool IsInitiallyPlaying = true;
    public bool IsSmooth;
    
    public float Duration = 1.0f;
    public float TimeOffset;

    protected abstract void OnUpdate();

    protected abstract void OnStart(bool init);

    protected bool _isGoingToB {
        get; private set;
    }
    
    protected float _startTime {
        get; private set;
    }
    
    protected float _elapsedTime01 {
        get; private set;
    }

    private bool _isPlaying;

    protected void Awake() {
        // -1 asks for a random starting phase from Random.value.
        if (TimeOffset == -1) {
            TimeOffset = Random.value;
        }

        TimeOffset = Mathf.Clamp01(TimeOffset);

        if (IsInitiallyPlaying) {
            StartAnim(true);
        }
    }

    protected void Update() {
        // Nothing moves until StartAnim has run, as when IsInitiallyPlaying is off.
        if (!_isPlaying) {
            return;
        }

        // Example: with Duration 2 and TimeOffset 0.25, one second after the start gives 1 / 2 +
        // 0.25 = 0.75.
        _elapsedTime01 = Mathf.Clamp01((Time.time - _startTime) / Duration + TimeOffset);
        OnUpdate();
        // The exact comparison holds because Clamp01 returns exactly 1 once the sum passes 1.
        if (_elapsedTime01 == 1.0f) {
            StartAnim();
        }
    }

    public void StartAnim(bool init = false) {
        _isPlaying = true;
        _startTime = Time.time;

        if (init) {
            _isGoingToB = true;
        } else {
            _isGoingToB = !_isGoingToB; 
            // The offset applies to the first leg only; every later leg starts from 0.
            if (TimeOffset != 0) { 
                TimeOffset = 0;
            }
        }

        OnStart(init);
    }
}
