/*
 * SetTarget records the start pose and resets progress; Update then blends from that pose toward
 * the target's current pose each frame until progress reaches 1.
 */
using System;
using UnityEngine;

/// <summary>
/// Moves and turns this object (the camera) to a key point over duration seconds, then calls
/// onReachTarget.
/// </summary>
public class TransformKeyPoints : MonoBehaviour
{
    public Action onReachTarget;
    public float duration = 1.5f;
    public LERP_TYPE lerpType = LERP_TYPE.SMOOTHSTEP;

    Transform target;
    Vector3 fromPosition;
    Quaternion fromRotation;
    float progress;

    public void SetTarget(Transform target)
    {
        this.target = target;
        fromPosition = transform.position;
        fromRotation = transform.rotation;
        progress = 0;
    }

    void Update()
    {
        if (target == null)
            return;

        // With duration 1.5 at 60 frames per second, each frame adds about 0.011. Min clamps the
        // sum, so the last frame lands on exactly 1, which the equality test below needs.
        progress = Mathf.Min(1, progress + Time.deltaTime / duration);
        float k = LerpUtils.Lerp(progress, lerpType);
        transform.position = Vector3.Lerp(fromPosition, target.position, k);
        transform.rotation = Quaternion.Slerp(fromRotation, target.rotation, k);

        if (progress == 1)
        {
            // Cleared before the callback, so onReachTarget can call SetTarget for a next point
            // without the new target being wiped.
            target = null;
            if (onReachTarget != null)
                onReachTarget();
        }
    }
}
