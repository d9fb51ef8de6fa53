using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that animate a transform, a canvas group or a material from its current value to a target over
/// a duration, eased with LerpUtils. Run them with StartCoroutine.
/// </summary>
public static class UnityComplements {

	public static IEnumerator ScaleAnim (this Transform t, Vector3 to, float duration, LERP_TYPE lerpType) {
		Vector3 from = t.localScale;
		return Animate (duration, lerpType, k => t.localScale = Vector3.LerpUnclamped (from, to, k));
	}

	public static IEnumerator WorldPositionAnim (this Transform t, Vector3 to, float duration, LERP_TYPE lerpType) {
		Vector3 from = t.position;
		return Animate (duration, lerpType, k => t.position = Vector3.LerpUnclamped (from, to, k));
	}

	public static IEnumerator LocalPositionAnim (this Transform t, Vector3 to, float duration, LERP_TYPE lerpType) {
		Vector3 from = t.localPosition;
		return Animate (duration, lerpType, k => t.localPosition = Vector3.LerpUnclamped (from, to, k));
	}

	public static IEnumerator LocalRotationAnim (this Transform t, Quaternion to, float duration, LERP_TYPE lerpType) {
		Quaternion from = t.localRotation;
		return Animate (duration, lerpType, k => t.localRotation = Quaternion.Slerp (from, to, k));
	}

	public static IEnumerator CanvasGroupAlphaAnim (this CanvasGroup group, float alpha, float duration, LERP_TYPE lerpType) {
		float from = group.alpha;
		return Animate (duration, lerpType, k => group.alpha = Mathf.Lerp (from, alpha, k));
	}

	public static IEnumerator MaterialColorAnim (this Material material, Color to, string property, float duration) {
		Color from = material.GetColor (property);
		return Animate (duration, LERP_TYPE.LINEAR, k => material.SetColor (property, Color.Lerp (from, to, k)));
	}

	/// <summary>Calls set with the eased progress each frame, and with 1 at the end.</summary>
	static IEnumerator Animate (float duration, LERP_TYPE lerpType, Action<float> set) {
		for (float time = 0; time < duration; time += Time.deltaTime) {
			set (LerpUtils.Lerp (time / duration, lerpType));
			yield return null;
		}
		set (1f);
	}
}
