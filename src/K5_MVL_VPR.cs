/*
 * Runs a visual-recognition quiz: a picture is shown, a spoken question follows, and the child
 * picks the matching shape or pattern icon from three, four or six buttons. Start configures asset
 * lookup, picks the first picture and plays the intro. After that, each round runs
 * PlayNewOptionSound and CreateButtons, then a click handler and its animation coroutine; a
 * correct answer ends in SetNewOption, which picks the next picture. The fields level and
 * currentLevelRepeats hold the shared progress: three correct answers raise the level, while wrong
 * answers only record an attempt and leave the round open.
 */
using UnityEngine.UI.ProceduralImage;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class K5_MVL_VPR : LearningActivity
{
    /// <summary>
    /// These are positions in instructionsCompanion and match the order in which
    /// PrepareInstructions adds the clips, so reordering either one breaks the other.
    /// </summary>
    private static int INTRO_CLIP_INDEX = 0;
    private static int QUESTION_1_CLIP_INDEX = 1;
    private static int QUESTION_2_CLIP_INDEX = 2;

    private static string INTRO_CLIP = "companion_help_me_recognize_visual_patterns";
    private static string QUESTION_1_CLIP = "companion_which_shape_similar_to_image";
    private static string QUESTION_2_CLIP = "companion_which_pattern_similar_to_image";

    public enum cards
    {
        UAC_RCVPR = 0,
    }

    public bool debug = false;
    [ConditionalHide("debug", true)] public float debugTime = 1;

    private string INFO_INTELLIGENCE_SIMULATE = "K5_MVL_VPR";

    private int level;

    [Header("World UI")]
    public FadingUI checkmark;
    public FadingUI errormark;
    public Button nextButton;
    public FadingUI nextButtonFading;
    public Image pictureHolderImage;
    public Transform pictureHolder;

    [Header("Sounds")]
    private AudioSource audioSource;

    private AudioClip currentOptionClip;

    /// <summary>
    /// Holds four levels of four pictures each, indexed by level. All sixteen types are distinct,
    /// so comparing pictures by reference also separates answers. A pictureName may list
    /// comma-separated alternatives, as the spiral does. Every entry carries the same card id.
    /// typeBase chooses the question clip, so ARC, marked SHAPE among level 1's patterns, gets the
    /// shape question.
    /// </summary>
    private List<VisualRecognitionPicture>[] optionsByLevel = {
        new List<VisualRecognitionPicture>() { new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.SQUARE, "picture_shape_square", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.CIRCLE, "picture_earth_circle", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.TRIANGLE, "picture_triangle", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.STAR, "picture_shape_star", cards.UAC_RCVPR.ToString()) },
        new List<VisualRecognitionPicture>() { new VisualRecognitionPicture(VisualRecognitionTypeBase.PATTERN, VisualRecognitionType.ZIGZAG, "picture_lines_zigzag", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.PATTERN, VisualRecognitionType.WAVES, "picture_water_waves", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.PATTERN, VisualRecognitionType.SPIRAL, "picture_spiral,picture_spiral-1", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.ARC, "picture_shape_arc", cards.UAC_RCVPR.ToString()) },
        new List<VisualRecognitionPicture>() { new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.CONCENTRIC_CIRCLES, "picture_pencil_circle_concentric", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.INTERSECTED_CIRCLES, "picture_circles_intersection", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.DOTTED_LINES, "picture_line_dotted", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.PERSPECTIVE_LINES, "picture_lines_perspective", cards.UAC_RCVPR.ToString()) },
        new List<VisualRecognitionPicture>() { new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.PERSON, "picture_people_face_people", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.GROUP, "picture_circles_grid", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.PARALLEL_LINES, "picture_line_paralell", cards.UAC_RCVPR.ToString()), new VisualRecognitionPicture(VisualRecognitionTypeBase.SHAPE, VisualRecognitionType.PERPENDICULAR_LINES, "picture_perpendicular", cards.UAC_RCVPR.ToString()) }
    };

    private VisualRecognitionPicture currentOption;

    /// <summary>
    /// With four pictures per level and three rounds per level, an unplayed picture always remains
    /// when PrepareOptionsToPlay picks. That keeps its retry loop finite; values above 4 would
    /// leave the loop with nothing to find.
    /// </summary>
    private int timesToRepeatLevels = 3;
    private int currentLevelRepeats = 0;

    /// <summary>
    /// Only the array's length is read here: 4 levels × 3 repeats = 12 bar steps. The counts match
    /// the 1 + 2, 1 + 3 and 1 + 3 + 2 options that CreateButtons builds.
    /// </summary>
    private int[] buttonsByLevel = {3, 4, 6, 6};

    public GameObject threeButtonsValues;
    public GameObject fourButtonsValues;
    public GameObject sixButtonsValues;

    private VFS vfs;

    /// <summary>
    /// Lets SetNewPicture assign the very first picture directly instead of crossfading from the
    /// holder's existing image.
    /// </summary>
    private bool firstPicture = true;

    protected override void Awake()
    {
        base.Awake();
        // Here this AudioSource plays only the background track started in Start; spoken clips go
        // through AudioManager.
        audioSource = GetComponent<AudioSource>();
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    protected override void Start()
    {
        base.Start();
        vfs = new VFS();

        // With an asset-bundle manager, lookups try the language folder first and then the root.
        // Without one, they search the Resources folders, ending with the language-specific sound
        // folders.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/K5_MVL_VPR/");
            vfs.AddLocation("AssetBundle/Sounds/Background Sound/");
            vfs.AddLocation("AssetBundle/UI/K5_MVL_VPR/");
            vfs.AddLocation("");
            vfs.AddLocation("");
            vfs.AddLocation("");
            vfs.AddLocation("");
            vfs.AddLocation("");
            vfs.AddLocation("AssetBundle/Shapes/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }

        // Picks the level-0 picture before the intro plays, so the picture is on screen during the
        // intro. Because firstPicture is still true, this is a direct sprite assignment.
        PrepareOptionsToPlay();
        // The bar gets 4 × 3 = 12 steps, one for each correct answer.
        ActivityManager.instance.bar.SetInfo(buttonsByLevel.Length * timesToRepeatLevels, false);

        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE);

        // Must run before PlayIntro reads instructionsCompanion.
        PrepareInstructions();
        ActivityManager.instance.PrepareCongratsCompanion();

        ActivityManager.instance.PlayTimer();

        StartCoroutine(PlayIntro());

        // The button fades in only through ShowNextButton once the bar reports Finish.
        nextButton.onClick.AddListener(() =>
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
            nextButtonFading.FadeOutGroup();
        });

        audioSource.clip = vfs.Get<AudioClip>("babys_adventure");
        audioSource.Play();
    }

    /// <summary>
    /// Retries random picks until it finds a picture that has not been played. Nothing here clears
    /// played, so each picture is the answer at most once per activity instance. Do not call this
    /// after the twelfth correct answer, because level is then 4, past the last index of
    /// optionsByLevel.
    /// </summary>
    public void PrepareOptionsToPlay()
    {
        Debug.Log(">> PrepareOptionToDisplay()");

        do
        {
            currentOption = optionsByLevel[level][Random.Range(0, optionsByLevel[level].Count)];
        } while (currentOption.played == true);

        string[] names = currentOption.pictureName.Split(',');
        currentOption.played = true;
        // All alternatives in a pictureName share one type, so which one is shown does not change
        // the answer.
        StartCoroutine(SetNewPicture(names[UnityEngine.Random.Range(0, names.Length)]));
    }

    /// <summary>
    /// Called at the end of AnimateCorrectAnswer after level may have been raised, so the next
    /// picture already comes from the new level. Example: the third correct answer on level 0 sets
    /// level to 1, and this then picks from the pattern list.
    /// </summary>
    public void SetNewOption()
    {
        Debug.Log("Setting new option");

        if (!ActivityManager.instance.bar.Finish())
        {
            PrepareOptionsToPlay();
            StartCoroutine(StartGame());
        }

        // When the bar is finished, no new round starts and the next button fades in instead.
        if (ActivityManager.instance.bar.Finish())
        {
            ShowNextButton();
        }
        else
        {
            Debug.Log("CONTINUE");
            indexOpt++;
        }
    }

    private void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();

        var audioIntro = vfs.Get<AudioClip>(INTRO_CLIP);
        instructionsCompanion.Add(audioIntro);

        audioIntro = vfs.Get<AudioClip>(QUESTION_1_CLIP);
        instructionsCompanion.Add(audioIntro);

        audioIntro = vfs.Get<AudioClip>(QUESTION_2_CLIP);
        instructionsCompanion.Add(audioIntro);
    }

    private IEnumerator PlayIntro()
    {
        yield return null;
        ShowCompanionBanner(instructionsCompanion[INTRO_CLIP_INDEX], DataManager.instance.GetTextActivities(INTRO_CLIP));
        // Leaves one extra second after the intro clip before the first question.
        yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 1f);

        StartCoroutine(StartGame());
    }

    public void ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0f)
    {
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
        ViewManager.instance.bannerCompanion.ShowMessage(duration);
        AudioManager.instance.PlayClip(clip);
    }

    private IEnumerator PlayNewOptionSound()
    {
        int instructionIndex = QUESTION_1_CLIP_INDEX;
        string questionClip = QUESTION_1_CLIP;

        // PATTERN pictures get the second question's clip and text; all others, including level
        // 1's ARC, keep the shape question.
        if (currentOption.typeBase.Equals(VisualRecognitionTypeBase.PATTERN))
        {
            instructionIndex = QUESTION_2_CLIP_INDEX;
            questionClip = QUESTION_2_CLIP;
        }

        // The banner stays up for the clip length plus 3 seconds, while the buttons appear as soon
        // as the clip ends. The question text therefore stays visible while the options first
        // show.
        ShowCompanionBanner(instructionsCompanion[instructionIndex], DataManager.instance.GetTextActivities(questionClip), instructionsCompanion[instructionIndex].length + 3f);

        yield return new WaitForSeconds(instructionsCompanion[instructionIndex].length);

        CreateButtons();
    }

    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        AudioManager.instance.PlayClip(ActivityManager.instance.audioCompanion.clip);
    }

    private void ShowNextButton()
    {
        nextButtonFading.FadeInGroup();
    }

    private void CorrectAnswer(ClickUI clickedButton)
    {
        // Blocks further clicks on the correct button so a second tap cannot increase the bar
        // twice. CreateButtons turns raycasts back on in the next round.
        clickedButton.GetComponent<ProceduralImage>().raycastTarget = false;
        ActivityManager.instance.bar.Increase();
        StartCoroutine(AnimateCorrectAnswer(clickedButton));

        Debug.Log(" - CorrectAnswer " + currentOption.acchievementId + " " + currentOption.type.ToString());
        // The answer is recorded by type name, for example "SQUARE", under the card id shared by
        // all pictures.
        ActivityManager.instance.SetOptionInCard(true, currentOption.acchievementId, currentOption.type.ToString(), false);
        ActivityManager.instance.AddAttempt(currentOption.acchievementId, currentOption.type.ToString(), true);
    }

    IEnumerator AnimateCorrectAnswer(ClickUI clickedButton)
    {
        // The sequence is the success sound, then the option's own name clip, then a
        // congratulation, then the next round. Each wait uses the length of the clip before it.
        float noiseDuration = AudioManager.instance.PlaySuccessSound();

        checkmark.milliseconds = 250;

        checkmark.FadeInGroup();

        yield return new WaitForSeconds(noiseDuration);

        AudioManager.instance.PlayClip(clickedButton.audioClip);

        // Example: on the third correct answer of level 0 the counter reaches 3, level becomes 1
        // and the counter resets to 0.
        currentLevelRepeats++;
        if (currentLevelRepeats == timesToRepeatLevels)
        {
            Debug.Log("LEVEL UP");
            level++;
            currentLevelRepeats = 0;
        }

        // Runs alongside this coroutine. The buttons fade and are deactivated after one second,
        // and the checkmark, parented to the correct button, disappears with them.
        StartCoroutine(DisableButtons());

        // Affects only checkmark fades after this point; the next correct answer sets 250 again
        // before fading in.
        checkmark.milliseconds = 100;

        yield return new WaitForSeconds(clickedButton.audioClip.length);

        PlayCongratsSound();

        yield return new WaitForSeconds(1f);

        SetNewOption();
    }

    private void WrongAnswer(ClickUI clickedButton)
    {
        // The single errormark moves under whichever wrong button was clicked. Anchors 0..1 with
        // zero offsets stretch it to fill that button's rect.
        errormark.transform.SetParent(clickedButton.gameObject.transform);
        errormark.transform.localScale = Vector3.one;

        RectTransform errormarkRectTransform = errormark.GetComponent<RectTransform>();
        errormarkRectTransform.anchorMin = Vector2.zero;
        errormarkRectTransform.anchorMax = Vector2.one;

        errormarkRectTransform.offsetMin = errormarkRectTransform.offsetMax = Vector2.zero;

        StartCoroutine(AnimateWrongAnswer(clickedButton));

        Debug.Log(" - WrongAnswer " + currentOption.acchievementId + " " + currentOption.type.ToString());
        ActivityManager.instance.SetOptionInCard(false, currentOption.acchievementId, currentOption.type.ToString(), false);
        ActivityManager.instance.AddAttempt(currentOption.acchievementId, currentOption.type.ToString(), false);
    }

    IEnumerator AnimateWrongAnswer(ClickUI clickedButton)
    {
        // Serves as both the fade-in time for errormark and the hold before it fades out.
        float duration = .05f;

        float noiseDuration = AudioManager.instance.PlayWrongSound();

        errormark.milliseconds = duration;
        errormark.FadeInGroup();

        // Counts down by frame time, so the hold lasts at least one frame even when a frame takes
        // longer than 0.05 s.
        while (duration > 0f)
        {
            duration -= Time.deltaTime;
            yield return null;
        }

        errormark.milliseconds = 500;
        errormark.FadeOutGroup();

        yield return new WaitForSeconds(noiseDuration);

        // After the error sound, the name of the clicked option is spoken. The round stays open
        // for another try.
        AudioManager.instance.PlayClip(clickedButton.audioClip);
    }

    private IEnumerator StartGame()
    {
        // Starts the question coroutine and finishes after one frame; the round continues in
        // PlayNewOptionSound.
        StartCoroutine(PlayNewOptionSound());
        yield return null;
    }

    #region BUTTONS

    private void CreateButtons()
    {
        List<VisualRecognitionPicture> wrongs = new List<VisualRecognitionPicture>();
        // Copying through ToArray().ToList() keeps Remove from altering optionsByLevel. Remove
        // matches by reference and leaves the level's other three pictures.
        wrongs = optionsByLevel[level].ToArray().ToList();
        wrongs.Remove(currentOption);
        ActivityManager.DisorderOptions(wrongs);

        List<VisualRecognitionPicture> allOptions = new List<VisualRecognitionPicture>();
        allOptions.Add(currentOption);

        // Six buttons is the default and stays in use for levels 2 and 3.
        GameObject button = sixButtonsValues;

        switch (level)
        {
            case 0:
                button = threeButtonsValues;
                wrongs = wrongs.Take(2).ToList();
                break;
            case 1:
                button = fourButtonsValues;
                wrongs = wrongs.Take(3).ToList();
                break;
            case 2:
                wrongs = wrongs.Take(3).ToList();
                // Levels 2 and 3 use all three same-level wrong answers plus two more from any
                // level. Example: on level 2 all four level-2 pictures are excluded, which leaves
                // twelve candidates for the two picks.
                wrongs.AddRange(GetRandomPictures(2, wrongs, currentOption));
                break;
            case 3:
                wrongs = wrongs.Take(3).ToList();
                wrongs.AddRange(GetRandomPictures(2, wrongs, currentOption));
                break;
        }

        allOptions.AddRange(wrongs);
        // Shuffled after the answer was added first, so the correct button's position varies
        // between rounds.
        ActivityManager.DisorderOptions(allOptions);

        button.SetActive(true);
        // Hidden before it is reparented below, so the checkmark stays invisible until a correct
        // click fades it in.
        checkmark.AlphaZero();
        button.GetComponent<FadingUI>().FadeInGroup();

        // Options pair with child ClickUI components by index. The active group must not hold more
        // ClickUI children than allOptions has entries (3, 4 or 6), or allOptions[i] throws.
        ClickUI[] buttonOptions = button.GetComponentsInChildren<ClickUI>();

        for (int i = 0; i < buttonOptions.Length; i++)
        {
            buttonOptions[i].image.sprite = vfs.Get<Sprite>(GetButtonIconName(allOptions[i].type));

            if (allOptions[i].Equals(currentOption))
            {
                // Handlers are reassigned every round because the same button groups are reused
                // across rounds and levels.
                buttonOptions[i].actionOnClick = ((ClickUI clickUI) => { CorrectAnswer(clickUI); });
                checkmark.transform.SetParent(buttonOptions[i].transform);

                RectTransform checkmarkRectTransform = checkmark.GetComponent<RectTransform>();

                checkmarkRectTransform.anchorMin = Vector2.zero;
                checkmarkRectTransform.anchorMax = Vector2.one;

                checkmarkRectTransform.offsetMin = checkmarkRectTransform.offsetMax = Vector2.zero;

                checkmarkRectTransform.localScale = Vector3.one;
            }
            else
            {
                buttonOptions[i].actionOnClick = ((ClickUI clickUI) => { WrongAnswer(clickUI); });
            }

            // Audio is looked up by the lower-cased type name; for example, CONCENTRIC_CIRCLES
            // gives "concentric_circles".
            buttonOptions[i].audioClip = vfs.Get<AudioClip>(allOptions[i].type.ToString().ToLower());

            if (allOptions[i].Equals(currentOption))
                currentOptionClip = buttonOptions[i].audioClip;

            // Re-enables the clicks that CorrectAnswer turned off on the previous round's correct
            // button.
            buttonOptions[i].GetComponent<ProceduralImage>().raycastTarget = true;
        }
    }

    private IEnumerator DisableButtons()
    {
        // Only active groups fade out. After one second all three groups are deactivated, and
        // CreateButtons reactivates one of them in the next round.
        if (threeButtonsValues.activeSelf)
            threeButtonsValues.GetComponent<FadingUI>().FadeOutGroup();
        if (fourButtonsValues.activeSelf)
            fourButtonsValues.GetComponent<FadingUI>().FadeOutGroup();
        if (sixButtonsValues.activeSelf)
            sixButtonsValues.GetComponent<FadingUI>().FadeOutGroup();

        yield return new WaitForSeconds(1f);
        threeButtonsValues.SetActive(false);
        fourButtonsValues.SetActive(false);
        sixButtonsValues.SetActive(false);
    }

    private VisualRecognitionPicture[] GetRandomPictures(int quantity, List<VisualRecognitionPicture> toExcludeList, VisualRecognitionPicture toExcludeItem)
    {
        List<VisualRecognitionPicture> options = new List<VisualRecognitionPicture>();

        // Picks a random level, then a random picture, and retries while the pick is excluded.
        // Pictures can come from any level, and played is not checked.
        for (int i = 0; i < quantity; i++)
        {
            VisualRecognitionPicture option;
            do
            {
                var list = optionsByLevel[Random.Range(0, optionsByLevel.Length)];
                option = list[Random.Range(0, list.Count)];
            } while (toExcludeList.Contains(option) || options.Contains(option) || option.Equals(toExcludeItem));
            options.Add(option);
        }

        return options.ToArray();
    }

    /// <summary>
    /// Every type used in optionsByLevel has a case here; any other type gets no icon name.
    /// </summary>
    private string GetButtonIconName(VisualRecognitionType visualRecognitionType)
    {
        string buttonIconName = "";

        switch (visualRecognitionType)
        {
            case VisualRecognitionType.ARC:
                buttonIconName = "icon_shape_pattern_arc";
                break;
            case VisualRecognitionType.PERSON:
                buttonIconName = "icon_shape_pattern_people";
                break;
            case VisualRecognitionType.CIRCLE:
                buttonIconName = "icon_shape_pattern_circle";
                break;
            case VisualRecognitionType.CONCENTRIC_CIRCLES:
                buttonIconName = "icon_shape_pattern_circle_concentric";
                break;
            case VisualRecognitionType.DOTTED_LINES:
                buttonIconName = "icon_shape_pattern_line_dotted";
                break;
            case VisualRecognitionType.GROUP:
                buttonIconName = "icon_shape_pattern_group";
                break;
            case VisualRecognitionType.INTERSECTED_CIRCLES:
                buttonIconName = "icon_shape_pattern_circle_intersection";
                break;
            case VisualRecognitionType.PARALLEL_LINES:
                buttonIconName = "icon_shape_pattern_line_paralell";
                break;
            case VisualRecognitionType.PERPENDICULAR_LINES:
                buttonIconName = "icon_shape_pattern_line_perpendicular";
                break;
            case VisualRecognitionType.PERSPECTIVE_LINES:
                buttonIconName = "icon_shape_pattern_line_perspective_3";
                break;
            case VisualRecognitionType.SPIRAL:
                buttonIconName = "icon_shape_pattern_spiral";
                break;
            case VisualRecognitionType.SQUARE:
                buttonIconName = "icon_shape_pattern_rectangle";
                break;
            case VisualRecognitionType.STAR:
                buttonIconName = "icon_shape_pattern_star";
                break;
            case VisualRecognitionType.TRIANGLE:
                buttonIconName = "icon_shape_pattern_triangle";
                break;
            case VisualRecognitionType.WAVES:
                buttonIconName = "icon_shape_pattern_line_wave";
                break;
            case VisualRecognitionType.ZIGZAG:
                buttonIconName = "icon_shape_pattern_line_zigzag";
                break;
        }

        return buttonIconName;
    }

    #endregion BUTTONS

    private IEnumerator SetNewPicture(string pictureName)
    {
        // The first call only sets the sprite. Later calls crossfade a clone of the holder over
        // the old image.
        if(firstPicture)
        {
            firstPicture = false;
            pictureHolderImage.sprite = vfs.Get<Sprite>(pictureName);
        }
        else
        {
            // Cloning the current holder under the same parent and at the same world position
            // carries its layout and components over.
            GameObject newPictureObject = Instantiate(pictureHolderImage.gameObject, pictureHolderImage.transform.position, Quaternion.identity, pictureHolderImage.transform.parent);
            Image newImage = newPictureObject.GetComponent<Image>();
            newImage.sprite = vfs.Get<Sprite>(pictureName);

            Color alphaZero = new Color(1f, 1f, 1f, 0f);

            newImage.color = alphaZero;

            newPictureObject.name = "Image";

            float interpolator = 0;
            float duration = 1f;
            while (interpolator < 1)
            {
                // Normalised progress: with a duration of 1 s at 60 fps, each frame adds about
                // 0.0167, so the fade takes about 60 frames. Color.Lerp clamps t, so overshooting
                // 1 on the last frame is harmless.
                interpolator += Time.deltaTime / duration;
                newImage.color = Color.Lerp(alphaZero, Color.white, interpolator);
                pictureHolderImage.color = Color.Lerp(Color.white, alphaZero, interpolator);
                yield return null;
            }

            // The clone becomes the holder and the old object is destroyed, so the next call
            // crossfades from this picture.
            GameObject oldPictureObject = pictureHolderImage.gameObject;
            pictureHolderImage = newImage;
            Destroy(oldPictureObject);
        }
    }
}

/// <summary>
/// Data for one quiz picture: typeBase selects the question, and type selects the icon, the audio
/// and the recorded answer name.
/// </summary>
public class VisualRecognitionPicture
{
    public VisualRecognitionTypeBase typeBase;
    public VisualRecognitionType type;

    /// <summary>
    /// May hold several comma-separated sprite names; PrepareOptionsToPlay splits the string and
    /// shows one of them.
    /// </summary>
    public string pictureName;

    public string acchievementId;
    /// <summary>
    /// Set by PrepareOptionsToPlay when the picture becomes the answer; GetRandomPictures does not
    /// check it.
    /// </summary>
    public bool played;

    public VisualRecognitionPicture(VisualRecognitionTypeBase typeBase, VisualRecognitionType type, string pictureName, string acchievementId)
    {
        this.typeBase = typeBase;
        this.type = type;

        this.pictureName = pictureName;

        this.acchievementId = acchievementId;
        played = false;
    }
}
