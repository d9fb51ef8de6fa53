/*
 * Base for coding activities where the player orders action blocks into a sequence that
 * CodingManager runs. Start either performs full setup (bar, resources, levels, game start, intro
 * coroutine, event wiring) or, with debug set, only bar, levels and game start. Prompts go through
 * ShowCompanionBanner, which sets the shared showingBanner flag so callers can wait for one banner
 * to end before the next. CodingManager callbacks then drive the bar, coin transfer, hand hints
 * and the finish view; subclasses set levels and stacks before Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class S1G7_MLV_PR : LearningActivity
{
    protected string[] levels;
    protected bool stacks;

    public UIHandMove playButtonIntructions;

    public bool debug;

    private VFS vfs;
    public RawImage bg;

    [HideInInspector]
    public int coinsObtainedAttemp;

    protected bool showingBanner;

    void Awake()
    {
        // Duration 0 hides the background at once; Intro later fades it in and out.
        bg.CrossFadeAlpha(0, 0, false);
    }


    /// <summary>
    /// Subclasses must assign levels and stacks first, because SetBasicUI reads levels.Length and
    /// SetLevelConfigs passes both to CodingManager.
    /// </summary>
    protected virtual void Start()
    {
        if (!debug)
        {
            SetBasicUI();
            InitResources();
            SetLevelConfigs();
            CodingManager.instance.StartGame(0);
            // Intro indexes instructionsCompanion, so it needs InitResources to have filled the
            // list.
            StartCoroutine(Intro());
            SetEvents();
        }
        else
            DebugMode();
    }

    /// <summary>
    /// Skips resources, intro and event wiring, so no instruction clips, background sound or
    /// callbacks exist in this mode.
    /// </summary>
    private void DebugMode()
    {
        CodingManager.instance.debugMode = true;
        SetBasicUI();
        SetLevelConfigs();
        CodingManager.instance.StartGame(0);
    }

    protected virtual void InitResources()
    {
        vfs = new VFS();
        // With an asset bundle manager present, lookups use bundles, with a language location
        // added before the root; otherwise local paths under AssetBundle are registered.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/S1G7_MLV_PR/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
        }
        // Insertion order fixes the indices used later: 0 to 2 intro, 3 play-button prompt, 4
        // wrong sequence, 5 and 6 stack prompts used by the stacking variant.
        instructionsCompanion = new List<AudioClip>();
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_coding_intro"));
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_coding_use_coding_blocks_to_program_actions"));
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_coding_choose_and_order_sequence"));
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_coding_play_btn_intro"));
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_coding_bad_sequence"));
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_coding_stacks_intro"));
        instructionsCompanion.Add(vfs.Get<AudioClip>("companion_coding_stacks_quantity_intro"));
        // Expects an AudioSource on the main camera and starts the background clip on it.
        AudioSource a = Camera.main.GetComponent<AudioSource>();
        a.clip = vfs.Get<AudioClip>("sounds/Background Sound/Underground_Stream_Looping");
        a.Play();
    }

    protected virtual void SetBasicUI()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
        ActivityManager.instance.bar.SetWhiteBar();
        // One success per level, so finishing every level fills the bar; lost is false.
        ActivityManager.instance.bar.SetInfo(levels.Length, false);
        ActivityManager.instance.bar.Show();
    }

    protected virtual void SetLevelConfigs()
    {
        // Each level string is a space-separated list of direction letters, such as "R R U".
        CodingManager.instance.sequenceControl.stackActions = stacks;

        CodingManager.instance.worldCreator.SetLevels(levels);
    }

    protected virtual IEnumerator Intro()
    {

        // Input stays blocked for the whole intro and is enabled only after the last banner.
        CodingManager.instance.sequenceControl.DisableUIInteraction(false);

        // Instruction 0
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[0], DataManager.instance.GetTextActivities(instructionsCompanion[0].name), 0f, true));
        // With duration 0, ShowCompanionBanner clears the flag after the clip length plus one
        // second.
        yield return new WaitWhile(() => showingBanner);

        // Instruction 1
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[1], DataManager.instance.GetTextActivities(instructionsCompanion[1].name), 0f, true));
        // The drag hint and a one-second background fade-in run alongside the second banner.
        handHint.gameObject.SetActive(true);
        bg.CrossFadeAlpha(1, 1, false);
        StartCoroutine(handHint.ShowHandHintDrag());
        yield return new WaitWhile(() => showingBanner);

        // Instruction 2
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[2], DataManager.instance.GetTextActivities(instructionsCompanion[2].name), instructionsCompanion[2].length + 3, true));
        // The third banner lasts its clip length plus 3 s, e.g. a 4 s clip holds 7 s, before this
        // wait ends.
        yield return new WaitWhile(() => showingBanner);
        bg.CrossFadeAlpha(0, 1, false);

        CodingManager.instance.sequenceControl.EnableUIInteraction();
    }


    /// <summary>
    /// Holds showingBanner true for the banner's life: duration 0 waits clip.length + 1 s, so a 2.5
    /// s clip clears it after 3.5 s; otherwise it waits duration. Overlapping calls share one flag,
    /// so the first to finish clears it.
    /// </summary>
    public IEnumerator ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0, bool showInTop = true)
    {
        showingBanner = true;
        if (showInTop)
            ViewManager.instance.bannerCompanion.PutInTop();
        else
            ViewManager.instance.bannerCompanion.PutInBottom();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
        ViewManager.instance.bannerCompanion.ShowMessage(duration, false);
        AudioManager.instance.PlayClip(clip);
        yield return new WaitForSeconds(duration == 0 ? clip.length + 1f : duration);
        showingBanner = false;
    }

    protected virtual void SetEvents()
    {
        // Plain assignment replaces any handler already set, so the last class to assign a
        // callback owns it.
        CodingManager.instance.successSequenceEvent = OnSuccessSequence;
        CodingManager.instance.wrongSequenceEvent = OnWrongSequence;
        CodingManager.instance.sequenceControl.actionOptionDragEvent = OnActionOptionDragged;
        // The handler is a coroutine, so the lambda starts it on this MonoBehaviour.
        CodingManager.instance.sequenceControl.actionAddedEvent = () => { StartCoroutine(OnActionAddedToSequence()); };
        CodingManager.instance.sequenceControl.runningSequenceEvent = OnRunningSequence;
        CodingManager.instance.levelsCompletedEvent = LevelsCompleted;
    }

    protected virtual void OnSuccessSequence()
    {
        ActivityManager.instance.bar.Increase();
        // Coins earned in the run move to the activity's extra coins; zeroing the counter keeps
        // them from being added twice.
        ActivityManager.instance.coins.extraCoins += CodingManager.instance.coinsAcquired;
        CodingManager.instance.coinsAcquired = 0;
    }

    protected virtual void OnWrongSequence()
    {
        StartCoroutine(ShowCompanionBanner(instructionsCompanion[4], DataManager.instance.GetTextActivities(instructionsCompanion[4].name), instructionsCompanion[4].length + 3, true));
        // A wrong run forfeits the coins gathered during it.
        CodingManager.instance.coinsAcquired = 0;
    }

    protected virtual void OnActionOptionDragged()
    {
        if (handHint.showed)
            handHint.HideHand();
    }

    protected virtual IEnumerator OnActionAddedToSequence()
    {
        // Shows the play-button hint only while it has never been shown, and waits for any current
        // banner before its own.
        if (!playButtonIntructions.showed)
        {
            StartCoroutine(playButtonIntructions.ShowHandHint());
            yield return new WaitWhile(() => showingBanner);
            StartCoroutine(ShowCompanionBanner(instructionsCompanion[3], DataManager.instance.GetTextActivities(instructionsCompanion[3].name), instructionsCompanion[3].length + 3, true));
        }
    }

    protected virtual void OnRunningSequence()
    {
        if (playButtonIntructions.showed)
            playButtonIntructions.HideHand();
    }

    protected virtual void LevelsCompleted()
    {
        ActivityManager.instance.DisplayFinishView();
    }
	
	/// <summary>
	/// Records the card and level id result in two places: the card option and the attempt log.
	/// </summary>
	public void RegisterAC(string card, string lvlId, bool correct){
		ActivityManager.instance.SetOptionInCard (correct, card, lvlId);
        ActivityManager.instance.AddAttempt (card, lvlId, correct);
	}
}
