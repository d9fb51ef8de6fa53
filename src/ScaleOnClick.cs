/*
 * Gives an object a press animation: pointer down animates localScale from initialScaleSize to
 * scaleSize, pointer up animates it back, and each phase first fires its optional callback with
 * this component. All scale coroutines share scaleCtrl, so a new one stops the previous one and
 * only one writes localScale at a time. After ScaleZero shrinks the object, the release animation
 * stays blocked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ScaleOnClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public string id;

	public Vector2 initialScaleSize = Vector2.one;
	public Vector2 scaleSize = new Vector2(1.2f, 1.2f);
	public float duration = 0.25f;
	public LERP_TYPE scaleType = LERP_TYPE.EASE_OUT;

	Transform t;

	IEnumerator scaleCtrl;

	public System.Action<ScaleOnClick> actionOnPointerDown, actionOnPointerUp, actionOnPointerClick;

	bool scaleZero;

	void Start () {
		t = transform;
	}

	IEnumerator ScaleUp () {
		float interpolator = 0;
		while (interpolator < 1) {
			// Progress advances by frame time over duration. With the default 0.25 s at 60 fps
			// each step adds about 0.067, so the animation takes about 15 frames.
			interpolator += UnityEngine.Time.deltaTime / duration;
			float val = LerpUtils.Lerp(interpolator, scaleType);
			t.localScale = Vector3.Lerp(initialScaleSize, scaleSize, val);
			yield return null;
		}
	}

	IEnumerator ScaleDown () {
		float interpolator = 0;
		while (interpolator < 1) {
			interpolator += UnityEngine.Time.deltaTime / duration;
			float val = LerpUtils.Lerp(interpolator, scaleType);
			// The animation starts from scaleSize, not from the current scale, so a release during
			// the press animation jumps to scaleSize first.
			t.localScale = Vector3.Lerp(scaleSize, initialScaleSize, val);
			yield return null;
		}
	}

	public void ScaleZero () {
		scaleZero = true;
		if (scaleCtrl != null) StopCoroutine(scaleCtrl);
		scaleCtrl = ScaleZeroRtn();
		StartCoroutine(scaleCtrl);
	}

	IEnumerator ScaleZeroRtn () {
		float interpolator = 0;
		while (interpolator < 1) {
			interpolator += UnityEngine.Time.deltaTime / duration;
			float val = LerpUtils.Exponential(interpolator);
			t.localScale = Vector3.Lerp(scaleSize, Vector3.zero, val);
			yield return null;
		}
	}

    public void OnPointerDown(PointerEventData eventData) {
        OnMouseDown();
	}

    public void OnPointerUp(PointerEventData eventData) {
        OnMouseUp();
	}

	void OnMouseDown () {
		if (actionOnPointerDown != null) actionOnPointerDown(this);
		if (scaleCtrl != null) StopCoroutine(scaleCtrl);
		scaleCtrl = ScaleUp();
		StartCoroutine(scaleCtrl);
    }

	void OnMouseUp() {
		if (actionOnPointerUp != null) actionOnPointerUp(this);
		// After ScaleZero the shrink must not be overridden, so only the callback runs.
		if (scaleZero) return;
		if (scaleCtrl != null) StopCoroutine(scaleCtrl);
		scaleCtrl = ScaleDown();
		StartCoroutine(scaleCtrl);
	}

	void OnMouseUpAsButton () {
		if (actionOnPointerClick != null) actionOnPointerClick(this);
	}
}
