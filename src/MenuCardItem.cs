/*
 * Drives the look of one card in a snapping scroll list. Awake wires the card's ScrollRectSnapItem
 * callbacks, so snapping onto or away from the card runs a coroutine that fades the background
 * colour, inner outline and shadow. Start tints the icon and sizes the card from the parent canvas
 * height. The star helpers light stars either instantly at setup or with a colour-and-pulse
 * coroutine that the caller must start. SetActive and SetInactive each stop the coroutines running
 * on this component before starting a new fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class MenuCardItem : MonoBehaviour{

	public string itemId;

	public Color activeColor   = Color.white;
	public Color inactiveColor = Color.white;
	public ProceduralImage backgroundImage;
	public ProceduralImage internalBackgroundImage;
	public Outline internalOutline;
	public Shadow cardShadow;
	public Color outlineColor;
	public Color shadowColor;
	public ScrollRectSnapItem scrollItem;
	public Image iconImage;
	
	[Header("Stars")]
	public Image star1;
	public Image star2;
	public Image star3;

	[Header("Size")]
	public float heightScreenPercentage = 0.4f;
	public Canvas cvParent;

	RectTransform rectTransform;

	/// <summary>
	/// Awake runs before Start, so the snap callbacks and rectTransform are in place before sizing
	/// or any snap event. ScrollRectSnapItem and RectTransform must be on the same GameObject.
	/// </summary>
	void Awake(){
		scrollItem = GetComponent<ScrollRectSnapItem>();
		scrollItem.onActivate = SetActive;
		scrollItem.onDeactivate = SetInactive;
		rectTransform = GetComponent<RectTransform>();
	}

	void Start(){
		iconImage.color = ViewManager.instance.GetNextBackgroundColor();
		// The size comes from the canvas rect's sizeDelta. For example, a height of 1000 with 0.4
		// gives a card 400 tall, and an aspect ratio of 0.75 makes it 300 wide.
		float totalHeight = cvParent.GetComponent<RectTransform>().sizeDelta.y;
		float height = heightScreenPercentage * totalHeight;
		rectTransform.sizeDelta = new Vector2(this.GetComponent<AspectRatioFitter>().aspectRatio * height, height);
	}
	
	public void SetActive(){
		// StopAllCoroutines halts a fade that is still running, so the new fade starts from the
		// colours it left behind. It also stops any other coroutine started on this component.
		StopAllCoroutines();
		StartCoroutine(ActivateCard());
	}

	public void SetInactive(){
		StopAllCoroutines();
		StartCoroutine(DeactivateCard());
	}

	IEnumerator ActivateCard(){
      	float interpolator = 0;
		float duration = 0.4f;
		// The starting colours are captured here, so an interrupted fade resumes smoothly from
		// wherever the colours were.
		Color currentBGColor = backgroundImage.color;
		Color currentOutlineColor = internalOutline.effectColor;
		Color currentShadowColor = cardShadow.effectColor;
      	while (interpolator < 1){
			// The interpolator grows by the frame time divided by the duration. At 60 fps, 0.4 s
			// takes about 24 frames. The last step can pass 1, but Color.Lerp clamps t.
			interpolator += Time.deltaTime/duration;
			float interpolation = LerpUtils.EaseIn(interpolator);
      		backgroundImage.color = internalBackgroundImage.color = Color.Lerp(currentBGColor, activeColor, interpolation);
			internalOutline.effectColor = Color.Lerp(currentOutlineColor, outlineColor, interpolation);
			cardShadow.effectColor = Color.Lerp(currentShadowColor, shadowColor, interpolation);
			yield return null;
        }
	}
	
	IEnumerator DeactivateCard(){
      	float interpolator = 0;
		float duration = 0.8f;
      	Color currentBGColor = backgroundImage.color;
		Color currentOutlineColor = internalOutline.effectColor;
		Color currentShadowColor = cardShadow.effectColor;

		// Only the alpha drops to zero and the RGB values are kept, so the outline and shadow fade
		// out without shifting hue. The fade lasts 0.8 s, twice as long as activation.
		Color transparentOutlineColor = internalOutline.effectColor;
		transparentOutlineColor.a = 0f;

		Color transparentShadowColor = cardShadow.effectColor;
		transparentShadowColor.a = 0f;

      	while (interpolator < 1){
			interpolator += Time.deltaTime/duration;
			float interpolation = LerpUtils.EaseOut(interpolator);
      		backgroundImage.color = internalBackgroundImage.color = Color.Lerp(currentBGColor, inactiveColor, interpolation);
			internalOutline.effectColor = Color.Lerp(currentOutlineColor, transparentOutlineColor, interpolation);
			cardShadow.effectColor = Color.Lerp(currentShadowColor, transparentShadowColor, interpolation);
			yield return null;
        }
	}

	/// <summary>
	/// Runs in two phases of 0.4 s each. First the star turns yellow and grows from scale 1 to 1.4,
	/// then it shrinks back to 1. Only indices 0, 1 and 2 select a star.
	/// </summary>
	public IEnumerator ActivateStar(int starIndex){
      	float interpolator = 0;
		float duration = 0.4f;

		Image starImg = null;
		Color activatedColor = ViewManager.instance.yellow;

		Vector3 scaledStar = Vector3.one * 1.4f;

		switch(starIndex){
			case 0:
				starImg = star1;
				break;
			case 1:
				starImg = star2;
				break;
			case 2:
				starImg = star3;
				break;
		}

		Transform starImgTransform = starImg.transform;
		Color currentStarColor = starImg.color;

      	while (interpolator < 1){
			interpolator += Time.deltaTime/duration;
			float interpolation = LerpUtils.EaseOut(interpolator);
      		starImg.color = Color.Lerp(currentStarColor, activatedColor, interpolation);
			// The scale always starts from Vector3.one, whatever the star's current scale is.
			starImgTransform.localScale = Vector3.Lerp(Vector3.one, scaledStar, interpolation);
			yield return null;
        }

		interpolator = 0;

		while (interpolator < 1){
			interpolator += Time.deltaTime/duration;
			float interpolation = LerpUtils.EaseIn(interpolator);
			starImgTransform.localScale = Vector3.Lerp(scaledStar, Vector3.one, interpolation);
			yield return null;
		}
	}

	/// <summary>
	/// The checks are cumulative: 2 lights star1 and star2, 3 or more lights all three, and 0 or
	/// less changes nothing. Stars that are not lit keep their current colour.
	/// </summary>
	public void SetCardInitActiveStars(int activeStars){
		if(activeStars >= 3)
			star3.color = ViewManager.instance.yellow;
		if(activeStars >= 2)
			star2.color = ViewManager.instance.yellow;
		if(activeStars >= 1)
			star1.color = ViewManager.instance.yellow;
	}

}
