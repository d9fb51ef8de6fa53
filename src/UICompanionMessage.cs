/*
 * Drives the companion banner: a full-width container holding a round companion image and a
 * message banner, sized as fractions of the screen width. ResizeUIElements sets the banner and
 * circle fields, and the SetOneLine, SetOneLineExpresion and SetDobleLineSize methods derive the
 * text rect from them, so it must run before those calls. ShowMessage fades the canvas group in
 * and optionally starts a timer coroutine that later plays the scale-down and hides the group. The
 * Show… helpers load a language-specific audio clip, play it, and show its matching text for the
 * clip's length plus one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UICompanionMessage : MonoBehaviour {

    [Header("CONTAINER")]
    public RectTransform contRect;
    public CanvasGroup canvasGroup;
    public AnimateScaleUpDown anim;

    [Header("CIRCLE")]
    public RectTransform circleCompanion;

    [Header("BANNER")]
    public RectTransform bannerMessage;

    [Header("TEXT")]
    public Text textMessage;
    public RectTransform textRect;
    /// <summary>
    /// wT, hT and xT are the text rect's width, height and left shift, derived from the banner size
    /// by the line-layout methods.
    /// </summary>
    float wT;//witdh Text 
    float hT;//height Text
    float xT;//x Text 

    float wB;//witdh banner
    float xB;//x Banner 
    [HideInInspector]
    public float hB;//height banner

    float sC;//size circle
    float xC;

    [HideInInspector]
    public bool msgDisplayed;
    [HideInInspector]
    public bool wasHided;

	/// <summary>
	/// Handle of the pending auto-hide timer, kept so that a new ShowMessage can stop it and
	/// restart the countdown.
	/// </summary>
	Coroutine lastShowMessageRunnig;

    void Start () {
        ResizeUIElements ();
    }

	/// <summary>
	/// On a phone with width 1000, the banner is 720 wide and about 189.5 tall at x 200, and the
	/// circle is about 227.4 square at x 80. Tablets use a wider, flatter banner whose height is a
	/// sixth of its width.
	/// </summary>
	public void ResizeUIElements(){
		ViewManager.instance.ReviewSizeDevice();
        SetContainer ();
        if (ViewManager.instance.IsTablet()) {
            wB = DataManager.instance.width * (75f / 100f);
            hB = wB / 6f;
            xB = DataManager.instance.width * (14f / 100f);
            sC = hB * 1.2f;
            xC = DataManager.instance.width * (8f / 100f);
		} else {
			wB = DataManager.instance.width * (72f / 100f);
			hB = wB / 3.8f;
			xB = DataManager.instance.width * (20f / 100f);
			sC = hB * 1.2f;
			xC = DataManager.instance.width * (8f / 100f);
		}
        bannerMessage.sizeDelta = new Vector2 (wB, hB);
        bannerMessage.anchoredPosition = new Vector2 (xB, 0f);
        circleCompanion.sizeDelta = new Vector2 (sC, sC);
        circleCompanion.anchoredPosition = new Vector2 (xC, 0f);

        // The scale target is read from the AnimateScaleUpDown on this object. It is 0.5 in
        // portrait on Android or iPhone, 0.35 in portrait on other platforms, and 1 in landscape.
        AnimateScaleUpDown ass = GetComponent<AnimateScaleUpDown> ();
        if (ViewManager.instance.GetOrientation () == ViewManager.ORIENTATION_SCREEN.portrait) {
            if (Application.platform.Equals (RuntimePlatform.Android) || Application.platform.Equals (RuntimePlatform.IPhonePlayer)) {
                ass.scaleSizeTarget = 0.5f;
            } else {
                ass.scaleSizeTarget = 0.35f;
            }
        } else {
            ass.scaleSizeTarget = 1f;
        }
    }

    /// <summary>
    /// The container spans the full width and is a third as tall, whichever device it runs on. It
    /// is then moved to the top position.
    /// </summary>
    void SetContainer(){
        float hC = 0f;
        if (ViewManager.instance.IsTablet()) {
            hC = DataManager.instance.width / 3f;
        } else {
            hC = DataManager.instance.width / 3f;
        }
        contRect.sizeDelta = new Vector2 (DataManager.instance.width, hC);
        PutInTop();
    }

    /// <summary>
    /// Relies on wB and hB from ResizeUIElements. A 720-wide phone banner gives a 568.8-wide text
    /// rect shifted left by 21.6, with 36% of the banner height.
    /// </summary>
    public void SetOneLine(string msg){
        SetText (msg);
        textMessage.alignment = TextAnchor.MiddleLeft;
        if (ViewManager.instance.IsTablet ()) {
            wT = wB * (82f / 100f);
        } else {
            wT = wB * (79f / 100f);
        }
        hT = hB * (36f / 100f);
        xT = wB * (3f / 100f);
        SetTextRect ();
    }

    /// <summary>
    /// For Arabic, the string is passed through LocalizedText.ReverseString before display unless
    /// preLocalized is false.
    /// </summary>
    void SetText(string msg, bool preLocalized = true){
        if(preLocalized && DataManager.lang == DataManager.LANGUAGE.AR){
            msg = LocalizedText.ReverseString(msg);
        }
        textMessage.text = msg;
    }

    /// <summary>
    /// Same width and offset as SetOneLine, but centred and half the banner height tall.
    /// </summary>
    public void SetOneLineExpresion(string msg){
        SetText (msg);
        textMessage.alignment = TextAnchor.MiddleCenter;
        if (ViewManager.instance.IsTablet ()) {
            wT = wB * (82f / 100f);
        } else {
            wT = wB * (79f / 100f);
        }
        hT = hB * (50f / 100f);
        xT = wB * (3f / 100f);
        SetTextRect ();
    }

    /// <summary>
    /// Takes 72% of the banner height, so on a 189.5-tall banner the text is about 136.4 tall.
    /// </summary>
    public void SetDobleLineSize(string msg){
        SetText (msg);
        textMessage.alignment = TextAnchor.MiddleLeft;
        if (ViewManager.instance.IsTablet()) {
            wT = wB * (82f / 100f);
        } else {
            wT = wB * (79f / 100f);
        }
        hT = hB * (72f / 100f);
        xT = wB * (3f / 100f);
        SetTextRect ();
    }

    /// <summary>
    /// The threshold is strict: a 25-character message still gets one line and 26 characters get
    /// two.
    /// </summary>
    public void SetLinesByLeght(string msg){
        if (msg.Length > 25) {
            SetDobleLineSize (msg);    
        } else {
            SetOneLine (msg);
        }
    }

    public void SetTextRect(){
        textRect.sizeDelta = new Vector2 (wT, hT);
        // The x shift is negated, so the text sits left of the banner's anchor by 3% of the banner
        // width.
        textRect.anchoredPosition = new Vector2 (-xT, 0f);
    }

    /// <summary>
    /// With timeHide 0 no timer starts and the message stays until hidden. On the first show,
    /// wasHided adds the scale-up duration, so timeHide 3 with secondsToTarget 0.5 begins hiding
    /// after 3.5 s; a repeat while displayed counts only timeHide.
    /// </summary>
    public void ShowMessage(float timeHide = 0f, bool notReview = false){
		if (lastShowMessageRunnig != null) {
			StopCoroutine (lastShowMessageRunnig);
		}
        if (!msgDisplayed) {
            ViewManager.instance.ActiveCanvasGroup (canvasGroup, true);
            anim.SetAnimToTarget ();
            msgDisplayed = true;
            wasHided = true;
        }
        if(timeHide > 0){
            if (wasHided) {
				lastShowMessageRunnig = StartCoroutine (RunTimeMessage (timeHide + anim.secondsToTarget));
                wasHided = false;
            } else {
				lastShowMessageRunnig = StartCoroutine (RunTimeMessage (timeHide));
            }
        }
    }

	/// <summary>
	/// The hide runs as its own coroutine, so stopping lastShowMessageRunnig only cancels it during
	/// this wait.
	/// </summary>
	public IEnumerator RunTimeMessage(float t){
		yield return new WaitForSeconds (t);
		StartCoroutine (BeginHideMessage ());
	}

	/// <summary>
	/// Scales back to origin, waits the length of that animation, and only then disables the canvas
	/// group and clears both flags.
	/// </summary>
	public IEnumerator BeginHideMessage(){
		anim.SetAnimToOrigin ();
        yield return new WaitForSeconds (anim.secondsToOrigin);
		ViewManager.instance.ActiveCanvasGroup (canvasGroup, false);
		msgDisplayed = false;
		wasHided = false;
	}

	/// <summary>
	/// Skips the scale-down animation and disables the group at once.
	/// </summary>
	public void HideMessageNow(){
		ViewManager.instance.ActiveCanvasGroup (canvasGroup, false);
		msgDisplayed = false;
		wasHided = false;
	}

	public void PutInBottom(){
		// On a 1920-high screen this puts the container at y -672, while PutInTop uses +38% of the
		// height, about 729.6.
		float y = -DataManager.instance.height * (35f / 100f);
		contRect.anchoredPosition = new Vector2 (0f, y);
	}

	public void PutInTop(){
        float y = DataManager.instance.height * (38f / 100f);
        contRect.anchoredPosition = new Vector2 (0f, y);
    }

    /// <summary>
    /// Blue and white are paired: blue turns off every Shadow under the banner, and white turns
    /// them back on.
    /// </summary>
    public void SetBannerBlue(){
        bannerMessage.GetComponent<Image> ().color = ViewManager.instance.blueTransparent;
        Shadow[] shadows = bannerMessage.GetComponentsInChildren<Shadow> ();
        foreach(Shadow s in shadows){
            s.enabled = false;
        }
    }

    public void SetBannerWhite(){
        bannerMessage.GetComponent<Image> ().color = Color.white;
        Shadow[] shadows = bannerMessage.GetComponentsInChildren<Shadow> ();
        foreach(Shadow s in shadows){
            s.enabled = true;
        }
    }
    /// <summary>
    /// The audio id also serves as the UI text key, and the path adds a folder named after the
    /// current language enum value.
    /// </summary>
    string pathLS = "Companion/Sounds/LogIn SignUp/";
    public void ShowTryAgain(){
        string pathAudio = pathLS + DataManager.lang.ToString ()+"/";
        string idAudio = "general_try_again";
        AudioClip tryAgainAudio = Resources.Load<AudioClip> (pathAudio + idAudio);
        ViewManager.instance.audioSource.clip = tryAgainAudio;
        ViewManager.instance.audioSource.Play ();
        ViewManager.instance.bannerCompanion.SetOneLine (DataManager.instance.GetTextUI(idAudio));
        // A 2-second clip keeps the message up for 3 seconds, plus the scale-up time on a first
        // show.
        ViewManager.instance.bannerCompanion.ShowMessage (tryAgainAudio.length + 1f); 
    }

    public void ShowErrorMessage(){
        string pathAudio = pathLS + DataManager.lang.ToString ()+"/";
        string idAudio = "general_was_a_error";
        AudioClip errorAudio = Resources.Load<AudioClip> (pathAudio + idAudio);
        ViewManager.instance.audioSource.clip = errorAudio;
        ViewManager.instance.audioSource.Play ();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextUI(idAudio));
        ViewManager.instance.bannerCompanion.ShowMessage (errorAudio.length + 1f);
    }

    public void ShowNeedInternetMessage(){
        string pathAudio = pathLS + DataManager.lang.ToString ()+"/";
        string idAudio = "general_need_internet_to_continue";
        AudioClip needInternetAudio = Resources.Load<AudioClip> (pathAudio + idAudio);
        ViewManager.instance.audioSource.clip = needInternetAudio;
        ViewManager.instance.audioSource.Play ();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextUI(idAudio));
        ViewManager.instance.bannerCompanion.ShowMessage (needInternetAudio.length + 1f);
    }

    public void ShowWrongDataMessage(){
        string pathAudio = pathLS + DataManager.lang.ToString ()+"/";
        string idAudio = "general_incorrect_data_try_again";
		AudioClip wrongDataAudio = Resources.Load<AudioClip> (pathAudio + idAudio);
        ViewManager.instance.audioSource.clip = wrongDataAudio;
        ViewManager.instance.audioSource.Play ();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextUI(idAudio));
        ViewManager.instance.bannerCompanion.ShowMessage (wrongDataAudio.length + 1f);
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so one of the three ids is picked. If
    /// the clip does not load, nothing is played or shown.
    /// </summary>
    public void ShowCongratsMessage(){
        string pathAudio = "Companion/Sounds/Congrats/" + DataManager.lang.ToString ()+"/";
        string idAudio = "";
        int random = Random.Range (0, 3);
        if (random == 0) {
            idAudio = "companion_great";
        } else if (random == 1) {
            idAudio = "companion_very_good";
        } else if (random == 2) {
            idAudio = "companion_fantastic";
        }
        AudioClip congratsAudio = Resources.Load<AudioClip> (pathAudio + idAudio);
        if (congratsAudio != null) {
            ViewManager.instance.audioSource.clip = congratsAudio;
            ViewManager.instance.audioSource.Play ();
            ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextCompanion(idAudio));
            ViewManager.instance.bannerCompanion.ShowMessage (congratsAudio.length + 1f);
        }
    }
}
