/*
 * Runs the uppercase version of the vowel-tracing round, loading every asset through a VFS and
 * recording attempts and hand hints per letter. Start builds the VFS first, because
 * PrepareInstructions and every later asset lookup go through it. It then sets up the bar,
 * attempts and layout and loads the first letter. Each drawing completion records a successful
 * attempt, marks the card, advances the bar and plays the checkmark sequence. Each drawing error
 * records a failed attempt and re-enables the drawing hint. NextOption moves on to the next letter
 * until the bar is finished, and then the finish view is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PK3_LLV_DVU : LearningActivity
{
    /// <summary>
    /// Second hand hint, started once after a completed letter and hidden in NextOption; the
    /// drawing hint handHint is separate.
    /// </summary>
    [Header("HIND (additional)")] public UIHandMove handHintTouch;
    List<char> options = new List<char> { 'A', 'E', 'I', 'O', 'U' };
    char currentOption;

    private enum cards
    {
        /// <summary>
        /// Card name used both as the prefix of attempt keys and in SetOptionInCard in the drawing
        /// callbacks.
        /// </summary>
        UAC_HRLU
    }


    [Header("BACKGROUND")] public Camera backgroundCamera;
    [Header("UI")]
    public CanvasGroup canvasGroupButtonNext;
    public CanvasGroup canvasGroupCheckmark;
    public CanvasGroup canvasGroupCheckmarkCircle;
    public CanvasGroup canvasWordContainer;
    public AnimateScaleUpDown animCheckmark;
    public AnimateScaleUpDown animCheckmarkCircle;
    public AnimateScaleUpDown animWord;
    public WorldByLetter worldBar;
    [Tooltip("Camera where objects will be set")]
    public CameraObject3DLoader camLoader;
    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;
    public DynamicScrapping dynamic;
    public GameObject blocker;

    /// <summary>
    /// Asset lookup shared by every loader in this class; created in Start before anything calls
    /// Get.
    /// </summary>
    VFS vfs;
    string idCharacter;

    private void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    // Use this for initialization
    void Start()
    {
        vfs = new VFS();

        // With an ABManager instance the VFS reads bundles from a language folder and the root;
        // otherwise it is pointed at local AssetBundle folders for this activity's textures,
        // models and sounds in the current language. Both setups must hold assets under the names
        // used in this class.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/PK3_LLV_DVU/");
            vfs.AddLocation("AssetBundle/Letters/Images Filled/Upper");
            vfs.AddLocation("AssetBundle/Letters/Images Outline/Upper");
            vfs.AddLocation("AssetBundle/Experiences/Models/");
            vfs.AddLocation("AssetBundle/Experiences/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Letters/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }

        ActivityManager.instance.bar.SetInfo(options.Count);

        // Both calls take this activity's id string and run before any drawing callback can call
        // AddAttempt.
        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_LLV_DVU");
        ActivityManager.instance.InitAttemps("PK3_LLV_DVU");
        //Prepare and cache all instructions
        PrepareInstructions();
        DataManager.instance.PrepareDictionaryCharactersIDs();
        ShowButtonAndCheckmark(false);
        ViewManager.instance.bannerCompanion.PutInTop();

        if (ViewManager.instance.IsTablet())
            worldBar.SetPosition(new Vector2(0, -GetComponent<RectTransform>().rect.height * 30 / 100));
        else
            worldBar.SetPosition(new Vector2(0, -GetComponent<RectTransform>().rect.height * 25 / 100));

        // In landscape the word bar animates to half scale.
        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape)
            animWord.scaleSizeTarget = 0.5f;
        ActivityManager.instance.PrepareCongratsCompanion();

        ActivityManager.instance.DisorderCharOptions(options);
        SetNewOption();

        #region EVENTS DYNAMIC
        // Records a success under the card name plus the letter, e.g. UAC_HRLUE for 'E', then
        // clears isDrawing so Update stops hiding the drawing hint.
        dynamic.onDrawingComplete = () =>
        {
            ActivityManager.instance.AddAttempt("UAC_HRLU" + currentOption.ToString(), currentOption.ToString(), true);
            ActivityManager.instance.SetOptionInCard(true, cards.UAC_HRLU.ToString(), currentOption.ToString());
            blocker.SetActive(false);
            StartCoroutine(DisplayButtonAndCheckmark());
            ActivityManager.instance.bar.Increase();
            dynamic.isDrawing = false;
        };
        // Records a failed attempt under the same key and re-enables the drawing hint; the blocker
        // stays on and the bar does not advance.
        dynamic.onError = () =>
        {
            ActivityManager.instance.AddAttempt("UAC_HRLU" + currentOption.ToString(), currentOption.ToString(), false);
            ActivityManager.instance.SetOptionInCard(false, cards.UAC_HRLU.ToString(), currentOption.ToString());
            handHint.EnableAgainHint();
        };
        #endregion

        ActivityManager.instance.PlayTimer();

        if (ViewManager.instance.IsDesktop())
            ViewManager.instance.FixShaderBug();
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the drawing hint hidden on every frame while the user is drawing.
        if (dynamic.isDrawing)
            handHint.HideHand();
    }
    #region Options 
    /// <summary>
    /// Loads a round only while the bar is not finished, reading indexOpt after wrapping it to 0 at
    /// options.Count; it then shows the finish view or hides the word bar and advances indexOpt for
    /// the next call.
    /// </summary>
    public void SetNewOption()
    {
        if (!ActivityManager.instance.bar.Finish())
        {
            DestroyWorldObject3D();
            if (indexOpt == options.Count)
                indexOpt = 0;
            currentOption = options[indexOpt];
            List<Color> colors = ViewManager.instance.GetBackgroundColors();
            // Background and drawing base colours are neighbouring entries that wrap at the end of
            // the list, so they differ whenever the list holds two or more colours.
            int backgroundColorIndex = Random.Range(0, colors.Count);
            backgroundCamera.backgroundColor = colors[backgroundColorIndex];
            int i = (backgroundColorIndex + 1) % colors.Count;


            // Texture names use the uppercase set but a lowercased letter, e.g. 'I' gives
            // activity_lin_template_letter_outline_uppercase_i.
            dynamic.StartDrawing(vfs.Get<Texture2D>("activity_lin_template_letter_fill_uppercase_" + currentOption.ToString().ToLower()), vfs.Get<Texture2D>("activity_lin_template_letter_outline_uppercase_" + currentOption.ToString().ToLower()));
            dynamic.SetBaseColor(colors[i]);
            blocker.SetActive(true);
            StartCoroutine(PlayHelpMePeelingLetter());

            idCharacter = DataManager.instance.GetWelveLorCharacterByLetter(currentOption);
            string name = DataManager.instance.GetTextNameCharacter(idCharacter);
            worldBar.SetWorld(name.ToUpper(), currentOption.ToString());
            PutWordlObject3D();

            // The drawing hint starts only while its showed flag is false.
            if (!handHint.showed)
                StartCoroutine(handHint.ShowHandHint());




        }
        if (ActivityManager.instance.bar.Finish())
        {
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            HideWordObject();
            indexOpt++;
        }
    }
    #endregion
    #region WORD
    public void DisplayWordBar()
    {
        ViewManager.instance.ActiveCanvasGroup(canvasWordContainer, true);
        animWord.SetAnimToTarget();
        PlayWorld();
    }
    void HideWordObject()
    {
        ViewManager.instance.ActiveCanvasGroup(canvasWordContainer, false);
    }

    void PutWordlObject3D()
    {
        // The VFS result is instantiated here before it goes to the camera loader at the fixed
        // offset.
        GameObject go = Instantiate(vfs.Get<GameObject>(idCharacter));
        camLoader.PutObjectInCameraPosition(go, new Vector3(0, -0.6f, 2.51f), true);
    }

    void DestroyWorldObject3D()
    {
        camLoader.DestroyObjectInCamera();
    }

    public void SetSoundWord()
    {
        AudioClip clip = vfs.Get<AudioClip>("name_" + idCharacter);
        worldBar.source.clip = clip;
    }
    public void PlayWorld()
    {
        SetSoundWord();
        worldBar.source.Play();
    }
    #endregion

    #region COMPANION
    IEnumerator PlayHelpMePeelingLetter()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        if (!audioSource.clip)
            Debug.Log("NULL");

        // Puts the letter on the side that suits the language: for AR the text is the letter, a
        // space, then the instruction text; otherwise the instruction text comes first and the
        // letter last.
        string text = DataManager.lang == DataManager.LANGUAGE.AR ? currentOption.ToString() + " " + DataManager.instance.GetTextActivities("companion_intro_help_me_peeling") : DataManager.instance.GetTextActivities("companion_intro_help_me_peeling") + " " + currentOption.ToString();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(text);
        // ShowMessage gets the clip length plus 3, while the letter sound starts 0.2 s after the
        // instruction clip ends.
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 3);
        yield return new WaitForSeconds(audioSource.clip.length + 0.2f);
        SetLetter();
        PlayLetter();
    }

    public void SetLetter()
    {
        // Letter clips are looked up by the bare letter, e.g. "U".
        AudioClip clip = vfs.Get<AudioClip>(currentOption.ToString());
        audioSource.clip = clip;
    }
    public void PlayLetter()
    {
        audioSource.Play();
    }

    /// <summary>
    /// Depends on vfs, so Start calls it only after the VFS locations are added.
    /// </summary>
    void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();
        AudioClip clip = vfs.Get<AudioClip>("companion_intro_help_me_peeling");
        instructionsCompanion.Add(clip);
    }
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
    }
    #endregion

    public void NextOption()
    {
        // Hides the touch hint if it was shown, before the feedback is reset and the next letter
        // is loaded.
        if (handHintTouch.showed)
            handHintTouch.HideHand();
        ShowButtonAndCheckmark(false);
        SetNewOption();
    }

    #region BUTTON AND CHECKMARKS
    public void ShowNextButton(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupButtonNext, show);
    }
    public void ShowCheckmarkCorrect(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmark, show);
    }
    public void ShowCheckmarkCircle(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmarkCircle, show);
    }
    public void ShowButtonAndCheckmark(bool show)
    {
        ShowNextButton(show);
        ShowCheckmarkCorrect(show);
        ShowCheckmarkCircle(show);
        if (!show)
        {
            animCheckmark.SetAnimToOrigin();
            animCheckmarkCircle.SetAnimToOrigin();
        }
    }
    IEnumerator DisplayButtonAndCheckmark()
    {
        DisplayWordBar();
        // The touch hint starts only while its showed flag is false, with HideHindInTime(5)
        // started alongside it to take it down again.
        if (!handHintTouch.showed)
        {
            StartCoroutine(handHintTouch.ShowHandHint());
            StartCoroutine(handHintTouch.HideHindInTime(5));
        }
        animCheckmark.SetAnimToTarget();
        ShowCheckmarkCorrect(true);
        // Waits the length of the clip held by audioSource plus 0.5 s before the congratulation,
        // then 1.5 s more before the Next button.
        yield return new WaitForSeconds(audioSource.clip.length + 0.5f);
        PlayCongratsSound();
        animCheckmark.SetAnimToOrigin();
        animCheckmarkCircle.SetAnimToTarget();
        ShowCheckmarkCircle(true);
        yield return new WaitForSeconds(1.5f);
        ShowNextButton(true);
    }
    #endregion
}
