/// <summary>
/// Top-level enums used across the game, each a plain list of named constants with no logic
/// attached. None of them sets explicit values, so members are numbered 0, 1, 2 and so on in the
/// order they are declared. The first member is what an unassigned field or default(T) holds.
/// Reordering or inserting members therefore changes the integer behind every later name wherever
/// these values are stored or serialized as numbers.
/// </summary>
public enum AnimationParameterType
{
    Bool,
    Trigger,
}

public enum Axis
{
    X,
    Y,
    Z,
}

public enum BodyParts
{
    HEAD,
    EYES,
    EARS,
    MOUTH,
    NOSE,
    BODY,
    WAIST,
    CROTCH,
    HAIR,
    LEFT_HAND,
    RIGHT_HAND,
    LEFT_KNEE,
    RIGHT_KNEE,
    LEFT_ANKLE,
    RIGHT_ANKLE,
    LEFT_FOOT,
    RIGHT_FOOT,
    LEFT_SHOULDER,
    RIGHT_SHOULDER,
    LEGS,
    LEG_LEFT,
    LEG_RIGHT,
    EXTERNAL,
}

public enum ButtonOptions
{
    UMBRELLA_BUTTON_OPTION,
    COAT_BUTTON_OPTION,
    BOOTS_BUTTON_OPTION,
    BOOK_BUTTON_OPTION,
    KITCHEN_BUTTON_OPTION,
    LIFESAVER_BUTTON_OPTION,
}

public enum CURSIVE_LETTER
{
    UPPER,
    LOWER,
}

public enum CarTrafficCornerControllerType
{
    START,
    END,
}

public enum ClassPetItem
{
    TOY,
    FOOD,
    ENERGY,
    OTHER,
}

/// <summary>
/// ToString on these values returns the member name exactly as spelled, such as general_try_again,
/// so renaming a member also changes any text produced from it.
/// </summary>
public enum CloudMsgGeneral
{
    general_need_internet_to_continue,
    general_was_a_error,
    general_incorrect_data_try_again,
    general_try_again,
}

public enum CloudMsgGoals
{
    goals_linguistic,
    goals_logical,
    goals_kinesthetic,
    goals_naturalist,
    goals_visual,
    goals_musical,
    goals_interpersonal,
    goals_intrapersonal,
}

public enum CloudMsgLogin
{
    login_using_account_data,
    login_awesome_lets_play,
    login_write_email_account_recover,
    login_done_review_email,
    login_set_up_new_password,
    login_done_now_can_log_in,
}

public enum CloudMsgSignUp
{
    sign_up_companion_welcome,
    sign_up_companion_firts_set_email_password,
    sign_up_companion_your_data_now_save,
    sign_up_companion_add_name_age,
    sign_up_companion_woohoo_nice_name,
    sign_up_companion_now_set_profile_child,
    sign_up_companion_choose_learning_goals_child,
    sign_up_companion_nice_selection_learning_goals,
    sign_up_companion_choose_nice_color,
    sign_up_companion_awesome_love_color,
    sign_up_companion_child_profile_ready,
    sign_up_begin_free_week,
    sign_up_companion_subscription_code,
    sign_up_companion_set_code,
    sign_up_companion_ok_we_are_ready,
    sign_up_companion_lets_start,
    sign_up_companion_account_ready_created,
    sign_up_companion_set_languages,
}

public enum CodingActions
{
    MOVE_UP,
    MOVE_DOWN,
    MOVE_LEFT,
    MOVE_RIGHT,
    REPEAT,
}

public enum CodingOptionType
{
    MOVEMENT,
    ACTION_LOOP,
}

public enum CompanionAnimations
{
    say_hello,
    celebrate,
    reach,
    walk,
    run,
    sleep,
    sad,
    transform,
    idle,
    WithUmbrella,
    shaking,
    dance,
    grab_from_ground,
    left_hand_up,
    parachute,
    floating,
}

public enum CompanionOnWheelchairAnimations
{
    Idle,
    Moving,
    Frustrated,
}

public enum ComponentType
{
    SpriteRenderer,
    AudioClip,
    Image,
    GameObject,
}

public enum ConnectivityError
{
    NO_INTERNET,
    AB_NOT_FOUND,
}

public enum DeviceType
{
    STANDARD_PHONE,
    TABLET,
    IPHONEX,
}

public enum EFFECT
{
    Jumper,
    Transporter,
    Customizer,
    Portal,
}

public enum Ecosystem
{
    SAVANNA,
    POLAR,
    JUNGLE,
    MARINE,
    DESERT,
}

public enum EmotionType
{
    POSITIVE,
    NEGATIVE,
}

