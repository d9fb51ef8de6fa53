/*
 * A message banner that grows to show either a text message or a checkmark, and also widens its
 * anchors to fit the content. A message can come with a clip that the companion speaks. The
 * banner's own AnimateScaleUpDown grows and shrinks it, and Hide shrinks it back to its origin
 * scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BarMessageCompanion : MonoBehaviour 
{
	RectTransform rectTransform;
	AnimateScaleUpDown scaleAnimations;
	public Text messageText;
	public AnimateScaleUpDown checkmark;
    public CompanionBehavior companionBehavior;

	/// <summary>
	/// Length of the anchor resize; 500 ms becomes 0.5 s in ResizeBanner.
	/// </summary>
	public static float ANIM_MILLISECONDS = 500f;

	/// <summary>
	/// The anchors cover 0.2 to 0.8 of the parent's width for text and 0.375 to 0.625 for the
	/// checkmark.
	/// </summary>
	private static float CONTAINER_MIN_X_SIZE_FOR_TEXT = .2f;
    private static float CONTAINER_MAX_X_SIZE_FOR_TEXT = .8f;

    private static float CONTAINER_MIN_X_SIZE_FOR_CHECKMARK = .375f;
    private static float CONTAINER_MAX_X_SIZE_FOR_CHECKMARK = .625f;

    private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		scaleAnimations = GetComponent<AnimateScaleUpDown>();

        // Starts by scaling toward its origin scale, so the banner stays hidden until shown.
        scaleAnimations.SetAnimToOrigin();
	}
	
	
	public void ShowMessage(string text, AudioClip messageClip)
	{
        Debug.LogError("messageclip is null: " + (messageClip == null));
        Debug.LogError("companionbehaviour is null: " + (companionBehavior == null));
        // A null clip shows only the text, and nothing is spoken.
        if (messageClip != null)
        {
            Debug.LogError("Playing clip on companion");
            companionBehavior.Say(messageClip);
        }
		messageText.text = text;
		messageText.enabled = true;

		scaleAnimations.SetAnimToTarget();
		// Shrinks any checkmark left over from ShowCheckmark so only the text is shown.
		checkmark.SetAnimToOrigin();

		StartCoroutine(ResizeBanner (CONTAINER_MIN_X_SIZE_FOR_TEXT, CONTAINER_MAX_X_SIZE_FOR_TEXT));
	}



	public void ShowCheckmark()
	{
		// Hides the text but leaves its string in place, so the banner shows only the checkmark.
		messageText.enabled = false;

		checkmark.SetAnimToTarget();
		scaleAnimations.SetAnimToTarget();

		StartCoroutine(ResizeBanner(CONTAINER_MIN_X_SIZE_FOR_CHECKMARK, CONTAINER_MAX_X_SIZE_FOR_CHECKMARK));
	}


	public void Hide()
	{
		scaleAnimations.SetAnimToOrigin();
	}


    public IEnumerator ResizeBanner(float minX, float maxX)
    {
		float interpolator=0f;
		float timming=ANIM_MILLISECONDS/1000f;

		// Only the x anchors change; the y anchors are kept as they are.
		Vector2 newAnchorMin = new Vector2(minX, rectTransform.anchorMin.y);
        Vector2 newAnchorMax = new Vector2(maxX, rectTransform.anchorMax.y);

		while(interpolator <1f)
		{
			interpolator += Time.deltaTime / timming;

			// Lerps from the current anchors each frame, not from the start, so the motion slows
			// as it nears the target and lands on it when the interpolator reaches 1.
			rectTransform.anchorMin = Vector2.Lerp(rectTransform.anchorMin, newAnchorMin, interpolator);
			rectTransform.anchorMax = Vector2.Lerp(rectTransform.anchorMax, newAnchorMax, interpolator);
			yield return null;
		}
	}
}
