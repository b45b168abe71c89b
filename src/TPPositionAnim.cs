/*
 * Moves the object between point A, its position when the animation starts with init, and point B,
 * A plus posBOffset, reversing each time the base class starts a new leg. OnUpdate interpolates by
 * _elapsedTime01 from A to B or back, axis by axis with SmoothStep when IsSmooth and linearly
 * otherwise.
 */
using UnityEngine;

public class TPPositionAnim : TPTimedRangedAnim
{
    private Vector3 posA;
    private Vector3 posB;

    public Vector3 posBOffset;

    protected override void OnUpdate()
    {
        if (_isGoingToB) {
            if (IsSmooth) {
                // SmoothStep on each axis eases the motion in and out, while Lerp moves at
                // constant speed.
                var x = Mathf.SmoothStep(posA.x, posB.x, _elapsedTime01);
                var y = Mathf.SmoothStep(posA.y, posB.y, _elapsedTime01);
                var z = Mathf.SmoothStep(posA.z, posB.z, _elapsedTime01);
                transform.position = new Vector3(x, y, z);
            } else {
                transform.position = Vector3.Lerp(posA, posB, _elapsedTime01);
            }
        } else {
            if (IsSmooth) {
                var x = Mathf.SmoothStep(posB.x, posA.x, _elapsedTime01);
                var y = Mathf.SmoothStep(posB.y, posA.y, _elapsedTime01);
                var z = Mathf.SmoothStep(posB.z, posA.z, _elapsedTime01);
                transform.position = new Vector3(x, y, z);
            } else {
                transform.position = Vector3.Lerp(posB, posA, _elapsedTime01);
            }
        }
    }

    protected override void OnStart(bool init)
    {
        // Only the first start captures A and B; later legs reuse them and overwrite any outside
        // change to the position.
        if (init) {
            posA = transform.position;
            posB = posA + posBOffset;
        }
    }
}