public enum FaceExpression
{
    HAPPY,
    SAD,
    ANGRY,
    SURPRISED,
    FEAR,
    DISGUSTED,
}

/// <summary>
/// NA comes first, so an unset FolderDrawOption reads as NA.
/// </summary>
public enum FolderDrawOption
{
    NA,
    REDCAP,
    MASTERPIECES,
}

/// <summary>
/// With a single member, 0 is the only named value of this enum.
/// </summary>
public enum IDOptionOxygen
{
    collected_in_time,
}

/// <summary>
/// Value 0 here is INTERPERSONAL, but value 0 of CloudMsgGoals is goals_linguistic and of
/// SlugIntelligences is LIN, so an integer cast between these eight-member enums pairs members with
/// different names.
/// </summary>
public enum IntelligencesSuits
{
    INTERPERSONAL,
    INTRAPERSONAL,
    MUSICAL,
    VISUAL,
    KINESTHETIC,
    LINGUISTIC,
    LOGICAL,
    NATURALISTIC,
}

public enum LERP_TYPE
{
    LINEAR,
    EASE_IN,
    EASE_OUT,
    EXPONENTIAL,
    SMOOTHSTEP,
    SMOOTHERSEP,
}

public enum MusicalInstrumentType
{
    WIND,
    STRINGS,
    KEYS,
    PERCUSSION,
}

public enum MusicalStudyCaseType
{
    GENRE,
    TONE,
}

public enum MusicalTone
{
    Low,
    High,
}

public enum PHARSES_FROM
{
    textCompanion,
    textActivities,
    textWords,
}

public enum WelveLorMessageType
{
    UI,
    WORD,
    COMPANION,
    ACTIVITY,
    PET,
    CHARACTER_NAME,
}

public enum RendererType
{
    MeshRenderer,
    SkinnedMeshRenderer,
}

public enum SafeLogType
{
    FMT_JSON,
    FMT_BINARY,
}

public enum ScreenPositions
{
    TOP,
    BOTTOM,
    LEFT,
    RIGHT,
}

public enum SlugIntelligences
{
    LIN,
    MAT,
    KIN,
    NAT,
    VIS,
    MUS,
    INTER,
    INTRA,
}

/// <summary>
/// EMPTY sits last, so default(TYPE_FUCTION_ACCOUT) is LOGOUT rather than EMPTY.
/// </summary>
public enum TYPE_FUCTION_ACCOUT
{
    LOGOUT,
    ELIMINATE_ACCOUNT,
    TIME_LIMIT,
    EMPTY,
}

public enum Tags
{
    COMPANION,
    LETTER,
    DRAGGING_OBJ,
    DynamicObject,
    Extra,
    Untagged,
    Citizen,
    CompanionWheelchair,
}

/// <summary>
/// NONE sits last with value 5, so a field left unset holds SUNRISE, not NONE.
/// </summary>
public enum TimeOfTheDay
{
    SUNRISE,
    MORNING,
    AFTERNOON,
    SUNSET,
    NIGHT,
    NONE,
}

public enum TrafficSpeedControl
{
    REDUCTOR,
    ACCELERATOR,
}

public enum TypeTemplateOption
{
    NEW,
    SINGLE_DRAW,
    FOLDER_DRAW,
}

public enum VisualRecognitionType
{
    TRIANGLE,
    SQUARE,
    CIRCLE,
    STAR,
    ZIGZAG,
    WAVES,
    SPIRAL,
    ARC,
    CONCENTRIC_CIRCLES,
    INTERSECTED_CIRCLES,
    DOTTED_LINES,
    PERSPECTIVE_LINES,
    PARALLEL_LINES,
    PERPENDICULAR_LINES,
    PERSON,
    GROUP,
}

public enum VisualRecognitionTypeBase
{
    SHAPE,
    PATTERN,
}

public enum WasteId
{
    BICYCLE_RING,
    DIAPER,
    PLASTIC_BAG,
    PLASTIC_FISH_NET,
    SANDAL,
}

public enum WasteType
{
    GLASS,
    PLASTIC,
    METAL,
}

/// <summary>
/// The leading underscores are needed because a C# identifier cannot start with a digit.
/// </summary>
public enum WorldPerspective
{
    _2D,
    _3D,
}

public enum cards_K6_GME_ROX
{
    UAC_RITOX,
}

public enum cards_K6_LNK_RCA
{
    UAC_IRCEN,
    UAC_RAPMMA,
}

public enum caseQuestionStory
{
    MULTIPLE_TEXT,
    MULTIPLE_IMG,
    ORDER,
}

/// <summary>
/// Annually is 0, so an unset planMode reads as Annually.
/// </summary>
public enum planMode
{
    Annually,
    Monthly,
}
