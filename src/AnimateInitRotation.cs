/*
 * Animates this transform from its starting Euler angles to a target rotation over duration,
 * beginning in Start, and can remove the script when finished. Two restarts exist: one snaps back
 * and replays, the other eases from the current rotation back to the start; the rotating field
 * lets Start and the eased return cancel each other's coroutine.
 */
using UnityEngine;
using System.Collections;

public class AnimateInitRotation : MonoBehaviour {
    
    Transform t;
    public float duration;
    public Vector3 rotation;

    public LERP_TYPE rotationType;
    public bool destroyScriptOnFinish;

    Vector3 initialRotation;
    IEnumerator rotating = null;
    

    void Awake() {
        t = transform;
        // Captured in Awake, before any animation runs, so both restarts return to this rotation.
        initialRotation = t.rotation.eulerAngles;
    }
	
	void Start () {
        if (rotating != null) StopCoroutine(rotating);
        rotating = Rotate();
        StartCoroutine(rotating);
	}
    
    IEnumerator Rotate () {
        float interpolator = 0;
		while (interpolator < 1) {
            interpolator += Time.deltaTime / duration;
            float value = LerpUtils.Lerp(interpolator, rotationType);
            // Euler angles are lerped per component, so going from 350 to 10 degrees turns through
            // 340 degrees rather than 20.
            t.rotation = Quaternion.Euler(Vector3.Lerp( initialRotation, rotation, value));
        	
			yield return null;
		}

        if(destroyScriptOnFinish) {
            Destroy(this);
        }
    }

    public void RestartRotationAnimation() {
        t.rotation = Quaternion.Euler(initialRotation);
        // The new coroutine is not kept in rotating, so RestartToInitialRotationAnimated does not
        // stop it.
        StartCoroutine(Rotate());
    }

    public void RestartToInitialRotationAnimated(float animationDuration) {
        if (rotating != null) StopCoroutine(rotating);
        rotating = RotateToInitialValue(animationDuration);
        StartCoroutine(rotating);
    }

    IEnumerator RotateToInitialValue(float animationDuration) {
        float interpolator = 0;
        Quaternion from = t.rotation;
        Quaternion to = Quaternion.Euler(initialRotation);
		while (interpolator < 1) {
            interpolator += Time.deltaTime / animationDuration;
            // Slerps quaternions with EaseOut easing whatever rotationType is set.
            float value = LerpUtils.EaseOut(interpolator);
            t.rotation = Quaternion.Slerp(from, to, value);
        	
			yield return null;
		}
    }
}
