/*
 * A companion speech banner that slides up from the bottom of the screen. ResizeUIElements
 * computes the banner size from the screen width, orientation and platform, and stores it in
 * wB/hB/xB. The text layout methods size the text from those fields, so ResizeUIElements has to
 * run first; Start runs it. ShowMessage makes the canvas group active, tweens the object upward
 * with iTween and can schedule HideMessage, which tweens it down and fades it out. The coroutine
 * handles are kept so that a new ShowMessage cancels a pending auto-hide or fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Manage UI NPC Companion Windows
/// </summary>
public class UINPCMessage : MonoBehaviour
{
    [Header("CONTAINER")]
    public RectTransform contRect; //boundarys of canvas
    public CanvasGroup canvasGroup;
    [Header("BANNER")]
    public RectTransform bannerMessage;
    [Header("TEXT")]
    public Text textMessage;
    public RectTransform textRect;
    [Header("TRIANGLES")]
    public FreeModifier imageBanner;
    public GameObject triangleLeft;
    public GameObject triangleRight;

    /// <summary>
    /// The text rect's width, height and left offset, set by the line layout methods and applied in
    /// SetTextRect.
    /// </summary>
    private float wT = 0;
    private float hT = 0;
    private float xT = 0;

    /// <summary>
    /// The banner's width, height and x offset, computed in ResizeUIElements.
    /// </summary>
    private float wB = 0;
    private float hB = 0;
    private float xB = 0;

    private float sC = 0;
    private float xC = 0;

    /// <summary>
    /// Durations of the slide up and the slide down; secondsToHide is also the length of the fade
    /// out.
    /// </summary>
    private float secondsToShow = 0.4f;
    private float secondsToHide = 0.25f;

    /// <summary>
    /// Set true when ShowMessage slides the banner in, and set false again by HideMessage or
    /// HideMessageNow.
    /// </summary>
    [HideInInspector]
    public bool msgDisplayed = false;
    /// <summary>
    /// While true, ShowMessage adds secondsToShow to the auto-hide delay; the hide methods clear
    /// it.
    /// </summary>
    [HideInInspector]
    public bool wasHided = false;

    private Coroutine lastShowMessageRunnig;
    private Coroutine lastFadeRunning;

    void Start()
    {
        ResizeUIElements();
        PutInBottom();
    }

    /// <summary>
    /// Resize windows message, width and height, triangle sizes, and position in window view.
    /// </summary>
    public void ResizeUIElements()
    {
        // The device size is refreshed before the width is read.
        ViewManager.instance.ReviewSizeDevice();
        SetContainer();

        float w = DataManager.instance.width;
        // Sizes are percentages of the screen width. With w = 1000, a portrait phone gets a
        // 600x70.6 banner at x 200 and a portrait desktop a 400x38.1 banner at x 250. A landscape
        // screen gets 820x182.2 at x 85.
        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
        {

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                wB = (w * 60) / 100;
                hB = wB / 8.5f;
                xB = (w * 20) / 100;

                sC = hB * 1.2f;
                xC = (w * 8) / 100;
            }
            else
            {
                wB = (w * 40) / 100;
                hB = wB / 10.5f;
                xB = (w * 25) / 100;

                sC = hB * 1.2f;
                xC = (w * 8) / 100;
            }
        }
        else
        {
            wB = (w * 82) / 100;
            hB = wB / 4.5f;
            xB = (w * 8.5f) / 100;

            sC = hB * 1.2f;
            xC = (w * 8) / 100;
        }

        bannerMessage.sizeDelta = new Vector2(wB, hB);
        bannerMessage.anchoredPosition = new Vector2(xB, 0f);
    }

    /// <summary>
    /// Ajuste container height.
    /// </summary>
    void SetContainer()
    {
        float h = 0;
        // Both branches give the same height, a third of the width, so a width of 900 gives a
        // 900x300 container.
        if (ViewManager.instance.IsTablet())
        {
            h = DataManager.instance.width / 3;
        }
        else {
            h = DataManager.instance.width / 3;
        }

        contRect.sizeDelta = new Vector2(DataManager.instance.width, h);
        PutInBottom();
        ChangeTriangle();
    }

    public void PutInBottom()
    {
        contRect.anchoredPosition = new Vector2(0f, 0f); //Only a step with values 0
    }

    /// <summary>
    /// All three layouts give the text 90% of the banner width with a 3% offset, and differ only in
    /// height (36%, 50% or 72% of hB). For wB 600 and hB 70 this one gives 540x25.2, offset 18.
    /// </summary>
    public void SetOneLine(string msg)
    {
        textMessage.text = msg;
        textMessage.alignment = TextAnchor.MiddleLeft;
        wT = (wB * 90)/100;
        hT = (hB * 36) / 100;
        xT = (wB*3)/100;
        SetTextRect();
    }

    public void SetOneLineExpresion(string msg)
    {
        textMessage.text = msg;
        textMessage.alignment = TextAnchor.MiddleCenter;
        wT = (wB * 90) / 100;
        hT = (hB * 50) / 100;
        xT = (wB * 3) / 100;
        SetTextRect();

    }

    public void SetDobleLineSize(string msg)
    {
        textMessage.text = msg;
        textMessage.alignment = TextAnchor.MiddleLeft;
        wT = (wB * 90) / 100;
        hT = (hB * 72) / 100;
        xT = (wB * 3) / 100;
        SetTextRect();
    }

    public void SetLinesByLeght(string msg)
    {
        // Messages longer than 25 characters get the two-line height; a 26-character message is
        // laid out double.
        if (msg.Length > 25)
        {
            SetDobleLineSize(msg);
        }
        else {
            SetOneLine(msg);
        }
    }

    public void SetTextRect()
    {
        textRect.sizeDelta = new Vector2(wT, hT);
        // The negative x shifts the text left by xT.
        textRect.anchoredPosition = new Vector2(-xT, 0f);
    }


    #region MOVEMENT

    /// <summary>
    /// Cuando se muestra un cartel es por el tiempo necesitado, 
    /// </summary>
    /// <param name="timeHide"></param>
    public void ShowMessage(float timeHide = 0)
    {
        // Stops an earlier auto-hide timer so that it can't hide this new message.
        if (lastShowMessageRunnig != null) {
            StopCoroutine(lastShowMessageRunnig);
        }
        // A new message also cancels a fade out still in progress.
        if (lastFadeRunning != null) {
            StopCoroutine(lastFadeRunning);
            lastFadeRunning = null;
            // Stops the downward iTween on this object so that it doesn't fight the upward slide.
            iTween.Stop(gameObject);
        }

        // A banner that is already shown doesn't slide again; only its hide timer is renewed.
        if (!msgDisplayed)
        {
            ViewManager.instance.ActiveCanvasGroup(canvasGroup, true);

            MoveTop(secondsToShow);
            msgDisplayed = true;
            wasHided = true;
        }
        // A timeHide of 0 keeps the message up until a hide method is called. Otherwise, with
        // timeHide 3 on a banner that slid in, the hide comes after 3.4 s, which includes the 0.4
        // s slide.
        if (timeHide > 0)
        {
            if (wasHided)
            {
                lastShowMessageRunnig = StartCoroutine(RunTimeMessage(timeHide + secondsToShow));
            }
            else {
                lastShowMessageRunnig = StartCoroutine(RunTimeMessage(timeHide));
            }
            
        }
    }

    public IEnumerator RunTimeMessage(float t)
    {
        yield return new WaitForSeconds(t);
        HideMessage();
    }

    public void HideMessageNow()
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroup, false);
        PutInBottom();
        msgDisplayed = false;
        wasHided = false;
    }

    public void HideMessage()
    {
        // The slide down and the fade run together for secondsToHide, and the fade handle is kept
        // so ShowMessage can cancel it.
        MoveBottom(secondsToHide);
        msgDisplayed = false;
        wasHided = false;
        lastFadeRunning = StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(canvasGroup,secondsToHide));
    }

    #endregion

    #region MOVEMENT IN ITWEEN
    void MoveTop(float seconds)
    {
        // rect is cached because iTween calls MoveGuiElement on every update.
        rect = GetComponent<RectTransform>();
        // The target is the container height plus 10%, so a container 300 high gives y 330.
        targetPosition = new Vector2(0, contRect.rect.height + contRect.rect.height * 0.1f);
        // iTween calls MoveGuiElement and the completion methods by name through these strings, so
        // renaming them breaks the tween.
        iTween.ValueTo(gameObject, iTween.Hash(
        "from", rect.anchoredPosition,
        "to", targetPosition,
        "time", seconds,
        "onupdatetarget", gameObject,
        "onupdate", "MoveGuiElement",
        "oncomplete", "DoneTop"
        ));
    }

    void MoveBottom(float seconds)
    {
        rect = GetComponent<RectTransform>();
        targetPosition = new Vector2(0, 0);
        iTween.ValueTo(gameObject, iTween.Hash(
        "from", rect.anchoredPosition,
        "to", targetPosition,
        "time", seconds,
        "onupdatetarget", gameObject,
        "onupdate", "MoveGuiElement",
        "oncomplete", "DoneBottom"
        ));
    }

    RectTransform rect;
    Vector2 targetPosition;
    public void MoveGuiElement(Vector2 position)
    {
        rect.anchoredPosition = position;
    }
    void DoneTop()
    {
    }
    void DoneBottom()
    {
        // Once the slide down ends, the container's anchored position is reset to zero.
        PutInBottom();
    }
    #endregion

    public void ChangeTriangle()
    {
        // Three corners are rounded by 5 and one is left square, and only the left triangle is
        // shown.
        imageBanner.Radius = new Vector4(5, 5, 5, 0);
        triangleLeft.SetActive(true);
        triangleRight.SetActive(false);
    }

}
