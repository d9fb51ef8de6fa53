/*
 * Runs a tracing round for each digit from 0 to 5 in an order set by DisorderCharOptions, then
 * shows the finish view. Start sets up asset lookup and activity tracking, starts the first round
 * with SetNewOption and then wires the callbacks. A wrong stroke records a failed attempt. A
 * finished path makes the background animator go back, and when that ends the success is recorded,
 * the dancing 3D digit appears, the bar advances and the reward sequence runs. NextOption clears
 * the reward UI and calls SetNewOption for the next digit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PK3_MKV_TN5 : LearningActivity
{
    /// <summary>
    /// "UAC_HTN" is the card id and, with the digit appended, the attempt key, such as "UAC_HTN3".
    /// </summary>
    private enum cards
    {
        UAC_HTN
    }

    private char currentOption;
    private char lastOption;

    public DynamicTracing dynamic;
    public TracingBackgroundAnimator backgroundAnimator;
    public Camera backgroundCamera;

    [Header("UI")]
    public CanvasGroup canvasGroupButtonNext;

    public CanvasGroup canvasGroupCheckmark;

    public CanvasGroup canvasGroupCheckmarkCircle;
    public AnimateScaleUpDown animCheckmark;
    public AnimateScaleUpDown animCheckmarkCircle;

    [Tooltip("Camera where numbers are set")]
    public CameraObject3DLoader camLoader;

    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;
    /// <summary>
    /// Six digits, so the progress bar has six steps.
    /// </summary>
    List<char> options = new List<char>() { '0', '1', '2', '3', '4', '5' };
    private VFS vfs;

    void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    void Start()
    {
        vfs = new VFS();
        // When an asset bundle manager exists, lookup uses a language folder and then the root;
        // otherwise project folders for numbers and instructions are added.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/PK3_MKV_TN5/");
            vfs.AddLocation("AssetBundle/Numbers/Images Tracing");
            vfs.AddLocation("AssetBundle/Numbers/Sounds");
            vfs.AddLocation("AssetBundle/Numbers/Models/Prefabs");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
        }
        ActivityManager.instance.bar.SetInfo(options.Count, false);
        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_MKV_TN5", false);
        ActivityManager.instance.InitAttemps("PK3_MKV_TN5", false);
        ShowButtonAndCheckmark(false);
        ViewManager.instance.bannerCompanion.PutInTop();
        // Must run after vfs is configured and before SetNewOption, whose coroutine reads
        // instructionsCompanion[0].
        PrepareInstructions();
        ActivityManager.instance.PrepareCongratsCompanion();
        ActivityManager.instance.DisorderCharOptions(options);
        SetNewOption();

        // A finished path only starts the go-back animation; the success steps run when that
        // animation ends.
        dynamic.onPathFinishCallback = () =>
        {
            backgroundAnimator.GoBack();
        };
        dynamic.onStrokeWrongCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(false, cards.UAC_HTN.ToString(), currentOption.ToString(), true);
            ActivityManager.instance.AddAttempt(cards.UAC_HTN.ToString() + currentOption.ToString(), currentOption.ToString(), false);
        };
        backgroundAnimator.onGoBackFinishCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(true, cards.UAC_HTN.ToString(), currentOption.ToString(), true);
            ActivityManager.instance.AddAttempt(cards.UAC_HTN.ToString() + currentOption.ToString(), currentOption.ToString(), true);
            dynamic.gameObject.SetActive(false);
            PutNumber3D();
            StartCoroutine(DisplayButtonAndCheckmark());
            ActivityManager.instance.bar.Increase();
        };

        ActivityManager.instance.PlayTimer();
    }

    /// <summary>
    /// Wraps indexOpt to 0 at the list end and traces options[indexOpt], then advances indexOpt
    /// unless the bar reports finished, in which case the finish view opens instead.
    /// </summary>
    public void SetNewOption()
    {
        if (!ActivityManager.instance.bar.Finish())
        {
            // Removes the dancing digit placed after the previous success.
            DestroyNumber3D();

            dynamic.gameObject.SetActive(true);

            if (indexOpt == options.Count)
            {
                indexOpt = 0;
            }
            currentOption = options[indexOpt];

            var colors = ViewManager.instance.GetBackgroundColors();
            backgroundCamera.backgroundColor = colors[Random.Range(0, colors.Count)];

            // The curve comes from Resources at "Patterns/Numbers/<digit>", and the template is
            // "activity_kin_template_number_<digit>".
            dynamic.StartDrawing(
                BezierPath.LoadCurve(
                    (Resources.Load("Patterns" + "/" + "Numbers" + "/" + currentOption.ToString()) as TextAsset).text, 10),
                vfs.Get<Texture2D>("activity_kin_template_number_" + currentOption.ToString())
            );
            
            // The digit's numeric value is passed to the background animator, so '4' gives Init(4)
            // and '0' gives Init(0).
            backgroundAnimator.Init(int.Parse(currentOption.ToString()));
            
            StartCoroutine(PlayHelpMeDrawNumber());
            SetMsgInstruction();
        }

        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
            indexOpt++;
        }
    }

    /// <summary>
    /// Instantiates "dancing_number_&lt;digit&gt;" for the digit just traced; the success callback
    /// calls it before the reward sequence starts.
    /// </summary>
    public void PutNumber3D()
    {
        GameObject go = Object.Instantiate(
            vfs.Get<GameObject>("dancing_number_" + currentOption.ToString())
        );
        camLoader.PutObjectInCamera(go);
    }

    public void DestroyNumber3D()
    {
        camLoader.DestroyObjectInCamera();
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


    //Common functions
    private void PrepareInstructions()
    {
        // A single trace-number clip, which PlayHelpMeDrawNumber reads at index 0.
        instructionsCompanion = new List<AudioClip>();
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_trace_number"));
    }

    /// <summary>
    /// Plays the instruction and then, after its full length, the digit's own sound on the same
    /// audioSource.
    /// </summary>
    IEnumerator PlayHelpMeDrawNumber()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
        PlayNumber();
    }

    void SetMsgInstruction()
    {
        string msg =
            DataManager.lang == DataManager.LANGUAGE.AR ? //Left to right on arabic spanish letter
            currentOption.ToString() + " " + DataManager.instance.GetTextActivities("companion_trace_number") :
            DataManager.instance.GetTextActivities("companion_trace_number") + " " + currentOption.ToString();

        ViewManager.instance.bannerCompanion.SetDobleLineSize(msg);
        ViewManager.instance.bannerCompanion.ShowMessage(0, false);
    }

    /// <summary>
    /// The digit clip is looked up by the bare digit character, such as "3".
    /// </summary>
    void SetNumberAudio()
    {
        audioSource.clip = vfs.Get<AudioClip>(currentOption.ToString());
    }

    void PlayNumber()
    {
        SetNumberAudio();
        audioSource.Play();
    }

    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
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
    /// Fixed timing: the digit sound and the checkmark start together, the congratulation and the
    /// circle come after 2 s, and the next button appears 1.5 s later, 3.5 s in all.
    /// </summary>
    IEnumerator DisplayButtonAndCheckmark()
    {
        StartCoroutine(ViewManager.instance.bannerCompanion.BeginHideMessage());
        PlayNumber();
        animCheckmark.SetAnimToTarget();
        ShowCheckmarkCorrect(true);
        yield return new WaitForSeconds(2f);
        PlayCongratsSound();
        animCheckmark.SetAnimToOrigin();
        animCheckmarkCircle.SetAnimToTarget();
        ShowCheckmarkCircle(true);
        yield return new WaitForSeconds(1.5f);
        ShowNextButton(true);
    }
}
