/*
 * Runs a listening quiz in which a companion in a music theatre plays an instrument sample and the
 * player picks the instrument's name from two or four buttons. Start loads assets, shuffles the
 * instrument list and starts the intro, which leads to SetNewOption. Each round then moves from
 * SetNewOption to PlayNewOptionSound to CreateButtonOptions, and a correct pick goes on to
 * AnimateCorrectAnswer, which ends by calling SetNewOption again. The fields difficult,
 * currentOption, companionBehavior, companionAnimator, instrumentSoundLength and
 * companionPreparedToPlayInstrument are shared by these coroutines, so their order of updates
 * matters. A wrong pick only plays a sound and leaves the same buttons in place.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class K5_LML_IST : LearningActivity
{
    /// <summary>
    /// Key passed both to LoadInfoIntelligenceSimulate and to InitAttemps in Start.
    /// </summary>
    private string INFO_INTELLIGENCE_SIMULATE = "K5_LML_IST";

    #region clips
    /// <summary>
    /// These clip names also serve as text keys, since PlayIntro and SetTextIntruction pass them to
    /// GetTextActivities for the banner.
    /// </summary>
    private string INTRO_CLIP = "companion_intro_help_me_discover_musical_instrument";
    private string QUESTION_1_CLIP  = "companion_what_musical_instrument";

    private static string WIN_LANDS = "L4";
    
    /// <summary>
    /// Indexes into instructionsCompanion, which must match the order in which PrepareInstructions
    /// adds the intro clip and then the question clip.
    /// </summary>
    private static int INTRO_CLIP_INDEX = 0;

    private static int QUESTION_1_CLIP_INDEX = 1;
    #endregion

    #region positionsToRotate

    /// <summary>
    /// The three camera positions differ only in z. PlayIntro and the end of each round zoom to
    /// CAMERA_POS_2, and AnimateCorrectAnswer moves out to CAMERA_POS_3 while the instrument plays.
    /// </summary>
    private static Vector3 CAMERA_POS_1 = new Vector3(0f, 2.34f, -16.3f);
    private static Vector3 CAMERA_POS_2 = new Vector3(0f, 2.34f, -17.73f);
    private static Vector3 CAMERA_POS_3 = new Vector3(0f, 2.34f, -18.3f);

    #endregion
    /// <summary>
    /// Passed to the progress bar in Start as the round count. PrepareOptionsToPlay lowers it to
    /// options.Count if it is larger, which keeps it at 13 for the 13 instruments listed here.
    /// </summary>
    private static int questionsToPlay = 13;
    /// <summary>
    /// Seconds of instrument sample played before the answer buttons appear, and the length given
    /// to the replay audio button.
    /// </summary>
    private static int MUSIC_SAMPLE_TIME = 7;
    private static int BUTTON_SHOW_DURATION = 3;

    #region UIDataContainers
    public AnimateCamera animateCamera;
    public System.Action onCorrectAnswer;

    public System.Action onWrongAnswer;

    /// <summary>
    /// Categories already asked in the two-button rounds. SetNewOption adds one per round while
    /// difficult is below 3 and never picks a category from this list.
    /// </summary>
    public List<MusicalInstrumentType> categoriesPlayed = new List<MusicalInstrumentType>();

    /// <summary>
    /// Thirteen instruments in four categories: three WIND, five STRINGS, two PERCUSSION and three
    /// KEYS. The played flag of each entry is set once it has been asked, and currentOption always
    /// refers to one of these entries.
    /// </summary>
    List<MusicalInstrument> options = new List<MusicalInstrument>()
    {
        new MusicalInstrument("flute", "play_flute", false, "UAC_RIPSTV", MusicalInstrumentType.WIND),
        new MusicalInstrument("pan_flute", "play_pan_flute", false, "UAC_RIPSTV", MusicalInstrumentType.WIND),
        new MusicalInstrument("trumpet", "play_trumpet", false, "UAC_RIPSTV", MusicalInstrumentType.WIND),

        new MusicalInstrument("electric_guitar", "play_electric_guitar", false, "UAC_RIPSTC", MusicalInstrumentType.STRINGS),
        new MusicalInstrument("fiddle", "play_fiddle", false, "UAC_RIPSTC", MusicalInstrumentType.STRINGS),
        new MusicalInstrument("acoustic_guitar", "play_acoustic_guitar", false, "UAC_RIPSTC", MusicalInstrumentType.STRINGS),

        new MusicalInstrument("drum", "play_drum", false, "UAC_RIPSTP", MusicalInstrumentType.PERCUSSION),
        new MusicalInstrument("tambourine", "play_tambourine", false, "UAC_RIPSTP", MusicalInstrumentType.PERCUSSION),

        new MusicalInstrument("harp", "play_harp", true, "UAC_RIPSTC", MusicalInstrumentType.STRINGS),
        new MusicalInstrument("cello", "play_cello", true, "UAC_RIPSTC", MusicalInstrumentType.STRINGS),

        new MusicalInstrument("xylophone", "play_xylophone", true, "UAC_RIPSTT", MusicalInstrumentType.KEYS),
        new MusicalInstrument("organ", "play_organ", true, "UAC_RIPSTT", MusicalInstrumentType.KEYS),
        new MusicalInstrument("piano", "play_piano", true, "UAC_RIPSTT", MusicalInstrumentType.KEYS)

    };

    /// <summary>
    /// The instrument asked in the current round. The answer callbacks, the sound loader and every
    /// animation step read it.
    /// </summary>
    private static MusicalInstrument currentOption;

    [Header("Companion")]
    public GameObject companion;

    public CompanionBehavior companionBehavior;
    public Light companionLight;

    public Animator companionAnimator;
    /// <summary>
    /// Target z values for the companion: WalkToBack moves it to behindScenePosition and
    /// WalkToFront to standScenePosition, with x and y kept.
    /// </summary>
    public float behindScenePosition = 5.09f;
    public float standScenePosition;

    /// <summary>
    /// Controller that ActivateInstrument gives to companionAnimator once the instrument props are
    /// active.
    /// </summary>
    public RuntimeAnimatorController instrumentsPlayerAnimator;

    [Header("AUDIO")]
    public MusicPlayer musicPlayer;

    private AudioClip clapsClip;

    [Header("UI Buttons")]
    public FadingUI buttonNext;

    public AudioButton audioButton;

    public Transform optionsButtonsContainer;
    public GameObject[] buttons;
    public GameObject optionButtonReference;

    [Header("World")]
    public Transform world;

    public DJMixerLight[] lights;
    public MusicTheatreController musicTheatreController;
    public GameObject confetisContainer;
    public ParticleSystem[] confetis;
    public GameObject platform;
    public Transform publicPosition;

    [Header("Special Instrument Animations")]
    public GameObject harpAnimation;
    public GameObject xylophoneAnimation;
    public GameObject organAnimation;
    public GameObject celloAnimation;
    public GameObject pianoAnimation;

    /// <summary>
    /// Platform z stops: ActivatePlatform snaps to PLATFORM_BACK and slides to
    /// PLATFORM_BACK_CURTAIN, PlatformToFront goes to PLATFORM_FRONT, and PlatformBack returns to
    /// PLATFORM_BACK.
    /// </summary>
    private static float PLATFORM_BACK = 9.5f;
    private static float PLATFORM_BACK_CURTAIN = 8f;
    private static float PLATFORM_FRONT = 2.64f;

    /// <summary>
    /// Round difficulty from 0 to 5, an index into optionsByDifficult. CorrectAnswer raises it by
    /// one per correct answer, so the first three rounds use two buttons and later rounds use four.
    /// </summary>
    private int difficult = 0;

    [Header("Instruments")]
    public GameObject fiddle;

    [Header("Instruments")]
    public GameObject fiddleBow;
    public GameObject electric_guitar;
    public GameObject acoustic_guitar;
    public GameObject flute;
    public GameObject panflute;
    public GameObject drum;
    public GameObject drum_stick_1;
    public GameObject drum_stick_2;
    public GameObject tambourine;
    public GameObject trumpet;
    public GameObject beltSuit;
    public GameObject harp;
    public GameObject xylophone;
    public GameObject organ;
    public GameObject cello;
    public GameObject piano;

    /// <summary>
    /// Button layouts as pairs of points in 0 to 1 space, the first below and left of the second.
    /// Here two boxes sit side by side from 0.2 to 0.75 in height, split by a gap from 0.475 to
    /// 0.525.
    /// </summary>
    private static Vector2[][] twoButtons = new Vector2[][]
    {
        new Vector2[]{ new Vector2(0, 0.2f), new Vector2(0.475f, 0.75f) },
        new Vector2[]{ new Vector2(0.525f, 0.2f), new Vector2(1f, 0.75f)}
    };

    /// <summary>
    /// Two-by-two grid of boxes: a top row from 0.6 to 1 and a bottom row from 0.1 to 0.5, using
    /// the same horizontal split as twoButtons.
    /// </summary>
    private static Vector2[][] fourButtons = new Vector2[][]
    {
        new Vector2[]{ new Vector2(0, 0.6f), new Vector2(0.475f, 1f) },
        new Vector2[]{ new Vector2(0.525f, 0.6f), new Vector2(1f, 1f)},

        new Vector2[]{ new Vector2(0, 0.1f), new Vector2(0.475f, 0.5f) },
        new Vector2[]{ new Vector2(0.525f, 0.1f), new Vector2(1f, 0.5f)}
    };

    #endregion

    /// <summary>
    /// Switches the banner and progress bar to their white style and hides the replay audio button
    /// until the first sample plays.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ViewManager.instance.bannerCompanion.SetBannerWhite();
        ActivityManager.instance.bar.SetWhiteBar();
        audioButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the shared progress bar back to black, since Awake changed it to white.
    /// </summary>
    private void OnDestroy()
    {
        ActivityManager.instance.bar.SetBlackBar();
    }

    /// <summary>
    /// One layout per difficulty level. The length of the selected layout sets how many buttons
    /// CreateButtonOptions builds: indexes 0 to 2 give 2 buttons and 3 to 5 give 4.
    /// </summary>
    Vector2[][][] optionsByDifficult = new Vector2[][][]{twoButtons, twoButtons, twoButtons, fourButtons, fourButtons, fourButtons};
    VFS vfs;
    List<SimpleButton> inGameButtons;
    SimpleButton correctButton;
    /// <summary>
    /// Set by WalkToFront or PlatformToFront when the companion reaches the front.
    /// AnimateCorrectAnswer waits on it before starting the playing animation.
    /// </summary>
    bool companionPreparedToPlayInstrument = false;
    /// <summary>
    /// Seconds of full playback before the Next button can skip freely. Clips longer than this also
    /// get the Next button.
    /// </summary>
    float MIN_PLAYBACK_TIME = 10;
    
    /// <summary>
    /// The order matters here: options are shuffled and clamped before the bar gets the round
    /// count, and the instruction clips and callbacks exist before PlayIntro can reach
    /// SetNewOption.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        vfs = new VFS();

        // With an asset bundle manager present, assets load from bundles, with the language folder
        // added ahead of the root. Otherwise the loader is given local folders, including
        // language-specific name and instruction folders.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;

            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/K5_LML_IST/");
            vfs.AddLocation("AssetBundle/Models/Music Theater/");
            vfs.AddLocation("AssetBundle/Sounds/Sound FX/");
            vfs.AddLocation("AssetBundle/Music Instruments/");
            vfs.AddLocation("AssetBundle/Music Instruments/Instruments Names/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
        }

        TurnOffLights();


        // The theatre model is spawned at the origin, turned 180 degrees about y and parented to
        // world, and its controller drives the main curtain.
        GameObject backgroundModel = GameObject.Instantiate(vfs.Get<GameObject>("music_theatre"), Vector3.zero, Quaternion.Euler(0, 180, 0), world);
        musicTheatreController = backgroundModel.GetComponent<MusicTheatreController>();

        // In landscape, the floor, base and backstage are widened threefold on x. The
        // other axes are kept.
        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape)
        {
            foreach (Transform rootTransform in backgroundModel.transform)
            {
                if (
                    rootTransform.name == "music_theater_floor" ||
                    rootTransform.name == "music_theater_base" ||
                    rootTransform.name == "music_theater_backstage"
                    )
                {
                    rootTransform.localScale = new Vector3(3f, rootTransform.localScale.y, rootTransform.localScale.z);
                }
            }
        }

        PrepareOptionsToPlay();

        ActivityManager.instance.bar.SetInfo(questionsToPlay, false);

        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE);

        PrepareInstructions();

        ActivityManager.instance.PrepareCongratsCompanion();

        // Both callbacks record the result for currentOption on the card and in the attempts log,
        // then hide the hand hint. CreateButtonOptions gives the correct one to the matching
        // button and the wrong one to every other button.
        onCorrectAnswer = () =>
         {
             Debug.Log(" - CORRECT " + currentOption.acchievementId + " " + currentOption.nameId);
             ActivityManager.instance.SetOptionInCard(true, currentOption.acchievementId, currentOption.nameId, false);
             ActivityManager.instance.AddAttempt(currentOption.acchievementId, currentOption.nameId, true);
             handHint.HideHand();
             CorrectAnswer();
         };

        onWrongAnswer = () =>
         {
             Debug.Log(" - INCORRECT " + currentOption.acchievementId + " " + currentOption.nameId);
             ActivityManager.instance.SetOptionInCard(false, currentOption.acchievementId, currentOption.nameId, false);
             ActivityManager.instance.AddAttempt(currentOption.acchievementId, currentOption.nameId, false);
             handHint.HideHand();
             WrongAnswer();
         };

        clapsClip = vfs.Get<AudioClip>("claps");

        buttonNext.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnNextButtonClick();
        });

        ActivityManager.instance.PlayTimer();

        // The intro coroutine starts the first round, so no question begins before the intro clip
        // ends.
        StartCoroutine(PlayIntro());
    }

    public void PrepareOptionsToPlay()
    {
        Debug.Log(">> PrepareOptionToDisplay()");
        // Shuffles the instrument list in place. Picks use random indexes anyway, but
        // CreateButtonOptions shuffles its own copy as well.
        ActivityManager.DisorderOptions(options);
        if (questionsToPlay > options.Count) questionsToPlay = options.Count;
    }

    /// <summary>
    /// Clears the previous buttons and picks the next instrument while the bar is unfinished, then
    /// checks the bar again to show the finish view.
    /// </summary>
    public void SetNewOption()
    {
        if (!ActivityManager.instance.bar.Finish())
        {
            CleanEnvironment();

            // Early rounds pick an instrument whose category is not yet in categoriesPlayed. Any
            // instrument of a new category is still unplayed, because played ones belong to listed
            // categories.
            if (difficult < 3)
            {
                do
                {
                    currentOption = options[Random.Range(0, options.Count)];
                }
                while (categoriesPlayed.Contains(currentOption.instrumentType));

                categoriesPlayed.Add(currentOption.instrumentType);
            }
            else
            {
                // Later rounds pick at random until an instrument not yet played turns up, so each
                // instrument is asked at most once.
                do
                {
                    currentOption = options[Random.Range(0, options.Count)];
                }
                while (currentOption.played);
            }

            currentOption.played = true;

            StartCoroutine(PlayNewOptionSound());
        }

        // Checked after the pick as well, so the round that fills the bar shows the finish view
        // right away.
        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();

        }
        else
        {
            Debug.Log("CONTINUE");
        }
    }

    /// <summary>
    /// Loads the intro and question clips in the order that INTRO_CLIP_INDEX and
    /// QUESTION_1_CLIP_INDEX expect.
    /// </summary>
    private void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();

        AudioClip instrucctionClip = vfs.Get<AudioClip>(INTRO_CLIP);
        instructionsCompanion.Add(instrucctionClip);



        instrucctionClip = vfs.Get<AudioClip>(QUESTION_1_CLIP);
        instructionsCompanion.Add(instrucctionClip);
    }

    public void PlayCongratsSound()
    {
        // NextCongrat is expected to set the companion's audio clip, which is played right after
        // it.
        ActivityManager.instance.NextCongrat();
        AudioManager.instance.PlayClip(ActivityManager.instance.audioCompanion.clip);
    }

    IEnumerator PlayIntro()
    {
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(INTRO_CLIP));
        ViewManager.instance.bannerCompanion.ShowMessage(0, false);

        AudioManager.instance.PlayClip(instructionsCompanion[INTRO_CLIP_INDEX]);

        // The zoom covers the intro, the question and one extra second. For example, a 5 s intro
        // and a 3 s question give a 9 s zoom, while SetNewOption runs after 6 s, so the camera is
        // still moving through the first question.
        animateCamera.ZoomTo(CAMERA_POS_2, instructionsCompanion[INTRO_CLIP_INDEX].length + instructionsCompanion[QUESTION_1_CLIP_INDEX].length + 1f, LERP_TYPE.LINEAR);

        yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 1f);

        SetNewOption();
    }

    /// <summary>
    /// Shows the question on the top banner for its clip length plus 3 seconds and plays the
    /// question clip.
    /// </summary>
    public void SetTextIntruction()
    {
        string text = DataManager.instance.GetTextActivities(QUESTION_1_CLIP);

        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(text);
        ViewManager.instance.bannerCompanion.ShowMessage(instructionsCompanion[QUESTION_1_CLIP_INDEX].length + 3f);

        AudioManager.instance.PlayClip(instructionsCompanion[QUESTION_1_CLIP_INDEX]);
    }

    /// <summary>
    /// The question plays first, then the 7 second sample, and the buttons are built only once both
    /// have finished.
    /// </summary>
    IEnumerator PlayNewOptionSound()
    {
        SetTextIntruction();

        yield return new WaitForSeconds(instructionsCompanion[QUESTION_1_CLIP_INDEX].length);

        PlayMusicalInstrumentSound(true, MUSIC_SAMPLE_TIME);

        yield return new WaitForSeconds(MUSIC_SAMPLE_TIME);

        StartCoroutine(CreateButtonOptions());
    }

    public void PlayClaps()
    {
        AudioManager.instance.PlayClip(clapsClip);
    }

    IEnumerator CreateButtonOptions()
    {
        inGameButtons = new List<SimpleButton>();
        // Shuffles a copy, so the order of the main options list stays the same.
        List<MusicalInstrument> optionsCopy = new List<MusicalInstrument>();
        optionsCopy.AddRange(options);
        ActivityManager.DisorderOptions(optionsCopy);

        // Slot 0 always holds the correct instrument, and the other slots are filled with
        // distractors before the final shuffle.
        MusicalInstrument[] buttonOptions = new MusicalInstrument[optionsByDifficult[difficult].Length];
        buttonOptions[0] = currentOption;

        for (int i = 1; i < buttonOptions.Length; i++)
        {
            List<MusicalInstrument> genericList = new List<MusicalInstrument>();
            int randomPosition;

            // Two-button rounds take the distractor from the same category, minus the answer.
            // PERCUSSION has two instruments, which still leaves one candidate.
            if (difficult < 3)
            {
                genericList = MusicalInstrument.GetAllByType(optionsCopy, currentOption.instrumentType);
                genericList.Remove(currentOption);
                Debug.Log("Current Option: "  + currentOption.nameId);
                Debug.Log("Type: " + currentOption.instrumentType.ToString());
                Debug.Log("Instruments: " + genericList.Count.ToString());
            }
            else
            {
                genericList = optionsCopy;
            }            

            // Draws again until the candidate is not already in buttonOptions, so no name appears
            // twice. Unfilled slots are still null.
            do
            {
                randomPosition = Random.Range(0, genericList.Count);
            }
            while (buttonOptions.Contains(genericList[randomPosition]));

            buttonOptions[i] = genericList[randomPosition];
        }

        // Shuffles so the correct answer is not always in the first slot.
        ActivityManager.DisorderOptions(buttonOptions);

        for (int i = 0; i < buttonOptions.Length; i++)
        {
            GameObject button = GameObject.Instantiate(optionButtonReference, Vector2.zero, Quaternion.identity, optionsButtonsContainer);
            SimpleButton simpleButton = button.GetComponent<SimpleButton>();
            inGameButtons.Add(simpleButton);

            string name = DataManager.instance.GetTextNameCharacter(buttonOptions[i].nameId);
            simpleButton.SetButtonText(name);

            // The layout pair of slot i is passed as the button's corners.
            simpleButton.SetButtonRect(Vector2.zero, Vector2.zero, optionsByDifficult[difficult][i][0], optionsByDifficult[difficult][i][1]);
            simpleButton.ActivateButton();

            // Four-button layouts have smaller boxes, so their text gets an extra margin.
            if (buttonOptions.Length == 4) simpleButton.SetTextMargin(new Vector2(15, 4));

            AudioClip instrumentNameAudioClip = vfs.Get<AudioClip>(buttonOptions[i].nameId);
            simpleButton.SetAudioClip(instrumentNameAudioClip);

            // The correct button also stores the spoken name clip on currentOption, and
            // AnimateCorrectAnswer waits for that clip's length.
            if (buttonOptions[i].Equals(currentOption))
            {
                simpleButton.onCorrectAnswer = onCorrectAnswer;
                correctButton = simpleButton;
                currentOption.instrumentNameClip = instrumentNameAudioClip;
            }
            else
            {
                simpleButton.onWrongAnswer = onWrongAnswer;
            }

            yield return new WaitForSeconds(0.25f);
        }

        // Buttons get their siblings and raycasts only after all of them exist, so nothing can be
        // pressed while they are still appearing 0.25 s apart.
        foreach(SimpleButton sb in inGameButtons)
        {
            sb.SetSiblings(inGameButtons);
            sb.EnableRaycast();
        }
        
        yield return null;
        audioButton.EnableClick();

        // The hand hint appears only in the first round where it has not yet been shown.
        if (!handHint.showed) { StartCoroutine(handHint.ShowHandHint(1)); }
    }

    public void PlayMusicalInstrumentSound(bool showAudioButton, int seconds = 0)
    {
        AudioClip nameOptionAudioClip = vfs.Get<AudioClip>("Instruments Sounds/" + currentOption.nameId);
        // A value of 0 means the whole clip, cut to whole seconds. For example, a 12.8 s clip
        // plays for 12 s.
        int playbackTimeInSeconds = seconds == 0 ? (int)nameOptionAudioClip.length : seconds;
        musicPlayer.PlayClipForSeconds(nameOptionAudioClip, playbackTimeInSeconds);

        // During the question, the replay button gets the sample but stays unclickable until
        // CreateButtonOptions enables it.
        if (showAudioButton)
        {
            audioButton.DisableClick();
            audioButton.SetAudioButton(nameOptionAudioClip, MUSIC_SAMPLE_TIME);
            audioButton.ShowAudioButton();
            audioButton.StartPlayingAnimation();
        }
    }

    /// <summary>
    /// Raises the difficulty after the coroutine starts. The new value is first read by the next
    /// SetNewOption and CreateButtonOptions, and the level stops at the last layout.
    /// </summary>
    private void CorrectAnswer()
    {
        StartCoroutine(AnimateCorrectAnswer());
        if (difficult < optionsByDifficult.Length - 1) difficult++;
    }

    /// <summary>
    /// Remaining playback time that AnimateCorrectAnswer counts down. OnNextButtonClick can shorten
    /// it to end the performance early.
    /// </summary>
    private float instrumentSoundLength;
    private float nextButtonTimeout;
    private bool buttonNextVisible = false;

    /// <summary>
    /// Celebrates a correct answer: the curtain rises, the companion or platform comes forward, the
    /// instrument plays in full, then applause and confetti follow, everything resets, and the next
    /// round starts.
    /// </summary>
    IEnumerator AnimateCorrectAnswer()
    {
        audioButton.HideAudioButton();

        ActivityManager.instance.bar.Increase();

        AudioManager.instance.PlaySuccessSound();

        musicTheatreController.LiftUpMainCurtain();

        // Platform instruments use a separate companion placed inside their animation object. The
        // others give props to the main companion.
        if (!currentOption.specialAnimation)
        {
            StartCoroutine(ActivateInstrument());
        }
        else
        {
            StartCoroutine(ActivatePlatform());
            ActivateSpecialInstrumentAnimation();
            companionBehavior.LookTo(publicPosition);
        }

        // Waits for the spoken instrument name stored by CreateButtonOptions before the
        // congratulation plays.
        yield return new WaitForSeconds(currentOption.instrumentNameClip.length);

        PlayCongratsSound();

        // WalkToFront and ActivatePlatform both clear companionPreparedToPlayInstrument before
        // their first yield, so the wait below cannot pass on last round's value.
        if (!currentOption.specialAnimation)
        {
            StartCoroutine(WalkToFront());
        }
        else
        {
            StartCoroutine(PlatformToFront());
        }

        TurnOnLights(1f);

        ScaleDownButtons();

        // Blocks until the walk or the platform move reports that it is at the front.
        while(!companionPreparedToPlayInstrument)
        {
            yield return null;
        }

        animateCamera.ZoomTo(CAMERA_POS_3, 5f, LERP_TYPE.LINEAR);
        companionAnimator.SetTrigger(currentOption.animationName);

        if (currentOption.specialAnimation)
        {
            switch (currentOption.nameId)
            {
                case "harp":
                    companionBehavior.LookTo(harp.transform);
                    break;

                case "xylophone":
                    companionBehavior.LookTo(xylophone.transform);
                    break;

                case "organ":
                    companionBehavior.LookTo(organ.transform);
                    break;

                case "cello":
                    companionBehavior.LookTo(cello.transform);
                    break;

                case "piano":
                    companionBehavior.LookTo(piano.transform);
                    break;

                default:
                    break;
            }
        }

        // Plays the full clip. Its length then seeds the countdown below, which may be shortened
        // by the Next button.
        PlayMusicalInstrumentSound(false, 0);
        instrumentSoundLength = musicPlayer.audioSource.clip.length;
        // Only clips longer than MIN_PLAYBACK_TIME offer the Next button, 3 seconds into playback.
        if (instrumentSoundLength > MIN_PLAYBACK_TIME)
        {
            StartCoroutine(ShowNextButtonOnTimeout());
        }

        while (instrumentSoundLength > 0)
        {
            instrumentSoundLength -= Time.deltaTime;
            yield return null;
        }

        companionAnimator.SetTrigger("give_thanks");
        companionBehavior.LookTo(publicPosition);

        // Fades out the Next button if it was still showing when playback ended.
        if (buttonNextVisible)
        {
            buttonNext.FadeOutGroup();
        }

        yield return new WaitForSeconds(2f);
        PlayClaps();

        yield return new WaitForSeconds(2f);

        ThrowConfetis();

        yield return new WaitForSeconds(clapsClip.length / 2f);

        // Only the main companion walks back. PlatformBack runs in both cases and finally restores
        // the main companion references.
        if (!currentOption.specialAnimation)
        {
            StartCoroutine(WalkToBack());
        }

        StartCoroutine(PlatformBack());
        yield return new WaitForSeconds(2f);
        musicTheatreController.LiftDownMainCurtain();

        animateCamera.ZoomTo(CAMERA_POS_2, 1f, LERP_TYPE.LINEAR);

        yield return new WaitForSeconds(clapsClip.length / 2f);

        TurnOffLights();
        StartCoroutine(ResetConfetis());

        // Starts the next round once the lights are off, after both halves of the claps wait.
        SetNewOption();
        yield return null;
    }

    /// <summary>
    /// Turns the companion to y = -180 at once, then moves it in z to standScenePosition over 4 s.
    /// </summary>
    IEnumerator WalkToFront()
    {
        companionAnimator.SetTrigger("walk");
        companionPreparedToPlayInstrument = false;
        Transform companionTransform = companionBehavior._transform;
        Vector3 companionCurrentPosition = companionTransform.position;

        Vector3 frontPosition = new Vector3(companionCurrentPosition.x, companionCurrentPosition.y, standScenePosition);

        float interpolator = 0f;
        float timming = 4f;

        Vector3 rot = companionTransform.rotation.eulerAngles;
        rot.y = -180;
        companionTransform.rotation = Quaternion.Euler(rot);
        
        // Vector3.Lerp clamps its factor to 0 to 1, so the last frame lands exactly on the target
        // even when the interpolator passes 1.
        while(interpolator < 1f)
        {
            interpolator += Time.deltaTime / timming;
            companionTransform.position = Vector3.Lerp(companionCurrentPosition, frontPosition, interpolator);
            yield return null;
        }

        companionPreparedToPlayInstrument = true;
    }

    /// <summary>
    /// Walks the companion back to behindScenePosition over 4 s while RotateToBack turns it round.
    /// After a pause it faces forward again and loses its props.
    /// </summary>
    IEnumerator WalkToBack()
    {
        companionAnimator.SetTrigger("walk");
        Transform companionTransform = companionBehavior._transform;
        Vector3 companionCurrentPosition = companionTransform.position;

        Vector3 backPosition = new Vector3(companionCurrentPosition.x, companionCurrentPosition.y, behindScenePosition);
        
        float interpolator = 0f;
        float timming = 4f;

        StartCoroutine(RotateToBack());
        while(interpolator < 1f)
        {
            interpolator += Time.deltaTime / timming;
            companionTransform.position = Vector3.Lerp(companionCurrentPosition, backPosition, interpolator);
            yield return null;
        }

        companionAnimator.SetTrigger("nothing");


        //YIELD SOME TIME HERE AND INSTRUMENTS WON'T BE VISIBLE WHEN COMPANION ROTATES
        yield return new WaitForSeconds(3f);

        // Sets the forward rotation at once, only after the 3 s pause.
        Vector3 rot = companionTransform.rotation.eulerAngles;
        rot.y = -180;
        companionTransform.rotation = Quaternion.Euler(rot);

        DeactivateInstruments();
    }

    /// <summary>
    /// Turns the companion from its current rotation to y = 0 over 1 s with Slerp, keeping x and z.
    /// </summary>
    IEnumerator RotateToBack()
    {
        Transform companionTransform = companionBehavior._transform;
        Vector3 rot = companionTransform.rotation.eulerAngles;

        float interpolator = 0f;
        float timming = 1f;

        Vector3 rotationBack = companionTransform.rotation.eulerAngles;
        rotationBack.y = 0f;

        Quaternion initRotation = Quaternion.Euler(rot);
        Quaternion toRotation = Quaternion.Euler(rotationBack);
        
        while(interpolator < 1f)
        {
            Debug.Log("Interpolating rotation: " + interpolator);
            interpolator += Time.deltaTime / timming;
            companionTransform.rotation = Quaternion.Slerp(initRotation, toRotation, interpolator);
            yield return null;
        }
    }

    /// <summary>
    /// Marks the Next button as visible straight away, but fades it in only after 3 s.
    /// </summary>
    IEnumerator ShowNextButtonOnTimeout()
    {
        buttonNextVisible = true;
        nextButtonTimeout = 3;

        while (nextButtonTimeout > 0)
        {
            nextButtonTimeout -= Time.deltaTime;
            yield return null;
        }

        buttonNext.FadeInGroup();
    }

    /// <summary>
    /// Shortens the performance. Past MIN_PLAYBACK_TIME it cuts the remaining time down to
    /// toggleVolumeInSeconds and ends at once. Before that, it ends when 10 s of playback have
    /// passed.
    /// </summary>
    public void OnNextButtonClick()
    {
        if (musicPlayer.audioSource.time > MIN_PLAYBACK_TIME)
        {
            if (instrumentSoundLength > musicPlayer.toggleVolumeInSeconds)
            {
                instrumentSoundLength = musicPlayer.toggleVolumeInSeconds;
                musicPlayer.EndPlay(0);
            }
        }
        else
        {
            // For example, a click at 6 s of playback sets the remaining time to 4 s and ends the
            // music after 4 s.
            instrumentSoundLength = MIN_PLAYBACK_TIME - musicPlayer.audioSource.time;
            musicPlayer.EndPlay(instrumentSoundLength);
        }

        buttonNextVisible = false;
        buttonNext.FadeOutGroup();
    }

    /// <summary>
    /// A wrong answer only plays the error sound, and the buttons stay up for another try.
    /// </summary>
    private void WrongAnswer()
    {
        StartCoroutine(AnimateWrongAnswer());
    }

    IEnumerator AnimateWrongAnswer()
    {
        AudioManager.instance.PlayWrongSound();
        yield return null;
    }

    /// <summary>
    /// Destroys the previous round's buttons. The list is still null before the first round.
    /// </summary>
    private void CleanEnvironment()
    {
        if (inGameButtons != null)
        {
            for (int i = 0; i < inGameButtons.Count; i++)
            {
                Destroy(inGameButtons[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Turns on every stage light at the given speed and fades the companion light in.
    /// </summary>
    private void TurnOnLights(float speed)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].TurnOnLight(speed);
        }

        StartCoroutine(TurnOnCompanionLight());
    }

    /// <summary>
    /// Sets the companion light intensity straight to 0, while TurnOnCompanionLight fades it back
    /// in.
    /// </summary>
    private void TurnOffLights()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].TurnOffLight();
        }

        companionLight.intensity = 0f;
    }

    private void ThrowConfetis()
    {
        confetisContainer.SetActive(true);
    }

    /// <summary>
    /// Hides the confetti container 7 s after the reset starts, so it is ready to show again next
    /// round.
    /// </summary>
    IEnumerator ResetConfetis()
    {
        yield return new WaitForSeconds(7f);
        confetisContainer.SetActive(false);
    }

    /// <summary>
    /// Raises the companion light from 0 to 3.9 over 1 s.
    /// </summary>
    IEnumerator TurnOnCompanionLight()
    {
        float interpolator = 0f;
        float intensity = 3.9f;
        float timming = 1f;

        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / timming;
            companionLight.intensity = Mathf.Lerp(0, intensity, interpolator);
            yield return null;
        }
    }

    private void ScaleDownButtons()
    {
        for (int i = 0; i < inGameButtons.Count; i++)
        {
            inGameButtons[i].ScaleDown();
        }
    }

    /// <summary>
    /// Gives the main companion the props for currentOption, with its animator switched off and the
    /// companion deactivated during the swap. Names not listed here get no props.
    /// </summary>
    IEnumerator ActivateInstrument()
    {
        //Deactivate companion animation
        companionAnimator.runtimeAnimatorController = null;
        companionAnimator.enabled = false;

        companionBehavior.gameObject.SetActive(false);

        switch (currentOption.nameId)
        {
            case "fiddle":
                fiddle.SetActive(true);
                fiddleBow.SetActive(true);
                break;

            case "electric_guitar":
                electric_guitar.SetActive(true);
                beltSuit.SetActive(true);
                break;

            case "acoustic_guitar":
                acoustic_guitar.SetActive(true);
                beltSuit.SetActive(true);
                break;

            case "flute":
                flute.SetActive(true);
                break;

            case "pan_flute":
                panflute.SetActive(true);
                break;

            case "drum":
                drum.SetActive(true);
                drum_stick_1.SetActive(true);
                drum_stick_2.SetActive(true);
                beltSuit.SetActive(true);
                break;

            case "tambourine":
                tambourine.SetActive(true);
                break;

            case "trumpet":
                trumpet.SetActive(true);
                break;
        }

        companionBehavior.gameObject.SetActive(true);

        yield return null;

        // The animator returns one frame later with the instrument controller, so the controller
        // starts after the props are active.
        companionAnimator.enabled = true;
        companionAnimator.runtimeAnimatorController = instrumentsPlayerAnimator;

    }

    /// <summary>
    /// Hides every prop the main companion might carry, with the companion deactivated while this
    /// happens.
    /// </summary>
    private void DeactivateInstruments()
    {
        companionBehavior.gameObject.SetActive(false);
        fiddle.SetActive(false);
        fiddleBow.SetActive(false);
        electric_guitar.SetActive(false);
        acoustic_guitar.SetActive(false);
        flute.SetActive(false);
        panflute.SetActive(false);
        drum.SetActive(false);
        drum_stick_1.SetActive(false);
        drum_stick_2.SetActive(false);
        tambourine.SetActive(false);
        trumpet.SetActive(false);
        beltSuit.SetActive(false);
        companionBehavior.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the ready flag, snaps the platform to PLATFORM_BACK, shows it, and slides it to
    /// PLATFORM_BACK_CURTAIN over 0.25 s.
    /// </summary>
    IEnumerator ActivatePlatform()
    {
        companionPreparedToPlayInstrument = false;
        Transform platformTransform = platform.transform;
        platformTransform.position = new Vector3(platformTransform.position.x, platformTransform.position.y, PLATFORM_BACK);
        platform.SetActive(true);

        float interpolator = 0f;
        float timming = 0.25f;
        Vector3 initPos = platformTransform.position;
        Vector3 toPos = new Vector3(initPos.x, initPos.y, PLATFORM_BACK_CURTAIN);

        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / timming;
            platformTransform.position = Vector3.Lerp(initPos, toPos, interpolator);
            yield return null;
        }
    }

    /// <summary>
    /// Moves the platform to PLATFORM_FRONT over 4 s, then reports the companion as ready to play.
    /// </summary>
    IEnumerator PlatformToFront()
    {
        Transform platformTransform = platform.transform;

        float interpolator = 0f;
        float timming = 4f;

        Vector3 initPos = platformTransform.position;
        Vector3 toPos = new Vector3(initPos.x, initPos.y, PLATFORM_FRONT);

        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / timming;
            platformTransform.position = Vector3.Lerp(initPos, toPos, interpolator);
            yield return null;
        }

        companionPreparedToPlayInstrument = true;
    }

    /// <summary>
    /// Returns the platform to PLATFORM_BACK over 4 s, waits 3 s, then restores the main companion.
    /// </summary>
    IEnumerator PlatformBack()
    {
        Transform platformTransform = platform.transform;

        float interpolator = 0f;
        float timming = 4f;

        Vector3 initPos = platformTransform.position;
        Vector3 toPos = new Vector3(initPos.x, initPos.y, PLATFORM_BACK);

        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / timming;
            platformTransform.position = Vector3.Lerp(initPos, toPos, interpolator);
            yield return null;
        }

        yield return new WaitForSeconds(3f);

        DeactivateSpecialInstrumentAnimation();
    }

    /// <summary>
    /// Hides the main companion and shows the animation object for a platform instrument (harp,
    /// xylophone, organ, piano or cello).
    /// </summary>
    private void ActivateSpecialInstrumentAnimation()
    {
        Transform animationTransform = null;
        companion.SetActive(false);
        switch (currentOption.nameId)
        {
            case "harp":
                harpAnimation.SetActive(true);
                animationTransform = harpAnimation.transform;
                break;

            case "xylophone":
                xylophoneAnimation.SetActive(true);
                animationTransform = xylophoneAnimation.transform;
                break;

            case "organ":
                organAnimation.SetActive(true);
                animationTransform = organAnimation.transform;
                break;

            case "piano":
                pianoAnimation.SetActive(true);
                animationTransform = pianoAnimation.transform;
                break;

            case "cello":
                celloAnimation.SetActive(true);
                animationTransform = celloAnimation.transform;
                break;
        }

        // Points companionBehavior and companionAnimator at the companion inside that object, so
        // later LookTo and SetTrigger calls reach this copy until
        // DeactivateSpecialInstrumentAnimation restores them.
        companionBehavior = animationTransform.Find("Companion").GetComponent<CompanionBehavior>();
        companionAnimator = companionBehavior.GetComponent<Animator>();

        companionAnimator.SetTrigger("greet");
    }

    /// <summary>
    /// Hides all platform animations and the platform, shows the main companion and takes back its
    /// behaviour and animator references.
    /// </summary>
    private void DeactivateSpecialInstrumentAnimation()
    {
        harpAnimation.SetActive(false);
        xylophoneAnimation.SetActive(false);
        organAnimation.SetActive(false);
        celloAnimation.SetActive(false);
        pianoAnimation.SetActive(false);
        platform.SetActive(false);

        companion.SetActive(true);

        companionBehavior = companion.GetComponent<CompanionBehavior>();
        companionAnimator = companion.GetComponent<Animator>();
    }
}
