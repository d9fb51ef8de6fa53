/*
 * Serves as the hub of the login/sign-up screen: Awake sets a static instance and caches sibling
 * components on the same GameObject and API components on its first child, which the Lsu
 * components reach through LsuManager.instance. Start plays the intro sound if needed, copies
 * screen size from DataManager, waits one second, registers with ViewManager, initializes the
 * components in a fixed order, calls the campaign when data exists, and starts the flow. Update
 * then polls pending deep-link and password flags every frame, handling at most one per frame in
 * priority order.
 */
using UnityEngine;
using System.Collections;

public class LsuManager : MonoBehaviour
{
    public enum GO_LS_FROM
    {
        Normal,
        WindowsInfoActivation
    }

    /// <summary>
    /// Assigned in Awake and overwritten by any later Awake, so the most recent manager is the one
    /// components read.
    /// </summary>
    public static LsuManager instance;

    [System.NonSerialized]
    public LsuBar lsuBar;
    [System.NonSerialized]
    public LsuCloud lsuCloud;
    [System.NonSerialized]
    public LsuCompanion lsuCompanion;
    [System.NonSerialized]
    public LsuCountry lsuCountry;
    [System.NonSerialized]
    public LsuFreeMode lsuFreeMode;
    [System.NonSerialized]
    public LsuInputs lsuInputs;
    [System.NonSerialized]
    public LsuKeyboard lsuKeyboard;
    [System.NonSerialized]
    public LsuLanguage lsuLanguage;
    [System.NonSerialized]
    public LsuLogin lsuLogin;
    [System.NonSerialized]
    public LsuRegister lsuRegister;
    [System.NonSerialized]
    public LsuSubscription lsuSubscription;
    [System.NonSerialized]
    public LsuUiElements lsuUiElements;
    [System.NonSerialized]
    public LsuUserData lsuUserData;
    [System.NonSerialized]
    public LsuView lsuView;
    [System.NonSerialized]
    public LsuStart lsuStart;    
    [System.NonSerialized]
    public LsuCampaign lsuCampaign;

    [System.NonSerialized]
    public LsuApiBaseItems lsuApiBaseItems;
    [System.NonSerialized]
    public LsuApiIntelligences lsuApiIntelligences;
    [System.NonSerialized]
    public LsuApiLanguage lsuApiLanguage;
    [System.NonSerialized]
    public LsuApiLogin lsuApiLogin;
    [System.NonSerialized]
    public LsuApiPassword lsuApiPassword;
    [System.NonSerialized]
    public LsuApiSchool lsuApiSchool;
    [System.NonSerialized]
    public LsuApiUser lsuApiUser;

    [System.NonSerialized]
    public Parent parent;
    [System.NonSerialized]
    public static GO_LS_FROM currentFrom;

    /// <summary>
    /// Inspector-set sizes; LsuLogin builds its button sizes and gaps from wButtonNormal and
    /// hButtonNormal.
    /// </summary>
    public float wButtonNormal;
    public float hButtonNormal;
    public float wInputField;
    public float hInputField;
    public float sColorOption;
    public float wButtonPlanMode;
    public float hButtonPlanMode;
    public float hAdvice;

    /// <summary>
    /// Replaced in Start with DataManager's screen size.
    /// </summary>
    public float width;
    public float height;
    public bool isTablet;

    /// <summary>
    /// Set only at the end of Start; Update holds back the recovery deep link until then.
    /// </summary>
    private bool initDone;

    #region Generic
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        instance = this;

