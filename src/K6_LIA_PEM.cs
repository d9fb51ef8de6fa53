/*
 * Runs a party scene in which the player answers six questions for the companion, tracked by
 * currentQuestionsIndex from 0 to 5. Start loads assets through a VFS, builds the party prefab and
 * launches Intro, which ends by spawning two clickable yes/no buttons; later questions use
 * draggable buttons that are dropped on the companion's dialogue bubble. Each click, or each drop
 * on the bubble, goes through ValidateAnswer or ValidateDraggedAnswer and is recorded by
 * RegisterAC. A correct answer runs CorrectAnswer, whose SetNextQuest picks the next step: another
 * question, a free walk whose trigger area opens the next question, the candy-sharing scene, or
 * the closing picture. Coroutines, Update and LateUpdate share the camera, the current button
 * lists and the preview state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

/// <summary>
/// Extends LearningActivity, calling its Awake and Start, and drives progress, banners, sounds and
/// texts through the ActivityManager, ViewManager, AudioManager and DataManager singletons.
/// </summary>
public class K6_LIA_PEM : LearningActivity
{
    //---------------------------------------------
    //		 Informacoes de Inteligencia
    //---------------------------------------------
    public UIHintVR uiHintVR;
    /// <summary>
    /// Key passed to ActivityManager both to load the simulated intelligence info and to initialise
    /// attempts, so both calls in Start use the same name.
    /// </summary>
    private string INFO_INTELLIGENCE_SIMULATE = "K6_LIA_PEM";

    /// <summary>
    /// Number of steps on the progress bar; it matches the six rows of BUTTON_ANSWER_IDS, and
    /// CorrectAnswer calls bar.Increase once per correctly answered question.
    /// </summary>
    private const int QUESTIONS = 6;

    private AudioSource audioSrc;

    [Header("CAMERA COMPONENTS")] 
    private Camera cam;

    private Transform camTransform;
    public CameraPositions cameraPositions;
    public CameraRotations cameraRotations;
    public OrientationMan cameraGyroCtrl;
    public GyroRadialPosition cameraRadialPositionOverCompanion;
    /// <summary>
    /// Local offset of the camera under the companion in third person; its z value also becomes the
    /// radius of cameraRadialPositionOverCompanion in Intro.
    /// </summary>
    public Vector3 positionFixFollowingCompanion;
    /// <summary>
    /// Local Euler angles of the third-person camera; CompanionMoved reuses its x value as the
    /// pitch while turning the camera toward the companion's walk target.
    /// </summary>
    public Vector3 rotationFixFollowingCompanion;
    public Transform camera3rdPersonPosition;
    public Camera UICamera;

    [Header("CHARACTERS")] 
    public GameObject companion;

    private CompanionBehavior companionScr;
    private Transform companionTransform;
    private RotateTowards companionRotationScr;
    private CharacterMovementSimple companionMvmtScr;
    private ArrowHintSimple companionArrowHint;
    
    [Header("Pinnata Children")] 
    public Animator[] childrenOnPinnata;
    public Animator childCryingOnPinnata;
    public GameObject[] childCryingTears;
    public CompanionHands[] childrenHands;
    public CompanionHands companionHands;
    public CompanionHands childCryingHands;
    public Transform shareCandyPosition;
    /// <summary>
    /// Its activeSelf chooses between the "her" and "him" variants of the crying-child audio: read
    /// once in LoadResources for clip 16, and on every call of GetButtonAudioClip for
    /// share_candies.
    /// </summary>
    public GameObject cryingChildGenre;
    public EyeLook[] childrenOnPinnataEyesScr;

    public Animator[] adultMusicPeople;
    public GameObject companionMa;
    private RotateTowards maRotationScr;
    private Speak maSpeakScr;
    public GameObject oldman;
    private RotateTowards oldmanRotationScr;

    [Header("UI ELEMENTS")] 
    public GameObject companionBubbleDialogue;
    
    private BoxCollider bubbleDialogueCollider;
    public SpriteRenderer bubbleDialogueContainer;
    public SpriteRenderer bubbleDialogueIconContainer;
    public SpriteRenderer bubbleDialogueIcon;
    public SpriteRenderer bubbleDiagogueLines;
    public TextMesh bubbleDialogueTxt;
    public Color emptyBubbleDialogueColor;
    private AnimateScaleUpDown companionBubbleDialogueScaleAnim;
    private BubbleDialogue3D bubbleDialoguePositionScr;
    public GameObject gyroArrowHint;

    [Header("Group Picture")]
    public GameObject takenPicture;
    public Camera pictureCamera;

    [Header("BUTTONS")] 
    public Transform buttonsParent;
    public GameObject clickableButtonModelGreen;
    public GameObject clickableButtonModelRed;
    public GameObject draggableButtonModel;
    /// <summary>
    /// The three lists hold the current question's buttons in creation order, so index i in each
    /// refers to the same button; DestroyButtons clears them together, and the creation methods
    /// expect them to be empty when they start.
    /// </summary>
    private List<GameObject> currentBtns = new List<GameObject>();
    private List<ScaleOnClick> currentButtonsScaleOnClickScr = new List<ScaleOnClick>();
    private List<ButtonBasicsAnimations.ButtonBasicsAnimations> currentButtonsAnimations = 
        new List<ButtonBasicsAnimations.ButtonBasicsAnimations>();

    [Header("WORLD")] 
    public Transform world;

    [Header("Triggers")] 
    public ActionOnTrigger footballArea;
    public ActionOnTrigger playFootballTrigger;
    public ActionOnTrigger pinhataArea;
    public ActionOnTrigger cakeArea;
    public ActionOnTrigger danceArea;

    [Header("Question Position Areas")] 
    public Transform footballStayArea;
    public Transform pinhataStayArea;
    public Transform cakeStayArea;

    [Header("Viewing Areas")] 
    public Transform[] viewingAreas;

    [Header("Party Components")] 
    public FootballPlayers footballPlayers;
    public RotateTowards[] rotateToLookBall;
    public GameObject cake;
    public Pinhata pinhataScr;
    /// <summary>
    /// Set by SetNextQuest after question 3 is answered; until then the playFootballTrigger
    /// callbacks do nothing.
    /// </summary>
    private bool readyToPlayFootball;
    
    /// <summary>
    /// Local positions under buttonsParent for the yes/no buttons of question 0.
    /// </summary>
    private readonly Vector3[] twoButtonPositions = new Vector3[]
    {
        new Vector3(-0.5f, 0.61f, -2.66f),
        new Vector3(0.5f, 0.61f, -2.66f)
    };
    
    /// <summary>
    /// Rows of three local positions under buttonsParent, picked by the buttonsPositionsIndex of
    /// CreateDraggableQuestion: row 0 for questions 1 and 2, row 1 for the football question, row 2
    /// for the pinata question and row 3 for the cake question.
    /// </summary>
    private readonly Vector3[][] threeButtonPositions = new Vector3[][]
    {
        new Vector3[]
        {
            new Vector3(-0.8f, 0.61f, -2.66f),
            new Vector3(0f, 0.61f, -2.66f),
            new Vector3(0.8f, 0.61f, -2.66f)
        },
        new Vector3[]
        {
            new Vector3(-18.06269f, 3.09f, -3.61459f),
            new Vector3(-17.83f, 3.09f, -4.38f),
            new Vector3(-17.59731f, 3.09f,-5.145411f)
        },
        new Vector3[]
        {
            new Vector3(-7.910824f, 0.5061326f, 4.893509f),
            new Vector3(-8.492446f, 0.5061326f, 4.419994f),
            new Vector3(-9.074068f, 0.5061326f, 3.94648f)
        },
        new Vector3[]
        {
            new Vector3(-0.3650003f, 0.4600631f, 6.927687f),
            new Vector3(0.38f, 0.4600631f, 6.927687f),
            new Vector3(-1.11f, 0.460063f, 6.927686f)
        }
    };

    /// <summary>
    /// Answer ids per question, indexed by currentQuestionsIndex. The creation methods clone a row
    /// before reordering it, so this array keeps its order. A row needs at least as many ids as
    /// there are button positions, and each id needs a case in RegisterAC, in GetButtonAudioClip
    /// and, for rows 1 to 5, in GetIconSpriteId.
    /// </summary>
    private readonly string[][] BUTTON_ANSWER_IDS = new string[][]
    {
        new string[] {"ashamed_yes", "ashamed_no"},
        new string[] {"ashamed_forget_ask_parents_help", "ashamed_forget_play_with_children",
            "ashamed_forget_dont_play"},
        new string[] {"new_friends_do_greet", "new_friends_do_nothing", "new_friends_do_smile_and_play"},
        new string[] {"upset_wait_turn", "upset_leave_and_dont_play", "upset_enjoy_moment"},
        new string[] {"ignore_child", "share_candies", "i_dont_know"},
        new string[] {"try_new_flavors", "dont_taste", "dont_eat"}
    };
    
    /// <summary>
    /// Accepted answers per question, with the same index as BUTTON_ANSWER_IDS. Question 0 accepts
    /// both yes and no, so it always advances; questions 1 to 3 accept two of their three ids, and
    /// questions 4 and 5 accept only one. Ids are matched as exact strings by List.Contains.
    /// </summary>
    private readonly List<string>[] BUTTON_ANSWER_IDS_CORRECT = new[]
    {
        new List<string>
        {
            "ashamed_yes",
            "ashamed_no",
        },
        new List<string>
        {
            "ashamed_forget_ask_parents_help",
            "ashamed_forget_play_with_children",
        },
        new List<string>
        {
            "new_friends_do_greet",
            "new_friends_do_smile_and_play",
        },
        new List<string>
        {
            "upset_wait_turn",
            "upset_enjoy_moment",
        },
        new List<string>
        {
            "share_candies",
        },
        new List<string>
        {
            "try_new_flavors",
        }
    };

    private Vector3 initialScalebtnInPreviewIconTransform;

    /// <summary>
    /// Index of the question being asked, 0 to 5. It selects the accepted answers in both
    /// validators and the branch taken in CorrectAnswer and SetNextQuest, and it is raised by one
    /// only at the end of SetNextQuest, so during a question it still equals that question's answer
    /// row.
    /// </summary>
    private int currentQuestionsIndex;

    private VFS vfs;

    private bool onDanceArea;
    /// <summary>
    /// Seconds left before the next dance check while the companion stands in the dance area; it
    /// starts at 1.5, is reset to 3 after each check, and is not reset when the companion leaves
    /// the area.
    /// </summary>
    private float timerToDance = 1.5f;
    /// <summary>
    /// Full path hash of the Dance state on the base layer, compared with fullPathHash in Update so
    /// Dance is not restarted while it is already playing.
    /// </summary>
    private int danceAnimationHash = Animator.StringToHash("Base Layer.Dance");

    /// <summary>
    /// True while a dragged button's icon is shown inside the bubble; it keeps the drag callback
    /// from restarting AnimatePreviewAnswer every frame and tells RemovePreviewBtnAnswer whether
    /// there is anything to undo.
    /// </summary>
    private bool alreadyInPreview;
    private Color btnColor = new Color(1f, 1f, 1f, 1f);
    private Color btnColorTransp = new Color(1f, 1f, 1f, 0f);
    private Color btnShadowColor = new Color(0f, 0f, 0f, 0.125f);
    private Color btnShadowColorTransp = new Color(0f, 0f, 0f, 0f);
    private Color bubbleIconContainerNormalColor = new Color(1f, 1f, 1f, 0.1875f);
    private Color bubbleIconContainerHighlightedColor = new Color(1f, 1f, 1f, 0.25f);
    private Drag3DSimple btnInPreview;
    private Transform btnInPreviewIconTransform;
    private SpriteRenderer btnInPreviewContainer;
    private SpriteRenderer btnInPreviewWrapper;
    /// <summary>
    /// Handle to the running preview coroutine, so it can be stopped before a new preview starts or
    /// when the preview is removed.
    /// </summary>
    private IEnumerator animatingPreviewAnswer;
    private Vector3 iconCorrectAnswerScale = new Vector3(0.75f, 0.75f, 0.75f);

    private Quaternion lastCamRot;
    private Vector3 lastCamPos;
    private float lastFieldOfView;
    private bool adjustCameraTo3rdPerson;
    /// <summary>
    /// Progress of the LateUpdate camera glide to camera3rdPersonPosition; it starts at 1, so
    /// LateUpdate does nothing until PrepareTo3rdPerson sets it to 0.
    /// </summary>
    private float fixingInterpolator = 1f;
    private float fixingCameraDuration = 2f;

    /// <summary>
    /// Raised by CompanionMovementFinished when the companion reaches its first walk target in
    /// Intro; Intro waits on this flag.
    /// </summary>
    private bool hiddenBehindMom;
    /// <summary>
    /// The CompanionMoved coroutine now running, kept so that each new movement stops the previous
    /// camera turn before starting another.
    /// </summary>
    private IEnumerator companionMoved;

    //---------------------------------------------
    //						Outros
    //---------------------------------------------
    public GameObject[] candles;

    /// <summary>
    /// Fixed 40 slots filled by CreateCandiesOnPinnata; AnimatePinhataDown keeps the first 12 and
    /// destroys the other 28.
    /// </summary>
    private GameObject[] candies = new GameObject[40];

    [Header("Children AI")] public CharacterMovementSimple[] childrenMvmtScr;
    public BoxCollider[] childrenColliders;
    public RotateTowards[] childrenRotateScr;
    public NavMeshObstacle[] childrenNavMeshObstacle;
    /// <summary>
    /// Target spots around the cake, reordered in MoveCharactersToCake; entry i goes to child i, so
    /// it needs at least as many entries as childrenMvmtScr, and childrenColliders,
    /// childrenRotateScr and childrenNavMeshObstacle must be parallel to childrenMvmtScr.
    /// </summary>
    public Transform[] cakePositions;
    public Transform UI;

    //---------------------------------------------
    //                AC Tracking
    //---------------------------------------------
    private void RegisterAC(string btnId, bool correct)
    {

        // Maps an answer id to the cards it counts for and records the answer once per card. The
        // new-friends ids count for two cards, so one answer there adds two attempts; an id with
        // no case leaves the list empty and records nothing.
        var cardsList = new List<cards>();

        switch (btnId)
        {
            case "ashamed_yes":
            case "ashamed_no":
            case "ashamed_forget_ask_parents_help":
            case "ashamed_forget_play_with_children":
            case "ashamed_forget_dont_play":
                cardsList.Add(cards.UAC_TDASE);
                break;
            case "new_friends_do_greet":
            case "new_friends_do_nothing":
            case "new_friends_do_smile_and_play":
                cardsList.Add(cards.UAC_TDASE);
                cardsList.Add(cards.UAC_ASEE);
                break;
            case "upset_wait_turn":
            case "upset_leave_and_dont_play":
            case "upset_enjoy_moment":
                cardsList.Add(cards.UAC_ASEE);
                break;
            case "ignore_child":
            case "share_candies":
            case "i_dont_know":
            case "try_new_flavors":
            case "dont_taste":
            case "dont_eat":
                cardsList.Add(cards.UAC_TDE);
                break;
        }

        // Card names reach ActivityManager as the enum member names through ToString, so renaming
        // a member of cards changes the keys that get recorded.
        foreach (var cardName in cardsList)
        {
            ActivityManager.instance.SetOptionInCard(correct, cardName.ToString(), btnId, false);
            ActivityManager.instance.AddAttempt(cardName.ToString(), btnId, correct);
        }

    }

    //---------------------------------------------
    //                Inicializacao
    //---------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        ViewManager.instance.bannerCompanion.SetBannerWhite();
        ActivityManager.instance.bar.SetBlackBar();

        cam = Camera.main;
        camTransform = cam.transform;

        companionBubbleDialogueScaleAnim = companionBubbleDialogue.GetComponent<AnimateScaleUpDown>();

        companionTransform = companion.transform;
        companionMvmtScr = companion.GetComponent<CharacterMovementSimple>();
        companionRotationScr = companion.GetComponent<RotateTowards>();
        companionArrowHint = companion.GetComponent<ArrowHintSimple>();

        // Installs the onMove handler that turns the camera toward where the companion walks;
        // AnimateCompanionSharingCandy removes it and calls this method again afterwards.
        SetCompanionMoveCallback();
        companionScr = companion.GetComponent<CompanionBehavior>();
        // The background music source sits on the main camera; LoadResources sets its clip and
        // starts it.
        audioSrc = camTransform.GetComponent<AudioSource>();

        maRotationScr = companionMa.GetComponent<RotateTowards>();
        maRotationScr.lockXEuler = true;
        maSpeakScr = companionMa.GetComponent<Speak>();

        oldmanRotationScr = oldman.GetComponent<RotateTowards>();
        oldmanRotationScr.lockXEuler = true;

        bubbleDialoguePositionScr = companionBubbleDialogue.GetComponent<BubbleDialogue3D>();
    }

    protected override void Start()
    {
        uiHintVR.Show();

        base.Start();

        vfs = new VFS();
        // With an ABManager instance, assets come from asset bundles, with a per-language location
        // added before the root; without one, fixed AssetBundle folders are used, two of them per
        // language. Every vfs.Get below depends on this setup, so it has to come before
        // CreatePartyAmbient and LoadResources.
        if (ABManager.GetInstance() != null)
        {
            this.vfs.useAB = true;
            this.vfs.AddLocation("/" + DataManager.lang + "/");
            this.vfs.AddLocation("/");
        }
        else
        {
            this.vfs.AddLocation("AssetBundle/K6_LIA_PEM/");
            this.vfs.AddLocation("AssetBundle/The Party/");
            this.vfs.AddLocation("AssetBundle/Sounds/Common/" + DataManager.lang + "/");
            this.vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }

        CreatePartyAmbient();

        // The progress bar gets QUESTIONS steps, and the info and attempts are set up under
        // INFO_INTELLIGENCE_SIMULATE before RegisterAC can record any answer.
        ActivityManager.instance.bar.SetInfo(QUESTIONS, false);
        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE, false);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE, false);

        LoadResources(); // carregando aquivos

        // Each area's trigger opens its question. The areas stay inactive until SetFreeWalk turns
        // on the one for the current step, so walking past one earlier cannot set it off.
        footballArea.actionOnTriggerEnter = ShowFootballAreaQuestion;
        pinhataArea.actionOnTriggerEnter = ShowPinhataQuestion;
        cakeArea.actionOnTriggerEnter = ShowCakeQuestion;
        footballArea.gameObject.SetActive(false);
        pinhataArea.gameObject.SetActive(false);
        cakeArea.gameObject.SetActive(false);

        // Only a flag is set here; Update runs the timed dance check while it is true.
        danceArea.actionOnTriggerEnter = (GameObject a) => { onDanceArea = true; };
        danceArea.actionOnTriggerExit = (GameObject a) => { onDanceArea = false; };

        // Both football callbacks are guarded by readyToPlayFootball. Entering adds the companion
        // as a player together with the rotateToLookBall helpers; leaving removes it, turns the
        // companion back to the camera, and disables and clears every helper.
        playFootballTrigger.actionOnTriggerEnter = (GameObject a) =>
        {
            if (readyToPlayFootball)
            {
                footballPlayers.AddPlayer(companionTransform, rotateToLookBall);
                companionScr.LookTo(footballPlayers.ball);
            }
        };

        playFootballTrigger.actionOnTriggerExit = (GameObject a) =>
        {
            if (readyToPlayFootball)
            {
                footballPlayers.RemovePlayer(companionTransform);
                companionScr.LookTo(camTransform);
                foreach (var rotateToLookBall in rotateToLookBall)
                {
                    rotateToLookBall.enabled = false;
                    rotateToLookBall.target = null;
                }
            }
        };

        SetDancingPeople();

        ActivityManager.instance.PlayTimer();

        // Intro runs up to its first wait at once; EnableOrientationMan(false) then switches off
        // gyro control of the camera and may aim it at the UI.
        StartCoroutine(Intro());
        EnableOrientationMan(false);
    }

    private void CreatePartyAmbient()
    {
        // Builds the party scene from the prefab under world and looks up its parts by fixed child
        // paths, so the prefab must keep the Cake, pinhata and Candles/CandleN/Flare names; the
        // cake, pinhataScr and candles values set in the Inspector are replaced here.
        var go = Instantiate(vfs.Get<GameObject>("Prefabs/TheParty"), Vector3.zero, Quaternion.identity,
            world);
        cake = go.transform.Find("Cake").gameObject;
        pinhataScr = go.transform.Find("Pinhata Holder/Rope Axis/Force Holder/pinhata").GetComponent<Pinhata>();
        candles = new GameObject[8];
        candles[0] = cake.transform.Find("Candles/Candle1/Flare").gameObject;
        candles[1] = cake.transform.Find("Candles/Candle2/Flare").gameObject;
        candles[2] = cake.transform.Find("Candles/Candle3/Flare").gameObject;
        candles[3] = cake.transform.Find("Candles/Candle4/Flare").gameObject;
        candles[4] = cake.transform.Find("Candles/Candle5/Flare").gameObject;
        candles[5] = cake.transform.Find("Candles/Candle6/Flare").gameObject;
        candles[6] = cake.transform.Find("Candles/Candle7/Flare").gameObject;
        candles[7] = cake.transform.Find("Candles/Candle8/Flare").gameObject;

        var pinhataPart1 = pinhataScr.transform.Find("intra_pinata_part_1");
        // The eyes of every child around the pinata are pointed at its first part.
        for (var i = 0; i < childrenOnPinnataEyesScr.Length; i++)
        {
            childrenOnPinnataEyesScr[i].target = pinhataPart1;
        }
    }

    private void SetCompanionMoveCallback()
    {
        // Each movement start restarts CompanionMoved; the previous coroutine is stopped first, so
        // only one of them turns the camera at a time.
        companionMvmtScr.onMove = delegate
        {
            if (companionMoved != null)
            {
                StopCoroutine(companionMoved);
            }

            companionMoved = CompanionMoved();
            StartCoroutine(companionMoved);
        };
    }

    //---------------------------------------------
    //							Update
    //---------------------------------------------	
    private void Update()
    {
        // The dance timer runs only while onDanceArea is set. Example: entering with the timer at
        // 1.5 triggers the first check about 1.5 seconds later; after that the timer restarts from
        // 3, so checks repeat every 3 seconds.
        if (onDanceArea)
        {
            Debug.Log("On dance area refreshing");
            timerToDance -= Time.deltaTime;

            if (timerToDance < 0f)
            {
                Debug.Log("Dancing!!!");
                timerToDance = 3f;
                // Dance is called only when the base layer is not already in the Dance state, and
                // the companion's movement is stopped first.
                if (companionScr.GetAnimator().GetCurrentAnimatorStateInfo(0).fullPathHash != danceAnimationHash)
                {
                    companionMvmtScr.StopMovement(false);
                    companionScr.Dance();
                }
            }
        }
    }

    private void SetDancingPeople()
    {
        foreach (var person in adultMusicPeople)
        {
            person.SetTrigger("dance");
            person.SetBool("eyes_happy", true);
        }
    }

    //---------------------------------------------
    //				Carregar Recursos
    //---------------------------------------------
    private void LoadResources()
    {
        audioSrc.clip = vfs.Get<AudioClip>("sounds/Background Sound/round_and_round_we_go");
        // The clip order is fixed: the numbers in the trailing comments are the indices used
        // throughout, such as 17 to 22 for the thank-you lines in CorrectAnswer and 23 for a wrong
        // answer, so adding or removing an entry shifts every later step. Entry 16 picks its "her"
        // or "him" variant from cryingChildGenre once, at load time.
        instructionsCompanion = new List<AudioClip>
        {
            vfs.Get<AudioClip>("companion_the_party_welcome_message"), //0
            vfs.Get<AudioClip>("companion_the_party_help_me_understand_my_emotions"), //1
            vfs.Get<AudioClip>("companion_the_party_have_you_felt_shame"), //2
            vfs.Get<AudioClip>("companion_the_party_what_you_dit_to_overcome"), //3
            vfs.Get<AudioClip>("companion_the_party_what_to_do_when_meet_new_friends"), //4
            vfs.Get<AudioClip>("companion_the_party_im_upset_dont_know_what_to_do"), //5
            vfs.Get<AudioClip>("companion_the_party_what_to_do_stop_being_upset"), //6
            vfs.Get<AudioClip>("companion_the_party_what_must_to_do"), //7
            vfs.Get<AudioClip>("companion_the_party_carrot_cake"), //8
            vfs.Get<AudioClip>("companion_the_party_carrot_cake_never_tasted"), //9
            vfs.Get<AudioClip>("companion_the_party_walk_and_enjoy"), //10
            vfs.Get<AudioClip>("companion_the_party_waiting_play_football"), //11
            vfs.Get<AudioClip>("companion_the_party_help_pinnata_to_get_candies"), //12
            vfs.Get<AudioClip>("companion_the_party_touch_pinnata_to_get_candies"), //13
            vfs.Get<AudioClip>("companion_the_party_sing_happy_birthday"), //14
            vfs.Get<AudioClip>("companion_the_party_happy_birthday"), //15
            vfs.Get<AudioClip>("companion_the_party_ohh_child_no_candies_" + (cryingChildGenre.activeSelf ? "her" : "him")), //16
            vfs.Get<AudioClip>("companion_the_party_thanks_im_not_ashamed_now"), //17
            vfs.Get<AudioClip>("companion_the_party_thanks_now_i_have_new_friends"), //18
            vfs.Get<AudioClip>("companion_the_party_thanks_be_patient_and_share_w_friends"), //19
            vfs.Get<AudioClip>("companion_the_party_share_w_others_is_better"), //20
            vfs.Get<AudioClip>("companion_dare_to_taste_new_flavors"), //21
            vfs.Get<AudioClip>("companion_the_party_thanks_eat_everything"), //22
            vfs.Get<AudioClip>("companion_the_party_think_and_try_again"), //23
        };

        audioSrc.Play(); // toca o som ambiente
    }

    /// <summary>
    /// Places the banner at the top or bottom, passes messageId to SetDobleLineSize and shows it
    /// for duration. Callers fetch the text by the clip's name, so clip and text stay paired.
    /// </summary>
    public void ShowCompanionBanner(AudioClip clip, string messageId, bool playWithCompanion, float duration = 0f,
        bool showInTop = true)
    {
        if (showInTop)
        {
            ViewManager.instance.bannerCompanion.PutInTop();
        }
        else
        {
            ViewManager.instance.bannerCompanion.PutInBottom();
        }

        ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
        ViewManager.instance.bannerCompanion.ShowMessage(duration, false);

        // The clip plays through the companion's Say when playWithCompanion is set, otherwise
        // through AudioManager.
        if (playWithCompanion)
        {
            companionScr.Say(clip);
        }
        else
        {
            AudioManager.instance.PlayClip(clip);
        }

    }

    private void CreateClickButtons(GameObject buttonModelAfirmative, GameObject buttonModelNegative,
        Vector3[] positions)
    {
        // Builds the yes/no buttons of question 0. Row 0 is cloned before DisorderOptions, so
        // whatever order that call leaves applies to the copy only. The loop runs over positions,
        // so it needs at least positions.Length ids, two here.
        var buttonNames = (string[]) BUTTON_ANSWER_IDS[0].Clone();
        ActivityManager.DisorderOptions(buttonNames);

        for (var i = 0; i < positions.Length; i++)
        {
            var btnAnswerId = buttonNames[i];
            // The green model and the yes label go to ashamed_yes; any other id gets the red model
            // and the no label.
            var yesResponse = btnAnswerId == "ashamed_yes";

            var go = Instantiate(yesResponse ? buttonModelAfirmative : buttonModelNegative, buttonsParent);
            currentBtns.Add(go);

            var goTransform = go.transform;
            goTransform.localPosition = positions[i];

            currentButtonsScaleOnClickScr.Add(goTransform.GetComponent<ScaleOnClick>());
            currentButtonsAnimations.Add(goTransform.GetComponentInChildren<ButtonBasicsAnimations.ButtonBasicsAnimations>());

            // Index i reaches the entries just added only because the lists were empty when the
            // loop began, as DestroyButtons leaves them.
            currentButtonsScaleOnClickScr[i].id = btnAnswerId;
            currentButtonsScaleOnClickScr[i].actionOnPointerDown = ButtonDown;
            currentButtonsScaleOnClickScr[i].actionOnPointerUp = ButtonDownReleased;
            currentButtonsScaleOnClickScr[i].actionOnPointerClick = ButtonClicked;

            go.GetComponentInChildren<TextMesh>().text =
                yesResponse ? DataManager.instance.GetTextUI("ui_yes") : DataManager.instance.GetTextUI("ui_no");
        }
        
        // Once the buttons exist, the arrow hint is shown and EnableOrientationMan(false) stops
        // gyro control and aims the camera at the UI; CorrectAnswer hides the hint and turns gyro
        // control back on.
        gyroArrowHint.SetActive(true);
        EnableOrientationMan(false);
    }
    

    private IEnumerator CreateDraggableButtons(GameObject buttonModel, Vector3[] positions, int questionsIndex)
    {
        // Builds the draggable answers of question questionsIndex at the given positions from a
        // reordered clone of that row, as in CreateClickButtons. Each button speaks its answer
        // when grabbed, previews its icon in the bubble while dragged over it, and is validated
        // when released.
        var buttonNames = (string[]) BUTTON_ANSWER_IDS[questionsIndex].Clone();
        ActivityManager.DisorderOptions(buttonNames);

        for (var i = 0; i < positions.Length; i++)
        {
            var instance = Instantiate(buttonModel, buttonsParent);
            currentBtns.Add(instance);

            var instanceTransform = instance.transform;
            instanceTransform.localPosition = positions[i];

            currentButtonsScaleOnClickScr.Add(instanceTransform.GetComponent<ScaleOnClick>());
            currentButtonsAnimations.Add(instanceTransform.GetComponentInChildren<ButtonBasicsAnimations.ButtonBasicsAnimations>());

            currentButtonsScaleOnClickScr[i].id = buttonNames[i];
            currentButtonsScaleOnClickScr[i].actionOnPointerDown = ButtonDown;
            currentButtonsScaleOnClickScr[i].actionOnPointerUp = ButtonDownReleased;

            var btnAnswerScr = instance.GetComponent<Drag3DSimple>();
            btnAnswerScr.id = buttonNames[i];
            btnAnswerScr.SetRayZPos(companionBubbleDialogue.transform);
            btnAnswerScr.actionOnMouseDown = btnDragged =>
            {
                companionScr.Say(GetButtonAudioClip(btnDragged.id));
            };
            // Releasing always sends the button back first; ValidateDraggedAnswer then reads the
            // hits of the last drag raycast to decide.
            btnAnswerScr.actionOnMouseUp = btnDragged =>
            {
                btnDragged.ReturnToInitialPosition();
                ValidateDraggedAnswer(btnDragged);
            };
            // Each drag frame casts a 3D ray and checks whether any hit collider belongs to
            // companionBubbleDialogue, which needs a collider on that GameObject, added further
            // down. Over the bubble a preview starts once; moving off it undoes the preview.
            btnAnswerScr.actionOnMouseDrag = btnDragged =>
            {
                btnDragged.Trigger3DRaycast();
                var draggedOverContainer = false;
                if (btnDragged.lastHits3D != null)
                {
                    for (var j = 0; j < btnDragged.lastHits3D.Count(); j++)
                    {
                        var col3d = btnDragged.lastHits3D[j].collider;
                        if (col3d.gameObject.Equals(companionBubbleDialogue))
                        {
                            draggedOverContainer = true;
                        }
                    }
                }

                if (draggedOverContainer)
                {
                    if (!alreadyInPreview)
                    {
                        if (animatingPreviewAnswer != null)
                        {
                            StopCoroutine(animatingPreviewAnswer);
                        }

                        animatingPreviewAnswer = AnimatePreviewAnswer(btnDragged);
                        StartCoroutine(animatingPreviewAnswer);
                    }
                }
                else
                {
                    RemovePreviewBtnAnswer();
                }
            };

            // The icon sprite is loaded by name from the UI folder; the name comes from
            // GetIconSpriteId.
            var iconId = GetIconSpriteId(buttonNames[i]);
            instanceTransform.Find("Container/Wrapper/Icon").GetComponent<SpriteRenderer>().sprite
                = vfs.Get<Sprite>("UI/" + iconId);
        }

        // The bubble is cleared of the previous question and plays its scale animation toward the
        // target scale, which SetFreeWalk sets per area.
        bubbleDialoguePositionScr.enabled = true;
        ResetBubbleDialogue();
        companionBubbleDialogueScaleAnim.SetAnimToTarget();

        // The bubble's BoxCollider is added after a 1 second wait, once the bubble is shown, with
        // a size and center fixed in its local space; ResetBubbleDialogue destroys it again before
        // the next question.
        yield return new WaitForSeconds(1f);

        bubbleDialogueCollider = companionBubbleDialogue.AddComponent<BoxCollider>();
        bubbleDialogueCollider.size = new Vector3(3.06f, 1.92f, 0.2f);
        bubbleDialogueCollider.center = new Vector3(1.39f, 1.32f, 0f);
        
        gyroArrowHint.SetActive(true);
        EnableOrientationMan(false);
    }

    

    private void ResetBubbleDialogue()
    {
        // Clears what the previous draggable question left in the bubble: its collider, any
        // preview, and the icon of the last correct answer, which stays parented under the bubble
        // after CorrectAnswer.
        if (bubbleDialogueCollider != null)
        {
            Destroy(bubbleDialogueCollider);
        }

        // RemovePreviewBtnAnswer has to run before the icon is destroyed, since it still moves and
        // rescales btnInPreviewIconTransform; by now the old button may already be gone, which its
        // null checks cover.
        RemovePreviewBtnAnswer();

        if (btnInPreviewIconTransform != null)
        {
            Destroy(btnInPreviewIconTransform.gameObject);
        }

        bubbleDialogueContainer.color = emptyBubbleDialogueColor;
    }

    private IEnumerator AnimatePreviewAnswer(Drag3DSimple draggedBtn)
    {
        // Moves the dragged button's icon into the bubble over 0.25 seconds and fades the button
        // and the bubble text out. The icon's start scale and the button's container and wrapper
        // renderers are stored first, so RemovePreviewBtnAnswer can put everything back.
        alreadyInPreview = true;

        btnInPreview = draggedBtn;

        var btnPreviewTransform = btnInPreview.transform;

        btnInPreviewIconTransform = btnPreviewTransform.Find("Container/Wrapper/Icon");

        Vector3 btnIconPosition = btnInPreviewIconTransform.position;
        Vector3 btnIconScale = btnInPreviewIconTransform.localScale;

        initialScalebtnInPreviewIconTransform = btnInPreviewIconTransform.localScale;

        btnInPreviewContainer = btnPreviewTransform.Find("Container").GetComponent<SpriteRenderer>();
        btnInPreviewWrapper = btnPreviewTransform.Find("Container/Wrapper").GetComponent<SpriteRenderer>();

        // The icon is reparented under the bubble, so it survives when DestroyButtons later
        // destroys its button.
        btnInPreviewIconTransform.SetParent(bubbleDialogueIconContainer.transform);

        var interpolator = 0.0f;
        var duration = 0.25f;
        // The interpolator grows by frame time over 0.25 seconds; at 60 frames per second it steps
        // about 0.067 per frame and reaches 1 after 15 frames. The icon ends at the bubble icon's
        // position with 1.5 times its scale.
        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / duration;

            btnInPreviewIconTransform.position =
                Vector3.Lerp(btnIconPosition, bubbleDialogueIcon.transform.position, interpolator);
            btnInPreviewIconTransform.localScale = Vector3.Lerp(btnIconScale,
                bubbleDialogueIcon.transform.localScale * 1.5f, interpolator);

            btnInPreviewContainer.color = Color.Lerp(btnShadowColor, btnShadowColorTransp, interpolator);
            btnInPreviewWrapper.color = Color.Lerp(btnColor, btnColorTransp, interpolator);

            bubbleDialogueIconContainer.color = Color.Lerp(bubbleIconContainerNormalColor,
                bubbleIconContainerHighlightedColor, interpolator);
            bubbleDialogueTxt.color = Color.Lerp(btnColor, btnColorTransp, interpolator);

            yield return null;
        }
    }

    private IEnumerator AnimateCorrectAnswer()
    {
        // Played on a correct drop: over 0.5 seconds the icon settles to iconCorrectAnswerScale,
        // the bubble lines and icon frame fade out, and the bubble turns from
        // emptyBubbleDialogueColor to white.
        var interpolator = 0.0f;
        var duration = 0.5f;
        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / duration;
            btnInPreviewIconTransform.localScale = Vector3.Lerp(bubbleDialogueIcon.transform.localScale,
                iconCorrectAnswerScale, interpolator);
            bubbleDiagogueLines.color = Color.Lerp(btnColor, btnColorTransp, interpolator);
            bubbleDialogueIconContainer.color = Color.Lerp(bubbleIconContainerHighlightedColor, btnColorTransp,
                interpolator);
            bubbleDialogueContainer.color = Color.Lerp(emptyBubbleDialogueColor, Color.white, interpolator);
            yield return null;
        }
    }

    private void RemovePreviewBtnAnswer()
    {
        // Undoes AnimatePreviewAnswer: stops it, moves the icon back under the button wrapper at
        // local zero with its stored scale, and restores the colours. With no preview active,
        // stopping the coroutine is all it does.
        if (animatingPreviewAnswer != null)
        {
            StopCoroutine(animatingPreviewAnswer);
        }

        if (alreadyInPreview)
        {
            // The wrapper and container checks cover a button already destroyed by DestroyButtons;
            // in that case the icon stays under the bubble and is only reset in place.
            if (btnInPreviewWrapper != null)
            {
                btnInPreviewIconTransform.SetParent(btnInPreviewWrapper.transform);
                btnInPreviewWrapper.color = btnColor;
            }

            btnInPreviewIconTransform.localPosition = new Vector3(0f, 0f, 0f);
            btnInPreviewIconTransform.localScale = initialScalebtnInPreviewIconTransform;

            if (btnInPreviewContainer != null)
            {
                btnInPreviewContainer.color = btnShadowColor;
            }

            bubbleDialogueIconContainer.color = bubbleIconContainerNormalColor;
            bubbleDialogueTxt.color = btnColor;

            alreadyInPreview = false;
        }
    }

    //---------------------------------------------
    //               BUTTON CALLBACKS
    //---------------------------------------------
    private void ButtonDown(ScaleOnClick buttonScaleOnClickScr)
    {
        // Pressing any button stills every button's idle animation and has the companion say that
        // answer's clip; releasing brings the heartbeat idle back for all of them.
        for (var i = 0; i < currentButtonsAnimations.Count; i++)
        {
            currentButtonsAnimations[i].SetIdleStatic();
        }
        
        companionScr.Say(GetButtonAudioClip(buttonScaleOnClickScr.id));
    }

    private void ButtonDownReleased(ScaleOnClick buttonScaleOnClickScr)
    {
        for (var i = 0; i < currentButtonsAnimations.Count; i++)
        {
            currentButtonsAnimations[i].SetIdleHeartbeat();
        }
    }
    
    private void ButtonClicked(ScaleOnClick buttonScaleOnClickScr)
    {
        Debug.Log("Button Clicked");

        var answerID = buttonScaleOnClickScr.id;
        ValidateAnswer(answerID);
    }

    private void ValidateAnswer(string answerID)
    {
        Debug.Log("Validating Answer");
        
        // Click answers are checked against the accepted ids of the current question, and both
        // outcomes run as coroutines.
        if (BUTTON_ANSWER_IDS_CORRECT[currentQuestionsIndex].Contains(answerID))
        {
            Debug.Log("Correct Answer");
            StartCoroutine(CorrectAnswer(answerID));
        }
        else
        {
            Debug.Log("Incorrect Answer");
            StartCoroutine(WrongAnswer(answerID));
        }
    }

    private void ValidateDraggedAnswer(Drag3DSimple btnDragged)
    {
        Debug.Log("Validating dragged answer");
        
        var draggedOverContainer = false;
        var correctAnswer = false;
        // Looks for the bubble among the hits of the last drag raycast and stops at the first such
        // hit. A correct id dropped there runs CorrectAnswer and a wrong one runs WrongAnswer; a
        // drop anywhere else changes nothing, so the button can simply be dragged again.
        for (var i = 0; i < btnDragged.lastHits3D.Count(); i++)
        {
            Debug.Log("Hits: " + btnDragged.lastHits3D[i].collider.gameObject.name);
            var col3d = btnDragged.lastHits3D[i].collider;
            if (col3d.gameObject.Equals(companionBubbleDialogue))
            {
                Debug.Log("Dropped over the dialogue");
                draggedOverContainer = true;
                if (BUTTON_ANSWER_IDS_CORRECT[currentQuestionsIndex].Contains(btnDragged.id))
                {
                    Debug.Log("Correct dropped on bubble");
                    correctAnswer = true;
                }
                break;
            }
        }

        if (correctAnswer)
        {
            Debug.Log("Correct Answer");
            StartCoroutine(CorrectAnswer(btnDragged.id));
        }
        else if(draggedOverContainer)
        {
            Debug.Log("Incorrect Answer");
            StartCoroutine(WrongAnswer(btnDragged.id));
        }
    }

    private IEnumerator CorrectAnswer(string btnId)
    {
        // Gyro control is turned back on first; before any waiting, the answer is recorded, the
        // button colliders are disabled, the arrow hint is hidden and the progress bar advances.
        // Later the thank-you lines play and SetNextQuest moves on.
        EnableOrientationMan(true);
        
        RegisterAC(btnId, true);

        DisableButtonColliders();
        gyroArrowHint.SetActive(false);

        // Question 0 gets no success sound and no congratulation; it only waits 4 seconds further
        // down.
        if (currentQuestionsIndex > 0)
        {
            AudioManager.instance.PlaySuccessSound();
        }

        ActivityManager.instance.bar.Increase();

        // The collider exists only for draggable questions, so the bubble animation is skipped for
        // the yes/no buttons.
        if (bubbleDialogueCollider != null)
        {
            StartCoroutine(AnimateCorrectAnswer());
        }

        // At least 1.5 seconds pass below before SetNextQuest, and CreateDraggableQuestion waits
        // one more second, so DestroyButtons, which needs 2 seconds, has cleared the lists before
        // new buttons are built.
        StartCoroutine(DestroyButtons());

        yield return new WaitForSeconds(0.5f);

        if (currentQuestionsIndex > 0)
        {
            PlayCongratsSound();
            yield return new WaitForSeconds(ActivityManager.instance.audioCompanion.clip.length + 1f);

            var instructionIndex = -1;
            var duration = 0f;
            // Thank-you line for the question just answered: indices 1 to 5 map to clips 17 to 21.
            // Each banner stays up for its clip length plus 3 seconds, while the coroutine waits
            // only for the clip length.
            switch (currentQuestionsIndex)
            {
                case 1:
                    instructionIndex = 17;
                    duration = instructionsCompanion[instructionIndex].length + 3f;
                    break;
                case 2:
                    instructionIndex = 18;
                    duration = instructionsCompanion[instructionIndex].length + 3f;
                    break;
                case 3:
                    instructionIndex = 19;
                    duration = instructionsCompanion[instructionIndex].length + 3f;
                    break;
                case 4:
                    instructionIndex = 20;
                    duration = instructionsCompanion[instructionIndex].length + 3f;
                    break;
                case 5:
                    instructionIndex = 21;
                    duration = instructionsCompanion[instructionIndex].length + 3f;
                    break;
            }

            if (instructionIndex != -1)
            {
                ShowCompanionBanner(instructionsCompanion[instructionIndex],
                    DataManager.instance.GetTextActivities(instructionsCompanion[instructionIndex].name), true,
                    duration);
                
                yield return new WaitForSeconds(instructionsCompanion[instructionIndex].length);
                
                if (currentQuestionsIndex == 5)
                {
                    instructionIndex = 22;
                    yield return new WaitForSeconds(1f);

                    duration = instructionsCompanion[instructionIndex].length + 3f;
                    ShowCompanionBanner(instructionsCompanion[instructionIndex],
                        DataManager.instance.GetTextActivities(instructionsCompanion[instructionIndex].name), true,
                        duration);
                    
                    yield return new WaitForSeconds(instructionsCompanion[instructionIndex].length);
                }
            }
        }
        else
        {
            yield return new WaitForSeconds(4f);
        }

        // The bubble scales back down before SetNextQuest moves on.
        companionBubbleDialogueScaleAnim.SetAnimToOrigin();
        SetNextQuest();
    }

    private IEnumerator WrongAnswer(string btnId)
    {
        // Records the wrong attempt, plays the error sound, pulls a previewed icon back into its
        // button and, half a second later, plays the think-again line (clip 23). The buttons stay
        // active, so the same question can be answered again.
        RegisterAC(btnId, false);
        
        AudioManager.instance.PlayWrongSound();
        RemovePreviewBtnAnswer();

        yield return new WaitForSeconds(0.5f);

        const int index = 23;
        ShowCompanionBanner(instructionsCompanion[index],
            DataManager.instance.GetTextActivities(instructionsCompanion[index].name), false,
            instructionsCompanion[index].length + 3f);
    }

    private void SetNextQuest()
    {
        int questIndex;
        int instructionsIndex;
        // Chooses what follows the question just answered, still using its index, then advances
        // currentQuestionsIndex. Example: after question 2 the companion walks and SetFreeWalk(2)
        // later opens the football area; the index becomes 3, the row that
        // CreateDraggableQuestion(3, ...) then uses.
        switch (currentQuestionsIndex)
        {
            case 0:
                questIndex = 1;
                instructionsIndex = 3;
                StartCoroutine(CreateDraggableQuestion(questIndex, instructionsIndex, 0));
                break;
            case 1:
                questIndex = 2;
                instructionsIndex = 4;
                StartCoroutine(CreateDraggableQuestion(questIndex, instructionsIndex, 0));
                break;
            case 2:
                // After the new-friends question the companion walks to a fixed point while the
                // free walk begins.
                StartCoroutine(SetFreeWalk(currentQuestionsIndex));
                companionMvmtScr.WalkTo(new Vector3(.33f, 0f, -2.53f));
                break;
            case 3:
                StartCoroutine(SetFreeWalk(currentQuestionsIndex));
                // After the football question the companion joins the game at once and the
                // football trigger starts working, while SetFreeWalk(3) later opens the pinata
                // area.
                readyToPlayFootball = true;

                footballPlayers.AddPlayer(companionTransform, rotateToLookBall);
                companionScr.LookTo(footballPlayers.ball);
                break;
            case 4:
                StartCoroutine(AnimateCompanionSharingCandy(currentQuestionsIndex));
                break;
            case 5:
                StartCoroutine(FinishAnimation());
                break;
        }

        currentQuestionsIndex++;
    }

    private IEnumerator SetFreeWalk(int questionIndex)
    {
        // Hands control to the player: PrepareTo3rdPerson starts the camera glide that LateUpdate
        // finishes, the companion's movement is unlocked at speed 2.5, and after a 1 second wait
        // the walk-and-enjoy line plays.
        PrepareTo3rdPerson();
        companionMvmtScr.enabled = true;
        companionMvmtScr.UnlockMovement();
        companionMvmtScr.SetSpeed(2.5f, 0f);
        companionScr.LookTo(camTransform);
        SetCameraRotationLimits(new Vector2(-45f, 15f), new Vector2(1f, -1f));

        yield return new WaitForSeconds(1f);

        const int walkInstructionIndex = 10;
        ShowCompanionBanner(instructionsCompanion[walkInstructionIndex],
            DataManager.instance.GetTextActivities(instructionsCompanion[walkInstructionIndex].name), false,
            instructionsCompanion[walkInstructionIndex].length + 3f);
        // The integer overload of Random.Range excludes its maximum, so the free walk lasts a
        // whole number of seconds from 30 to 59 before the next area opens.
        yield return new WaitForSeconds(Random.Range(30, 60));

        // Opens the trigger area of the next question, points the companion's arrow hint at it,
        // sets the bubble's target scale for that scene and plays the matching hint clip: football
        // 11, pinata 12 or cake 14.
        switch (questionIndex)
        {
            case 2:
                footballArea.gameObject.SetActive(true);
                companionArrowHint.ActivateHint(footballArea.transform);
                companionBubbleDialogueScaleAnim.scaleSizeTarget = 0.8f;

                int instructionIndex = 11;
                ShowCompanionBanner(instructionsCompanion[instructionIndex],
                    DataManager.instance.GetTextActivities(instructionsCompanion[instructionIndex].name), false,
                    instructionsCompanion[instructionIndex].length + 3f);
                break;
            case 3:
                pinhataArea.gameObject.SetActive(true);
                companionArrowHint.ActivateHint(pinhataArea.transform);
                companionBubbleDialogueScaleAnim.scaleSizeTarget = 0.65f;

                instructionIndex = 12;
                ShowCompanionBanner(instructionsCompanion[instructionIndex],
                    DataManager.instance.GetTextActivities(instructionsCompanion[instructionIndex].name), false,
                    instructionsCompanion[instructionIndex].length + 3f);
                break;
            case 4:
                cakeArea.gameObject.SetActive(true);
                companionArrowHint.ActivateHint(cakeArea.transform);
                companionBubbleDialogueScaleAnim.scaleSizeTarget = 0.5f;

                instructionIndex = 14;
                ShowCompanionBanner(instructionsCompanion[instructionIndex],
                    DataManager.instance.GetTextActivities(instructionsCompanion[instructionIndex].name), false,
                    instructionsCompanion[instructionIndex].length + 3f);
                break;
        }
    }

    private IEnumerator CreateDraggableQuestion(int questIndex, int instructionsIndex, int buttonsPositionsIndex, bool playClipsWithCompanion = true)
    {
        // Shared start of every draggable question: after 1 second the question clip and text are
        // shown for the clip length plus 3 seconds, then the buttons for answer row questIndex are
        // built on position row buttonsPositionsIndex. questIndex has to equal
        // currentQuestionsIndex, since validation reads that field.
        yield return new WaitForSeconds(1f);

        ShowCompanionBanner(instructionsCompanion[instructionsIndex],
            DataManager.instance.GetTextActivities(instructionsCompanion[instructionsIndex].name),
            playClipsWithCompanion, instructionsCompanion[instructionsIndex].length + 3f);

        StartCoroutine(CreateDraggableButtons(draggableButtonModel, threeButtonPositions[buttonsPositionsIndex], questIndex));
    }

    private IEnumerator DestroyButtons()
    {
        // Starts the removal animation on every button, then destroys the GameObjects after 2
        // seconds and clears all three lists.
        foreach (var btnAnimScr in currentButtonsAnimations)
        {
            btnAnimScr.DestroyAnimated();
        }

        yield return new WaitForSeconds(2f);

        foreach (var btn in currentBtns)
        {
            Destroy(btn);
        }

        currentBtns.Clear();
        currentButtonsScaleOnClickScr.Clear();
        currentButtonsAnimations.Clear();
    }

    private void DisableButtonColliders()
    {
        // Disables the BoxCollider on each button root right after a correct answer, while the
        // buttons animate out; each button root must carry one.
        foreach (var btn in currentBtns)
        {
            var col = btn.GetComponent<BoxCollider>();
            col.enabled = false;
        }
    }
    
    private IEnumerator UpdateCamera(Vector3 toPos, Quaternion toRot, float fieldOfView)
    {
        // Moves the camera from its current pose to the target over 2 seconds on a smootherstep
        // curve, blending the field of view as well; the UI camera takes the new field of view at
        // once.
        var interpolator = 0.0f;
        var duration = 2f;
        var fromPos = camTransform.position;
        var fromRot = camTransform.rotation;
        var currentFieldOfView = cam.fieldOfView;
        UICamera.fieldOfView = fieldOfView;
        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / duration;
            var smoothInter = LerpUtils.Smootherstep(interpolator);
            camTransform.position = Vector3.Lerp(fromPos, toPos, smoothInter);
            camTransform.rotation = Quaternion.Slerp(fromRot, toRot, smoothInter);
            cam.fieldOfView = Mathf.Lerp(currentFieldOfView, fieldOfView, smoothInter);
            yield return null;
        }
    }

    private void SetCameraIn3rdPerson(bool companionWalks = false)
    {
        // Attaches the camera to the companion at the fixed offset and rotation and turns on the
        // radial follower; the companion can walk only when companionWalks is true.
        camTransform.SetParent(companionTransform);
        camTransform.localPosition = positionFixFollowingCompanion;
        camTransform.localEulerAngles = rotationFixFollowingCompanion;
        cameraRadialPositionOverCompanion.enabled = true;
        companionMvmtScr.enabled = companionWalks;
    }

    private void PrepareTo3rdPerson()
    {
        // Stores the camera's current pose and restarts fixingInterpolator, which makes LateUpdate
        // glide the camera to camera3rdPersonPosition.
        cameraRadialPositionOverCompanion.enabled = false;
        lastCamRot = camTransform.rotation;
        lastCamPos = camTransform.position;
        adjustCameraTo3rdPerson = true;
        fixingInterpolator = 0f;
    }

    private void LateUpdate()
    {
        // Camera glide to the third-person pose, eased over fixingCameraDuration (2 seconds). The
        // start pose is the stored one, while the target is read every frame, so the glide follows
        // a moving camera3rdPersonPosition.
        if (fixingInterpolator < 1f)
        {
            fixingInterpolator += Time.deltaTime / fixingCameraDuration;
            var interpolation = LerpUtils.EaseOut(fixingInterpolator);
            camTransform.rotation = Quaternion.Slerp(lastCamRot, camera3rdPersonPosition.rotation, interpolation);
            camTransform.position = Vector3.Lerp(lastCamPos, camera3rdPersonPosition.position, interpolation);
            // The field of view lerps from its current value rather than a stored start, so it
            // closes in on 60 faster than the pose does.
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, 60, interpolation);

            // Within 0.1 degrees and 0.01 units of the target, the camera is parented to the
            // companion and the companion may walk.
            if (Quaternion.Angle(camTransform.rotation, camera3rdPersonPosition.rotation) < .1f &&
                Vector3.Distance(camTransform.position, camera3rdPersonPosition.position) < .01f)
            {
                adjustCameraTo3rdPerson = false;
                SetCameraIn3rdPerson(true);
            }
        }
    }

    private void SetCameraInHistoryMode()
    {
        // Detaches the camera from the companion so UpdateCamera can place it at fixed viewpoints.
        camTransform.SetParent(world);
        cameraRadialPositionOverCompanion.enabled = false;
    }
    
    private void SetCameraRotationLimits(Vector2 x, Vector2 y)
    {
        // X and Y angle limits for gyro control: (-45, 15) and (1, -1) while following the
        // companion, and (-45, 45) for X at the question areas.
        cameraGyroCtrl.LimitAngleX = x;
        cameraGyroCtrl.LimitAngleY = y;
    }

    private IEnumerator Intro()
    {
        // Opening sequence. The companion walks slowly, with movement locked, to its first spot
        // while mom turns toward it and speaks the welcome after 4 seconds; the coroutine waits
        // there until CompanionMovementFinished sets hiddenBehindMom.
        SetCameraIn3rdPerson();
        cameraRadialPositionOverCompanion.enabled = true;
        cameraRadialPositionOverCompanion.radius = positionFixFollowingCompanion.z;
        SetCameraRotationLimits(new Vector2(-45f, 15f), new Vector2(1f, -1f));
        companionMvmtScr.enabled = true;
        companionMvmtScr.LockMovement();
        companionMvmtScr.SetSpeed(.65f, 0f);
        companionMvmtScr.WalkTo(new Vector3(1.33f, 0f, 3.03f));
        companionMvmtScr.movementFinished = CompanionMovementFinished;
        maRotationScr.target = companionTransform;
        maRotationScr.enabled = true;
        maSpeakScr.PlayAudioClipDelayed(instructionsCompanion[0], 4f);

        yield return new WaitUntil(() => hiddenBehindMom);
        
        companionScr.LookTo(camTransform);
        companionMvmtScr.enabled = false;
        companionScr.SetSad();

        // The camera leaves the companion for viewpoint 0 while the companion keeps turning to
        // face it, and mom turns to the first viewing area.
        cameraRadialPositionOverCompanion.enabled = false;
        companionRotationScr.target = camTransform;
        maRotationScr.target = viewingAreas[0];
        companionRotationScr.enabled = true;
        companionRotationScr.lockXEuler = true;
        SetCameraInHistoryMode();
        cameraGyroCtrl.enabled = false;

        int pos = 0;
        StartCoroutine(UpdateCamera(cameraPositions.positions[pos],
            Quaternion.Euler(cameraRotations.rotations[pos]), 45f));

        yield return new WaitForSeconds(2f);
        ShowCompanionBanner(instructionsCompanion[1],
            DataManager.instance.GetTextActivities(instructionsCompanion[1].name), true);
        yield return new WaitForSeconds(4f);

        pos = 1;
        StartCoroutine(UpdateCamera(cameraPositions.positions[pos],
            Quaternion.Euler(cameraRotations.rotations[pos]), 45f));

        yield return new WaitForSeconds(3f);
        ShowCompanionBanner(instructionsCompanion[2],
            DataManager.instance.GetTextActivities(instructionsCompanion[2].name), true,
            instructionsCompanion[2].length + 3f);
        yield return new WaitForSeconds(2.5f);

        // Question 0 begins here: the yes/no buttons appear and the companion turns toward mom.
        CreateClickButtons(clickableButtonModelGreen, clickableButtonModelRed, twoButtonPositions);
        SetCameraRotationLimits(new Vector2(-45f, 15f), new Vector2(1f, -1f));
        companionRotationScr.target = companionMa.transform;

        yield return new WaitForSeconds(2.5f); 

        companionRotationScr.enabled = false;
        // Clearing movementFinished keeps later arrivals from reaching CompanionMovementFinished;
        // each question area installs its own handler.
        companionMvmtScr.movementFinished = null;
    }

    private void CompanionMovementFinished(CharacterMovementSimple character)
    {
        hiddenBehindMom = true;
    }

    private string GetIconSpriteId(string buttonRefId)
    {
        var spriteName = "";
        // Maps an answer id to an icon sprite name under UI/. Every id in rows 1 to 5 of
        // BUTTON_ANSWER_IDS has a case, and ignore_child and new_friends_do_nothing share one
        // icon; the yes/no ids have none, since their buttons carry text.
        switch (buttonRefId)
        {
            case "ashamed_forget_ask_parents_help":
                spriteName = "icon_intra_talk_parents";
                break;
            case "ashamed_forget_play_with_children":
                spriteName = "icon_intra_share_others";
                break;
            case "ashamed_forget_dont_play":
                spriteName = "icon_intra_dont_share";
                break;
            case "new_friends_do_greet":
                spriteName = "icon_intra_say_hi";
                break;
            case "new_friends_do_nothing":
                spriteName = "icon_intra_dont_say_hi";
                break;
            case "new_friends_do_smile_and_play":
                spriteName = "icon_intra_happy";
                break;
            case "upset_wait_turn":
                spriteName = "icon_intra_wait_turn";
                break;
            case "upset_leave_and_dont_play":
                spriteName = "icon_intra_get_out";
                break;
            case "upset_enjoy_moment":
                spriteName = "icon_intra_celebrate_happy";
                break;
            case "ignore_child":
                spriteName = "icon_intra_dont_say_hi";
                break;
            case "share_candies":
                spriteName = "icon_intra_share_candies";
                break;
            case "i_dont_know":
                spriteName = "icon_intra_confused";
                break;
            case "try_new_flavors":
                spriteName = "icon_intra_try_new_flavor";
                break;
            case "dont_taste":
                spriteName = "icon_intra_dont_try_anything";
                break;
            case "dont_eat":
                spriteName = "icon_intra_disgust";
                break;
        }

        return spriteName;
    }

    private AudioClip GetButtonAudioClip(string buttonRefId)
    {
        AudioClip clip = null;
        // Loads the spoken clip for an answer id through vfs on every call; an id with no case
        // returns null.
        switch (buttonRefId)
        {
            case "ashamed_yes":
                clip = vfs.Get<AudioClip>("yes");
                break;
            case "ashamed_no":
                clip = vfs.Get<AudioClip>("no");
                break;
            case "ashamed_forget_ask_parents_help":
                clip = vfs.Get<AudioClip>("companion_the_party_ask_my_parents_for_help");
                break;
            case "ashamed_forget_play_with_children":
                clip = vfs.Get<AudioClip>("companion_the_party_play_with_other_children");
                break;
            case "ashamed_forget_dont_play":
                clip = vfs.Get<AudioClip>("companion_the_party_dont_play_and_lose_fun");
                break;
            case "new_friends_do_greet":
                clip = vfs.Get<AudioClip>("companion_the_party_say_hi_and_introduce_myself");
                break;
            case "new_friends_do_nothing":
                clip = vfs.Get<AudioClip>("companion_the_party_dont_say_hi");
                break;
            case "new_friends_do_smile_and_play":
                clip = vfs.Get<AudioClip>("companion_the_party_smile_and_play");
                break;
            case "upset_wait_turn":
                clip = vfs.Get<AudioClip>("companion_the_party_wait_turn");
                break;
            case "upset_leave_and_dont_play":
                clip = vfs.Get<AudioClip>("companion_the_party_leave_and_dont_play");
                break;
            case "upset_enjoy_moment":
                clip = vfs.Get<AudioClip>("companion_the_party_enjoy_the_moment");
                break;
            case "ignore_child":
                clip = vfs.Get<AudioClip>("companion_the_party_ignore_child");
                break;
            case "share_candies":
                // The share_candies clip follows cryingChildGenre as it is at the moment of the
                // call.
                var pathHerHim = "companion_the_party_share_candies_with_" + (cryingChildGenre.activeSelf ? "her" : "him");
                clip = vfs.Get<AudioClip>(pathHerHim);
                break;
            case "i_dont_know":
                clip = vfs.Get<AudioClip>("companion_the_party_dont_know_what_to_do");
                break;
            case "try_new_flavors":
                clip = vfs.Get<AudioClip>("companion_the_party_try_new_flavors");
                break;
            case "dont_taste":
                clip = vfs.Get<AudioClip>("companion_the_party_dont_taste_cake");
                break;
            case "dont_eat":
                clip = vfs.Get<AudioClip>("companion_the_party_dont_eat_cake");
                break;
        }

        return clip;
    }
    
    private void DebugInitialValues()
    {
        // Jumps straight to the cake step: third-person camera with walking enabled,
        // currentQuestionsIndex set to 5, and ShowCakeQuestion called with a null GameObject,
        // which that method does not read.
        SetCameraIn3rdPerson();
        SetCameraRotationLimits(new Vector2(-45f, 15f), new Vector2(1f, -1f));
        companionMvmtScr.enabled = true;

        currentQuestionsIndex = 5;
        ShowCakeQuestion(null);
    }

    private IEnumerator CompanionMoved()
    {
        var interpolator = 0f;
        // Turns the camera for about one second toward the companion's movement target, taking the
        // target's yaw with the fixed pitch from rotationFixFollowingCompanion. Gyro control is
        // switched off for the turn.
        cameraGyroCtrl.enabled = false;

        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime;

            var lookRotation = Quaternion.LookRotation(companionMvmtScr.GetMovementTargetPosition() - camTransform.position);
            var toRotationEuler = lookRotation.eulerAngles;
            toRotationEuler.x = rotationFixFollowingCompanion.x;
            var toRotationEulerFinal = toRotationEuler;
            toRotationEulerFinal.x = camTransform.eulerAngles.x;
            toRotationEulerFinal.y = camTransform.eulerAngles.y;
            // Slerping from the current rotation by deltaTime times 10 covers a fixed share of the
            // remaining angle each frame, about 17% at 60 frames per second, so the turn slows as
            // it nears the target.
            camTransform.rotation = Quaternion.Slerp(camTransform.rotation,
                Quaternion.Euler(toRotationEuler), Time.deltaTime * 10f);

            yield return null;
        }
    }

    private void ShowFootballAreaQuestion(GameObject go)
    {
        // Runs once when the companion enters the football area: the trigger object is destroyed
        // so it cannot fire again, the companion is locked and walked to footballStayArea, and the
        // camera moves to viewpoint 2 with wider yaw limits.
        Destroy(footballArea.gameObject);
        companionMvmtScr.LockMovement();
        companionArrowHint.DeativateHint();

        companionMvmtScr.WalkTo(footballStayArea.position);
        // On arrival the companion faces the camera, and the one-shot handler removes itself
        // before the question starts.
        companionMvmtScr.movementFinished = character =>
        {
            companionRotationScr.enabled = true;
            companionRotationScr.target = camTransform;
            companionScr.LookTo(camTransform);
            companionMvmtScr.movementFinished = null;

            StartCoroutine(CompanionOnFootballArea());
        };

        SetCameraInHistoryMode();
        const int pos = 2;
        StartCoroutine(UpdateCamera(cameraPositions.positions[pos],
            Quaternion.Euler(cameraRotations.rotations[pos]), 60f));
        SetCameraRotationLimits(new Vector2(-45f, 45f), new Vector2(1f, -1f));
    }

    private IEnumerator CompanionOnFootballArea()
    {
        // The companion speaks the upset line, then question 3 uses position row 1, with its clip
        // played through AudioManager instead of the companion.
        int instructionIndex = 5;
        ShowCompanionBanner(instructionsCompanion[instructionIndex],
            DataManager.instance.GetTextActivities(instructionsCompanion[instructionIndex].name), true);

        yield return new WaitForSeconds(instructionsCompanion[instructionIndex].length + 1f);
        
        int questIndex = 3;
        instructionIndex = 6;
        int buttonsPositionsIndex = 1;
        StartCoroutine(CreateDraggableQuestion(questIndex, instructionIndex, buttonsPositionsIndex, false));

        companionRotationScr.enabled = false;
    }

    private void ShowPinhataQuestion(GameObject go)
    {
        // Same pattern as the football area, for the pinata: one-shot trigger, walk to
        // pinhataStayArea, viewpoint 3.
        Destroy(pinhataArea.gameObject);
        companionMvmtScr.LockMovement();
        companionArrowHint.DeativateHint();

        companionMvmtScr.WalkTo(pinhataStayArea.position);
        companionMvmtScr.movementFinished = character =>
        {
            companionRotationScr.enabled = true;
            companionRotationScr.target = pinhataScr.pinnataParts[0].transform;
            companionScr.LookTo(pinhataScr.pinnataParts[0].transform);
            companionMvmtScr.movementFinished = null;

            StartCoroutine(CompanionOnPinhataArea());
            // Hits on the pinata count only after the companion has arrived and faces it.
            pinhataScr.ableToDecreaseHits = true;
        };

        SetCameraInHistoryMode();
        const int pos = 3;
        StartCoroutine(UpdateCamera(cameraPositions.positions[pos],
            Quaternion.Euler(cameraRotations.rotations[pos]), 60f));
        SetCameraRotationLimits(new Vector2(-45f, 45f), new Vector2(1f, -1f));
    }

    private IEnumerator CompanionOnPinhataArea()
    {
        // After 1 second the touch-the-pinata hint plays, the Pinhata script is enabled, and its
        // onBroke starts AnimatePinhataDown.
        yield return new WaitForSeconds(1f);

        int instructionIndex = 13;
        ShowCompanionBanner(instructionsCompanion[instructionIndex],
            DataManager.instance.GetTextActivities(instructionsCompanion[instructionIndex].name), false,
            instructionsCompanion[instructionIndex].length + 3f);
        pinhataScr.enabled = true;
        pinhataScr.onBroke = delegate { StartCoroutine(AnimatePinhataDown()); };
    }

    public void PlayCongratsSound()
    {
        // Advances ActivityManager to its next congratulation and plays the clip it leaves in
        // audioCompanion; CorrectAnswer then waits for that same clip's length.
        ActivityManager.instance.NextCongrat();
        AudioManager.instance.PlayClip(ActivityManager.instance.audioCompanion.clip);
    }
    
    private IEnumerator AnimatePinhataDown()
    {
        // Pinata payoff and setup of question 4: the candies burst out, everyone grabs from the
        // ground, the candies shrink away and reappear two per child in the children's hands, then
        // the crying child is shown and the question starts.
        CreateCandiesOnPinnata();

        AudioManager.instance.PlaySuccessSound();
        yield return new WaitForSeconds(0.5f);

        PlayCongratsSound();

        yield return new WaitForSeconds(1.5f);
        companionScr.GrabFromGround();

        // The staggered grab below runs in the order DisorderOptions leaves the array, with a
        // random gap of 0.125 to 0.25 seconds between children.
        ActivityManager.DisorderOptions(childrenOnPinnata);

        foreach (var childAnimator in childrenOnPinnata)
        {
            childAnimator.SetTrigger("grab_from_ground");
            childAnimator.SetBool("eyes_happy", true);
            yield return new WaitForSeconds(Random.Range(0.125f, 0.25f));
        }

        companionScr.GetAnimator().SetBool("eyes_happy", true);

        childCryingOnPinnata.SetTrigger("sad");
        childCryingOnPinnata.SetBool("eyes_happy", false);

        yield return new WaitForSeconds(1f);

        // Every candy is made kinematic so physics stops moving it, then scaled to zero over 0.25
        // seconds before being reparented.
        foreach (var candy in candies)
        {
            var candyRigid = candy.GetComponent<Rigidbody>();
            candyRigid.isKinematic = true;
            StartCoroutine(UnityComplements.ScaleAnim(candy.transform, Vector3.zero, 0.25f, LERP_TYPE.LINEAR));
        }

        yield return new WaitForSeconds(0.25f);

        // Of the 40 candies, 0 to 11 are kept for the hands and 12 to 39 are destroyed further
        // down.
        var handCandies = candies.Take(12).ToArray();
        var leftoverCandies = candies.Skip(12).Take((candies.Length)).ToArray();
        // i steps by 2 and i / 2 picks the child: candies 0 and 1 go to the left and right hands
        // of childrenHands[0], and candies 10 and 11 to childrenHands[5], so childrenHands needs
        // at least six entries.
        for (var i = 0; i < 12; i += 2)
        {
            var index = i / 2;
            handCandies[i].transform.SetParent(childrenHands[index].leftHand);
            handCandies[i + 1].transform.SetParent(childrenHands[index].rightHand);
            StartCoroutine(UnityComplements.ScaleAnim(handCandies[i].transform, Vector3.one, 0.25f, LERP_TYPE.LINEAR));
            StartCoroutine(UnityComplements.ScaleAnim(handCandies[i + 1].transform, Vector3.one, 0.25f, LERP_TYPE.LINEAR));

            handCandies[i].transform.localPosition = Vector3.zero;
            handCandies[i + 1].transform.localPosition = Vector3.zero;

            handCandies[i].transform.localRotation = Quaternion.identity;
            handCandies[i + 1].transform.localRotation = Quaternion.identity;
        }

        foreach (var leftoverCandy in leftoverCandies)
        {
            Destroy(leftoverCandy);
        }

        yield return new WaitForSeconds(4f);

        childCryingTears[0].SetActive(true);
        childCryingTears[1].SetActive(true);

        // The companion looks at the crying child's left eye, found by a fixed child path, while
        // the camera moves to viewpoint 5.
        companionScr.LookTo(childCryingOnPinnata.transform.Find(
            "companion_container/body_controller/body/eyes/eye_left"));
        companionScr.GetAnimator().SetBool("eyes_happy", false);

        const int enlargeViewingAreaIndex = 5;
        StartCoroutine(UpdateCamera(cameraPositions.positions[enlargeViewingAreaIndex],
            Quaternion.Euler(cameraRotations.rotations[enlargeViewingAreaIndex]), 60f));

        // Clip 16 is about the crying child; its length plus 1 second later, question 4 starts on
        // position row 2.
        const int inst1 = 16;
        ShowCompanionBanner(instructionsCompanion[inst1],
            DataManager.instance.GetTextActivities(instructionsCompanion[inst1].name), false, 0f);

        yield return new WaitForSeconds(instructionsCompanion[inst1].length + 1f);
        
        int questIndex = 4;
        int instructionIndex = 7;
        int buttonsPositionsIndex = 2;
        StartCoroutine(CreateDraggableQuestion(questIndex, instructionIndex, buttonsPositionsIndex));
    }

    private IEnumerator AnimateCompanionSharingCandy(int nextQuestionIndex)
    {
        // Runs after question 4: the companion walks to shareCandyPosition and hands the first
        // child of its left hand to the crying child, the tears stop and both celebrate. onMove is
        // cleared first so the walk does not swing the camera, and SetCompanionMoveCallback
        // restores it before the next free walk.
        companionRotationScr.enabled = false;
        companionMvmtScr.onMove = null;
        companionMvmtScr.WalkTo(shareCandyPosition.position);
        var sharingCompleted = false;
        companionMvmtScr.movementFinished = character =>
        {
            companionScr.LeftHandUp();
            sharingCompleted = true;
            companionMvmtScr.movementFinished = null;
        };

        // The arrival handler raises the local flag, so the coroutine resumes only after the
        // companion has reached the spot and raised its left hand.
        yield return new WaitUntil(() => sharingCompleted);
        yield return new WaitForSeconds(1f);

        childCryingOnPinnata.SetBool("right_hand_up", true);
        childCryingOnPinnata.GetComponent<RotateTowards>().target = companionTransform;
        var childCryingEyes = childCryingOnPinnata.GetComponentsInChildren<EyeLook>();
        // Both eyes of the crying child look at the companion's left eye.
        childCryingEyes[0].target = childCryingEyes[1].target =
            companionTransform.Find("companion_container/body_controller/body/eyes/eye_left");

        // The first child of the companion's left hand is taken as the candy to share, then moved
        // and rotated onto the crying child's right hand over 0.25 seconds.
        var sharedCandy = companionHands.leftHand.GetChild(0);
        yield return new WaitForSeconds(0.5f);

        sharedCandy.SetParent(childCryingHands.rightHand);

        StartCoroutine(UnityComplements.LocalPositionAnim(sharedCandy, Vector3.zero, 0.25f, LERP_TYPE.LINEAR));
        StartCoroutine(UnityComplements.LocalRotationAnim(sharedCandy, Quaternion.identity, 0.25f, LERP_TYPE.LINEAR));

        yield return new WaitForSeconds(1f);

        companionScr.NormalizeHands();
        // Disabling emission stops new tear particles; the tear objects themselves are destroyed
        // at the end, after a 4 second wait.
        var emissionModule1 = childCryingTears[0].GetComponent<ParticleSystem>().emission;
        emissionModule1.enabled = false;
        var emissionModule2 = childCryingTears[1].GetComponent<ParticleSystem>().emission;
        emissionModule2.enabled = false;
        companionScr.Celebrate();
        childCryingOnPinnata.SetBool("right_hand_up", false);
        childCryingOnPinnata.SetTrigger("celebrate");
        childCryingOnPinnata.SetBool("eyes_happy", true);
        companionScr.GetAnimator().SetBool("eyes_happy", true);

        yield return new WaitForSeconds(4f);

        SetCompanionMoveCallback();
        StartCoroutine(SetFreeWalk(nextQuestionIndex));

        Destroy(childCryingTears[0]);
        Destroy(childCryingTears[1]);
    }

    private void ShowCakeQuestion(GameObject go)
    {
        // Starts the cake question once. Here the collider and the ActionOnTrigger component are
        // destroyed while the area's GameObject stays. Mom and the old man turn to the cake, the
        // children walk over, the camera moves to viewpoint 4 and the candles are lit.
        Destroy(cakeArea.GetComponent<BoxCollider>());
        Destroy(cakeArea);

        maRotationScr.target = oldmanRotationScr.target = cake.transform;

        companionMvmtScr.LockMovement();
        companionArrowHint.DeativateHint();

        companionMvmtScr.WalkTo(cakeStayArea.position);
        companionMvmtScr.movementFinished = character =>
        {
            companionRotationScr.enabled = true;
            companionRotationScr.target = cake.transform;
            companionScr.LookTo(camTransform);
            companionMvmtScr.movementFinished = null;
            // On arrival the companion stops being a NavMesh agent and becomes a NavMeshObstacle,
            // so the children's agents walking to the cake can avoid it.
            companionMvmtScr.navMeshAgent.enabled = false;
            companionMvmtScr.enabled = false;
            companionTransform.GetComponent<NavMeshObstacle>().enabled = true;

            companionScr.SetSad();
            companionScr.GetAnimator().SetBool("eyes_happy", false);

            StartCoroutine(CompanionOnCakeArea());
        };

        StartCoroutine(MoveCharactersToCake());

        SetCameraInHistoryMode();
        const int pos = 4;
        StartCoroutine(UpdateCamera(cameraPositions.positions[pos],
            Quaternion.Euler(cameraRotations.rotations[pos]), 60f));
        SetCameraRotationLimits(new Vector2(-45f, 45f), new Vector2(1f, -1f));

        foreach (var candle in candles)
        {
            candle.SetActive(true);
        }
    }

    private IEnumerator CompanionOnCakeArea()
    {
        const int inst1 = 8;
        // The carrot-cake line plays with no set banner duration; its length plus 1 second later,
        // question 5 starts on position row 3, and the companion stops rotating toward the cake
        // one second after that.
        ShowCompanionBanner(instructionsCompanion[inst1],
            DataManager.instance.GetTextActivities(instructionsCompanion[inst1].name), false, 0f);

        yield return new WaitForSeconds(instructionsCompanion[inst1].length + 1f);
        
        int questIndex = 5;
        int instructionIndex = 9;
        int buttonsPositionsIndex = 3;
        StartCoroutine(CreateDraggableQuestion(questIndex, instructionIndex, buttonsPositionsIndex));

        yield return new WaitForSeconds(1f);

        companionRotationScr.enabled = false;
    }

    private IEnumerator FinishAnimation()
    {
        // Closing: everyone gets happy eyes, pictureCamera is switched on for a single frame and
        // off again, takenPicture is shown, the birthday line plays, and the finish view opens 10
        // seconds later.
        companionScr.GetAnimator().SetBool("eyes_happy", true);
        companionMa.GetComponent<Animator>().SetBool("eyes_happy", true);
        oldman.GetComponent<Animator>().SetBool("eyes_happy", true);

        foreach (var child in childrenOnPinnata)
        {
            child.SetBool("eyes_happy", true);
        }

        yield return new WaitForSeconds(1f);

        pictureCamera.gameObject.SetActive(true);

        yield return null;

        pictureCamera.gameObject.SetActive(false);
        takenPicture.SetActive(true);

        const int instruction = 15;
        ShowCompanionBanner(instructionsCompanion[instruction],
            DataManager.instance.GetTextActivities(instructionsCompanion[instruction].name), false,
            instructionsCompanion[instruction].length + 6f);
        yield return new WaitForSeconds(10f);

        ActivityManager.instance.DisplayFinishView();
    }

    private void CreateCandiesOnPinnata()
    {
        // Spawns all 40 candies at random points within 0.5 units of the pinata, cycling through
        // the four prefabs by i % 4: candy 0 uses the first prefab and candy 5 the second.
        var candyVariations = new[]
        {
            vfs.Get<GameObject>("Prefabs/activity_intra_party_candy"),
            vfs.Get<GameObject>("Prefabs/activity_intra_party_chocolate"),
            vfs.Get<GameObject>("Prefabs/activity_intra_party_chupeta"),
            vfs.Get<GameObject>("Prefabs/activity_intra_party_cookie")
        };
        for (var i = 0; i < 40; i++)
        {
            candies[i] = Instantiate(candyVariations[i % candyVariations.Length],
                pinhataScr.transform.position + Random.insideUnitSphere * .5f, Quaternion.identity, world);
        }
    }

    private IEnumerator MoveCharactersToCake()
    {
        // Sends each child to its reordered cake spot. Children leave one after another, each
        // after its own random 1 to 4 second wait, so child i starts after the sum of i + 1 waits.
        ActivityManager.DisorderOptions(cakePositions);

        for (int i = 0; i < childrenMvmtScr.Length; i++)
        {
            childrenColliders[i].enabled = false;
            childrenRotateScr[i].enabled = false;
            childrenRotateScr[i].target = cake.transform;
            childrenNavMeshObstacle[i].enabled = false;
            // Collider, rotation and obstacle are off while walking. On arrival a child stops its
            // movement and agent, becomes a NavMeshObstacle, turns toward the cake with its
            // RotateTowards and points its eyes at the cake.
            childrenMvmtScr[i].movementFinished = delegate(CharacterMovementSimple character)
            {
                character.enabled = false;
                character.navMeshAgent.enabled = false;
                character.GetComponent<NavMeshObstacle>().enabled = true;
                character.GetComponent<RotateTowards>().enabled = true;

                foreach (var eyeLook in character.GetComponentsInChildren<EyeLook>())
                {
                    eyeLook.setTarget(cake.transform);
                }
            };

            yield return new WaitForSeconds(Random.Range(1f, 4f));

            childrenMvmtScr[i].enabled = true;

            childrenMvmtScr[i].WalkTo(cakePositions[i].position);
        }
    }
    private void EnableOrientationMan(bool enabled = true)
    {
        // Turns gyro control of the camera on or off. When turning it off, it also aims the main
        // camera at the first active child of UI, other than the dialogue bubble, that has
        // children, and stops there.
        cameraGyroCtrl.enabled = enabled;

        if (!enabled)
        {
            foreach (Transform o in UI)
            {
                if (o.name != "Companion DialogueBubble" && o.gameObject.activeInHierarchy && o.childCount > 0)
                {
                    int idx = 0;
                    // With three children it aims at the middle one, otherwise at the first,
                    // raised by 1.1 units.
                    if (o.childCount == 3)
                        idx = 1;
                    Vector3 lookAt = o.GetChild(idx).position;

                    lookAt.y += 1.1f;
                    // With two children the x of the aim point is moved halfway between their
                    // world positions, so children at x -0.5 and 0.5 give x 0.
                    if (o.childCount == 2)
                    {
                        lookAt.x = Vector3.Lerp(o.GetChild(0).position, o.GetChild(1).position, 0.5f).x;
                    }

                    Camera.main.transform.LookAt(lookAt);

                    return;
                }
            }
        }
    }
    
    /// <summary>
    /// Card ids used by RegisterAC; the member names are sent as strings.
    /// </summary>
    private enum cards
    {
        UAC_TDASE,
        UAC_ASEE,
        UAC_TDE,
    };
}
