/*
 * Drives an answer button in an activity. Pressing it shows and plays its name on the shared
 * banner, hides its siblings' drop shadows and fades an optional image shadow; releasing undoes
 * the image-shadow look. A click calls onCorrectAnswer if set, which locks the group and tints the
 * button green, or else onWrongAnswer with a one-second red flash. The list from SetSiblings is
 * shared by the group, and enabledShadowSiblings stops the shadow toggling from repeating. Each
 * animation keeps its coroutine in a field so that a new run stops the old one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI.ProceduralImage;

public class SimpleButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public Text uiText;
    public System.Action onCorrectAnswer, onWrongAnswer;

    RectTransform rectTransform;
    List<SimpleButton> siblings;

    CanvasGroup canvasGroup;
    
    bool enabledShadowSiblings = true, correctClicked;
    public Shadow shadow;

    AnimateScaleUpDown scaleAnimationsScr;
    public ProceduralImage proceduralImage;

    Color textColor, shadowColor;

    AudioClip buttonNameClip;
    string buttonName;
    AudioSource audioSource;

    bool initialized;

    AspectRatioFitter aspectRatioFitter;

    public Image imageShadow;

    public GameObject checkmark;

    public Image image;

    bool pointerDown;

    //Coroutines references
    IEnumerator canvasGroupAlphaRtn, wrongAnswerAnimation, imageShadowAlpha;
    
    /// <summary>
    /// The AudioSource is created in Awake so SetAudioClip can run before Start. playOnAwake is off
    /// so the clip plays only through PlayAudioClip.
    /// </summary>
    void Awake()
    {
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
        }

        aspectRatioFitter = GetComponent<AspectRatioFitter>();
    }
        
    // Use this for initialization
    void Start () 
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if(shadow == null) shadow = GetComponent<Shadow>();
        scaleAnimationsScr = GetComponent<AnimateScaleUpDown>();
        if(proceduralImage == null) proceduralImage = GetComponent<ProceduralImage>();

        // The original text and shadow colors are cached here so the wrong-answer animation and
        // FadeInButton can restore them. A shadow must exist, since its color is read without a
        // check.
        if(uiText != null) textColor = uiText.color;
        shadowColor = shadow.effectColor;
        initialized = true;
        
    }

    #region BUTTON_PROPERTIES_SETTERS
    public void SetButtonText(string text)
    {
        if(uiText != null)
        {
            uiText.text = text;
        }
        // buttonName is kept even without a Text, because the banner shows it on press.
        buttonName = text;
    }

    public void SetButtonRect(Vector2 offsetMin, Vector2 offsetMax, Vector2 anchorMin, Vector2 anchorMax)
    {               
        // rectTransform is assigned only here, and DisableShadow and EnableShadow use it when
        // there is no AspectRatioFitter, so this must run before them.
        rectTransform = GetComponent<RectTransform>();

        rectTransform.anchorMin = anchorMin;
        rectTransform.anchorMax = anchorMax;
        rectTransform.offsetMin = offsetMin;
        rectTransform.offsetMax = offsetMax;
    }
    #endregion

    #region INTERFACES
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("clicked");
        // A correct callback takes priority, so a button with both callbacks is treated as
        // correct.
        if (onCorrectAnswer != null)
        {
            onCorrectAnswer();
            correctClicked = true;
            proceduralImage.raycastTarget = false;
            EnableShadowSiblings();
            // Turns off raycasts for every entry in the list, this button included if it is
            // listed, so the group takes no further clicks.
            DisableSiblingsClick();
            proceduralImage.color = ViewManager.instance.greenTurquoiseStrong;
            if (uiText != null) uiText.color = Color.white;

            Color c;
            float h, s, v;
            Color.RGBToHSV(ViewManager.instance.greenTurquoiseStrong, out h, out s, out v);
            // A darker shade of the green: the HSV value is lowered by 0.25, so 0.8 becomes 0.55,
            // and alpha is set to one half.
            c = Color.HSVToRGB(h, s, v - 0.25f);
            c.a = 0.5f;

            shadow.effectColor = c;

            if (checkmark != null) checkmark.SetActive(true);
        }
        else if (onWrongAnswer != null)
        {
            onWrongAnswer();

            if (wrongAnswerAnimation != null) StopCoroutine(wrongAnswerAnimation);
            wrongAnswerAnimation = AnimateWrongSelection();
            StartCoroutine(wrongAnswerAnimation); 
        }
        // After a wrong or callback-less click the sibling shadows come back; after a correct
        // click they were already restored above.
        if (!correctClicked)
        {
            EnableShadowSiblings();
            correctClicked = false;
        }
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;

        Debug.Log("down");
        DisableShadowSiblings();
        // Needs a clip set with SetAudioClip, since the banner duration reads its length.
        ShowButtonNameOnBanner();
        if (imageShadow != null)
        {
            if (imageShadowAlpha != null) StopCoroutine(imageShadowAlpha);
            // Fades the image shadow to alpha 0.25 on press and back to 0 on release, while the
            // Shadow component is switched off and on.
            imageShadowAlpha = ShowImageShadow(0.25f);
            StartCoroutine(imageShadowAlpha);
            DisableShadow();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pointerDown = false;
        Debug.Log("up");
        if (imageShadow != null)
        {
            if (imageShadowAlpha != null) StopCoroutine(imageShadowAlpha);
            imageShadowAlpha = ShowImageShadow(0.0f);
            StartCoroutine(imageShadowAlpha);
            EnableShadow();
        }
    }
    #endregion

    public void ActivateButton()
    {
        gameObject.SetActive(true);
    }

    #region AUDIO_METHODS
    public void SetAudioClip(AudioClip clip)
    {
        buttonNameClip = clip;
        audioSource.clip = clip;
    }

    public void PlayAudioClip()
    {
        audioSource.Play();
    }
    #endregion

    public void SetSiblings(List<SimpleButton> siblings)
    {
        this.siblings = siblings;
    }

    public void DisableShadow()
    {
        if (aspectRatioFitter == null)
        {
            // Moves the top edge by half the shadow's vertical offset and sets the right edge to
            // 0. For example, an effectDistance.y of -4 gives offsetMax (0, -2). EnableShadow puts
            // it back to (0, 0).
            rectTransform.offsetMax = new Vector2(0, shadow.effectDistance.y / 2);            
        }
        shadow.enabled = false;        
    }

    public void EnableShadow()
    {
        if (aspectRatioFitter == null)
        {
            rectTransform.offsetMax = new Vector2(0, 0);
        }
        shadow.enabled = true;
    }

    #region ANIMATIONS
    public void FadeInButton()
    {
        EnableShadow();
        
        if (canvasGroupAlphaRtn != null) StopCoroutine(canvasGroupAlphaRtn);
        canvasGroupAlphaRtn = AnimateCanvasGroupAlpha(1.0f);
        StartCoroutine(canvasGroupAlphaRtn);
        uiText.color = textColor;            
    }

    public void FadeOutButton(float alphaValue)
    {
        DisableShadow();
        if (canvasGroupAlphaRtn != null) StopCoroutine(canvasGroupAlphaRtn);
        canvasGroupAlphaRtn = AnimateCanvasGroupAlpha(alphaValue);
        StartCoroutine(canvasGroupAlphaRtn);

        uiText.color = Color.white;            
    }

    IEnumerator AnimateCanvasGroupAlpha(float toValue)
    {
        float interpolator = 0f;
        float timming = 0.25f;
        float initialAlpha = canvasGroup.alpha;
        // The loop ends once alpha equals the target exactly. That happens when interpolator
        // reaches 1, because Mathf.Lerp clamps its parameter, so the fade takes a quarter second.
        while(!canvasGroup.alpha.Equals(toValue))
        {
            interpolator += Time.deltaTime/timming;
            canvasGroup.alpha = Mathf.Lerp(initialAlpha, toValue, interpolator);
            yield return null;
        }
    }
    #endregion

    #region MOUSE_INTERACTIONS

    public void OnPointerExit(PointerEventData eventData)
    {
        // While held, dragging off the button brings the sibling shadows back, and dragging onto
        // it again hides them.
        if(pointerDown)
            EnableShadowSiblings();    
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(pointerDown)
            DisableShadowSiblings();
    }
    #endregion
    void FadeInSiblings()
    {
        for (int i = 0; i < siblings.Count; i++)
        {
            if(siblings[i] != this) siblings[i].FadeInButton();
        }
    }

    void FadeOutSiblings(float alphaValue)
    {
        for (int i = 0; i < siblings.Count; i++)
        {
            if (siblings[i] != this) siblings[i].FadeOutButton(alphaValue);
        }
    }

    void DisableShadowSiblings()
    {
        
        // The flag makes repeated presses or re-entries skip the loop when the shadows are already
        // off; EnableShadowSiblings mirrors this.
        if (siblings != null && enabledShadowSiblings)
        {
            for (int i = 0; i < siblings.Count; i++)
            {
                if (siblings[i] != this) siblings[i].DisableShadow();
            }
        }
        enabledShadowSiblings = false;
    }

    void EnableShadowSiblings()
    {
        if (siblings != null && !enabledShadowSiblings)
        {
            for (int i = 0; i < siblings.Count; i++)
            {
                if (siblings[i] != this) siblings[i].EnableShadow();
            }
        }

        enabledShadowSiblings = true;
    }

    void DisableSiblingsClick()
    {
        // siblings must be set before a correct click reaches this.
        for (int i = 0; i < siblings.Count; i++)
        {
            siblings[i].proceduralImage.raycastTarget = false;
        }
    }

    public void ScaleDown()
    {
        // Needs an AnimateScaleUpDown on the same object, fetched in Start.
        scaleAnimationsScr.goToOrigin = true;
    }

    public void EnableRaycast()
    {
        // Runs Start directly when called before Unity does, so proceduralImage is looked up;
        // Unity still calls Start itself later.
        if(!initialized)
            Start();
        proceduralImage.raycastTarget = true;
    }

    public void SetTextMargin(Vector2 margin)
    {
        RectTransform rt;
        rt = uiText.GetComponent<RectTransform>();

        // Insets the text rect on all four sides: a margin of (10, 5) moves the left and right
        // edges in by 10 and the bottom and top edges in by 5.
        rt.offsetMin = margin;
        rt.offsetMax = -margin;
    }

    /// Activities functions

    IEnumerator AnimateWrongSelection()
    {
        float interpolator = 0;
        float timming = 1.0f;

        // Jumps to red with a darker translucent red shadow (value minus 0.45, alpha 0.25). Over
        // one second it then blends the image to white and the text and shadow back to their
        // cached colors.
        proceduralImage.color = ViewManager.instance.redStrong;
        if (uiText != null) uiText.color = Color.white;

        Color c;
        float h, s, v;
        Color.RGBToHSV(ViewManager.instance.redStrong, out h, out s, out v);
        c = Color.HSVToRGB(h, s, v - 0.45f);
        c.a = 0.25f;
        Color redShadowColor = c;
        shadow.effectColor = redShadowColor;

        while(interpolator < 1)
        {
            interpolator += Time.deltaTime/timming;
            proceduralImage.color = Color.Lerp(ViewManager.instance.redStrong, Color.white, interpolator);
            if (uiText != null) uiText.color = Color.Lerp(Color.white, textColor, interpolator);

            shadow.effectColor = Color.Lerp(redShadowColor, shadowColor, interpolator);

            yield return null;
        }
    }

    /// Show Banner:
    public void ShowButtonNameOnBanner()
    {
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetOneLineExpresion(buttonName);
        // The banner stays up for the clip length plus one second, for example 3 s for a 2 s clip.
        ViewManager.instance.bannerCompanion.ShowMessage(buttonNameClip.length + 1.0f, false);
        PlayAudioClip();
    }

    IEnumerator ShowImageShadow(float alphaValue)
    {
        float interpolator = 0.0f;
        float timming = 0.25f;

        // Starting from the current color lets an interrupted fade continue from where it stopped;
        // only alpha changes.
        Color initImageShadowAlpha = imageShadow.color;
        Color toImageShadowAlpha = imageShadow.color;
        toImageShadowAlpha.a = alphaValue;

        while(interpolator < 1.0f)
        {
            interpolator += Time.deltaTime/timming;

            imageShadow.color = Color.Lerp(initImageShadowAlpha, toImageShadowAlpha, interpolator);
            yield return null;
        }
    }

    public void SetButtonImage(Sprite sprite)
    {
        image.sprite = sprite;
    }
}
