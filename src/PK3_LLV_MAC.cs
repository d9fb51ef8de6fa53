/*
 * Runs a letter-sound game: the player picks a letter card from a scrolling menu, the camera zooms
 * onto a monster, and five lettered cookies appear; dropping one whose letter matches the chosen
 * letter into the monster's mouth counts as correct. Picking a card runs HideLettersMenu,
 * ZoomInCamera, StartLetter and CreateCookies in turn. Each drop goes through
 * ValidateIfCookieIsOnMonsterMouth, and a correct one goes through AnimateMonsterEatingCookie into
 * NextLetter, which starts another round or returns to the menu for the next letter. The
 * coroutines share level, cookiesEatenOnLevel, letterSelected, monsterIsEating and cookies, and
 * earned stars are saved per child as JSON.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Each letter runs over three levels of two correct drops each. Level 1 shows uppercase cookies,
/// level 2 lowercase ones and level 3 a mix of cases and fonts, and a star is awarded at the end of
/// each level.
/// </summary>
public class PK3_LLV_MAC : LearningActivity
{
    /// <summary>
    /// Prefixes for statistics card ids; RegisterAC uses UAC_IFMA for uppercase values and UAC_IFM
    /// for lowercase ones, then appends the letter in uppercase.
    /// </summary>
    enum cards
    {
        UAC_IFMA,//Upper Case Letter Found in Monster Activity (Pk3_LLV_Mac)
        UAC_IFM,//Lower Case Letter Found in Monster Activity (Pk3_LLV_Mac)
    }

    /// <summary>
    /// Key handed to ActivityManager in Start for the simulated info and the attempt log.
    /// </summary>
    private string INFO_INTELLIGENCE_SIMULATE = "PK3_LLV_MAC";
    /// <summary>
    /// Letters finished through all three levels in this session; NextLetter opens the finish view
    /// when it reaches LETTERS_TO_PLAY, and the back button does not reset it.
    /// </summary>
    private int playedLetters = 0;
    private const int LETTERS_TO_PLAY = 4;
    /// <summary>
    /// Cookies spawned per round; CreateCookies makes sure at least one of them shows the selected
    /// letter.
    /// </summary>
    private const int COOKIES_PER_LEVEL = 5;
    /// <summary>
    /// Correct drops needed to finish a level. Multiplied by LEVELS_BY_LETTER it sets the bar to 2
    /// × 3 = 6 steps per letter, and it is also reused as a factor in some wait times and particle
    /// counts.
    /// </summary>
    private const int COOKIES_TO_EAT_BY_LEVEL = 2;
    private const int LEVELS_BY_LETTER = 3;
    /// <summary>
    /// Random positions tried per cookie before placement gives up: CreateCookies then restarts the
    /// whole round, and GetEmptySpace returns its last try.
    /// </summary>
    private const int MAX_PLACEMENT_ATTEMPTS = 50;

    /// <summary>
    /// 1 means uppercase, 2 lowercase and 3 mixed; NextLetterLevel can push it to 4 for a moment
    /// before NextLetter resets it to 1.
    /// </summary>
    private int level = 1;
    /// <summary>
    /// Correct drops on the current level. AnimateMonsterEatingCookie increments it after
    /// validation, so validation sees the value from before the current drop.
    /// </summary>
    private int cookiesEatenOnLevel = 0;

    /// <summary>
    /// List form of the star flags, one entry per letter, written whole to the JSON file; the
    /// dictionary below indexes the entries by letter id.
    /// </summary>
    private List<StarsAcquired> letterUnlockedStars; 
    private Dictionary<string, StarsAcquired> letterUnlockedStarsHelper;

    /// <summary>
    /// Uppercase letter of the active card, taken from the first character of the card's itemId;
    /// cookie ids are compared against it after uppercasing.
    /// </summary>
    private char letterSelected;

    private AudioSource audioSource;
    public AudioClip letterSelectedClip;

    [Header("Monster of Cookies")]
    public MonsterOfCookies monsterOfCookies;
    /// <summary>
    /// Cookies of the current round, filled by CreateCookies. It stays null until the first round,
    /// and destroyed entries compare as null under Unity's equality checks.
    /// </summary>
    Drag3DSimple[] cookies;
    public Transform insideMouthPosition;
    public ColorBubblesParticles[] colorBubblesParticles;
    public ColorBubblesParticles crumbParticles;
    public AudioSource bubblesAudioSrc;
    /// <summary>
    /// Reverse bubbling effect loaded by LoadResources and assigned to bubblesAudioSrc.
    /// </summary>
    private AudioClip bubblesFx;

    [Header("Fonts for Cookies")]
    public Font normalCookieFont;
    public Font calligraphyCookieFont;

    [Header("UI")]
    public ScrollRectSnap lettersMenu;
    public FadingUI lettersMenuFading;
    MenuCardItem[] letterOptions;
    /// <summary>
    /// Canvas groups under the menu, gathered after the cards exist. Their raycast and interactable
    /// flags are turned off when a letter is chosen and turned back on only by the back button
    /// path.
    /// </summary>
    CanvasGroup[] letterOptionsCVGroup;
    public GameObject cardModel;

    public Button backBtn;
    /// <summary>
    /// True while the menu is on screen: cleared when ZoomInCamera starts and set when
    /// ZoomOutCamera ends. StartLetter does nothing while it is true, and the back button then
    /// closes the activity instead of returning to the menu.
    /// </summary>
    bool lettersMenuShown = true;

    [Header("Camera")]
    public Camera cam;
    public CameraPositions cameraPositions;
    public CameraOrthographicSizes orthographicSizes;

    [Header("World")]
    public Transform world;
    public Transform cookiesSpace;
    public Transform letterHintButton;
    ActionOnMouseEvents3D hintButton;
    AudioSource hintButtonAudioSrc;

    [Header("Progress Bar Stars")]
    public GameObject starModel;
    public ProgressBarStar star1;
    public ProgressBarStar star2;
    public ProgressBarStar star3;

    /// <summary>
    /// Replaced in LoadResources by three cookie shape prefabs; CreateCookies picks one at random
    /// for each cookie.
    /// </summary>
    GameObject[] cookiesPrefabs = new GameObject[3];

    /// <summary>
    /// Uppercase letters in menu order; Start removes 'Ñ' unless the language is Spanish. The order
    /// sets the menu cards, the next letter after one is finished (wrapping from the last to the
    /// first) and the pool of distractor letters.
    /// </summary>
    List<char> options = new List<char>()
    { 
        'A','B','C','D','E','F',
        'G','H','I','J','K','L','M',
        'N','Ñ','O','P','Q','R',
        'S','T','U','V','W','X','Y','Z'
    };

    [Header("Stars Sound")]
    AudioClip starSound;
    public AudioSource star1AudioSrc;
    public AudioSource star2AudioSrc;
    public AudioSource star3AudioSrc;

    /// <summary>
    /// Resolves short asset names against the locations added in Start.
    /// </summary>
    VFS vfs;

    protected override void Awake()
    {
        base.Awake();

        // Sets up a white banner and a hidden black progress bar before Start runs and before any
        // letter is chosen.
        ViewManager.instance.bannerCompanion.SetBannerWhite();
        ActivityManager.instance.bar.SetBlackBar();
        ActivityManager.instance.bar.Hide();
    }

    protected override void Start()
    {
        base.Start();

        // Aqui se puede definir de donde se va a leer primero opciones
        vfs = new VFS();

        // Configurar Fuentes
        if (ABManager.GetInstance() != null)
        {
            // With asset bundles available, names are looked up in a language folder, which is
            // added before the root.
            vfs.useAB = true;
            // Assets de AB
            // Configurar Locations
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            // Assets de Resources
            // Configurar Locations
            vfs.AddLocation("AssetBundle/PK3_LLV_MAC/");

            // Companion instructions and letter phonetics come from language-specific folders, so
            // the same clip names resolve to the current language.
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Sounds/");
            vfs.AddLocation("AssetBundle/Monster Of Letters/");
            vfs.AddLocation("AssetBundle/Sounds/Alphabet Phonetics/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Letters/Images Filled/Upper/");
        }

        // The monster must exist before LoadResources runs, because LoadResources sets the clip on
        // the bubblesAudioSrc that CreateMonsterOfCookies takes from the monster prefab.
        CreateMonsterOfCookies();
        CreateStarsOnProgressBar();
        LoadResources();
        InitBackgroundSound();

        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE);

        // Must run before CreateCardOptions, whose SetCardLoadedStars reads the dictionary filled
        // here.
        LoadStarsAcquiredProgress();

        ActivityManager.instance.PrepareCongratsCompanion();
        // Choosing a card hides the menu, which zooms the camera in and then starts the letter.
        lettersMenu.selectionClicked = (ScrollRectSnapItem scrollRectSnapItem) =>
        {
            HideLettersMenu(scrollRectSnapItem);

            AudioManager.instance.PlayClip(letterSelectedClip);
        };
        lettersMenuFading.FadeInGroup();

        // Done before CreateCardOptions so that no card is made for 'Ñ'; the saved star list still
        // keeps an 'Ñ' entry.
        if (!DataManager.lang.Equals(DataManager.LANGUAGE.ES))
            options.Remove('Ñ');

        // The hint bubble replays the current letter's sound.
        hintButton = letterHintButton.GetComponent<ActionOnMouseEvents3D>();
        hintButton.actionOnMouseDown = PlayCurrentLetterPhoneticSound;
        hintButtonAudioSrc = hintButton.GetComponent<AudioSource>();

        backBtnSound = backBtn.GetComponent<UIButtonSound>();

        // Both coroutines run side by side, so the menu is filled while the intro clips play.
        StartCoroutine(CreateCardOptions());
        StartCoroutine(PlayIntro());

        SetBackButton();
        ActivityManager.instance.PlayTimer();
    }

    private void InitBackgroundSound()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = vfs.Get<AudioClip>("Background Sound/background_music_game_cartoon_1");
        audioSource.Play();
    }

    IEnumerator PlayIntro()
    {
        //Muestra el bocadillo de presentación con el sonido de intro
        string text = DataManager.instance.GetTextActivities(instructionsCompanion[0].name);
        // The banner stays for the clip length plus 3 s, and the next clip starts after the clip
        // length plus 1 s. With a 4 s clip, the instruction starts at 5 s while the first banner
        // lasts until 7 s.
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[0], text, instructionsCompanion[0].length + 3));
        yield return new WaitForSeconds(instructionsCompanion[0].length + 1);

        //Muestra el bocadillo de instrucción con el sonido de instrucción
        string text2 = DataManager.instance.GetTextActivities(instructionsCompanion[1].name);
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[1], text2, instructionsCompanion[1].length + 3));
    }

    /// <summary>
    /// Plays a companion clip with a banner message, turning the monster's volume down for the
    /// given duration and back up afterwards.
    /// </summary>
    public IEnumerator ShowCompanionBanner(AudioClip clip, string message, float duration=0, bool showInTop = true)
    {
        monsterOfCookies.SetSoftVolume();

        if (showInTop)
            ViewManager.instance.bannerCompanion.PutInTop();
        else
            ViewManager.instance.bannerCompanion.PutInBottom();

        ViewManager.instance.bannerCompanion.SetDobleLineSize(message);
        ViewManager.instance.bannerCompanion.ShowMessage(duration, false);

        AudioManager.instance.PlayClip(clip);
        yield return new WaitForSeconds(duration);
        // Keeps the exit button hidden after each banner.
        ActivityManager.instance.ShowButtonExit(false);

        monsterOfCookies.SetNormalVolume();
    }

    private void LoadResources()
    {
        starSound = Resources.Load<AudioClip>("Sounds/Effects/ui_confirmation");

        // Indices matter: 0 and 1 are played by PlayIntro, and 2 by StartLetter at the start of
        // each letter.
        instructionsCompanion = new List<AudioClip>()
        {
            vfs.Get<AudioClip>("lets_play_with_letter_sounds"),
            vfs.Get<AudioClip>("our_friend_likes_cookies_with_letters_that_sound"),
            vfs.Get<AudioClip>("help_our_friend_to_find_the_cookies_with_the_sound")
        };

        cookiesPrefabs = new GameObject[] 
        {
            vfs.Get<GameObject>("Prefabs/phonetic_alphabet_cookie"),
            vfs.Get<GameObject>("Prefabs/phonetic_alphabet_cookie_square"),
            vfs.Get<GameObject>("Prefabs/phonetic_alphabet_cookie_star"),
        };

        // One shared clip for the three star sources played in AnimateStarsAcquired.
        star1AudioSrc.clip = star2AudioSrc.clip = star3AudioSrc.clip = starSound;

        bubblesFx = vfs.Get<AudioClip>("Sound FX/bubbling_reverse");

        bubblesAudioSrc.clip = bubblesFx;

        // Replaces any clip set in the Inspector.
        letterSelectedClip = vfs.Get<AudioClip>("Sound FX/water_drop");
    }

    /// <summary>
    /// Plays the success sound and moves the bar one step 1 s after a correct drop, then plays a
    /// companion congratulation 1 s later.
    /// </summary>
    public IEnumerator PlayCongratsSound()
    {
        yield return new WaitForSeconds(1);
        AudioManager.instance.PlaySuccessSound();
        ActivityManager.instance.bar.Increase();
        yield return new WaitForSeconds(1);
        ActivityManager.instance.NextCongrat();
        AudioManager.instance.PlayClip(ActivityManager.instance.audioCompanion.clip);
    }

    /// <summary>
    /// Handles a cookie released by the player. While the monster is eating, the monster check is
    /// skipped entirely. Otherwise the first hit on the monster decides: a cookie whose first id
    /// character, uppercased, equals letterSelected is correct, so "b" and "B" both match 'B'. Any
    /// other letter sets monsterInHit, which triggers the wrong sound and anger.
    /// </summary>
    private void ValidateIfCookieIsOnMonsterMouth(Drag3DSimple droppedCookie)
    {
        bool correctCookie = false;
        bool monsterInHit = false;

        if (!monsterIsEating)
        {
            for (int i = 0; i < droppedCookie.lastHits2D.Length; i++)
            {
                if (droppedCookie.lastHits2D[i].collider.gameObject.Equals(monsterOfCookies.gameObject))
                {
                    if (droppedCookie.id.ToUpper()[0].Equals(letterSelected))
                    {
                        correctCookie = true;
                        RegisterValueByLevel(true);

                        // The counter is raised later in AnimateMonsterEatingCookie, so a value of
                        // 1 here means this drop finishes the level; the star for the level, at
                        // index level − 1, is lit and saved.
                        if (cookiesEatenOnLevel.Equals(COOKIES_TO_EAT_BY_LEVEL-1))
                        {
                            switch (level)
                            {
                                case 1:
                                    StartCoroutine(ActivateStar(star1));
                                    SaveStarsAcquiredProgress("" + letterSelected, 0);
                                    break;
                                case 2:
                                    StartCoroutine(ActivateStar(star2));
                                    SaveStarsAcquiredProgress("" + letterSelected, 1);
                                    break;
                                case 3:
                                    StartCoroutine(ActivateStar(star3));
                                    SaveStarsAcquiredProgress("" + letterSelected, 2);
                                    break;
                            }
                        }

                        StartCoroutine(PlayCongratsSound());
                        StartCoroutine(AnimateMonsterEatingCookie(droppedCookie));
                        StartCoroutine(HideHintButton());
                    }
                    else
                    {
                        monsterInHit = true;
                    }
                    // Only the first monster hit is checked.
                    break;
                }
            }
        }

        // A drop that is not correct and registered more than one hit is sent back to a fresh spot
        // and logged as a wrong attempt; with one hit or none, the cookie stays where it was
        // released. This includes drops made while the monster is eating, which get no wrong
        // sound.
        if (!correctCookie && droppedCookie.lastHits2D.Length > 1)
        {
            StartCoroutine(AnimateWrongCookie(droppedCookie, monsterInHit));
        }
    }

    /// <summary>
    /// Starts a round for the selected letter once the menu is hidden. Only the first round of a
    /// letter (level 1, nothing eaten) plays the game instruction and the letter sound and resets
    /// the bar to six steps and the stars; every round then creates cookies and shows the hint
    /// bubble.
    /// </summary>
    IEnumerator StartLetter()
    {
        if (!lettersMenuShown)
        {
            if (cookiesEatenOnLevel == 0 && level == 1)
            {
                //Muestra el bocadillo de instrucción con el sonido de instrucción del juego
                string text = DataManager.instance.GetTextActivities(instructionsCompanion[2].name);
                StartCoroutine(ShowCompanionBanner(instructionsCompanion[2], text, instructionsCompanion[1].length + 3));
                yield return new WaitForSeconds(instructionsCompanion[2].length + 0.25f);
                // Cleared so that the letter sound just below does not also pop the hint bubble;
                // PlayCurrentLetterPhoneticSound sets it again.
                startedLetter = false;

                PlayCurrentLetterPhoneticSound();
                ActivityManager.instance.bar.ResetAll();
                ActivityManager.instance.bar.SetInfo(COOKIES_TO_EAT_BY_LEVEL * LEVELS_BY_LETTER);
                ActivityManager.instance.bar.Show();
                ActivityManager.instance.ShowButtonExit(false);
                ResetStars();
            }
            // Drops are accepted again once the new round starts.
            monsterIsEating = false;
            StartCoroutine(CreateCookies());
            StartCoroutine(ShowHintButton());
        }
    }

    /// <summary>
    /// Moves an eaten cookie into the mouth and advances the game. The letter fades and the cookie
    /// tilts within the first tenth of the move, since interpolator / 0.1 reaches 1 after 0.2 s of
    /// the 2 s. The position eases over the full 2 s; then the cookie shrinks for 2 s, is
    /// destroyed, and bubbles play for 4 s. monsterIsEating stays set for this whole time.
    /// </summary>
    IEnumerator AnimateMonsterEatingCookie(Drag3DSimple droppedCookie)
    {
        //Animate the cookie
        monsterIsEating = true;

        cookiesEatenOnLevel++;

        // On levels 1 and 2, every correct drop clears the other cookies and ends the round. On
        // level 3, which has two matching cookies, only the second correct drop does, so the other
        // match stays on the board.
        if (!level.Equals(3) || (level.Equals(3) && cookiesEatenOnLevel.Equals(COOKIES_TO_EAT_BY_LEVEL)))
            StartCoroutine(DestroyCookies(droppedCookie));

        StartCoroutine(monsterOfCookies.Eat());

        float interpolator = 0;
        float duration = 2;
        Vector3 droppedPosition = droppedCookie.t.position;
        Quaternion currentRotation = droppedCookie.t.rotation;
        // Tilts the cookie forward by a random 70 to 109 degrees on x as it enters the mouth.
        Quaternion inMouthRotation = Quaternion.Euler(
            Random.Range(70, 110) + currentRotation.eulerAngles.x,
            currentRotation.eulerAngles.y,
            currentRotation.eulerAngles.z
            );

        TextMesh cookieLetter = droppedCookie.GetComponentInChildren<TextMesh>();
        Color cookieLetterColor = cookieLetter.color;
        cookieLetterColor.a = 0;

        StartCoroutine(CreateCrumbs());

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            // Lerps from the current colour toward the transparent copy; the factor passes 1 at
            // interpolator 0.1, so alpha is 0 from then on.
            cookieLetter.color = Color.Lerp(cookieLetter.color, cookieLetterColor, interpolator / 0.1f);
            //(3(xˆ2) - 2(xˆ3)) 
            droppedCookie.t.rotation = Quaternion.Slerp(currentRotation, inMouthRotation, interpolator / 0.1f);
            float smootherstep = LerpUtils.Smoothstep(interpolator);
            droppedCookie.t.position = Vector3.Lerp(droppedPosition, insideMouthPosition.position, smootherstep);
            yield return null;
        }
        interpolator = 0;

        Vector3 currentScale = droppedCookie.t.localScale;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            droppedCookie.t.localScale = Vector3.Lerp(currentScale, Vector3.zero, interpolator);
            yield return null;
        }

        Destroy(droppedCookie.gameObject);

        colorBubblesParticles[0].EnableEmission();
        colorBubblesParticles[1].EnableEmission();
        bubblesAudioSrc.Play();

        // 2 × 2 = 4 seconds of bubbles.
        yield return new WaitForSeconds(COOKIES_TO_EAT_BY_LEVEL * COOKIES_TO_EAT_BY_LEVEL);
        colorBubblesParticles[0].DisableEmission();
        colorBubblesParticles[1].DisableEmission();

        // Same condition as above, so the first correct drop on level 3 does not move on; the
        // player must drop the second match.
        if(!level.Equals(3) || (level.Equals(3) && cookiesEatenOnLevel.Equals(COOKIES_TO_EAT_BY_LEVEL)))
            NextLetter(letterSelected+"");

        monsterIsEating = false;
    }

    /// <summary>
    /// Decides what follows a finished round. When two cookies were eaten, the level rises; past
    /// level 3 the letter is complete, so playedLetters rises and letterSelected moves to the next
    /// option, wrapping from the last to index 0. After four completed letters the finish view
    /// opens. Otherwise a completed letter animates back through the menu, and any other case
    /// restarts StartLetter for the next round.
    /// </summary>
    private void NextLetter(string letterCompleted)
    {
        bool nextLetter = false;

        if (cookiesEatenOnLevel >= COOKIES_TO_EAT_BY_LEVEL)
        {
            NextLetterLevel();
            if (level > LEVELS_BY_LETTER)
            {
                playedLetters++;

                // Example without 'Ñ': 'Z' is at index 25, and 26 equals the count, so the next
                // letter is 'A'.
                int letterPosition = options.IndexOf(letterSelected) + 1;
                if (letterPosition >= options.Count)
                    letterPosition = 0;
                
                letterSelected = options[letterPosition];
                level = 1;

                nextLetter = true;
            }
        }

        if (playedLetters >= LETTERS_TO_PLAY)
        {
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            if (nextLetter)
                StartCoroutine(AnimateNextLetterTransition(letterCompleted));
            else
            {
                // Stops any earlier StartLetter so that only one round coroutine runs.
                if (startLetterCrt != null)
                    StopCoroutine(startLetterCrt);
                startLetterCrt = StartLetter();
                StartCoroutine(startLetterCrt);
            }
        }
       
    }

    /// <summary>
    /// Handle of the running StartLetter, kept so that NextLetter, ZoomInCamera and the back button
    /// can stop it before starting another.
    /// </summary>
    IEnumerator startLetterCrt;
    /// <summary>
    /// Set while a cookie is being eaten; validation and the wrong-cookie reaction ignore drops
    /// during that time.
    /// </summary>
    private bool monsterIsEating;

    /// <summary>
    /// Returns to the menu without letting the player pick, plays the card stars of the completed
    /// letter, moves the menu to the next card and starts it. The 2.7 s wait matches the longest
    /// run of AnimateStarsAcquired: three 0.5 s fades plus three 0.4 s star sounds.
    /// </summary>
    IEnumerator AnimateNextLetterTransition(string letterCompleted)
    {
        ShowLettersMenu(false);
        yield return new WaitForSeconds(1f);

        StartCoroutine(AnimateStarsAcquired(letterCompleted));
        yield return new WaitForSeconds(2.7f);

        lettersMenu.SelectNextItem();
        yield return new WaitForSeconds(1);
        // HideLettersMenu sets letterSelected again from the card now selected.
        HideLettersMenu(lettersMenu.GetSelectedItem());
    }

    private void NextLetterLevel()
    {
        level++;

        cookiesEatenOnLevel = 0;
    }

    /// <summary>
    /// Emits 12, 8 and 4 crumb particles (2 × 3 × 2, 2 × 2 × 2 and 2 × 2) at 1.5 s, 2.5 s and 3 s
    /// into the eating.
    /// </summary>
    IEnumerator CreateCrumbs()
    {
        yield return new WaitForSeconds(1.5f);
        crumbParticles.Emit(COOKIES_TO_EAT_BY_LEVEL * 3 * COOKIES_TO_EAT_BY_LEVEL);
        yield return new WaitForSeconds(1);
        crumbParticles.Emit(COOKIES_TO_EAT_BY_LEVEL * 2 * COOKIES_TO_EAT_BY_LEVEL);
        yield return new WaitForSeconds(0.5f);
        crumbParticles.Emit(COOKIES_TO_EAT_BY_LEVEL * COOKIES_TO_EAT_BY_LEVEL);
        yield return new WaitForSeconds(1);
        crumbParticles.DisableEmission();
    }

    /// <summary>
    /// Sends a rejected cookie to a new free spot. The wrong sound, and 0.25 s later the angry
    /// animation, play only when the cookie was dropped on the monster, the monster is not eating
    /// and its letter differs. The check is repeated after the wait because eating may have begun
    /// in the meantime.
    /// </summary>
    IEnumerator AnimateWrongCookie(Drag3DSimple cookie, bool playWrongSound)
    {
        RegisterValueByLevel(false);
        if (playWrongSound && !monsterIsEating && cookie.id.ToUpper()[0] != letterSelected)
        {
            AudioManager.instance.PlayWrongSound();
        }
        cookie.UpdateInitialPosition(GetEmptySpace());
        cookie.ReturnToInitialPosition();

        yield return new WaitForSeconds(.25f);
        if (playWrongSound && !monsterIsEating && cookie.id.ToUpper()[0] != letterSelected)
        {
            StartCoroutine(monsterOfCookies.Angry());
        }
        yield return null;
    }

    /// <summary>
    /// interactable is true from the back button, letting the player choose; the automatic
    /// next-letter transition passes false so the cards stay locked. Any running zoom is stopped so
    /// that two zooms do not both drive the camera, and all cookies are removed.
    /// </summary>
    private void ShowLettersMenu(bool interactable)
    {
        lettersMenuFading.FadeInGroup();
        lettersMenu.EnableScrolling();
        if (interactable)
        {
            for (int i = 0; i < letterOptionsCVGroup.Length; i++)
            {
                letterOptionsCVGroup[i].blocksRaycasts = true;
                letterOptionsCVGroup[i].interactable = true;
            }

        }

        if (cameraZoom != null)
            StopCoroutine(cameraZoom);
        cameraZoom = ZoomOutCamera();
        StartCoroutine(cameraZoom);

        StartCoroutine(DestroyCookies());
    }

    private void HideLettersMenu(ScrollRectSnapItem menuItemSelected)
    {
        // First character of the card id, such as 'B' for card "B".
        letterSelected = menuItemSelected.GetComponent<MenuCardItem>().itemId[0];

        lettersMenuFading.FadeOutGroup();
        lettersMenu.DisableScrolling();
        // Locks every card until the back button shows the menu again.
        for (int i = 0; i < letterOptionsCVGroup.Length; i++)
        {
            letterOptionsCVGroup[i].blocksRaycasts = false;
            letterOptionsCVGroup[i].interactable = false;
        }

        if (cameraZoom != null)
            StopCoroutine(cameraZoom);
        cameraZoom = ZoomInCamera();
        StartCoroutine(cameraZoom);
    }

    IEnumerator cameraZoom;
    /// <summary>
    /// Index 0 of the camera sizes and positions is the play view and index 1 the menu view.
    /// lettersMenuShown is cleared first so that StartLetter, started after the 2 s zoom, is not
    /// skipped.
    /// </summary>
    IEnumerator ZoomInCamera()
    {
        float interpolator = 0;
        float duration = 2;
        Transform camTransform = cam.transform;
        lettersMenuShown = false;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float smootherstep = LerpUtils.Smootherstep(interpolator);
            cam.orthographicSize = Mathf.Lerp(orthographicSizes.sizes[1], orthographicSizes.sizes[0], smootherstep);
            camTransform.position = Vector3.Lerp(cameraPositions.positions[1], cameraPositions.positions[0], smootherstep);
            yield return null;
        }        

        if (startLetterCrt != null)
            StopCoroutine(startLetterCrt);
        startLetterCrt = StartLetter();
        StartCoroutine(startLetterCrt);
    }

    IEnumerator ZoomOutCamera()
    {
        float interpolator = 0;
        float duration = 2;
        Transform camTransform = cam.transform;

        // The hint bubble shrinks away as the camera leaves the play view.
        StartCoroutine(HideHintButton());

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float smootherstep = LerpUtils.Smootherstep(interpolator);
            cam.orthographicSize = Mathf.Lerp(orthographicSizes.sizes[0], orthographicSizes.sizes[1], smootherstep);
            camTransform.position = Vector3.Lerp(cameraPositions.positions[0], cameraPositions.positions[1], smootherstep);
            yield return null;
        }
        lettersMenuShown = true;
        // Re-enables the back button that OnBackButtonPressed turned off, now that the menu is
        // fully shown.
        backBtn.enabled = true;
    }
    
    /// <summary>
    /// Builds one round of five cookies.
    /// </summary>
    IEnumerator CreateCookies()
    {

        if (cookies != null && cookies.Length > 0)
        {
            DestroyCookies();
            yield return new WaitForSeconds(1);
        }

        // Fits the spawn area to the current screen width before positions are picked.
        CalculateCookiesSpaceBounds();

        // A working copy of the letter pool is reordered by DisorderOptions and cut to five. If
        // the selected letter is not among them, a random slot is overwritten, so levels 1 and 2
        // have one matching cookie.
        List<char> cookieLetterOptions = new List<char>(options);
        ActivityManager.DisorderOptions(cookieLetterOptions);
        cookieLetterOptions = cookieLetterOptions.Take(COOKIES_PER_LEVEL).ToList();
        if (!cookieLetterOptions.Contains(letterSelected))
            cookieLetterOptions[Random.Range(0, COOKIES_PER_LEVEL)] = letterSelected;

        // Level 3 replaces one non-matching slot with the selected letter, giving two matching
        // cookies; the loop ends because at most one slot matches beforehand.
        if (level.Equals(LEVELS_BY_LETTER))
        {
            int letterIndex;
            char letter;
            do
            {
                letterIndex = Random.Range(0, cookieLetterOptions.Count);
                letter = cookieLetterOptions[letterIndex];
            } while (letter.Equals(letterSelected));

            cookieLetterOptions[letterIndex] = letterSelected;
        }

        cookies = new Drag3DSimple[COOKIES_PER_LEVEL];

        TextMesh firstSelectedLetterTextSet = null;
        int intentos = 0;
        // Places cookies one at a time. Each spot is random within the spawn box, at z −2.5, and
        // must be at least 1.5 units (on x and y) from every cookie already placed.
        for (int i = 0; i < cookies.Length; i++)
        {            
            Vector3 randomCookieSpace;
            bool foundSpace;
            intentos = 0;
            do
            {
                foundSpace = true;
                randomCookieSpace = new Vector3(
                    Random.Range(-(cookiesSpace.localScale.x) / 2, (cookiesSpace.localScale.x) / 2),
                    Random.Range(-(cookiesSpace.localScale.y) / 2, (cookiesSpace.localScale.y) / 2),
                    -2.5f
                    );
                randomCookieSpace += cookiesSpace.position;

                if (i > 0)
                {
                    for (int repeat = 0; repeat < i; repeat++)
                    {
                        if (Vector2.Distance(cookies[repeat].transform.position, randomCookieSpace) < 1.5f)
                            foundSpace = false;
                    }
                }
                intentos++;
            } while (!foundSpace && intentos < MAX_PLACEMENT_ATTEMPTS);

            // If 50 tries failed, every cookie made so far is destroyed and i becomes −1, so the
            // loop restarts at 0 with a new layout.
            if (intentos < MAX_PLACEMENT_ATTEMPTS)
            {

                int indexSprite = Random.Range(0, cookiesPrefabs.Length);
                GameObject cookieGO = Instantiate(cookiesPrefabs[indexSprite], randomCookieSpace, cookiesPrefabs[indexSprite].transform.rotation, world);
                // Starts at zero scale; ScaleUpCookie grows it.
                cookieGO.transform.localScale = Vector3.zero;
                cookies[i] = cookieGO.GetComponent<Drag3DSimple>();
                cookies[i].actionOnMouseUp = delegate (Drag3DSimple droppedCookie)
                {
                    // Undoes the z −1 from mouse down before checking where the cookie was
                    // dropped.
                    Vector3 pos = droppedCookie.transform.position;
                    pos.z = pos.z+1;
                    droppedCookie.transform.position = pos;

                    ValidateIfCookieIsOnMonsterMouth(droppedCookie);
                };

                TextMesh cookieTextMesh = cookieGO.GetComponentInChildren<TextMesh>();
                // Kept hidden while its text, font and material are set, and shown again at the
                // end.
                cookieTextMesh.gameObject.SetActive(false);

                string letterOption = cookieLetterOptions[i].ToString();
                // Remembers the first matching cookie; on level 3 the second match is made to
                // differ from it.
                if (cookieLetterOptions[i].Equals(letterSelected) && firstSelectedLetterTextSet == null)
                {
                    firstSelectedLetterTextSet = cookieTextMesh;
                }

                switch (level)
                {
                    case 1:
                        cookieTextMesh.text = letterOption.ToUpper();
                        break;
                    case 2:
                        cookieTextMesh.text = letterOption.ToLower();
                        break;
                    case 3:
                        // Non-matching cookies and the first match get a random case, and the
                        // second match takes the other case, for example 'b' when the first shows
                        // 'B'.
                        if ((!cookieLetterOptions[i].Equals(letterSelected) || cookieTextMesh.Equals(firstSelectedLetterTextSet)))
                        {
                            if (Random.Range(0, 2) == 0)
                            {
                                cookieTextMesh.text = letterOption.ToUpper();
                            }
                            else
                            {
                                cookieTextMesh.text = letterOption.ToLower();
                            }
                        }
                        else
                            cookieTextMesh.text = firstSelectedLetterTextSet.text == letterOption.ToUpper() ? letterOption.ToLower() : letterOption.ToUpper();
                        break;
                }

                // Levels 1 and 2 use the normal font in their first round and the calligraphy font
                // in the second round, after one cookie is eaten.
                if (level < LEVELS_BY_LETTER)
                {
                    if (cookiesEatenOnLevel == 0)
                    {
                        cookieTextMesh.font = normalCookieFont;
                        cookieTextMesh.GetComponent<MeshRenderer>().material = normalCookieFont.material;
                    }
                    else
                    {
                        cookieTextMesh.font = calligraphyCookieFont;
                        cookieTextMesh.GetComponent<MeshRenderer>().material = calligraphyCookieFont.material;
                    }
                }
                else
                {
                    // Level 3 mixes fonts at random, except for the second match, which takes the
                    // font the first match did not get.
                    if (!cookieLetterOptions[i].Equals(letterSelected) || cookieTextMesh.Equals(firstSelectedLetterTextSet))
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            cookieTextMesh.font = normalCookieFont;
                            cookieTextMesh.GetComponent<MeshRenderer>().material = normalCookieFont.material;
                        }
                        else
                        {
                            cookieTextMesh.font = calligraphyCookieFont;
                            cookieTextMesh.GetComponent<MeshRenderer>().material = calligraphyCookieFont.material;
                        }
                    }
                    else
                    {
                        if (firstSelectedLetterTextSet.font.name == normalCookieFont.name)
                        {
                            cookieTextMesh.font = calligraphyCookieFont;
                            cookieTextMesh.GetComponent<MeshRenderer>().material = calligraphyCookieFont.material;
                        }
                        else
                        {
                            cookieTextMesh.font = normalCookieFont;
                            cookieTextMesh.GetComponent<MeshRenderer>().material = normalCookieFont.material;
                        }
                    }
                }

                // Picking up a cookie brings it 1 unit forward on z and plays the sound of its
                // letter.
                cookies[i].actionOnMouseDown = delegate (Drag3DSimple droppedCookie)
                {
                    Vector3 pos = droppedCookie.transform.position;
                    pos.z = pos.z - 1;
                    droppedCookie.transform.position = pos;
                    AudioManager.instance.PlayClip(GetPhonetic(letterOption));
                };

                Drag3DSimple currentCookie = cookieGO.GetComponent<Drag3DSimple>();
                // The id is the shown text, so its case is what validation and statistics read.
                currentCookie.id = cookieTextMesh.text;
                StartCoroutine(ScaleUpCookie(cookieGO.transform, currentCookie));
                cookieGO.GetComponent<RotateObject>().speed = (Random.Range(0, 2) == 0) ? 45 : -45;

                cookieTextMesh.gameObject.SetActive(true);
            }
            else
            {
                //reset
                i = -1;
                intentos = 0;                
                DestroyCookiesInmediate();
                Debug.LogWarning("Too much attemps to create the cookies");
            }
            // One cookie every 0.125 s, so a round appears over about 0.6 s.
            yield return new WaitForSeconds(0.125f);
        }
    }

    /// <summary>
    /// Shrinks every live cookie except eatingCookie over 0.5 s, then destroys them after 1 s; with
    /// no argument, all cookies go. Does nothing when no round exists yet.
    /// </summary>
    IEnumerator DestroyCookies(Drag3DSimple eatingCookie = null)
    {
        if (cookies != null)
        {
            for (int i = 0; i < cookies.Length; i++)
            {
                if (cookies[i] != null)
                {
                    if (eatingCookie == null || !cookies[i].Equals(eatingCookie))
                    {
                        if (cookies[i].transform != null)
                            StartCoroutine(ScaleDownCookie(cookies[i].transform));
                    }
                }
            }
            yield return new WaitForSeconds(1);
            DestroyCookiesInmediate(eatingCookie);
        }
    }

    /// <summary>
    /// Same removal without animation; it reads cookies directly, so a round must already exist.
    /// </summary>
    private void DestroyCookiesInmediate(Drag3DSimple eatingCookie = null)
    {
        for (int i = 0; i < cookies.Length; i++)
        {
            if (cookies[i] != null)
            {
                if (eatingCookie == null || !cookies[i].Equals(eatingCookie))
                    Destroy(cookies[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Converts the point at 85% of the screen width to world x and uses twice that as the box
    /// width, spanning −x to x; if that point is at world x 6, the box is 12 wide.
    /// </summary>
    private void CalculateCookiesSpaceBounds()
    {
        float cameraTopRightMargin = cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.85f, 0, 0)).x;
        float width = cameraTopRightMargin * 2;
        cookiesSpace.localScale = new Vector3(width, cookiesSpace.localScale.y, cookiesSpace.localScale.z);
    }

    /// <summary>
    /// Pops the hint bubble from zero to 0.15 scale in 0.25 s.
    /// </summary>
    IEnumerator ShowHintButton()
    {
        float interpolator = 0;
        float duration = 0.25f;
        Vector3 buttonScale = new Vector3(0.15f,0.15f,1);

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float smootherstep = LerpUtils.Exponential(interpolator);
            letterHintButton.localScale = Vector3.Lerp(Vector3.zero, buttonScale, smootherstep);
            yield return null;
        }
    }

    IEnumerator HideHintButton()
    {
        float interpolator = 0;
        float duration = 0.125f;
        Vector3 buttonScale = new Vector3(0.15f, 0.15f, 1);
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float smootherstep = LerpUtils.Exponential(interpolator);
            letterHintButton.localScale = Vector3.Lerp(buttonScale, Vector3.zero, smootherstep);
            yield return null;
        }
    }

    /// <summary>
    /// Looks up a letter clip by lowercase name, then a numbered variant _1 or _2 chosen at random,
    /// then _1. For "B" that is "b", then "b_1" or "b_2", then "b_1". Returns null when none
    /// resolve.
    /// </summary>
    private AudioClip GetPhonetic(string letter)
    {
        AudioClip audio = vfs.Get<AudioClip>(letter.ToLower());

        if (audio == null)
            audio = vfs.Get<AudioClip>(letter.ToLower() + "_" + Random.Range(1, 3));
        if (audio == null)
            audio = vfs.Get<AudioClip>(letter.ToLower() + "_1");

        return audio;
    }

    /// <summary>
    /// Builds one menu card per option, showing the filled uppercase letter sprite and any saved
    /// stars.
    /// </summary>
    IEnumerator CreateCardOptions()
    {
        for (int i = 0; i < options.Count; i++)
        {
            var card = Instantiate(cardModel, lettersMenu.scrollRect.content);
            MenuCardItem menuCardItem = card.GetComponent<MenuCardItem>();
            menuCardItem.itemId = options[i] + "";

            Sprite iconSprite = null;
            string iconId = options[i] + "";
            // The 'Ñ' sprite uses the id "nn".
            if (iconId[0] == 'Ñ')
                iconId = "nn";
            iconSprite = vfs.Get<Sprite>("activity_lin_template_letter_fill_uppercase_" + iconId.ToLower());

            menuCardItem.iconImage.sprite = iconSprite;

            card.SetActive(true);
            card.name = options[i]+"";

            // Mostrar las estrellas de la carta si ya ha sido terminada previamente
            SetCardLoadedStars(menuCardItem, options[i].ToString());
        }
        // The scroll setup runs after all cards exist; the layout group and the infinite scroll
        // are started on later frames, one frame apart.
        lettersMenu.enabled = true;
        lettersMenu.GetComponent<UIInfiniteScrollSiblingsStarter>().Init();
        letterOptions = lettersMenu.GetComponentsInChildren<MenuCardItem>();
        letterOptionsCVGroup = lettersMenu.GetComponentsInChildren<CanvasGroup>();
        yield return null;
        lettersMenu.scrollRect.content.GetComponent<HorizontalLayoutGroup>().enabled = true;
        yield return null;
        lettersMenu.GetComponent<UI_InfiniteScroll>().Init();
    }

    /// <summary>
    /// Passes the card the position of its highest saved star, so flags {true,false,true} give 3.
    /// The dictionary indexer throws when the letter has no saved entry.
    /// </summary>
    private void SetCardLoadedStars(MenuCardItem menuCardItem, string id)
    {
        bool star1 = letterUnlockedStarsHelper[id].stars[0];
        bool star2 = letterUnlockedStarsHelper[id].stars[1];
        bool star3 = letterUnlockedStarsHelper[id].stars[2];
        if (star3)
        {
            menuCardItem.SetCardInitActiveStars(3);
        }
        else if (star2)
        {
            menuCardItem.SetCardInitActiveStars(2);
        }
        else if (star1)
        {
            menuCardItem.SetCardInitActiveStars(1);
        }
    }
    /// <summary>
    /// Grows a new cookie to 2.25 scale in 0.125 s with ease-out, then sets the exact size and
    /// enables its drag component.
    /// </summary>
    IEnumerator ScaleUpCookie(Transform cookieTransform, Drag3DSimple dragScr)
    {
        float interpolator = 0;
        float duration = 0.125f;
        Vector3 cookieSize = Vector3.one*2.25f;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float easeOut = LerpUtils.EaseOut(interpolator);
            cookieTransform.localScale = Vector3.Lerp(Vector3.zero, cookieSize, easeOut);
            yield return null;
        }

        if (cookieTransform != null)
            cookieTransform.localScale = cookieSize;

        if (dragScr != null)
            dragScr.enabled = true;
    }
    /// <summary>
    /// Shrinks a cookie over 0.5 s, stopping if it is destroyed in the meantime.
    /// </summary>
    IEnumerator ScaleDownCookie(Transform cookieTransform)
    {
        float interpolator = 0;
        float duration = 0.5f;
        Vector3 cookieSize = Vector3.one * 2.25f;
        while (interpolator < 1)
        {
            if (cookieTransform == null)
                break;
            interpolator += Time.deltaTime / duration;
            float easeIn = LerpUtils.EaseIn(interpolator);
            cookieTransform.localScale = Vector3.Lerp(cookieSize, Vector3.zero, easeIn);
            yield return null;
        }
    }

    /// <summary>
    /// False until the first letter sound of a letter has played; it blocks the hint pop-up for
    /// that first call.
    /// </summary>
    private bool startedLetter=false;
    /// <summary>
    /// Set while the hint pop-up runs, so presses during it do not start another.
    /// </summary>
    private bool scalling;
    private UIButtonSound backBtnSound;

    IEnumerator HintButtonPopUp()
    {
        if (scalling)
            yield return null;
        else
        {
            scalling = true;
            yield return StartCoroutine(SceneUtils.ScaleUpDownObject(hintButton.gameObject, 1.2f, 0.6f));
            scalling = false;
        }
    }

    /// <summary>
    /// Plays the selected letter's sound through the hint bubble's own AudioSource.
    /// </summary>
    private void PlayCurrentLetterPhoneticSound()
    {
        AudioClip clip = GetPhonetic(letterSelected + "");
        hintButtonAudioSrc.clip = clip;
        hintButtonAudioSrc.Play();
        if (startedLetter)
            StartCoroutine(HintButtonPopUp());
        startedLetter = true;
    }

    /// <summary>
    /// Finds a free spot for a rejected cookie by the same rule as CreateCookies, checking all live
    /// cookies, including the one being moved. After 50 failed tries, the last candidate is used
    /// anyway.
    /// </summary>
    private Vector3 GetEmptySpace()
    {
        Vector3 emptySpace;
        
        bool foundEmptySpace;
        int iterations=0;
        do
        {
            foundEmptySpace = true;
            emptySpace = new Vector3(
                Random.Range(-(cookiesSpace.localScale.x) / 2, (cookiesSpace.localScale.x) / 2),
                Random.Range(-(cookiesSpace.localScale.y) / 2, (cookiesSpace.localScale.y) / 2),
                -2.5f
                );
            emptySpace += cookiesSpace.position;

            if (cookies.Length > 0)
            {
                for (int i = 0; i < cookies.Length; i++)
                {
                    if (cookies[i] != null)
                    {
                        if (Vector2.Distance(cookies[i].transform.position, emptySpace) < 1.5f)
                            foundEmptySpace = false;
                    }
                }
            }
            iterations++;
        }while(!foundEmptySpace && iterations < MAX_PLACEMENT_ATTEMPTS);

        return emptySpace;
    }

    /// <summary>
    /// Lights a progress-bar star 1.25 s after the drop. Over 1 s it grows to 1.5 scale, its frame
    /// goes from quarter to full opacity, and its star goes from translucent black to the view's
    /// yellow.
    /// </summary>
    IEnumerator ActivateStar(ProgressBarStar progressBarStar)
    {
        yield return new WaitForSeconds(1.25f);

        float interpolator = 0;
        float duration = 1;

        Transform starTransform = progressBarStar.starContainer.transform;
        Vector2 animatedScale = Vector2.one * 1.5f;
        
        Color containerInitialColor = new Color(1, 1, 1, 0.25f);
        Color containerEndColor = new Color(1, 1, 1, 1);

        Color starInitialColor = new Color(0, 0, 0, 0.25f);
        Color starEndColor = ViewManager.instance.yellow;

        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            float easeOut = LerpUtils.EaseOut(interpolator);

            starTransform.localScale = Vector2.Lerp(Vector2.one, animatedScale, easeOut);
            progressBarStar.starContainer.color = Color.Lerp(containerInitialColor, containerEndColor, easeOut);
            progressBarStar.starImg.color = Color.Lerp(starInitialColor, starEndColor, easeOut);
            yield return null;
        }
    }

    /// <summary>
    /// Puts all three bar stars and the filled bar back to the state that ActivateStar and
    /// AnimateStarsAcquired start from.
    /// </summary>
    private void ResetStars()
    {
        ProgressBarStar star1 = this.star1;
        ProgressBarStar star2 = this.star2;
        ProgressBarStar star3 = this.star3;
        
        star3.starContainer.color = star2.starContainer.color = star1.starContainer.color = new Color(1, 1, 1, 0.25f);
        star3.starImg.color = star2.starImg.color = star1.starImg.color = new Color(0, 0, 0, 0.25f);

        star1.starContainer.transform.localScale = star2.starContainer.transform.localScale = star3.starContainer.transform.localScale = Vector2.one;

        star1.starContainer.GetComponent<FadingUI>().AlphaOne();
        star2.starContainer.GetComponent<FadingUI>().AlphaOne();
        star3.starContainer.GetComponent<FadingUI>().AlphaOne();

        ActivityManager.instance.bar.rectBarFilled.GetComponent<FadingUI>().AlphaOne();
    }

    /// <summary>
    /// Fades the bar and each bar star in turn, lighting the matching card star with a sound when
    /// its saved flag is set, so stars from earlier sessions also show; hides the bar at the end.
    /// </summary>
    IEnumerator AnimateStarsAcquired(string letterID)
    {
        // The card currently selected in the menu receives the stars.
        var menuSelected = lettersMenu.GetSelectedItem();
        var letterMenuCardItem = menuSelected.GetComponent<MenuCardItem>();

        ActivityManager.instance.bar.rectBarFilled.GetComponent<FadingUI>().FadeOut();

        star1.starContainer.GetComponent<FadingUI>().FadeOutGroup();
        yield return new WaitForSeconds(0.5f);

        if (letterUnlockedStarsHelper[letterID].stars[0])
        {
            StartCoroutine(letterMenuCardItem.ActivateStar(0));
            star1AudioSrc.Play();
            yield return new WaitForSeconds(0.4f);
        }

        star2.starContainer.GetComponent<FadingUI>().FadeOutGroup();
        yield return new WaitForSeconds(0.5f);

        if (letterUnlockedStarsHelper[letterID].stars[1])
        {
            StartCoroutine(letterMenuCardItem.ActivateStar(1));
            star2AudioSrc.Play();
            yield return new WaitForSeconds(0.4f);
        }

        star3.starContainer.GetComponent<FadingUI>().FadeOutGroup();
        yield return new WaitForSeconds(0.5f);

        if (letterUnlockedStarsHelper[letterID].stars[2])
        {
            StartCoroutine(letterMenuCardItem.ActivateStar(2));
            star3AudioSrc.Play();
            yield return new WaitForSeconds(0.4f);
        }

        ActivityManager.instance.bar.Hide();
    }

    void SetBackButton()
    {
        backBtn.onClick.RemoveAllListeners();
        backBtn.onClick.AddListener(OnBackButtonPressed);
        ActivityManager.instance.ShowButtonExit(false);
    }

    /// <summary>
    /// The button stays disabled until ZoomOutCamera ends. From the menu it closes the activity;
    /// during play it returns to the menu with the cards unlocked and resets the bar, level and
    /// eaten count, while playedLetters keeps its value.
    /// </summary>
    private void OnBackButtonPressed()
    {
        backBtnSound.PlaySoundTouchButton();

        backBtn.enabled = false;

        if (startLetterCrt != null)
            StopCoroutine(startLetterCrt);

        if (lettersMenuShown) {
            ActivityManager.instance.CloseCurrentActivity();
        }
        else
        {
            StartCoroutine(AnimateStarsAcquired(letterSelected + ""));
            ShowLettersMenu(true);
            ActivityManager.instance.bar.ResetAll();
            ActivityManager.instance.bar.SetInfo(COOKIES_TO_EAT_BY_LEVEL * LEVELS_BY_LETTER);
            ActivityManager.instance.bar.Hide();
            ActivityManager.instance.ShowButtonExit(false);
            level = 1;
            cookiesEatenOnLevel = 0;
        }
    }
    
    ///STATISTICS

    private void RegisterValueByLevel(bool correct)
    {
        // Records an attempt for the case shown on this level. On level 3 it checks the cookies on
        // the board and records uppercase, lowercase or both, depending on which matching cases
        // are present.
        switch (level)
        {
            case 1:
                RegisterAC(letterSelected.ToString().ToUpper(), correct);
                break;
            case 2:
                RegisterAC(letterSelected.ToString().ToLower(), correct); 
                break;
            case 3:
                 if (AreCurrentUpperLetter())
                    RegisterAC(letterSelected.ToString().ToUpper(), correct);
                if (AreCurrentLowerLetter())
                    RegisterAC(letterSelected.ToString().ToLower(), correct);
                break;
        }
    }

    /// <summary>
    /// True when a live cookie shows the selected letter in uppercase.
    /// </summary>
    private bool AreCurrentUpperLetter()
    {
        bool letterDetected = false;
        for (int i = 0; i < cookies.Length; i++)
        {
            if (cookies[i] != null)
            {
                if (cookies[i].id[0].Equals(letterSelected))
                {
                    if (char.IsUpper(cookies[i].id[0]))
                        letterDetected = true;
                }
            }
        }
        return letterDetected;
    }

    /// <summary>
    /// Lowercase counterpart: the id is uppercased for the comparison and must itself be lowercase.
    /// </summary>
    private bool AreCurrentLowerLetter()
    {
        bool letterDetected = false;
        for (int i = 0; i < cookies.Length; i++)
        {
            if (cookies[i] != null)
            {
                if (char.ToUpper(cookies[i].id[0]).Equals(letterSelected))
                {
                    if (char.IsLower(cookies[i].id[0]))
                        letterDetected = true;
                }
            }
        }
        return letterDetected;
    }

    private void RegisterAC(string value, bool correct)
    {
        // The card id is the prefix plus the uppercase letter, so "b" gives "UAC_IFMB" and "B"
        // gives "UAC_IFMAB"; the value itself keeps its case.
        string cardId = char.IsUpper(value[0]) ? cards.UAC_IFMA.ToString() : cards.UAC_IFM.ToString();
        ActivityManager.instance.SetOptionInCard(correct, cardId + value.ToUpper(), value, false);
        ActivityManager.instance.AddAttempt(cardId + value.ToUpper(), value, correct);
    }
    /// <summary>
    /// Instantiates the monster under world, turned 180 degrees on y and scaled 2.5. It then
    /// replaces the Inspector references for mouth, particles, bubble audio and hint bubble with
    /// children found by path in the new monster.
    /// </summary>
    private void CreateMonsterOfCookies()
    {
        GameObject o = Instantiate(vfs.Get<GameObject>("Prefabs/phonetic_alphabet_monster_01"), new Vector3(0, -6.54f, 0), Quaternion.Euler(0, 180, 0), world);

        Transform monsterTransform = o.transform;
        monsterTransform.localScale = Vector3.one * 2.5f;
        monsterOfCookies = o.GetComponent<MonsterOfCookies>();
        monsterOfCookies.Init(vfs);

        insideMouthPosition = monsterTransform.Find("MouthInside");

        colorBubblesParticles[0] = monsterTransform.Find("Color Bubble Particles/Particle System 1").GetComponent<ColorBubblesParticles>();
        colorBubblesParticles[1] = monsterTransform.Find("Color Bubble Particles/Particle System 2").GetComponent<ColorBubblesParticles>();
        crumbParticles = monsterTransform.Find("Crumb Particles").GetComponent<ColorBubblesParticles>();

        bubblesAudioSrc = monsterTransform.Find("Color Bubble Particles").GetComponent<AudioSource>();

        // The hint bubble is nested deep in the monster rig.
        letterHintButton = monsterTransform.Find("Character_cookie_monster_rig_wip_03:grp_RIG_cookie_monster/Character_cookie_monster_rig_wip_03:grp_joint/Character_cookie_monster_rig_wip_03:grp_scale_joint/Character_cookie_monster_rig_wip_03:jnt_COG_01/Character_cookie_monster_rig_wip_03:jnt_spine_01/HelpingBubble");
    }

    /// <summary>
    /// Adds three square stars on the shared progress bar, at 33%, 66% and its right end, plus a
    /// FadingUI on the filled part, and hides the bar's "Final" child. OnDestroy undoes these
    /// changes because the bar belongs to ActivityManager.
    /// </summary>
    public void CreateStarsOnProgressBar()
    {
        GameObject starsEmptyContainer = new GameObject("Stars", typeof(RectTransform));
        RectTransform starsContainer = starsEmptyContainer.transform as RectTransform;

        RectTransform barRange = ActivityManager.instance.bar.rectBarRange;
        starsContainer.SetParent(barRange);
        starsContainer.anchorMin = Vector2.zero;
        starsContainer.anchorMax = Vector2.one;
        starsContainer.offsetMin = starsContainer.offsetMax = Vector2.zero;
        starsContainer.localScale = Vector2.one;

        //Star1
        GameObject star1Temp = Instantiate(starModel, starsContainer);
        RectTransform star1Transform = star1Temp.transform as RectTransform;
        star1Transform.anchorMin = new Vector2(0.33f, 0);
        star1Transform.anchorMax = new Vector2(0.33f, 1);
        star1Transform.pivot = new Vector2(0.5f, 0.5f);
        star1Transform.offsetMin = star1Transform.offsetMax = Vector2.zero;
        // Width equals the bar height; the aspect fitter then keeps the star square from its
        // height.
        star1Transform.sizeDelta = new Vector2(barRange.sizeDelta.y, 0);
        AspectRatioFitter aspectRatioFitterStar1 = star1Temp.AddComponent<AspectRatioFitter>();
        aspectRatioFitterStar1.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
        aspectRatioFitterStar1.aspectRatio = 1;

        star1.starContainer = star1Temp.GetComponent<Image>();
        star1.starImg = star1Transform.Find("Image").GetComponent<Image>();

        //Star2
        GameObject star2Temp = Instantiate(starModel, starsContainer);
        RectTransform star2Transform = star2Temp.transform as RectTransform;
        star2Transform.anchorMin = new Vector2(0.66f, 0);
        star2Transform.anchorMax = new Vector2(0.66f, 1);
        star2Transform.pivot = new Vector2(0.5f, 0.5f);
        star2Transform.offsetMin = star2Transform.offsetMax = Vector2.zero;
        star2Transform.sizeDelta = new Vector2(barRange.sizeDelta.y, 0);
        AspectRatioFitter aspectRatioFitterStar2 = star2Temp.AddComponent<AspectRatioFitter>();
        aspectRatioFitterStar2.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
        aspectRatioFitterStar2.aspectRatio = 1;
        star2.starContainer = star2Temp.GetComponent<Image>();
        star2.starImg = star2Transform.Find("Image").GetComponent<Image>();

        //Star3
        GameObject star3Temp = Instantiate(starModel, starsContainer);
        RectTransform star3Transform = star3Temp.transform as RectTransform;
        star3Transform.anchorMin = new Vector2(1, 0);
        star3Transform.anchorMax = new Vector2(1, 1);
        // A pivot on the right edge keeps the last star inside the bar's end.
        star3Transform.pivot = new Vector2(1, 0.5f);
        star3Transform.offsetMin = star3Transform.offsetMax = Vector2.zero;
        star3Transform.sizeDelta = new Vector2(barRange.sizeDelta.y, 0);
        AspectRatioFitter aspectRatioFitterStar3 = star3Temp.AddComponent<AspectRatioFitter>();
        aspectRatioFitterStar3.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
        aspectRatioFitterStar3.aspectRatio = 1;
        star3.starContainer = star3Temp.GetComponent<Image>();
        star3.starImg = star3Transform.Find("Image").GetComponent<Image>();

        // Fades over 1000 ms, starting fully visible.
        FadingUI fadingBarFilled = ActivityManager.instance.bar.rectBarFilled.gameObject.AddComponent<FadingUI>();
        fadingBarFilled.milliseconds = 1000;
        fadingBarFilled.initAlpha = 1;

        ActivityManager.instance.bar.rectBarRange.Find("Final").gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ActivityManager.instance.bar.rectBarRange.Find("Final").gameObject.SetActive(true);
        Destroy(ActivityManager.instance.bar.rectBarFilled.gameObject.GetComponent<FadingUI>());
        Destroy(star1.starContainer.gameObject);
        Destroy(star2.starContainer.gameObject);
        Destroy(star3.starContainer.gameObject);
    }

    /// <summary>
    /// Marks a star for a letter and rewrites the whole star list to the child's JSON file; an
    /// empty child id falls back to DataManager.OPEN_CHILD_SET. The file name,
    /// "pk3_llv_mac__stars_" plus child id plus ".json", is shared with LoadStarsAcquiredProgress.
    /// </summary>
    public void SaveStarsAcquiredProgress(string letterID, int starIndex)
    {

        string childId;

        if (string.IsNullOrEmpty(ChildrenManager.instance.currentOpenChild.childId.ToString()))
        {
            childId = DataManager.OPEN_CHILD_SET;
        }
        else
        {
            childId = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }

        Debug.LogWarning(">> "+ "SaveStarsAcquiredProgress "+ childId);


        // Sets the flag in the list entry found for the letter and in the dictionary entry.
        int indexOfItemFound = letterUnlockedStars.IndexOf(letterUnlockedStarsHelper[letterID]);
        letterUnlockedStars[indexOfItemFound].stars[starIndex] = true;

        letterUnlockedStarsHelper[letterID].stars[starIndex] = true;

        string childPath = DataManager.instance.GetPathFolderChild(childId);
        string filename = "pk3_llv_mac__stars_" + childId + ".json";
        string savePath = Path.Combine(childPath, filename);

        string dataToSave = JsonHelper.ToJson(letterUnlockedStars.ToArray());
        // Overwrites the file each time a star is earned.
        File.WriteAllText(savePath, dataToSave);

    }
    
    /// <summary>
    /// Reads the child's star file, or when none exists builds 27 entries (A–Z plus Ñ) with no
    /// stars. It then indexes them by id, with a later duplicate id replacing an earlier one.
    /// </summary>
    public void LoadStarsAcquiredProgress()
    {

        string childId;

        if (string.IsNullOrEmpty(ChildrenManager.instance.currentOpenChild.childId.ToString()))
        {
            childId = DataManager.OPEN_CHILD_SET;
        }
        else
        {
            childId = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }

        Debug.LogWarning(">> "+ "LoadStarsAcquiredProgress " + childId);

        string childPath = DataManager.instance.GetPathFolderChild(childId);
        string filename = "pk3_llv_mac__stars_" + childId + ".json";
        string savePath = Path.Combine(childPath, filename);

        if (File.Exists(savePath))
        {
            letterUnlockedStars = JsonHelper.FromJson<StarsAcquired>(File.ReadAllText(savePath)).ToList();
        }
        else
        {
            letterUnlockedStars = new List<StarsAcquired>
            {
                new StarsAcquired("A", new bool[] {false,false,false}),
                new StarsAcquired("B", new bool[] {false,false,false}),
                new StarsAcquired("C", new bool[] {false,false,false}),
                new StarsAcquired("D", new bool[] {false,false,false}),
                new StarsAcquired("E", new bool[] {false,false,false}),
                new StarsAcquired("F", new bool[] {false,false,false}),
                new StarsAcquired("G", new bool[] {false,false,false}),

                new StarsAcquired("H", new bool[] {false,false,false}),
                new StarsAcquired("I", new bool[] {false,false,false}),
                new StarsAcquired("J", new bool[] {false,false,false}),
                new StarsAcquired("K", new bool[] {false,false,false}),
                new StarsAcquired("L", new bool[] {false,false,false}),
                new StarsAcquired("M", new bool[] {false,false,false}),
                new StarsAcquired("N", new bool[] {false,false,false}),
                new StarsAcquired("Ñ", new bool[] {false,false,false}),

                new StarsAcquired("O", new bool[] {false,false,false}),
                new StarsAcquired("P", new bool[] {false,false,false}),
                new StarsAcquired("Q", new bool[] {false,false,false}),
                new StarsAcquired("R", new bool[] {false,false,false}),
                new StarsAcquired("S", new bool[] {false,false,false}),
                new StarsAcquired("T", new bool[] {false,false,false}),
                new StarsAcquired("U", new bool[] {false,false,false}),

                new StarsAcquired("V", new bool[] {false,false,false}),
                new StarsAcquired("W", new bool[] {false,false,false}),
                new StarsAcquired("X", new bool[] {false,false,false}),
                new StarsAcquired("Y", new bool[] {false,false,false}),
                new StarsAcquired("Z", new bool[] {false,false,false})
            };
        }

        letterUnlockedStarsHelper = new Dictionary<string, StarsAcquired>();
        for(int i=0;i<letterUnlockedStars.Count;i++)
        {
            letterUnlockedStarsHelper[letterUnlockedStars[i].id] = letterUnlockedStars[i];
        }
    }
}
