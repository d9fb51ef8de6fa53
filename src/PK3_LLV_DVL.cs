/*
 * Runs a letter-tracing round over the five vowels. Start loads the instruction clip, passes the
 * options to DisorderCharOptions and opens the first letter. SetNewOption then loads that letter's
 * lowercase fill and outline textures into the DynamicScrapping drawer, places a 3D character and
 * its word, and starts the companion audio. dynamic.onDrawingComplete lifts the blocker, advances
 * the progress bar and runs the checkmark sequence, which ends by showing the Next button.
 * NextOption hides that feedback and calls SetNewOption again, so indexOpt, currentOption and
 * idCharacter carry state from one round to the next.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class PK3_LLV_DVL : LearningActivity
{
    [Header("DYNAMIC")]
    [Header("BACKGROUND")] public Camera backgroundCamera;
    /// <summary>
    /// The letters to trace; its Count sets the progress bar length in Start, and its order after
    /// DisorderCharOptions sets the sequence of rounds.
    /// </summary>
    List<char> options = new List<char> { 'A', 'E', 'I', 'O', 'U' };
    /// <summary>
    /// Letter being traced now; set in SetNewOption and read by SetLetter to pick the letter sound.
    /// </summary>
    char currentOption;

    private enum cards
    {
        UAC_TTTT
    }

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
    public bool debug;
    /// <summary>
    /// Character id for currentOption, looked up in SetNewOption; it names the prefab bundle and
    /// asset in PutWordlObject3D and the word sound in SetSoundWord, so both must run after it is
    /// set.
    /// </summary>
    string idCharacter;

    private void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    private void Start()
    {
        ABManager.GetInstance().PrintBundles();
        ActivityManager.instance.bar.SetInfo(options.Count);
        if (debug)
        {
            GameObject go = new GameObject();
            go.AddComponent<ABManager>();
        }
        PrepareInstructions();
        DataManager.instance.PrepareDictionaryCharactersIDs();
        ShowButtonAndCheckmark(false);
        // Places the word bar below centre by a share of this panel's height: with a height of
        // 1000 it sits at y = -300 on tablets and -250 otherwise.
        if (ViewManager.instance.IsTablet())
            worldBar.SetPosition(new Vector2(0, -GetComponent<RectTransform>().rect.height * 30 / 100));
        else
            worldBar.SetPosition(new Vector2(0, -GetComponent<RectTransform>().rect.height * 25 / 100));
        ActivityManager.instance.PrepareCongratsCompanion();

        // Options go through DisorderCharOptions before the first SetNewOption reads them, so the
        // first letter comes from the resulting order.
        ActivityManager.instance.DisorderCharOptions(options);
        SetNewOption();

        ActivityManager.instance.PlayTimer();
        // Drawing completion is the only path to the checkmarks and the bar step; the blocker
        // raised in SetNewOption stays active until this runs.
        dynamic.onDrawingComplete = () =>
        {
            blocker.SetActive(false);
            StartCoroutine(DisplayButtonAndCheckmark());
            ActivityManager.instance.bar.Increase();
        };

        dynamic.onError = () =>
        {
            Debug.Log("Error");
        };
    }
    private void Update()
    {
    }
    #region Options 
    public void SetNewOption()
    {
        // Loads a round only while the bar is not finished, reading indexOpt after wrapping it to
        // 0 at options.Count; the second check below then logs the end or hides the word and
        // advances indexOpt, so after each call indexOpt points at the next letter.
        if (!ActivityManager.instance.bar.Finish())
        {
            // Removes the previous round's 3D character before PutWordlObject3D places the new
            // one.
            DestroyWorldObject3D();
            if (indexOpt == options.Count)
                indexOpt = 0;
            currentOption = options[indexOpt];
            List<Color> colors = ViewManager.instance.GetBackgroundColors();
            // Picks a random background colour; the drawing base colour below uses the next entry
            // (wrapping with modulo), so the two always differ when the list holds more than one
            // colour. Example: 4 colours, backgroundColorIndex 3 gives base index 0.
            int backgroundColorIndex = Random.Range(0, colors.Count);
            backgroundCamera.backgroundColor = colors[backgroundColorIndex];
            int i = (backgroundColorIndex + 1) % colors.Count;


            // Fill and outline textures come from separate bundles with the letter lowercased in
            // the asset name, e.g. 'A' gives activity_lin_template_letter_fill_lowercase_a.
            dynamic.StartDrawing(ABManager.GetInstance().GetAsset<Texture2D>("sprites/letters/fill", "activity_lin_template_letter_fill_lowercase_" + currentOption.ToString().ToLower()), ABManager.GetInstance().GetAsset<Texture2D>("sprites/letters/outline", "activity_lin_template_letter_outline_lowercase_" + currentOption.ToString().ToLower()));
            dynamic.SetBaseColor(colors[i]);
            // Stays on until onDrawingComplete turns it off.
            blocker.SetActive(true);
            StartCoroutine(PlayHelpMeDrawLetter());

            idCharacter = DataManager.instance.GetWelveLorCharacterByLetter(currentOption);
            string name = DataManager.instance.GetTextNameCharacter(idCharacter);
            worldBar.SetWorld(name.ToLower(), currentOption.ToString());
            PutWordlObject3D();



        }
        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
        }
        else
        {
            Debug.Log("CONTINUE");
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
        GameObject go = ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/" + idCharacter, idCharacter);
        camLoader.PutObjectInCameraPosition(go, new Vector3(0,-0.6f,2.51f), true);
    }

    void DestroyWorldObject3D()
    {
        camLoader.DestroyObjectInCamera();
    }

    public void SetSoundWord()
    {
        AudioClip clip = ABManager.GetInstance().GetAsset<AudioClip>("sounds/experiences/" + idCharacter + "/" + DataManager.lang.ToString(), "name_" + idCharacter);
        worldBar.source.clip = clip;
    }
    public void PlayWorld()
    {
        SetSoundWord();
        worldBar.source.Play();
    }
    #endregion

    #region COMPANION
    /// <summary>
    /// Plays the single instruction clip, waits its full length, then swaps audioSource to the
    /// current letter's sound and plays it, so the letter is heard right after the instruction.
    /// </summary>
    IEnumerator PlayHelpMeDrawLetter()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
        SetLetter();
        PlayLetter();
    }

    public void SetLetter()
    {
        // Letter sounds sit in a per-language bundle, named by the uppercase letter itself.
        AudioClip clip = ABManager.GetInstance().GetAsset<AudioClip>("sounds/letters/" + DataManager.lang.ToString(), currentOption.ToString());
        audioSource.clip = clip;
    }
    public void PlayLetter()
    {
        audioSource.Play();
    }

    /// <summary>
    /// Must run before any SetNewOption, since PlayHelpMeDrawLetter reads instructionsCompanion[0].
    /// </summary>
    void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();
        AudioClip clip = ABManager.GetInstance().GetAsset<AudioClip>("scenes/activity/pk3_llv_dvl/sounds/" + DataManager.lang.ToString(), "companion_draw_letter");
        instructionsCompanion.Add(clip);
    }
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
    }
    #endregion

    /// <summary>
    /// Hides the checkmarks and Next button, then loads the next letter; once the bar is finished
    /// SetNewOption loads nothing new.
    /// </summary>
    public void NextOption()
    {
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
    /// <summary>
    /// Hiding also returns both checkmark animations to their origin, so the next
    /// DisplayButtonAndCheckmark can animate them to target again.
    /// </summary>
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
    /// <summary>
    /// Shows the word bar and plays its sound, shows the checkmark, then waits the length of
    /// whatever clip audioSource holds plus 0.5 s before the congratulation and the switch to the
    /// circle checkmark; the Next button follows 1.5 s later.
    /// </summary>
    IEnumerator DisplayButtonAndCheckmark()
    {
        DisplayWordBar();
        animCheckmark.SetAnimToTarget();
        ShowCheckmarkCorrect(true);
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
