/*
 * Fades a canvas group in and out with coroutines. Hide(false) clears it at once and fades it back
 * in over 0.6 s after a 0.3 s pause, while Hide(true) only clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuHousesAboveText : MonoBehaviour
{
	public CanvasGroup canvasGroup;

	void Start ()
	{
	}

	public void Show ()
	{
		StartCoroutine (FadeInCanvasGroup (canvasGroup, 0.6f));
	}

	public void Hide (bool onlyHide = false)
	{
		if (!onlyHide) {
			StartCoroutine (RunHide ());
		} else {
			StartCoroutine (RunOnlyHide ());
		}
	}

	IEnumerator RunOnlyHide ()
	{
		canvasGroup.alpha = 0;
		yield return new WaitForSeconds (0.3f);
	}

	IEnumerator RunHide ()
	{
		canvasGroup.alpha = 0;
		yield return new WaitForSeconds (0.3f);
		Show ();
	}

	/// <summary>
	/// Alpha follows elapsed time over total time, clamped to 0..1, and is set to exactly 1 on the
	/// last frame. With time 0.6 and frames of 0.02 s, this takes about 30 frames.
	/// </summary>
	public IEnumerator FadeInCanvasGroup (CanvasGroup canvasGroup, float time)
	{
		float t = 0;
		while (t < time) {
			t += Time.deltaTime;
			canvasGroup.alpha = Mathf.Clamp01 (t / time);
			if (t >= time) {
				canvasGroup.alpha = 1;
				break;
			}
			yield return null;
		}
	}

	public IEnumerator FadeOutCanvasGroup (CanvasGroup cG, float time)
	{
		// Counts down from time, so alpha falls linearly to 0 and is set to 0 once the count
		// passes zero.
		float t = time;
		while (t > 0) {
			t -= Time.deltaTime;
			cG.alpha = Mathf.Clamp01 (t / time);
			if (t <= 0) {
				cG.alpha = 0;
			}
			yield return null;
		}
	}
}
