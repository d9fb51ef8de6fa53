/*
 * Drives a question activity over two levels of three options each. Each round takes the next
 * option of the current level, activates the EnvironmentCorrectSuit whose correctButtonOption
 * matches it, plays that environment's question clip, then builds answer buttons from the
 * environment's buttonOptions. A correct tap records the attempt and dresses the environment.
 * After the clip and a pause, it either starts the next round or, at a level's end, shows a
 * checkmark and a Next button. level and indexOpt carry the position between rounds, and the
 * progress bar sized in Start gates the finish view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Talteto;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PK4_LLI_SCC : LearningActivity
{
    #region ACTIVITY DATA

    /// <summary>
    /// level indexes this array and environmentsLevels alike, so environmentsLevels needs an entry
    /// for every level reached.
    /// </summary>
    List<ButtonOptions>[] options =
    {
        new List<ButtonOptions>
        {
            ButtonOptions.UMBRELLA_BUTTON_OPTION,
            ButtonOptions.COAT_BUTTON_OPTION,
            ButtonOptions.BOOTS_BUTTON_OPTION
        },
        new List<ButtonOptions>
        {
            ButtonOptions.BOOK_BUTTON_OPTION,
            ButtonOptions.KITCHEN_BUTTON_OPTION,
            ButtonOptions.LIFESAVER_BUTTON_OPTION
        }
    };

    private int level;

    private float delayAfterQuestionClip = 1f;

    private ButtonOptions currentOption;

    public int difficult;

    private enum cards
    {
        UAC_RPCE,
        UAC_RPE
    }

    #endregion

    #region UI
    
    [Header("UI")]
    public CanvasGroup canvasGroupButtonNext;

    public CanvasGroup canvasGroupCheckmark;

    public CanvasGroup canvasGroupCheckmarkCircle;

    public AnimateScaleUpDown animCheckmark;
    
    public AnimateScaleUpDown animCheckmarkCircle;
    
    Button buttonNext;

    public GameObject UIOptions;

    WelvelorMultipleCircleButtons pleiqMultipleCircleButtons;

    #endregion

    #region AUDIO
    
    [Header("AUDIO")]
    [Tooltip("Activity audiosource")]
    public string greetClipName;
    
    #endregion
    
    #region WORLD
    
    [Header("WORLD")]
    public GameObject companion;

    CompanionBehavior companionBehavior;

    AvatarProfile avatarProfile;

    [SerializeField] 
    public EnvironmentCorrectSuitsLevel[] environmentsLevels;
    EnvironmentCorrectSuit currentEnvironment;
    #endregion

    #region UTILS
    public bool debug = false;
    #endregion

    #region REFERENCES
    string companionSoundsPath = "AssetBundle/Companion/Instructions/Sounds/";

    VFS vfs;

    UnityEngine.UI.Button correctButton;
    IEnumerator correctAnswerRtn;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        ViewManager.instance.bannerCompanion.SetBannerWhite();

        buttonNext = canvasGroupButtonNext.GetComponent<Button>();

        avatarProfile = companion.GetComponent<AvatarProfile>();
        companionBehavior = companion.GetComponent<CompanionBehavior>();

        pleiqMultipleCircleButtons = UIOptions.GetComponent<WelvelorMultipleCircleButtons>();

        SetCompanionForTheActivity();//Important that Companion be enabled with attribute: SetActive(true);
    }

    protected override void Start()
    {
        base.Start();

        // With ABManager, the VFS reads bundles, with the language folder added before the root.
        // Otherwise it gets three Resources folders: the activity's own, shared context sounds and
        // companion instruction sounds, the last two per language.
        vfs = new VFS();
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/PK4_LLI_SCC/");
            vfs.AddLocation("AssetBundle/Context/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation(companionSoundsPath + DataManager.lang + "/");
        }

        // Sized by CountTotalOptions, which is 3 + 3 = 6 with the current table; CorrectOption
        // increases the bar once per correct answer.
        ActivityManager.instance.bar.SetInfo(CountTotalOptions(), false);
        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK4_LLI_SCC", false);
        ActivityManager.instance.InitAttemps("PK4_LLI_SCC", false);

        ShowButtonAndCheckmark(false);

        ViewManager.instance.bannerCompanion.PutInTop();

        buttonNext.onClick.AddListener(NextActivity);

        ActivityManager.instance.PrepareCongratsCompanion();

        // Only the first level is reordered here. Each later level is reordered in SetNewActivity
        // when play moves into it.
        ActivityManager.DisorderOptions(options[level]);

        ActivityManager.instance.PlayTimer();
        StartCoroutine(PlayIntro());

        // Clear errors from launching activities
        Debug.ClearDeveloperConsole();
    }

    int CountTotalOptions()
    {
        int total = 0;
        foreach (List<ButtonOptions> list in options)
        {
            total += list.Count;
        }
        return total;
    }

    /// <summary>
    /// indexOpt points at the next option to use and is incremented after each pick, so a level
    /// rolls over when a call finds indexOpt equal to the list count. Trace: picks at 0, 1 and 2
    /// leave indexOpt at 3, and the next call moves to level 1, resets to 0 and picks its first
    /// option. The previous environment is cleaned before the new one is chosen.
    /// </summary>
    public void SetNewActivity()
    {
        if (!ActivityManager.instance.bar.Finish())
        {
            if (currentEnvironment != null)
            {
                currentEnvironment.CleanEnvironment();
            }

            if (indexOpt == options[level].Count)
            {
                level++;
                indexOpt = 0;
                Debug.Log("Disordering options");
                ActivityManager.DisorderOptions(options[level]);
            }
            
            Debug.Log("Level: " + level);
            Debug.Log("Index at instance: " + indexOpt);
            currentOption = options[level][indexOpt];
            StartCoroutine(PlayActivityQuestionClip());
        }

        // Checked again after the round is set up, so a finished bar shows the finish view instead
        // of advancing indexOpt.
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

    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        companionBehavior.Say(ActivityManager.instance.audioCompanion.clip);
    }

    private IEnumerator PlayIntro()
    {
        Debug.Log(">> PlayIntro()");

        // The banner stays up one second past the clip, and the first round starts two seconds
        // after the companion's clip.
        AudioClip audioHelpTakeDecision = vfs.Get<AudioClip>("companion_intro_help_me_take_decision", true);
        companionBehavior.Say(audioHelpTakeDecision);
        Debug.Log("= 1");

        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioHelpTakeDecision.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioHelpTakeDecision.length + 1f, false);

        yield return new WaitForSeconds(companionBehavior.GetClipToSayLength() + 2f);

        SetNewActivity();
    }

    private IEnumerator PlayActivityQuestionClip()
    {
        Debug.Log(">> PlayActivityQuestionClip()");
        //Set here the environment
        SetEnvironment();
        // SetEnvironment must run just before this, because the question clip path comes from the
        // environment it picks; with no match, currentEnvironment is null here.
        string instructionsSoundPath = currentEnvironment.questionClipPath;
        AudioClip instructionsSound = vfs.Get<AudioClip>(instructionsSoundPath, true);
        ViewManager.instance.bannerCompanion.PutInBottom();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(instructionsSound.name));
        ViewManager.instance.bannerCompanion.ShowMessage(instructionsSound.length, false);
        Debug.Log("= 2");
        companionBehavior.Say(instructionsSound);
        Debug.Log("= 3");
        // delayAfterQuestionClip leaves one second after the question before the buttons appear.
        yield return new WaitForSeconds(companionBehavior.GetClipToSayLength() + delayAfterQuestionClip);

        StartActivity();
    }
    
    private void SetCompanionForTheActivity()
    {
        Debug.Log("Setting companion");
        avatarProfile.loadProfile = false;
    }

    public void SetEnvironment()
    {
        currentEnvironment = null;
        // Takes the first environment in this level whose correctButtonOption equals
        // currentOption. If there is no match, currentEnvironment stays null and nothing is
        // activated. Activating an inactive environment runs its Awake and Start the first time,
        // which loads its scenery.
        foreach (EnvironmentCorrectSuit environment in environmentsLevels[level].environmentCorrectSuits)
        {
            if (environment.correctButtonOption == this.currentOption)
            {
                currentEnvironment = environment;
                break;
            }
        }

        if (currentEnvironment != null)
        {
            currentEnvironment.gameObject.SetActive(true);
        }
    }
    
    public void StartActivity()
    {
        if (!handHint.showed)
            StartCoroutine(handHint.ShowHandHint(1));

        ShowOptions(true);

        // One button per entry in the environment's buttonOptions. The array goes through
        // DisorderOptions before the buttons are prepared, so button i takes whatever option is at
        // index i afterwards.
        List<WelvelorUIButton> buttons = pleiqMultipleCircleButtons.CreateButtons(currentEnvironment.buttonOptions.Length);
        ActivityManager.DisorderOptions(currentEnvironment.buttonOptions);
        for (int i = 0; i < currentEnvironment.buttonOptions.Length; i++)
        {
            WelvelorUIButton button = buttons[i];
            button.PrepareButton(currentEnvironment.buttonOptions[i]);

            // Cleared before this round's handler is added, so a button keeps a single handler
            // even if CreateButtons returns buttons used before.
            button.GetButton().onClick.RemoveAllListeners();

            // button is declared inside the loop, so each lambda captures its own button.
            if (button.buttonOption == currentOption)
            {
                correctButton = button.GetButton();
                // The correct listener removes the listeners of every option so a second tap can't
                // score twice, start another CorrectOption or count as wrong.
                correctButton.onClick.AddListener(() =>
                {
                    button.PlayButtonName();
                    currentEnvironment.SetCorrectAnswerEnvironment();
                    // Both handlers look up WelvelorButtonOptions.buttonOptions by currentOption,
                    // not by the tapped option. Card and attempt records are therefore kept under
                    // the asked option's card and id.
                    WelvelorUIButton actualButton = WelvelorButtonOptions.buttonOptions[currentOption];
                    Debug.Log(" - Correct in: " + actualButton.id + " for " + actualButton.cardOwner);
                    ActivityManager.instance.SetOptionInCard(true, actualButton.cardOwner, actualButton.id, false);
                    ActivityManager.instance.AddAttempt(actualButton.cardOwner, actualButton.id, true);
                    AudioClip audio = vfs.Get<AudioClip>(actualButton.clipName, true);
                    float clipLength = AudioManager.instance.GetClipLength(audio);
                    // A CorrectOption still running is stopped first, so only one can advance the
                    // round.
                    if (correctAnswerRtn != null)
                        StopCoroutine(correctAnswerRtn);
                    correctAnswerRtn = CorrectOption(clipLength, button);
                    StartCoroutine(correctAnswerRtn);
                    foreach (WelvelorUIButton optionButton in buttons)
                        optionButton.GetButton().onClick.RemoveAllListeners();
                    handHint.HideHand();
                });
            }
            else
            {
                button.GetButton().onClick.AddListener(() =>
                {
                    WelvelorUIButton actualButton = WelvelorButtonOptions.buttonOptions[currentOption];
                    Debug.Log(" - Wrong in: " + actualButton.id + " for " + actualButton.cardOwner);
                    ActivityManager.instance.SetOptionInCard(false,actualButton.cardOwner, actualButton.id, false);
                    ActivityManager.instance.AddAttempt(actualButton.cardOwner, actualButton.id, false);
                    // The tapped button keeps its listener, so another try is possible.
                    // WrongOption replays that button's name once the wrong sound's length has
                    // passed.
                    float clipLength = AudioManager.instance.PlayWrongSound();
                    StartCoroutine(WrongOption(clipLength, button));
                    handHint.EnableAgainHint();
                    handHint.HideHand();
                });
            }
        }
        pleiqMultipleCircleButtons.ActivateChildren();
    }

    /// <summary>
    /// Waits for the correct clip, marks the button and bumps the bar. indexOpt was already
    /// incremented in SetNewActivity, so it equals the list count only after a level's last option.
    /// In that case the checkmark and Next button wait for a tap; otherwise the next round starts
    /// by itself.
    /// </summary>
    public IEnumerator CorrectOption(float delay, WelvelorUIButton button)
    {
        yield return new WaitForSeconds(delay);
        pleiqMultipleCircleButtons.AnimateChildWithCheckmark(button);
        AudioManager.instance.PlaySuccessSound();
        ActivityManager.instance.bar.Increase();
        PlayCongratsSound();
        yield return new WaitForSeconds(3f);
        if (indexOpt == options[level].Count)
        {
            StartCoroutine(DisplayButtonAndCheckmark());
            ShowOptions(false);
        }
        else
        {
            NextActivity();
        }
    }

    public IEnumerator WrongOption(float delay, WelvelorUIButton button)
    {
        yield return new WaitForSeconds(delay);
        button.PlayButtonName();
    }

    /// <summary>
    /// Reached from the Next button and directly from CorrectOption. It hides the checkmarks and
    /// options before setting up the round.
    /// </summary>
    public void NextActivity()
    {
        ShowButtonAndCheckmark(false);
        ShowOptions(false);
        SetNewActivity();
    }

    #region UI METHODS

    public void ShowNextButton(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupButtonNext, show);
    }

    /// <summary>
    /// Showing plays the success sound, so any caller passing true also plays it; hiding is silent.
    /// </summary>
    public void ShowCheckmarkCorrect(bool show)
    {
        if (show)
            AudioManager.instance.PlaySuccessSound();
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

    public void ShowOptions(bool show)
    {
        UIOptions.SetActive(show);
    }

    /// <summary>
    /// Timeline: checkmark and success sound at 0 s, congrats and circle at 2 s, Next button at 3.5
    /// s.
    /// </summary>
    IEnumerator DisplayButtonAndCheckmark()
    {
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

    #endregion
}
