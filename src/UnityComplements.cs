using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that animate a transform, a canvas group or a material from its current value to a target over
/// a duration, eased with LerpUtils. Run them with StartCoroutine.
/// </summary>
public static class UnityComplements {

	public static IEnumerator ScaleAnim (this Transform t, Vector3 to, float duration, LERP_TYPE lerpType) {
		Vector3 from = t.localScale;
		for (float time = 0; time < duration; time += Time.deltaTime) {
			t.localScale = Vector3.LerpUnclamped (from, to, LerpUtils.Lerp (time / duration, lerpType));
			yield return null;
		}
		t.localScale = to;
	}

	public static IEnumerator WorldPositionAnim (this Transform t, Vector3 to, float duration, LERP_TYPE lerpType) {
		Vector3 from = t.position;
		for (float time = 0; time < duration; time += Time.deltaTime) {
			t.position = Vector3.LerpUnclamped (from, to, LerpUtils.Lerp (time / duration, lerpType));
			yield return null;
		}
		t.position = to;
	}

	public static IEnumerator LocalPositionAnim (this Transform t, Vector3 to, float duration, LERP_TYPE lerpType) {
		Vector3 from = t.localPosition;
		for (float time = 0; time < duration; time += Time.deltaTime) {
			t.localPosition = Vector3.LerpUnclamped (from, to, LerpUtils.Lerp (time / duration, lerpType));
			yield return null;
		}
		t.localPosition = to;
	}

	public static IEnumerator LocalRotationAnim (this Transform t, Quaternion to, float duration, LERP_TYPE lerpType) {
		Quaternion from = t.localRotation;
		for (float time = 0; time < duration; time += Time.deltaTime) {
			t.localRotation = Quaternion.Slerp (from, to, LerpUtils.Lerp (time / duration, lerpType));
			yield return null;
		}
		t.localRotation = to;
	}

	public static IEnumerator CanvasGroupAlphaAnim (this CanvasGroup group, float alpha, float duration, LERP_TYPE lerpType) {
		float from = group.alpha;
		for (float time = 0; time < duration; time += Time.deltaTime) {
			group.alpha = Mathf.Lerp (from, alpha, LerpUtils.Lerp (time / duration, lerpType));
			yield return null;
		}
		group.alpha = alpha;
	}

	public static IEnumerator MaterialColorAnim (this Material material, Color to, string property, float duration) {
		Color from = material.GetColor (property);
		for (float time = 0; time < duration; time += Time.deltaTime) {
			material.SetColor (property, Color.Lerp (from, to, time / duration));
			yield return null;
		}
		material.SetColor (property, to);
	}
}