        // GetComponent gives null for any component missing from this GameObject, and later calls
        // on it would then fail.
        lsuBar = GetComponent<LsuBar>();
        lsuCloud = GetComponent<LsuCloud>();
        lsuCompanion = GetComponent<LsuCompanion>();
        lsuCountry = GetComponent<LsuCountry>();
        lsuFreeMode = GetComponent<LsuFreeMode>();
        lsuInputs = GetComponent<LsuInputs>();
        lsuKeyboard = GetComponent<LsuKeyboard>();
        lsuLanguage = GetComponent<LsuLanguage>();
        lsuLogin = GetComponent<LsuLogin>();
        lsuRegister = GetComponent<LsuRegister>();
        lsuSubscription = GetComponent<LsuSubscription>();
        lsuUiElements = GetComponent<LsuUiElements>();
        lsuUserData = GetComponent<LsuUserData>();
        lsuView = GetComponent<LsuView>();
        lsuStart = GetComponent<LsuStart>();
        lsuCampaign = GetComponent<LsuCampaign>();

        // All API components must sit on the first child, index 0.
        lsuApiBaseItems = transform.GetChild(0).GetComponent<LsuApiBaseItems>();
        lsuApiIntelligences = transform.GetChild(0).GetComponent<LsuApiIntelligences>();
        lsuApiLanguage = transform.GetChild(0).GetComponent<LsuApiLanguage>();
        lsuApiLogin = transform.GetChild(0).GetComponent<LsuApiLogin>();
        lsuApiPassword = transform.GetChild(0).GetComponent<LsuApiPassword>();
        lsuApiSchool = transform.GetChild(0).GetComponent<LsuApiSchool>();
        lsuApiUser = transform.GetChild(0).GetComponent<LsuApiUser>();
    }
    #endregion
    #region Init
    /// <summary>
    /// Start is called just before any of the
    /// Update methods is called the first time.
    /// </summary>
    IEnumerator Start()
    {
        if (!ViewManager.instance.soundIntro.isPlaying)
        {
            ViewManager.instance.soundIntro.Play();
        }

        // Device size is reviewed before width, height and the tablet flag are read.
        ViewManager.instance.ReviewSizeDevice();
        
        width = DataManager.instance.width;
        height = DataManager.instance.height;

        if (ViewManager.instance.IsTablet())
        {
            isTablet = true;
        }
        else
        {
            isTablet = false;
        }

        // The one-second wait lets the other components' Start methods run first, for example
        // LsuLogin caching this instance, before their Init calls below.
        yield return new WaitForSeconds(1);

        ViewManager.instance.uILoginSignUp = this;

        lsuUiElements.Init();
        lsuBar.Init();
        lsuCloud.Init();
        lsuCompanion.Init();
        lsuFreeMode.Init();
        lsuInputs.Init();
        lsuLogin.Init();        
        lsuRegister.Init();        
        lsuView.Init();        
        lsuSubscription.Init();

        // The campaign call runs only when campaign data exists.
        if(DataManager.instance.ExistsCampaignData())
        lsuCampaign.Call();

        DataManager.instance.LogScreen("menu_initial_view");
        lsuStart.StartLoginSignUpProcess();
        // Marks init as done only after the flow has started.
        initDone = true;
    }
    #endregion
    #region Update
    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        // Checked in priority order: recovery deep link, then login-view deep link, then password
        // update; each flag is cleared before its action so it runs once.
        if (DeepLinkHandler.needReview)
        {
            // Waits for the delayed Start to finish; until then no lower-priority action runs.
            if (!initDone)
                return;

            Debug.Log("<deeplink> - Need Review from login sign up");
            DeepLinkHandler.needReview = false;

            // Stops the manager's own coroutines, once the delayed Start has finished, before the
            // token check takes over the screen.
            StopAllCoroutines();
            lsuLogin.ContinueRecoverProcess();
        }
        else if (DeepLinkHandler.needViewLogin)
        {
            Debug.Log("<deeplink> - Need set login view");
            DeepLinkHandler.needViewLogin = false;            
            lsuView.SetViewLoginUser();
        }
        else if (lsuLogin.needUpdatePassword)
        {
            lsuLogin.needUpdatePassword = false;
            lsuLogin.SetViewForgetPassword();
        }
    }
    #endregion
}
