/*
 * Runs a tracing round for each of the vowels A, E, I, O and U in an order set by
 * DisorderCharOptions, then shows the finish view. Start sets up asset lookup, the progress bar
 * and attempt tracking, calls SetNewOption for the first round and then wires the callbacks. A
 * wrong stroke records a failed attempt. A finished path makes the background animator go back,
 * and when that ends the success is recorded, the bar advances and DisplayButtonAndCheckmark plays
 * the reward with the character's name and 3D model. NextOption hides the reward UI and starts the
 * next round through SetNewOption.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PK3_LKV_TVU : LearningActivity
{
    /// <summary>
    /// The single member's name is the card id passed to SetOptionInCard and, with the letter
    /// appended, the attempt key, such as "UAC_HTLUA" for A.
    /// </summary>
    private enum cards
    {
        UAC_HTLU
    }

    private char currentOption;

    [Header("DYNAMIC")]
    public DynamicTracing dynamic;

    [Header("BACKGROUND")]
    public TracingBackgroundAnimator backgroundAnimator;
    public Camera backgroundCamera;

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
    /// <summary>
    /// Passed to DisorderCharOptions in Start before the first round is chosen; its count of five
    /// sets the number of progress bar steps.
    /// </summary>
    List<char> options = new List<char>() { 'A', 'E', 'I', 'O', 'U' };
    private VFS vfs;
    private string idCharacter;

    void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    void Start()
    {
        vfs = new VFS();
        // When an asset bundle manager exists, assets are found in a language folder and then the
        // root; otherwise several project folders are added, some of them per language.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/PK3_LKV_TVU/");
            vfs.AddLocation("AssetBundle/Letters/Images Tracing/Upper/");
            vfs.AddLocation("AssetBundle/Letters/Images Filled/Upper/");
            vfs.AddLocation("AssetBundle/Letters/Sounds" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Experiences/Models/");
            vfs.AddLocation("AssetBundle/Experiences/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
        }

        ActivityManager.instance.bar.SetInfo(options.Count, false);
        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_LKV_TVU", false);
        ActivityManager.instance.InitAttemps("PK3_LKV_TVU", false);
        // Needs vfs configured above and must come before SetNewOption, whose coroutine plays
        // instructionsCompanion[0].
        PrepareInstructions();
        // Called before SetNewOption, which looks up the character id for the letter through
        // DataManager.
        DataManager.instance.PrepareDictionaryCharactersIDs();
        ShowButtonAndCheckmark(false);
        ViewManager.instance.bannerCompanion.PutInTop();
        // The word bar is moved down by 30% of this panel's height on tablets and by 25%
        // otherwise: with a height of 1000, y is -300 or -250.
        if (ViewManager.instance.IsTablet())
        {
            worldBar.SetPosition(new Vector2(0, -this.GetComponent<RectTransform>().rect.height * 30 / 100));
        }
        else
        {
            worldBar.SetPosition(new Vector2(0, -this.GetComponent<RectTransform>().rect.height * 25 / 100));
        }

        ActivityManager.instance.PrepareCongratsCompanion();
        ActivityManager.instance.DisorderCharOptions(options);
        SetNewOption();

        // A finished path only starts the background's go-back animation; success is recorded when
        // that animation reports it is done.
        dynamic.onPathFinishCallback = () =>
        {
            backgroundAnimator.GoBack();
        };
        dynamic.onStrokeWrongCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(false, cards.UAC_HTLU.ToString(), currentOption.ToString(), true);
            ActivityManager.instance.AddAttempt(cards.UAC_HTLU.ToString() + currentOption.ToString(), currentOption.ToString(), false);
        };
        // Success path: the card and attempt are marked correct, the tracer is hidden, the reward
        // sequence starts and the bar advances one step.
        backgroundAnimator.onGoBackFinishCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(true, cards.UAC_HTLU.ToString(), currentOption.ToString(), true);
            ActivityManager.instance.AddAttempt(cards.UAC_HTLU.ToString() + currentOption.ToString(), currentOption.ToString(), true);
            dynamic.gameObject.SetActive(false);
            StartCoroutine(DisplayButtonAndCheckmark());
            ActivityManager.instance.bar.Increase();
        };

        ActivityManager.instance.PlayTimer();
    }

    /// <summary>
    /// Sets up the round for options[indexOpt], first wrapping indexOpt to 0 at the end of the
    /// list, then advances indexOpt for the next call. When the bar reports finished, no round is
    /// set up and the finish view opens instead. With indexOpt 2, the third vowel in the list is
    /// traced and indexOpt becomes 3.
    /// </summary>
    public void SetNewOption()
    {
        if (!ActivityManager.instance.bar.Finish())
        {
            // Clears the previous round's 3D character model before the tracer comes back.
            DestroyWorldObject3D();

            dynamic.gameObject.SetActive(true);

            if (indexOpt == options.Count)
            {
                indexOpt = 0;
            }
            currentOption = options[indexOpt];

            var colors = ViewManager.instance.GetBackgroundColors();
            backgroundCamera.backgroundColor = colors[Random.Range(0, colors.Count)];

            // The curve is read from Resources at "Patterns/Letters/<letter>_upper", and the
            // template texture name uses the lowercase letter, such as
            // activity_kin_template_letter_uppercase_a for A.
            backgroundAnimator.SetLetter(currentOption);
            backgroundAnimator.Init(3);
            dynamic.StartDrawing(
                BezierPath.LoadCurve(
                    (Resources.Load("Patterns/Letters/" + currentOption.ToString() + "_upper") as TextAsset
                ).text, 10),
                vfs.Get<Texture2D>("activity_kin_template_letter_uppercase_" + currentOption.ToString().ToLower())
            );

            // Plays the instruction and then the letter sound, while the banner shows the matching
            // text.
            StartCoroutine(PlayHelpMeDrawLetter());
            SetMsgInstruction();

            // idCharacter is kept for the reward step, because PutWordlObject3D and SetSoundWord
            // build their asset names from it.
            idCharacter = DataManager.instance.GetWelveLorCharacterByLetter(currentOption);
            string natName = DataManager.instance.GetTextNameCharacter(idCharacter);
            worldBar.SetWorld(natName.ToUpper(), currentOption.ToString());
        }

        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
            // The word bar from the previous reward is hidden only when another round follows.
            HideWordObject();
            indexOpt++;
        }
    }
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
    /// <summary>
    /// Loads the character prefab at "&lt;id&gt;/Models/&lt;id&gt;" and places the new instance at
    /// (0, -0.6, 2.5) through the camera loader.
    /// </summary>
    void PutWordlObject3D()
    {
        GameObject go = Object.Instantiate(
            vfs.Get<GameObject>(idCharacter + "/Models/" + idCharacter)
        );
        camLoader.PutObjectInCameraPosition(go, new Vector3(0, -.6f, 2.5f));
    }

    private void DestroyWorldObject3D()
    {
        camLoader.DestroyObjectInCamera();
    }

    public void SetSoundWord()
    {
        var culture = LangHelper.GetLangWord();
        // The clip is "name_" plus the character id and goes on the word bar's own source, whose
        // clip length DisplayButtonAndCheckmark waits on.
        AudioClip audioWord = vfs.Get<AudioClip>(
            "name_" + idCharacter
        );
        worldBar.source.clip = audioWord;
    }
    public void PlayWorld()
    {
        SetSoundWord();
        worldBar.source.Play();
    }

    /// <summary>
    /// Waits for the full instruction clip before loading and playing the letter sound on the same
    /// audioSource, so the letter does not cut the instruction off.
    /// </summary>
    IEnumerator PlayHelpMeDrawLetter()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
        SetLetter();
        PlayLetter();
    }

    void SetMsgInstruction()
    {
        string msg =
            DataManager.lang == DataManager.LANGUAGE.AR ? //Left to right on arabic spanish letter
            currentOption.ToString() + " " + DataManager.instance.GetTextActivities("companion_trace_letter") :
            DataManager.instance.GetTextActivities("companion_trace_letter") + " " + currentOption.ToString();

        ViewManager.instance.bannerCompanion.SetDobleLineSize(msg);
        ViewManager.instance.bannerCompanion.ShowMessage(0, false);
    }
    public void SetLetter()
    {
        var culture = LangHelper.GetLangWord();
        AudioClip audioLetter = vfs.Get<AudioClip>(currentOption.ToString());
        audioSource.clip = audioLetter;
    }
    public void PlayLetter()
    {
        audioSource.Play();
    }

    /// <summary>
    /// Fills instructionsCompanion with the single trace-letter clip that PlayHelpMeDrawLetter
    /// plays at index 0.
    /// </summary>
    private void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();
        var audAsst = vfs.Get<AudioClip>("companion_trace_letter");
        instructionsCompanion.Add(audAsst);
    }

    public void NextOption()
    {
        ShowButtonAndCheckmark(false);
        SetNewOption();
    }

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
    }

    /// <summary>
    /// Hides the banner, shows the word and plays the name, places the model and grows the
    /// checkmark. After the name clip plus 0.5 s (1.7 s for a 1.2 s clip), the congratulation plays
    /// and the checkmark gives way to the circle. The next button appears 1.5 s later.
    /// </summary>
    IEnumerator DisplayButtonAndCheckmark()
    {
        StartCoroutine(ViewManager.instance.bannerCompanion.BeginHideMessage());
        DisplayWordBar();
        PutWordlObject3D();
        animCheckmark.SetAnimToTarget();
        ShowCheckmarkCorrect(true);
        yield return new WaitForSeconds(worldBar.source.clip.length + 0.5f);
        PlayCongratsSound();
        animCheckmark.SetAnimToOrigin();
        animCheckmarkCircle.SetAnimToTarget();
        ShowCheckmarkCircle(true);
        yield return new WaitForSeconds(1.5f);
        ShowNextButton(true);
    }

    public void PlayCongratsSound()
    {
        // NextCongrat is called before the companion source plays.
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
    }
}
