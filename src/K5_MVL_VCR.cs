/*
 * Runs a drag-and-drop game in which colors vanish from a color wheel and the child drags the
 * right swatches back into their slots. Start loads sounds, sets a 12-step progress bar and plays
 * the intro, and the intro then calls SetNewOption to begin the first round. In each round
 * PrepareOptionsToPlay picks the colors to remove, DisappearColors fades them out, and
 * CreateButtons fills a button set with those colors plus distractors. When the round's last color
 * is placed, AnimateCorrectAnswer restores the wheel, counts the round, raises level every third
 * round and shows the next button, whose click calls SetNewOption again. The shared level field
 * chooses both how many colors vanish and which button set is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using System;

public class K5_MVL_VCR : LearningActivity
{

    #region ChronometerVar
    public bool debug = false;
    /// <summary>
    /// Start assigns this to Time.timeScale whether or not debug is ticked. Any value other than 1
    /// scales every WaitForSeconds and Time.deltaTime animation here, and the default of 1 keeps
    /// real time.
    /// </summary>
    [ConditionalHide("debug", true)]
    public float debugTime = 1;
    #endregion

    /// <summary>
    /// Positions in instructionsCompanion, which must match the order in which PrepareInstructions
    /// adds the clips.
    /// </summary>
    private static int INTRO_CLIP_INDEX = 0;
    private static int QUESTION_1_CLIP_INDEX = 1;

    private string INFO_INTELLIGENCE_SIMULATE = "K5_MVL_VCR";

    /// <summary>
    /// Clip names looked up through vfs; the intro and question names also serve as text ids for
    /// the banner message.
    /// </summary>
    private static string INTRO_CLIP = "companion_help_me_complete_chromatic_circle";
	private static string QUESTION_1_CLIP = "companion_find_missing_color";
    private static string CHROMATIC_CIRCLE_COMPLETED_CLIP = "companion_great_chromatic_circle_completed";
    private int level = 0;

    [Header("World UI")]
    public GameObject paintBoardBackground;
    public AnimateInitRotation paintBoardRotationScr;
    public UnityEngine.UI.Image chromaticCircle;
    public UnityEngine.UI.Image innerChromaticCircle;

    public ColorDropSpace[] colorsDropSpace;

    public Button nextButton;
    public FadingUI nextButtonFading;
    public FadingUI checkmark;

    [Header("Sounds")]
    private AudioSource audioSource;

    /// <summary>
    /// The eight wheel colors. Each index is also the colorsDropSpace slot that shows that color,
    /// and the RGB values are written in 0–255 and divided by 255 into Unity's 0–1 range.
    /// </summary>
    private List<DroppingColor> allOptions = new List<DroppingColor> {
        new DroppingColor(0, new Color(240, 199, 96)  / 255f, "YELLOW", "UAC_RCECH"),
        new DroppingColor(1, new Color(251, 174, 100) / 255f, "ORANGE", "UAC_RCECH"),
        new DroppingColor(2, new Color(250, 116, 120) / 255f, "RED", "UAC_RCECH"),
        new DroppingColor(3, new Color(221, 153, 251) / 255f, "VIOLETA", "UAC_RCECH"),
        new DroppingColor(4, new Color(82, 146, 241)  / 255f, "BLUE", "UAC_RCECH"),
        new DroppingColor(5, new Color(53, 202, 146)  / 255f, "DARK_GREEN", "UAC_RCECH"),
        new DroppingColor(6, new Color(111, 238, 89) / 255f, "GREEN", "UAC_RCECH"),
        new DroppingColor(7, new Color(181, 219, 104)  / 255f, "LIGHT_GREEN", "UAC_RCECH"),
    };
    /// <summary>
    /// Colors removed from the wheel in the current round; they are the right answers, and the
    /// buttons must include them.
    /// </summary>
    private List<DroppingColor> optionsToPlay = new List<DroppingColor>();
    /// <summary>
    /// Removed colors per round, indexed by level: level 0 removes one color and level 3 removes
    /// four.
    /// </summary>
    private int[] lostColorsByLevel = { 1, 2, 3, 4 };
    /// <summary>
    /// Removed colors still to be placed; the round ends when this reaches zero.
    /// </summary>
    private int currentLostColors;

    /// <summary>
    /// Rounds played per level before level advances; with four levels this gives the 12 progress
    /// steps set in Start.
    /// </summary>
    private int timesToRepeatLevels = 3;
    private int currentLevelRepeats = 0;

    /// <summary>
    /// Button count per level, matching CreateButtons: removed colors plus distractors give 1+2,
    /// 2+2, 3+3 and 4+2.
    /// </summary>
    private int[] buttonsByLevel = { 3, 4, 6, 6 };
    /// <summary>
    /// Groups of 3, 4 and 6 draggable swatches; CreateButtons activates one group per round and
    /// fills its DragUI children in order.
    /// </summary>
    public GameObject threeButtonsValues;
    public GameObject fourButtonsValues;
    public GameObject sixButtonsValues;

    private AudioClip magicWandClip;
    private AudioClip disappearClip;

    VFS vfs;

    protected override void Awake()
    {
        base.Awake();
        audioSource = GetComponent<AudioSource>();
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    // Use this for initialization
    protected override void Start()
    {
        Time.timeScale = debugTime;
        base.Start();

        vfs = new VFS();
        // With an asset-bundle manager present, clips come from the language folder and the bundle
        // root; otherwise they load from local AssetBundle folders, including the language's
        // instruction sounds.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            // Debug or local folder
            vfs.AddLocation("AssetBundle/K5_MVL_VCR/");
            vfs.AddLocation("AssetBundle/Sounds/Sound FX/");
            vfs.AddLocation("AssetBundle/Sounds/Background Sound/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }

        // progress bar initialization
        ActivityManager.instance.bar.SetInfo(4 * timesToRepeatLevels, false);

        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE, false);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE, false);

        // organize instruction's sounds
        PrepareInstructions();

        /* This is necessary when the Activity use the second or win panel
        * This is not need if the result panel shows in the view manager instance
        */
        ActivityManager.instance.PrepareCongratsCompanion();

        ActivityManager.instance.PlayTimer();

        // The intro coroutine starts the first round itself, so the next button is only needed
        // from the second round on.
        StartCoroutine(PlayIntro());

        // Each click starts a new round and hides the button again; AnimateCorrectAnswer shows it
        // once a round is complete.
        nextButton.onClick.AddListener(delegate
        {
            SetNewOption();
            nextButtonFading.FadeOutGroup();
        });

        magicWandClip = vfs.Get<AudioClip>("magic_wand");
        disappearClip = vfs.Get<AudioClip>("disappear");

        audioSource.clip = vfs.Get<AudioClip>("babys_adventure");
        audioSource.Play();
    }

    /// <summary>
    /// Works on an array copy so allOptions keeps its order. After DisorderOptions, the first
    /// lostColorsByLevel[level] entries become this round's removed colors (level 2 takes three),
    /// and currentLostColors is reset to that count.
    /// </summary>
    public void PrepareOptionsToPlay()
    {
        Debug.Log(">> PrepareOptionToDisplay()");

        // organize all options
        DroppingColor[] colors = allOptions.ToArray();
        ActivityManager.DisorderOptions(colors);
        optionsToPlay = colors.Take(lostColorsByLevel[level]).ToList();
        currentLostColors = optionsToPlay.Count;
    }

    /// <summary>
    /// Prepares and starts a round only while the progress bar is unfinished, then checks the bar
    /// again to show either the finish view or count the option.
    /// </summary>
    public void SetNewOption()
    {
        Debug.Log("Setting new option");
        // Evaluar si es el ultimo o el finish
        if (!ActivityManager.instance.bar.Finish())
        {
            PrepareOptionsToPlay();

            StartGame();
        }

        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
            indexOpt++;
        }
    }

    /// <summary>
    /// Adds the intro clip and then the question clip, matching the index constants.
    /// </summary>
    private void PrepareInstructions()
    {
        this.instructionsCompanion = new List<AudioClip>();

        AudioClip introClip = vfs.Get<AudioClip>(INTRO_CLIP);
        instructionsCompanion.Add(introClip);
        AudioClip distributeClip = vfs.Get<AudioClip>(QUESTION_1_CLIP);
        instructionsCompanion.Add(distributeClip);
    }

     private IEnumerator PlayIntro()
    {
        // Waits one frame, then shows the intro banner and gives its clip one extra second before
        // the first round starts.
        yield return null;
        ShowCompanionBanner(instructionsCompanion[INTRO_CLIP_INDEX], DataManager.instance.GetTextActivities(INTRO_CLIP), 0);
        yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length +1);
        SetNewOption();
    }

    /// <summary>
    /// Puts the companion banner on top with the text for messageId and plays the clip through
    /// AudioManager. Duration goes to ShowMessage; the intro uses the default of 0.
    /// </summary>
    public void ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0)
    {
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
        ViewManager.instance.bannerCompanion.ShowMessage(duration, false);
        AudioManager.instance.PlayClip(clip);
    }

    private IEnumerator PlayNewOptionSound()
    {
        // The banner stays for the clip length plus three seconds, but the coroutine waits only
        // the clip length.
        ShowCompanionBanner(instructionsCompanion[QUESTION_1_CLIP_INDEX], DataManager.instance.GetTextActivities(QUESTION_1_CLIP), instructionsCompanion[QUESTION_1_CLIP_INDEX].length + 3);
        yield return new WaitForSeconds(instructionsCompanion[QUESTION_1_CLIP_INDEX].length);
    }

    /// <summary>
    /// Advances to the next congratulation and plays the companion's clip; AnimateCorrectAnswer
    /// then waits for that clip's length.
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        AudioManager.instance.PlayClip(ActivityManager.instance.audioCompanion.clip);
    }

    private void ShowNextButton()
    {
        nextButtonFading.FadeInGroup();
    }

    /// <summary>
    /// Called when a swatch is dropped on its own slot, with colorIndex being that swatch's
    /// DroppingColor index. The bar advances only while currentLostColors is still 1, that is on
    /// the round's last color, so each round adds one of the 12 steps. The attempt is logged with
    /// the id from GetAC, and the slot fades back in.
    /// </summary>
    private void CorrectAnswer(int colorIndex)
    {
        AudioManager.instance.PlaySuccessSound();
        if (currentLostColors == 1) ActivityManager.instance.bar.Increase();

        currentLostColors--;

        Debug.Log(" = CORRECT: "+DragUI.optionDragUsed);

        // Guarda intento
        ActivityManager.instance.SetOptionInCard(true, GetAC(DragUI.optionDragUsed), DragUI.optionDragUsed, false);
        ActivityManager.instance.AddAttempt(GetAC(DragUI.optionDragUsed), DragUI.optionDragUsed, true);

        StartCoroutine(AnimateColorAppearing(colorsDropSpace[colorIndex]));
        StartCoroutine(AnimateCorrectAnswer());
    }

    /// <summary>
    /// Linear search by color id; returns null when no color matches.
    /// </summary>
    private string GetAC(string id)
    {
        foreach(DroppingColor option in allOptions)
        {
            if (id == option.colorId)
            {
                return option.acchievementId;
            }
        }
        return null;
    }

    /// <summary>
    /// Acts only once every removed color is placed. The button sets fade out and the wheel fades
    /// in; meanwhile it waits one second and then the congratulation clip. Every third finished
    /// round raises level and clears the repeat count before the next button appears, so the next
    /// round already uses the new level.
    /// </summary>
    private IEnumerator AnimateCorrectAnswer()
    {
        if (currentLostColors <= 0)
        {
            checkmark.FadeIn();
            StartCoroutine(DisableButtons());
            StartCoroutine(FadeInChromaticCircle());
            yield return new WaitForSeconds(1);
            PlayCongratsSound();
            yield return new WaitForSeconds(ActivityManager.instance.audioCompanion.clip.length);

            if (++currentLevelRepeats == timesToRepeatLevels)
            {
                level++;
                currentLevelRepeats = 0;
            }

            ShowNextButton();
            checkmark.FadeOut();
        }
    }

    /// <summary>
    /// Logs a failed attempt for the dragged option and plays the wrong sound; currentLostColors
    /// and the bar are unchanged.
    /// </summary>
    private void WrongAnswer(int colorIndex)
    {
        Debug.Log(" = WRONG: "+ DragUI.optionDragUsed + GetAC(DragUI.optionDragUsed));
        ActivityManager.instance.SetOptionInCard(false, GetAC(DragUI.optionDragUsed), DragUI.optionDragUsed, false);
        ActivityManager.instance.AddAttempt(GetAC(DragUI.optionDragUsed), DragUI.optionDragUsed, false);
        StartCoroutine(AnimateWrongAnswer());
    }

    private IEnumerator AnimateWrongAnswer()
    {
        AudioManager.instance.PlayWrongSound();
        yield return null;
    }

    private void StartGame()
    {
        StartCoroutine(DisappearColors());
    }

    /// <summary>
    /// Shows the question banner, restarts the board rotation and plays the wand sound. It then
    /// waits 10 seconds minus the number of removed colors and removes one color per second. The
    /// wheel fade-out and the buttons therefore always come about 10 seconds in: 9 + 1 seconds with
    /// one color, 6 + 4 with four.
    /// </summary>
    private IEnumerator DisappearColors()
    {
        StartCoroutine(PlayNewOptionSound());

        paintBoardRotationScr.enabled = true;
        paintBoardRotationScr.RestartRotationAnimation();

        AudioManager.instance.PlayClip(magicWandClip);

        yield return new WaitForSeconds(10 - optionsToPlay.Count);

        for (int i = 0; i < optionsToPlay.Count; i++ )
        {
            StartCoroutine(AnimateColorDisappearing(colorsDropSpace[optionsToPlay[i].index]));
            yield return new WaitForSeconds(1);
        }

        StartCoroutine(FadeOutChromaticCircle());

        CreateButtons();
        yield return null;
    }

    /// <summary>
    /// Grows the slot to 1.5 times its size while fading its alpha to zero over one second. The
    /// scale stays at 1.5 until AnimateColorAppearing resets it. Vector3.Lerp and Color.Lerp clamp
    /// t, so an interpolator that passes 1 on the last frame does not overshoot.
    /// </summary>
    private IEnumerator AnimateColorDisappearing(ColorDropSpace colorDropSpace)
    {
        float interpolator = 0;
        float duration = 1;

        Vector3 newScale = new Vector3(1.5f, 1.5f, 1.5f);
        Color currentColor = colorDropSpace.image.color;
        Color newColor = currentColor;
        newColor.a = 0;

        AudioManager.instance.PlayClip(disappearClip);

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float lerp = LerpUtils.EaseIn(interpolator);
            colorDropSpace.rectTransform.localScale = Vector3.Lerp(Vector3.one, newScale, lerp);
            colorDropSpace.image.color = Color.Lerp(currentColor, newColor, lerp);
            yield return null;
        }
    }

    /// <summary>
    /// Scale lerps from one to one, so the slot snaps back to normal size on the first frame while
    /// its alpha rises to 1 over one second.
    /// </summary>
    private IEnumerator AnimateColorAppearing(ColorDropSpace colorDropSpace)
    {
        float interpolator = 0;
        float duration = 1;

        Vector3 newScale = new Vector3(1, 1, 1);
        Color currentColor = colorDropSpace.image.color;
        Color newColor = currentColor;
        newColor.a = 1;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float lerp = LerpUtils.EaseIn(interpolator);
            colorDropSpace.rectTransform.localScale = Vector3.Lerp(Vector3.one, newScale, lerp);
            colorDropSpace.image.color = Color.Lerp(currentColor, newColor, lerp);
            yield return null;
        }
    }

    /// <summary>
    /// Shrinks the dropped swatch to zero and fades its CanvasGroup over a quarter second, then
    /// turns off raycastTarget so it can't be grabbed again. CreateButtons restores alpha, scale
    /// and raycastTarget for the next round.
    /// </summary>
    private IEnumerator DisappearColorButton(DragUI dragUI)
    {
        float interpolator = 0;
        float duration = 0.25f;

        CanvasGroup buttonCanvasGroup = dragUI.GetComponent<CanvasGroup>();
        Transform buttonTransform = dragUI.transform;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float lerp = LerpUtils.Exponential(interpolator);
            buttonCanvasGroup.alpha = Mathf.Lerp(1, 0, lerp);
            buttonTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, lerp);
            yield return null;
        }

        dragUI.GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// Fades both wheel images from transparent white to opaque white over one second, the reverse
    /// of FadeOutChromaticCircle.
    /// </summary>
    private IEnumerator FadeInChromaticCircle()
    {
        float interpolator = 0;
        float duration = 1;
        Color initColor = Color.white;
        initColor.a = 0;
        Color toColor = Color.white;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float lerp = LerpUtils.EaseIn(interpolator);
            chromaticCircle.color = Color.Lerp(initColor, toColor, lerp);
            innerChromaticCircle.color = Color.Lerp(initColor, toColor, lerp);
            yield return null;
        }
    }

    private IEnumerator FadeOutChromaticCircle()
    {
        float interpolator = 0;
        float duration = 1;
        Color initColor = Color.white;
        Color toColor = Color.white;
        toColor.a = 0;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float lerp = LerpUtils.EaseIn(interpolator);
            chromaticCircle.color = Color.Lerp(initColor, toColor, lerp);
            innerChromaticCircle.color = Color.Lerp(initColor, toColor, lerp);
            yield return null;
        }
    }

    /// <summary>
    /// Despite its name, missingOptions holds the distractors: the colors left on the wheel. They
    /// are matched by reference, since DroppingColor does not override Equals. The level picks the
    /// button set and the distractor count so that the total equals the set's size. The loop reads
    /// complementaryOptions[i] for every DragUI child, so a set must not have more children than
    /// the list has entries.
    /// </summary>
    private void CreateButtons()
    {
        List<DroppingColor> missingOptions = new List<DroppingColor>();
        missingOptions = allOptions.ToArray().ToList();
        missingOptions.RemoveAll(option => optionsToPlay.Contains(option));
        ActivityManager.DisorderOptions(missingOptions);

        List<DroppingColor> complementaryOptions = new List<DroppingColor>();
        // agregar los colores que me van a hacer falta para iniciar el juego
        complementaryOptions.AddRange(optionsToPlay);

        // The default set, used for levels 2 and 3 and for any level outside 0–3.
        GameObject buttons = sixButtonsValues;

        switch(level)
        {
            case 0:
                buttons = threeButtonsValues;
                missingOptions = missingOptions.Take(2).ToList();
                break;
            case 1:
                buttons = fourButtonsValues;
                missingOptions = missingOptions.Take(2).ToList();
                break;
            case 2:
                missingOptions = missingOptions.Take(3).ToList();
                break;
            case 3:
                missingOptions = missingOptions.Take(2).ToList();
                break;
        }

        complementaryOptions.AddRange(missingOptions);
        ActivityManager.DisorderOptions(complementaryOptions);

        buttons.SetActive(true);
        buttons.GetComponent<FadingUI>().FadeInGroup();
        DragUI[] buttonsDragUI = buttons.GetComponentsInChildren<DragUI>();
        
        for (int i = 0; i < buttonsDragUI.Length; i++)
        {
            buttonsDragUI[i].index = complementaryOptions[i].index;
            buttonsDragUI[i].gameObjectName = complementaryOptions[i].colorId;

            Image image = buttonsDragUI[i].GetComponent<Image>();
            image.raycastTarget = true;
            image.color = complementaryOptions[i].color;
            
            // Handlers are assigned, not added, so each round replaces the previous round's
            // callbacks on the reused buttons.
            buttonsDragUI[i].actionDroppedOnTarget = delegate (DragUI dragUI) { this.CorrectAnswer(dragUI.index); StartCoroutine(DisappearColorButton(dragUI));};
            buttonsDragUI[i].actionDroppedOnWrongTarget = delegate (DragUI dragUI) { this.WrongAnswer(dragUI.index); };
            // Loads the color-name sound from Resources by language and lowercased color id.
            buttonsDragUI[i].audioClip = Resources.Load<AudioClip>("Companion/Sounds/Names Colours/"+DataManager.lang+"/"+complementaryOptions[i].colorId.ToLower());
        
            // Resets position, alpha and scale because the same swatches were shrunk and hidden in
            // an earlier round.
            buttonsDragUI[i].ResetPosition();
            buttonsDragUI[i].GetComponent<CanvasGroup>().alpha = 1;
            buttonsDragUI[i].transform.localScale = Vector3.one;

            // Distractors get a shared name in place of their color id, so only the removed colors
            // carry their own id.
            if (optionsToPlay.Contains(complementaryOptions[i]) == false)
            {
                buttonsDragUI[i].gameObjectName = "COMPLEMENTING_COLOR";
            }
        }
    }
    /// <summary>
    /// Fades out whichever button sets are active, then deactivates all three after one second so
    /// the next CreateButtons starts from hidden sets.
    /// </summary>
    private IEnumerator DisableButtons()
    {
        if (threeButtonsValues.activeSelf)
        {
            threeButtonsValues.GetComponent<FadingUI>().FadeOutGroup();
        }
        if (fourButtonsValues.activeSelf)
        {
            fourButtonsValues.GetComponent<FadingUI>().FadeOutGroup();
        }
        if (sixButtonsValues.activeSelf )
        {
            sixButtonsValues.GetComponent<FadingUI>().FadeOutGroup();
        }
        yield return new WaitForSeconds(1);
        threeButtonsValues.SetActive(false);
        fourButtonsValues.SetActive(false);
        sixButtonsValues.SetActive(false);
    }
}

/// <summary>
/// One wheel color. Index selects its slot in colorsDropSpace, colorId names it for buttons, sounds
/// and logs, and acchievementId is what GetAC returns for attempt logging.
/// </summary>
public class DroppingColor
{
    public int index;
    public Color color;
    public string colorId;
    public string acchievementId;
    public DroppingColor(int index, Color color, string colorId, string acchievementId)
    {
        this.index = index;
        this.color = color;
        this.colorId = colorId;
        this.acchievementId = acchievementId;
    }
}
