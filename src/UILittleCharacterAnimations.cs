/*
 * Bounces a UI element. Each jump eases up to a position raised by jumpingDistance and a scale
 * multiplied by scaleMultiplier, then eases back. The sporadic loop starts in Start and pauses a
 * random delay between jumps; AnimateMove swaps in a continuous faster loop and
 * AnimateSporadicJump swaps back. jumpAnimation holds the running coroutine so each swap stops the
 * previous one.
 */
using UnityEngine;
using System.Collections;

public class UILittleCharacterAnimations : MonoBehaviour {
	private Transform t;
	private Vector2 basePosition, jumpPosition;
	public float minDelayToJump, maxDelayToJump;
	public float jumpingDistance;
	public float scaleMultiplier;
	private Vector2 baseScale, jumpScale;
	private IEnumerator jumpAnimation;

	void Start(){
		t = transform;
		// Base pose is captured once here; both loops return to it and never re-read the
		// transform.
		basePosition = t.localPosition;
		baseScale = t.localScale;
        jumpPosition = new Vector2(basePosition.x,basePosition.y+jumpingDistance);
        jumpScale = t.localScale * scaleMultiplier;

        jumpAnimation = AnimateJumping ();
		StartCoroutine (jumpAnimation);
	}

	IEnumerator AnimateJumping(){
		float interpolator = 0;
		float upDuration = 0.25f, downDuration = 0.5f;
		float a = 0;
		while (true) {
			interpolator = 0;
			while (interpolator < 1) {
				// Dividing by upDuration makes the rise last about 0.25 s at any frame rate; at 60
				// fps each frame adds about 0.067, so about 15 frames. Vector2.Lerp clamps its
				// factor to 0..1.
				interpolator += Time.deltaTime / upDuration;
				a = LerpUtils.EaseOut (interpolator);
				t.localPosition = Vector2.Lerp (basePosition, jumpPosition, a);
				t.localScale = Vector2.Lerp (baseScale, jumpScale, a);
				yield return null;
			}
			// Reset before the down phase; the up phase is reset to 0 at the top of the outer
			// loop.
			interpolator = 0;
			while (interpolator < 1) {
				interpolator += Time.deltaTime / downDuration;
				a = LerpUtils.EaseIn (interpolator);
				t.localPosition = Vector2.Lerp (jumpPosition, basePosition, a);
				t.localScale = Vector2.Lerp (jumpScale, baseScale, a);
				yield return null;
			}
			// Float Random.Range picks a pause between the two bounds, e.g. 1 and 3 give 1 to 3 s.
			yield return new WaitForSeconds (Random.Range (minDelayToJump, maxDelayToJump));
		}
	}

	/// <summary>
	/// Same jump but with a 0.25 s fall and no pause, so a jump repeats about every half second.
	/// </summary>
	IEnumerator AnimateMovingJump(){
		float interpolator = 0;
		float upDuration = 0.25f, downDuration = 0.25f;
		float a = 0;
		while (true) {
			interpolator = 0;
			while (interpolator < 1) {
				interpolator += Time.deltaTime / upDuration;
				a = LerpUtils.EaseOut (interpolator);
				t.localPosition = Vector2.Lerp (basePosition, jumpPosition, a);
				t.localScale = Vector2.Lerp (baseScale, jumpScale, a);
				yield return null;
			}
			interpolator = 0;
			while (interpolator < 1) {
				interpolator += Time.deltaTime / downDuration;
				a = LerpUtils.EaseIn (interpolator);
				t.localPosition = Vector2.Lerp (jumpPosition, basePosition, a);
				t.localScale = Vector2.Lerp (jumpScale, baseScale, a);
				yield return null;
			}
		}
	}

	public void AnimateMove(){
		// Stopping the stored enumerator keeps only one loop driving the transform; the new loop
		// starts from the base pose, so stopping mid-jump makes the element jump back near base.
		if (jumpAnimation != null)
			StopCoroutine (jumpAnimation);
		jumpAnimation = AnimateMovingJump ();
		StartCoroutine (jumpAnimation);
	}

	public void AnimateSporadicJump(){
		if (jumpAnimation != null)
			StopCoroutine (jumpAnimation);
		jumpAnimation = AnimateJumping ();
		StartCoroutine (jumpAnimation);
	}
}
