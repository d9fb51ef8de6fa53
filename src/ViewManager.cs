/*
 * Keeps one persistent MonoBehaviour that the rest of the app reaches through the static instance,
 * and gathers scene switching, modal window display, color and material lookups, layout sizing and
 * subscription text formatting in it. Scene changes always go through the Loader scene: the target
 * name is stored in newScene and the current name in lastScene before the switch. Windows are
 * shown and hidden by setting a CanvasGroup's alpha, blocksRaycasts and interactable together, and
 * several of them silence NPC voices while open in the world scene. Sizes come from the canvas
 * size that ReviewSizeDevice caches in DataManager.instance, with separate phone and tablet rules,
 * and the advice and passport windows are sized only the first time they are shown. The color
 * tables for intelligences, avatars and number cards are filled lazily by their Set methods and
 * read by the matching Get methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;

public class ViewManager : MonoBehaviour
{
    // singleton
    public static   ViewManager instance;
    /// <summary>
    /// Used here to start and stop the background sound and to hide the skip-tutorial button.
    /// </summary>
    public UIMain uIMain;
    [HideInInspector]public LsuManager uILoginSignUp;

    /// <summary>
    /// HideUIMain hides and disables this group at once, while ShowUIMain fades it back in.
    /// </summary>
    public  CanvasGroup canvasGroupUIMain;

    [Header("CANVAS")]
    public GameObject canvasGeneralElementsApp;

    /// <summary>
    /// Shared by PlayCorrectSound and PlayWrongSound, so starting one effect cuts off the other.
    /// </summary>
    public AudioSource audioSource;
    [Tooltip("Clips of open and close a button")]
    public AudioClip[] buttonSounds;

    [Header("COLORS")]
    public Color greenTurquoisePastel;
    public Color greenPastel;
    public Color redPastel;
    public Color blueLightBright;
    public Color yellow;
    public Color pinkLight;
    public Color violetLight;

    [Header("STRONG COLORS")]
    public Color greenTurquoiseStrong;
    public Color greenStrong;
    public Color redStrong;
    public Color blueStrong;
    public Color yellowStrong;
    public Color pinkStrong;
    public Color violetStrong;
    /// <summary>
    /// One cursor for GetColor's sequential mode, shared by the soft and the strong list, which
    /// both hold seven entries.
    /// </summary>
    int strongColorIndex;

    [Header("TRANSPARENT COLOR")]
    public Color blueTransparent;

    static Dictionary<char, Color> color_letter_D = new Dictionary<char, Color>();
    /// <summary>
    /// Maps a card number to one of the three entries of colors. It is filled by
    /// SetColorsNumbersCards and read by GetColorNumber.
    /// </summary>
    static Dictionary<int, Color> color_number_D = new Dictionary<int, Color>();

    /// <summary>
    /// Order matters: GetColorNumber returns the index of the matching entry, so reordering this
    /// array changes the numbers it returns.
    /// </summary>
    static Color[] colors = new Color[] { new Color(22f / 255f, 204f / 255f, 144f / 255f, 255f / 255f),
        new Color(241f / 255f, 195f / 255f, 0f / 255f, 255f / 255f),
        new Color(247f / 255f, 69f / 255f, 44f / 255f, 255f / 255f)};

    [Header("MATERIALS INTELLIGENCES")]
    public Material linguistic;
    public Material logical;
    public Material kinesthetic;
    public Material musical;
    public Material visual;
    public Material naturalistic;
    public Material interpersonal;
    public Material intrapersonal;

    [Header("UI WINDOWS COUNTRY")]
    public UIWindowsCountrySelector uIWindowsCountrySelector;

    [Header("WINDOWS BUY SUBS")]
    public UIWindowsBuySubscription uIWindowsBuySubscription;

    [Header("CARDS 2D")]
    public List<Texture> textureColorsCards;

    [Header("BANNER MSG COMPANION")]
    public UICompanionMessage bannerCompanion;
    public UINPCMessage bannerNPC;

    [Header("SOUND")]
    public AudioSource soundIntro;
    public AudioSource soundWorld;
    public AudioSource soundUIButton;

    [Header(" - Clips World")]
    public AudioClip clipWorld1;
	public AudioClip clipWorld2;

    [Header("UI PARTICLES")]
    public GameObject focusEffectPassport;
    public GameObject focusEffectCoins;

    /// <summary>
    /// Chooses which world scene GetWorldScene returns, and through it which scene
    /// EnableNPCsInWorld and GoToLogin treat as the world.
    /// </summary>
    [Header("AR WORLD")]
    public bool arWorldActive = false;

    [Header("ACCESS MATRIX")]
    public UIParentsAccess uIParentsAccess;
    public UIWindowsTimeLimitAdvice uIWindowsTimeLimitAdvice;

    [Header("BUG")]
    public Text tl1;
    public Text tl2;
    public InputField inputFieldSM;

    int ui= 0;
    int q = 0;
    /// <summary>
    /// Counts calls to TouchSM1 until the hidden input field is revealed.
    /// </summary>
    int debugTapCount = 0;
    [HideInInspector]
    public string receiptInfo;
    /// <summary>
    /// Shown in inputFieldSM once TouchSM1 reaches its tap threshold.
    /// </summary>
    [HideInInspector]
    public string dataSentInCall;
    public void SM1(string s)
    {
    }
    public void SM2(string s)
    {
    }
    /// <summary>
    /// Each call adds one tap. The 31st call (count above 30) activates inputFieldSM, copies
    /// dataSentInCall into it and starts the count again from zero.
    /// </summary>
    public void TouchSM1()
    {
        debugTapCount++;
        if (debugTapCount > 30)
        {
            inputFieldSM.gameObject.SetActive(true);
            inputFieldSM.text = dataSentInCall;
            debugTapCount = 0;
        }
    }
    #region CORE UNITY
    /// <summary>
    /// The first ViewManager to wake becomes the shared instance and survives scene loads. Any copy
    /// that wakes later, for example when a scene that also contains one is reloaded, removes
    /// itself.
    /// </summary>
    void Awake() //called in the start of the game, also it isnt affected by the enabling/disabling of the script
    {
        // Initialize singleton
        if (instance == null)
        {
            // Without this the instance would be destroyed on the next SceneManager.LoadScene, and
            // instance would then refer to a destroyed object.
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            // Destroys the whole GameObject and not just this component, so any other component
            // placed on a duplicate goes away with it.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Checks the Escape key every frame, because Input.GetKey has no callback.
    /// </summary>
    void Update() //called every frame, its important to add a restriction for what is updated   
	{
        // Listen for Esc Key
        // You can only triger the close app window when you are playing on the Desktop. Escape Key function isn't want on Mobile
        if (Input.GetKey(KeyCode.Escape) && IsDesktop())
        {
            // IsDesktop is false in the editor and on mobile, so holding Escape only quits a
            // standalone desktop build.
            Application.Quit();
        }
	}
    #endregion
    #region TO MOVE IN OTHER SCRIPTS OR DELETE
    /// <summary>
    /// Sets alpha to zero and also stops raycasts and interaction, so the hidden main UI can't
    /// catch taps meant for what lies beneath it.
    /// </summary>
    public void HideUIMain()
    {
        canvasGroupUIMain.alpha = 0f;
        canvasGroupUIMain.blocksRaycasts = false;
        canvasGroupUIMain.interactable = false;
    }

    /// <summary>
    /// Starts the background sound on every call, but only starts a fade when the group is fully
    /// hidden. A second call during or after a fade therefore doesn't restart it.
    /// </summary>
    public void ShowUIMain()
    {
        ui++;
        

        uIMain.PlaySoundBackground();
        if (canvasGroupUIMain.alpha <= 0f)
        {
            StartCoroutine(FadeInCanvasGroup(canvasGroupUIMain, 0.5f));
            // Input is turned back on at once, before the 0.5 s fade has finished, so the UI can
            // be tapped while it is still fading in.
            canvasGroupUIMain.blocksRaycasts = true;
            canvasGroupUIMain.interactable = true;
        }
    }
    /// <summary>
    /// Each member's ToString() is passed to SceneManager as a scene name, so member names must
    /// match the scene names in the build exactly.
    /// </summary>
    public enum SCENE { LoginSignUpAccount, MainApp, MenuHouses, Tutorial, World, Loader, Synchronization, NewActivityCompleted, PetView, PetView_BAK, PetViewArCore, PetViewArFallback, PetViewArKit, PetViewVR, WorldAR };
    /// <summary>
    /// newScene holds the scene to open after the Loader scene, lastScene holds the scene that was
    /// active before the switch, and needSynch is set by CallLoaderActivity and cleared by
    /// ReturnToWorld.
    /// </summary>
    [Header("SCENE STATUS")]
    public string newScene;
    public string lastScene;
    public bool needSynch = false;

    /// <summary>
    /// Doesn't load the requested scene directly. It records the request and the current scene,
    /// then loads the Loader scene in single mode.
    /// </summary>
    public void LoadScene(SCENE scene)
    {
        // Banners are closed first so that a companion or NPC message isn't still showing after
        // the switch.
        HideBanners();
        newScene = scene.ToString();
        lastScene = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene( SCENE.Loader.ToString() );
    }

    /// <summary>
    /// Same flow as the enum overload, for names such as those returned by GetWorldScene.
    /// </summary>
    public void LoadScene(string nameScene)
    {
        HideBanners();
        newScene = nameScene;
        lastScene = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(SCENE.Loader.ToString());
    }

    /// <summary>
    /// Clears the current session before synchronising: it removes the ABManager object, hides
    /// banners and the main UI, stops the background sound, closes the passport and then goes
    /// through the Loader with Synchronization as the target.
    /// </summary>
    public void CallLoaderActivity()
    {
        Debug.LogWarning("<manager> = CallLoaderActivity()");
        // ABManager.GetInstance() is tested first because destroying through a missing instance
        // would throw.
        if(ABManager.GetInstance())
        {
            Destroy(ABManager.GetInstance().gameObject);
        }
        HideBanners();
        HideUIMain();
        uIMain.StopSoundBackground();
        // Marks that a synchronisation is pending. ReturnToWorld sets this back to false.
        needSynch = true;
        newScene = SCENE.Synchronization.ToString();
        lastScene = SceneManager.GetActiveScene ().name;
        ShowWindowsPassport(false);
        Permissions.RequestWakeLook();
        // Keeps the screen awake during synchronisation. Nothing in this class resets the timeout
        // afterwards.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SceneManager.LoadScene(SCENE.Loader.ToString().Trim());
    }

    #endregion

    public static Color linguisticColor;
    public static Color logicColor;
    public static Color naturalisticColor;
    public static Color visualColor;
    public static Color musicalColor;
    public static Color kinestheticColor;
    public static Color intrapersonalColor;
    public static Color interpersonalColor;

    // 6 color avatars
    public static WelveLorColor yellowa, green, orange, red, blue, purple, pink, grey, dark_grey, green_light, red_light;
    public static List<WelveLorColor> colorListAvatars;


    /// <summary>
    /// Builds a new seven-entry list from the inspector pastel colors on every call, in a fixed
    /// order that GetColor and GetNextBackgroundColor index into.
    /// </summary>
    public List<Color> GetBackgroundColors()
    {
        return new List<Color>
        {
            new Color(greenTurquoisePastel.r, greenTurquoisePastel.g, greenTurquoisePastel.b, greenTurquoisePastel.a),
            new Color(greenPastel.r, greenPastel.g, greenPastel.b, greenPastel.a),
            new Color(redPastel.r, redPastel.g, redPastel.b, redPastel.a),
            new Color(blueLightBright.r, blueLightBright.g, blueLightBright.b, blueLightBright.a),
            new Color(yellow.r, yellow.g, yellow.b, yellow.a),
            new Color(pinkLight.r, pinkLight.g, pinkLight.b, pinkLight.a),
            new Color(violetLight.r, violetLight.g, violetLight.b, violetLight.a)
        };
    }
    /// <summary>
    /// Same order and count as GetBackgroundColors, which allows GetColor to use one index for both
    /// lists.
    /// </summary>
    public List<Color> GetStrongColors()
    {
        return new List<Color>
        {
            new Color(greenTurquoiseStrong.r, greenTurquoiseStrong.g, greenTurquoiseStrong.b, greenTurquoiseStrong.a),
            new Color(greenStrong.r, greenStrong.g, greenStrong.b, greenStrong.a),
            new Color(redStrong.r, redStrong.g, redStrong.b, redStrong.a),
            new Color(blueStrong.r, blueStrong.g, blueStrong.b, blueStrong.a),
            new Color(yellowStrong.r, yellowStrong.g, yellowStrong.b, yellowStrong.a),
            new Color(pinkStrong.r, pinkStrong.g, pinkStrong.b, pinkStrong.a),
            new Color(violetStrong.r, violetStrong.g, violetStrong.b, violetStrong.a)
        };
    }

    /// <summary>
    /// Starts at -1 so that the first GetNextBackgroundColor call advances to index 0.
    /// </summary>
    int nextBGColorIndex = -1;
    /* RANDOM = TRUE for random color. FALSE for next color */
    public Color GetColor(bool rand=false, bool softColors=false)
    {
        // Picks the pastel list when softColors is true and the strong list otherwise. With rand
        // true it returns a random entry; otherwise it returns the entry at strongColorIndex and
        // advances that index.
        List<Color> colorArray = new List<Color>();

        if (softColors)
        {
            colorArray = GetBackgroundColors();
        }
        else
        {
            colorArray = GetStrongColors();
        }

        if (rand)
        {
            // The integer Random.Range excludes its upper bound, so the result is an index from 0
            // to Count - 1 (0..6 here).
            return colorArray[UnityEngine.Random.Range(0, colorArray.Count)];
        }
        else
        {
            // Sequential mode: with the index at 6, the seventh color is returned and the index
            // wraps to 0, so the next call starts the list again.
            Color result = colorArray[strongColorIndex];
            if (strongColorIndex < colorArray.Count - 1)
            {
                strongColorIndex++;
                return result;
            }
            else
            {
                strongColorIndex = 0;
                return result;
            }
        }
    }

    /// <summary>
    /// Unlike GetColor, this keeps its own cursor, so stepping through backgrounds doesn't disturb
    /// GetColor's sequence.
    /// </summary>
    public Color GetNextBackgroundColor()
    {
        Color[] colors = GetBackgroundColors().ToArray();

        // Advances before reading: -1 → 0 on the first call, then 1, 2 and so on, until reaching 7
        // wraps it back to 0.
        nextBGColorIndex++;
        if (nextBGColorIndex >= colors.Length)
        {
            nextBGColorIndex = 0;
        }

        return colors[nextBGColorIndex];
    }

    /// <summary>
    /// Maps an intelligence key to its inspector material. "MAT" selects the logical material.
    /// </summary>
    public Material GetMaterialIntelligence(string key)   {
        switch (key) {
            case "LIN":
                return this.linguistic;
            case "MUS":
                return this.musical;
            case "KIN":
                return this.kinesthetic;
            case "NAT":
                return this.naturalistic;
            case "VIS":
                return this.visual;
            case "INTER":
                return this.interpersonal;
            case "INTRA":
                return this.intrapersonal;
            case "MAT":
                return this.logical;
            // Any unknown key, null included, falls back to the linguistic material, so callers
            // never get null from this method.
            default:
                return this.linguistic;
        }
    }

    /// <summary>
    /// The slug is appended to a fixed path under Resources. If no sprite has that name,
    /// Resources.Load returns null.
    /// </summary>
    public Sprite GetIconIntelligencesBySlug(string slug)
    {
        return Resources.Load<Sprite>("UI/Intelligences Icons/ui_icon_intelligence_" + slug);
    }

    /// <summary>
    /// Returns the localized name for a key, using the same key set as GetMaterialIntelligence.
    /// </summary>
    public string GetNameIntelligence(string key)   {
        switch (key) {
            case "LIN":
                return DataManager.instance.GetTextUI("ui_linguistic");
            case "MAT":
                return DataManager.instance.GetTextUI("ui_logical");
            case "KIN":
                return DataManager.instance.GetTextUI("ui_kinesthetic");
            case "MUS":
                return DataManager.instance.GetTextUI("ui_musical");
            case "NAT":
                return DataManager.instance.GetTextUI("ui_naturalist");
            case "VIS":
                return DataManager.instance.GetTextUI("ui_visual");
            case "INTER":
                return DataManager.instance.GetTextUI("ui_interpersonal");
            case "INTRA":
                return DataManager.instance.GetTextUI("ui_intrapersonal");
            // Unlike the material and color lookups, an unknown key gives null here, so callers
            // must handle that case.
            default:
                return null;
        }

    }
    /// <summary>
    /// Fills the eight static intelligence colors once. The statics persist across instances and
    /// scenes.
    /// </summary>
    public void SetColorsIntelligences()
    {
        // A static Color starts as (0,0,0,0), which equals Color.clear, so this is true only until
        // the first call has parsed the strings.
        if (linguisticColor.Equals(Color.clear)) {
            linguisticColor = new Color();
            logicColor = new Color();
            naturalisticColor = new Color();
            visualColor = new Color();
            musicalColor = new Color();
            kinestheticColor = new Color();
            intrapersonalColor = new Color();
            interpersonalColor = new Color();

            // The strings use #RRGGBBAA form. The out parameter overwrites the new Color() set
            // just above.
            ColorUtility.TryParseHtmlString("#FF4953FF", out linguisticColor);
            ColorUtility.TryParseHtmlString("#F6C600FF", out logicColor);
            ColorUtility.TryParseHtmlString("#00D593FF", out naturalisticColor);
            ColorUtility.TryParseHtmlString("#FF4B00FF", out visualColor);
            ColorUtility.TryParseHtmlString("#E83EFDFF", out musicalColor);
            ColorUtility.TryParseHtmlString("#6C7EFFFF", out kinestheticColor);
            ColorUtility.TryParseHtmlString("#FF64C2FF", out intrapersonalColor);
            ColorUtility.TryParseHtmlString("#32CBF4FF", out interpersonalColor);
        }
    }
    /// <summary>
    /// Makes sure the colors exist before switching on the key, so callers don't have to call
    /// SetColorsIntelligences first.
    /// </summary>
    public Color GetColorIntelligences(string key) {
        Debug.Log("<activitymanager> = GetColorIntelligences() " + key );
        SetColorsIntelligences();
        switch (key) {
            case "LIN":
                return linguisticColor;
            case "MUS":
                return musicalColor;
            case "KIN":
                return kinestheticColor;
            case "NAT":
                return naturalisticColor;
            case "VIS":
                return visualColor;
            case "INTER":
                return interpersonalColor;
            case "INTRA":
                return intrapersonalColor;
            case "MAT":
                return logicColor;
            // Unknown keys are logged as errors and answered with the naturalistic color instead
            // of throwing.
            default:
                Debug.LogError("<activitymanager> - Color not found");
                return naturalisticColor;
        }
    }
    /// <summary>
    /// Expects the hex digits without a leading '#', because one is prepended before parsing. The
    /// parse result is not checked, so the caller only gets back whatever Color the parse left.
    /// </summary>
    static public Color GetColorByHexadecimal(string hexa)
    {
        Color c = new Color();
        c = new Color();
        ColorUtility.TryParseHtmlString("#" + hexa, out c);
        return c;
    }

    #region COLORS AVATAR
    /// <summary>
    /// Creates the eleven shared avatar colors once, guarded by whether yellowa still holds null.
    /// </summary>
    static public void SetColorsAvatars()
    {
        if (yellowa == null)
        {
            yellowa = new WelveLorColor("yellow", new Color());
            green = new WelveLorColor("green", new Color());
            orange = new WelveLorColor("orange", new Color());
            red = new WelveLorColor("red", new Color());
            blue = new WelveLorColor("blue", new Color());
            purple = new WelveLorColor("purple", new Color());
            pink = new WelveLorColor("pink", new Color());
            grey = new WelveLorColor("grey", new Color());
            dark_grey = new WelveLorColor("dark_grey", new Color());
            green_light = new WelveLorColor("green_light", new Color());
            red_light = new WelveLorColor("red_light", new Color());

            // The out argument writes straight into each WelveLorColor's color field, after the
            // object has been created with an empty Color.
            ColorUtility.TryParseHtmlString("#F7CE0DFF", out yellowa.color);
            ColorUtility.TryParseHtmlString("#16CC90FF", out green.color);
            ColorUtility.TryParseHtmlString("#FF5B1AFF", out red.color);
            ColorUtility.TryParseHtmlString("#F7602CFF", out orange.color);
            ColorUtility.TryParseHtmlString("#5297FDFF", out blue.color);
            ColorUtility.TryParseHtmlString("#EE5EFDFF", out purple.color);
            ColorUtility.TryParseHtmlString("#FF78C8FF", out pink.color);
            ColorUtility.TryParseHtmlString("#E4E4E4FF", out grey.color);
            ColorUtility.TryParseHtmlString("#8B8B8BFF", out dark_grey.color);
            ColorUtility.TryParseHtmlString("#16CC923A", out green_light.color);
            ColorUtility.TryParseHtmlString("#F92F4A3A", out red_light.color);

            // Only six of the eleven colors go into the selectable list, in this order: red, the
            // greys and the two light tints stay out of it.
            colorListAvatars = new List<WelveLorColor>();
            colorListAvatars.Add(yellowa);
            colorListAvatars.Add(green);
            colorListAvatars.Add(orange);
            colorListAvatars.Add(blue);
            colorListAvatars.Add(purple);
            colorListAvatars.Add(pink);
        }
    }
    /// <summary>
    /// Resolves the same six names as colorListAvatars. Any other name returns null, and before
    /// SetColorsAvatars has run every name returns null.
    /// </summary>
    static public WelveLorColor GetPleIQColorAvatar(string name)
    {
        switch (name)
        {
            case "yellow":
                return yellowa;
            case "green":
                return green;
            case "orange":
                return orange;
            case "blue":
                return blue;
            case "purple":
                return purple;
            case "pink":
                return pink;
            default:
                return null;
        }
    }
    #endregion
    /// <summary>
    /// Compares the cached canvas width in canvas units, not screen pixels, against 250. It relies
    /// on ReviewSizeDevice having stored a width; at 0 the result is always false.
    /// </summary>
    public bool IsTablet()
    {
        if (DataManager.instance.width > 250f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Only the three standalone desktop players count. The editor and mobile platforms return
    /// false.
    /// </summary>
    public bool IsDesktop()
    {
        if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Screen width from the last measurement. It starts at 0, so the first ReviewSizeDevice call
    /// always measures.
    /// </summary>
    int prevSize;
    public void ReviewSizeDevice()
    {
        // Measures again only when the screen width has changed or no positive width has been
        // stored yet. A change in height alone does not trigger a new measurement.
        if (prevSize != Screen.width || DataManager.instance.width <= 0f)
        {
            // Reads the canvas RectTransform, so the stored width and height are in canvas units
            // after scaling, not in device pixels.
            RectTransform rectCanvas = this.canvasGeneralElementsApp.GetComponent<RectTransform>();
            DataManager.instance.width = rectCanvas.rect.width;
            DataManager.instance.height = rectCanvas.rect.height;
            prevSize = Screen.width;

            Debug.Log("<ui> = ReviewSizeDevice - W: "+ DataManager.instance.width + " H: " + DataManager.instance.height);
        }
    }

    /// <summary>
    /// squared is used when width and height are exactly equal.
    /// </summary>
    public enum ORIENTATION_SCREEN { landscape, portrait, squared};

    public ORIENTATION_SCREEN GetOrientation() {
        ReviewSizeDevice(); // we need to update the size
        // Starts as squared and changes only when one side is strictly larger than the other.
        ORIENTATION_SCREEN os = ORIENTATION_SCREEN.squared;
        if (DataManager.instance.width > DataManager.instance.height) {
            os = ORIENTATION_SCREEN.landscape;
        }
        else if (DataManager.instance.height > DataManager.instance.width) {
            os = ORIENTATION_SCREEN.portrait;
        }
        return os;
    }


    /// receives a canvas dimensions and a container. Sets the container equal to the dimensions of the canvas
    public void ResizeUI(List<RectTransform> container, RectTransform canvas = null, bool noResizeW = false, bool noResizeH = false)
    {
        // Sets every container to the canvas size (or the given canvas's size), narrowed in
        // landscape, then centres each one on its anchor. The noResize flags keep an element's own
        // width or height instead.
        ReviewSizeDevice();

        // A given canvas overrides the cached device size, but the orientation below is still
        // taken from the cached device size.
        float width = (canvas != null) ? canvas.rect.width : DataManager.instance.width;
        float height = (canvas != null) ? canvas.rect.height : DataManager.instance.height;

        ORIENTATION_SCREEN os = GetOrientation();
        switch (os) {
            case ORIENTATION_SCREEN.landscape:
                // In landscape the width is divided by 2.5. Example: a 1920 x 1080 canvas gives
                // containers of 768 x 1080. Portrait and squared keep the full width.
                width = width / 2.5f;
                break;
            case ORIENTATION_SCREEN.portrait:
                break;
        }

        if (canvas != null) {
            Debug.Log(os.ToString() + ": " + width + " x " + height + " : " + canvas.rect.height.ToString());
        } else {
            Debug.Log(os.ToString() + ": " + width + " x " + height );
        }

        foreach (RectTransform _contAux_UI in container)
        {
            // The shared variable is overwritten with each element's own size when a flag is set,
            // so with noResizeW every element keeps its own width.
            width = (noResizeW) ? _contAux_UI.rect.width : width;
            height = (noResizeH) ? _contAux_UI.rect.height : height;

            _contAux_UI.sizeDelta = new Vector2(width, height);
            // All three position properties are reset to zero, so each container sits exactly on
            // its anchor point.
            _contAux_UI.localPosition = Vector2.zero;
            _contAux_UI.anchoredPosition = Vector2.zero;
            _contAux_UI.anchoredPosition3D = Vector3.zero;
            Debug.Log("<View Manager> ResizeUI() " + _contAux_UI.name + " Resized to " + _contAux_UI.sizeDelta.ToString());
        }
    }

    /// receives a canvas dimensions and a container. Sets the container equal to the dimensions of the canvas
    public void ResizeUI(RectTransform container, RectTransform canvas = null, bool noResizeW = false, bool noResizeH = false)
    {
        // Wraps the single container in a list so both overloads share one code path.
        var list = new List<RectTransform> { container };
        ResizeUI(list, canvas, noResizeW, noResizeH);
    }

    /// <summary>
    /// Shaders the bug fix. Forces Unity to create a new screen buffer after reloading a scene, so
    /// the shader normally applied to the buffer can be reapplied
    /// </summary>
    #region FIX SHADER BUG DESKTOP
    public void FixShaderBug()
    {
        // The coroutine is started by its string name, so renaming that method would make this
        // call find nothing.
        StartCoroutine("FixShaderBugCR");
    }

    /// <summary>
    /// Shaders the bug fix co routine. The co-routine simply resizes the window, waits for the frame
    /// update then resizes it back. Using WaitForSeconds doesn't seem to create a new frame buffer.
    /// </summary>
    /// <returns>The bug fix co routine.</returns>
    private IEnumerator FixShaderBugCR()
    {
        //GameView size
        int w = Screen.width;
        int h = Screen.height;
        // The fullscreen flag is saved so the final SetResolution can restore it.
        bool fs = Screen.fullScreen;

        // Switches to a window 10 pixels larger in each direction, which forces Unity to create a
        // new frame buffer.
        Screen.SetResolution(w + 10, h + 10, false);
        // The short wait lets at least one frame render at the temporary size before the original
        // size is restored.
        yield return new WaitForSeconds(0.1f);
        // Restores the original width, height and fullscreen state.
        Screen.SetResolution(w, h, fs);
    }
    #endregion


    /// <summary>
    /// Shows (alpha 1) or hides (alpha 0) a group and sets raycast blocking and interaction to
    /// match, with no fade.
    /// </summary>
    public void ActiveCanvasGroup(CanvasGroup cg, bool act = true)
    {
        if(act)
        {
            cg.alpha = 1f;
        }
        else
        {
            cg.alpha = 0f;
        }
        cg.blocksRaycasts = act;
        cg.interactable = act;
    }
    #region FADE IN OUT CANVAS
    /// <summary>
    /// Raises alpha linearly from 0 to 1 over the given time in seconds. Example: time 0.5 at 60
    /// fps takes about 30 frames. With a time of 0 or less the loop never runs and alpha stays
    /// unchanged.
    /// </summary>
    public IEnumerator FadeInCanvasGroup(CanvasGroup canvasGroup, float time)
    {
        float t = 0f;      
        
        while (t < time)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Clamp01(t / time);
            // The last step is set to exactly 1 and the coroutine ends without yielding again.
            if (t >= time)
            {
                canvasGroup.alpha = 1f;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Lowers alpha by deltaTime/time each frame, starting from the current alpha, so a group at
    /// 0.5 with time 1 reaches 0 in about half a second.
    /// </summary>
    public IEnumerator FadeOutCanvasGroup(CanvasGroup cG, float time)
    {
        while (cG.alpha > 0f)
        {
            cG.alpha -= Time.deltaTime / time;
            yield return null;
        }
    }

    /// <summary>
    /// alpha is clamped to 1 and can never exceed it, so this loop exits once alpha reaches 1.
    /// </summary>
    public IEnumerator FadeInView(CanvasGroup cg)
    {
        // Always starts from fully transparent, whatever the current alpha is.
        cg.alpha = 0f;
        // At 1.3 alpha per second the fade lasts about 0.77 s.
        float speed = 1.3f;
        
        while(cg.alpha<1f)
        {
            cg.alpha += Time.deltaTime*speed;
            yield return null;
        }
    }

    #endregion

    #region  SETTERS Y GETTERS RAWIMAT IDIOMA
    /// <summary>
    /// Both objects must carry the expected component, otherwise GetComponent returns null and the
    /// assignment throws.
    /// </summary>
    public void SetRenderCameraToCanvas( GameObject canvas, GameObject cam )
    {
        canvas.gameObject.GetComponent<Canvas>().worldCamera = cam.GetComponent<Camera>();
    }
    #endregion

    /// <summary>
    /// Only a flag: ShowWindowsLoading and HideWindowsLoading set it and change nothing on screen.
    /// </summary>
    [HideInInspector]
    public bool displayedWindowsLoading = false;

    public void ShowWindowsLoading ()
    {
        displayedWindowsLoading = true;
    }

    public void HideWindowsLoading()
    {
        displayedWindowsLoading = false;
    }
    /// <summary>
    /// Uppercases only the first character and leaves the rest as is: "hello" becomes "Hello". Null
    /// or empty input gives an empty string.
    /// </summary>
    public string UppercaseFirst(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    /// <summary>
    /// Returns 0, 1 or 2, the index in colors of the card color assigned to a number.
    /// </summary>
    public int GetColorNumber(string n)
    {
        // Int32.Parse throws a FormatException for text that isn't an integer.
        int number = Int32.Parse(n);
        if (color_number_D.ContainsKey(number))
        {
            if (color_number_D[number] == colors[0])      // Green
                return 0;
            else if (color_number_D[number] == colors[1]) // Yellow
                return 1;
            else                                          // Red
                return 2;
        }

        // Numbers with no entry, such as 100, or any number before SetColorsNumbersCards has run,
        // return 0.
        return 0;
    }

    /// <summary>
    /// Assigns a color to each card number from 0 to 99. The single digits are listed by hand, and
    /// from 10 upward the colors repeat every three numbers.
    /// </summary>
    public void SetColorsNumbersCards()
    {
        color_number_D[0] = color_number_D[3] = color_number_D[5] = color_number_D[8] = colors[0];
        // From 10 upward the colors follow a cycle of three: 10, 13, …, 97 get colors[0]; 11, 14,
        // …, 98 get colors[1]; 12, 15, …, 99 get colors[2]. Example: 41 = 11 + 30, so
        // GetColorNumber("41") returns 1.
        for (int i = 10; i <= 99; i += 3)
        {
            color_number_D[i] = colors[0];
        }

       color_number_D[1] = color_number_D[4] = color_number_D[6] = color_number_D[9] = colors[1];
        for (int i = 11; i <= 99; i += 3)
        {
            color_number_D[i] = colors[1];
        }

       // Only 2 and 7 among the single digits get colors[2].
       color_number_D[2] = color_number_D[7] = colors[2];
        for (int i = 12; i <= 99; i += 3)
        {
            color_number_D[i] = colors[2];
        }
    }

    #region IPHONE X

	/// <summary>
	/// Off iPhone, and with debugIphoneX off, the physical diagonal decides: above 6.5 inches is a
	/// tablet, otherwise a standard phone.
	/// </summary>
	public DeviceType GetDeviceType() {
        // android
        if (!debugIphoneX)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                if (ScreenUtils.DeviceDiagonalSizeInInches() > 6.5)
                {
                    Debug.Log(" - Is tablet");
                    return DeviceType.TABLET;
                }
                else
                {
                    Debug.Log(" - Is standard phone");
                    return DeviceType.STANDARD_PHONE;
                }// phone
            }
        }



        // Reached on iPhone or when debugIphoneX is set, and in both cases the result is a
        // standard phone.
        return DeviceType.STANDARD_PHONE;
    }

    /// <summary>
    /// Static, so it is shared by all instances. When set, it enables the extra spacing from
    /// GetSpaceNotch.
    /// </summary>
    public static bool iPhoneX;
    /// <summary>
    /// When true, GetDeviceType skips the diagonal check and reports a standard phone.
    /// </summary>
    public bool debugIphoneX;

    /// <summary>
    /// Always returns false, whatever the device.
    /// </summary>
    public bool HaveANotch() { 
            return false;
    }

    public float GetSpaceNotch()
    {
        ReviewSizeDevice();
        float height = DataManager.instance.height;
        float space = 0f;
        if(iPhoneX)
        {
            // The space is 1.2% of the cached canvas height: a height of 2000 gives 24 units.
            // Without the iPhoneX flag the result is 0.
            space = (height * 1.2f) / 100f;
            Debug.Log("<view> - IPHONE X " + height + " // " + space);
            return space;
        }
        return 0;
    }
    #endregion


    #region WINDOWS ADVICE NEED INTERNET
    ///////////// WINDOWS ADVICE NEED INTERNET
    [Header("WINDOWS ADVICE - INTERNET LOST")]
    public CanvasGroup contWindowsAdviceNeedInternet;
    public RectTransform windowsAdviceNeedInternet;
    public Text contWindowsAdviceTitle;
    public Text contWindowsAdviceText;
    /// <summary>
    /// Size of the internet advice window. A width of 0 means it hasn't been sized yet, and
    /// ShowWindowAdviceInternet checks for that.
    /// </summary>
    float wWNI;
    float hHNI;

    /// <summary>
    /// Sets the width as a share of the canvas width, and the height at 1.5 times that width.
    /// </summary>
    public void SetSizeWindowsAdviceNeedInternet()
    {
        ReviewSizeDevice();

        float width = DataManager.instance.width;
        float height = DataManager.instance.height;

        if (IsTablet())
        {
            // Tablet: half the width. Example: a canvas 400 wide gives a 200 x 300 window.
            wWNI = (width * 50f) / 100f;
            hHNI = wWNI * 1.5f;
        }
        else
        {
            // Phone: 80% of the width. Example: a canvas 200 wide gives a 160 x 240 window.
            wWNI = (width * 80f) / 100f;
            hHNI = wWNI * 1.5f;
        }

        windowsAdviceNeedInternet.sizeDelta = new Vector2(wWNI, hHNI);
    }

    /// <summary>
    /// Shows the window advice. Ce = case error = No Internet or Assetbundles not found
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    /// <param name="ce">Ce.</param>
    public void ShowWindowAdviceInternet(bool show, ConnectivityError ce = ConnectivityError.NO_INTERNET)
    {
        // The size is computed only on the first call, so a later orientation change doesn't
        // resize this window.
        if(wWNI == 0)
        {
            SetSizeWindowsAdviceNeedInternet();
        }

        // The texts are updated even when hiding. With an unlisted error value the previous texts
        // are left as they were.
        switch(ce)
        {
            case ConnectivityError.NO_INTERNET:
                    contWindowsAdviceTitle.text = DataManager.instance.GetTextUI("ui_internet_lost_title_advice");
                    contWindowsAdviceText.text = DataManager.instance.GetTextUI("ui_internet_lost_description_advice");
                break;
			case ConnectivityError.AB_NOT_FOUND:
				contWindowsAdviceTitle.text = DataManager.instance.GetTextUI("ui_internet_lost_assetbundles_title_advice");
				contWindowsAdviceText.text = DataManager.instance.GetTextUI("ui_internet_lost_assetbundles_description_advice");
                    break;
            default: break;
        }
        // Unlike the other advice windows, this one doesn't change NPC voices.
        if(show)
        {
            contWindowsAdviceNeedInternet.alpha = 1f;
        }
        else
        {
            contWindowsAdviceNeedInternet.alpha = 0f;
        }
        contWindowsAdviceNeedInternet.blocksRaycasts = show;
        contWindowsAdviceNeedInternet.interactable = show;
    }

    /// <summary>
    /// Closes the internet advice, frees the ABManager, drops any pending synchronisation and goes
    /// back to the current world scene through the Loader.
    /// </summary>
    public void ReturnToWorld()
    {
        Debug.Log("SHOW ADVICE");
        ShowWindowAdviceInternet(false);
        ABManager.GetInstance().Free();
        needSynch = false;
        if(WorldManager.instance != null)
        {
            // Asks an existing world manager to refresh. If none exists, the scene is still
            // loaded.
            WorldManager.instance.needRefreshWorld = true;
        }
        LoadScene(GetWorldScene());
    }
    #endregion

    #region WINDOWS ADVICE EXPIRED SESSION
    [Header("WINDOWS ADVICE - EXPIRED SESSION")]
    public CanvasGroup contWindowsAdviceExpiredSession;
    public RectTransform windowsAdviceExpiredSession;

    /// <summary>
    /// Size of the expired-session window, recorded by SetSizeWindowsAdvice under
    /// "EXPIRED_SESSION". Zero means not yet sized.
    /// </summary>
    float wWES;
    float hHES;

    public void ShowWindowAdviceExpiredSession(bool show = true)
    {
        Debug.Log("<windows><login> - ShowWindowAdviceExpiredSessio() " + show);
        // NPC voices are muted while the window is open and allowed again when it closes.
        if (show)
        {
            EnableNPCsInWorld(false);
        }
        else
        {
            EnableNPCsInWorld(true);
        }
        if (wWES == 0)
        {
            // Phone: 75% of the width, with a height of 80% of that width. Tablet: 50%, with a
            // height of 75% of that. Example: a phone canvas 200 wide gives 150 x 120.
            SetSizeWindowsAdvice(windowsAdviceExpiredSession, "EXPIRED_SESSION", 75, 80, 50, 75);
        }

        if (show)
        {
            contWindowsAdviceExpiredSession.alpha = 1f;
        }
        else
        {
            contWindowsAdviceExpiredSession.alpha = 0f;
        }
        contWindowsAdviceExpiredSession.blocksRaycasts = show;
        contWindowsAdviceExpiredSession.interactable = show;
    }

    /// <summary>
    /// Closes the expired-session window, logs the user out and goes through the Loader to the
    /// login scene.
    /// </summary>
    public void GoToLogin()
    {
        ShowWindowAdviceExpiredSession(false);
		// The ABManager is freed only if one exists, so this path also works when no bundles were
		// loaded.
		if ( ABManager.GetInstance() != null )
		{
            ABManager.GetInstance().Free();
		}
        // World-only UI (background sound, passport, subscription and internet windows) is closed
        // only when leaving the world scene.
        if (SceneManager.GetActiveScene().name.Equals(GetWorldScene()))
        {
            uIMain.StopSoundBackground();
            ShowWindowsPassport(false);
            ShowWindowsAdviceBuySubscription(false);
            ShowWindowAdviceInternet(false);
        }
		// The logout is set before the scene request, so it is already in effect when the login
		// scene loads.
		DataManager.instance.SetUserLogged(false);
        LoadScene(SCENE.LoginSignUpAccount);
    }
    #endregion

    #region WINDOWS ADVICE BUY SUBSCRIPTION
    [Header("WINDOWS ADVICE - BUY SUBSCRIPTION")]
    public CanvasGroup contWindowsAdviceBuySubscription;
    public RectTransform windowsAdviceBuySubscription;

    float wWBS;
    float hHBS;
    /// <summary>
    /// Scratch size from the most recent SetSizeWindowsAdvice call, whichever window that was.
    /// </summary>
    float wC;
    float hC;

    /// <summary>
    /// sWP and sHP are the phone percentages and sWT and sHT the tablet ones. The width is a
    /// percentage of the canvas width, and the height is a percentage of that computed width, not
    /// of the canvas height.
    /// </summary>
    public void SetSizeWindowsAdvice(RectTransform windows, string caseWindows, float sWP, float sHP, float sWT, float sHT)
    {
        ReviewSizeDevice();

        float width = DataManager.instance.width;
        float height = DataManager.instance.height;

        if (IsTablet())
        {
            wC = (width * sWT) / 100f;
            // Example: the passport on a phone canvas 200 wide: 85% gives a width of 170, then
            // 165% of 170 gives a height of 280.5.
            hC = (wC * sHT)/ 100f;
        }
        else
        {
            wC = (width * sWP) / 100f;
            hC = (wC * sHP) / 100f;
        }
        windows.sizeDelta = new Vector2(wC, hC);

        // The result is also stored for the named window, so that window's "already sized" check
        // passes next time. Any other case string resizes the window but stores nothing.
        if (caseWindows == "PASSPORT")
        {
            wWP = wC;
            hHP = hC;
        }
        else if (caseWindows == "BUY_SUBSCRIPTION")
        {
            wWBS = wC;
            hHBS = hC;
        }
        else if (caseWindows == "EXPIRED_SESSION")
        {
            wWES = wC;
            hHES = hC;
        }
    }

    /// <summary>
    /// Mutes NPC voices while the window is open, sizes the window on first use and fills in the
    /// subscription info before making it visible.
    /// </summary>
    public void ShowWindowsAdviceBuySubscription(bool show)
    {
        if (show)
        {
            EnableNPCsInWorld(false);
        }
        else
        {
            EnableNPCsInWorld(true);
        }
        if (wWBS == 0)
        {
            // Phone 80% width, tablet 60%, and in both cases a height of 150% of the width.
            SetSizeWindowsAdvice(windowsAdviceBuySubscription, "BUY_SUBSCRIPTION", 80, 150, 60, 150);
        }

        var caG = contWindowsAdviceBuySubscription;
        if (show)
        {            
            // The info is refreshed on every show, before alpha goes to 1, so the window never
            // shows old prices.
            uIWindowsBuySubscription.SetInfoSubscription();
            caG.alpha = 1f;            
        }
        else
        {
            caG.alpha = 0f;
        }
        caG.blocksRaycasts = show;
        caG.interactable = show;
    }

    //Text
    [Header("Text Subscription Windows")]
    public Text textTitleMonthlySubs;
    public Text textDescMonthlySubs;
    public Text textTitleAnnuallySubs;
    public Text textDescAnnuallySubs;
    public Text textSave12;

    public void BuyNewSubscription()
    {
        // The origin is recorded before the purchase starts, so the purchase flow can tell that it
        // began from this window.
        DataManager.instance.buyedFrom = DataManager.subscriptionFrom.Windows;
        DataManager.instance.BuySubscription();
        
    }

    /// <summary>
    /// Closes the window, logs out and returns to login through the Loader.
    /// </summary>
    public void MakeLogoutAfterNotBuy()
    {
        ShowWindowsAdviceBuySubscription(false);
        DataManager.instance.SetUserLogged(false);
        LoadScene(SCENE.LoginSignUpAccount);
    }

    /// <summary>
    /// Closes the window and opens the main app through the Loader.
    /// </summary>
    public void ContinueWindowsAfterPurchase()
    {
        ShowWindowsAdviceBuySubscription(false);
        LoadScene(SCENE.MainApp);
    }

    #endregion

    #region WINDOWS EXPERT PARENT

    public void ShowTermsAndConditions()
    {
        // The analytics event is sent before the browser opens, on every call.
        DataManager.instance.LogEvent("parent_section", "action", "read_terms_conditions",1);

        if (DataManager.lang == DataManager.LANGUAGE.ES)
        {
            Application.OpenURL(DataManager.URL_TERMS_CONDITIONS_ES);
        }
        else if (DataManager.lang == DataManager.LANGUAGE.EN)
        {
            Application.OpenURL(DataManager.URL_TERMS_CONDITIONS_EN);
        }
        else if (DataManager.lang == DataManager.LANGUAGE.PT)
        {
            Application.OpenURL(DataManager.URL_TERMS_CONDITIONS_PT);
        }
        else if (DataManager.lang == DataManager.LANGUAGE.AR)
        {
            Application.OpenURL(DataManager.URL_TERMS_CONDITIONS_AR);
        }
        else
        {
            // Any language other than ES, EN, PT and AR opens the English terms.
            Application.OpenURL(DataManager.URL_TERMS_CONDITIONS_EN);
        }
    }



    #endregion

    #region WINDOWS INFO ACTIVATION
    [Header("WINDOWS MAINTENANCE")]
    public UIWindowsInfoActivation uIWindowsInfoActivation;

    public void ShowWindowInfoActivation(bool show)
    {
        Debug.Log("<ui><windows> - ShowWindowInfoActivation() " + show);
        if (show)
        {
            // The window measures its own layout on every show, not only the first time.
            uIWindowsInfoActivation.SetSizeUI();
            uIWindowsInfoActivation.canvasGroup.alpha = 1f;
        }
        else
        {
            uIWindowsInfoActivation.canvasGroup.alpha = 0f;
        }
        uIWindowsInfoActivation.canvasGroup.blocksRaycasts = show;
        uIWindowsInfoActivation.canvasGroup.interactable = show;
    }
    #endregion
    #region WINDOWS MAINTENANCE
    [Header("WINDOWS MAINTENANCE")]
    public UIWindowsMaintenance uIWindowsMaintenance;

    public void ShowWindowMaintenance(bool show = true)
    {
        Debug.Log("<ui><windows> - ShowWindowMaintenance() " + show);
        if (show)
        {
            EnableNPCsInWorld(false);
        }
        else
        {
            EnableNPCsInWorld(true);
        }
        if (show)
        {
            // Like the info activation window, this one is resized on every show, but it also
            // mutes NPC voices while open.
            uIWindowsMaintenance.SetSizeUI();
            uIWindowsMaintenance.canvasGroup.alpha = 1f;
        }
        else
        {
            uIWindowsMaintenance.canvasGroup.alpha = 0f;
        }
        uIWindowsMaintenance.canvasGroup.blocksRaycasts = show;
        uIWindowsMaintenance.canvasGroup.interactable = show;
    }

    #endregion

    #region WINDOWS PASSPORT
    [Header("WINDOWS - PASSPORT")]
    public CanvasGroup contWindowsPassport;
    public RectTransform windowsPassport;
    [HideInInspector]
    public UIPassportGrid uiPassportGrid;
    /// dimensions of the window's passport
    [HideInInspector]
    public float wWP;
    [HideInInspector]
    public float hHP;
    /// <summary>
    /// Mutes NPC voices, sizes the passport once and makes sure the grid of the last open tab (or
    /// the games grid when no tab has been opened yet) is built, then shows or hides the window.
    /// The grid check runs even when hiding.
    /// </summary>
    public void ShowWindowsPassport( bool show )
    {
        Debug.Log("<ui><passport> ShowWindowsPassport() " + show);
        if(show)
        {
            EnableNPCsInWorld(false);
        }
        else
        {
            EnableNPCsInWorld(true);
        }
        // The grid component is looked up once and cached.
        if(uiPassportGrid == null)
        {
             uiPassportGrid = contWindowsPassport.GetComponent<UIPassportGrid>();
        }

        // Phone 85% width with a height of 165% of it, tablet 80% with 130%. The grid's layout
        // parameters are set only here, together with the first sizing.
        if (wWP == 0)       {
            SetSizeWindowsAdvice(windowsPassport, "PASSPORT", 85, 165, 80, 130);
            uiPassportGrid.SetUIParameterPassport();
        }
  
        // Each grid is built only if its "created" flag is still false, so opening the passport
        // again doesn't rebuild it.
        if (uiPassportGrid.lastTabOpen != null)
        {
            switch (uiPassportGrid.lastTabOpen.caseTab)
            {
                case UIPassportTab.CASE_TAB.GAMES:
                    if (uiPassportGrid.createdActivitiesGrid == false)
                    {
                        uiPassportGrid.BuildGridGames();
                    }
                    break;

                case UIPassportTab.CASE_TAB.STORIES:
                    if (uiPassportGrid.createdStoriesGrid == false)
                    {
                        uiPassportGrid.BuildGridStories();
                    }
                    break;
            }
        }
        else
        {
            // With no tab opened yet, the games grid is the default.
            if (!uiPassportGrid.createdActivitiesGrid)
            {
                uiPassportGrid.BuildGridGames();
            }
        }
        var caG = contWindowsPassport;
        if (show)
        {
            caG.alpha = 1f;
            // A screen view is logged only on show.
            DataManager.instance.LogScreen("passport");
        }
        else
        {
            caG.alpha = 0f;
        }
        caG.blocksRaycasts = show;
        caG.interactable = show;
    }

    #endregion

    /// <summary>
    /// Moves the canvas one step up in the draw order. Each call adds one, so it must be balanced
    /// with SortOrderCanvasDecrease to get back.
    /// </summary>
    public void SortOrderCanvasIncrement(Canvas canvas)
    {
        canvas.sortingOrder += 1;
    }
    public void SortOrderCanvasDecrease(Canvas canvas)
    {
        canvas.sortingOrder -= 1;
    }

    #region AUDIO CLIPS
    /// Sets the clip audio to play. World have 1 song and we have to set alternately the song before to play. Change clipAux for change the song
    bool clipAux = true;
    [Header(" - Audio Effect")]
    public AudioClip wrongClip;
    public AudioClip correctClip;
    /// <summary>
    /// Switches the world clip between the two tracks on each call. The first call picks clipWorld1
    /// because clipAux starts true.
    /// </summary>
    public void SetClipAudioWorld()
    {
        if (clipAux == true)
        {
            soundWorld.clip = clipWorld1;
            clipAux = false;
        }
        else
        {
            soundWorld.clip = clipWorld2;
            clipAux = true;
        }
    }
    /// <summary>
    /// Each call switches to the other world track, starts it from the beginning and stops the
    /// intro sound.
    /// </summary>
    public void ChangeSoundBackground()
    {
        SetClipAudioWorld();
        soundWorld.Play();
        soundIntro.Stop();
    }
    #endregion

    #region USEFUL
    /// <summary> destroy all clones objects </summary>
    /// 
    public void DestroyChilds( GameObject obj)
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and every child is visited.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject go = obj.transform.GetChild(i).gameObject;
            if (go != null)
            {
                Destroy(go);
            }
        }
    }
    #endregion
    #region NPCs
    /// <summary>
    /// Only acts in the current world scene (plain or AR, according to arWorldActive) and only when
    /// a WorldManager exists; anywhere else it does nothing.
    /// </summary>
    public void EnableNPCsInWorld(bool e)
    {
        if (SceneManager.GetActiveScene().name.Equals(GetWorldScene()))
        {
            if(WorldManager.instance != null)
            {
                WorldManager.instance.enableVoices = e;
            }
        }
    }

    #endregion

    #region CANVAS
    /// <summary>
    /// Only a banner that is currently showing a message is closed. Both banner references must be
    /// set in the inspector.
    /// </summary>
    public void HideBanners()
    {

        if (bannerCompanion.msgDisplayed)
        {
            bannerCompanion.HideMessageNow();
        }
        if (bannerNPC.msgDisplayed)
        {
            bannerNPC.HideMessageNow();
        }
    }

    /// <summary>
    /// Raycasts at the mouse position through every raycaster of the current EventSystem; any hit
    /// counts as "over UI". EventSystem.current must exist.
    /// </summary>
    public bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
    #endregion
    #region INFO TEXTS BUTTONS WINDOWS ADVICE BUY SUB
    /// <summary>
    /// Returns the yearly saving against twelve monthly payments, as a whole percentage. Example: a
    /// monthly price of 4.99 and a yearly price of 39.99 give 59.88, and (59.88 − 39.99) / 59.88 ×
    /// 100 = 33.2, shown as "33%".
    /// </summary>
    public string GetSavePercentage()
    {
        decimal monthlySubscription = IAPManager.instance.GetPriceNumber(IAPManager.productIDSubsMonthly);
        decimal yearlySubscription = IAPManager.instance.GetPriceNumber(IAPManager.productIDSubsAnually);
        decimal monthlyTimes12 = monthlySubscription * 12;
        // The int cast truncates toward zero. A monthly price of 0 makes the decimal division
        // throw DivideByZeroException.
        int saving = (int)(((monthlyTimes12 - yearlySubscription) / monthlyTimes12) * 100);
        Debug.Log("<abc><subscription> GetSavePercentage() m: "+monthlySubscription + " y: "+yearlySubscription + " m12: "+monthlyTimes12 + " p: "+saving);
        return saving + "%";
    }
    /// <summary>
    /// Fills a subscription button with the monthly plan title, the store price, the "per month"
    /// label and a billing description.
    /// </summary>
    public void SetInfoButtonMonthlySubscription(UIButtonSubscriptionDH s)
    {
        Debug.Log("<abc><subscription> SetInfoButtonYearlySubscription() "+s.mode);

		s.textTypeSubscription.text = DataManager.instance.GetTextUI("ui_new_monthly");

		string monthlyPrice = IAPManager.instance.GetPrice(IAPManager.productIDSubsMonthly);
			s.textNumberPrice.text = monthlyPrice;

			s.textPer.text = DataManager.instance.GetTextUI("ui_per_month");

		// For Arabic the description pieces come in the reverse order (trial period, price,
		// billing) compared with other languages (billing, price, trial period).
		if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
			s.textDescription.text =  DataManager.instance.GetTextUI("ui_after_7d") + " " + monthlyPrice + " " + DataManager.instance.GetTextUI("ui_billed_monthly");
		else
            s.textDescription.text = DataManager.instance.GetTextUI("ui_billed_monthly") + " " + monthlyPrice + " " + DataManager.instance.GetTextUI("ui_after_7d");

    }

    /// <summary>
    /// Same layout as the monthly button, with the yearly price and also the saving percentage from
    /// GetSavePercentage.
    /// </summary>
    public void SetInfoButtonYearlySubscription(UIButtonSubscriptionDH s)
    {
        Debug.Log("<abc><subscription> SetInfoButtonYearlySubscription() "+s.mode);

        s.textTypeSubscription.text = DataManager.instance.GetTextUI("ui_new_yearly");

		string yearlyPrice = IAPManager.instance.GetPrice(IAPManager.productIDSubsAnually);
		s.textNumberPrice.text = yearlyPrice;
        
        Debug.Log("<abc><subscription> yearlyPerMonth "+yearlyPrice);

        s.textPer.text = DataManager.instance.GetTextUI("ui_per_year");

        // Arabic puts the percentage before the "save" label, other languages put it after.
        if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
            s.textSave.text = GetSavePercentage() + " " + DataManager.instance.GetTextUI("ui_new_save");
        else
            s.textSave.text = DataManager.instance.GetTextUI("ui_new_save")+" "+GetSavePercentage() ;

		// The yearly price is fetched from the store again for the description.
		string yearlyPrice2 = IAPManager.instance.GetPrice(IAPManager.productIDSubsAnually);
		if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
			s.textDescription.text = DataManager.instance.GetTextUI("ui_after_7d") + " " + yearlyPrice2 + " " + DataManager.instance.GetTextUI("ui_billed_yearly");
		else
            s.textDescription.text = DataManager.instance.GetTextUI("ui_billed_yearly") + " " + yearlyPrice2 + " " + DataManager.instance.GetTextUI("ui_after_7d");

    }

    /// <summary>
    /// Builds the trial terms line from the plan chosen in UIButtonSubscriptionDH: the annual plan
    /// uses the yearly price and text, and any other plan uses the monthly ones.
    /// </summary>
    public void SetInfoTermsConditions(Text t)
    {
        t.text = "";
        string part1 = "";
        string price = "";
        string part2 = "";

        part1= DataManager.instance.GetTextUI("ui_after_free_trial_p1_android");
        if(UIButtonSubscriptionDH.planSelected == planMode.Annually)
        {
            price = IAPManager.instance.GetPrice(IAPManager.productIDSubsAnually);
            part2= DataManager.instance.GetTextUI("ui_after_free_trial_yearly_p2");
        }
        else
        {
            price = IAPManager.instance.GetPrice(IAPManager.productIDSubsMonthly);
            part2 = DataManager.instance.GetTextUI("ui_after_free_trial_monthly_p2");
        }
        part1 = DataManager.instance.GetTextUI("ui_after_free_trial_p1_android");
        // Arabic reverses the order of the pieces: part2, price, part1.
        if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
            t.text = part2 +" "+ price + " "+  part1;
        else
            t.text = part1 + " " + price + " "+part2;

    }
    #endregion
    /// <summary>
    /// Fills whichever subscription texts are passed in; a null Text is skipped. The store price is
    /// preferred, and when it is empty the stored localized price text is used instead.
    /// </summary>
    public void SetTextSubscriptionNormalNew(Text textTM, Text textDM, Text textTA, Text textDA, Text save12 = null)
    {
        Debug.Log("<promotion><subscription> = SetTextSubscriptionNormal()");
        string keyMonthly = "";
        string keyAnnually = "";
        string keySave12 = "";

        keyMonthly = "ui_subscription_monthly_price_android";
        keyAnnually = "ui_subscription_anualy_price_android";
        keySave12 = "ui_subscription_12_monthly_price_android";

        string prevMonthlySub = DataManager.instance.GetTextUI(keyMonthly);
        string prevAnnualySub = DataManager.instance.GetTextUI(keyAnnually);

        string stringPrice = "";
        string stringSavePrice = "";
        string stringSaveIso = "";

        if (textTM != null)
        {
            textTM.text = DataManager.instance.GetTextUI("ui_subscription_monthly");
        }
        if (textDM != null)
        {
            stringPrice = IAPManager.instance.GetPrice(IAPManager.productIDSubsMonthly);

            // An empty store price, for example before the store has returned product data, falls
            // back to the localized monthly price text.
            if (!string.IsNullOrEmpty(stringPrice))
            {
                textDM.text = stringPrice + DataManager.instance.GetTextUI("ui_subscription_monthly_name");
            }
            else
            {
                textDM.text = prevMonthlySub;
            }
        }
        if (textTA != null)
        {
            textTA.text = DataManager.instance.GetTextUI("ui_subscription_annual");
        }
        if (textDA != null)
        {
            stringPrice = IAPManager.instance.GetPrice(IAPManager.productIDSubsAnually);

            if (!string.IsNullOrEmpty(stringPrice))
            {
                textDA.text = stringPrice + DataManager.instance.GetTextUI("ui_subscription_anualy_name");
            }
            else
            {
                textDA.text = prevAnnualySub;
            }
        }

        if (save12 != null)
        {
            stringSavePrice = IAPManager.instance.GetSavePrice12(IAPManager.productIDSubsAnually);
            stringSaveIso = IAPManager.instance.GetIsoCodeCoin(IAPManager.productIDSubsAnually);
            // Arabic shows the saving followed by the currency ISO code; other languages wrap the
            // saving in two localized parts.
            if (!string.IsNullOrEmpty(stringSavePrice))
            {
                if (DataManager.lang != DataManager.LANGUAGE.AR)
                    save12.text = DataManager.instance.GetTextUI("ui_subscription_12_p1") + stringSavePrice + DataManager.instance.GetTextUI("ui_subscription_12_p2");
                else
                    save12.text = stringSavePrice + " " + stringSaveIso + DataManager.instance.GetTextUI("ui_subscription_12_save_ar");
            }
            else
            {
               // Without a store saving value, the stored localized saving text is shown.
               save12.text = DataManager.instance.GetTextUI(keySave12);
            }
        }
        else
        {
            Debug.Log("<promotion><subscription> = save12 IS NULL");
        }
    }

    /// <summary>
    /// Uses the discounted product IDs. Each description first shows the localized text and is
    /// overwritten with the store price and suffix when a price is available. All four Text
    /// references must be non-null, because the titles and descriptions are written before or
    /// without a null check.
    /// </summary>
    public void SetTextSubscriptionDiscount(Text textTM, Text textDM, Text textTA, Text textDA)
    {
        Debug.Log("<promotion><subscription> = SetTextSubscriptionDiscount()");
        string keyMonthly = "";
        string keyAnnually = "";
     
            keyMonthly = "ui_mode_monthly_description_pro_discount_android";
            keyAnnually = "ui_mode_anually_description_pro_discount_android";
       

        Debug.Log("<promotion><subscription> = SetTextSubscriptionDiscount()");
        textTM.text = DataManager.instance.GetTextUI("ui_mode_monthly_title");
        textDM.text = DataManager.instance.GetTextUI(keyMonthly);
        if (textDM != null && !string.IsNullOrEmpty(IAPManager.instance.GetPrice(IAPManager.productIDSubsMonthlyProDiscount)))
        {
            textDM.text = IAPManager.instance.GetPrice(IAPManager.productIDSubsMonthlyProDiscount) + DataManager.instance.GetTextUI("ui_subscription_monthly_name");
        }

        textTA.text = DataManager.instance.GetTextUI("ui_mode_anually_title");
        textDA.text = DataManager.instance.GetTextUI(keyAnnually);
        if (textDA != null && !string.IsNullOrEmpty(IAPManager.instance.GetPrice(IAPManager.productIDSubsAnuallyProDiscount)))
        {
            textDA.text = IAPManager.instance.GetPrice(IAPManager.productIDSubsAnuallyProDiscount) + DataManager.instance.GetTextUI("ui_subscription_anualy_name");
        }
    }
    /// <summary>
    /// Marks onboarding and both hub hints as done, both in the static fields and in PlayerPrefs,
    /// so they stay done after a restart. It then hides the skip button and goes to the houses
    /// menu.
    /// </summary>
    public void SkipTutorial()
    {
        DataManager.ONBOARDING_COMPLETED_APP = 1;
		PlayerPrefs.SetInt(DataManager.ONBOARDING_COMPLETED, 1);
        DataManager.ONBOARDING_PHASE_APP = 1;
		PlayerPrefs.SetInt(DataManager.ONBOARDING_PHASE, 1);
        DataManager.HINT_TOUCH_HUB_APP = 1;
        PlayerPrefs.SetInt(DataManager.HINT_TOUCH_HUB, 1);
        DataManager.HINT_DRAG_HUB_APP = 1;
        PlayerPrefs.SetInt(DataManager.HINT_DRAG_HUB, 1);
        uIMain.btSkipTutorial.SetActive(false);

        LoadScene(SCENE.MenuHouses);
    }

    #region WORLD
    /// <summary>
    /// The AR world scene is used when arWorldActive is set, and the plain world scene otherwise.
    /// </summary>
    public string GetWorldScene()
    {
        if (arWorldActive)
        {
            return SCENE.WorldAR.ToString();
        }
        return SCENE.World.ToString();
    }
    #endregion

    #region SERIALS
    /// <summary>
    /// These flags remember whether each automatic hyphen is still due. They are turned back on
    /// only when the text becomes shorter than the hyphen position, so a user can delete an
    /// inserted hyphen without it being added again right away.
    /// </summary>
    bool needFirstSignal = false;
    bool needSecondSignal = false;
    bool readySerial = false;
    /// <summary>
    /// Formats a serial typed as three groups of three characters (XXX-XXX-XXX, 11 characters).
    /// Example: "abc" becomes "ABC-", then "ABC-def" becomes "ABC-DEF-", and at 11 characters the
    /// field is marked valid and the method returns true.
    /// </summary>
    public bool CheckSignalSerial(InputField inputSerial, string serial)
    {
        
        // Lengths are read from the serial argument, while edits go into inputSerial.text.
        if(serial.Length < 3)
        {
            needFirstSignal = true;
        }
        if (serial.Length < 7)
        {
            needSecondSignal = true;
        }

        // At length 3 or 7 a hyphen is appended, but only if that position's flag is still on.
        if (serial.Length == 3 )
        {
            if (needFirstSignal)
            {
                inputSerial.text = inputSerial.text + "-";
                needFirstSignal = false;
            }
        }
        else if( serial.Length == 7)
        {
            if (needSecondSignal)
            {
                inputSerial.text = inputSerial.text + "-";
                needSecondSignal = false;
            }
        }

        // Handles a character typed where the hyphen should be: "ABCD" becomes "ABC-D", and at
        // length 8 "ABC-DEFG" becomes "ABC-DEF-G".
        if (serial.Length == 4)
        {
            if (needFirstSignal )
            {
                if (serial[serial.Length - 1] != '-')
                {
                    char lastChar = serial[serial.Length - 1];
                    serial = serial.Substring(0, serial.Length - 1);
                    inputSerial.text = serial + "-" + lastChar;
                    needFirstSignal = false;
                }
            }
        }
        else if (serial.Length == 8)
        {
            if (needSecondSignal )
            {
                if (serial[serial.Length - 1] != '-')
                {
                    char lastChar = serial[serial.Length - 1];
                    serial = serial.Substring(0, serial.Length - 1);
                    inputSerial.text = serial + "-" + lastChar;
                    needSecondSignal = false;
                }
            }
        }

        // The field is uppercased after the hyphens are inserted, so all output is in capitals
        // whatever the input case.
        inputSerial.text = inputSerial.text.ToUpper();
        if (inputSerial.text.Length == 11)
        {
            inputSerial.GetComponent<UIInputField>().SetValidateMode();
            readySerial = true;
            return true;
        }
        else
        {
            inputSerial.GetComponent<UIInputField>().SetIncompletedMode();
            readySerial = false;
            return false;
        }
    }
    #endregion

    #region COUNTRY
    /// <summary>
    /// Only passes the flag on to the continue button's loader, when one is given; otherwise the
    /// call only logs.
    /// </summary>
    public void DisableInteraction(bool go, UIButtonContinue uIButtonContinue = null)
    {
        Debug.Log("<ui> - DisableInteraction: " + go);
        if (uIButtonContinue != null)
        {
            uIButtonContinue.EnableLoader(go);
        }
    }
    /// <summary>
    /// The window is sized and filled before it becomes visible and interactive.
    /// </summary>
    public void ShowWindowsCountrySelector()
    {
        uIWindowsCountrySelector.SetSizeUI();
        uIWindowsCountrySelector.SetInfo();
        TurnOnCanvasGroup(uIWindowsCountrySelector.canvasGroup);
    }
    public void HideWindowsCountrySelector()
    {
        TurnOffCanvasGroup(uIWindowsCountrySelector.canvasGroup);
    }

    public void GoBackCountrySelector()
    {
        HideWindowsCountrySelector();
    }

    #endregion

    #region CANVAS GROUP

    /// <summary>
    /// Shows the group and enables input with no fade. TurnOffCanvasGroup below does the reverse.
    /// </summary>
    public void TurnOnCanvasGroup(CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void TurnOffCanvasGroup(CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
    #endregion

    //Method to move all objects in y axis to safeArea in order to avoid touch laterals settings on iPad
    public void SafeAreaY(RectTransform obj)
    {
        // Acts only when the element's anchored Y is below the bottom of the safe area; otherwise
        // the element is left where it is.
        if(obj.anchoredPosition.y < Screen.safeArea.y )
        {
            // Example: a safe area starting at y 40 with height 2000 and an element at y 0 give
            // 2000 / 40 = 50, which the next line turns into -50.
            float finalPos = Screen.safeArea.height / (Screen.safeArea.y + obj.anchoredPosition.y);
            // The result is forced to zero or below, so a positive quotient is negated.
            finalPos = finalPos > 0 ? finalPos * -1 : finalPos;
            obj.anchoredPosition = new Vector2(obj.anchoredPosition.x, finalPos);
            Debug.Log("<SafeAreaY()> Object " + obj.name + " moved from " + obj.anchoredPosition.ToString() + " to " + Screen.safeArea.ToString() + " / Final Y Pos " + finalPos);
        }
    }

    /// <summary>
    /// Replaces the clip on the shared audio source and plays it from the start.
    /// </summary>
    public void PlayCorrectSound()
    {
        audioSource.clip = correctClip;
        audioSource.Play();
    }

    public void PlayWrongSound()
    {
        audioSource.clip = wrongClip;
        audioSource.Play();
    }

    /// <summary>
    /// Loads the named render texture from Resources/RT and uses that same asset as the camera
    /// target and the image's texture, so the image shows what the camera renders.
    /// </summary>
    public void DisplayRenderTexture(string rt, Camera cam, RawImage raw)
    {
        RenderTexture tex;
        tex = Resources.Load<RenderTexture>("RT/" + rt);
        cam.targetTexture = tex;
        raw.texture = tex;
    }

    /// <summary>
    /// Every image gets the same texture and the camera is pointed at it again on each pass, so all
    /// images show one camera view.
    /// </summary>
    public void DisplayRenderTexture(string rt, Camera cam, RawImage[] raw)
    {
        for (int i = 0; i < raw.Length; i++)
        {
            DisplayRenderTexture(rt, cam, raw[i]);
        }

    }

    public void DisplayRenderTexture(Camera cam, RawImage raw)
    {
        // Creates a new RenderTexture with the same settings as the rt_512 asset, so each call
        // gets its own texture instead of sharing that asset.
        RenderTexture tex = new RenderTexture(Resources.Load<RenderTexture>("RT/rt_512"));
        cam.targetTexture = tex;
        raw.texture = tex;
    }

    public UIButtonGifDailyReward buttonGifDailyReward;
}
