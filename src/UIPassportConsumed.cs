/*
 * Plays the passport opening sequence for one finished activity or story. Start caches components
 * and records the page and shadow sizes set in the scene. It hides the shadow and glow and fills
 * the labels with the open child's name, age and today's date. SetBookMode then picks the activity
 * or story cover and starts OpenPassport. That coroutine reads the values Start caches, so
 * SetBookMode must be called after Start. The coroutine runs five timed stages in turn: the book
 * rises into place while straightening and growing, finishes growing, swings its cover open, turns
 * the left pages, and stamps the approved seal with a sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPassportConsumed : MonoBehaviour
{
    /// <summary>
    /// Index 0 is rest size and 1 is the enlarged book and the seal's starting size. Indexes 2 and
    /// 3 are the glow's size before and after the pages turn.
    /// </summary>
    private readonly Vector3[] scales = new Vector3[]
    {
        new Vector3(1, 1, 1),
        new Vector3(1.25f, 1.25f, 1.25f),//1.25
        new Vector3(1.382f, 1.382f, 1.382f),
        new Vector3(1.5f, 1.5f, 1.5f),//1.5
    };
    /// <summary>
    /// 0 tilts the book for its entrance and 1 is upright. 2 turns a cover edge-on about Y, and 3
    /// shows the left pages flipped over.
    /// </summary>
    private readonly Quaternion[] rotations = new Quaternion[]
    {
        Quaternion.Euler(new Vector3(0, 0, -12)),
        Quaternion.identity,
        Quaternion.Euler(new Vector3(0, 90, 0)),
        Quaternion.Euler(new Vector3(0, 180, 0)),
    };
    /// <summary>
    /// Entry 0 puts the book below the bottom of its parent and entry 1 is its resting band;
    /// anchorMax uses the same two-entry layout.
    /// </summary>
    private readonly Vector3[] anchorMin = new Vector3[]
    {
        new Vector2(0.5f, -0.325f),
        new Vector2(0.5f,  0.25f),
    };
    private readonly Vector3[] anchorMax = new Vector3[]
    {
        new Vector2(0.5f, -0.05f),
        new Vector2(0.5f,  0.525f),
    };
    /// <summary>
    /// Entry 1 moves the hinge to 12.95% of the width from the left edge; the cover, the pages and
    /// pageMargin use it.
    /// </summary>
    private readonly Vector2[] pivots = new Vector2[]
    {
        new Vector2(0.5f, 0.5f),
        new Vector2(0.1295f, 0.5f)
    };
    /// <summary>
    /// Shadow tint, going from fully transparent to alpha 0.03125.
    /// </summary>
    private readonly Color[] colors = new Color[]
    {
        new Color(0, 0, 0, 0f),
        new Color(0, 0, 0, 0.03125f),
    };
    #region VARIABLES
    public RectTransform passportBook;
    public RectTransform cover;
    public RectTransform leftPages;
    public RectTransform rightPages;
    public RectTransform approvedSeal;
    private CanvasGroup approvedCG;
    public RectTransform shadow;
    Image shadowImg;
    AspectRatioFitter shadowARF;
    public Transform bgGlow;
    public AudioClip stampClip;
    AudioSource aSrc;

    float pageMargin;
    float middlePage;
    float[] shadowSizes;
    Vector3[] bgGlowPositions;

    [Header("User Data")]
    public Image avatar;
    public Text nameLbl;
    public Text nameVal;
    public Text birthdayLbl;
    public Text birthdayVal;
    [Header("Stamp Data")]
    public Text activityVal;
    public Text dateVal;
    public Text typeVal;
    public Text approvedVal;

    [Header("Books")]
    public GameObject coverActivity;
    public UIPassportBookActivityTravelView infoCoverActivity;
    public GameObject coverStory;
    public UIPassportBookStoryTravelView infoCoverStory;

    [Header("Background")]
    public Transform background;
    public Camera cam;
    #endregion
    #region START
    void Awake()
    {
        if (WorldManager.instance != null)
        {//WORLD
            WorldManager.instance.climateController.SetInitialRenderSettings();
        }
    }
    void Start()
    {
        approvedCG = approvedSeal.GetComponent<CanvasGroup>();
        shadowImg = shadow.GetComponent<Image>();
        shadowARF = shadow.GetComponent<AspectRatioFitter>();
        aSrc = GetComponent<AudioSource>();

        // Offset that keeps the left pages in place once their pivot reaches pivots[1]; a width of
        // 100 gives 12.95.
        pageMargin = leftPages.sizeDelta.x * pivots[1].x;
        middlePage = leftPages.sizeDelta.x / 2;
        // Keeps the scene's aspect ratio as the closed-book shadow size and 1.5 times it for the
        // open spread. It then collapses the shadow to zero until the first stage grows it back.
        shadowSizes = new float[2] { shadowARF.aspectRatio, shadowARF.aspectRatio * 1.5f };
        shadowARF.aspectRatio = 0;

        // The glow starts far back at z 40 with zero scale and moves to its scene position while
        // it appears.
        bgGlowPositions = new Vector3[] { new Vector3(0, 0, 40), bgGlow.localPosition };
        bgGlow.localScale = Vector3.zero;
        bgGlow.localPosition = bgGlowPositions[0];
        SetValuesCurrentChild();
        // Scales X by 1 / aspect, so a 16:9 camera (aspect 1.777...) gives 0.5625 and wider
        // screens narrow the background more.
        background.localScale = new Vector3(1f / cam.aspect, 1, 1);

    }
    void SetValuesCurrentChild()
    {
        Debug.Log("<passport> >> UIPassportConsumed - SetValues()");

        Color c;
        // Appends ff so the stored hex colour is read as fully opaque.
        ColorUtility.TryParseHtmlString("#" + ChildrenManager.instance.currentOpenChild.colorAvatar + "ff", out c);
        avatar.color = c;
        nameVal.text = ChildrenManager.instance.currentOpenChild.GetFirtsName();
        // English gets no space before its suffix; every other language gets " años".
        birthdayVal.text = ChildrenManager.instance.currentOpenChild.age + (DataManager.lang.ToString() == "EN" ? "yrs." : " años");
        // Takes the fourth entry of the current culture's date formats.
        dateVal.text = System.DateTime.Now.GetDateTimeFormats()[03];
        nameLbl.text = DataManager.instance.GetTextUI("ui_name").ToUpper();
        birthdayLbl.text = DataManager.instance.GetTextUI("ui_birthday").ToUpper();
        typeVal.text = DataManager.instance.GetTextUI("ui_departure").ToUpper();
        approvedVal.text = DataManager.instance.GetTextUI("ui_approved").ToUpper();
    }
    #endregion
    #region FUNCTION
    /// <summary>
    /// The activity flag decides which of the two cover objects is shown. Each cover takes its
    /// icon, stars and colour from infoBook, and every call starts a new run of the coroutine.
    /// </summary>
    public void SetBookMode(PassportHandlerInfo infoBook, bool activity)
    {
        activityVal.text = ViewManager.instance.GetNameIntelligence(infoBook.slugInte);

        //STORY - ACTIVITY

        if (activity)
        {
            coverActivity.SetActive(true);
            coverStory.SetActive(false);

            infoCoverActivity.SetIconActivity(ActivityManager.instance.GetIconInActivityManager(infoBook.slugAct));
            infoCoverActivity.ShowUnlockedStars(infoBook.numStars, "");
            infoCoverActivity.SetColorCoverByIntelligence(infoBook.slugInte);
        }
        else
        {
            coverActivity.SetActive(false);
            coverStory.SetActive(true);

            infoCoverStory.SetIconIntelligence(infoBook.slugInte);
            infoCoverStory.nameIntelligence.text = ViewManager.instance.GetNameIntelligence(infoBook.slugInte);
            infoCoverStory.ShowUnlockedStars(infoBook.numStars, "");
            infoCoverStory.SetColorCoverByIntelligence(infoBook.slugInte);

            infoCoverStory.SetIconActivity(infoBook.slugAct);
        }

        StartCoroutine(OpenPassport());
    }

    IEnumerator OpenPassport()
    {
        // Scale and tilt run on their own 2-second clock, so they are only half done when the
        // 1-second rise ends; the next stage finishes them.
        float scaleInterpolator = 0;
        float scaleDuration = 2;
        float interpolator = 0;
        float duration = 1f;
        passportBook.rotation = rotations[0];
        float percent;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            scaleInterpolator += Time.deltaTime / scaleDuration;
            percent = LerpUtils.EaseOut(interpolator);
            passportBook.anchorMin = Vector3.Lerp(anchorMin[0], anchorMin[1], percent);
            passportBook.anchorMax = Vector3.Lerp(anchorMax[0], anchorMax[1], percent);
            passportBook.localScale = Vector3.Lerp(scales[0], scales[1], scaleInterpolator);
            passportBook.rotation = Quaternion.Slerp(rotations[0], rotations[1], scaleInterpolator);

            // Maps percent 0.6..1 onto 0..1. At percent 0.8, n is 0.5, which gives half the shadow
            // size and alpha 0.015625.
            if (percent > .6f)
            {
                float n = (percent - 0.6f) / 0.4f;
                shadowARF.aspectRatio = Mathf.Lerp(0, shadowSizes[0], n);
                shadowImg.color = Color.Lerp(colors[0], colors[1], n);
            }
            if (percent > .95f)
            {
                // The offset starts at 0.925 but the branch opens at 0.95, so the glow appears
                // already a third grown (n = 0.333). It reaches full size at percent 1, and the
                // Lerps clamp n above 1.
                float n = (percent - 0.925f) / 0.075f;
                bgGlow.localScale = Vector3.Lerp(Vector3.zero, scales[2], n);
                bgGlow.localPosition = Vector3.Lerp(bgGlowPositions[0], bgGlowPositions[1], n);
            }
            yield return null;
        }

        interpolator = 0;
        duration = 0.5f;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            // Dividing by duration 0.5 makes each frame add Time.deltaTime. The remaining half of
            // the 2-second clock therefore completes in these 0.5 seconds, ending near scale 1.25
            // and upright.
            scaleInterpolator += (Time.deltaTime / scaleDuration) / duration;
            percent = LerpUtils.EaseOut(interpolator);
            passportBook.rotation = Quaternion.Slerp(rotations[0], rotations[1], scaleInterpolator);
            passportBook.localScale = Vector3.Lerp(scales[0], scales[1], scaleInterpolator);
            yield return null;
        }

        // Moving the pivot to the hinge and shifting by -w/2 + w*0.1295 places the left edge at
        // -w/2; a cover of width 100 sits at -37.05.
        cover.pivot = pivots[1];
        cover.anchoredPosition = new Vector2(-cover.sizeDelta.x / 2 + cover.sizeDelta.x * pivots[1].x, 0);

        interpolator = 0;
        duration = 0.5f;
        // Stops once the interpolator passes 0.9, short of a full run to 1; the next stage hides
        // the cover.
        while (interpolator < 0.9f)
        {
            interpolator += Time.deltaTime / duration;
            percent = LerpUtils.EaseOut(interpolator);
            cover.rotation = Quaternion.Slerp(rotations[1], rotations[2], percent);
            yield return null;
        }


        interpolator = 0;
        while (interpolator < 1)
        {
            // The cover is hidden from the second frame on, because this check runs before the
            // first increment.
            if (cover.gameObject.activeSelf && interpolator > 0.02f)
            {
                cover.gameObject.SetActive(false);
            }
            interpolator += Time.deltaTime / duration;
            percent = LerpUtils.EaseOut(interpolator);
            leftPages.pivot = rightPages.pivot = Vector2.Lerp(pivots[0], pivots[1], percent);
            leftPages.rotation = Quaternion.Slerp(rotations[2], rotations[3], percent);
            // The x offset follows the pivot so the pages don't drift: width 100 gives -37.05 at
            // pivot 0.5 and 0 at pivot 0.1295.
            leftPages.anchoredPosition = new Vector2(-middlePage * (leftPages.pivot.x * 2) + pageMargin, 0);
            passportBook.localScale = Vector3.Lerp(scales[1], scales[0], percent);
            shadowARF.aspectRatio = Mathf.Lerp(shadowSizes[0], shadowSizes[1], percent);
            // Uses the raw interpolator, so the glow grows linearly while the other values ease
            // out.
            bgGlow.localScale = Vector3.Lerp(scales[2], scales[3], interpolator);
            yield return null;
        }

        // The stamp sound starts as the seal begins shrinking from 1.25 to 1 while fading in over
        // 0.25 seconds.
        aSrc.clip = stampClip;
        aSrc.Play();
        interpolator = 0;
        duration = 0.25f;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            percent = LerpUtils.EaseIn(interpolator);
            approvedSeal.localScale = Vector3.Lerp(scales[1], scales[0], percent);
            approvedCG.alpha = Mathf.Lerp(0, 1, percent);
            yield return null;
        }
    }

    #endregion
}
