/*
 * Lays out and drives the story reading screen: the page image and text, a keyword pop-up, the end
 * cards and the progress bar. On Start it sizes every panel from the canvas, links itself into
 * barStory, starts the hand hint, hides the activity bar and recolors the exit button. ResizeUI
 * picks one of two layouts. Portrait puts the image and the text side by side. Otherwise the image
 * sits above the text. The remaining public methods forward page, keyword and Next-button events
 * to the bar, the keyword panels and the button visuals.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Click only forwards to whatever delegate was assigned to onclick; the component has no behavior
/// of its own.
/// </summary>
public class StoryHLRect : MonoBehaviour {
	public System.Action onclick;
	public void Click(){
		onclick();
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
public class UIStory : MonoBehaviour {
 	public UIStoryBar barStory;
    [Header("PAGE VIEW")]
	public RectTransform imagePage;
	public RectTransform textPage;
	public RectTransform barBottom;
	public RectTransform endViewCards;

	[Header("KEYWORD VIEW")]
	public RectTransform windowsKeyword;
	public RawImage imgKeyword;
	public CanvasGroup cgKeywordView;
	public CanvasGroup cgContainerKeryword;
	public Text textKeyword;

	[HideInInspector] public float wImgPage;
	float hImgPage;
	float hText;

	[Header("BUTTONS")]
	public GameObject buttonBack;
	public GameObject buttonNext;
	public GameObject buttonBegin;
	public GameObject endView;
	public Text endText;
	Image buttonExit;

	[Header("BUTTONS COLOR STATES")]
	public Color colorButtonNormal;
	public Color colorButtonTouch;
	public Color colorArrowNormal;
	public Color colorArrowWhite;

    [Header("HAND HINT")]
	public UIHandMove handHint;

	public AnimateScalePopUp animButtonNext;
	public Image arrowButtonNext;
    // Use this for initialization
    public void Start () {
		ResizeUI();
		// Gives the bar a reference back to this screen.
		barStory.uIStory = this;
		StartCoroutine(handHint.ShowHandHint(1));
		ActivityManager.instance.bar.HideInmediatily();
		ViewManager.instance.bannerCompanion.SetBannerWhite();
		// The exit button is tinted light grey and its child named "Image" is tinted white, so
		// that child must exist under that exact name.
		buttonExit = ActivityManager.instance.canvasGroupButtonExit.GetComponent<Image>();
		buttonExit.color = new Color(0.8666667f, 0.8666667f, 0.8666667f, 1f);
		buttonExit.transform.Find("Image").GetComponent<Image>().color = Color.white;
    }
	/// <summary>
	/// Sizes the panels from the canvas rect, so it must run after layout has given the canvas its
	/// final size.
	/// </summary>
	public void ResizeUI()
	{
		float wCanvas = GetComponent<RectTransform>().rect.width;
		// The usable height leaves out the bottom bar, so pages never cover it.
		float hCanvas = GetComponent<RectTransform>().rect.height - barBottom.GetComponent<RectTransform>().rect.height;
		Debug.Log("<story> - barh: " + barBottom.GetComponent<RectTransform>().rect.height.ToString());
		if(ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
		{
			wImgPage = wCanvas / 2;
			hImgPage = wImgPage / 1.25f;
			// Portrait example: with wCanvas 1000 each half is 500 wide, the margin is 10, each
			// page is 480 x 400, and the image sits at x -250 while the text sits at x +250.
			float marginX = wCanvas / 100;
			RectTransform rtImagePage = this.imagePage.GetComponent<RectTransform>();
			this.imagePage.sizeDelta = new Vector2(wImgPage - (marginX * 2), hImgPage);
			// The rect is read after sizeDelta is assigned, so the offsets use the new 480-wide
			// size.
			this.imagePage.anchoredPosition = new Vector2(-(rtImagePage.rect.width/2 + marginX), -(hCanvas / 2 - rtImagePage.rect.height / 2));

			RectTransform rtTextPage = textPage.GetComponent<RectTransform>();
			textPage.sizeDelta = new Vector2(wImgPage - (marginX * 2), hImgPage);
			textPage.anchoredPosition = new Vector2(rtTextPage.rect.width/2 + marginX, -(hCanvas / 2 - rtTextPage.rect.height / 2));
			textPage.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;

            			// Equal vertical offsets give the card area a height equal to its anchor
            			// span, shifted 128 units down; the cards are then drawn at double scale.
            			endViewCards.offsetMax = new Vector2(endViewCards.offsetMax.x, -128f);
            			endViewCards.offsetMin = new Vector2(endViewCards.offsetMin.x, -128f);

			endViewCards.localScale = Vector3.one * 2f;
		}else{
			// Landscape example: with wCanvas 1000 the image is 910 x 728 at y -50, so the text
			// starts at y -778 and gets hCanvas - 778 in height.
			wImgPage = (wCanvas * 91) / 100;
			hImgPage = wImgPage / 1.25f;
			imagePage.sizeDelta = new Vector2(wImgPage, hImgPage);
			imagePage.anchoredPosition = new Vector2(0, (wCanvas * -5) / 100);

			hText = hCanvas - (hImgPage - imagePage.anchoredPosition.y);
			textPage.sizeDelta = new Vector2(wImgPage, hText);
			textPage.anchoredPosition = new Vector2(0, - (hImgPage - imagePage.anchoredPosition.y));
		}
        // The keyword window takes 35% of the width on tablets and 50% elsewhere, and sits half
        // the usable height down.
        if (ViewManager.instance.IsTablet()) {
            wWindowsKeyword = wCanvas * 35 / 100;
        } else {
            wWindowsKeyword = wCanvas * 50 / 100;
        }
		posYWindowsKeyword = hCanvas * 50 / 100;

		windowsKeyword.sizeDelta = new Vector2(wWindowsKeyword, windowsKeyword.rect.height);
		windowsKeyword.anchoredPosition = new Vector2(0, -posYWindowsKeyword);
	}

	private float wWindowsKeyword;
	private float posYWindowsKeyword;

	internal void SetImagePage(Texture2D texture)
	{
		imagePage.GetComponent<RawImage>().texture = texture;
	}

	//KEYWORD VIEW

	public void SetImageKeyword(string text, Texture2D image)
	{
		textKeyword.text = ViewManager.instance.UppercaseFirst(text);
		imgKeyword.texture = image;
		StartCoroutine(DisplayKeyWordView());
	}

	/// <summary>
	/// The outer group becomes active first and the container 0.1 s later, so the two appear in
	/// sequence.
	/// </summary>
	IEnumerator DisplayKeyWordView()
	{
		Debug.LogWarning("<story> >> DisplayKeyWordView()");
		ViewManager.instance.ActiveCanvasGroup(cgKeywordView, true);
		yield return new WaitForSeconds(0.1f);
		ViewManager.instance.ActiveCanvasGroup(cgContainerKeryword, true);
	}

	public void HideKeyWordView()
	{
		ViewManager.instance.ActiveCanvasGroup(cgKeywordView, false);
		ViewManager.instance.ActiveCanvasGroup(cgContainerKeryword, false);
	}

	/// <summary>
	/// SetInfo resets the bar to zero, and the Increase right after counts the opening page, so the
	/// bar starts at one page read.
	/// </summary>
	public void InitBar(int count)
	{
		barStory.Show();
		barStory.SetInfo(count);

		barStory.Increase();
	}

	public void IncreaseBar()
	{
		barStory.Increase();
	}

	public void DecreaseBar()
	{
		barStory.Decrease();
	}

	public void ResetBar()
	{
		barStory.Reset();
	}

	/// <summary>
	/// Looks up the Story object on every call and plays its keyword clip.
	/// </summary>
	public void PlayKeywordSound()
	{
		FindObjectOfType<Story>().keywordAudioSource.Play();
	}

    public void SetTouchColor() {
        buttonNext.GetComponent<Image>().color = colorButtonTouch;
    }
    
    public void SetNormalColor() {
        buttonNext.GetComponent<Image>().color = colorButtonNormal;
    }
    
    /// <summary>
    /// Highlights the Next button: touch color, replayed pop-up animation and a white arrow.
    /// StopAnimationButtonNext puts all three back.
    /// </summary>
    public void RunAnimationButtonNext() {
        SetTouchColor();
		animButtonNext.RunAgain();
		arrowButtonNext.color = colorArrowWhite;
    }
    
    public void StopAnimationButtonNext() {
        SetNormalColor();
		animButtonNext.stop = true;
		arrowButtonNext.color = colorArrowNormal;
    }
}
