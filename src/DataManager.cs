/*
 * Keeps app-wide state for the whole session. A DontDestroyOnLoad singleton restores settings and
 * the three language statics from PlayerPrefs in Awake, loads localized text from Resources, and
 * reads and writes per-user and per-child JSON files under persistentDataPath, all through
 * SaveEncrypted and LoadEncrypted. Network work runs as callback chains: ProcessLogs replays
 * offline coin and attempt logs one request at a time, and CallGetParent saves the account, resets
 * languages, then fetches the school or every child's intelligences, primary language then
 * secondary, before picking a scene. Purchases run PurchaseDone, SavePurchaseDataToWelvelorServer,
 * then CallSendInfoPurchase. Scratch fields such as pathFolder are shared between methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TMPro;
using ArabicSupport;
using Firebase;
using Firebase.Messaging;
using MiniJSON;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.SubsystemsImplementation;
using UnityEngine.UI;
using UnityEngine.XR;
using UnityEngine.Purchasing;

/*=============================
        DataManager
==============================*/
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// The surviving singleton, set by the first Awake and kept across scene loads. Most methods
    /// reach data through instance rather than this, so they act on that first object even when
    /// called on a later copy.
    /// </summary>
    public static DataManager instance;
   
    [Header("SCHOOL")]
    public School school;
    /// <summary>
    /// PlayerPrefs keys for the chosen school level and course. Awake copies their values into the
    /// _APP statics below only when the stored string is non-empty; otherwise the statics keep
    /// their previous value, null on first launch.
    /// </summary>
    public static string SCHOOL_LEVEL_SET = "SCHOOL_LEVEL_SET"; // player pref
    public static string SCHOOL_COURSE_SET = "SCHOOL_COURSE_SET"; // player pref
    public static string SCHOOL_LEVEL_SET_APP;
    public static string SCHOOL_COURSE_SET_APP;

    const string NAME_SCHOOL_ACCOUNT_DATA = "abcworld_school_account_data.json";   // file
    /// <summary>
    /// School data file under DIR_ROOT, written by SaveSchoolData (also from SaveOpenUserData in
    /// school mode) and read by LoadSchoolData.
    /// </summary>
    const string NAME_SCHOOL_DATA = "abcworld_school_data.json"; // file

    /// <summary>
    /// schoolMode is set only as a side effect of FromSchool. When true, the intelligence download
    /// chain walks students instead of the parent's children, and SaveOpenUserData also writes the
    /// school file.
    /// </summary>
    [Header("APP MODE")]    
    public static bool schoolMode;  // true = school, false = normal
    /// <summary>
    /// When true, PurchaseDone stores a fixed annual product id instead of the id of the product
    /// actually bought.
    /// </summary>
    public bool MENA_MODE; 

    /// <summary>
    /// API components reached through instance. The sync, log-replay, intelligence and purchase
    /// chains build their requests with them and continue inside their callbacks.
    /// </summary>
    [Header("API")]
    public API_School apiSchool;
    public API_Parent apiParent;
    public API_Child apiChild;
    public API_Intelligence apiInte;
    public API_Concept apiConcept;
    public API_Pet apiPet;
    public API_Item apiItem;

    public static string typeAction;
    public static bool processingLogs;
    string idLogChild;

    /// <summary>
    /// openUser holds the parent account and token. LoadOpenUserData replaces it from disk at
    /// startup, and SaveOpenUserData writes back only those two parts.
    /// </summary>
    [Header("USERS CLASS")]
    public OpenUser openUser;

    [Header("ContainerObjects")]
    public ChildDTO childDTO;

    [Header("TIMER CLASS")]
    public WelveLorScreenTimer TIMER;

    [Header("DEEPLINK CLASS")]
    public DynamicLink dynamicLink;

    /// <summary>
    /// specialEvents owns eggsInWorld and dataSeason. The egg and season loaders further down
    /// overwrite those fields directly, and LoadSeasonData then asks it to check the seasons.
    /// </summary>
    [Header("SEASON CLASS")]
    public SpecialEventsManager specialEvents;

    /// <summary>
    /// These keys match the cases in GetNameFileIntelligence and GetFileWorldByIntelligence. Their
    /// order differs from the INTELLIGENCE enum (VIS and KIN, INTER and INTRA sit at other
    /// positions), so an index into this array is not an enum value.
    /// </summary>
    public static string[] keysIntelligences = new string[] { "LIN", "MAT", "NAT", "VIS", "MUS", "KIN", "INTER", "INTRA" };

    /// <summary>
    /// Ordinals here follow the listed order, not the order of keysIntelligences above, so casting
    /// between the two by position mismatches names.
    /// </summary>
    public enum INTELLIGENCE
    {
        LIN,
        MAT,
        NAT,
        KIN,
        VIS,
        MUS,
        INTRA,
        INTER
    }; // IQ ATP

    /// <summary>
    /// Member names double as iso codes through ToString, so EN becomes "EN" for PlayerPrefs and
    /// "welvelor_en" for text files. _null is the default value and marks an unset secondary
    /// language in DetectLanguage.
    /// </summary>
    public enum LANGUAGE
    {
        _null,
        ES,
        EN,
        AR,
        PT
    }; // LANGUAGES

    /// <summary>
    /// lang selects the text dictionaries and the per-language Activities folder; lang_base and
    /// lang_ext are the account's primary and secondary languages. They are static so they survive
    /// scene loads and so the static SetBaseExtLang can set them.
    /// </summary>
    public static LANGUAGE lang;
    public static LANGUAGE lang_base;
    public static LANGUAGE lang_ext;
    /// <summary>
    /// Language records searched by GetLanguageByIsocode and GetLanguageIdByIsocode.
    /// LoadInfoBaseLanguageData replaces the list from disk, and SetLanguageByDefault fills four
    /// built-in entries only when the list exists and is empty.
    /// </summary>
    public List<Language> languages;
    /// <summary>
    /// Filled by LoadInfoBaseItemsData, from the items file or, in free mode, from
    /// petItemsFreeMode.
    /// </summary>
    public List<OpenItemCatalog> itemCatalogs; 

    public enum RANGE_AGE
    {
        PK,
        K,
        FG,
        SG
    }; // AGES

    /// <summary>
    /// Prefix of the Resources/I18N text assets. The file name is this plus the lowercase language
    /// name, e.g. ES gives "welvelor_es".
    /// </summary>
    public const string NAME_FILE_I18N = "welvelor_";
    
    /// <summary>
    /// Awake copies this pref into COUNTRY_APP or falls back to "CL", so HaveCountry, FromIQ and
    /// FromNO work from a non-empty value after Awake.
    /// </summary>
    public const string COUNTRY = "COUNTRY";  // PlayerPrefs => country is saved en signup account (in my account)
    /// <summary>
    /// The _APP statics mirror PlayerPrefs values read once in Awake so other code can test them
    /// cheaply. Assigning a _APP value alone does not persist it; SetUserLogged writes both the
    /// pref and the static for that reason.
    /// </summary>
    public static int USER_LOGGED_APP;
    public static string CHILD_SET_APP;    // Child set when user has more of 1 child
    public static int SOUND_BACKGROUND_APP;
    public static string MODE_VIEW_PET_APP;
    public static int HINT_TOUCH_HUB_APP;
    public static int HINT_DRAG_HUB_APP;
    public static string ORIENTATION_VIEW_APP;
    public static string COUNTRY_APP;

    public static int ONBOARDING_COMPLETED_APP;
    public static int ONBOARDING_PHASE_APP;

    // PLAYER PREFS KEYS
    public static int action = -1;
    /// <summary>
    /// PlayerPrefs key strings. Changing any value leaves settings saved under the old key unread
    /// on devices that already have them.
    /// </summary>
    public static string INDEX_WORLD_OPEN = "INDEX_WORLD_OPEN";
    public static string USER_LANG_IN_USE = "USER_LANG_IN_USE";
    public static string USER_LANG_EXT_SELECTED = "USER_LANG_EXT_SELECTED";
    public static string USER_LOGGED = "USER_LOGGED";
    public static string SOUND_BACKGROUND = "SOUND_BACKGROUND";
    public static string MODE_VIEW_PET = "MODE_VIEW_PET";
    public static string HINT_TOUCH_HUB = "HINT_TOUCH_HUB";
    public static string HINT_DRAG_HUB = "HINT_DRAG_HUB";
    public static string HINT_TOUCH_PORTAL_WORLD = "HINT_TOUCH_PORTAL_WORLD";
    public static string ONBOARDING_COMPLETED = "ONBOARDING_COMPLETED";
    public static string ONBOARDING_PHASE = "ONBOARDING_PHASE";
    public static string AVATAR_ACC_ = "AVATAR_ACC_";
    public static string AVATAR_COLOR_BODY = "AVATAR_COLOR_BODY";
    public static string AVATAR_COLOR_SKIN = "AVATAR_COLOR_SKIN";
    public static string AVATAR_COLOR_EXT = "AVATAR_COLOR_EXT";
    public static string ORIENTATION_VIEW = "ORIENTATION_VIEW";

    public static string LAYER_OBJ_ONLY_CAM = "ObjectOnlyInOneCamera";

    public float width;
    public float height;

    /// <summary>
    /// Chooses between encrypted and plain text in SaveEncrypted and LoadEncrypted. Files written
    /// while this is true hold cipher text, so turning it off would hand that text to the JSON
    /// parsers unchanged.
    /// </summary>
    bool ENCRYPT_JSON_DATA = true;

    /// <summary>
    /// Never assigned here, so it stays false and every ToJson call below writes compact JSON.
    /// </summary>
    private bool PRETTY_FORMAT_JSON;

    // DATA FILES

    public const string NAME_USER_LOGS_ATTEMPT_FILE = "open_user_logs_attempts.json";
    /// <summary>
    /// Files at the DIR_ROOT level for offline coin logs and the base intelligence catalogue. The
    /// folder names below are appended to a child's folder, and Activities is further split per
    /// language.
    /// </summary>
    private const string NAME_USER_LOGS_COINS_FILE = "open_user_logs_coins.json";
    const string NAME_BASE_INTE_FILE = "open_intelligences_data.json";
    const string NAME_FOLDER_AC = "Activities/";
    const string NAME_FOLDER_PETS = "Pets/";
    const string NAME_FOLDER_INVENTORY = "Inventory/";
    const string NAME_FOLDER_INTELLIGENCE = "Intelligences/";
    /// <summary>
    /// Card file name prefix: id "42" becomes "cards_42.json" inside the child's
    /// Activities/&lt;LANG&gt;/ folder.
    /// </summary>
    const string PART_CARDS_AC = "cards_";
    
    /// <summary>
    /// Set by LoadOpenUserData and again by LoadSchoolData, so after LoadOnlyUserData in school
    /// mode it reflects the school file.
    /// </summary>
    public static bool existUserData;  		// exists project user file
    public static bool existLogData;   		// exists project user log file
	/// <summary>
	/// Set by the LoadI18N coroutine. It stops a later DataManager copy's Awake from reloading the
	/// base texts and from reapplying the stored interface language.
	/// </summary>
	public static bool baseI18NLoaded;			// already base languages loaded

    [Header("AR")]
    public bool arIsSupported;

    /// <summary>
    /// Name of the last text asset processed by LoadI18NText. A request for the same name returns
    /// at once, so texts are parsed only when the language file changes.
    /// </summary>
    private string lastNameFile = "";

    /// <summary>
    /// Same caching for the country-name asset, kept apart so loading country names does not affect
    /// the main text cache.
    /// </summary>
    string lastLangCountryNameFile;
    /// <summary>
    /// Base language of the previous SetBaseExtLang run. That method both skips repeated bases and
    /// uses this value to choose the secondary language.
    /// </summary>
    static LANGUAGE lastLangBase;

    /// <summary>
    /// Assigned in Awake before any file access; every path in this class starts from it, so file
    /// methods called before Awake would build paths from null.
    /// </summary>
    public string DIR_ROOT;

    /// <summary>
    /// Each dictionary is one section of the language file, mapping text keys to strings. They stay
    /// null until LoadI18NText succeeds, and GetTextAny then returns a placeholder instead of text.
    /// </summary>
    public Dictionary<string, object> dicTextUI;
    public Dictionary<string, object> dicTextCompanion;
    public Dictionary<string, object> dicTextActivities;
    public Dictionary<string, object> dicTextWords;
    public Dictionary<string, object> dicTextNameCharacter;
    public Dictionary<string, object> dicTextPetCatalog;
    public Dictionary<string, object> dicTextCountriesName;
    public static bool isTextAppReady;

    public static int LIMIT_CHILDREN = 5;

    public static int DAYS_TRIAL = 7;

    /// <summary>
    /// PlayerPrefs key of the last opened child; Awake copies a non-empty value into
    /// OPEN_CHILD_SET_APP.
    /// </summary>
    public static string OPEN_CHILD_SET = "OPEN_CHILD_SET"; // Last child selected to open it in the app

    public static string OPEN_CHILD_SET_APP;    // Child set when user has more of 1 child

    /// <summary>
    /// Rebuilt empty at the start of LoadArchievementsCardsData. LoadUniqueCardData appends header
    /// entries whose saved card is missing, and the list is then handed to
    /// CreateArchievementsCards.
    /// </summary>
    public List<CardInfo> cardsNeedCreate;

    public const string PATH_FOLDER_WORLDS = "World/";

    /// <summary>
    /// DHEvent, LogEvent and LogScreen near the end forward to this component.
    /// </summary>
    [Header("Analytics")]
    public ABCWorldAnalytics AWAnalytics;

    /// <summary>
    /// When true, Awake takes the two debug languages and skips stored-pref handling, device
    /// detection and LoadOnlyUserData; the forced_lang prefs can still override them afterwards.
    /// </summary>
    [Header("Debug")]  
    public bool debug;
    [ConditionalHide("debug", true)] 
    public LANGUAGE debugLanguage;
    [ConditionalHide("debug", true)] 
    public LANGUAGE debugLanguageExt;   

    [Header("PREFAB ABMANAGER")] 
    public GameObject prefabABManager;

    /// <summary>
    /// Source of the item catalogue while free mode is on (see LoadInfoBaseItemsData).
    /// </summary>
    public PetItemsFreeMode petItemsFreeMode;

    /// <summary>
    /// Static, so LoadOnlyUserData runs on the first Awake of the app session only, even though
    /// Awake runs on each new DataManager copy.
    /// </summary>
    static bool firstTime;    

    /// <summary>
    /// A duplicate copy is only queued for destruction, and Unity destroys it after the current
    /// frame's update, so the rest of this method still runs on it and rewrites the shared statics
    /// from PlayerPrefs.
    /// </summary>
    void Awake()
    {
        
        // Turns off the global Unity logger, so the many Debug.Log calls in this class print
        // nothing while it stays off.
        Debug.unityLogger.logEnabled = false;

        
        // Must come before LoadOnlyUserData below, which builds its file paths from DIR_ROOT.
        DIR_ROOT = Application.persistentDataPath;

        // Singleton: the first object survives scene changes; later ones are destroyed.
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }

        // DEBUG
        if(debug)
        {
            Debug.LogWarning("<language> - SETTING DEBUG LANGUAGE: " + debugLanguage.ToString()+" : " + debugLanguageExt.ToString());
            // The debug language becomes both the interface and primary language, with the
            // secondary taken from debugLanguageExt.
            lang = debugLanguage;
            lang_base = debugLanguage;
            lang_ext = debugLanguageExt;
        }
        else
        {
            // Only fills the language list when it already exists and is empty.
            SetLanguageByDefault();

            // Loads user, school and offline-log files once per session; SetLanguageUserAccount
            // below reads the parent just loaded here.
            if (!firstTime)
            {
                firstTime = true;
                LoadOnlyUserData();
            }

            // ToUpper does not change emptiness; the comparisons below are exact and
            // case-sensitive, so any value other than ES, EN, AR or PT, lowercase included, yields
            // EN.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE).ToUpper()))
            {
                // The stored language is applied only before the base texts are loaded, i.e. on
                // the first Awake of the session.
                if (!baseI18NLoaded)
                {
                    if (PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE).Equals("ES")) { lang = LANGUAGE.ES; }
                    else if (PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE).Equals("EN")) { lang = LANGUAGE.EN; }
                    else if (PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE).Equals("AR")) { lang = LANGUAGE.AR; }
                    else if (PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE).Equals("PT")) { lang = LANGUAGE.PT; }
                    else { lang = LANGUAGE.EN; }
                    // Replaces lang_base and lang_ext from the account's languages, or from the
                    // device when the account has none; lang itself stays as chosen above.
                    SetLanguageUserAccount();
                }                
            }
            else
            {
                // GET DEVICE LANGUAGE (OR SET DEFAULT IF NOT CATCH A OPTION) -> C
                Debug.Log("<language> - Not have langPlayerPref");
                // No stored interface language: pick one from the device and persist it.
                DetectLanguage();
            }      
        }

        // StartCoroutine runs LoadI18N's body up to its first yield right away, so the texts are
        // loaded before Awake continues.
        if(!baseI18NLoaded)
        {
            StartCoroutine(LoadI18N());
        }

        // VARIABLES BY DATA FILES 
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(DataManager.COUNTRY)))
        {
            COUNTRY_APP = PlayerPrefs.GetString(DataManager.COUNTRY);
        }
        else
        {
            // Default country when none was saved during signup.
            COUNTRY_APP = "CL"; // Set default country
        }

        // USER LOGGED
        if (PlayerPrefs.GetInt(DataManager.USER_LOGGED) == 0)
        {
            SetUserLogged(false);
        }
        else
        {
            SetUserLogged(true);
        }

        // CHILD SET
        if (PlayerPrefs.GetString(DataManager.OPEN_CHILD_SET) != "")
        {
            OPEN_CHILD_SET_APP = PlayerPrefs.GetString(DataManager.OPEN_CHILD_SET);
        }
        
        // SCHOOL SET
        if (PlayerPrefs.GetString(DataManager.SCHOOL_LEVEL_SET) != "")
        {
            SCHOOL_LEVEL_SET_APP = PlayerPrefs.GetString(DataManager.SCHOOL_LEVEL_SET);
            Debug.Log("<school><datamanager> - SCHOOL_LEVEL_SET: " + SCHOOL_LEVEL_SET_APP);
        }
        
        if (PlayerPrefs.GetString(DataManager.SCHOOL_COURSE_SET) != "")
        {
            SCHOOL_COURSE_SET_APP = PlayerPrefs.GetString(DataManager.SCHOOL_COURSE_SET);
            Debug.Log("<school><datamanager> - SCHOOL_COURSE_SET: " + SCHOOL_COURSE_SET_APP);
        }

        // SOUND BACKGROUND
        if (PlayerPrefs.GetInt(DataManager.SOUND_BACKGROUND) != 0)
        {
            SOUND_BACKGROUND_APP = PlayerPrefs.GetInt(DataManager.SOUND_BACKGROUND);
        }
        else
        {
            SOUND_BACKGROUND_APP = 1; // ENABLE
            PlayerPrefs.SetInt(DataManager.SOUND_BACKGROUND, 1);
        }

        // MODE VIEW PET
        if (PlayerPrefs.GetString(DataManager.MODE_VIEW_PET) == "AR")
        {
            MODE_VIEW_PET_APP = "AR"; // Default is VR
        }
        else
        {
            MODE_VIEW_PET_APP = "VR"; // Default is VR         
        }

        // HINT TOUCH HUB
        if (PlayerPrefs.GetInt(HINT_TOUCH_HUB) == 0)
        {
            HINT_TOUCH_HUB_APP = 0; // DISABLE
        }
        else 
        {
            HINT_TOUCH_HUB_APP = 1; // ENABLE                  
        }

        // HINT DRAG HUB
        if (PlayerPrefs.GetInt(HINT_DRAG_HUB) == 0)
        {
            HINT_DRAG_HUB_APP = 0; // DISABLE
        }
        else 
        {
            HINT_DRAG_HUB_APP = 1; // ENABLE                
        }

        // ONBOARDING COMPLETED
        ONBOARDING_COMPLETED_APP = PlayerPrefs.GetInt(DataManager.ONBOARDING_COMPLETED) == 0 ? 0 : 1;

        // Forced languages are applied last, overriding debug, stored and detected choices; they
        // set lang and lang_ext but leave lang_base alone, and unknown strings map to EN.
        if (PlayerPrefs.GetString("forced_lang_main") != "")
        {
            lang = GetLangFromString(PlayerPrefs.GetString("forced_lang_main"));
        }

        if (PlayerPrefs.GetString("forced_lang_ext") != "")
        {
            lang_ext = GetLangFromString(PlayerPrefs.GetString("forced_lang_ext"));
        }

        Debug.Log("<datamanager> - USER LOGGED: "
            + USER_LOGGED_APP + " // LANGUAGE: " + lang
            + " // CHILD SET: " + OPEN_CHILD_SET_APP + " // MODE VIEW PET: "
            + MODE_VIEW_PET_APP + " // ONBOARDING: " + ONBOARDING_COMPLETED_APP);
    }
   

    /// <summary>
    /// AR support is checked once, after every Awake has run.
    /// </summary>
    void Start()
    {
        CheckARSupport();
    }

    /// <summary>
    /// Writes the pref and the static together so UserLogged sees the same state from both.
    /// </summary>
    public void SetUserLogged(bool logged)
    {
        Debug.Log("<logged> - SetUserLogged(): " + logged);
        if (logged)
        {
            PlayerPrefs.SetInt(DataManager.USER_LOGGED, 1);
            USER_LOGGED_APP = 1;
        }
        else
        {
            PlayerPrefs.SetInt(DataManager.USER_LOGGED, 0);
            USER_LOGGED_APP = 0;
        }
    }

    /// <summary>
    /// Returns false if either the static or the pref is 0, and true only when neither is 0 and one
    /// of them is 1. Example: static 1 and pref 0 gives false.
    /// </summary>
    public bool UserLogged()
    {
        bool onlineMode = false;
        if (USER_LOGGED_APP == 0 || PlayerPrefs.GetInt(DataManager.USER_LOGGED) == 0)
        {
            onlineMode = false;
        }
        else if (USER_LOGGED_APP == 1 || PlayerPrefs.GetInt(DataManager.USER_LOGGED) == 1)
        {
            onlineMode = true;
        }
        Debug.Log("<logged> - UserLogged(): " + USER_LOGGED_APP + " " + onlineMode);
        return onlineMode;
    }

    // LANGUAGE
    public void LoadI18NText(string nameFile)
    {
        if(nameFile!=lastNameFile)
        {
            Debug.LogWarning("<data><language> = LoadI18NText " + nameFile);

            // An empty name does nothing and is not remembered.
            if (!string.IsNullOrEmpty(nameFile))
            {
                // Readers can poll isTextAppReady; it is false during parsing and becomes true
                // only after all six sections are parsed.
                isTextAppReady = false;

                var textAsset = (TextAsset)Resources.Load("I18N/" + nameFile);

                if (!string.IsNullOrEmpty(textAsset.text))
                {
                    string file = textAsset.text;

                    string textUI = file.Substring(file.IndexOf("textUI", StringComparison.CurrentCultureIgnoreCase)).Split(new char[] { '[', ']' })[1];
                    string textCompanion = file.Substring(file.IndexOf("textCompanion", StringComparison.CurrentCultureIgnoreCase)).Split(new char[] { '[', ']' })[1];
                    string textActivities = file.Substring(file.IndexOf("textActivities", StringComparison.CurrentCultureIgnoreCase)).Split(new char[] { '[', ']' })[1];
                    string textWords = file.Substring(file.IndexOf("textWords", StringComparison.CurrentCultureIgnoreCase)).Split(new char[] { '[', ']' })[1];
                    string textNameCharacters = file.Substring(file.IndexOf("textNameCharacters", StringComparison.CurrentCultureIgnoreCase)).Split(new char[] { '[', ']' })[1];
                    string textPetsCatalog = file.Substring(file.IndexOf("textPetsCatalog", StringComparison.CurrentCultureIgnoreCase)).Split(new char[] { '[', ']' })[1];

                    // MiniJSON returns objects; the as-cast leaves a dictionary null when its
                    // section is not a JSON object, and GetTextAny then logs and returns
                    // placeholders.
                    dicTextUI = Json.Deserialize(textUI) as Dictionary<string, object>;
                    dicTextCompanion = Json.Deserialize(textCompanion) as Dictionary<string, object>;
                    dicTextActivities = Json.Deserialize(textActivities) as Dictionary<string, object>;
                    dicTextWords = Json.Deserialize(textWords) as Dictionary<string, object>;
                    dicTextNameCharacter = Json.Deserialize(textNameCharacters) as Dictionary<string, object>;
                    dicTextPetCatalog = Json.Deserialize(textPetsCatalog) as Dictionary<string, object>;

                    isTextAppReady = true;
                }
                else
                {
                    Debug.LogError("<data><language> = LoadI18NText() - File not found " + nameFile);
                    isTextAppReady = false;
                }

                // Recorded even when the asset text was empty, so the same name is not tried
                // again.
                lastNameFile = nameFile;
            }    
        }
    }

    /// <summary>
    /// Uses the same bracket extraction as LoadI18NText for the single textUCountriesName section,
    /// cached separately under lastLangCountryNameFile.
    /// </summary>
    public void LoadI18NTextCountriesName(string nameFile)
    {
        Debug.Log("<language><i18n> = LoadI18NTextCountriesName() " + nameFile);
        if (lastLangCountryNameFile != nameFile)
        {
            var textAsset = (TextAsset)Resources.Load("I18N/" + nameFile);

            if (!string.IsNullOrEmpty(textAsset.text))
            {
                string file = textAsset.text;

                string textUCountriesName = file.Substring(file.IndexOf("textUCountriesName", StringComparison.CurrentCultureIgnoreCase)).Split(new char[] { '[', ']' })[1];
                dicTextCountriesName = Json.Deserialize(textUCountriesName) as Dictionary<string, object>;

                isTextAppReady = true;
            }

            lastLangCountryNameFile = nameFile;
        }
    }

    /// <summary>
    /// The placeholder "&lt;NF [key]&gt;" is returned for unknown keys; unlike GetTextAny, no
    /// Arabic shaping is applied here.
    /// </summary>
    public string GetTextCountryName(string key)
    {
        string textAux = "<NF [" + key + "]>";

        // ONLY async load text case
        if (dicTextCountriesName == null)
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(USER_LANG_IN_USE)))
            {
                instance.DetectLanguage();
            }
            else
            {
                ReviewLanguageInDic();
            }

            var nameLang = lang.ToString().ToLower();
            LoadI18NTextCountriesName(NAME_FILE_I18N + nameLang);
        }

        if (dicTextCountriesName.ContainsKey(key))
        {
            textAux = (string)dicTextCountriesName[key];
        }
        return textAux;
    }

    /// <summary>
    /// Case-insensitive match of the stored interface language; an unknown or empty value leaves
    /// lang unchanged instead of defaulting.
    /// </summary>
    void ReviewLanguageInDic()
    {
        if(String.Equals(PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE), "ES", StringComparison.OrdinalIgnoreCase))
        {
            lang = LANGUAGE.ES;
        }
        else if (String.Equals(PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE), "EN", StringComparison.OrdinalIgnoreCase))
        {
            lang = LANGUAGE.EN;
        }
        else if (String.Equals(PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE), "PT", StringComparison.OrdinalIgnoreCase))
        {
            lang = LANGUAGE.PT;
        }
        else if (String.Equals(PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE), "AR", StringComparison.OrdinalIgnoreCase))
        {
            lang = LANGUAGE.AR;
        }
    }

    /// <summary>
    /// The section wrappers differ only in dictionary and in the type label, which appears only in
    /// the not-found placeholder.
    /// </summary>
    public string GetTextUI(string key)
    {
        return GetTextAny(dicTextUI, key, "ui");
    }

    public string GetTextCompanion(string key)
    {
        return GetTextAny(dicTextCompanion, key, "companion");
    }

    public string GetTextActivities(string key)
    {
        return GetTextAny(dicTextActivities, key, "activities");
    }

    public string GetTextWords(string key)
    {
        return GetTextAny(dicTextWords, key, "words");       
    }

    public string GetTextNameCharacter(string key)
    {
        return GetTextAny(dicTextNameCharacter, key, "name_char");       
    }

    public string GetTextPetCatalog(string key)
    {
        return GetTextAny(dicTextPetCatalog, key, ("pet"));       
    }

    /// <summary>
    /// Starts from a placeholder such as "&lt;NF [btn_ok on lang ES (ui)]&gt;" and replaces it when
    /// the key exists. Under Arabic the result, placeholder included, goes through ArabicFixer.Fix;
    /// a null dictionary skips shaping. Values are cast to string, so non-string JSON values throw.
    /// </summary>
    string GetTextAny(Dictionary<string, object> dict, string key, string type = "default")
    {
        string textAux = "<NF [" + key + " on lang "+lang+" ("+type+")]>";

        if(dict == null)
        {
            Debug.LogError("<text> GetTextAny() - DIC NULL " + key + " " + lang);
        }
        else
        {            
            if (dict.ContainsKey(key))
            {
                textAux = (string)dict[key];
            }
        
            if (lang == LANGUAGE.AR)
            {
                textAux = ArabicFixer.Fix(textAux, false, true);
            }
        }

        return textAux;
    }

    /// <summary>
    /// Returns the live dictionaries, not copies, and any section not yet loaded is a null entry.
    /// </summary>
    public Dictionary<string, Dictionary<string,object>> GetTextAll()
    {
        Dictionary<string, Dictionary<string,object>> listDict = new Dictionary<string, Dictionary<string, object>>();
        listDict.Add("UI", dicTextUI);
        listDict.Add("Companion", dicTextCompanion);
        listDict.Add("Activities", dicTextActivities);
        listDict.Add("Words", dicTextWords);
        listDict.Add("Name Character", dicTextNameCharacter);
        listDict.Add("Pet Catalog", dicTextPetCatalog);
        return listDict;
    }

    /// <summary>
    /// With no stored interface language, the device language picks one of four (anything else
    /// gives EN), it is persisted, and the secondary is derived. Otherwise lang is kept as is,
    /// becomes the base, and a secondary is derived only if none is set yet.
    /// </summary>
    public void DetectLanguage()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(USER_LANG_IN_USE)))
        {
            Debug.LogWarning("<language> - DetectLanguage() -  EMPTY LANG IN USE");

            if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                Debug.LogWarning("<language> - DetectLanguage() - SPANISH LANGUAGE");
                PlayerPrefs.SetString(USER_LANG_IN_USE, "ES");
                lang = LANGUAGE.ES;
            }
            else if (Application.systemLanguage == SystemLanguage.English)
            {
                Debug.LogWarning("<language> - DetectLanguage() - ENGLISH LANGUAGE");
                PlayerPrefs.SetString(USER_LANG_IN_USE, "EN");
                lang = LANGUAGE.EN;
            }
            else if (Application.systemLanguage == SystemLanguage.Arabic)
            {
                Debug.LogWarning("<language> - DetectLanguage() - ARABIC LANGUAGE");
                PlayerPrefs.SetString(USER_LANG_IN_USE, "AR");
                lang = LANGUAGE.AR;
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                Debug.LogWarning("<language> - DetectLanguage() - PORTUGUESE LANGUAGE");
                PlayerPrefs.SetString(USER_LANG_IN_USE, "PT");
                lang = LANGUAGE.PT;
            }
            else
            {
                Debug.LogWarning("<language> - DetectLanguage() - DEFAULT LANGUAGE EN");
                PlayerPrefs.SetString(USER_LANG_IN_USE, "EN");
                lang = LANGUAGE.EN;                
            }

            // SetBaseExtLang does nothing when this base equals the previous base, so a repeat
            // call leaves lang_ext as it was.
            lang_base = lang;
            SetBaseExtLang(lang);
        }
        else
        {
            lang_base = lang;

            if (lang_ext == LANGUAGE._null)
            {
                SetBaseExtLang(lang);
            }
            else
            {
                Debug.Log("<language> - INSIDE - NO NULL " + lang_ext);
            }
        }
    }

    /// <summary>
    /// The secondary depends on the previous base, not only on the new one. Traces: first call EN
    /// (previous _null) gives ES; ES after AR gives AR; ES after PT gives PT; PT gives ES. An AR
    /// base reads the parent's secondary language, and any other value changes only the base.
    /// </summary>
    public static void SetBaseExtLang(LANGUAGE _base)
    {
        if(_base!=lastLangBase)
        {
            lang_base = _base;

            switch (_base)
            {
                case LANGUAGE.EN:

                    // Switching away from Arabic keeps Arabic as the secondary language.
                    if (lastLangBase == LANGUAGE.AR)
                    {
                        lang_ext = LANGUAGE.AR;
                    }
                    else { lang_ext = LANGUAGE.ES; }

                    break;
                case LANGUAGE.ES:

                    if (lastLangBase == LANGUAGE.AR)
                    {
                        lang_ext = LANGUAGE.AR;
                    }
                    else if(lastLangBase == LANGUAGE.PT)
                    {
                        lang_ext = LANGUAGE.PT;
                    }
                    else { lang_ext = LANGUAGE.EN; }

                    break;
                case LANGUAGE.AR:

                    // Only EN or ES as the account's secondary language is applied (and stored as
                    // the selected extra language). A listed AR or PT secondary matches no case
                    // and leaves lang_ext unchanged, as does a missing user or parent.
                    if (instance.openUser != null && instance.openUser.parent != null)
                    {
                        Language l = instance.openUser.parent.secondaryLanguage;
                        if (!string.IsNullOrEmpty(l.name))
                        {
                            Language ll = instance.GetLanguageByIsocode(l.isoCode);
                            if (ll != null)
                            {
                                switch (ll.isoCode)
                                {
                                    case "EN": lang_ext = LANGUAGE.EN; PlayerPrefs.SetString(USER_LANG_EXT_SELECTED, "EN"); break;
                                    case "ES": lang_ext = LANGUAGE.ES; PlayerPrefs.SetString(USER_LANG_EXT_SELECTED, "ES"); break;
                                }
                            }
                            else { lang_ext = LANGUAGE.EN; }
                        }
                        else{ lang_ext = LANGUAGE.EN; }
                    }

                    break;

                case LANGUAGE.PT:

                    lang_ext = LANGUAGE.ES;

                    break;
            }
            
            // Updated after the switch so the branches above still see the previous base.
            lastLangBase = _base;
            Debug.Log("<language> - SetBaseExtLang() - baseLanguage: " + _base + " secundaryLanguage set: " + lang_ext);
        }       
    }

    /// <summary>
    /// Exact uppercase iso match; anything else, null included, maps to EN.
    /// </summary>
    public LANGUAGE GetLanguageEnumByIsoCode(string iso)
    {
        switch (iso)
        {
            case "ES": return LANGUAGE.ES;
            case "EN": return LANGUAGE.EN;
            case "AR": return LANGUAGE.AR; 
            case "PT": return LANGUAGE.PT;
            default: return LANGUAGE.EN;
        }
    }

    /// <summary>
    /// Resolves primary and secondary from the account. A literal "null" iso code is resolved from
    /// languageId, e.g. id 3 gives AR and the Language record is swapped for the list entry. A
    /// missing secondary gets GetExtraLanguageNullCase's partner. Only lang_base and lang_ext
    /// change, never lang. Requires openUser.parent to be non-null.
    /// </summary>
    public void SetLanguageUserAccount()
    {
        if (instance.openUser.parent.language == null)
        {
            Debug.LogWarning("<language> = SetLanguageUserAccount() - parent.language NULL");
            SetLanguagesDetectedDevice();
        }
        else if (!string.IsNullOrEmpty(instance.openUser.parent.language.isoCode))
        {
            if (instance.openUser.parent.language.isoCode == "null")
            {
                int idd = instance.openUser.parent.language.languageId;
                lang_base = GetLanguageById(idd);
                instance.openUser.parent.language = GetLanguageInfoById(idd);
            }
            else
            {
                lang_base = GetLangFromString(instance.openUser.parent.language.isoCode);
            }           

            // secondaryLanguage is dereferenced here, so it must be non-null whenever the primary
            // has an iso code.
            if (!string.IsNullOrEmpty(instance.openUser.parent.secondaryLanguage.isoCode))
            {
                if (instance.openUser.parent.secondaryLanguage.isoCode == "null")
                {
                    int idd = instance.openUser.parent.secondaryLanguage.languageId;
                    lang_ext = GetLanguageById(idd);
                    instance.openUser.parent.secondaryLanguage = GetLanguageInfoById(idd);
                }
                else
                {
                    lang_ext = GetLangFromString(instance.openUser.parent.secondaryLanguage.isoCode);
                }
            }
            else
            {
                // Example: base AR with no secondary gives EN, stored on the parent as a new
                // Language built from "EN".
                lang_ext = GetExtraLanguageNullCase(lang_base);
                instance.openUser.parent.secondaryLanguage = new Language(lang_ext.ToString());
            }
        }
        else
        {
            // no se ha detectado ningun idioma, ponemos uno por defecto
            SetLanguagesDetectedDevice();
        }
        Debug.Log("<language> = SetLanguageUserAccount() - PL: " + lang_base + " SL: " + lang_ext);

        // Verify language in interface
        if (string.IsNullOrEmpty((PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE))))
        {
            PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, instance.openUser.parent.language.isoCode);            
        }

        // Free mode rebuilds the parent's language records from the enums and copies them into the
        // first child only; other children keep theirs.
        if (InFreeMode())
        {
            Debug.Log("<freemode><language> = SetLanguageUserAccount() - PL: " + lang_base + " SL: " + lang_ext);
            instance.openUser.parent.language = new Language(lang_base.ToString());
            instance.openUser.parent.secondaryLanguage = new Language(lang_ext.ToString());

            if(instance.openUser.parent.children[0] != null)
            {
                instance.openUser.parent.children[0].primaryLanguage = new Language(lang_base.ToString());
                instance.openUser.parent.children[0].secondaryLanguage = new Language(lang_ext.ToString());
            }
            else
            {
                Debug.Log("<freemode><language> = SetLanguageUserAccount() - Child is NULL");                
            }            
        }
    }

    /// <summary>
    /// Device detection first sets lang_base and lang_ext; the parent then gets the matching
    /// entries from the language list, which are null when the list has no such iso code.
    /// </summary>
    public void SetLanguagesDetectedDevice()
    {
        Debug.Log("<language> - SetLanguagesDetectedDevice() - parent.language NULL");
        DetectLanguage();
        instance.openUser.parent.language = GetLanguageByIsocode(lang_base.ToString());
        instance.openUser.parent.secondaryLanguage = GetLanguageByIsocode(lang_ext.ToString());
    }

    /// <summary>
    /// A missing or unknown pref yields EN, so this never returns _null.
    /// </summary>
    public static LANGUAGE GetSavedLang()
    { 
        LANGUAGE _LANG = LANGUAGE._null;

        switch (PlayerPrefs.GetString(USER_LANG_IN_USE))
        {
            case "EN": _LANG = LANGUAGE.EN; break;
            case "ES": _LANG = LANGUAGE.ES; break;
            case "AR": _LANG = LANGUAGE.AR; break;           
            case "PT": _LANG = LANGUAGE.PT; break;
            default: _LANG = LANGUAGE.EN; break;
        }
        Debug.Log("<language> - GetSavedLang() " + _LANG);
        return _LANG;
    }

    /// <summary>
    /// Exact, case-sensitive; "es" or an empty string maps to EN.
    /// </summary>
    public static LANGUAGE GetLangFromString(string l)
    {
        LANGUAGE _lang = LANGUAGE._null;
        switch(l)
        {
            case "ES": _lang = LANGUAGE.ES; break; 
            case "EN": _lang = LANGUAGE.EN; break; 
            case "AR": _lang = LANGUAGE.AR; break; 
            case "PT": _lang = LANGUAGE.PT; break;
            default: _lang = LANGUAGE.EN; break;
        }
        return _lang;
    }

    /// <summary>
    /// Fixed partner table used when the account has no secondary: EN↔ES, AR→EN, PT→ES, anything
    /// else EN. Unlike SetBaseExtLang it ignores the previous base.
    /// </summary>
    public static LANGUAGE GetExtraLanguageNullCase(LANGUAGE _base)
    {
        LANGUAGE _extra = LANGUAGE._null;

        switch (_base)
        {
            case LANGUAGE.EN: _extra = LANGUAGE.ES; break;
            case LANGUAGE.ES: _extra = LANGUAGE.EN; break;
            case LANGUAGE.AR: _extra = LANGUAGE.EN; break; // First English
            case LANGUAGE.PT: _extra = LANGUAGE.ES; break;
            default: _extra = LANGUAGE.EN; break;
        }

        Debug.LogWarning("<language> - GetExtraLanguageNullCase() " + _extra);
        return _extra;
    }

    /// <summary>
    /// Both of the parent's language records must be non-null for this comparison.
    /// </summary>
    public bool HaveArabicLanguage()
    {
        bool haveArabic = false;        
        if (instance.openUser.parent.language.isoCode == LANGUAGE.AR.ToString()
            || instance.openUser.parent.secondaryLanguage.isoCode == LANGUAGE.AR.ToString())
        {
            haveArabic = true;
        }
        return haveArabic;
    }

    /// <summary>
    /// Returns the non-Arabic partner. Primary AR reads the secondary's code; secondary AR sets
    /// isPrimary and reads the primary's. Example: AR/ES gives ES. When neither is Arabic the
    /// secondary's code is used, and _null comes back for no user or an unlisted code.
    /// </summary>
    public LANGUAGE GetExtraLanguageForArabic()
    {
        LANGUAGE l = LANGUAGE._null;

        if (instance.openUser != null && instance.openUser.parent != null)
        {
            bool isPrimary = false;
            if (instance.openUser.parent.language.isoCode == "AR")
            {
                isPrimary = false;
            }
            else if (instance.openUser.parent.secondaryLanguage.isoCode == "AR")
            {
                isPrimary = true;
            }

            if (isPrimary)
            {
                switch (instance.openUser.parent.language.isoCode)
                {
                    case "EN": l = LANGUAGE.EN; break;
                    case "ES": l = LANGUAGE.ES; break;
                    case "PT": l = LANGUAGE.PT; break;
                }
            }
            else
            {
                switch (instance.openUser.parent.secondaryLanguage.isoCode)
                {
                    case "EN": l = LANGUAGE.EN; break;
                    case "ES": l = LANGUAGE.ES; break;
                    case "PT": l = LANGUAGE.PT; break;
                }
            }
        }
        return l;
    }

    /// <summary>
    /// Numeric language ids used by the account data; this table must agree with
    /// GetLanguageInfoById and with the free-mode table in GetLanguageIdByIsocode. Unknown ids give
    /// EN.
    /// </summary>
    public LANGUAGE GetLanguageById(int i)
    {
        switch (i)
        {
            case 1: return LANGUAGE.ES;
            case 2: return LANGUAGE.EN;
            case 3: return LANGUAGE.AR;
            case 4: return LANGUAGE.PT;
            default: return LANGUAGE.EN;
        }
    }

    /// <summary>
    /// Looks the record up in the language list, so it returns null when that list lacks the code.
    /// </summary>
    public Language GetLanguageInfoById(int i)
    {
        switch (i)
        {
            case 1: return GetLanguageByIsocode("ES");
            case 2: return GetLanguageByIsocode("EN");
            case 3: return GetLanguageByIsocode("AR");
            case 4: return GetLanguageByIsocode("PT");
            default: return GetLanguageByIsocode("EN"); 
        }
    }

    /// <summary>
    /// The four setters share one pattern: persist the interface language, set lang and base to it
    /// with a fixed secondary, and reload texts immediately. They do not touch lastLangBase, so a
    /// later SetBaseExtLang may recompute the secondary.
    /// </summary>
    public void SetES()
    {
        Debug.Log("<language> - SETTING lang: ES");

        PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, "ES");
        lang = LANGUAGE.ES;

        lang_base = lang;
        lang_ext = DataManager.LANGUAGE.EN;

        LoadI18NText(NAME_FILE_I18N + lang.ToString().ToLower());
    }

    public void SetEN()
    {
        Debug.Log("<language> - SETTING lang: EN");

        PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, "EN");
        lang = LANGUAGE.EN;

        lang_base = lang;
        lang_ext = DataManager.LANGUAGE.ES;

        LoadI18NText(NAME_FILE_I18N + lang.ToString().ToLower());
    }

    /// <summary>
    /// Arabic pairs with English here, the same partner GetExtraLanguageNullCase gives.
    /// </summary>
    public void SetAR()
    {
        Debug.Log("<language> - SETTING lang: AR");

        PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, "AR");
        lang = LANGUAGE.AR;

        lang_base = lang;
        lang_ext = DataManager.LANGUAGE.EN;

        LoadI18NText(NAME_FILE_I18N + lang.ToString().ToLower());
    }

    public void SetPT()
    {
        Debug.Log("<language> - SETTING lang: PT");

        PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, "PT");
        lang = LANGUAGE.PT;

        lang_base = lang;
        lang_ext = DataManager.LANGUAGE.ES;

        LoadI18NText(NAME_FILE_I18N + lang.ToString().ToLower());
    }

    // ON MY ACCOUNT: SAVING COINS OR ATTEMPTS FOR USERS WITHOUT CONNECTION

    public void SaveUserLogs()
    {
        // Coins and attempts are written as two separate files.
        Debug.LogWarning("<data> = Save User Logs");
        SaveLogsCoinsWon();
        SaveLogsAttemps();
    }

    /// <summary>
    /// Rewrites the whole coin log file from the in-memory list on every call, so the list must be
    /// non-null.
    /// </summary>
    public void SaveLogsCoinsWon()
    {
        Debug.LogWarning("<data><coin> = SaveLogsCoinsWon()");

        string path = Path.Combine(DIR_ROOT, NAME_USER_LOGS_COINS_FILE);

        SaveEncrypted(Path.Combine(DIR_ROOT, NAME_USER_LOGS_COINS_FILE),
                     JsonHelper.ToJson(logsCoins.ToArray(), PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// The list is replaced only when the file exists; otherwise whatever list is in memory,
    /// possibly null, is kept.
    /// </summary>
    public void LoadLogsCoinsWon()
    {
        var filepath = Path.Combine(DIR_ROOT, NAME_USER_LOGS_COINS_FILE);

        if (File.Exists(filepath))
        {
            ChildCoinDTO[] _logsCoins = null;

            _logsCoins = JsonHelper.FromJson<ChildCoinDTO>(LoadEncrypted(filepath));

            logsCoins = new List<ChildCoinDTO>();

            for (int i = 0; i < _logsCoins.Length; i++)
            {
                logsCoins.Add(_logsCoins[i]);
            }
        }
    }

    /// <summary>
    /// Merges by child: with {child 7, 10 coins} queued, adding {7, 5} gives 15 and no new entry,
    /// while a new child appends the passed object itself. The file is saved at once so offline
    /// coins survive a restart.
    /// </summary>
    public void AddLogInCoinsWon(ChildCoinDTO coins)
    {
        Debug.LogWarning("<data><coin> = AddLogInCoinsWon " + coins);
        if (logsCoins == null)
        {
            logsCoins = new List<ChildCoinDTO>();
        }

        bool found = false;

        foreach (ChildCoinDTO cc in logsCoins)
        {
            if (cc.childId == coins.childId)
            {
                found = true;
                cc.coins = cc.coins + coins.coins;
                break;
            }
        }

        if(!found)
        {
            logsCoins.Add(coins);
        }      

        SaveLogsCoinsWon();
    }


    // ON MY ACCOUNT: SAVING COINS OR ATTEMPTS FOR USERS WITHOUT CONNECTION
    public void LoadUserLogs()
    {
        Debug.LogWarning("<data><user> = LoadUserLogs");
        LoadLogsCoinsWon();
        LoadLogsAttemps();
    }

    /// <summary>
    /// Queues of records that could not be sent offline, persisted to the two log files and
    /// replayed in order by ProcessLogs.
    /// </summary>
    [Header("LOGS")]
    public List<ChildCoinDTO> logsCoins;

    public List<OpenConceptAttemptDTO> logsAttemps;

    /// <summary>
    /// Rewrites the attempts file from the in-memory list, which must be non-null.
    /// </summary>
    public void SaveLogsAttemps()
    {
        Debug.LogWarning("<data><attemps> = SaveLogsAttemps()");

        string path = Path.Combine(DIR_ROOT, NAME_USER_LOGS_ATTEMPT_FILE);

        SaveEncrypted(Path.Combine(DIR_ROOT, NAME_USER_LOGS_ATTEMPT_FILE),
                     JsonHelper.ToJson(logsAttemps.ToArray(), PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// As with coins, the list is replaced only when the file exists.
    /// </summary>
    public void LoadLogsAttemps()
    {
        var filepath = Path.Combine(DIR_ROOT, NAME_USER_LOGS_ATTEMPT_FILE);

        if (File.Exists(filepath))
        {
            OpenConceptAttemptDTO[] _logsAttemps = null;

            _logsAttemps = JsonHelper.FromJson<OpenConceptAttemptDTO>(LoadEncrypted(filepath));

            logsAttemps = new List<OpenConceptAttemptDTO>();

            for (int i = 0; i < _logsAttemps.Length; i++)
            {
                logsAttemps.Add(_logsAttemps[i]);
            }
        }
    }

    // SINCRONIZE LOGS SAVES WITHOUT INTERNET
    int countCoinsLogs;
    /// <summary>
    /// Replay state: counts are snapshotted when ProcessLogs starts, the current indices advance
    /// after each response, and the done flags move the chain from coins to attempts to the finish.
    /// </summary>
    int currentCoinLog;
    int countAttemptsLogs;
	int currentAttemptLog;
    bool doneCoinsLogs;
    bool doneAttemptsLogs;

    /// <summary>
    /// Sends all coin logs first, one request at a time, then all attempt logs, then runs the
    /// finishing step. A phase with nothing queued is marked done here. Both lists must exist;
    /// HaveLogs creates them.
    /// </summary>
    public void ProcessLogs()
    {
        Debug.LogWarning("<login><logs> - ProcessLogs()");
		currentCoinLog = 0;
        countCoinsLogs = logsCoins.Count;
		currentAttemptLog = 0;
        countAttemptsLogs = logsAttemps.Count;

        if (countCoinsLogs == 0) doneCoinsLogs = true;
        if (countAttemptsLogs == 0) doneAttemptsLogs = true;

        ContinueProcessingLogs();
    }

    /// <summary>
    /// Each response handler calls back in here or directly sends the next record, so only one
    /// request is in flight at a time.
    /// </summary>
    public void ContinueProcessingLogs()
    {
        if (!doneCoinsLogs)
        {
            CallLogCoins(logsCoins[currentCoinLog]);
        }
        else
        {
            if (!doneAttemptsLogs)
            {
                CallLogAttempts(logsAttemps[currentAttemptLog]);
            }
            else
            {
                Debug.Log("<logs> - DONE LOGS");

                // Scene names are compared with ViewManager.SCENE enum names, so the two must
                // match. Other scenes end the chain with no follow-up.
                string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                if (scene.Equals(ViewManager.SCENE.LoginSignUpAccount.ToString()))
                {
                    // Requires a GameObject named "Canvas" with an LsuManager in the login scene.
                    GameObject.Find("Canvas").GetComponent<LsuManager>().lsuUserData.ReviewInitialInfoBaseLanguages();
                    return;
                }

                if (scene.Equals(ViewManager.SCENE.MainApp.ToString())) 
                { 
                    // In the main app the chain continues into a full account sync when the
                    // network is reachable, otherwise straight to the houses menu.
                    if (CheckInternetFast())
                        CallGetParent();
                    else
                        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
                    return;
                }
                 
            } 
        } 
    } 

    /// <summary>
    /// With no network or a child id of 0 no request is sent and no callback comes, so the chain
    /// stops and the remaining logs stay queued in memory and on disk. Code 41 also stops the
    /// chain. Any other non-1 code advances like success, so that record is cleared with the batch
    /// at the end.
    /// </summary>
    public void CallLogCoins(ChildCoinDTO cc)
    { 
        if (CheckInternetFast())
        { 
            if (cc.childId != 0) 
            { 
                UnityWebRequest www = instance.apiChild.PUT_Add_Coins(cc); 
                instance.apiChild.WFR(www, delegate (int code) 
                { 
                    switch (code) 
                    { 
                        case 1: 
                            Debug.Log("<logs><coins> - ADDED COINS"); 
                            ReviewLogsCoinsDone(); 
                            break; 
                        case 41: 
                            ViewManager.instance.ShowWindowAdviceExpiredSession(true); 
                            break; 
                        default: 
                            Debug.LogError("<logs><coins> - ERROR - General"); 
                            ReviewLogsCoinsDone(); 
                            break; 
                    } 
                }); 
            }
        } 
    } 

    /// <summary>
    /// The request is built by apiConcept but awaited through apiChild.WFR; results are handled
    /// like the coin branch, with a child id of 0 or no network stopping the chain.
    /// </summary>
    public void CallLogAttempts(OpenConceptAttemptDTO ca)
    {
        if (CheckInternetFast())
        { 
            if (ca.child.childId != 0) 
            { 
                UnityWebRequest www = instance.apiConcept.PUT_ConceptAttempt(ca); 
                instance.apiChild.WFR(www, delegate (int code) 
                { 
                    switch (code) 
                    { 
                        case 1: 
                            Debug.Log("<logs><attempts> - ADDED ATTEMPT"); 
                            ReviewLogsAttemptsDone(); 
                            break; 
                        case 41: 
                            ViewManager.instance.ShowWindowAdviceExpiredSession(true); 
                            break; 
                        default: 
                            Debug.LogError("<logs><attempts> - ERROR - General"); 
                            ReviewLogsAttemptsDone(); 
                            break; 
                    }
                }); 
            }
        } 
    } 

    /// <summary>
    /// Example with 3 coin logs: responses move the index to 1 and 2, each sending the next record;
    /// the third makes it 3 &gt;= 3, the list is emptied, both log files are rewritten, and the
    /// chain moves on to attempts.
    /// </summary>
    private void ReviewLogsCoinsDone()
    {
        currentCoinLog++;
        if (currentCoinLog >= countCoinsLogs)
        {
            Debug.Log("<logs><coins> - DONE COINS LOGS");
            doneCoinsLogs = true;
            logsCoins = new List<ChildCoinDTO>();
            SaveUserLogs();
            ContinueProcessingLogs();
        }
        else
        {
            CallLogCoins(logsCoins[currentCoinLog]);
        }
    }

    /// <summary>
    /// Same completion step for attempts; once both lists are emptied and saved,
    /// ContinueProcessingLogs runs the finishing branch.
    /// </summary>
    private void ReviewLogsAttemptsDone()
    {
        currentAttemptLog++;
        if (currentAttemptLog >= countAttemptsLogs)
        {
            Debug.Log("<logs><attemps> - DONE ATTEMPS LOGS");
            doneAttemptsLogs = true;
            logsAttemps = new List<OpenConceptAttemptDTO>();
            SaveUserLogs();
            ContinueProcessingLogs();
        }
        else
        {
            CallLogAttempts(logsAttemps[currentAttemptLog]);
        }
    }

    /// <summary>
    /// Also creates missing lists as empty ones, which ProcessLogs relies on when it reads their
    /// counts.
    /// </summary>
    public bool HaveLogs()
    {
        if(logsCoins == null)
        {
            logsCoins = new List<ChildCoinDTO>();
        }
        if (logsCoins.Count > 0)
        {
            return true;
        }

        if(logsAttemps == null)
        {
            logsAttemps = new List<OpenConceptAttemptDTO>();
        }
        if (logsAttemps.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks down from the end and removes the element at position; a position outside the list
    /// removes nothing.
    /// </summary>
    public void DeletedLog<T>(List<T> logs, int position)
    {
        Debug.Log("<log> = DeletedLog() in "+position+" of "+logs.Count);

        for (int i = logs.Count - 1; i >= 0; i--)
        {
            Debug.Log("<log> = i: " + i);
            if (i == position)
            {
                Debug.Log("<log> FOUND");
                logs.RemoveAt(i);
                return;
            }
        }
    }

    //*************** INTELLIGENCES ***************

    // OPEN
    public bool HaveInfoBaseIntelligences()
    {
        // Only file existence is checked, not its contents.
        string path = Path.Combine(DIR_ROOT, NAME_BASE_INTE_FILE);
        Debug.LogWarning("= HaveInfoBaseIntelligences() " + path);

        if (File.Exists(path))
        {
            Debug.Log("- Have InfoBaseIntelligence");
            return true;
        }
        else
        {
            Debug.Log("- NOT Have InfoBaseIntelligence");
            return false;
        }
    }

    //*************** SAVE INFOBASE INTELLIGENCE OPEN ***************
    public void SaveInfoBasentelligencesData()
    {
        // Serializes apiInte's current catalogue as a JSON array; the list must be non-null.
        Debug.LogWarning("= SaveInfoBasentelligencesData()");
        SaveEncrypted(Path.Combine(DIR_ROOT, NAME_BASE_INTE_FILE),
            JsonHelper.ToJson(apiInte.intelligencesInfoBase.ToArray(), PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// Reads the file only while the in-memory catalogue is empty, so an already filled list is
    /// never reloaded.
    /// </summary>
    public void LoadInfoBaseIntelligencesData()
    {
        Debug.LogWarning("= LoadInfoBaseIntelligencesData()");
        if (apiInte.intelligencesInfoBase.Count <= 0)
        {
            apiInte.intelligencesInfoBase = new List<Intelligence>();
            string path = Path.Combine(DIR_ROOT, NAME_BASE_INTE_FILE);

            if (File.Exists(path))
            {
                Intelligence[] _intelligencesInfoBase = null;
                _intelligencesInfoBase = JsonHelper.FromJson<Intelligence>(LoadEncrypted(path));

                apiInte.intelligencesInfoBase = new List<Intelligence>();

                for (int i = 0; i < _intelligencesInfoBase.Length; i++)
                {
                    apiInte.intelligencesInfoBase.Add(_intelligencesInfoBase[i]);
                }
            }
        }
    }

    // USE LIKE BY DEFAULT WHEN: LOADING NEXT APP WITHOUT INTERNET
    public List<Intelligence> GetInfoBaseIntelligences()
    {
        // Side effect: clears apiInte's catalogue, while the file contents come back as a separate
        // list; null is returned when the file is missing.
        apiInte.intelligencesInfoBase = new List<Intelligence>();

        string path = Path.Combine(DIR_ROOT, NAME_BASE_INTE_FILE);

        if (File.Exists(path))
        {
            Intelligence[] _intelligencesInfoBase = null;
            _intelligencesInfoBase = JsonHelper.FromJson<Intelligence>(LoadEncrypted(path));
            List<Intelligence> inteAux = new List<Intelligence>();
            for (int i = 0; i < _intelligencesInfoBase.Length; i++)
            {
                inteAux.Add(_intelligencesInfoBase[i]);
            }

            return inteAux;
        }
        else
        {
            Debug.LogError("= GetInfoBaseIntelligences() - NOT FILE IN DEVICES");
            return null;
        }
    }

    /// <summary>
    /// Writes DIR_ROOT/&lt;child&gt;/Activities/&lt;LANG&gt;/&lt;key&gt;_data_&lt;child&gt;.json,
    /// creating the folder first. Example: child 12, key MAT, lang ES gives
    /// .../12/Activities/ES/log_data_12.json. Only five fields are copied into a fresh object, so
    /// only they are saved. Leaves pathFolder and nameFileIntelligence pointing at this file.
    /// </summary>
    public void SaveIntelligenceData(string name, string child_id, IntelligenceData inteData)
    {
        Debug.LogWarning("<data>\u003Cfile><intelligence> = SaveIntelligenceData() " + name + " for " + child_id);

        pathFolder = GetPathFolderACChild(child_id);
        if (!Directory.Exists(pathFolder))
        {
            ReviewAndCreateACFolder(child_id);
        }

        nameFileIntelligence = GetNameFileIntelligence(name, child_id);

        string path = Path.Combine(pathFolder, nameFileIntelligence);

        IntelligenceData ourIntelligenceData = new IntelligenceData();
        ourIntelligenceData.name = inteData.name;
        ourIntelligenceData.activities = inteData.activities;
        ourIntelligenceData.proInteDevice = inteData.proInteDevice;
        ourIntelligenceData.proIntePlataform = inteData.proIntePlataform;
        ourIntelligenceData.timePlayed = inteData.timePlayed;

        Debug.Log("<data>\u003Cfile><intelligence> - path: " + path);

        SaveEncrypted(path,
            JsonUtility.ToJson(ourIntelligenceData, PRETTY_FORMAT_JSON));
    }

    public void LoadIntelligenceData(string name, string child_id)
    {
        Debug.Log("<data><intelligence> = LoadIntelligenceData() " + name + " for " + child_id);

        // When connected and no child id is given, the current open child's id is used; while
        // disconnected an empty id stays empty in the path.
        if (!API.disconnect && string.IsNullOrEmpty(child_id))
        {
            ChildrenManager.instance.GetCurrentOpenChild();
            child_id = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }

        pathFolder = GetPathFolderACChild(child_id);
        nameFileIntelligence = GetNameFileIntelligence(name, child_id);

        string path = Path.Combine(pathFolder, nameFileIntelligence);

        // Loads into ActivityManager's existing intelligenceData field by field. A missing file
        // gets a fresh default saved for that key, without loading it into ActivityManager.
        if (File.Exists(path))
        {
            IntelligenceData inteData = JsonUtility.FromJson<IntelligenceData>(LoadEncrypted(path));

            ActivityManager.instance.intelligenceData.name = inteData.name;
            ActivityManager.instance.intelligenceData.activities = inteData.activities;
            ActivityManager.instance.intelligenceData.proInteDevice = inteData.proInteDevice;
            ActivityManager.instance.intelligenceData.proIntePlataform = inteData.proIntePlataform;
            ActivityManager.instance.intelligenceData.timePlayed = inteData.timePlayed;
        }
        else
        {
            Debug.Log("<data>\u003Cfile><intelligence> - NOT EXISTS FILE: " + path + " for " + name);
            SaveIntelligenceData(name, child_id, new IntelligenceData(name));
        }
    }

    /// <summary>
    /// Reads from a named language folder instead of the current lang, e.g. "EN"; the folder name
    /// is used exactly as given. Returns null when the file is missing.
    /// </summary>
    public IntelligenceData GetIntelligenceDataByLanguage(string keyIntelligence, string lang, string child_id)
    {
        Debug.Log("<datamanager><intelligence> = GetIntelligenceDataByLanguage " + keyIntelligence + " in " + lang+" for "+child_id);

        pathFolder = GetPathFolderACChildByLanguage(child_id, lang);
        nameFileIntelligence = GetNameFileIntelligence(keyIntelligence, child_id);

        string path = Path.Combine(pathFolder, nameFileIntelligence);

        IntelligenceData inteData = null;

        if (File.Exists(path))
        {
            inteData = JsonUtility.FromJson<IntelligenceData>(LoadEncrypted(path));
        }
        else
        {
            return null;
        }

        return inteData;
    }

    public bool ExistsIntelligenceFile(string name, string child_id)
    {
        if (lastIdReviewed != child_id)
        {
            pathFile = GetPathFolderChild(child_id);
            lastIdReviewed = child_id;
        }

        return File.Exists(pathFile + GetNameFileIntelligence(name, child_id));
    }

    /// <summary>
    /// Cache used only by ExistsIntelligenceFile.
    /// </summary>
    string lastIdReviewed;
    string pathFile;

    // USE ONLY FOR READ INTELLIGENCE DATA


    public IntelligenceDataChild GetIntelligencesChildInFile(string childID, string isocode)
    {
        // Reads DIR_ROOT/<child>/Intelligences/intelligences_data_<code>.json with the code
        // lowercased, e.g. child 5 and "EN" give .../5/Intelligences/intelligences_data_en.json,
        // the file SaveIntelligenceChildData writes. Returns null when missing.
        string path = Path.Combine(DIR_ROOT + "/" + childID + "/" + NAME_FOLDER_INTELLIGENCE,
            GetNameFileIntelligencesChild(isocode.ToLower()));

        if (File.Exists(path))
        {
            return JsonUtility.FromJson<IntelligenceDataChild>(LoadEncrypted(path));
        }
        else
        {
            Debug.LogWarning("<data> - File not found create: " + path);
            return null;
        }
    }

    //*************** ARCHIEVEMENTS CARDS ***************

    string pathFolder;
    /// <summary>
    /// Scratch fields shared by many methods. CreateArchievementsCardsDataFile and
    /// SaveAchievementsCardsData reuse whatever pathFolder was last set when API.disconnect is
    /// true, so the order of calls decides the folder.
    /// </summary>
    string nameFileIntelligence;

    /// <summary>
    /// Writes an empty card container to cards_&lt;id&gt;.json, creating the child's
    /// Activities/&lt;LANG&gt; folders first. While disconnected idChild stays empty, so the folder
    /// check runs for an empty child id.
    /// </summary>
    public void CreateArchievementsCardsDataFile(string id)  // CREATED FOLDER FIRST IF IT DOESN'T EXIST
    {
        Debug.Log("<data><ac> = CreateArchievementsCardsData for " + id);

        string idChild = "";

        if (!API.disconnect)
        {
            idChild = ChildrenManager.instance.currentOpenChild.childId.ToString();
            pathFolder = GetPathFolderACChild(idChild);
        }

        Debug.Log("<data><ac> - pathFolder: " + pathFolder);

        if (!Directory.Exists(pathFolder))
        {
            ReviewAndCreateACFolder(idChild);
        }

        string pathCarpet = Path.Combine(pathFolder, PART_CARDS_AC + id + ".json");

        Debug.Log("<data><ac> - path: " + pathCarpet);

        AchievementCardContainer acc = new AchievementCardContainer();
        acc.cards = new AchievementeCardTypes();

        SaveEncrypted(pathCarpet,
                      JsonUtility.ToJson(acc, PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// Two passes. Composed ("C") cards first: each references onlyIdCards by id only, while "U"
    /// participant cards also get a new unique card in ActivityManager. Then top-level "U" cards. A
    /// flagged unique general card replaces a composed one set in the first pass. Other types are
    /// ignored.
    /// </summary>
    public void CreateArchievementsCards(List<CardInfo> newCards)
    {
        Debug.LogWarning("<datamanager><ac> = CreateArchievementsCards - newCards.Count: " + newCards.Count);

        foreach (CardInfo ci in newCards)
        {
            Debug.Log(" = ID: " + ci.id);
            if (ci.type.Equals("C", StringComparison.Ordinal))
            {

                ACComposed acco = new ACComposed(ci.id);

                Debug.Log("<ac> = CAC - Composed Card Create: " + ci.id);

                if (ci.onlyIdCards != null)
                {
                    foreach (string idCardOnly in ci.onlyIdCards)
                    {
                        acco.cardsId.Add(idCardOnly);
                        Debug.Log("<ac> - Card References Added " + idCardOnly);
                    }
                }

                if (ci.participantCards != null)
                {
                    foreach (CardInfo c in ci.participantCards)
                    {
                        if (c.type.Equals("U", StringComparison.Ordinal))
                        {
                            // cardUnique is a shared field reused for each newly created unique
                            // card.
                            cardUnique = new ACUnique(c.id);
                            ActivityManager.instance.cardsUnique.Add(cardUnique);
                            Debug.Log("<ac> - UC Created: " + cardUnique.id);
                        }

                        acco.cardsId.Add(c.id);
                    }
                }

                ActivityManager.instance.cardsComposed.Add(acco);

                if (ci.generalCard)
                {
                    ActivityManager.instance.generalCard = acco;
                    Debug.Log("<ac> = CAC - General Card Assigned: " + acco.id);
                }

                ActivityManager.instance.haveComposed = true;
            }
        }

        foreach (CardInfo ci in newCards)
        {
            if (ci.type.Equals("U", StringComparison.Ordinal))
            {
                cardUnique = new ACUnique(ci.id);
                ActivityManager.instance.cardsUnique.Add(cardUnique);
                Debug.Log("<ac> = CAC - UC Create: " + ci.id);

                if (ci.generalCard)
                {
                    ActivityManager.instance.generalCard = cardUnique;
                    Debug.Log("<ac> = CAC - General Card Assigned: " + cardUnique.id);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the activity's cards from the saved file, guided by the activity's card header
    /// list. The header is walked backwards so RemoveAt(i) never shifts an entry not yet visited.
    /// Header entries matched in the file are removed; what remains, plus cards found missing, is
    /// created fresh.
    /// </summary>
    public void LoadArchievementsCardsData(string id, string activity)
    {
        Debug.LogWarning("<ac> = LoadArchievementsCardsData " + activity + " of " + id);

        cardsNeedCreate = new List<CardInfo>();

        List<CardInfo> cardsHeader = AchievementCardInfo.GetCardsInfoActivity(activity);

        if (cardsHeader != null) // CHECK IF THIS CHALLENGE HAVE CARDS
        {
            pathFolder = GetPathFolderACChild(ChildrenManager.instance.currentOpenChild.childId.ToString());

            string pathCarpet = Path.Combine(pathFolder, PART_CARDS_AC + id + ".json");

            Debug.Log("<ac> - PATH: " + pathCarpet);

            // Both saved lists must exist in the file for the counts below.
            if (File.Exists(pathCarpet))
            {
                AchievementCardContainer acc = JsonUtility.FromJson<AchievementCardContainer>(LoadEncrypted(pathCarpet));

                List<ACComposed> cardsComposed = acc.cards.composed;
                List<ACUnique> cardsUnique = acc.cards.unique;
                int countCardsCH = cardsHeader.Count;
                int countCardsComposed = cardsComposed.Count;
                int countCardsUnique = cardsUnique.Count;

                for (int i = countCardsCH - 1; i >= 0; i--)
                {
                    if (cardsHeader[i].type.Equals("C", StringComparison.Ordinal))
                    {
                        Debug.Log("<ac> => " + cardsHeader[i].id + " countCardsComposed: " + countCardsComposed);
                        ActivityManager.instance.haveComposed = true;

                        if (countCardsComposed > 0)
                        {
                            for (int j = countCardsComposed - 1; j >= 0; j--)
                            {
                                if (cardsHeader[i].id.Equals(cardsComposed[j].id, StringComparison.Ordinal))
                                {
                                    Debug.LogWarning("<ac> - LAC - Card Composed Loaded: " + cardsHeader[i].id);
                                    // Membership comes from the header, not from the saved file:
                                    // the saved id list is discarded and rebuilt from onlyIdCards
                                    // and participantCards.
                                    cardsComposed[j].cardsId = new List<string>();

                                    if (cardsHeader[i].generalCard)
                                    {
                                        ActivityManager.instance.generalCard = cardsComposed[j];
                                    }

                                    if (cardsHeader[i].onlyIdCards != null)  // Cards not Uniques and not Composed
                                    {
                                        foreach (string idCardOnly in cardsHeader[i].onlyIdCards)
                                        {
                                            cardsComposed[j].cardsId.Add(idCardOnly);
                                        }
                                    }

                                    if (cardsHeader[i].participantCards != null) // CHECK INSIDE UNIQUE CARDS
                                    {
                                        foreach (CardInfo c in cardsHeader[i].participantCards)
                                        {
                                            cardsComposed[j].cardsId.Add(c.id);
                                            // Participant data is loaded with posCH pointing at
                                            // the composed card, so a missing participant queues
                                            // that composed header entry for creation.
                                            LoadUniqueCardData(c.id, cardsUnique, countCardsUnique, cardsHeader, i);
                                        }
                                    }

                                    ActivityManager.instance.cardsComposed.Add(cardsComposed[j]);
                                    Debug.Log("<ac> - Not necessary " + cardsHeader[i].id + " REMOVE");
                                    cardsHeader.RemoveAt(i);
                                    break;
                                } 
                            }
                        }
                    }
                    else if (cardsHeader[i].type.Equals("U", StringComparison.Ordinal))
                    {
                        Debug.Log("<ac> => " + cardsHeader[i].id);
                        // The unique header entry is removed whether or not its saved card was
                        // found; a missing one is already queued in cardsNeedCreate by
                        // LoadUniqueCardData.
                        LoadUniqueCardData(cardsHeader[i].id, cardsUnique, countCardsUnique, cardsHeader, i);
                        Debug.Log("<ac> - Not necessary " + cardsHeader[i].id + " REMOVE");
                        cardsHeader.RemoveAt(i);
                    }
                }

                // Composed cards not found in the file are still in the header; they join the
                // missing uniques and all are created in one call.
                if (cardsHeader.Count > 0)
                {
                    Debug.Log("<ac> - LAC - NEED CREATE CARDS " + cardsNeedCreate.Count);
                    foreach (CardInfo c in cardsNeedCreate)
                    {
                        Debug.Log("<ac>  - " + c.id + " " + c.type);
                    }

                    foreach (CardInfo c in cardsHeader)
                    {
                        cardsNeedCreate.Add(c);
                    }
                    CreateArchievementsCards(cardsNeedCreate);
                }
                else if (cardsNeedCreate.Count > 0)
                {
                    CreateArchievementsCards(cardsNeedCreate);
                }

                // Composed cards were added from the last header entry to the first, and reversing
                // the whole list restores header order. Example: header [C1, U1, C2] loads C2 then
                // C1, reversed to C1, C2; cards created above, appended last, move to the front.
                countCardsComposed = ActivityManager.instance.cardsComposed.Count;

                if (countCardsComposed > 1)
                {
                    List<ACComposed> temporalyList = new List<ACComposed>();
                    for (int i = countCardsComposed - 1; i >= 0; i--)
                    {
                        temporalyList.Add(ActivityManager.instance.cardsComposed[i]);
                    }

                    ActivityManager.instance.cardsComposed.Clear();
                    ActivityManager.instance.cardsComposed.AddRange(temporalyList);
                    temporalyList.Clear();
                }
            }
            else // NOT EXISTS FILE
            {
                // No file yet: an empty container is saved, and every header card is created in
                // memory; their data reaches disk only through SaveAchievementsCardsData.
                Debug.LogWarning("<ac> - NOT EXISTS FILE: " + PART_CARDS_AC + id + ".json");
                CreateArchievementsCardsDataFile(id);
                CreateArchievementsCards(cardsHeader);
            }
        }
        else
        {
            Debug.LogWarning("<ac> - CARDS NOT DEFINE TO THIS CHALLENGE");
        }
    }

    ACUnique cardUnique;

    /// <summary>
    /// Searches the first count saved uniques backwards by exact id. On a match every question
    /// recomputes its figures, then the card's percentage is recomputed before it joins
    /// ActivityManager. On a miss the header entry at posCH is queued for creation.
    /// </summary>
    public void LoadUniqueCardData(string id, List<ACUnique> cardsUnique, int count, List<CardInfo> cardsHeader, int posCH)
    {
        bool found = false;
        for (int i = count - 1; i >= 0; i--)
        {
            if (id.Equals(cardsUnique[i].id, StringComparison.Ordinal))
            {
                foreach (QuestionData qd in cardsUnique[i].questionsCard)
                {
                    qd.RefreshCalculations();
                }

                cardsUnique[i].ProcessUniqueAchievementPercentage();

                ActivityManager.instance.cardsUnique.Add(cardsUnique[i]);

                found = true;
                break;
            }
        }
        if (!found)
        {
            Debug.Log("<ac> - CARD NOT FOUND -");
            cardsNeedCreate.Add(cardsHeader[posCH]);
        }
    }

    /// <summary>
    /// Merges the in-memory cards into the saved file by id: a match replaces the saved entry, and
    /// anything unmatched is appended. Example: saved [A, B], memory [B', C] gives [A, B', C].
    /// Working on copies keeps ActivityManager's lists intact. Nothing is written when the file
    /// does not exist.
    /// </summary>
    public void SaveAchievementsCardsData(string id, string challenge)
    {
        Debug.LogWarning("<ac><data> = SaveArchievementsCardsData for " + id);

        if (!API.disconnect)
        {
            pathFolder = GetPathFolderACChild(ChildrenManager.instance.currentOpenChild.childId.ToString());
        }
        string pathCarpet = Path.Combine(pathFolder, PART_CARDS_AC + id + ".json");
        Debug.Log("<ac><data> - path: " + pathCarpet);

        if (File.Exists(pathCarpet))
        {
            AchievementCardContainer acc = JsonUtility.FromJson<AchievementCardContainer>(LoadEncrypted(pathCarpet));

            List<ACUnique> cardsUnique = acc.cards.unique;
            List<ACComposed> cardsComposed = acc.cards.composed;

            int lenLU = cardsUnique.Count;
            int lenLC = cardsComposed.Count;
            int lenU = ActivityManager.instance.cardsUnique.Count;
            int lenC = ActivityManager.instance.cardsComposed.Count;

            if (lenU > 0)
            {
                List<ACUnique> auxC = new List<ACUnique>();
                auxC.AddRange(ActivityManager.instance.cardsUnique);

                // Walking i downward lets auxC.RemoveAt(i) drop matched cards without shifting the
                // indices still to be visited.
                for (int i = lenU - 1; i >= 0; i--)
                {
                    for (int j = lenLU - 1; j >= 0; j--)
                    {
                        if (auxC[i].id.Equals(cardsUnique[j].id))
                        {
                            Debug.Log("<ac><data> - SAC - Found UNIQUE: " + cardsUnique[j].id + " save in her");
                            cardsUnique[j] = auxC[i];
                            auxC.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (auxC.Count > 0)
                {
                    foreach (ACUnique ccAux in auxC)
                    {
                        Debug.Log("<ac><data> - SAC - Unique Card Added: " + ccAux.id);
                        cardsUnique.Add(ccAux);
                    }
                }

                auxC.Clear();
            }

            if (lenC > 0)
            {
                List<ACComposed> auxC = new List<ACComposed>();
                auxC.AddRange(ActivityManager.instance.cardsComposed);

                for (int i = lenC - 1; i >= 0; i--)
                {
                    for (int j = lenLC - 1; j >= 0; j--)
                    {
                        if (auxC[i].id.Equals(cardsComposed[j].id))
                        {
                            Debug.Log("<ac><data> - SAC - Found Composed: " + cardsComposed[j].id + " save in her");
                            cardsComposed[j] = auxC[i];
                            auxC.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (auxC.Count > 0)
                {
                    foreach (ACComposed ccAux in auxC)
                    {
                        Debug.Log("<ac><data> - SAC - Compose Card Added: " + ccAux.id);
                        cardsComposed.Add(ccAux);
                    }
                }

                auxC.Clear();
            }

            SaveEncrypted(pathCarpet, JsonUtility.ToJson(acc, PRETTY_FORMAT_JSON));
        }
        else
        {
            Debug.LogError("<ac><data> SAC - NOT EXISTS FILE: " + pathCarpet);
        }
    }

    //*************** AVATAR PROFILE ***************

    public void SaveAvatarProfileData(string childID, AvatarProfileJSON avatarProfileJSON)
    {
        // One file per child, avatar_profile_<id>.json in the child's root folder, created on
        // demand.
        string path = GetPathFolderChild(childID);
        string file = $"avatar_profile_{childID}.json";

        if (!Directory.Exists(path)) Directory.CreateDirectory(path);

        string filepath = Path.Combine(path, file);

        SaveEncrypted(filepath, JsonUtility.ToJson(avatarProfileJSON, PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// Returns null when the child has no saved profile.
    /// </summary>
    public AvatarProfileJSON LoadAvatarProfileData(string childID)
    {
        string path = GetPathFolderChild(childID);
        string file = $"avatar_profile_{childID}.json";
        string filepath = Path.Combine(path, file);

        AvatarProfileJSON avatarProfileJSON = null;

        if (File.Exists(filepath))
        {
            avatarProfileJSON = JsonUtility.FromJson<AvatarProfileJSON>(LoadEncrypted(filepath));
        }
        else
        {
            Debug.Log("<data>\u003Cfile><avatarprofile> - FILE DOESN'T EXISTS: " + filepath + " for " + childID);
        }

        return avatarProfileJSON;
    }

    //*************** CHILD FUNCTIONS ***************
    const string NAME_FOLDER_COINS = "Coins/";
    /// <summary>
    /// Per-world coin and egg files live in Coins/ and Eggs/ under the child folder, named from
    /// keyWorld, e.g. "LIN" gives coins_world_lin.json.
    /// </summary>
    const string NAME_FILE_COIN = "coins_world_";
    const string NAME_FOLDER_EGGS = "Eggs/";
    const string NAME_FILE_EGG = "egg_world_";

    [HideInInspector]
    public string worldToLoad;
    /// <summary>
    /// Set by GetFileWorldByIntelligence; the coin and egg save and load methods build their file
    /// names from it, so it must be set before they run.
    /// </summary>
    public string keyWorld;

    /// <summary>
    /// Creates the child folder, its Activities folder and the current language subfolder; each
    /// step is skipped when the folder exists, so repeat calls are harmless.
    /// </summary>
    public void ReviewAndCreateACFolder(string childID)
    {
        string path = GetPathFolderChild(childID);
        Debug.Log("<data> = ReviewAndCreateACFolder for : " + childID + " path: " + path);

        // COMMON DIRECTORY
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        if (!Directory.Exists(path + NAME_FOLDER_AC))
        {
            Directory.CreateDirectory(path + NAME_FOLDER_AC);
        }

        if (!Directory.Exists(path + NAME_FOLDER_AC + lang.ToString() + "/"))
        {
            Directory.CreateDirectory(path + NAME_FOLDER_AC + lang.ToString() + "/");
        }
    }

    /// <summary>
    /// The trailing slash lets callers append file or folder names by plain concatenation.
    /// </summary>
    public string GetPathFolderChild(string childID)
    {
        return DIR_ROOT + "/" + childID + "/";
    }

    /// <summary>
    /// Depends on the static lang at call time, so each language keeps its own activity and card
    /// files for the same child.
    /// </summary>
    public string GetPathFolderACChild(string childID)
    {
        var path = DIR_ROOT + "/" + childID + "/" + NAME_FOLDER_AC + lang.ToString() + "/";
        Debug.Log("<data><intelligence><ac> = GetPathFolderACChild() " + path);
        return path;
    }

    public string GetPathFolderACChildByLanguage(string childID, string langAux)
    {
        return DIR_ROOT + "/" + childID + "/" + NAME_FOLDER_AC + langAux + "/";
    }

    /// <summary>
    /// The key is upper-cased first, so "lin" works too. MAT maps to "log_data_". Unknown keys
    /// return null, which the callers' Path.Combine rejects with an exception.
    /// </summary>
    public string GetNameFileIntelligence(string name, string childID)
    {
        string nameCardFile = "";
        name = name.ToUpper();

        switch (name)
        {
            case "LIN":
                nameCardFile = "lin_data_" + childID + ".json";
                break;
            case "MUS":
                nameCardFile = "mus_data_" + childID + ".json";
                break;
            case "KIN":
                nameCardFile = "kin_data_" + childID + ".json";
                break;
            case "NAT":
                nameCardFile = "nat_data_" + childID + ".json";
                break;
            case "VIS":
                nameCardFile = "vis_data_" + childID + ".json";
                break;
            case "INTER":
                nameCardFile = "inter_data_" + childID + ".json";
                break;
            case "INTRA":
                nameCardFile = "intra_data_" + childID + ".json";
                break;
            case "MAT":
                nameCardFile = "log_data_" + childID + ".json";
                break;
        }
        if (!string.IsNullOrEmpty(nameCardFile))
        {
            return nameCardFile;
        }
        else
        {
            return null;
        }
    }

    public string GetNameFileWorldSystem(string childID)
    {
        return "world_data_" + childID + ".json";
    }

    /// <summary>
    /// Callers pass the code lowercased, giving e.g. intelligences_data_es.json.
    /// </summary>
    public string GetNameFileIntelligencesChild(string lang)
    {
        return "intelligences_data_" + lang + ".json";
    }

    /// <summary>
    /// Null until PrepareDictionaryCharactersIDs runs, which GetWelveLorCharacterByLetter needs
    /// first.
    /// </summary>
    public Dictionary<char, string[]> charactersdIDs;

    public void PrepareDictionaryCharactersIDs()
    {
        charactersdIDs = new Dictionary<char, string[]>()
            {
                {'A', new string[] { "airplane" } },
                {'E', new string[] { "elephant" } },
                {'I', new string[] { "island" } },
                {'O', new string[] { "organ" } },
                {'U', new string[] { "unicorn" } }
            };
    }

    /// <summary>
    /// Keys are uppercase vowels only, so 'a' or any consonant returns null; the first entry of the
    /// array is returned.
    /// </summary>
    public string GetWelveLorCharacterByLetter(char l)
    {
        if (charactersdIDs.ContainsKey(l))
        {
            return charactersdIDs[l][0];
        }
        return null;
    }

    /// <summary>
    /// Tests only whether a network is reachable on the device, not whether a server answers;
    /// CheckInternet below does a real request.
    /// </summary>
    public bool CheckInternetFast()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Static and shared by every CheckInternet run, so two overlapping runs use the same request,
    /// timer and flag.
    /// </summary>
    private static UnityWebRequest www;
    private static bool timeOut;
    private static float time;
    public const int TIME_LIMIT_CONNECTION = 8;
    public static bool haveInternet = false;

    /// <summary>
    /// Without reachability the callback gets false at once. Otherwise a GET to a fixed external
    /// address is polled every frame until it finishes or 8 seconds of scaled time pass; the result
    /// goes to haveInternet and the callback. With Time.timeScale at 0, deltaTime is 0 and the
    /// timeout never fires.
    /// </summary>
    public static IEnumerator CheckInternet(bool loader, Action<bool> action)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        { 
            DataManager.haveInternet = false;
            action(false);
        }
        else
        {

            www = new UnityWebRequest("https://google.com", "GET");
            www.SendWebRequest();

            timeOut = false;

            if (loader) { } // Waiting Animation
            timeOut = false;
            time = 0;

            while (!www.isDone)
            {                
                time += Time.deltaTime;
                if (time >= TIME_LIMIT_CONNECTION)
                {
                    Debug.LogWarning("<internet> - TIME OUT");
                    if (loader) { } // Time to Waiting Animation
                    timeOut = true;
                    break;
                }
                yield return null;
            }

            if (!timeOut)
            {
                if (www.error != null)
                {
                    if (loader)
                    {
                        // On failure with loader set, the callback is held back one second.
                        yield return new WaitForSeconds(1); // Time to Waiting Animation
                    }
                    DataManager.haveInternet = false;
                    action(false);
                }
                else
                {
                    DataManager.haveInternet = true;
                    action(true);
                }
            }
            else
            {
                DataManager.haveInternet = false;
                action(false); 
            }

            // The callback has already run when the request is disposed, including after a timeout
            // with the request still in progress.
            if (www != null)
            {
                www.Dispose();
            }
        }
        yield return null;
    }

    //*************** WORLD ***************

    public void SaveWorldSystemData(WorldSystemData wsd)
    {
        // Saved as world_data_<id>.json in the folder of the child whose id is wsd.id; only id and
        // worlds are copied into the written object.
        Debug.LogWarning("= SaveWorldSystemData " + wsd.id);
        pathFolder = GetPathFolderChild(wsd.id);
        if (!Directory.Exists(pathFolder))
        {
            Directory.CreateDirectory(pathFolder);
        }
        string nameFileWorld = GetNameFileWorldSystem(wsd.id);
        string path = Path.Combine(pathFolder, nameFileWorld);
        Debug.Log(" - path: " + path);

        WorldSystemData newSystemData = new WorldSystemData();
        newSystemData.id = wsd.id;
        newSystemData.worlds = wsd.worlds;

        SaveEncrypted(path, JsonUtility.ToJson(newSystemData, PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// A missing file produces a fresh WorldSystemData for the child, which becomes current and is
    /// saved at once, so the next load finds it.
    /// </summary>
    public void LoadWorldSystemData(string childID)
    {
        Debug.LogWarning("<world>\u003Cfile> = LoadWorldSystemData() " + childID);

        pathFolder = GetPathFolderChild(childID);
        string nameFileWorld = GetNameFileWorldSystem(childID);
        string path = Path.Combine(pathFolder, nameFileWorld);

        WorldSystemData wsd;

        if (File.Exists(path))
        {
            wsd = JsonUtility.FromJson<WorldSystemData>(LoadEncrypted(path));

            WorldManager.instance.currentWorldSystemData = wsd;
        }
        else
        {
            Debug.Log("<world><data>\u003Cfile> - NOT EXISTS FILE: " + nameFileWorld + " creating one new");

            WorldSystemData nwsd = new WorldSystemData(childID);
            WorldManager.instance.currentWorldSystemData = nwsd;

            SaveWorldSystemData(nwsd);
        }
    }

    /// <summary>
    /// Needs a current open child and keyWorld set; writes WorldManager's coins for that world.
    /// </summary>
    public void SaveCoinsInCurrentWorld()
    {
        Debug.LogWarning("<data><coins> = SaveCoinsInCurrentWorld");
        CoinsInWorld ciw = WorldManager.instance.coinsInWorld;

        string path = Path.Combine(GetPathFolderChild(ChildrenManager.instance.currentOpenChild.childId.ToString()), NAME_FOLDER_COINS);

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string file = NAME_FILE_COIN + keyWorld.ToLower() + ".json";
        string filepath = Path.Combine(path, file);

        SaveEncrypted(Path.Combine(path, file), JsonUtility.ToJson(ciw, PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// Clears the current coins first, so a missing folder or file leaves them null for the caller
    /// to handle.
    /// </summary>
    public void LoadCoinsPersistInWorld()
    {
        Debug.LogWarning("<data><coins> = LoadCoinsPersistInWorld " + keyWorld.ToLower());

        WorldManager.instance.coinsInWorld = null;

        string path = Path.Combine(GetPathFolderChild(ChildrenManager.instance.currentOpenChild.childId.ToString()), NAME_FOLDER_COINS);
        string file = NAME_FILE_COIN + keyWorld.ToLower() + ".json";

        string filepath = Path.Combine(path, file);

        if (Directory.Exists(path))
        {

            if (File.Exists(filepath))
            {
                CoinsInWorld ciw = JsonUtility.FromJson<CoinsInWorld>(LoadEncrypted(filepath));

                WorldManager.instance.coinsInWorld = ciw;
            }
        }
        else
        {
            Debug.Log("<data><coins> - Not have folder coins");
        }
    }

    public void SaveEggsInCurrentWorld()
    {
        // Writes the special-events eggs of the current world for the current open child.
        EggsInWorld eiw = instance.specialEvents.eggsInWorld;

        string path = Path.Combine(GetPathFolderChild(ChildrenManager.instance.currentOpenChild.childId.ToString()), NAME_FOLDER_EGGS);

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string file = NAME_FILE_EGG + keyWorld.ToLower() + ".json";
        string filepath = Path.Combine(path, file);

        SaveEncrypted(Path.Combine(path, file), JsonUtility.ToJson(eiw, PRETTY_FORMAT_JSON));
    }

    public void LoadEggsPersistInWorld()
    {
        // Like the coin loader: eggs are cleared first and stay null when nothing is saved.
        Debug.LogWarning("<data><eggs> = LoadEggsPersistInWorld " + keyWorld.ToLower());

        instance.specialEvents.eggsInWorld = null;

        string path = Path.Combine(GetPathFolderChild(ChildrenManager.instance.currentOpenChild.childId.ToString()), NAME_FOLDER_EGGS);
        string file = NAME_FILE_EGG + keyWorld.ToLower() + ".json";

        string filepath = Path.Combine(path, file);

        if (Directory.Exists(path))
        {

            if (File.Exists(filepath))
            {
                EggsInWorld eiw = JsonUtility.FromJson<EggsInWorld>(LoadEncrypted(filepath));

                instance.specialEvents.eggsInWorld = eiw;
            }
        }
        else
        {
            Debug.Log("<data><eggs> - Not have folder eggs");
        }
    }

    /// <summary>
    /// Sets keyWorld as a side effect even for an unknown key, which returns null. Example: "NAT"
    /// gives "PK_NAT_World" and keyWorld "NAT".
    /// </summary>
    public string GetFileWorldByIntelligence(string keyIntelligence)
    {
        Debug.Log("<world> = GetFileWorldByIntelligence() " + keyIntelligence);
        keyWorld = keyIntelligence;
        switch (keyIntelligence)
        {
            case "LIN": return "PK_LIN_World";
            case "MAT": return "PK_MAT_World";
            case "KIN": return "PK_KIN_World";
            case "MUS": return "PK_MUS_World";
            case "NAT": return "PK_NAT_World";
            case "VIS": return "PK_VIS_World";
            case "INTRA": return "PK_INTRA_World";
            case "INTER": return "PK_INTER_World";
            default: return null;
        }
    }

    // *************** INTELLIGENCES ***************

    public void SaveIntelligenceChildData(IntelligenceDataChild inte, string childID, string isocode)
    {
        // Writes one file per language under the child's Intelligences folder, named from the
        // lowercased code; GetIntelligencesOpenChildInFile reads it back.
        Debug.LogWarning("<data> = SaveIntelligenceChildData() " + childID);

        pathFolder = Path.Combine(GetPathFolderChild(childID), NAME_FOLDER_INTELLIGENCE);
        if (!Directory.Exists(pathFolder))
        {
            Directory.CreateDirectory(pathFolder);
        }

        string nameFileInte = GetNameFileIntelligencesChild(isocode.ToLower());
        string path = Path.Combine(pathFolder, nameFileInte);

        Debug.Log("<data>\u003Cfile> - path for: " + nameFileInte + " " + path);

        SaveEncrypted(path,
            JsonUtility.ToJson(inte, PRETTY_FORMAT_JSON));
    }

    //*************** USERS ***************

    public void LoadIntelligencesCurrentChild()
    {
        // The student is used in school mode, the open child otherwise. All four language files
        // are read, missing ones as null, and the one matching lang becomes current; with lang
        // _null the current value is left as is.
        Debug.Log("<data><intelligence> - LoadIntelligencesCurrentChild()");

        string idChildCurrent = "";

        if (schoolMode)
        {
            idChildCurrent = ChildrenManager.instance.currentStudent.childId.ToString();
        }
        else
        {
            idChildCurrent = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }

        ChildrenManager.instance.inteES = GetIntelligencesOpenChildInFile(idChildCurrent, "ES");
        ChildrenManager.instance.inteEN = GetIntelligencesOpenChildInFile(idChildCurrent, "EN");
        ChildrenManager.instance.inteAR = GetIntelligencesOpenChildInFile(idChildCurrent, "AR");
        ChildrenManager.instance.intePT = GetIntelligencesOpenChildInFile(idChildCurrent, "PT");

        if (lang.Equals(LANGUAGE.ES)) { ChildrenManager.instance.inteCurrentOpenChild = ChildrenManager.instance.inteES; }
        else if(lang.Equals(LANGUAGE.EN)) { ChildrenManager.instance.inteCurrentOpenChild = ChildrenManager.instance.inteEN; }
        else if (lang.Equals(LANGUAGE.AR)) { ChildrenManager.instance.inteCurrentOpenChild = ChildrenManager.instance.inteAR; }
        else if (lang.Equals(LANGUAGE.PT)) { ChildrenManager.instance.inteCurrentOpenChild = ChildrenManager.instance.intePT; }
    }

    // DATA FILES
    const string NAME_OPEN_USER_DATA_FILE = "open_user_data.json";
    /// <summary>
    /// Root-level files under DIR_ROOT for the account, language list, item catalogue and season
    /// data.
    /// </summary>
    const string NAME_OPEN_LANGUAGES_FILE = "open_languages_data.json";
    const string NAME_OPEN_INVENTORY_FILE = "open_inventory_data.json";
    const string NAME_OPEN_SEASON_FILE = "open_season_file.json";

    /// LEER INTELIGENCIAS JSON
    public IntelligenceDataChild GetIntelligencesOpenChildInFile(string childID, string isocode)
    {
        // Same path and result as GetIntelligencesChildInFile; null when the file is missing.
        string path = Path.Combine(DIR_ROOT + "/" + childID + "/" + NAME_FOLDER_INTELLIGENCE,
                                                GetNameFileIntelligencesChild(isocode.ToLower()));

        Debug.Log("<data><intelligence> - GetIntelligencesOpenChildInFile() " + path);

        if (File.Exists(path))
        {
            return JsonUtility.FromJson<IntelligenceDataChild>(LoadEncrypted(path));
        }
        else
        {
            Debug.Log("<data><intelligence>  - File not found: " + path);
            return null;
        }

    }

    // OPEN(IQ): USUARIOS - PK : 1(parent), 5 children: max

    public bool HaveCountry()
    {
        // After Awake COUNTRY_APP is non-empty unless something clears it, because of the "CL"
        // fallback.
        if (!string.IsNullOrEmpty(COUNTRY_APP))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Exact uppercase country-code comparison.
    /// </summary>
    public bool FromIQ()
    {
        if (HaveCountry() && COUNTRY_APP == "IQ")
        {
            return true;
        }
        return false;
    }

    public bool FromNO()
    {
        if (HaveCountry() && COUNTRY_APP == "NO")
        {
            return true;
        }
        return false;
    }

    // *************** LOAD ***************

    public void LoadOnlyUserData()
    {
        // The user file must come first: FromSchool reads openUser.parent and sets schoolMode
        // before the school file is loaded. Offline logs load last.
        Debug.LogWarning("<data><language> = LoadOnlyUserData()");
        LoadOpenUserData();
        if (FromSchool())
        {
            LoadSchoolData();
        }
        LoadUserLogs();
    }

    /// <summary>
    /// Runs synchronously inside StartCoroutine up to its single yield, so baseI18NLoaded is set
    /// before Awake resumes.
    /// </summary>
    IEnumerator LoadI18N()
    {
        if(!baseI18NLoaded)
        {
            LoadI18NText(NAME_FILE_I18N + lang.ToString().ToLower());
            baseI18NLoaded = true;
        }

        yield return null;
    }

    /// <summary>
    /// With no file, existUserData is false and the current, inspector-provided openUser is saved,
    /// so the next launch finds a file.
    /// </summary>
    public void LoadOpenUserData()
    {
        Debug.LogWarning("<data><user> = LoadOpenUserData()");

        string path = Path.Combine(DIR_ROOT, NAME_OPEN_USER_DATA_FILE);

        if (File.Exists(path))
        {
            OpenUser user = JsonUtility.FromJson<OpenUser>(LoadEncrypted(path));
            Debug.Log("<data><user> - EXIST USER DATA");
            openUser = user;
            existUserData = true;
        }
        else
        {
            Debug.Log("<data><user> - NOT EXIST USER DATA");
            existUserData = false;
            SaveOpenUserData();
        }
    }

    /// <summary>
    /// Only parent and token are copied into a new OpenUser, so other openUser fields never reach
    /// the file. In school mode the school file is rewritten too.
    /// </summary>
    public void SaveOpenUserData()
    {
        Debug.LogWarning("<data><user> = SaveOpenUserData()");

        OpenUser user = new OpenUser();
        user.parent = openUser.parent;
        user.token = openUser.token;

        string path = Path.Combine(DIR_ROOT, NAME_OPEN_USER_DATA_FILE);
        SaveEncrypted(path, JsonUtility.ToJson(user, PRETTY_FORMAT_JSON));

        if(schoolMode)
        {
            SaveSchoolData();
        }
    }

    public bool HaveInfoBaseLanguages()
    {
        string path = Path.Combine(DIR_ROOT, NAME_OPEN_LANGUAGES_FILE);
        Debug.LogWarning("<data> = HaveInfoBaseLanguages() " + path);
        if (File.Exists(path))
        {
            Debug.Log("- Have InfoBaseLanguages");
            return true;
        }
        else
        {
            Debug.Log("- NOT Have InfoBaseLanguages");
            return false;
        }
    }

    /// <summary>
    /// A null language list is saved as an empty array.
    /// </summary>
    public void SaveInfoBaseLanguagesData()
    {
        Debug.LogWarning("<data> = SaveInfoBaseLanguagesData()");

        List<Language> l = new List<Language>();
        if (languages != null)  l = languages;

        SaveEncrypted(Path.Combine(DIR_ROOT, NAME_OPEN_LANGUAGES_FILE),
            JsonHelper.ToJson(l.ToArray(), PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// The list is replaced only when the file exists; otherwise the current list is kept.
    /// </summary>
    public void LoadInfoBaseLanguageData()
    {
        Debug.LogWarning("<data> = - LoadInfoBaseLanguageData()");

        string path = Path.Combine(DIR_ROOT, NAME_OPEN_LANGUAGES_FILE);

        if (File.Exists(path))
        {
            Language[] languagesInfoBase = JsonHelper.FromJson<Language>(LoadEncrypted(path));

            languages = new List<Language>();

            for (int i = 0; i < languagesInfoBase.Length; i++)
            {
                languages.Add(languagesInfoBase[i]);
                Debug.Log("<data> - LoadInfoBaseLanguageData() " + languagesInfoBase[i]);
            }
        }
        else
        {
            Debug.Log("<data> - NOT EXIST OPEN LANGUAGES DATA");
        }
    }

    /// <summary>
    /// Free mode uses the fixed table 1 ES, 2 EN, 3 AR, 4 PT, matching GetLanguageById; otherwise
    /// the id comes from the loaded language list. 0 means not found.
    /// </summary>
    public int GetLanguageIdByIsocode(string iso)
    {
        Debug.Log("<language> - GetLanguageIdByIsocode() " + iso);
        if (InFreeMode())
        {
            if (iso.Equals(DataManager.LANGUAGE.ES.ToString())) { return 1; }
            if (iso.Equals(DataManager.LANGUAGE.EN.ToString())) { return 2; }
            if (iso.Equals(DataManager.LANGUAGE.AR.ToString())) { return 3; }
            if (iso.Equals(DataManager.LANGUAGE.PT.ToString())) { return 4; }
        }
        else
        {
            foreach (Language l in languages)
            {
                if (l.isoCode == iso)
                {
                    Debug.Log("<language> - Found Id Language: " + l.isoCode + " " + iso);
                    return l.languageId;
                }
            }
        }        

        return 0;
    }

    /// <summary>
    /// A null list is left null; only an existing empty list gets the four defaults.
    /// </summary>
    public void SetLanguageByDefault()
    {
        Debug.Log("<language> - SetLanguageByDefault()");

        if (languages != null && languages.Count == 0)
        {
            Debug.Log("<language> - SetLanguageByDefault() - SET LANG BY DEFAULT");

            Language spanish = new Language();
            spanish.SetLanguageES();

            Language english = new Language();
            english.SetLanguageEN();

            Language portuguese = new Language();
            portuguese.SetLanguagePT();

            Language arabic = new Language();
            arabic.SetLanguageAR();

            languages.Add(spanish);
            languages.Add(english);
            languages.Add(portuguese);
            languages.Add(arabic);
        }
    }

    /// <summary>
    /// The code is upper-cased before the search; an empty list is first filled with defaults.
    /// Returns null when no entry matches.
    /// </summary>
    public Language GetLanguageByIsocode(string iso)
    {
        iso = iso.ToUpper();
        Debug.Log("<language> - GetLanguageByIsocode() " + iso + " / Searching on "+languages.Count+" languages...");

        if(languages.Count == 0)
        {
            SetLanguageByDefault();
        }

        foreach (Language l in languages)
        {
            if (l.isoCode == iso)
            {
                Debug.Log("<language> - Found Language: " + iso);
                return l;
            }
        }
        return null;
    }    

    public static string PATH_PET_CATALOG = "Pets/PetCatalog";

    /// <summary>
    /// Loads the pet catalogue asset from Resources once and keeps it on ChildrenManager.
    /// </summary>
    public void LoadPetCatalog()
    {
        if(ChildrenManager.instance.petCatalog == null)
        {
            ChildrenManager.instance.petCatalog = Resources.Load<PetCatalog>(PATH_PET_CATALOG);
        }   
    }

    public bool HaveInfoBaseItems()
    {
        string path = Path.Combine(DIR_ROOT, NAME_OPEN_INVENTORY_FILE);
        Debug.LogWarning("<data> = HaveInfoBaseInventory() " + path);
        if (File.Exists(path))
        {
            Debug.Log("<data> - Have InfoBaseInventory");
            return true;
        }
        else
        {
            Debug.Log("<data> - NOT Have InfoBaseInventory");
            return false;
        }
    }

    /// <summary>
    /// Saves API_Item's parsed catalogue, or an empty array when it is null.
    /// </summary>
    public void SaveInfoBaseItemsData()
    {
        Debug.LogWarning("<data> = SaveInfoBaseInventoryData()");

        List<OpenItemCatalog> itm = new List<OpenItemCatalog>();
        if (API_Item.itemCatalogListParse != null) itm = API_Item.itemCatalogListParse;

        SaveEncrypted(Path.Combine(DIR_ROOT, NAME_OPEN_INVENTORY_FILE),
            JsonHelper.ToJson(itm.ToArray(), PRETTY_FORMAT_JSON));
    }

    /// <summary>
    /// Free mode shares petItemsFreeMode's list instead of reading a file; otherwise the list is
    /// replaced only when the file exists.
    /// </summary>
    public void LoadInfoBaseItemsData()
    {
        if (!InFreeMode())
        {
            string path = Path.Combine(DIR_ROOT, NAME_OPEN_INVENTORY_FILE);
            Debug.LogWarning("<data><items> = - LoadInfoBaseInventoryData() " + path);
            if (File.Exists(path))
            {
                OpenItemCatalog[] itemCatalogInfoBase = JsonHelper.FromJson<OpenItemCatalog>(LoadEncrypted(path));

                itemCatalogs = new List<OpenItemCatalog>();

                for (int i = 0; i < itemCatalogInfoBase.Length; i++)
                {
                    itemCatalogs.Add(itemCatalogInfoBase[i]);
                }
            }
            else
            {
                Debug.Log("<data><items> - NOT EXIST OPEN INVENTORY DATA");
            }
        }
        else
        {
            itemCatalogs = petItemsFreeMode.itemCatalogs;
        }        
    }

    // DELETED SAVED FILES IN DEVICE

    private void DeleteFolder(string p)
    {
        // Deletes the files directly inside p, then p itself, without recursion; p + file.Name
        // needs p to end with a separator. Any exception, such as a remaining subfolder, is logged
        // and swallowed.
        Debug.Log("<data> = DeleteFolder: " + p);
        try
        {
            if (Directory.Exists(p))
            {
                dir = new DirectoryInfo(p);
                infoFiles = dir.GetFiles("*");
                foreach (FileInfo file in infoFiles)
                {
                    File.Delete(p + file.Name);
                }
                Directory.Delete(p);
            }
            else
            {
                Debug.LogError("<data> - Path not exists: " + p);
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Scratch fields shared by the delete methods; DeleteFolder overwrites dir and infoFiles on
    /// each call.
    /// </summary>
    FileInfo[] infoFiles;
    DirectoryInfo[] infoDirectories;
    DirectoryInfo dir;

    /// <summary>
    /// For each direct subfolder of the child folder, deletes the .json files in the subfolders and
    /// removes the subfolder through DeleteFolder, then removes the child folder itself. A missing
    /// child folder only logs a warning.
    /// </summary>
    public void DeleteOpenChildFiles(string id)
    {
        // IDENTIFY IF THIS CHILD EXIST TO DELETE

        string path = DIR_ROOT + "/" + id + "/";
        if (Directory.Exists(path))
        {
            dir = new DirectoryInfo(path);
            infoDirectories = dir.GetDirectories();

            foreach (DirectoryInfo di in infoDirectories)
            {
                Debug.Log("= F1 " + di.FullName);
                if (Directory.Exists(di.FullName))
                {
                    foreach (DirectoryInfo diA in infoDirectories)
                    {
                        if (Directory.Exists(path))
                        {
                            Debug.Log("= F2" + path);
                            if (Directory.Exists(diA.FullName))
                            {
                                DeletedFilesJsonInFolder(diA.FullName);
                            }
                            if (Directory.Exists(di.FullName))
                            {
                                DeleteFolder(di.FullName);
                            }
                        }
                    }
                }
            }
            Debug.Log("= FL " + path);
            DeleteFolder(path);
        }
        else
        {
            Debug.LogWarning("<data> - Folder Child not ready");
        }
    }

    /// <summary>
    /// Deletes only .json files directly in path; other files and subfolders stay.
    /// </summary>
    public void DeletedFilesJsonInFolder(string path)
    {
        DirectoryInfo dirAux = new DirectoryInfo(path);

        FileInfo[] infoFilesAux = dirAux.GetFiles("*.json");

        foreach (FileInfo file in infoFilesAux)
        {
            File.Delete(path + "/" + file.Name);
        }
    }

    //*************** CALL DH APPS ***************

    public void CallGetParent()
    {
        // Entry point of a full account sync. Without network nothing happens and no callback
        // runs.
        Debug.Log("<data><parent> = CallGetParent()");

        if (SceneManager.GetActiveScene().name.Equals(ViewManager.SCENE.MainApp.ToString()))
        {
            // In the main app the progress text is set before the request; this needs a Canvas
            // with MainApp in that scene.
            GameObject.Find("Canvas").GetComponent<MainApp>().textAdviceProcess.text = GetTextUI("ui_advice_synchornization_data");
        }

        if (CheckInternetFast())
        {
            UnityWebRequest www = instance.apiParent.GET_Parent(instance.openUser.parent.parentId.ToString());
            StartCoroutine(instance.apiParent.WFR_GET_Parent(www, delegate (int code)
            {
                switch (code)
                {
                    case 1:
                        Debug.Log("<synch><parent> - INFO PARENT READY");

                        // The fresh parent is saved before languages are reapplied from it.
                        SaveOpenUserData();

                        SetLanguageUserAccount();
                        
                        // Keeps the stored interface language only if it is one of the account's
                        // two; otherwise it becomes the primary. Example: stored "PT" with account
                        // ES/EN becomes "ES".
                        string currentDMLang = PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE).ToUpper();
                        if (!string.IsNullOrEmpty(currentDMLang))
                        {
                            bool matchesCloudLang = false;
                            if (currentDMLang == openUser.parent.language.isoCode) {
                                matchesCloudLang = true;
                            } else if (currentDMLang == openUser.parent.secondaryLanguage.isoCode) {
                                matchesCloudLang = true;
                            }

                            if (!matchesCloudLang) {
                                PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, openUser.parent.language.isoCode);
                            }
                        }
                        
                        // School mode fetches the school first, and that callback starts the same
                        // intelligence download.
                        if(schoolMode)
                        {
                            instance.CallGetSchool(DataManager.CALLFROM.FROM_SYNCRO);
                        }
                        else
                        {
                            instance.DownloadAllIntelligences(childrenIntelligencesFrom.Synchronization);
                        }
                       

                        break;
                    case 41:
                        ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                        break;
                    case 503:
                        ViewManager.instance.ShowWindowMaintenance(true);
                        break;
                    // Code 0 logs the user out and returns to the login scene; codes not listed
                    // here leave the sync stopped.
                    case 0:
                        Debug.LogError("<synch><parent> - ERROR - General");
                        SetUserLogged(false);
                        ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
                        break;
                }
            }));
        }
    }

    public void CallInfoSeason()
    {        
        // Runs as a coroutine; nothing is returned to the caller.
        StartCoroutine(DownloadAndSaveSeasonData());
    }

    string urlSeason = "https://storage.example/Resources/InfoJSON/open_season_file.json";

    /// <summary>
    /// On success the raw text is saved encrypted and parsed at once; on failure the previously
    /// saved file, if any, is left untouched. The using block disposes the request.
    /// </summary>
    IEnumerator DownloadAndSaveSeasonData()
    {
        Debug.Log("<data><season> DownloadAndSaveSeasonData()");

        using (UnityWebRequest request = UnityWebRequest.Get(urlSeason))
        {
            // Esperar a que se complete la solicitud
            yield return request.SendWebRequest();

            // Verificar si la solicitud fue exitosa
            if (request.result == UnityWebRequest.Result.Success)
            {
                // Obtener el contenido del archivo JSON como texto
                string jsonContent = request.downloadHandler.text;

                Debug.Log("<data><season> Archivo JSON descargado correctamente: " + jsonContent);

                SaveEncrypted(Path.Combine(DIR_ROOT, NAME_OPEN_SEASON_FILE), jsonContent);

                LoadSeasonData();
            }
            else
            {
                Debug.LogError("<data><season> Error al descargar el archivo JSON: " + request.error);
            }
        }        
    }

    public bool ExistSeasonFile()
    {
        if (File.Exists(Path.Combine(DIR_ROOT, NAME_OPEN_SEASON_FILE)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The season list is reset first, so a missing file leaves it empty and CheckSeasonData is not
    /// called.
    /// </summary>
    public void LoadSeasonData()
    {
        var path = Path.Combine(DIR_ROOT, NAME_OPEN_SEASON_FILE);

        Debug.Log("<data>season> LoadSeasonData()"+path);

        instance.specialEvents.dataSeason = new List<Season>();

        if (File.Exists(path))
        {
            MySeasons myseasons = JsonUtility.FromJson<MySeasons>(LoadEncrypted(path));

            foreach (Season season in myseasons.seasons)
            {
                Debug.Log($"<data><season> ID: {season.id}, Enabled: {season.enabled}");

                instance.specialEvents.dataSeason.Add(season);
            }

            instance.specialEvents.CheckSeasonData();
        }
        else
        {
            Debug.Log("<data><items> - NOT EXIST OPEN INVENTORY DATA");
        }
    }

    /// <summary>
    /// Confirms real connectivity before fetching the item catalogue; on success the catalogue is
    /// saved and a full CallGetParent sync follows. Offline, nothing happens.
    /// </summary>
    public void CallInfoBaseItems()
    {
        StartCoroutine(CheckInternet(true, delegate (bool isConnected)
        {
            if (isConnected)
            {
                UnityWebRequest www = instance.apiItem.GET_ItemCatalogList();
                StartCoroutine(instance.apiItem.WFR_GET_ItemCatalogList(www, delegate (int code)
                {
                    switch (code)
                    {
                        case 1:                           
                            instance.SaveInfoBaseItemsData();                           
                            instance.CallGetParent();
                            break;
                        case 41:
                            ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                            break;
                        case 503:
                            ViewManager.instance.ShowWindowMaintenance(true);
                            break;
                        case 0:
                            Debug.LogError("- ERROR - General");
                            break;
                    }
                }));
            }
        }));
    }

    // DOWNLOAD INTELLIGENCES OF CHILDREN
    public enum childrenIntelligencesFrom
    {
        /// <summary>
        /// Decides where the download chain ends: Login notifies the login screen, Synchronization
        /// picks a scene or checks the subscription, and AttemptPlayed uses the single-child path.
        /// </summary>
        Synchronization,
        Login,
        AttemptPlayed
    };

    /// <summary>
    /// Download state: childrenCount is fixed at the start, and the two keys index the next child
    /// in the primary and secondary pass; the response handler in CallChildIntelligence advances
    /// them.
    /// </summary>
    int childrenCount;
    string isocode;
    public childrenIntelligencesFrom childrenIntelligencesSelected;
    int childReadyPrimaryKey;
    int childReadySecondaryKey;
    bool donePrimaryLang;
    bool doneSecondaryLang;

    /// <summary>
    /// Returns the parent's primary code upper-cased when the parent has a secondary language
    /// record; otherwise "ES", which is also stored in isocode.
    /// </summary>
    string GetIsoCodePrimaryLanguage()
    {
        if (instance.openUser.parent.secondaryLanguage != null)
            return instance.openUser.parent.language.isoCode.ToUpper();
        else
            return isocode = "ES";
    }

    /// <summary>
    /// Falls back to "EN" when the parent has no secondary language record.
    /// </summary>
    string GetIsoCodeSecondaryLanguage()
    {
        if (instance.openUser.parent.secondaryLanguage != null)
            return instance.openUser.parent.secondaryLanguage.isoCode.ToUpper();        
        else            
            return isocode = LANGUAGE.EN.ToString();
    }   

    /// <summary>
    /// Resets both passes and starts them. With zero children both passes complete on the spot and
    /// the end step runs without any request.
    /// </summary>
    public void DownloadAllIntelligences(childrenIntelligencesFrom from)
    {
        childrenIntelligencesSelected = from;
        
        if (schoolMode)
        {
            childrenCount = ChildrenManager.instance.GetTotalStudentInSchool();
        }
        else
        {
            childrenCount = instance.openUser.parent.children.Count;
        }

        donePrimaryLang = false;
        doneSecondaryLang = false;
        childReadyPrimaryKey = 0;
        childReadySecondaryKey = 0;
        ReviewChildrenAllInteligences();
    }

    /// <summary>
    /// Requests the current primary-pass child only; the chain advances from
    /// CallChildIntelligence's callback.
    /// </summary>
    public void DownloadIntelligencesPrimaryLanguage()
    {
        isocode = GetIsoCodePrimaryLanguage();
        Debug.LogWarning("<data><intelligences> - DownloadIntelligencesPrimaryLanguage() " + isocode+" "+childrenCount);

        if(schoolMode)
        {
            CallChildIntelligence(ChildrenManager.instance.linealStudentInSchool[childReadyPrimaryKey].childId, isocode);
        }
        else
        {
            CallChildIntelligence(instance.openUser.parent.children[childReadyPrimaryKey].childId, isocode);
        }
    }

    public void DownloadIntelligencesSecundaryLanguage()
    {
        isocode = GetIsoCodeSecondaryLanguage();
        Debug.LogWarning("<data><intelligences> - DownloadIntelligencesSecundaryLanguage() " + isocode+" "+childrenCount);
        
        if(schoolMode)
        {
            CallChildIntelligence(ChildrenManager.instance.linealStudentInSchool[childReadySecondaryKey].childId, isocode);
        }
        else
        {
            CallChildIntelligence(instance.openUser.parent.children[childReadySecondaryKey].childId, isocode);            
        }        
    }

    /// <summary>
    /// Example with 2 children: primary requests for index 0 and 1, each response bumping the key;
    /// at key 2 the primary pass ends and this calls itself to start the secondary pass for 0 and
    /// 1; then the end step runs. Four requests in all.
    /// </summary>
    public void ReviewChildrenAllInteligences()
    {
        Debug.Log("<data><intelligences> = ReviewChildrenAllInteligences() - childrenCount: " + childrenCount);
        if (!donePrimaryLang)
        {
            if (childrenCount == childReadyPrimaryKey)
            {
                Debug.Log("<data><intelligences> - DONE PRIMARY LANG");
                donePrimaryLang = true;
                isocode = GetIsoCodeSecondaryLanguage();
                ReviewChildrenAllInteligences();
            }
            else
            {
                isocode = GetIsoCodePrimaryLanguage();

                if(schoolMode)
                {
                    CallChildIntelligence(ChildrenManager.instance.linealStudentInSchool[childReadyPrimaryKey].childId, isocode);
                }
                else
                {
                    CallChildIntelligence(instance.openUser.parent.children[childReadyPrimaryKey].childId, isocode);
                }
            }
        }
        else
        {
            if (!doneSecondaryLang)
            {
                if (childrenCount == childReadySecondaryKey)
                {
                    Debug.Log("<data><intelligences> - DONE SECUNDARY LANG");
                    doneSecondaryLang = true;

                    // After both passes, Login notifies the login screen; Synchronization goes to
                    // the houses menu in school mode and checks the subscription otherwise;
                    // AttemptPlayed ends here with nothing further.
                    if (childrenIntelligencesSelected.Equals(childrenIntelligencesFrom.Login))
                    {
                        ViewManager.instance.uILoginSignUp.lsuUserData.DownloadedAllIntelligencesReady();
                        return;
                    }
                    else if (childrenIntelligencesSelected.Equals(childrenIntelligencesFrom.Synchronization))
                    {
                        if (schoolMode)
                        {
                            ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
                            return;
                        }

                        ReviewStatusSubscription();
                        return;
                    }
                }
                else
                {
                    isocode = GetIsoCodeSecondaryLanguage();

                    if(schoolMode)
                    {
                        CallChildIntelligence(ChildrenManager.instance.linealStudentInSchool[childReadySecondaryKey].childId, isocode);
                    }
                    else
                    {
                        CallChildIntelligence(instance.openUser.parent.children[childReadySecondaryKey].childId, isocode);
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// Single-child variant for the current open child or student. Only AttemptPlayed responses are
    /// routed to ReviewChildIntelligences, which requests the secondary language after the primary.
    /// </summary>
    public void DownloadIntelligencesChild(childrenIntelligencesFrom from)
    {
        childrenIntelligencesSelected = from;
        childrenCount = 1;
        donePrimaryLang = false;
        doneSecondaryLang = false;
        DownloadIntelligencePrimaryLanguage();
    }

    public void DownloadIntelligencePrimaryLanguage()
    {
        isocode = GetIsoCodePrimaryLanguage();
        Debug.LogWarning("<data><intelligences> - DownloadIntelligencePrimaryLanguage() " + isocode);
                
        if(schoolMode)
        {
            CallChildIntelligence(ChildrenManager.instance.currentStudent.childId, isocode);
        }
        else
        {
            CallChildIntelligence(ChildrenManager.instance.currentOpenChild.childId, isocode);
        }        
    }

    public void DownloadIntelligenceSecundaryLanguage()
    {
        isocode = GetIsoCodeSecondaryLanguage();
        Debug.LogWarning("<data><intelligences> - DownloadIntelligenceSecundaryLanguage() " + isocode);

        if(schoolMode)
        {
            CallChildIntelligence(ChildrenManager.instance.currentStudent.childId, isocode);
        }
        else
        {
            CallChildIntelligence(ChildrenManager.instance.currentOpenChild.childId, isocode);
        }        
    }

    /// <summary>
    /// The first response marks the primary done and requests the secondary; the second marks the
    /// secondary done and, for AttemptPlayed, tells ActivityManager.
    /// </summary>
    public void ReviewChildIntelligences()
    {
        Debug.Log("<data><intelligences> = ReviewChildIntelligences()");

        if (!donePrimaryLang)
        {
            Debug.Log("<data><intelligences> - DONE primary language");
            donePrimaryLang = true;
            DownloadIntelligenceSecundaryLanguage();
        }
        else
        {           
            if (!doneSecondaryLang)
            {
                Debug.Log("<data><intelligences> - DONE secundary language");
                doneSecondaryLang = true;
                
                if (childrenIntelligencesSelected == childrenIntelligencesFrom.AttemptPlayed)
                {
                    ActivityManager.instance.DoneGetIntelligenceChild();
                }                
            }
        }
    }

    /// <summary>
    /// Active subscriptions go to the houses menu; any other state shows the buy-subscription
    /// window.
    /// </summary>
    public void ReviewStatusSubscription()
    {
        Debug.Log("<subscription> - ReviewStatusSubscription()");
        if (HaveSubscriptionActived())
        {
            Debug.Log("<subscription> - ReviewStatusSubscription() - Subscription Actived");

            ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        }
        else
        {
            Debug.Log("<subscription> - ReviewStatusSubscription() - Subscription NOT Actived");
            ViewManager.instance.ShowWindowsAdviceBuySubscription(true);
        }
    }

    /// <summary>
    /// The isocode parameter hides the field and is captured by the callback, so each save uses the
    /// language of its own request. With no network or API.disconnect true nothing is sent and the
    /// chain stops. Code 0 skips that child but keeps the chain going; 503 shows maintenance and
    /// stops it.
    /// </summary>
    public void CallChildIntelligence(int id, string isocode)
    {
        Debug.Log("<data><intelligences> - CallChildIntelligence() " + id + " " + isocode);
        if (CheckInternetFast())
        {
            if (!API.disconnect)
            {
                UnityWebRequest www = instance.apiInte.GET_Child_All_Intelligences(id.ToString(), isocode);
                StartCoroutine(instance.apiInte.WFR_GET_Child_All_Intelligences(www, delegate (int code)
                {
                    switch (code)
                    {
                        case 1:
                            Debug.Log("<api><intelligences> - DONE get child intelligence " + isocode);
                            {
                                if (childrenIntelligencesSelected == childrenIntelligencesFrom.AttemptPlayed)
                                {
                                    instance.SaveIntelligenceChildData(instance.apiInte.intelligencesDataObtained, id.ToString(), isocode);
                                    instance.ReviewChildIntelligences();
                                }
                                else
                                {
                                    instance.SaveIntelligenceChildData(instance.apiInte.intelligencesDataObtained, id.ToString(), isocode);

                                    if (!donePrimaryLang)
                                    {
                                        childReadyPrimaryKey++;
                                    }
                                    else
                                    {
                                        if (!doneSecondaryLang)
                                        {
                                            childReadySecondaryKey++;
                                        }
                                    }

                                    instance.ReviewChildrenAllInteligences();
                                }
                                break;
                            }
                        case 503:
                            ViewManager.instance.ShowWindowMaintenance(true);
                            break;
                        case 0:
                            Debug.LogError("<api><intelligences> - ERROR - General");
                            {
                                if (childrenIntelligencesSelected == childrenIntelligencesFrom.AttemptPlayed)
                                {
                                    instance.ReviewChildIntelligences();
                                }
                                else
                                {
                                    if (!donePrimaryLang)
                                    {
                                        childReadyPrimaryKey++;
                                    }
                                    else
                                    {
                                        if (!doneSecondaryLang)
                                        {
                                            childReadySecondaryKey++;
                                        }
                                    }
                                    instance.ReviewChildrenAllInteligences();
                                }
                                break;
                            }
                    } 
                }));
            }
        }
        else
        {
            Debug.Log("<api><intelligences> - NOT ONLINE");
        }
    }

    // From model object (drawer)
    public bool HaveSubscriptionActived()
    {
        // Only "active" counts; any other type, a missing subscription or a missing parent gives
        // false.
        Debug.Log("<subscription> = HaveSubscriptionActived()");

        if (instance.openUser.parent != null)
        {
            if (instance.openUser.parent.subscription != null)
            {
                Debug.LogWarning("<subscription> = HaveSubscriptionActived() " + instance.openUser.parent.subscription.type);

                const string activedS = "active";
                const string expiredS = "expired";
                const string noneS = "none";

                switch (instance.openUser.parent.subscription.type)
                {
                    case activedS: return true;
                    case expiredS: return false;
                    case noneS: return false;
                }
            }
            else
            {
                Debug.Log("<subscription> - This parent not have susbcription");
            }
        }
        else
        {
            Debug.LogError("<subscription> - Parent user not assigned");
        }

        return false;
    }

    /// <summary>
    /// Same test as a code: active 100, expired 200, none 300, anything else or missing data 0.
    /// </summary>
    public int HaveSubscriptionActivedCodeNumber()
    {
        Debug.Log("<subscription> = HaveSubscriptionActivedCodeNumber()");

        if (instance.openUser.parent != null)
        {
            if (instance.openUser.parent.subscription != null)
            {
                Debug.LogWarning("<subscription> = HaveSubscriptionActivedCodeNumber() " + instance.openUser.parent.subscription.type);

                const string activedS = "active";
                const string expiredS = "expired";
                const string noneS = "none";

                switch (instance.openUser.parent.subscription.type)
                {
                    case activedS: return 100;
                    case expiredS: return 200;
                    case noneS: return 300;
                }
            }
            else
            {
                Debug.Log("<subscription> <code number> - This parent not have susbcription");
            }
        }
        else
        {
            Debug.LogError("<subscription> <code number> - Parent user not assigned");
        }

        return 0;
    }

    /// <summary>
    /// Sets the purchase-in-progress flag before starting, so a second tap is refused. The selected
    /// plan and the new-account discount promotion choose which of four purchases runs.
    /// </summary>
    public void BuySubscription()
    {
        if (!IAPManager.instance.m_PurchaseInProgress)
        {
            IAPManager.instance.m_PurchaseInProgress = true;
            if (UIButtonSubscriptionDH.planSelected.Equals(planMode.Monthly))
            {
                if (!HaveDiscountPromotionNewAccount())
                {
                    IAPManager.instance.BuySubscriptionMonthly();
                }
                else
                {
                    IAPManager.instance.BuySubscriptionMonthlyProDiscount();
                }
            }
            else if (UIButtonSubscriptionDH.planSelected.Equals(planMode.Annually))
            {
                if (!HaveDiscountPromotionNewAccount())
                {
                    IAPManager.instance.BuySubscriptionAnually();
                }
                else
                {
                    IAPManager.instance.BuySubscriptionAnuallyProDiscount();
                }
            }
        }
        else
        {
            Debug.LogWarning("<subscription> - Please wait, purchase in progress");
        }
    }

    public enum subscriptionFrom
    {
        SignUp,
        Windows
    };

    /// <summary>
    /// Chooses which screen receives purchase and code results; set by the buying screen before the
    /// purchase starts.
    /// </summary>
    public subscriptionFrom buyedFrom;
    public static bool selectMethodSubscription;
    /// <summary>
    /// When true, the server responses in CallSendInfoPurchase are treated as activation-code
    /// redemption: codes 10 and 11 show code errors, and success records ACTIVATION_CODE as the
    /// source.
    /// </summary>
    public static bool selectMethodCode;
    public const string ACTIVATION_CODE = "activation_code";

    /// <summary>
    /// Stores receipt, renewal type and product id in PlayerPrefs so
    /// SavePurchaseDataToWelvelorServer can read them later, logs analytics, then continues either
    /// in the buy window path or in the sign-up flow.
    /// </summary>
    public void PurchaseDone(ReceiptInfo receiptInfo, string renewalType, Product product)
    {
        Debug.LogWarning("<subscription> = PurchaseDone()");
        instance.DHEvent("dh_subscription_buyed");
        instance.DHEvent("dh_subscription_successful_android");

        if (receiptInfo != null)
        {
            Debug.LogWarning("<subscription> = PurchaseDone() - GO");

            PlayerPrefs.SetString(DataManager.SUBSCRIPTION_RECEIPT_DATA, receiptInfo.receiptData);
            PlayerPrefs.SetString(DataManager.SUBSCRIPTION_RENEWAL_TYPE, renewalType);
            if (MENA_MODE)
            {
                PlayerPrefs.SetString(DataManager.SUBSCRIPTION_PRODUCT_ID, "subscription_anually_1_renewable_abcworld");
            }
            else
            {
                PlayerPrefs.SetString(DataManager.SUBSCRIPTION_PRODUCT_ID, product.definition.id);
            }

            // The analytics label is the selected plan's name.
            instance.LogEvent("subscription", "subs_byed", UIButtonSubscriptionDH.planSelected.ToString(), 1);

            // DH by type plan     
            if (UIButtonSubscriptionDH.planSelected.Equals(planMode.Monthly))
            {
                instance.DHEvent("dh_subscription_type_monthly");                
            }
            else if (UIButtonSubscriptionDH.planSelected.Equals(planMode.Annually))
            {
                instance.DHEvent("dh_subscription_type_yearly");
            } 
        }
        else
        {
            Debug.LogError("<subscription> = PurchaseDone() - NULL receiptInfo");
        
            // Review sending info to server purchase and response with error purchase
            // Emulate all info of purchase from android
            PlayerPrefs.SetString(DataManager.SUBSCRIPTION_RECEIPT_DATA, "receiptInfo.receiptData");
            PlayerPrefs.SetString(DataManager.SUBSCRIPTION_RENEWAL_TYPE, renewalType);
            PlayerPrefs.SetString(DataManager.SUBSCRIPTION_PRODUCT_ID, product.definition.id);

            instance.LogEvent("subscription", "subs_byed", UIButtonSubscriptionDH.planSelected.ToString(), 1);
        }

        // A logged parent's purchase from the buy window continues in the window's path (CallSendInfoPurchase), else in LoginSignUpAccount.cs
        if (instance.buyedFrom.Equals(subscriptionFrom.Windows) && instance.UserLogged())
        {
            SavePurchaseDataToWelvelorServer();
        }
        else
        {
            LsuManager.instance.lsuSubscription.ContinueSignUpAfterPurchaseDH();
        }
    }

    /// <summary>
    /// A stored carrier billing token takes precedence over the store receipt. The subscription is
    /// marked active and saved locally before the server answers. A store product is looked up only
    /// without a token, so only store purchases get confirmed after the server accepts.
    /// </summary>
    public void SavePurchaseDataToWelvelorServer()
    {
        ParentSubscriptionDTO parentSubs = new ParentSubscriptionDTO();
        parentSubs.email = openUser.parent.email;

        if(ExistsCarrierBillingToken())
        {
            parentSubs.receiptData = GetCarrierBillingToken();
            parentSubs.source = "dh_carrier_billing";
            parentSubs.renewalType = "monthly";
        }
        else
        {
            parentSubs.receiptData = PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RECEIPT_DATA);
            parentSubs.source = "android";
            parentSubs.renewalType = PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RENEWAL_TYPE);
        }
        Debug.Log("<datamanager><receipt> " + parentSubs.source);

        openUser.parent.subscription = new Subscription();
        openUser.parent.subscription.type = "active";
        openUser.parent.subscription.source = parentSubs.source;
        Product product = null;

        if(!ExistsCarrierBillingToken())
        {
            product = IAPManager.m_StoreController.products.WithID(PlayerPrefs.GetString(DataManager.SUBSCRIPTION_PRODUCT_ID));
        }            

        SaveOpenUserData();

        LogEvent("subscription", "subs_sent_to_welvelor_server", product == null ? "carrier_billing" : product.definition.id, 1);

        CallSendInfoPurchase(parentSubs, product, true);
    }

    /// <summary>
    /// Sends the purchase error to the sign-up screen or to the companion banner, depending on
    /// where the purchase started.
    /// </summary>
    public void ShowProblemPurchase()
    {
        Debug.Log("<subscription><error> = ShowProblemPurchase() in " + instance.buyedFrom);
        if (instance.buyedFrom.Equals(subscriptionFrom.SignUp))
        {
            ViewManager.instance.uILoginSignUp.lsuSubscription.ShowProblemPurchaseInLogin();
        }
        else if (instance.buyedFrom.Equals(subscriptionFrom.Windows))
        {
            ViewManager.instance.bannerCompanion.ShowErrorMessage();
        }
    }

    /// <summary>
    /// Sends the subscription data. Code 1 confirms any store product and continues the flow; 10
    /// and 11 matter only for code redemption; 503 and 0 show retry or error messages. Offline
    /// shows a need-internet message; online with API.disconnect true nothing happens.
    /// </summary>
    public void CallSendInfoPurchase(ParentSubscriptionDTO subs, Product product = null, bool fromSavedData = false)
    {
        Debug.LogWarning("<subscription> = CallSendInfoPurchase()");

        if (CheckInternetFast())
        {
            if (!API.disconnect)
            {
                UnityWebRequest www = instance.apiParent.PUT_Parent_Signup_Subscription(subs);
                StartCoroutine(instance.apiParent.WFR_PUT_Parent_Signup_Subscription(www, delegate (int code)
                {
                    switch (code)
                    {
                        case 1:
                            // END PURCHASE SUBSCRIPTION
                            if(product != null)
                            {
                                IAPManager.instance.ConfirmSubscriptionPurchase(product);
                            }                            

                            // Continue with sign up or update user
                            Debug.Log("<subscription><code> - CONTINUE " + instance.buyedFrom);

                            if (selectMethodCode)
                            {
                                Debug.Log("<code> - OK");
                                LogEvent("subscription", "code_actived", "code", 1);
                                openUser.parent.subscription = new Subscription();
                                openUser.parent.subscription.type = "active";
                                openUser.parent.subscription.source = ACTIVATION_CODE;
                                SaveOpenUserData();
                            }
                            else
                            {
                                instance.LogEvent("pass_subscription_view", "user_pass_subscription_view", "", 1);
                            }

                            if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.SignUp))
                            {
                                // fromSavedData is true when coming from
                                // SavePurchaseDataToWelvelorServer, which picks the sign-up
                                // continuation that also registers the account.
                                if (fromSavedData)
                                {
                                    ViewManager.instance.uILoginSignUp.lsuSubscription.ContinueSignUpAfterPurchaseAndAccountRegistrationDH();
                                }
                                else
                                {
                                    ViewManager.instance.uILoginSignUp.lsuSubscription.ContinueSignUpAfterPurchaseDH();
                                }                                
                            }
                            else if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.Windows))
                            {
                                ViewManager.instance.ContinueWindowsAfterPurchase();
                            }
                            break;
                        case 10:
                            
                            if(selectMethodCode)
                            {
                                Debug.LogError("<subscription><code> - ERROR - Code used");
                                string msg = instance.GetTextUI("ui_code_ready_used");

                                if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.SignUp))
                                {                                    
                                    ViewManager.instance.uILoginSignUp.lsuSubscription.textAdviceCode.text = msg;
                                    ViewManager.instance.uILoginSignUp.lsuSubscription.inputSerial.transform.GetComponent<UIInputField>().SetWrongMode();
                                }
                                else if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.Windows))
                                {
                                    ViewManager.instance.uIWindowsBuySubscription.textAdviceCode.text = msg;
                                    ViewManager.instance.uIWindowsBuySubscription.inputSerial.transform.GetComponent<UIInputField>().SetWrongMode();
                                }

                                DisableButtonContinue();
                            }
                            break;
                        case 11:
                            
                            if(selectMethodCode)
                            {
                                Debug.LogError("<subscription><code> - ERROR - Code not exist");
                                string msg = instance.GetTextUI("ui_code_not_exist");

                                if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.SignUp))
                                {                                    
                                    ViewManager.instance.uILoginSignUp.lsuSubscription.textAdviceCode.text = msg;
                                    ViewManager.instance.uILoginSignUp.lsuSubscription.inputSerial.transform.GetComponent<UIInputField>().SetWrongMode(); 
                                }
                                else if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.Windows))
                                {
                                    ViewManager.instance.uIWindowsBuySubscription.textAdviceCode.text = msg;
                                    ViewManager.instance.uIWindowsBuySubscription.inputSerial.transform.GetComponent<UIInputField>().SetWrongMode();
                                }

                                DisableButtonContinue();
                            }
                            break;
                        case 503:
                            Debug.LogWarning("<subscription><code> - Timeout");
					
					        if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.SignUp))
                            {
                                ViewManager.instance.uILoginSignUp.lsuSubscription.HideLoaderButtonPurchaseInProgresss();
                                ViewManager.instance.uILoginSignUp.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_try_again);
                                ViewManager.instance.uILoginSignUp.lsuUiElements.DisableInteraction(false, null);
                            }
                            else if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.Windows))
                            {
                                ViewManager.instance.bannerCompanion.ShowTryAgain();
                            }                                
                            break;
                        case 0:
                            Debug.LogError("<subscription><code> - ERROR - General");
                            if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.SignUp))
                            {
                                if (selectMethodCode)
                                {
                                    DisableButtonContinue();
                                }
                                ViewManager.instance.uILoginSignUp.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                                ViewManager.instance.uILoginSignUp.lsuUiElements.DisableInteraction(false, null);
                            }
                            else if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.Windows))
                            {
                                ViewManager.instance.bannerCompanion.ShowErrorMessage();
                            }
                            break;
                    }
                }));
            }
        }
        else
        {
            if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.SignUp))
            {
                ViewManager.instance.uILoginSignUp.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
                ViewManager.instance.uILoginSignUp.lsuUiElements.DisableInteraction(false, null);
            }
            else if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.Windows))
            {
                ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            }
        }
    }

    /// <summary>
    /// Disables the continue button of whichever screen started the purchase.
    /// </summary>
    private void DisableButtonContinue()
    {
        if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.SignUp))
        {
            ViewManager.instance.uILoginSignUp.lsuUiElements.DisableInteraction(false, ViewManager.instance.uILoginSignUp.lsuView.buttonContinue);
        }
        else if (instance.buyedFrom.Equals(DataManager.subscriptionFrom.Windows))
        {
            ViewManager.instance.DisableInteraction(false, ViewManager.instance.uIWindowsBuySubscription.buttonContinue);
        }
    }

    /// <summary>
    /// Promotion slug that, when present on the parent, switches BuySubscription to the discounted
    /// products.
    /// </summary>
    public static string PRO_DISCOUNT = "pro_discount_initial_subscription";

    /// <summary>
    /// True when any of the parent's promotions has this slug; a null list gives false.
    /// </summary>
    public bool HaveDiscountPromotionNewAccount()
    {
        Debug.LogWarning("<promotion><subscription> = HaveDiscountPromotionNewAccount()");
        List<ParentPromotion> parentPromotions = openUser.parent.promotions;
        if (parentPromotions != null)
        {
            foreach (ParentPromotion promo in parentPromotions)
            {
                if (promo.promotion.slug == PRO_DISCOUNT)
                {
                    Debug.Log("<promotion><subscription> - Have " + PRO_DISCOUNT);

                    return true;
                }
            }
            Debug.Log("<promotion><subscription> - Not Have " + PRO_DISCOUNT);
            return false;
        }
        else
        {
            Debug.Log("<promotion><subscription> - Not have discount.");
            return false;
        }
    }

    //*************** ANALYTICS ***************

    public void DHEvent(string e)
    {
        // The three analytics methods forward to AWAnalytics, so it must be assigned.
        AWAnalytics.DHEvent(e);
    }

    public void LogEvent(string _category, string _event, string _label = "", int n = 1)
    {
        AWAnalytics.LogEvent(_category, _event, _label, 1);
    }

    public void LogScreen(string name)
    {
        AWAnalytics.LogScreen(name);
    }

    //*************** AR ***************

    void CheckARSupport()
    {
        // Reset to false first; a stored hardware flag of 1 skips the check, and only Android runs
        // the subsystem test.
        arIsSupported = false;

        if (PlayerPrefs.GetInt("ar_not_supported_by_hardware") == 1)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            arIsSupported = CheckSubSystem();     
        }
    }

    /// <summary>
    /// Holds the matching XR input subsystem once found; it is not cleared between checks.
    /// </summary>
    XRInputSubsystem m_InputSystem;

    /// <summary>
    /// Searches running XR input subsystems for one with a fixed descriptor id; AR counts as
    /// supported only when it is found and reports a known tracking origin mode.
    /// </summary>
    bool CheckSubSystem()
    {
        List<XRInputSubsystem> m_InputSubsystems = new List<XRInputSubsystem>();
        SubsystemManager.GetInstances(m_InputSubsystems);

        foreach (XRInputSubsystem subsystem in m_InputSubsystems)
        {
            if (subsystem.SubsystemDescriptor.id.Equals("WVR Input Provider"))
            {
                m_InputSystem = subsystem;
                break;
            }
        }

        if (m_InputSystem != null && m_InputSystem.GetTrackingOriginMode() != TrackingOriginModeFlags.Unknown)
        {
            return true;
        }

        return false;
    }

    public static bool OnboardingCompleted()
    {
        // ONBOARDING_COMPLETED_APP is only 0 or 1 after Awake.
        if(ONBOARDING_COMPLETED_APP == 1)
        {
            return true;
        }
        return false;
    }

    //*************** SCHOOL ***************

    public bool FromSchool()
    {
        // Also sets schoolMode as a side effect. The account is a school one when it has a school
        // and its access level is not the literal string "null".
        if (openUser.parent.school != null && openUser.parent.accessLevel != "null")
        {
            Debug.Log("<api> - FROM SCHOOL");
            schoolMode = true;
            return true;
        }
        else
        {
            Debug.Log("<api> - FROM NORMAL");
            schoolMode = false;
            return false;
        }
    }

    public void SaveSchoolData()
    {
        Debug.LogWarning("<school><data> = SaveSchoolData()");
        // A null school is logged and not written, so the previous file stays.
        if (school != null)
        {
            SaveEncrypted(Path.Combine(DIR_ROOT, NAME_SCHOOL_DATA),
                JsonUtility.ToJson(school, PRETTY_FORMAT_JSON));
        }
        else
        {
            Debug.LogError("<school><data> - School NULL");
        }
    }

    /// <summary>
    /// Also overwrites existUserData with whether the school file exists.
    /// </summary>
    public void LoadSchoolData()
    {
        Debug.LogWarning("<school><data> = LoadSchoolData()");
        string path = Path.Combine(DIR_ROOT, NAME_SCHOOL_DATA);

        if (File.Exists(path))
        {
            school = JsonUtility.FromJson<School>(LoadEncrypted(path));
            existUserData = true;
        }
        else
        {
            Debug.Log("<school><data> - NOT EXIST USER DATA");
            existUserData = false;
        }
    }

    /// <summary>
    /// Matches by comparing the level id's string form with id; null when the school, its levels or
    /// the match is missing.
    /// </summary>
    public Level GetLevelInSchool(string id)
    {
        Debug.Log("<school><level> = GetLevelInSchool "+id);
        if (school != null)
        {
            List<Level> lvls = school.levels;
            if (lvls != null)
            {
                if (lvls.Count > 0)
                {
                    foreach (Level lvl in lvls)
                    {
                        if (lvl.schoolLevelId.ToString() == id)
                        {
                            Debug.Log("- Founded: " + lvl.slug);
                            return lvl;
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("<school><data> - Levels in School are NULL");
            }
        }
        return null;
    }

    // in specified lvl or not (null)
    public Course GetCourseInSchool(string id, string levelId = "")
    {
        Debug.LogWarning("<school><course> = GetCourseInSchool() for cr: " + id + " in lv: " + levelId);
        List<Level> lvls = school.levels;
        if (!string.IsNullOrEmpty(levelId))
        {
            foreach (Level lvl in lvls)
            {
                if (lvl.schoolLevelId.ToString() == levelId)
                {
                    foreach (Course mc in lvl.courses)
                    {
                        if (mc.courseId == id)
                        {
                            Debug.Log("<school><course> - FOUND " + mc.slug);
                            return mc;
                        }
                    }
                    break;
                }
            }
        }
        else
        {
            foreach (Level lvl in lvls)
            {
                foreach (Course mc in lvl.courses)
                {
                    if (mc.courseId == id)
                    {
                        Debug.Log("<school><course> - FOUND " + mc.slug);
                        return mc;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Removes every course with the id, within one level or in all levels; walking backwards keeps
    /// RemoveAt from skipping entries.
    /// </summary>
    public void DeletedCourse(string id, string levelId = "")
    {
        List<Level> lvls = school.levels;
        if (!string.IsNullOrEmpty(levelId))
        {
            foreach (Level lvl in lvls)
            {
                if (lvl.schoolLevelId.ToString() == levelId)
                {
                    for (int i = lvl.courses.Count - 1; i >= 0; i--)
                    {
                        if (lvl.courses[i].courseId == id)
                        {
                            lvl.courses.RemoveAt(i);
                        }
                    }
                }
            }
        }
        else
        {
            foreach (Level lvl in lvls)
            {
                for (int i = lvl.courses.Count - 1; i >= 0; i--)
                {
                    if (lvl.courses[i].courseId == id)
                    {
                        lvl.courses.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every level whose id string equals id.
    /// </summary>
    public void DeletedLevel(string id)
    {
        List<Level> lvls = school.levels;
        for (int i = lvls.Count - 1; i >= 0; i--)
        {
            if (lvls[i].schoolLevelId.ToString() == id)
            {
                lvls.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Removes the first matching student only. When fromCourse is non-empty it only selects this
    /// branch: the course searched is UIHeaderCourse.courseToDelete, not fromCourse.
    /// </summary>
    public void DeleteStudent(string id, string fromCourse = "")
    {
        bool found = false;
        List<Level> lvls = school.levels;

        if (string.IsNullOrEmpty(fromCourse))
        {
            // ALL CASE
            foreach (Level lvl in lvls)
            {
                if (found) { break; } // level

                foreach (Course chs in lvl.courses)
                {
                    if (found) { break; } // curse
                    List<Student> children = chs.children;

                    for (int i = children.Count - 1; i >= 0; i--)
                    {
                        if (children[i].childId.ToString() == id)
                        {
                            Debug.Log("- Removed student");
                            children.RemoveAt(i);
                            found = true;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // ONLY IN CURRENT CASE
            foreach (Level lvl in lvls)
            {
                if (found) { break; }
                foreach (Course chs in lvl.courses)
                {
                    if (found) { break; }
                    if (chs.courseId == UIHeaderCourse.courseToDelete)
                    {
                        List<Student> children = chs.children;

                        for (int i = children.Count - 1; i >= 0; i--)
                        {
                            if (children[i].childId.ToString() == id)
                            {
                                Debug.Log("- Removed student");
                                children.RemoveAt(i);
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public enum CALLFROM
    {
        /// <summary>
        /// The only caller type, used by the sync chain to continue after fetching the school.
        /// </summary>
        FROM_SYNCRO
    }

    /// <summary>
    /// A sync call needs a Canvas with MainApp for the progress text. On success the school is
    /// saved and, for a sync, the intelligence download starts; any error logs the user out and
    /// returns to the login scene. Offline nothing happens.
    /// </summary>
    public void CallGetSchool(CALLFROM callFrom)
    {
        if(callFrom.Equals(CALLFROM.FROM_SYNCRO))
        {
            GameObject.Find("Canvas").GetComponent<MainApp>().textAdviceProcess.text = GetTextUI("ui_advice_synchornization_data");
        }

        if (CheckInternetFast())
        {
            instance.apiSchool.GET_School(delegate (School data)
            {
                Debug.Log("<api> - DONE GET SCHOOL");
                instance.school = data;
                instance.SaveSchoolData();
                if (callFrom.Equals(CALLFROM.FROM_SYNCRO))
                {
                    instance.DownloadAllIntelligences(childrenIntelligencesFrom.Synchronization);
                }
            }, delegate (long errorCode, string msg)
            {
                Debug.LogError("<api> - ERROR - General");
                SetUserLogged(false);
                ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
            });
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the children remain in tm for the rest of
    /// this frame.
    /// </summary>
    public void DestroyObjectsInside(Transform tm)
    {
        foreach (Transform child in tm)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Encrypts with the Cipher helper's default key and IV when encryption is on. Any exception is
    /// logged and swallowed, so callers are not told that a save failed.
    /// </summary>
    void SaveEncrypted(string path, string data)
    {
        try
        {
            if (ENCRYPT_JSON_DATA)
            {
                File.WriteAllText(path, Cipher.EncryptRJ128(Cipher.DEFAULT_NETWORKHASH, Cipher.DEFAULT_IV_128, data));
            }
            else
            {
                File.WriteAllText(path, data);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("HandleEncryptSaveData() " + e.Message);
        }
    }

    /// <summary>
    /// If decryption fails, for example on a file written while encryption was off, the raw file
    /// text is returned instead; null comes back only when the file is missing or unreadable.
    /// </summary>
    public string LoadEncrypted(string path)
    {
        // Try to get the data from file using AES if Data encryption is enabled, else use File.ReadAllText() to return the datastring.
        try
        {
            if (ENCRYPT_JSON_DATA)
            {
                return Cipher.DecryptRJ128(Cipher.DEFAULT_NETWORKHASH, Cipher.DEFAULT_IV_128, File.ReadAllText(path));
            }
            else
            {
                // Data not encrypted, read normally from postfix file
                return File.ReadAllText(path);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("HandleEncryptLoadData() " + e.Message);
            Debug.LogError("HandleEncryptLoadData() Trying to return raw data from file if any.");

            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }
        }

        // catch failed, return
        return null;
    }

    /// <summary>
    /// A call with only a path binds to the one-parameter overload above, so this one runs only
    /// when encrypted is passed explicitly; false reads plain text whatever ENCRYPT_JSON_DATA says.
    /// </summary>
    public string LoadEncrypted(string path, bool encrypted=true)
    {
        // Try to get the data from file using AES if Data encryption is enabled, else use File.ReadAllText() to return the datastring.
        try
        {
            if (ENCRYPT_JSON_DATA & encrypted)
            {
                return Cipher.DecryptRJ128(Cipher.DEFAULT_NETWORKHASH, Cipher.DEFAULT_IV_128, File.ReadAllText(path));
            }
            else
            {
                // Data not encrypted, read normally from postfix file
                return File.ReadAllText(path);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("HandleEncryptLoadData() " + e.Message);
            Debug.LogError("HandleEncryptLoadData() Trying to return raw data from file if any.");

            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }
        }

        // catch failed, return
        return null;
    }

    // FREE MODE
    public static string FREE_MODE_ACTIVED = "FREE_MODE_ACTIVED";
    public static string FIRST_FREE_MODE_ACTIVED = "FIRST_FREE_MODE_ACTIVED";

    /// <summary>
    /// A missing pref reads as 0, so free mode is off until SetFreeMode(true) stores 1.
    /// </summary>
    public bool InFreeMode()
    {
        if (PlayerPrefs.GetInt(DataManager.FREE_MODE_ACTIVED) == 1)
        {
            return true;
        }

        return false;
    }

    public void SetFreeMode(bool s)
    {
        if (s)
        {
            PlayerPrefs.SetInt(DataManager.FREE_MODE_ACTIVED, 1);
        }
        else
        {
            PlayerPrefs.SetInt(DataManager.FREE_MODE_ACTIVED, 0);
        }
    }

    public static string CHILD_SET = "CHILD_SET";    // Child set when user has more of 1 child        

    /// <summary>
    /// Written by PurchaseDone and read back by SavePurchaseDataToWelvelorServer.
    /// </summary>
    public static string SUBSCRIPTION_RECEIPT_DATA = "SUBSCRIPTION_RECEIPT_DATA";

    public static string SUBSCRIPTION_RENEWAL_TYPE = "SUBSCRIPTION_RENEWAL_TYPE"; // NOT USED NOW (PAYMENTS DH)

    public static string SUBSCRIPTION_PRODUCT_ID = "SUBSCRIPTION_PRODUCT_ID";

    public static string USER_TIME_LIMIT = "USER_TIME_LIMI";

    public static string URL_WEBSITE = "https://website.example/";
    public static string URL_TERMS_CONDITIONS_ES = "https://website.example/es/terms/";
    public static string URL_TERMS_CONDITIONS_EN = "https://website.example/en/terms/";
    public static string URL_TERMS_CONDITIONS_PT = "https://website.example/pt/terms/";
    public static string URL_TERMS_CONDITIONS_AR = "https://website.example/ar/terms/";

    /// <summary>
    /// Built once when the class is first used, from BundleConstants' base URL.
    /// </summary>
    public static string URL_PASSPORT_COVERS_STORIES = BundleConstants.GetAssetBundleURL() + "Resources/Passports+Covers/";

    /// <summary>
    /// Collects the characters before the first digit of the monthly price string: "US$4.99" gives
    /// "US$", while "4,99 €" gives "" because a digit comes first. With no digit the whole string
    /// is returned.
    /// </summary>
    public string CheckPrice()
    {
        string price = IAPManager.instance.GetStringMonthlyPrice();
        bool foundNumberPrice = false;

    
        string finalCodeCoin = "";

        Debug.Log("<price> CheckPrice() ["+price+"]");
        foreach (char c in price)
        {
            if (char.IsNumber(c))
            {
                foundNumberPrice = true;
            }
            else
            {
                finalCodeCoin += c.ToString();
            } 

            if(foundNumberPrice)
            {
                Debug.LogWarning("<price> finalCodeCoin: ["+finalCodeCoin+"]");
                break;
            }    
        } 
        
        return finalCodeCoin;
    }

    //*************** ANDROID DEVICE INFO ***************

    public static string API_DEVICE_INFO_SAVED = "API_DEVICE_INFO_SAVED";

    /// <summary>
    /// Sends device information once per install: the pref is set only after a successful response,
    /// so failures are retried on a later call. Nothing is sent while Firebase is not initialized.
    /// </summary>
    public void SaveDeviceInfo()
    {
        if(PlayerPrefs.GetInt(DataManager.API_DEVICE_INFO_SAVED) == 0)
        {
            if(CheckInternetFast() && !API.disconnect)
            {
                Debug.Log("<device_info> Internet and API ok, trying to save device info.");
                ParentDeviceInfo parentDeviceInfoDTO = new ParentDeviceInfo();
                parentDeviceInfoDTO.appVersion = Application.version;
                parentDeviceInfoDTO.deviceName = SystemInfo.deviceName;
                parentDeviceInfoDTO.deviceOsVersion = SystemInfo.operatingSystem;
                parentDeviceInfoDTO.devicePlatform = Application.platform.ToString();
                parentDeviceInfoDTO.deviceUid = SystemInfo.deviceUniqueIdentifier;

                if (ABCWorldAnalytics.firebaseInitialized)
                {
                    StartCoroutine(GetFCMTokenAsyncAndContinue(parentDeviceInfoDTO));
                }                               
            }
        }
        else
        {
            Debug.Log("<device_info> Device data already saved.");
        }
    }

    /// <summary>
    /// Polls the push token task once per frame. On failure no request is made and the pref stays
    /// unset.
    /// </summary>
    private IEnumerator GetFCMTokenAsyncAndContinue(ParentDeviceInfo device)
    {
        var task = FirebaseMessaging.GetTokenAsync();
        while (!task.IsCompleted)
        {
            yield return new WaitForEndOfFrame();
        }
        if (task.IsCompletedSuccessfully)
        {
            device.pushToken = task.Result;
            UnityWebRequest www = instance.apiParent.PUT_Parent_DeviceInfo(device);

            instance.StartCoroutine(instance.apiParent.WFR_PUT_Parent_DeviceInfo(www, delegate (int code)
            {
                switch (code)
                {
                    case 1:
                        PlayerPrefs.SetInt(DataManager.API_DEVICE_INFO_SAVED, 1);
                        Debug.Log("<device_info><api> - Success");
                        break;
                    default:
                        Debug.LogError("<device_info><api> - ERROR - General");
                        break;
                }
            }));
        }
    }

    //*************** DYNAMIC LINKS CAMPAIGN ***************

    public static string PREF_CAMP_MEDIUM = "PREF_CAMP_MEDIUM";

    public static string PREF_CAMP_NAME = "PREF_CAMP_NAME";

    public static string PREF_CAMP_SOURCE = "PREF_CAMP_SOURCE";

    /// <summary>
    /// Campaign fields are stored as three separate prefs.
    /// </summary>
    public void SaveCampaignData(UserAppInfo parentCampaignInfo)
    {
        PlayerPrefs.SetString(DataManager.PREF_CAMP_NAME, parentCampaignInfo.campaignName);
        PlayerPrefs.SetString(DataManager.PREF_CAMP_SOURCE, parentCampaignInfo.campaignSource);
        PlayerPrefs.SetString(DataManager.PREF_CAMP_MEDIUM, parentCampaignInfo.campaignMedium);
        Debug.Log("<dynamic_links> Save CampaignData");
    }

    /// <summary>
    /// Combines live device and app details with the stored campaign prefs; missing prefs come back
    /// as empty strings.
    /// </summary>
    public UserAppInfo GetCampaignData()
    {
        UserAppInfo userAppInfo = new UserAppInfo();
        userAppInfo.deviceUid = SystemInfo.deviceUniqueIdentifier;
        userAppInfo.devicePlatform = Application.platform.ToString();
        userAppInfo.deviceOsVersion = SystemInfo.operatingSystem;
        userAppInfo.appVersion = Application.version;
        userAppInfo.campaignName = PlayerPrefs.GetString(DataManager.PREF_CAMP_NAME);
        userAppInfo.campaignSource = PlayerPrefs.GetString(DataManager.PREF_CAMP_SOURCE);
        userAppInfo.campaignMedium = PlayerPrefs.GetString(DataManager.PREF_CAMP_MEDIUM);
        Debug.Log("<dynamic_links> Get CampaignData");
        return userAppInfo;
    }

    public void DeleteCampaignData()
    {
        PlayerPrefs.DeleteKey(DataManager.PREF_CAMP_NAME);
        PlayerPrefs.DeleteKey(DataManager.PREF_CAMP_SOURCE);
        PlayerPrefs.DeleteKey(DataManager.PREF_CAMP_MEDIUM);
        Debug.Log("<dynamic_links> Delete CampaignData");
    }

    /// <summary>
    /// Only the campaign name decides whether campaign data exists.
    /// </summary>
    public bool ExistsCampaignData()
    {
        Debug.Log("<dynamic_links> Exists CampaignData");
        if(!string.IsNullOrEmpty(PlayerPrefs.GetString(DataManager.PREF_CAMP_NAME)))
        {
            return true;
        }
        return false;
    }

    //*************** DYNAMIC LINKS PHONE CARRIER BILLING TOKEN ***************

    public static string PREF_PHONE_CARRIER_BILLING_TOKEN = "PREF_PHONE_CARRIER_BILLING_TOKEN";

    /// <summary>
    /// A stored token makes SavePurchaseDataToWelvelorServer report a carrier-billing subscription
    /// instead of a store one.
    /// </summary>
    public void SaveCarrierBillingToken(string token)
    {
        PlayerPrefs.SetString(DataManager.PREF_PHONE_CARRIER_BILLING_TOKEN, token);
        Debug.Log("<dynamic_links> Save CarrierBillingToken");
    } 

    public string GetCarrierBillingToken()
    {
        string carrierBilingToken = PlayerPrefs.GetString(DataManager.PREF_PHONE_CARRIER_BILLING_TOKEN);
        Debug.Log("<dynamic_links> Get CarrierBillingToken");
        return carrierBilingToken;
    }

    public void DeleteCarrierBillingToken()
    {
        PlayerPrefs.DeleteKey(DataManager.PREF_PHONE_CARRIER_BILLING_TOKEN);
        Debug.Log("<dynamic_links> Delete CarrierBillingToken");
    }    

    /// <summary>
    /// Empty and missing tokens both count as absent.
    /// </summary>
    public bool ExistsCarrierBillingToken()
    {
        Debug.Log("<dynamic_links> Exists CarrierBillingToken");
        if(!string.IsNullOrEmpty(PlayerPrefs.GetString(DataManager.PREF_PHONE_CARRIER_BILLING_TOKEN)))
        {
            return true;
        }
        return false;
    }
}
