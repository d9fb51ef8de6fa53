/*
 * Runs an underwater clean-up activity in which the player drags waste, from the seabed or from
 * marine animals, into a basket the companion holds in front of the camera. It works either as a
 * scored activity or as a timed mini game. Start loads every asset through a VFS and builds the
 * scene, the basket and the seabed waste, then plays the intro or shows a play button. Each drag
 * object's collection callback ends in CorrectAnswer, which counts waste per level. When a level's
 * limit is reached the companion carries the basket away, CleanBasket advances the level, and a
 * loop begins dropping waste onto random animals. The shared flags cleaningBasket, helpingAnimal
 * and oxygenEmpty decide when collections count, when new waste is thrown and when dragging comes
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Awake and Start both call the LearningActivity versions. Start calls base.Start only after the
/// scene, the basket and the waste exist.
/// </summary>
public class K6_LNK_RCA : LearningActivity
{

    /// <summary>
    /// Shown every time ActivateGyro runs, which is after the intro and after each animal is freed.
    /// </summary>
    public UIHintVR uiHintVR;

    /// <summary>
    /// Card identifier that each collection callback sets just before calling CorrectAnswer.
    /// Outside the mini game, CorrectAnswer passes it to SetOptionInCard and AddAttempt, so it must
    /// be set before every call.
    /// </summary>
    string currentAC;

    /// <summary>
    /// The intro zooms the camera to cameraPositions.positions[1], and a mini game restart zooms it
    /// back to positions[0].
    /// </summary>
    [Header("Camera")] public AnimateCamera animateCamera;
    public CameraPositions cameraPositions;
    public AnimateInitRotation cameraInitRotation;
    /// <summary>
    /// Disabled in Start so the view cannot move during setup. ActivateGyro enables it again.
    /// </summary>
    public OrientationMan gyroscopeScr;

    /// <summary>
    /// Start assigns this to forward to CorrectAnswer. The drag objects built in this class get
    /// their own onCollected lambdas instead of this action.
    /// </summary>
    public Action<GameObject> onCorrectAnswer;
    public Action onWrongAnswer;

    /// <summary>
    /// Created in Start, and every asset load in this class goes through it. Any loader that runs
    /// before Start would therefore find it null.
    /// </summary>
    private VFS vfs;

    #region WASTE_VARIABLES

    /// <summary>
    /// Objects dropped into the basket since it was last emptied. Its count is compared with
    /// levelWasteLimit[level], and CleanBasket destroys and clears the entries.
    /// </summary>
    List<GameObject> wasteCollectedOnLevel = new List<GameObject>();
    /// <summary>
    /// Every DragWasteObject created, from the seabed and from animals. EnableWasteDragging and
    /// DisableWasteDragging switch all of them together.
    /// </summary>
    List<DragWasteObject> wasteDragScr = new List<DragWasteObject>();
    /// <summary>
    /// Filled by LoadWastePrefabs with only the prefabs whose DragWasteObject is not flagged as
    /// waste on an animal. CreateWaste draws seabed waste from this list.
    /// </summary>
    List<GameObject> draggingWasteObjectsPrefabs = new List<GameObject>();
    List<GameObject> swipeWasteObjectsPrefabs = new List<GameObject>();
    /// <summary>
    /// Every spawned waste instance, so that CleanAllWasteOfOcean can destroy them all when the
    /// mini game restarts.
    /// </summary>
    List<GameObject> wasteObjects = new List<GameObject>();
    List<GameObject> wastePrefabs = new List<GameObject>();
    #endregion

    /// <summary>
    /// Height at which seabed waste spawns, and also the height from which waste falls onto an
    /// animal.
    /// </summary>
    [Header("Waste Configuration")] public float initWasteYPosition = 9f;

    /// <summary>
    /// After an animal has been helped, ThrowWasteOnAnimal waits a random time between these two
    /// values before it throws again. With the defaults that is 3 to 10 seconds.
    /// </summary>
    public float minDelayThrowWasteOnAnimal = 3f;
    public float maxDelayThrowWasteOnAnimal = 10f;

    /// <summary>
    /// Index into levelWasteLimit. It starts at 0, CleanBasket increments it, and StartMiniGame and
    /// RestartMiniGame set it back to 0.
    /// </summary>
    private int level;

    /// <summary>
    /// Each entry is both a clip name for vfs and a text key. PlayTeachWord looks up the banner
    /// text from clip.name, so the asset names must equal these keys.
    /// </summary>
    private string[] teachWords = new string[]
    {
        "companion_tips_clean_our_oceans",
        "companion_tips_waste_damage_marine_animal_health_help_them",
        "companion_tips_did_you_know_living_species_in_oceans",
        "companion_tips_did_you_know_species_eat_plastic_then_get_sick",
        "companion_tips_did_you_know_birds_eat_plastic_then_get_sick",
        "companion_tips_pollution_by_plastic"
    };

    /// <summary>
    /// Positions in instructionsCompanion. They follow the order in which PrepareInstructions adds
    /// the four clips, so reordering either side breaks the other.
    /// </summary>
    private static int INTRO_CLIP_INDEX = 0;
    private static int QUESTION_1_CLIP_INDEX = 1;
    private static int BASKET_FULL_TO_CLEAN_INDEX = 2;
    private static int HELP_REMOVE_WASTE_ON_ANIMAL_INDEX = 3;

    /// <summary>
    /// Each key serves twice: as a clip name for vfs.Get and as a text key for GetTextActivities.
    /// </summary>
    private static string INTRO_CLIP = "companion_intro_help_me_clean_waste_ocean";
    private static string QUESTION_1_CLIP = "companion_explore_marine_clean_waste";
    private static string BASKET_FULL_TO_CLEAN = "companion_basket_full_to_clean";
    private static string HELP_REMOVE_WASTE_ON_ANIMAL = "companion_help_marine_animal_remove_waste";

    // NUMBER OF WASTE ON OCEAN FLOOR TO COLLECT
    private static int wasteOnSeabed = 5;

    // WASTE TO COLLECT ON LEVEL TO CLEAN BASKET
    private static int[] levelWasteLimit = {5, 5};

    /// <summary>
    /// Sum of levelWasteLimit, which is 5 + 5 = 10 with the values shown. It sizes the progress bar
    /// and tells bringCompanionToCamera whether to play the clean-basket phrase or a
    /// congratulation.
    /// </summary>
    private int totalWasteToCollect;

    /// <summary>
    /// Increases once for each collection that CorrectAnswer counts.
    /// </summary>
    private int totalWasteCollected;

    /// <summary>
    /// Each entry gives the animal, the waste kind, a joint path under the animal root, and the
    /// local position, scale and Euler rotation the waste takes once it is attached.
    /// CreateWasteAndMoveToAnimal picks one entry at random from the array for the chosen species.
    /// </summary>
    private WasteOnAnimal[] wasteOnCrab = new WasteOnAnimal[3]
    {
        new WasteOnAnimal(WelveLorCharacter.CharacterId.crab, WasteId.DIAPER, crabBodyPath, new Vector3(-0.175f, -0.142f, 0.009f), Vector3.one * 0.24f, new Vector3(0.303f, -9.65f, -62.536f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.crab, WasteId.PLASTIC_BAG, crabRArm, new Vector3(-0.291f, 0.074f, 0.354f), Vector3.one * 0.1f, new Vector3(35.2f, 25.37f, -151.87f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.crab, WasteId.SANDAL, crabLArm, Vector3.zero, Vector3.one * 0.15f,Vector3.zero),
    };

    /// <summary>
    /// Both shark entries attach to the same jaw joint with different poses.
    /// </summary>
    private WasteOnAnimal[] wasteOnShark = new WasteOnAnimal[2]
    {
        new WasteOnAnimal(WelveLorCharacter.CharacterId.shark, WasteId.BICYCLE_RING, sharkJawsPath, new Vector3(-0.3067f, -0.0054f, -0.0796f), Vector3.one * 0.03318f, new Vector3(24.008f, -129.52f, 6.474f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.shark, WasteId.PLASTIC_FISH_NET, sharkJawsPath, new Vector3(-0.473f, 0.037f, -0.19f), Vector3.one *  0.05f, new Vector3(-7.335f, -103.36f, 7.483f))
    };

    /// <summary>
    /// Two turtle entries share the chest joint and two share the right front fin joint.
    /// </summary>
    private WasteOnAnimal[] wasteOnTurtle = new WasteOnAnimal[4]
    {
        new WasteOnAnimal(WelveLorCharacter.CharacterId.turtle, WasteId.DIAPER, turtleChestPath, new Vector3(-0.0719f, -0.064f, -0.0021f), Vector3.one * 0.065f, new Vector3(5.674f, 3.674f, 56.653f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.turtle, WasteId.PLASTIC_BAG, turtleChestPath, new Vector3(-0.191f, -0.0332f, 0.009f), new Vector3(0.05f, 0.05f, 0.0586f), new Vector3(81.569f, -89.514f, -180.16f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.turtle, WasteId.PLASTIC_BAG, turtleRFinPath, new Vector3(-0.0008f, -0.195f, 0.1049f), new Vector3(0.05f, 0.05f, 0.0586f), new Vector3(42.2f, 237f, -30.15f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.turtle, WasteId.SANDAL, turtleRFinPath, new Vector3(-0.0813f, -0.0202f, 0.067f), Vector3.one * 0.03f, new Vector3(-11.743f, 179.332f, -0.12f)),
    };
    
    /// <summary>
    /// The fish entries attach along the spine and at the head joint.
    /// </summary>
    private WasteOnAnimal[] wasteOnFish = new WasteOnAnimal[2]
    {
        new WasteOnAnimal(WelveLorCharacter.CharacterId.fish, WasteId.DIAPER, fishSpinePath, new Vector3(-0.014f, 0.065f, -0.007f), new Vector3(0.12f, 0.14f, 0.15f), new Vector3(-3.751f, -8.408f, 121.4f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.fish, WasteId.PLASTIC_BAG, fishHeadPath, new Vector3(0.263f, 0.001f, -0.061f), new Vector3(0.12f, 0.1f, 0.2f), new Vector3(-122.7f, -188.85f, 90.843f)),
    };

    
    /// <summary>
    /// Each octopus entry uses a different tentacle joint.
    /// </summary>
    private WasteOnAnimal[] wasteOnOctopus = new WasteOnAnimal[4]
    {
        new WasteOnAnimal(WelveLorCharacter.CharacterId.octopus, WasteId.DIAPER, octopusTentacleRA2, new Vector3(0.011f, 0.034f, -0.007f), Vector3.one * 0.07f, new Vector3(-28.487f, 10.833f, -21.346f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.octopus, WasteId.PLASTIC_BAG, octopusTentacleLA2, new Vector3(-0.061f, -0.143f, 0.009f), Vector3.one * 0.05f, new Vector3(17.541f, -13.01f, 41.358f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.octopus, WasteId.SANDAL, octopusTentacleLB8, new Vector3(0.035f, -0.026f, -0.071f), Vector3.one * 0.05f, new Vector3(-35.87f, 5.843f, 22.709f)),
        new WasteOnAnimal(WelveLorCharacter.CharacterId.octopus, WasteId.BICYCLE_RING, octopusTentacleRB7, new Vector3(-0.013f, -0.011f, 0.12f), Vector3.one * 0.05f, new Vector3(0.12f, 8.45f, -91.49f)),
    };

    #region WASTE_PATHS

    /// <summary>
    /// Appends the prefab name for the waste kind to the folder prefix. For example, DIAPER gives
    /// "AssetBundle/Residues/Prefabs/waste_plastic_diaper". An id with no case returns the bare
    /// folder.
    /// </summary>
    private static string getWastePath(WasteId wasteId)
    {
        string path = "AssetBundle/Residues/Prefabs/";
        switch (wasteId)
        {
            case WasteId.BICYCLE_RING:
                path += "waste_metal_bicycle_ring";
                break;
            case WasteId.DIAPER:
                path += "waste_plastic_diaper";
                break;
            case WasteId.PLASTIC_BAG:
                path += "waste_plastic_bag";
                break;
            case WasteId.PLASTIC_FISH_NET:
                path += "waste_plastic_fish_net";
                break;
            case WasteId.SANDAL:
                path += "waste_plastic_sandalia";
                break;
            default:
                break;
        }

        return path;
    }

    /// <summary>
    /// Paths relative to the animal root, resolved with Transform.Find. Static initializers run in
    /// textual order, so each derived path must stay below the path it extends. Otherwise it would
    /// concatenate a null prefix and lose the base part.
    /// </summary>
    private static string crabBodyPath = "crab/crab_joints/animal_crab_rig_wip_01_grp_scale_joints/animal_crab_rig_wip_01_jnt_cog_01/animal_crab_rig_wip_01_jnt_Body_01";
    private static string crabHeadPath = crabBodyPath + "/animal_crab_rig_wip_01_jnt_Head_01";
    private static string crabLArm = crabHeadPath + "/animal_crab_rig_wip_01_jnt_L_Ypper_Arm_01/animal_crab_rig_wip_01_jnt_L_LowerArm_01";
    private static string crabRArm = crabHeadPath + "/animal_crab_rig_wip_01_jnt_R_Ypper_Arm_01/animal_crab_rig_wip_01_jnt_R_LowerArm_01";

    private static string sharkJawsPath = "animal_shark_animation/shark_joints/animal_shark_rig_wip_02_grp_scale_joint/animal_shark_rig_wip_02_jnt_COG_01/animal_shark_rig_wip_02_jnt_spine_01/animal_shark_rig_wip_02_jnt_spine_02/animal_shark_rig_wip_02_jnt_spine_03/animal_shark_rig_wip_02_jnt_spine_05/animal_shark_rig_wip_02_jnt_head_01/animal_shark_rig_wip_02_jnt_head_02/animal_shark_rig_wip_02_jnt_jaw_01";

    private static string turtleChestPath = "turtle/JOINTS/COG_joint/CHEST_joint";
    private static string turtleRFinPath = turtleChestPath + "/R_FRONT_FIN_Joint2";

    private static string fishSpinePath = "animal_fish_animation/fish_joints/animal_fish_rig_wip_01_grp_scale_joint/animal_fish_rig_wip_01_jnt_COG_01/animal_fish_rig_wip_01_jnt_spine_01/animal_fish_rig_wip_01_jnt_spine_02/animal_fish_rig_wip_01_jnt_spine_03/animal_fish_rig_wip_01_jnt_spine_04/animal_fish_rig_wip_01_jnt_spine_05/animal_fish_rig_wip_01_jnt_spine_06/animal_fish_rig_wip_01_jnt_spine_07/animal_fish_rig_wip_01_jnt_spine_08/animal_fish_rig_wip_01_jnt_spine_09/animal_fish_rig_wip_01_jnt_spine_010";
    private static string fishHeadPath = fishSpinePath + "/animal_fish_rig_wip_01_jnt_spine_011/animal_fish_rig_wip_01_jnt_spine_012/animal_fish_rig_wip_01_jnt_spine_013/animal_fish_rig_wip_01_jnt_spine_014/animal_fish_rig_wip_01_jnt_spine_015/animal_fish_rig_wip_01_jnt_spine_016/animal_fish_rig_wip_01_jnt_Head_01";


    private static string octopusCogPath = "animal_octopus_animation/octopus_joints/animal_octopus_rig_wip_01_grp_scale_joint/animal_octopus_rig_wip_01_jnt_COG_01";
    private static string octopusTentacleLA2 = octopusCogPath + "/animal_octopus_rig_wip_01_jnt_L_Tentacle_A_01/animal_octopus_rig_wip_01_jnt_L_Tentacle_A_02";
    private static string octopusTentacleLB8 = octopusCogPath + "/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_01/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_02/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_03/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_04/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_05/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_06/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_07/animal_octopus_rig_wip_01_jnt_L_Tentacle_B_08";
    private static string octopusTentacleRA2 = octopusCogPath + "/animal_octopus_rig_wip_01_jnt_R_Tentacle_A_01/animal_octopus_rig_wip_01_jnt_R_Tentacle_A_02";
    private static string octopusTentacleRB7 = octopusCogPath + "/animal_octopus_rig_wip_01_jnt_R_Tentacle_B_01/animal_octopus_rig_wip_01_jnt_R_Tentacle_B_02/animal_octopus_rig_wip_01_jnt_R_Tentacle_B_03/animal_octopus_rig_wip_01_jnt_R_Tentacle_B_04/animal_octopus_rig_wip_01_jnt_R_Tentacle_B_05/animal_octopus_rig_wip_01_jnt_R_Tentacle_B_06/animal_octopus_rig_wip_01_jnt_R_Tentacle_B_07";

    #endregion

    /// <summary>
    /// Returns the same prefab names as getWastePath but without the folder prefix. An id with no
    /// case gives an empty string.
    /// </summary>
    static string getWasteAssetName(WasteId wasteId)
    {
        string assetName = "";
        switch (wasteId)
        {
            case WasteId.BICYCLE_RING:
                assetName += "waste_metal_bicycle_ring";
                break;
            case WasteId.DIAPER:
                assetName += "waste_plastic_diaper";
                break;
            case WasteId.PLASTIC_BAG:
                assetName += "waste_plastic_bag";
                break;
            case WasteId.PLASTIC_FISH_NET:
                assetName += "waste_plastic_fish_net";
                break;
            case WasteId.SANDAL:
                assetName += "waste_plastic_sandalia";
                break;
            default:
                break;
        }
        return assetName;
    }

    /// <summary>
    /// Parent of the instantiated underwater scene and the seabed waste, and of the companion
    /// whenever it swims freely.
    /// </summary>
    [Header("World")] public Transform world;
    /// <summary>
    /// Start replaces this with the instantiated basket. The basket is then reparented among
    /// companionBody, the main camera and world as it changes hands.
    /// </summary>
    public Transform basket;
    /// <summary>
    /// The "basket_target" child. Its transform is handed to every DragWasteObject as the drop
    /// target.
    /// </summary>
    public GameObject basketTarget;
    /// <summary>
    /// Its material colour switches to basketHighlightColor for about a second after each counted
    /// collection.
    /// </summary>
    public MeshRenderer basketBorder;

    public Color basketNormalColor;
    public Color basketHighlightColor;

    public RotateTowards hintArrow;

    /// <summary>
    /// Taken from this GameObject in Start and used for the marine ambience clip.
    /// </summary>
    [Header("Sounds")] private AudioSource audioSource;

    public AudioSource waterInSound;

    /// <summary>
    /// CreateWaste picks the size of x and z from these ranges and then gives each a random sign.
    /// With min x 2 and max x 6, x falls in [-6, -2] or [2, 6], leaving a gap around the centre.
    /// </summary>
    public Vector3 minPositionRange;
    public Vector3 maxPositionRange;

    //prevent Marine animals move while rotation
    bool helpingAnimal;

    /// <summary>
    /// The companion follows a cycle: RandomMovement drives it while it swims freely, and the
    /// coroutines below disable that movement and move it by interpolation.
    /// </summary>
    [Header("Companion")] public Transform companion;
    public Transform companionBody;
    public Animator companionAnimator;
    public RandomMovement companionMovement;
    public RotateTowards companionRotationScr;
    /// <summary>
    /// Target the companion swims to at the start of each mini game round and before the drowning
    /// animation.
    /// </summary>
    public Transform companionPositionFrontCameraAway;
    [Header("Basket Positions")]
    public Transform companionPositionOnCameraWithBasket;
    /// <summary>
    /// Point the companion swims to while it carries the full basket away. The drowning exit reuses
    /// it.
    /// </summary>
    public Transform companionPositionToEmptyBasket;
    /// <summary>
    /// Where the basket rests while it is parented to the camera.
    /// </summary>
    public Transform basketOnCameraPosition;
    public Transform basketPositionOnCompanion;
    /// <summary>
    /// Extra colliders that are switched on when waste hovers over the basket and switched off two
    /// seconds after each correct-answer animation.
    /// </summary>
    public GameObject basketExternalCollidersHelpers;

    /// <summary>
    /// The running SetNewOption coroutine, kept so that a newer call can stop it before starting
    /// another.
    /// </summary>
    IEnumerator validatingProgressFinished;

    #region ANIMALS

    /// <summary>
    /// Start replaces this with the component on the instantiated scene, which supplies the animal
    /// instance arrays and their counts.
    /// </summary>
    [Header("Animals")] public UnderwaterAnimals underwaterAnimalsScr;

    /// <summary>
    /// Per-species poses. MoveAnimalToFrontOfCamera moves the animal to each transform's position,
    /// and FixAnimalRotationOnCamera turns it to that transform's rotation.
    /// </summary>
    public Transform crabCameraPosition;
    public Transform sharkCameraPosition;
    public Transform turtleCameraPosition;
    public Transform fishCameraPosition;
    public Transform octopusCameraPosition;

    /// <summary>
    /// A struct held by value, so assignments such as animalToHelp.waste = ... change this field in
    /// place. SetAnimalToHelp replaces the whole struct for each new animal. The collection
    /// callback reads it when it runs, not when it is built.
    /// </summary>
    AnimalToHelp animalToHelp;

    /// <summary>
    /// Bundles the components of the animal currently being helped, so the coroutines for that
    /// animal can reach them.
    /// </summary>
    struct AnimalToHelp
    {
        public Transform animalTransform;
        public RandomMovement mvmtScr;
        public DragWasteObject dragWasteObject;
        public RotateTowards rotationScr;
        public Animator animator;
        public BoxCollider collider;
        public GameObject waste;

        /// <summary>
        /// Fills the five component references. The waste and dragWasteObject fields are left for
        /// SetWasteDragValues to fill.
        /// </summary>
        public void SetAnimalToHelp(Transform animalTransform, RandomMovement mvmtScr, RotateTowards rotationScr, Animator animator, BoxCollider collider)
        {
            this.animalTransform = animalTransform;
            this.mvmtScr = mvmtScr;
            this.rotationScr = rotationScr;
            this.animator = animator;
            this.collider = collider;
        }
    }

    #endregion

    #region MINI_GAME_VARIABLES

    /// <summary>
    /// Switches between the scored activity and the timed oxygen game. The fields marked with
    /// ConditionalHide only matter when this is true.
    /// </summary>
    [Header("MINI GAME")]
    public bool isMiniGame; 
    /// <summary>
    /// Seconds of oxygen per round. If it is 0, MiniGameTimer skips its countdown loop and runs out
    /// immediately after its start delay.
    /// </summary>
    [ConditionalHide(nameof(isMiniGame), true)] public float timerDuration;
    /// <summary>
    /// Remaining oxygen in seconds. It also drives the rotation of the timer dial.
    /// </summary>
    float timerCooldown;

    [ConditionalHide(nameof(isMiniGame), true)] public GameObject timer;
    [ConditionalHide(nameof(isMiniGame), true)] public RectTransform timerIndicator;
    [ConditionalHide(nameof(isMiniGame), true)] public Color basketBorderNormalColor;
    [ConditionalHide(nameof(isMiniGame), true)] public GameObject playButton;
    [ConditionalHide(nameof(isMiniGame), true)] public Text playButtonText;
    [ConditionalHide(nameof(isMiniGame), true)] public AnimateInitRotation cameraInitialRotationAnimation;
    /// <summary>
    /// Becomes true when the countdown ends and false when a new countdown starts. While it is
    /// true, CorrectAnswer stops counting mini game collections.
    /// </summary>
    bool oxygenEmpty;
    /// <summary>
    /// StartMiniGame increments it on every press. A value above 0 labels the button "play again",
    /// and a value above 1 makes PlayIntro trigger the basket-swim animation.
    /// </summary>
    int timesPlayed;
    #endregion 


    /// <summary>
    /// A sleep timeout of -1 equals SleepTimeout.NeverSleep, so the screen stays on during the
    /// activity.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Screen.sleepTimeout = -1;
        ViewManager.instance.bannerCompanion.SetBannerWhite();

    }

    /// <summary>
    /// The order matters. Locations are registered before any vfs.Get, prefabs load before
    /// CreateWaste, and the instruction clips load before PlayIntro indexes them.
    /// </summary>
    protected override void Start()
    {
        /**************** ASSETBUNDLES CODE*******************/
        vfs = new VFS(Array.Empty<string>());
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            //la primera localizacion debe ser el nombre 
            //del lenguaje almacenado, correspondiente a
            //la carpeta del lenguaje en el assetbudnle
            vfs.AddLocation("/" + DataManager.lang + "/");//en, es,ru,fi,tr
            vfs.AddLocation("/");
        }

        else
        {
            // With no ABManager instance, assets come from folder paths instead. The two sound
            // folders depend on DataManager.lang.
            vfs.AddLocation("AssetBundle/K6_LNK_RCA/");
            vfs.AddLocation("AssetBundle/Environment/");
            vfs.AddLocation("AssetBundle/RecycleAssets/Prefabs/");
            vfs.AddLocation("AssetBundle/Residues/Prefabs");
            vfs.AddLocation("AssetBundle/");
            vfs.AddLocation("AssetBundle/");
            vfs.AddLocation("AssetBundle/");
            vfs.AddLocation("AssetBundle/");
            vfs.AddLocation("AssetBundle/");
            vfs.AddLocation("AssetBundle/");
            vfs.AddLocation("AssetBundle/");
            vfs.AddLocation("AssetBundle/Companion/Teach/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }
        /**************** ASSETBUNDLES CODE *****************/

        GameObject underwater = Instantiate(vfs.Get<GameObject>("Underwater/Model/UNDERWATER", true), new Vector3(0, 0, -5.476575f),
            Quaternion.identity, world);

        // Replaces any inspector reference with the component from the freshly spawned scene,
        // because the animal coroutines read its instance arrays.
        underwaterAnimalsScr = underwater.GetComponent<UnderwaterAnimals>();

        // In the mini game the scene switches to night mode, and every object tagged Floor gets
        // the night sand material loaded through vfs.
        if (isMiniGame)
        {
            underwaterAnimalsScr.nightMode = true;
            underwaterAnimalsScr.octopusNightColor = new Color(0, 1, 1, 1);

            GameObject[] floors = GameObject.FindGameObjectsWithTag("Floor");
            Debug.LogWarning("Floor objects: " + floors.Length);
            Material blueSandMaterial = vfs.Get<Material>("Underwater/Materials/naturalist_underwater_sand_night",true);
            Debug.LogWarning("sand material: " + blueSandMaterial.name);
            for(int i = 0; i < floors.Length; i++)
            {
                floors[i].GetComponent<Renderer>().material = blueSandMaterial;
            }
        }

        // The basket prefab must contain the children "basket_target", "basket_border" and
        // "colliders/ColliderHelpers". If any is missing, Find returns null and the next call
        // throws.
        GameObject basketObj = Instantiate(vfs.Get<GameObject>("underwater_basket", true), basketPositionOnCompanion.position, Quaternion.identity, companionBody);
        basketObj.transform.localScale = new Vector3(1.428571f, 1.428571f, 1.428571f);
        basket = basketObj.transform;
        basketTarget = basket.Find("basket_target").gameObject;

        basketBorder = basket.Find("basket_border").GetComponent<MeshRenderer>();

        basketExternalCollidersHelpers = basket.Find("colliders/ColliderHelpers").gameObject;
        basketExternalCollidersHelpers.SetActive(false);

        audioSource = GetComponent<AudioSource>();

        // Must run before CreateWaste, which draws from draggingWasteObjectsPrefabs. With an empty
        // list, Random.Range(0, 0) returns 0 and the index lookup throws.
        LoadWastePrefabs();

        string waste_prefabs = "";
        foreach (var prefab in draggingWasteObjectsPrefabs)
        {
            waste_prefabs += prefab.name + " ";
        }

        UnityEngine.Debug.Log("waste prefabs: " + waste_prefabs);

        CreateWaste();

        // The seabed waste stays undraggable until bringBasketToCamera has placed the basket and
        // calls EnableWasteDragging.
        DisableWasteDragging();

        PlayEcosystemSound();

        DeactivateGyro();

        // Computed before bar.SetInfo so that the progress bar is sized to the total across all
        // levels.
        totalWasteToCollect = levelWasteLimit.Sum();

        if (isMiniGame)
        {
            basketBorder.material.color = basketBorderNormalColor;
        }

        base.Start();

        ActivityManager.instance.bar.SetInfo(totalWasteToCollect, false);

        // PlayIntro indexes instructionsCompanion, so this must run before the intro coroutine
        // passes its first yield.
        PrepareInstructions();
        ActivityManager.instance.PrepareCongratsCompanion();

        if (isMiniGame)
        {
            // The mini game records its results under K6_GME_ROX and waits for the play button.
            // The scored activity starts the intro straight away.
            ActivityManager.isGame = true;
            ActivityManager.addCoinsDirectly = true;
            ActivityManager.activityIntelligence = "NAT";
            ActivityManager.instance.LoadInfoIntelligenceSimulate("K6_GME_ROX",true);

            ActivityManager.instance.InitAttemps("K6_GME_ROX");
            ShowPlayMiniGameButton();
        }
        else
        {
            ActivityManager.instance.LoadInfoIntelligenceSimulate("K6_LNK_RCA", false);
            ActivityManager.instance.InitAttemps("K6_LNK_RCA");
            StartCoroutine(PlayIntro());
        }

        ActivityManager.instance.PlayTimer();

        // Wraps CorrectAnswer so that outside callers can report a collected object.
        onCorrectAnswer = (newWasteCollected) =>
        {
            UnityEngine.Debug.Log(" = newWasteCollected: " + newWasteCollected.name);
            
            CorrectAnswer(newWasteCollected);
        };

        onWrongAnswer = () => { WrongAnswer(); };
    }

    /// <summary>
    /// When ActivityManager.instance.bar.Finish() returns true, it waits until cleaningBasket is
    /// false before showing the finish view, so the view appears only after the basket has been
    /// emptied. Otherwise it advances the inherited indexOpt.
    /// </summary>
    public IEnumerator SetNewOption()
    {
        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            yield return new WaitWhile(()=> { return cleaningBasket; });
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
            indexOpt++;
        }
    }

    /// <summary>
    /// Loads the four companion clips in index order, which matches the *_INDEX constants.
    /// </summary>
    private void PrepareInstructions()
    {

        instructionsCompanion = new List<AudioClip>();
        AudioClip clip = vfs.Get<AudioClip>(INTRO_CLIP, true);


        instructionsCompanion.Add(clip);
        clip = vfs.Get<AudioClip>(QUESTION_1_CLIP, true);
        instructionsCompanion.Add(clip);

        clip = vfs.Get<AudioClip>(BASKET_FULL_TO_CLEAN, true);
        instructionsCompanion.Add(clip);
        
        clip = vfs.Get<AudioClip>(HELP_REMOVE_WASTE_ON_ANIMAL, true);
        instructionsCompanion.Add(clip);

    }

    /// <summary>
    /// Total duration = intro clip length + question clip length + 3. For example, clips of 4 s and
    /// 5 s give 12 s. The camera rotation, the zoom and the companion's trip to the camera all
    /// share that time. The single-frame yield at the start lets Start finish first.
    /// </summary>
    private IEnumerator PlayIntro()
    {
        yield return null;

        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(INTRO_CLIP));
        ViewManager.instance.bannerCompanion.ShowMessage(0);
        AudioManager.instance.PlayClipOnCompanion(instructionsCompanion[INTRO_CLIP_INDEX]);

        if(waterInSound != null) { waterInSound.Play(); }
        float duration = instructionsCompanion[INTRO_CLIP_INDEX].length + instructionsCompanion[QUESTION_1_CLIP_INDEX].length + 3;
        cameraInitRotation.duration = duration;
        animateCamera.ZoomTo(cameraPositions.positions[1], duration, LERP_TYPE.LINEAR);

        // In the mini game the companion first swims in front of the camera over 1.5 s with an
        // ease-out curve, and only then does the basket hand-over begin.
        if (isMiniGame)
        {
            float interpolator = 0;
            Vector3 currentCompanionPos = companion.position;
            float returnCameraDuration = 1.5f;

            companionMovement.enabled = false;
            Vector3 frontCameraPosition = companionPositionFrontCameraAway.position;
            // StartMiniGame has already made timesPlayed 1 during the first round, so this trigger
            // fires only on replays.
            if (timesPlayed > 1)
            {
                companionAnimator.SetTrigger("swim_with_basket");
            }

            while (interpolator < 1)
            {
                interpolator += Time.deltaTime / returnCameraDuration;
                float t = LerpUtils.EaseOut(interpolator);
                companion.position = Vector3.Lerp(currentCompanionPos, frontCameraPosition, t);
                yield return null;
            }
        }
        // Runs alongside the rest of this method and is not awaited. It enables dragging when it
        // finishes.
        StartCoroutine(bringBasketToCamera(duration));

        // The gyro and the question prompt start after the intro clip plus 3 s, which can be
        // before the companion reaches the camera.
        yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 3);
        StartCoroutine(ActivateGyro());
        StartCoroutine(PlayNewOptionSound());
    }

    /// <summary>
    /// The banner stays up for the question clip's length plus 3 seconds.
    /// </summary>
    public void SetTextIntruction()
    {
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(QUESTION_1_CLIP));
        ViewManager.instance.bannerCompanion.ShowMessage(instructionsCompanion[QUESTION_1_CLIP_INDEX].length + 3);
        AudioManager.instance.PlayClipOnCompanion(instructionsCompanion[QUESTION_1_CLIP_INDEX]);
    }

    private IEnumerator PlayNewOptionSound()
    {
        SetTextIntruction();
        yield return new WaitForSeconds(instructionsCompanion[QUESTION_1_CLIP_INDEX].length);
    }

    /// <summary>
    /// Strips the instantiation suffix, so "waste_plastic_bag(Clone)" is recorded as
    /// "waste_plastic_bag". In the mini game, oxygen success and a coin are recorded before the
    /// gate below, so they are recorded even for collections the gate does not count.
    /// </summary>
    private void CorrectAnswer(GameObject newWasteCollected)
    {
        string answer = newWasteCollected.name.Replace("(Clone)", "");

        if (!isMiniGame)
        {
            ActivityManager.instance.SetOptionInCard(true, currentAC, answer, false);
            ActivityManager.instance.AddAttempt(currentAC, answer, true);

        }
        else
        {
            AddCorrectOxygenCorrect();

        }
        // Counts the collection only while the basket is not being emptied and, in the mini game,
        // only while oxygen remains.
        if ((!isMiniGame && !cleaningBasket) || (!cleaningBasket && isMiniGame && !oxygenEmpty))
        {
            AudioManager.instance.PlaySuccessSound();
            ActivityManager.instance.bar.Increase();

            wasteCollectedOnLevel.Add(newWasteCollected);
            totalWasteCollected++;

            // With a limit of 5, the fifth counted item sets cleaningBasket and freezes dragging.
            // Nothing else can be counted until CleanBasket clears the flag.
            if (wasteCollectedOnLevel.Count >= levelWasteLimit[level])
            {
                cleaningBasket = true;
                DisableWasteDragging();
            }

            // If a collection arrives while the previous animation is still running, that
            // coroutine is stopped and will never reach its own SetNewOption call. So it is run
            // here, unless the animation already ran it, which validateProgressFinished records.
            if (correctAnswerAnimation != null)
            {
                StopCoroutine(correctAnswerAnimation);
                if (!validateProgressFinished)
                {
                    if (validatingProgressFinished != null)
                    {
                        StopCoroutine(validatingProgressFinished);
                    }
                    validatingProgressFinished = SetNewOption();
                    StartCoroutine(validatingProgressFinished);
                    validateProgressFinished = true;
                    basketBorder.material.color = basketNormalColor;
                }
            }

            correctAnswerAnimation = AnimateCorrectAnswer();
            StartCoroutine(correctAnswerAnimation);
        }
    }

    IEnumerator correctAnswerAnimation;

    bool validateProgressFinished;
    /// <summary>
    /// Highlights the basket for 1 s. Then it either sends the companion to empty the basket or
    /// plays a congratulation, and waits for the emptying to end or for 1 s. After that it advances
    /// through SetNewOption, restores the mode's border colour, and switches the helper colliders
    /// off 2 s later.
    /// </summary>
    IEnumerator AnimateCorrectAnswer()
    {
        validateProgressFinished = false;
        basketBorder.material.color = basketHighlightColor;
        yield return new WaitForSeconds(1);

        // Checked again after the 1 s wait. A later collection may have reached the limit during
        // the wait, and in that case its own animation takes this branch.
        if (wasteCollectedOnLevel.Count >= levelWasteLimit[level])
        {
            BringCompanionToCleanBasket();
        }
        else
        {
            PlayCongratsSound();
        }

        if (cleaningBasket)
        {
            yield return new WaitWhile(()=> { return cleaningBasket; });
            //Next option when cleaningBasket is done
        }
        else
        {
            yield return new WaitForSeconds(1);
        }

        if (validatingProgressFinished != null)
        {
            StopCoroutine(validatingProgressFinished);
        }
        validatingProgressFinished = SetNewOption();
        StartCoroutine(validatingProgressFinished);
        validateProgressFinished = true;

        if (isMiniGame)
        {
            basketBorder.material.color = basketBorderNormalColor;
        }
        else
        {
            basketBorder.material.color = basketNormalColor;
        }

        yield return new WaitForSeconds(2);

        DeactivateHelperColliders();
    }

    /// <summary>
    /// Advances the congratulation clip, then chooses roughly 50/50. Above 0.5 it plays a random
    /// teaching tip; otherwise it plays ActivityManager's congratulation clip, but only if the
    /// companion is not already speaking.
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        if (Random.Range(0f, 1f) > 0.5f)
        {
            PlayTeachWord();
        }
        else
        {
            AudioManager.instance.PlayClipOnCompanionIfNotSpeaking(ActivityManager.instance.audioCompanion.clip);
        }
    }

    private void ShowNextButton()
    {
    }


    /// <summary>
    /// Plays the wrong-answer sound through a coroutine.
    /// </summary>
    private void WrongAnswer()
    {
        StartCoroutine(AnimateWrongAnswer());
    }

    private IEnumerator AnimateWrongAnswer()
    {
        AudioManager.instance.PlayWrongSound();
        yield return null;
    }

    /// <summary>
    /// Loads 18 prefabs and keeps only those that have a DragWasteObject not flagged as waste on an
    /// animal. Prefabs without the component are dropped silently.
    /// </summary>
    private void LoadWastePrefabs()
    {
        //solo cargue las que sean draggingObjects
        var objs = new GameObject[]
        {
            vfs.Get<GameObject>("recycling_glass_bottle_big", true),
            vfs.Get<GameObject>("recycling_glass_bottle_juice", true),
            vfs.Get<GameObject>("recycling_glass_bottle_mayo", true),
            vfs.Get<GameObject>("recycling_glass_bottle_softdrink", true),
            vfs.Get<GameObject>("recycling_glass_bottle_wine", true),
            vfs.Get<GameObject>("recycling_metal_can_coke_1", true),
            vfs.Get<GameObject>("recycling_metal_can_coke_2", true),
            vfs.Get<GameObject>("recycling_metal_can_gas", true),
            vfs.Get<GameObject>("recycling_metal_can_tuna_1", true),
            vfs.Get<GameObject>("recycling_metal_can_tuna_2", true),
            vfs.Get<GameObject>("recycling_plastic_bottle_1", true),
            vfs.Get<GameObject>("recycling_plastic_bottle_2", true),
            vfs.Get<GameObject>("recycling_plastic_bottle_3", true),
            vfs.Get<GameObject>("waste_metal_bicycle_ring", true),
            vfs.Get<GameObject>("waste_plastic_bag", true),
            vfs.Get<GameObject>("waste_plastic_diaper", true),
            vfs.Get<GameObject>("waste_plastic_fish_net", true),
            vfs.Get<GameObject>("waste_plastic_sandalia", true),
        };

        for(int i = 0; i < objs.Length; i++)
        {
            var dragWasteScr = objs[i].GetComponent<DragWasteObject>();
            if (dragWasteScr != null && !dragWasteScr.isWasteOnAnimal)
            {
                draggingWasteObjectsPrefabs.Add(objs[i]);
            }
        }
    }

    /// <summary>
    /// Called through each seabed item's wasteOverBasket callback.
    /// </summary>
    public void ActivateHelperColliders()
    {
        basketExternalCollidersHelpers.SetActive(true);
    }
    /// <summary>
    /// Called two seconds after each correct-answer animation finishes its colour reset.
    /// </summary>
    public void DeactivateHelperColliders()
    {
        basketExternalCollidersHelpers.SetActive(false);
    }

    /// <summary>
    /// Spawns wasteOnSeabed items (5 here) at initWasteYPosition, at random x and z with random
    /// signs and random whole-degree rotations in 0..359. Each item is wired to the basket target,
    /// reports collection through CorrectAnswer, and is tracked in both lists so later code can
    /// enable it or destroy it.
    /// </summary>
    private void CreateWaste()
    {
        for (int i = 0; i < wasteOnSeabed; i++)
        {
            float randX = Random.Range(minPositionRange.x, maxPositionRange.x) * (Random.Range(0, 1f) > 0.5f ? 1: -1);
            float randZ = Random.Range(minPositionRange.z, maxPositionRange.z) * (Random.Range(0, 1f) > 0.5f?1 : -1);


            Vector3 wastePos = new Vector3(randX, initWasteYPosition, randZ);

            Vector3 eulerRotation = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));

            // The integer overload of Random.Range excludes its maximum, so any index into the
            // list is valid.
            GameObject wasteRandomPrefab = draggingWasteObjectsPrefabs[Random.Range(0, draggingWasteObjectsPrefabs.Count)];

            GameObject newWasteObj = Instantiate(wasteRandomPrefab, wastePos, Quaternion.Euler(eulerRotation), world);

            var dragObject = newWasteObj.GetComponent<DragWasteObject>();

            // The drag object is given the spawned basket's target, because the prefab cannot
            // reference an object that is created at runtime.
            dragObject.basket = basketTarget.transform;

            dragObject.RefreshScale();

            // Sets currentAC for the mode before calling CorrectAnswer, because CorrectAnswer
            // reads that field for the card and attempt records.
            dragObject.onCollected = (newWasteCollected) =>
            {
                UnityEngine.Debug.Log("- Waste Collected: " + newWasteCollected.name);
                if (!isMiniGame)
                {

                    currentAC = cards_K6_LNK_RCA.UAC_IRCEN.ToString();
                    CorrectAnswer(newWasteCollected);
                }
                else
                {
                    currentAC = cards_K6_GME_ROX.UAC_RITOX.ToString();
                    CorrectAnswer(newWasteCollected);
                }
            };

            dragObject.wasteOverBasket = () =>
            {
                ActivateHelperColliders();
            };

            wasteDragScr.Add(dragObject);

            wasteObjects.Add(newWasteObj);
        }
    }


    /// <summary>
    /// Loads the marine ambience clip through vfs and plays it on this object's AudioSource.
    /// </summary>
    public void PlayEcosystemSound()
    {
        audioSource.clip = vfs.Get<AudioClip>("Sounds/marine", true);
        audioSource.Play();
    }

    /// <summary>
    /// The banner is shown only when PlayClipOnCompanionIfNotSpeaking returns true, so text never
    /// appears without its audio.
    /// </summary>
    private void PlayTeachWord()
    {
        AudioClip clip = vfs.Get<AudioClip>(teachWords[Random.Range(0, teachWords.Length)], true);
        if (AudioManager.instance.PlayClipOnCompanionIfNotSpeaking(clip))
        {
            ViewManager.instance.bannerCompanion.PutInTop();
            ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(clip.name));
            ViewManager.instance.bannerCompanion.ShowMessage(clip.length + 3);
        }
    }

    #region COMPANION

    /// <summary>
    /// The companion is parented to the camera, and the lerp reads the target anchor's live
    /// position every frame, so it arrives even if the view moves. After a 1 s hand-over animation
    /// the basket moves onto the camera and settles into place. The companion returns to world and
    /// swims, and dragging is enabled; in the mini game the oxygen countdown starts 1 s later.
    /// </summary>
    IEnumerator bringBasketToCamera(float duration)
    {
        float interpolator = 0;
        companion.SetParent(Camera.main.transform);
        basket.SetParent(companionBody);
        Vector3 initPosition = companion.position;
        companionRotationScr.target = Camera.main.transform;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float t = LerpUtils.EaseOut(interpolator);
            companion.position = Vector3.Lerp(initPosition, companionPositionOnCameraWithBasket.position, t);
            yield return null;
        }

        companionAnimator.SetTrigger("setting_basket_on_camera");
        yield return new WaitForSeconds(1);

        basket.SetParent(Camera.main.transform);
        StartCoroutine(FixBasketPosition(basketOnCameraPosition));

        companion.SetParent(world);

        companionMovement.enabled = true;
        companionAnimator.SetTrigger("swim");
        companionRotationScr.enabled = true;

        companionMovement.Reset();

        EnableWasteDragging();

        if (isMiniGame)
        {
            StartOxygenConsumption(1);
        }
    }

    /// <summary>
    /// Plays the clean-basket phrase while waste remains and a congratulation once the total is
    /// reached. It then brings the companion to the camera over the given duration and takes the
    /// basket. It swims linearly to the emptying point over 6 s, empties the basket, and hands it
    /// back over another 6 s.
    /// </summary>
    IEnumerator bringCompanionToCamera(float duration)
    {
        if ( totalWasteCollected < totalWasteToCollect)
        {
            PlayPhraseToCleanBasket();
        }
        else
        {
            PlayCongratsSound();
        }

        float interpolator = 0;
        Vector3 initPosition = companion.position;
        companionMovement.enabled = false;
        companionRotationScr.target = Camera.main.transform;

        bool prepareToGetBasket = false;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float t = LerpUtils.EaseOut(interpolator);
            companion.position = Vector3.Lerp(initPosition, companionPositionOnCameraWithBasket.position, t);
            // With a duration of 4 s, the basket-grab animation triggers about 2.8 s in, so the
            // animation overlaps the end of the approach.
            if(interpolator > 0.7f && !prepareToGetBasket)
            {
                prepareToGetBasket = true;
                companionAnimator.SetTrigger("setting_basket_on_camera");
            }
            yield return null;
        }

        companionAnimator.SetTrigger("swim_with_basket");
        basket.SetParent(companionBody);
        companion.SetParent(Camera.main.transform);
        // The basket is reparented onto companionBody first, so the short settle to
        // basketPositionOnCompanion keeps it with the companion as the companion moves away.
        StartCoroutine(FixBasketPosition(basketPositionOnCompanion));

        interpolator = 0;

        float cleanDuration = 6;
        Vector3 companionCurrentPos = companion.position;

        companionRotationScr.target = companionPositionToEmptyBasket;
        companionRotationScr.enabled = true;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / cleanDuration;
            companion.position = Vector3.Lerp(companionCurrentPos, companionPositionToEmptyBasket.position, interpolator);
            yield return null;
        }

        CleanBasket();
        StartCoroutine(bringBasketToCamera(6));
    }

    /// <summary>
    /// Settles the basket onto a moving anchor over 0.25 s with an ease-out curve. It ends by
    /// snapping exactly to the anchor, so the final position does not depend on how the last
    /// frame's step landed.
    /// </summary>
    IEnumerator FixBasketPosition(Transform positionateWith)
    {
        float interpolator = 0;
        float fixDuration = 0.25f;
        Vector3 initBasketPos = basket.position;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / fixDuration;
            float t = LerpUtils.EaseOut(interpolator);
            basket.position = Vector3.Lerp(initBasketPos, positionateWith.position, t);
            yield return null;
        }

        basket.position = positionateWith.position;
    }

    /// <summary>
    /// Destroys the waste held in the basket and advances level. It restarts the animal-throw loop,
    /// stopping any previous one so only one instance runs. It also stops the oxygen countdown;
    /// bringBasketToCamera starts a new one after the hand-back.
    /// </summary>
    private void CleanBasket()
    {
        for (int i = 0; i < wasteCollectedOnLevel.Count; i++)
        {
            Destroy(wasteCollectedOnLevel[i]);
        }

        wasteCollectedOnLevel.Clear();

        level++;

        if (level > 0)
        {
            //Throwing another waste on animal

            if(throwingWasteOnAnimals != null)
            {
                StopCoroutine(throwingWasteOnAnimals);
            }
            throwingWasteOnAnimals = ThrowWasteOnAnimal();
            StartCoroutine(throwingWasteOnAnimals);
        }

        // Clearing this releases the WaitWhile calls in AnimateCorrectAnswer and SetNewOption. It
        // also allows counting and throwing again.
        cleaningBasket = false;

        if(isMiniGame && oxygenTimer != null)
        {
            StopCoroutine(oxygenTimer);
        }
    }

    /// <summary>
    /// A duration of 4 s for the approach to the camera; the trip to the emptying point keeps its
    /// own 6 s.
    /// </summary>
    public void BringCompanionToCleanBasket()
    {
        StartCoroutine(bringCompanionToCamera(4));
    }

    /// <summary>
    /// Shows the banner for the clip length plus 3 s and plays the clip on the companion.
    /// </summary>
    public void PlayPhraseToCleanBasket()
    {
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(BASKET_FULL_TO_CLEAN));
        ViewManager.instance.bannerCompanion.ShowMessage(instructionsCompanion[BASKET_FULL_TO_CLEAN_INDEX].length + 3);
        AudioManager.instance.PlayClipOnCompanion(instructionsCompanion[BASKET_FULL_TO_CLEAN_INDEX]);
    }
    #endregion

    /// <summary>
    /// Freezes every tracked drag object, from the seabed and from animals alike.
    /// </summary>
    void DisableWasteDragging()
    {
        Debug.Log("Disabling Waste Dragging");
        for (int i = 0; i < wasteDragScr.Count; i++)
        {
            wasteDragScr[i].DisableDrag();
        }
    }

    /// <summary>
    /// Unfreezes every tracked drag object, including ones that were frozen when an animal throw
    /// began.
    /// </summary>
    void EnableWasteDragging()
    {
        Debug.Log("Enabling Waste Dragging");
        for (int i = 0; i < wasteDragScr.Count; i++)
        {
            wasteDragScr[i].EnableDrag();
        }
    }

    IEnumerator throwingWasteOnAnimals;
    /// <summary>
    /// Runs until it is stopped. Each pass waits while an animal is being helped and then waits a
    /// random delay. It skips the throw if the basket is being emptied, and in that case loops to
    /// another delay. Otherwise it freezes dragging, starts one species' sequence and marks
    /// helpingAnimal.
    /// </summary>
    private IEnumerator ThrowWasteOnAnimal()
    {
        while (true)
        {
            //Check if animals are been helped right now
            Debug.Log("Waiting until animal be helped");
            yield return new WaitWhile(() => { return helpingAnimal; });

            Debug.Log("Throwing another waste to an animal");
            float delay = Random.Range(minDelayThrowWasteOnAnimal, maxDelayThrowWasteOnAnimal);
            yield return new WaitForSeconds(delay);

            if (!cleaningBasket)
            {
                DisableWasteDragging();

                switch (Random.Range(0, 4))
                {
                    case 0:
                        StartCoroutine(SetWasteOnCrab());
                        break;
                    case 1:
                        StartCoroutine(SetWasteOnShark());
                        break;
                    case 2:
                        StartCoroutine(SetWasteOnTurtle());
                        break;
                    case 3:
                        StartCoroutine(SetWasteOnFish());
                        break;
                    case 4:
                        StartCoroutine(SetWasteOnOctopus());
                        break;
                    default:
                        break;
                }

                // Set in the same frame the sequence starts, so the next pass of the loop blocks
                // at the WaitWhile until the waste is collected.
                helpingAnimal = true;
            }
        }
    }

    /// <summary>
    /// Picks one of the first crabs instances, stops it walking and drops waste on it over 3 s. It
    /// then shows the arrow and walks the crab to its camera pose over 4 s, turns it to the pose
    /// rotation over 1 s, stops it, and enables dragging of the waste.
    /// </summary>
    private IEnumerator SetWasteOnCrab()
    {
        // The count underwaterAnimalsScr.crabs bounds the index, so only that many entries of
        // crabsInstances can be picked.
        GameObject randomCrab = underwaterAnimalsScr.crabsInstances[Random.Range(0, underwaterAnimalsScr.crabs)];

        SetAnimalToHelp(randomCrab);

        animalToHelp.animator.SetBool("walking", false);

        float fallingDuration = 3;

        StartCoroutine(CreateWasteAndMoveToAnimal(fallingDuration, wasteOnCrab));

        yield return new WaitForSeconds(fallingDuration);

        ActivateArrowHint();
        animalToHelp.animator.SetBool("walking", true);
        // RotateTowards keeps the crab facing the camera while it moves. FixAnimalRotationOnCamera
        // later disables that script to take over the final turn.
        animalToHelp.rotationScr.target = Camera.main.transform;
        float rotationDuration = 4;
        StartCoroutine(MoveAnimalToFrontOfCamera(crabCameraPosition,rotationDuration));
        yield return new WaitForSeconds(rotationDuration);

        float interlocutorDuration = 1;

        StartCoroutine(FixAnimalRotationOnCamera(interlocutorDuration, crabCameraPosition.rotation));

        yield return new WaitForSeconds(interlocutorDuration);

        animalToHelp.animator.SetBool("walking", false);
        // dragWasteObject is filled by SetWasteDragValues when the falling coroutine finishes.
        // Only after this step can the player pull the waste off.
        animalToHelp.dragWasteObject.enabled = true;
    }

    /// <summary>
    /// Same sequence as the crab, but without changing any animator parameters.
    /// </summary>
    private IEnumerator SetWasteOnShark()
    {
        GameObject randomShark = underwaterAnimalsScr.sharkInstances[Random.Range(0, underwaterAnimalsScr.sharks)];

        SetAnimalToHelp(randomShark);
        
        float fallingDuration = 3;

        StartCoroutine(CreateWasteAndMoveToAnimal(fallingDuration, wasteOnShark));

        yield return new WaitForSeconds(fallingDuration);
        ActivateArrowHint();
        animalToHelp.rotationScr.target = Camera.main.transform;
        float rotationDuration = 4;
        StartCoroutine(MoveAnimalToFrontOfCamera(sharkCameraPosition, rotationDuration));
        yield return new WaitForSeconds(rotationDuration);

        float interlocutorDuration = 1;

        StartCoroutine(FixAnimalRotationOnCamera(interlocutorDuration, sharkCameraPosition.rotation));

        yield return new WaitForSeconds(interlocutorDuration);
        animalToHelp.dragWasteObject.enabled = true;
    }

    /// <summary>
    /// Same sequence as the shark, using turtle instances, turtle waste poses and the turtle camera
    /// pose.
    /// </summary>
    private IEnumerator SetWasteOnTurtle()
    {
        GameObject randomTurtle = underwaterAnimalsScr.turtlesInstances[Random.Range(0, underwaterAnimalsScr.turtles)];

        SetAnimalToHelp(randomTurtle);

        float fallingDuration = 3;

        StartCoroutine(CreateWasteAndMoveToAnimal(fallingDuration, wasteOnTurtle));

        yield return new WaitForSeconds(fallingDuration);
        ActivateArrowHint();
        animalToHelp.rotationScr.target = Camera.main.transform;

        float rotationDuration = 4;

        StartCoroutine(MoveAnimalToFrontOfCamera(turtleCameraPosition, rotationDuration));

        yield return new WaitForSeconds(rotationDuration);

        float interlocutorDuration = 1;

        StartCoroutine(FixAnimalRotationOnCamera(interlocutorDuration, turtleCameraPosition.rotation));

        yield return new WaitForSeconds(interlocutorDuration);

        animalToHelp.dragWasteObject.enabled = true;
    }

    /// <summary>
    /// Same sequence as the shark, using fish instances, fish waste poses and the fish camera pose.
    /// </summary>
    private IEnumerator SetWasteOnFish()
    {
        GameObject randomFish = underwaterAnimalsScr.fishesInstances[Random.Range(0, underwaterAnimalsScr.fishes)];

        SetAnimalToHelp(randomFish);

        float fallingDuration = 3;

        StartCoroutine(CreateWasteAndMoveToAnimal(fallingDuration, wasteOnFish));

        yield return new WaitForSeconds(fallingDuration);
        ActivateArrowHint();
        animalToHelp.rotationScr.target = Camera.main.transform;
            
        float rotationDuration = 4;

        StartCoroutine(MoveAnimalToFrontOfCamera(fishCameraPosition, rotationDuration));

        yield return new WaitForSeconds(rotationDuration);

        float interlocutorDuration = 1;

        StartCoroutine(FixAnimalRotationOnCamera(interlocutorDuration, fishCameraPosition.rotation));

        yield return new WaitForSeconds(interlocutorDuration);

        animalToHelp.dragWasteObject.enabled = true;
    }

    /// <summary>
    /// Same sequence, but the octopus animator gets an "idle" trigger while the waste falls, "swim"
    /// while it moves, and "idle" again once it is posed.
    /// </summary>
    private IEnumerator SetWasteOnOctopus()
    {
        GameObject randomOctopus = underwaterAnimalsScr.octopusesInstances[Random.Range(0, underwaterAnimalsScr.octopuses)];

        SetAnimalToHelp(randomOctopus);
        animalToHelp.animator.SetTrigger("idle");

        float fallingDuration = 3;

        StartCoroutine(CreateWasteAndMoveToAnimal(fallingDuration, wasteOnOctopus));

        yield return new WaitForSeconds(fallingDuration);
        ActivateArrowHint();
        animalToHelp.animator.SetTrigger("swim");
        animalToHelp.rotationScr.target = Camera.main.transform;
        float rotationDuration = 4;

        StartCoroutine(MoveAnimalToFrontOfCamera(octopusCameraPosition, rotationDuration));

        yield return new WaitForSeconds(rotationDuration);

        float interlocutorDuration = 1;

        StartCoroutine(FixAnimalRotationOnCamera(interlocutorDuration, octopusCameraPosition.rotation));

        yield return new WaitForSeconds(interlocutorDuration);

        animalToHelp.animator.SetTrigger("idle");

        animalToHelp.dragWasteObject.enabled = true;
    }
    /// <summary>
    /// RotateTowards and the BoxCollider are read from the animal root, while RandomMovement and
    /// the Animator can sit on children. Creating a fresh struct also clears the previous animal's
    /// waste references. Movement and the root BoxCollider are disabled until the waste is
    /// collected.
    /// </summary>
    private void SetAnimalToHelp(GameObject animalGameobject)
    {
        Transform animalTransform = animalGameobject.transform;
        RotateTowards rotationScr = animalGameobject.GetComponent<RotateTowards>();
        RandomMovement mvmtScr = animalGameobject.GetComponentInChildren<RandomMovement>();

        BoxCollider dragCollider = animalGameobject.GetComponent<BoxCollider>();
        Animator animator = animalGameobject.GetComponentInChildren<Animator>();

        animalToHelp = new AnimalToHelp();

        animalToHelp.SetAnimalToHelp(animalTransform, mvmtScr, rotationScr, animator, dragCollider);
        mvmtScr.enabled = false;
        dragCollider.enabled = false;
    }


    /// <summary>
    /// The waste is parented to the resolved joint at once, so its starting local position is the
    /// drop point expressed in joint space. Easing toward the configured local position then keeps
    /// it following the animal's animation as it falls. If the path does not resolve, Find returns
    /// null and the waste has no parent.
    /// </summary>
    IEnumerator CreateWasteAndMoveToAnimal(float fallingDuration, WasteOnAnimal[] wasteOnAnimals)
    {
        WasteOnAnimal wasteToAnimal = wasteOnAnimals[Random.Range(0, wasteOnAnimals.Length)];

        Transform animalBodyPartTransform = animalToHelp.animalTransform.Find(wasteToAnimal.bodyPartName);
        Vector3 initPos = new Vector3(animalToHelp.animalTransform.position.x, initWasteYPosition, animalToHelp.animalTransform.position.z);

        GameObject waste = Instantiate(vfs.Get<GameObject>(getWastePath(wasteToAnimal.wasteId), true), initPos, Quaternion.identity, animalBodyPartTransform);

        Transform wasteInstanceTransform = waste.transform;
        wasteInstanceTransform.localRotation = Quaternion.Euler(wasteToAnimal.localRotation);
        wasteInstanceTransform.localScale = wasteToAnimal.localScale;
        animalToHelp.waste = waste;

        float interpolator = 0;
        Vector3 initLocalPosition = wasteInstanceTransform.localPosition;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / fallingDuration;
            float t = LerpUtils.EaseOut(interpolator);
            wasteInstanceTransform.localPosition = Vector3.Lerp(initLocalPosition, wasteToAnimal.localPosition, t);
            yield return null;
        }

        // Snaps to the exact configured pose, because the last eased step may not land on it.
        wasteInstanceTransform.localPosition = wasteToAnimal.localPosition;

        // Wires the drag callbacks only after the waste has landed, so it cannot be collected
        // while it is still falling.
        SetWasteDragValues();
    }

    /// <summary>
    /// Disables RotateTowards so it stops overriding the rotation, then slerps linearly over the
    /// given time. Quaternion.Slerp clamps t, so an interpolator that overshoots on the last frame
    /// still ends exactly on the target rotation.
    /// </summary>
    private IEnumerator FixAnimalRotationOnCamera(float rotationDuration, Quaternion animalOnCameraRotation)
    {
        float interpolator = 0;
        Quaternion animalCurrentRotation = animalToHelp.animalTransform.rotation;
        animalToHelp.rotationScr.enabled = false;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / rotationDuration;
            animalToHelp.animalTransform.rotation = Quaternion.Slerp(animalCurrentRotation, animalOnCameraRotation, interpolator);
            yield return null;
        }
    }

    /// <summary>
    /// Its collection callback releases the animal. It re-enables all dragging, clears
    /// helpingAnimal so the throw loop can continue, restores the animal's movement, collider and
    /// rotation and sets walking, turns the gyro back on and hides the arrow. The waste is also
    /// added to both lists so that enabling, disabling and restart cleanup reach it.
    /// </summary>
    private void SetWasteDragValues()
    {
        var dragObject = animalToHelp.waste.GetComponent<DragWasteObject>();

        dragObject.basket = basketTarget.transform;

        dragObject.onCollected = (newWasteCollected) =>
        {
            UnityEngine.Debug.Log("- Waste Removed from Animal: " + newWasteCollected.name);
            if (!isMiniGame)
            {
                currentAC = cards_K6_LNK_RCA.UAC_RAPMMA.ToString();
                CorrectAnswer(newWasteCollected);
            }
            else
            {
                currentAC = cards_K6_GME_ROX.UAC_RITOX.ToString();
                CorrectAnswer(newWasteCollected);
            }

                EnableWasteDragging();

            helpingAnimal = false;
            animalToHelp.mvmtScr.Reset();
            animalToHelp.mvmtScr.enabled = true;
            animalToHelp.collider.enabled = true;
            animalToHelp.rotationScr.enabled = true;

            animalToHelp.animator.SetBool("walking", true);
            StartCoroutine(ActivateGyro());
            DeactivateArrowHint();
        };

        wasteDragScr.Add(dragObject);
        wasteObjects.Add(animalToHelp.waste);
        animalToHelp.dragWasteObject = dragObject;
    }

    /// <summary>
    /// Eases the animal toward the camera pose. A crab keeps its current height so it does not
    /// leave the floor level it walks on, while the other species move in all three axes.
    /// </summary>
    IEnumerator MoveAnimalToFrontOfCamera(Transform cameraPosition, float duration)
    {
        float interpolator = 0;

        Vector3 lastPos = animalToHelp.animalTransform.position;
        Vector3 frontCameraPosition = cameraPosition.position;
        
        if (underwaterAnimalsScr.crabsInstances.Contains(animalToHelp.animalTransform.gameObject))
        {
            frontCameraPosition.y = lastPos.y;
        }
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float t = LerpUtils.EaseOut(interpolator);
            animalToHelp.animalTransform.position = Vector3.Lerp(lastPos, frontCameraPosition, t);
            yield return null;
        }
    }

    #region 360_CAMERA

    /// <summary>
    /// True from the moment a level's limit is reached until CleanBasket runs. It blocks counting,
    /// animal throws, the drowning sequence and the finish view.
    /// </summary>
    private bool cleaningBasket;

    /// <summary>
    /// Rotation saved just before the gyro script is enabled.
    /// </summary>
    private Quaternion lastGyroRotation;

    private void DeactivateGyro()
    {
        gyroscopeScr.enabled = false;
    }

    /// <summary>
    /// Shows the VR hint, enables the gyro script, and after one frame writes the saved rotation
    /// back, so the view does not jump when the gyro takes over.
    /// </summary>
    private IEnumerator ActivateGyro()
    {
        uiHintVR.Show();
        lastGyroRotation = gyroscopeScr.transform.rotation;
        gyroscopeScr.enabled = true;

        //We need to wait one frame to mantain current rotation
        yield return null;
        gyroscopeScr.transform.rotation = lastGyroRotation;
    }
    #endregion

    
    /// <summary>
    /// Points the arrow at the animal currently being helped.
    /// </summary>
    private void ActivateArrowHint()
    {
        hintArrow.gameObject.SetActive(true);
        hintArrow.target = animalToHelp.animalTransform;
    }

    private void DeactivateArrowHint()
    {
        hintArrow.gameObject.SetActive(false);
    }

    #region MINI_GAME
    /// <summary>
    /// Stops any countdown that is already running, so only one countdown coroutine runs at a time.
    /// </summary>
    public void StartOxygenConsumption(int delayToStart)
    {
        if(oxygenTimer != null)
        {
            StopCoroutine(oxygenTimer);
        }

        oxygenTimer = MiniGameTimer(delayToStart);
        StartCoroutine(oxygenTimer);
    }

    IEnumerator oxygenTimer;

    /// <summary>
    /// Waits delayToStart seconds, resets the oxygen and counts down. The dial's z angle is the
    /// remaining fraction × 360, so 15 s left of 30 gives 180°. When oxygen runs out it freezes
    /// dragging and sets oxygenEmpty. The drowning sequence plays only if the basket is not being
    /// emptied.
    /// </summary>
    IEnumerator MiniGameTimer(int delayToStart)
    {
        yield return new WaitForSeconds(delayToStart);

        timerCooldown = timerDuration;
        oxygenEmpty = false;
        while (timerCooldown > 0)
        {
            timerCooldown -= Time.deltaTime;
            timerIndicator.rotation = Quaternion.Euler(new Vector3(0, 0, ((timerCooldown / timerDuration) * 360)));
            yield return null;
        }


        DisableWasteDragging();
        oxygenEmpty = true;
        if (!cleaningBasket)
        {
            StartCoroutine(AnimateCompanionDrowning());
        }
    }

    /// <summary>
    /// For each mini game collection it records a success for collecting in time and adds one coin
    /// to coinsWonByPlay.
    /// </summary>
    void AddCorrectOxygenCorrect()
    {
        ActivityManager.instance.SetOptionInCard(true, cards_K6_GME_ROX.UAC_RITOX.ToString(), IDOptionOxygen.collected_in_time.ToString(), false);
        ActivityManager.instance.AddAttempt(cards_K6_GME_ROX.UAC_RITOX.ToString(), IDOptionOxygen.collected_in_time.ToString(), true);
        ActivityManager.instance.coins.coinsWonByPlay++;
    }

    /// <summary>
    /// Records a failed attempt for collecting in time. The companion swims to the front anchor
    /// over 3 s, plays the drowning animation and clip for 3 s, then swims off at double swim speed
    /// over 4 s toward the emptying point. Finally the play button is shown again.
    /// </summary>
    IEnumerator AnimateCompanionDrowning()
    {
        Debug.LogError("<activity> >> AnimateCompanionDrowning()");
        ActivityManager.instance.SetOptionInCardOnlyAttempt(cards_K6_GME_ROX.UAC_RITOX.ToString(), IDOptionOxygen.collected_in_time.ToString(), false);
        ActivityManager.instance.AddAttempt(cards_K6_GME_ROX.UAC_RITOX.ToString(), IDOptionOxygen.collected_in_time.ToString(), false);

        companion.SetParent(Camera.main.transform);
        companionMovement.enabled = false;
        companionRotationScr.target = companionPositionFrontCameraAway;
        float interpolator = 0;
        Vector3 currentCompanionPos = companion.position;
        float durationToAproximateToFront = 3;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / durationToAproximateToFront;
            float t = LerpUtils.EaseOut(interpolator);
            companion.position = Vector3.Lerp(currentCompanionPos, companionPositionFrontCameraAway.position, t);
            yield return null;
        }
        companionRotationScr.target = Camera.main.transform;
        companionAnimator.SetTrigger("drowning");
        AudioClip clip = vfs.Get<AudioClip>("Sounds/companion_drowning", true);
        AudioManager.instance.PlayClipOnCompanion(clip);

        float drowningShowTime = 3;
        while (drowningShowTime > 0)
        {
            drowningShowTime -= Time.deltaTime;
            yield return null;
        }
        interpolator = 0;
        currentCompanionPos = companion.position;
        float exitDuration = 4;
        companionAnimator.SetTrigger("swim");
        companionAnimator.SetFloat("swim_speed", 2);
        companionRotationScr.target = companionPositionToEmptyBasket;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / exitDuration;
            companion.position = Vector3.Lerp(currentCompanionPos, companionPositionToEmptyBasket.position, interpolator);
            yield return null;
        }
        companionRotationScr.target = Camera.main.transform;
        ShowPlayMiniGameButton();
    }

    /// <summary>
    /// Hides the animal arrow and labels the button "play" on the first round and "play again"
    /// afterwards.
    /// </summary>
    public void ShowPlayMiniGameButton()
    {
        DeactivateArrowHint();
        playButtonText.text = DataManager.instance.GetTextUI(timesPlayed > 0 ? "ui_play_again" : "ui_play");
        playButton.SetActive(true);
    }

    /// <summary>
    /// The post-increment means the first press compares 0 &lt; 1 and plays directly, leaving
    /// timesPlayed at 1. Every later press restarts instead. Both paths then reset the level and
    /// the progress bar.
    /// </summary>
    public void StartMiniGame()
    {
        if(timesPlayed++ < 1) //NOTE: the counter counter must be at 1 to repeat the game
        {
            PlayMiniGame();
        }
        else
        {
            StartCoroutine(RestartMiniGame());
        }
        level = 0;
        playButton.SetActive(false);
        ActivityManager.instance.bar.ResetAll();
        ActivityManager.instance.bar.SetInfo(totalWasteToCollect, false);

    }

    /// <summary>
    /// Parents the basket to world so that it stays put while the camera zooms back over 2 s. It
    /// then empties the basket, which also advances level, so level is set back to 0. All ocean
    /// waste is replaced with a fresh seabed set, the basket returns to the companion, and the
    /// intro runs again. helpingAnimal is cleared so the throw loop restarted by CleanBasket is not
    /// blocked.
    /// </summary>
    public IEnumerator RestartMiniGame()
    {
        basket.SetParent(world);
        float toLastPositionDuration = 2;
        animateCamera.ZoomTo(cameraPositions.positions[0], toLastPositionDuration, LERP_TYPE.EASE_OUT);
        cameraInitialRotationAnimation.RestartToInitialRotationAnimated(toLastPositionDuration);
        yield return new WaitForSeconds((int)toLastPositionDuration);
        CleanBasket();
        level = 0;

        CleanAllWasteOfOcean();

        CreateWaste();
        basket.SetParent(companionBody);
        basket.position = basketPositionOnCompanion.position;
        cameraInitialRotationAnimation.RestartRotationAnimation();
        PlayMiniGame();
        helpingAnimal = false;
    }

    /// <summary>
    /// Runs the intro and re-enables the camera's initial rotation animation for the round.
    /// </summary>
    private void PlayMiniGame()
    {
        StartCoroutine(PlayIntro());
        cameraInitialRotationAnimation.enabled = true;
    }

    /// <summary>
    /// The null check skips entries whose objects have already been destroyed, such as waste
    /// emptied from the basket in earlier levels.
    /// </summary>
    private void CleanAllWasteOfOcean()
    {
        for(int i = 0;i < wasteObjects.Count; i++)
        {
            if(wasteObjects[i] != null)
            {
                Destroy(wasteObjects[i]);
            }
        }

        wasteObjects.Clear();
    }
    #endregion 

}
