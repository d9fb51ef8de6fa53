/*
 * Runs a drag-and-drop game: each round spawns cloud buttons that mix good and bad value words,
 * and the player drags them onto a planet's land. A good value moves a sad citizen from outside
 * onto the land and grows it. A bad value pushes a happy citizen off and flashes the land red.
 * Control runs from Start through the intro to SetNewOption, StartGame, PlayNewOptionSound and
 * CreateButtons; drop callbacks lead to OptionDroppedOnLand or WrongAnswer, and when a round's
 * quota of good values is met the clouds are cleared and SetNewOption runs again. The level index,
 * the two citizen lists and the per-round counters are shared by these coroutines, and the level
 * only advances once the land population reaches that level's community target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S2G8_LIE_INC : LearningActivity
{
    /// <summary>
    /// Activity id passed to ActivityManager both to load its data and to set up attempt tracking.
    /// </summary>
    private string INFO_INTELLIGENCE_SIMULATE = "S2G8_LIE_INC";

    /// <summary>
    /// Clip names double as text ids for GetTextActivities; the two index constants below must
    /// match the order in which PrepareInstructions adds the clips.
    /// </summary>
    private static string INTRO_CLIP = "companion_help_me_create_inclusive_and_diverse_community";
    private static string QUESTION_1_CLIP = "companion_add_good_values_to_include_citizen";
    private static int INTRO_CLIP_INDEX = 0;
    private static int QUESTION_1_CLIP_INDEX = 1;

    public bool debug = false;
    [ConditionalHide("debug")]
    public float debugTime = 1f;

    /// <summary>
    /// Per-level tables indexed by level. optionsByLevel.Length sets the progress bar's step count,
    /// so level runs 0 to 3. Example, level 1: three clouds, two good and one bad, and the land
    /// must hold 7 citizens before the level ends.
    /// </summary>
    private int[] optionsByLevel = { 2, 3, 3, 4 };
    private int[] goodValuesToAddByLevel = { 1, 2, 1, 1 };
    private int[] communityByLevel = { 5, 7, 9, 12 };
    /// <summary>
    /// Good values accepted in the current round; StartGame resets it and CorrectAnswer compares it
    /// against goodValuesToAddByLevel[level].
    /// </summary>
    private int currentGoodValuesAddedOnLevel = 0;
    /// <summary>
    /// Last level for which the question clip was played and outside citizens were spawned; -1
    /// makes the first round trigger both.
    /// </summary>
    private int newLevel = -1;
    private int level = 0;

    /// <summary>
    /// Each entry is a value id used to look up the button text, to name its audio clip (prefix
    /// stripped) and to match drops back to the good or bad list.
    /// </summary>
    private string[] goodValues = new string[] { "value_give", "value_help", "value_empathy", "value_friends", "value_effort", "value_will", "value_fun", "value_cheer_up", "value_friendly", "value_love", "value_mercy", "value_compassionate", "value_educated", "value_honest", "value_democratic", "value_optimism", "value_collaboration", "value_fellowship", "value_team", "value_dedication", "value_planification", "value_objectives", "value_hope", "value_resilience", "value_goals", "value_optimism", "value_commitment", "value_confidence", "value_motivation" };
    private string[] badValues = new string[] { "value_hate", "value_envy", "value_selfishness", "value_advantage", "value_destroy", "value_violence", "value_opportunism", "value_confrontation", "value_disrespectful", "value_insensitive", "value_gossip", "value_intrigue", "value_annoying", "value_dishonest", "value_dictatorship", "value_pessimist", "value_passive", "value_pessimism", "value_irresponsible", "value_aggressive", "value_procrastination", "value_least_effort", "value_individualism", "value_improvisation", "value_disintegrates", "value_isolate", "value_conflictive", "value_laziness" };
    /// <summary>
    /// Read cursors into the shuffled option lists; -1 means the list has not been shuffled yet,
    /// and reaching Count triggers a reshuffle.
    /// </summary>
    private int goodOptionsIndex = -1;
    private int badOptionsIndex = -1;
    [Header("Sounds")]
    private AudioSource audioSource;

    [Header("Citizen Configuration")]
    private List<GameObject> outsideCitizen = new List<GameObject>();
    private List<GameObject> internalCitizen = new List<GameObject>();
    /// <summary>
    /// Citizens placed on the land in Awake; while the land holds no more than this, UpdateLandSize
    /// keeps the base size.
    /// </summary>
    private int initialHappyCitizen = 2;
    /// <summary>
    /// Spacing and padding fields are fractions of Screen.width, not pixels.
    /// </summary>
    public float distanceBetweenCitizen = 0.05f;
    public float landPadding = 0.3f;
    public float outsideHorizontalPadding = 0.1f;
    public float outsideVerticalPadding = 0.1f;
    public float outsideDistanceBetweenCitizen = 0.15f;

    /// <summary>
    /// Built once in PrepareOptionsToPlay and reshuffled in place by GetCitizenValuesForLevel.
    /// </summary>
    List<CitizenValue> goodValuesOptions;
    List<CitizenValue> badValuesOptions;

    public GameObject cloudButtonPrefab;

    [Header("Buttons Configuration")]
    public GameObject twoButtonsContainer;
    public GameObject threeButtonsContainerV1;
    public GameObject threeButtonsContainerV2;
    public GameObject fourButtonsContainer;
    /// <summary>
    /// Anchor transforms that become cloud parents; cloud i goes under element i, so each array
    /// needs at least as many entries as its option count.
    /// </summary>
    public Transform[] twoButtons;
    public Transform[] threeButtonsV1;
    public Transform[] threeButtonsV2;
    public Transform[] fourButtons;
    List<GameObject> currentButtons;

    [Header("Canvas Properties")]
    public GraphicRaycaster graphicRaycaster;
    public EventSystem eventSystems;

    [Header("UI World")]
    public Transform planet;
    public UIStarParticlesGenerator starParticles;
    public UIStarParticlesGenerator badParticles;

    [Header("Sound Fx")]
    public AudioSource squeakAudioSrc;
    AudioClip squeakClip;

    VFS vfs;
    /// <summary>
    /// Metadata for the clouds currently on screen, used by ProcessConceptsInClouds to record a
    /// result for the whole round.
    /// </summary>
    List<UIInfoCloudOption> currentClouds;

    enum cards { UAC_RPES, UAC_RPIS }
    string card;

    /// <summary>
    /// Handle kept so a new correct-answer animation can stop the previous one.
    /// </summary>
    IEnumerator animatingCorrect;
    IEnumerator planetScale;

    public Transform planetLand;
    public Transform planetLandContainer;

    /// <summary>
    /// Planet sizes as fractions of screen size; only the x component is read when sampling
    /// positions.
    /// </summary>
    public Vector2 initialPlanetScreenPercentage;
    public Vector2 finalPlanetScreenPercentage;
    public Vector2 outsidePlanetScreenPercentage;
    public GameObject citizenModel;

    /// <summary>
    /// Land size used by GetLandFreeSpace; UpdateLandSize sets it right away, before its scale
    /// animation runs.
    /// </summary>
    Vector2 currentPlanetScreenPercentage;

    public Transform outsideCitizenContainer;

    public Image planetLandImage;
    public Image planetLandGlow1Image;
    public Image planetLandGlow2Image;

    /// <summary>
    /// Citizens are created here, before Start, so the land is already populated when the intro
    /// plays.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ViewManager.instance.bannerCompanion.SetBannerWhite();
        CreateRandomHappyCitizen();
    }

    protected override void Start()
    {
        // Assets resolve through a VFS: with an asset bundle manager present, lookups try the
        // language folder and then the root; otherwise local bundle folders are searched.
        vfs = new VFS();

        if (ABManager.GetInstance () != null) {
            vfs.useAB = true;
            vfs.AddLocation ("/" + DataManager.lang.ToString () + "/");
            vfs.AddLocation ("/");
        } else {
            vfs.AddLocation ("AssetBundle/S2G8_LIE_INC/");
            vfs.AddLocation ("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Sounds/Value Words/" + DataManager.lang.ToString() + "/");
        }

        // base.Start runs after the VFS locations exist.
        base.Start();

        audioSource = GetComponent<AudioSource>();
        audioSource.clip = vfs.Get<AudioClip>("babys_adventure");
        audioSource.Play();

        // Option lists must exist before the first CreateButtons call.
        PrepareOptionsToPlay();

        // The number of progress steps equals the number of levels, so bar.Finish becomes true
        // after the last level's Increase.
        ActivityManager.instance.bar.SetInfo(optionsByLevel.Length, false);
        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE);

        // Must run before PlayIntro, which indexes instructionsCompanion.
        PrepareInstructions();

        ActivityManager.instance.PrepareCongratsCompanion();
        ActivityManager.instance.PlayTimer();
        StartCoroutine(PlayIntro());

        squeakClip = vfs.Get<AudioClip>("Sounds/Sound FX/squeak");
        squeakAudioSrc.clip = squeakClip;
    }

    public void PrepareOptionsToPlay()
    {
        Debug.Log(">> PrepareOptionToDisplay()");
        // Good values carry the UAC_RPIS card id and bad values UAC_RPES; the card travels into
        // each cloud's UIInfoCloudOption and from there into attempt records.
        goodValuesOptions = GetCitizenValuesOptionsList(goodValues, cards.UAC_RPIS.ToString());
        badValuesOptions = GetCitizenValuesOptionsList(badValues, cards.UAC_RPES.ToString());
    }

    /// <summary>
    /// Wraps every string in a CitizenValue tagged with the same card, keeping the input order.
    /// </summary>
    List<CitizenValue> GetCitizenValuesOptionsList(string[] dictValues, string card)
    {
        List<CitizenValue> auxList = new List<CitizenValue>();
        foreach (string citizenValue in dictValues)
        {
            CitizenValue cv = new CitizenValue(citizenValue, card);
            auxList.Add(cv);
        }

        return auxList;
    }
    /// <summary>
    /// Starts a round when the progress bar is not finished, showing the drag hand hint only if it
    /// has not been shown yet. StartGame only starts a coroutine, so the second Finish check sees
    /// the same state. When finished, it waits 5 s, letting the last feedback play, then shows the
    /// finish view.
    /// </summary>
    public IEnumerator SetNewOption()
    {
        Debug.Log("Setting new option");
        if (!ActivityManager.instance.bar.Finish())
        {
            if (!handHint.showed)
            {
                StartCoroutine(handHint.ShowHandHintDrag(2));
            }
            StartGame();
        }

        if (ActivityManager.instance.bar.Finish())
        {
            yield return new WaitForSeconds(5f);
          
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
        }
    }

    /// <summary>
    /// The order of the Add calls fixes INTRO_CLIP_INDEX at 0 and QUESTION_1_CLIP_INDEX at 1.
    /// </summary>
    void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();
        AudioClip auxClip = vfs.Get<AudioClip>("Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/" + INTRO_CLIP);
        instructionsCompanion.Add(auxClip);

        auxClip = vfs.Get<AudioClip>("Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/" + QUESTION_1_CLIP);
        instructionsCompanion.Add(auxClip);
    }

    /// <summary>
    /// Waits one frame, then plays the intro and waits for its length plus 1 s before the first
    /// round starts.
    /// </summary>
    IEnumerator PlayIntro()
    {
        yield return null;
        ShowCompanionBanner(instructionsCompanion[INTRO_CLIP_INDEX], DataManager.instance.GetTextActivities(INTRO_CLIP));
        yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 1f);
        StartCoroutine(SetNewOption());
    }

    public void ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0)
    {
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
        ViewManager.instance.bannerCompanion.ShowMessage(duration, false);
        AudioManager.instance.PlayClip(clip);
    }

    /// <summary>
    /// On the first round of a level it spawns the outside citizens and plays the question clip,
    /// waiting the clip's length (the banner stays 3 s longer); on repeat rounds of the same level
    /// it waits a fixed 2 s. The clouds are created after the wait.
    /// </summary>
    IEnumerator PlayNewOptionSound()
    {
        float audioTime = 2f;
        if (level != newLevel)
        {
            newLevel = level;
            CreateRandomOutsideCitizen();
            ShowCompanionBanner(instructionsCompanion[QUESTION_1_CLIP_INDEX], DataManager.instance.GetTextActivities(QUESTION_1_CLIP), instructionsCompanion[QUESTION_1_CLIP_INDEX].length + 3);
            audioTime = instructionsCompanion[QUESTION_1_CLIP_INDEX].length;
        }
        yield return new WaitForSeconds(audioTime);
        CreateButtons();
    }

    /// <summary>
    /// NextCongrat picks the clip first; the banner text is then looked up by that clip's name.
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        string congratsClipName = DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name);
        ShowCompanionBanner(ActivityManager.instance.audioCompanion.clip, congratsClipName, ActivityManager.instance.audioCompanion.clip.length + 3);
    }

    /// <summary>
    /// Matches the dropped id against both lists, checking good values first; an id found in
    /// neither list does nothing. A bad value sends a land citizen outside, flashes the land,
    /// returns the cloud to its start and records a wrong answer.
    /// </summary>
    void OptionDroppedOnLand(DragUI droppedCitizenValue)
    {
        Debug.Log("Validating citizen value");
        CitizenValue goodValue = goodValuesOptions.Find(citizenValue => citizenValue.name == droppedCitizenValue.id);
        CitizenValue badValue = badValuesOptions.Find(citizenValue => citizenValue.name == droppedCitizenValue.id);
        if (goodValue != null)
        {
            CorrectAnswer(droppedCitizenValue);
        } else if (badValue != null)
        {
            RemoveACitizenFromLand();
            badParticles.Emit();
            StartCoroutine(AnimateNegativeLand());
            droppedCitizenValue.ResetPosition();
            WrongAnswer(droppedCitizenValue);
            droppedCitizenValue.GetComponent<AnimateButtonAnswer>().WrongAnswer();
        }
    }

    /// <summary>
    /// Records the result under every cloud in the round, not just the dropped one; with three
    /// clouds and one correct drop, three attempts marked true are added.
    /// </summary>
    void ProcessConceptsInClouds(bool result)
    {
        foreach(UIInfoCloudOption infoCloudOption in currentClouds)
        {
            ActivityManager.instance.AddAttempt(infoCloudOption.card, infoCloudOption.id, result);
            ActivityManager.instance.SetOptionInCard(result, infoCloudOption.card, infoCloudOption.id);
        }
    }

    /// <summary>
    /// The equality test starts CleanButtons once per round, on the drop that meets the quota. A
    /// coroutine from an earlier drop that was still waiting would also see the met quota and start
    /// a second round, so the previous animation is stopped first.
    /// </summary>
    void CorrectAnswer(DragUI droppedCitizenValue)
    {
        Debug.Log(">> CorrectAnswer");
        handHint.HideHand();
        AudioManager.instance.PlaySuccessSound();
        currentGoodValuesAddedOnLevel++;
        if (currentGoodValuesAddedOnLevel == goodValuesToAddByLevel[level])
        {
            StartCoroutine(CleanButtons());
        }
        if (animatingCorrect != null)
            StopCoroutine(animatingCorrect);
        animatingCorrect = AnimateCorrectAnswer(droppedCitizenValue);
        StartCoroutine(animatingCorrect);
        ProcessConceptsInClouds(true);
    }

    /// <summary>
    /// After the congrats clip, the round ends only if the quota is met. The level advances only
    /// when the land holds at least communityByLevel[level] citizens; otherwise the same level
    /// replays with new clouds and no new outside citizens. Example, level 0: land starts at 2,
    /// target 5, one good value per round, so three correct rounds without a wrong drop are needed.
    /// </summary>
    IEnumerator AnimateCorrectAnswer(DragUI droppedCitizenValue)
    {
        PlayCongratsSound();
        droppedCitizenValue.GetComponent<ScaleOnClick>().ScaleZero();
        AnimatePlanetReaction();
        MakeAHappyCitizen();
        starParticles.transform.position = droppedCitizenValue.lastPosition;
        starParticles.Emit();
        yield return new WaitForSeconds(ActivityManager.instance.audioCompanion.clip.length);
        if (currentGoodValuesAddedOnLevel == goodValuesToAddByLevel[level])
        {
            if (internalCitizen.Count >= communityByLevel[level])
            {
                level++;
                ActivityManager.instance.bar.Increase();
            }
            StartCoroutine(SetNewOption());
        }
    }

    /// <summary>
    /// Also called when a cloud is dropped off the land; that path moves no citizen and does not
    /// reset the cloud here.
    /// </summary>
    void WrongAnswer(DragUI droppedCitizenValue)
    {
        Debug.Log(">> WrongAnswer");
        handHint.HideHand();
        StartCoroutine(AnimateWrongAnswer());
        ProcessConceptsInClouds(false);
    }

    IEnumerator AnimateWrongAnswer()
    {
        AudioManager.instance.PlayWrongSound();
        yield return null;
    }

    /// <summary>
    /// Resets the round counter before the clouds are created.
    /// </summary>
    void StartGame()
    {
        currentGoodValuesAddedOnLevel = 0;
        StartCoroutine(PlayNewOptionSound());
    }

    /// <summary>
    /// Picks the layout by option count, choosing one of two three-button layouts at random, and
    /// instantiates one cloud per anchor. Each cloud then starts off screen horizontally and slides
    /// back to its anchor.
    /// </summary>
    void CreateButtons()
    {
        currentClouds = new List<UIInfoCloudOption>();
        int optionsAmount = optionsByLevel[level];
        Transform[] optionsStartPosition = new Transform[0];
        //all the screen for x,y reference
        switch (optionsAmount)
        {
            case 2:
                twoButtonsContainer.SetActive(true);
                optionsStartPosition = twoButtons;
                break;
            case 3:
                float selectedV = UnityEngine.Random.Range(0f, 1f);
                if (selectedV > 0.5f)
                {
                    threeButtonsContainerV1.SetActive(true);
                    optionsStartPosition = threeButtonsV1;
                } else
                {
                    threeButtonsContainerV2.SetActive(true);
                    optionsStartPosition = threeButtonsV2;
                }
                break;
            case 4:
                fourButtonsContainer.SetActive(true);
                optionsStartPosition = fourButtons;
                break;
        }
        List<CitizenValue> valuesForCurrentLevel = GetCitizenValuesForLevel();
        currentButtons = new List<GameObject>();
        float screenWidth = Screen.width;
        for ( int i = 0; i < optionsAmount; i++)
        {
            GameObject auxCloudGo = Instantiate(cloudButtonPrefab, optionsStartPosition[i]);
            DragUI auxDragUIScr = auxCloudGo.GetComponent<DragUI>();
            auxDragUIScr.m_EventSystem = eventSystems;
            auxDragUIScr.m_Raycaster = graphicRaycaster;
            // This id is what OptionDroppedOnLand searches for in the good and bad lists.
            auxDragUIScr.id = valuesForCurrentLevel[i].name;
            auxDragUIScr.actionDroppedOnTarget = (DragUI dragUIScr) => {
                Debug.Log("Dropped on land");
                OptionDroppedOnLand(dragUIScr);
            };
            auxDragUIScr.actionDroppedOnWrongTarget = (DragUI dragUIScr) => {
                Debug.Log("Dropped out of land");
                WrongAnswer(dragUIScr);
            };
            string textOnButton = "";
            // Arabic text is used as returned; other languages get a capitalized first character.
            if (DataManager.lang == DataManager.LANGUAGE.AR) {
                textOnButton = DataManager.instance.GetTextWords(valuesForCurrentLevel[i].name);
            } else {
                textOnButton = GetCapitalizedCitizenValueName(valuesForCurrentLevel[i]);
            }

            Debug.Log("<VALUE>" + valuesForCurrentLevel[i].name);

            auxCloudGo.GetComponentInChildren<Text>().text = textOnButton;
            // The clip name is the id without its prefix, e.g. "value_help" becomes "help".
            AudioClip auxClip = vfs.Get<AudioClip>(valuesForCurrentLevel[i].name.ToLower().Replace("value_", ""));
            auxDragUIScr.audioClip = auxClip;
            UIInfoCloudOption cloudInfo = auxCloudGo.AddComponent<UIInfoCloudOption>();
            cloudInfo.id = valuesForCurrentLevel[i].name;
            // Card id used when this cloud's attempts are recorded.
            cloudInfo.card = valuesForCurrentLevel[i].acchievementID;
            currentButtons.Add(auxCloudGo);
            currentClouds.Add(cloudInfo);
            Transform auxTransform = auxCloudGo.transform;
            float xPos = 0f;
            // Start x in screen space, e.g. with Screen.width 1000: index 0 at -500 (off left),
            // index 2 at 1500 (off right), index 1 right for two options or random otherwise.
            // Index 3 has no case and starts at x = 0.
            switch (i)
            {
                case 0:
                    xPos = -screenWidth / 2;
                    break;
                case 1:
                case 2:
                    if (optionsAmount == 2 || i == 2)
                    {
                        xPos = screenWidth * 1.5f;
                    }
                    else
                    {
                        float selected = UnityEngine.Random.Range(0f, 1f);
                        xPos = selected > 0.5f ? screenWidth * 1.5f : -screenWidth / 2;
                    }
                    break;
            }
            // Zeroing the local position takes y from the anchor; only x is then overridden in
            // world space.
            auxTransform.localPosition = Vector2.zero;
            auxTransform.position = new Vector2(xPos, auxTransform.position.y);
            StartCoroutine(AnimateCloudOptionMovement(auxTransform, auxDragUIScr));
        }
        // Started after all clouds exist, because it reads every button in currentButtons.
        StartCoroutine(SetAllCloudsTextSizeEquals());
    }

    /// <summary>
    /// Takes the level's number of good values, then fills the remaining slots with bad values.
    /// Each list reshuffles when its cursor wraps, so values do not repeat until the list is used
    /// up. The final shuffle keeps good values from always taking the first anchors; for example
    /// level 3 gives one good and three bad.
    /// </summary>
    List<CitizenValue> GetCitizenValuesForLevel()
    {
        List<CitizenValue> newOptions = new List<CitizenValue>();
        for (int i = 0; i < goodValuesToAddByLevel[level]; i++)
        {
            if (goodOptionsIndex >= goodValuesOptions.Count || goodOptionsIndex == -1)
            {
                goodOptionsIndex = 0;
                ActivityManager.DisorderOptions(goodValuesOptions);
            }
            newOptions.Add(goodValuesOptions[goodOptionsIndex++]);
        }

        for (int i = 0; i < optionsByLevel[level] - goodValuesToAddByLevel[level]; i++)
        {
            if (badOptionsIndex >= badValuesOptions.Count || badOptionsIndex == -1)
            {
                badOptionsIndex = 0;
                ActivityManager.DisorderOptions(badValuesOptions);
            }
            newOptions.Add(badValuesOptions[badOptionsIndex++]);
        }
        ActivityManager.DisorderOptions(newOptions);
        return newOptions;
    }

    /// <summary>
    /// Uppercases the first character of the translated word; the looked-up text must be non-empty,
    /// since index 0 is written.
    /// </summary>
    string GetCapitalizedCitizenValueName(CitizenValue citizenValue)
    {

        char[] textFormated = DataManager.instance.GetTextWords(citizenValue.name).ToString().ToCharArray();
        textFormated[0] = Char.ToUpper(textFormated[0]);
        return new string(textFormated); ;
    }

    /// <summary>
    /// Waits 1 s so the success feedback shows, slides every cloud off screen (each one is
    /// destroyed at the end of its slide), then waits another 1 s before hiding all four layout
    /// containers.
    /// </summary>
    IEnumerator CleanButtons()
    {
        yield return new WaitForSeconds(1f);
        if ( currentButtons != null)
        {
            foreach ( GameObject buttonGo in currentButtons)
            {
                StartCoroutine(AnimateCloudOptionMovementOut(buttonGo.transform));
            }
            currentButtons.Clear();
        }

        yield return new WaitForSeconds(1f);
        twoButtonsContainer.SetActive(false);
        threeButtonsContainerV1.SetActive(false);
        threeButtonsContainerV2.SetActive(false);
        fourButtonsContainer.SetActive(false);
    }

    /// <summary>
    /// Eases the cloud's local position from its off-screen offset to zero, the anchor, over 1 s.
    /// It then stores the arrival point as the drag reset position, so ResetPosition returns the
    /// cloud to its anchor.
    /// </summary>
    IEnumerator AnimateCloudOptionMovement(Transform buttonTransform, DragUI dragUIScr)
    {
        float interpolator = 0f;
        float duration = 1f;

        Vector2 initialPosition = buttonTransform.localPosition;
        Vector2 finalPosition = Vector2.zero;

        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / duration;

            float t = LerpUtils.EaseOut(interpolator);
            buttonTransform.localPosition = Vector2.Lerp(initialPosition, finalPosition, t);
            yield return null;
        }
        dragUIScr.forcedInitialPosition = true;
        dragUIScr.SetInitialPosition(buttonTransform.position);
    }

    /// <summary>
    /// Restarts the bounce so overlapping correct answers do not run two scale animations at once.
    /// </summary>
    void AnimatePlanetReaction()
    {
        if (planetScale != null)
            StopCoroutine(planetScale);
        planetScale = ScaleUpPlanet();
        StartCoroutine(planetScale);
    }

    /// <summary>
    /// Grows the planet by 7.5% over 0.125 s with ease-out, then eases back to the starting scale
    /// over 1.25 s.
    /// </summary>
    IEnumerator ScaleUpPlanet()
    {
        float interpolator = 0f;
        float duration = 0.125f;

        Vector2 initialScale = planet.localScale;
        Vector2 finalScale = initialScale * 1.075f;

        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / duration;

            float t = LerpUtils.EaseOut(interpolator);
            planet.localScale = Vector2.Lerp(initialScale, finalScale, t);
            yield return null;
        }

        interpolator = 0f;
        duration = 1.25f;

        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / duration;

            float t = LerpUtils.EaseIn(interpolator);
            planet.localScale = Vector2.Lerp(finalScale, initialScale, t);
            yield return null;
        }
    }

    /// <summary>
    /// Slides the cloud out toward the nearer edge (centre right goes to 1.5 widths, otherwise to
    /// -0.5 widths) over 0.4 s, then destroys it.
    /// </summary>
    IEnumerator AnimateCloudOptionMovementOut(Transform buttonTransform)
    {
        float interpolator = 0f;
        float duration = 0.4f;

        Vector2 initialPosition = buttonTransform.position;
        Vector2 finalPosition = new Vector2(buttonTransform.position.x > Screen.width / 2f ? Screen.width * 1.5f : -Screen.width / 2, initialPosition.y);
        Debug.Log("Final position: " + finalPosition);
        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / duration;

            float t = LerpUtils.EaseOut(interpolator);
            buttonTransform.position = Vector2.Lerp(initialPosition, finalPosition, t);
            yield return null;
        }
        Destroy(buttonTransform.gameObject);
    }

    /// <summary>
    /// Waits a frame so the text rects have their layout sizes. It takes the smallest best-fit size
    /// across all clouds, capped at the first cloud's font size, and applies it to every cloud with
    /// best fit turned off, so all labels match.
    /// </summary>
    IEnumerator SetAllCloudsTextSizeEquals()
    {
        yield return null;
        int fontSize = 0;
        List<Text> textComponents = new List<Text>();
        foreach ( GameObject button in currentButtons)
        {
            Text textComponent = button.GetComponentInChildren<Text>();
            textComponents.Add(textComponent);
            if (fontSize == 0)
                fontSize = textComponent.fontSize;
            int auxFontSize = TextUtils.AproximateBestFit(textComponent.text, textComponent.fontSize, (int)textComponent.rectTransform.rect.width, (int)textComponent.rectTransform.rect.height, 0.5f);
            if (auxFontSize < fontSize)
            {
                fontSize = auxFontSize;
            }
        }
        foreach (Text textComponent in textComponents)
        {
            textComponent.resizeTextForBestFit = false;
            textComponent.fontSize = fontSize;
        }
    }

    /// <summary>
    /// Puts initialHappyCitizen happy citizens on the land; each position is checked against those
    /// already placed.
    /// </summary>
    void CreateRandomHappyCitizen()
    {
        currentPlanetScreenPercentage = initialPlanetScreenPercentage;

        for (int i = 0; i < initialHappyCitizen; i++)
        {
            GameObject newCitizenGo = Instantiate(citizenModel, planetLandContainer);
            newCitizenGo.SetActive(true);

            newCitizenGo.transform.position = GetLandFreeSpace();
            internalCitizen.Add(newCitizenGo);
            newCitizenGo.GetComponent<FaceExpressionUIController>().SetAGoodExpression();
        }
    }

    /// <summary>
    /// Growth ratio = internal count / level target, or 0 while the count is at or below
    /// initialHappyCitizen. Example, level 0 with 3 citizens: 3/5 = 0.6, so the land scale goes to
    /// 1 + 0.6 × 0.4 = 1.24 over 2 s, and the planet fraction moves 60% of the way from its initial
    /// to its final size.
    /// </summary>
    IEnumerator UpdateLandSize()
    {
        currentPlanetScreenPercentage = initialPlanetScreenPercentage + (finalPlanetScreenPercentage - initialPlanetScreenPercentage) * (internalCitizen.Count > initialHappyCitizen ? (float)internalCitizen.Count / (float)communityByLevel[level] : 0f);
        float interpolator = 0f;
        float duration = 2f;
        float multiplier = 0.4f;
        Vector2 lastScale = planetLand.localScale;
        Vector2 newScale = Vector2.one + Vector2.one * (internalCitizen.Count > initialHappyCitizen ? (float)internalCitizen.Count / (float)communityByLevel[level] : 0f) * multiplier;

        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / duration;
            float t = LerpUtils.Smootherstep(interpolator);
            planetLand.localScale = Vector2.Lerp(lastScale, newScale, t);
            yield return null;
        }
    }

    /// <summary>
    /// Samples random points in a square centered on the land, with a half side of Screen.width ×
    /// (planet fraction − landPadding) / 2. It keeps sampling until the point is at least
    /// distanceBetweenCitizen × Screen.width from every internal citizen.
    /// </summary>
    Vector2 GetLandFreeSpace()
    {
        float randomSizeX = (Screen.width * (currentPlanetScreenPercentage.x - landPadding))/2;
        float randomSizeY = (Screen.width * (currentPlanetScreenPercentage.x - landPadding)) / 2;
        Vector2 newPos;
        bool findNewPosition;
        do
        {
            newPos = planetLand.position;
            newPos.x += UnityEngine.Random.Range(-randomSizeX, randomSizeX);
            newPos.y += UnityEngine.Random.Range(-randomSizeY, randomSizeY);

            findNewPosition = false;
            foreach ( GameObject citizenGo in internalCitizen)
            {
                if (Vector2.Distance(citizenGo.transform.position, newPos) < Screen.width * distanceBetweenCitizen)
                {
                    findNewPosition = true;
                }
            }
        } while (findNewPosition);
        return newPos;
    }

    /// <summary>
    /// Spawns enough sad citizens to fill the level's target, e.g. 7 − 5 = 2 on level 1; a zero or
    /// negative difference spawns none. Each starts half a screen further out on its own side and
    /// walks in.
    /// </summary>
    void CreateRandomOutsideCitizen()
    {
        int newOutsideCitizen = (communityByLevel[level] - internalCitizen.Count);
        List<Vector2> added = new List<Vector2>();
        for (int i = 0; i < newOutsideCitizen; i++)
        {
            GameObject newCitizenGo = Instantiate(citizenModel, outsideCitizenContainer);
            newCitizenGo.SetActive(true);
            Transform citizenTransform = newCitizenGo.transform;
            // The chosen targets are passed as exclusions because the new citizens are not
            // standing at their targets yet, so checking their current positions would not keep
            // them apart.
            Vector2 citizenFinalPos = GetOutsideFreeSpace(added);
            added.Add(citizenFinalPos);
            outsideCitizen.Add(newCitizenGo);
            newCitizenGo.GetComponent<FaceExpressionUIController>().SetABadExpression();
            Vector2 newPos = citizenFinalPos;
            newPos.x += citizenFinalPos.x > Screen.width / 2 ? Screen.width / 2 : -Screen.width / 2;
            citizenTransform.position = newPos;
            StartCoroutine(MoveCitizenToNewPosition(citizenTransform, citizenFinalPos));
        }

    }

    /// <summary>
    /// Picks a point outside the land: on each axis the offset from the land center is at least the
    /// planet's half-size and at most the device-dependent limit, with a random sign. It retries
    /// until the point is spaced from every outside citizen and every excluded position.
    /// </summary>
    Vector2 GetOutsideFreeSpace(List<Vector2> excludeList = null)
    {
        float randomSizeX = (Screen.width * outsidePlanetScreenPercentage.x) / 2;
        float randomSizeY = (Screen.width * outsidePlanetScreenPercentage.x) / 2;
        // Tablets allow a wider horizontal band and a narrower vertical one than other devices.
        float limitX = ViewManager.instance.GetDeviceType().Equals(DeviceType.TABLET) ? 0.875f : 0.7f;
        float limitY = ViewManager.instance.GetDeviceType().Equals(DeviceType.TABLET) ? 0.6f : 0.65f;
        Vector2 newPos;
        bool findNewPosition;
        do
        {
            newPos = planetLand.position;
                if ( UnityEngine.Random.Range(0, 2) == 0)
                {
                
                newPos.x += UnityEngine.Random.Range(randomSizeX, Screen.width * limitX/ 2);
                } else
                {
                    newPos.x -= UnityEngine.Random.Range(randomSizeX, Screen.width * limitX / 2);
                }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                newPos.y += UnityEngine.Random.Range(randomSizeY, Screen.width * limitY / 2);
            } else
            {
                newPos.y -= UnityEngine.Random.Range(randomSizeY, Screen.width * limitY / 2);
            }

            findNewPosition = false;
            foreach (GameObject citizenGo in outsideCitizen)
            {
                if (Vector2.Distance(citizenGo.transform.position, newPos) < Screen.width * outsideDistanceBetweenCitizen)
                {
                    findNewPosition = true;
                }
            }
            if ( excludeList != null && !findNewPosition)
            {
                foreach( Vector2 pos in excludeList)
                {
                    if (Vector2.Distance(pos, newPos) < Screen.width * outsideDistanceBetweenCitizen)
                    {
                        findNewPosition = true;
                    }
                }
            }
        } while (findNewPosition);
        return newPos;
    }

    /// <summary>
    /// Moves a random outside citizen onto the land with a happy face. UpdateLandSize is called
    /// first because it sets the planet fraction before its first yield, so the free spot is
    /// sampled on the grown land.
    /// </summary>
    void MakeAHappyCitizen()
    {
        if ( outsideCitizen.Count > 0)
        {
            GameObject citizenToAdd = outsideCitizen[UnityEngine.Random.Range(0, outsideCitizen.Count)];
            outsideCitizen.Remove(citizenToAdd);
            internalCitizen.Add(citizenToAdd);
            citizenToAdd.GetComponent<FaceExpressionUIController>().SetAGoodExpression();
            StartCoroutine(UpdateLandSize());
            Vector2 newPos = GetLandFreeSpace();
            StartCoroutine(MoveCitizenToNewPosition(citizenToAdd.transform, newPos));
        }
    }

    /// <summary>
    /// Moves a random land citizen outside with a sad face, shrinking the land; nothing happens if
    /// the land is empty.
    /// </summary>
    void RemoveACitizenFromLand()
    {
        if (internalCitizen.Count > 0)
        {
            GameObject outsideCitizenGo = internalCitizen[UnityEngine.Random.Range(0, internalCitizen.Count)];
            internalCitizen.Remove(outsideCitizenGo);
            outsideCitizen.Add(outsideCitizenGo);
            outsideCitizenGo.GetComponent<FaceExpressionUIController>().SetABadExpression();
            StartCoroutine(UpdateLandSize());

            Vector2 newPos = GetOutsideFreeSpace();
            StartCoroutine(MoveCitizenToNewPosition(outsideCitizenGo.transform, newPos));
        }
    }

    /// <summary>
    /// Polls each frame until the citizen has a UILittleCharacterAnimations child, then walks it to
    /// the target over 4 s with smootherstep easing, playing the squeak only during the walk.
    /// </summary>
    IEnumerator MoveCitizenToNewPosition(Transform citizen, Vector3 newPos)
    {
        float interpolator = 0f;
        float duration = 4f;
        Vector3 lastPos = citizen.position;

        UILittleCharacterAnimations citizenAnimation = null;
        yield return new WaitWhile(() =>
        {
            citizenAnimation = citizen.GetComponentInChildren<UILittleCharacterAnimations>();
            return citizenAnimation == null;
        });

        citizenAnimation.AnimateMove();
        squeakAudioSrc.Play();
        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / duration;
            float t = LerpUtils.Smootherstep(interpolator);
            citizen.position = Vector2.Lerp(lastPos, newPos, t);
            yield return null;
        }
        citizenAnimation.AnimateSporadicJump();
        squeakAudioSrc.Stop();
    }

    /// <summary>
    /// Sets the land and both glows to red, then fades them linearly back to white over 0.5 s.
    /// </summary>
    IEnumerator AnimateNegativeLand()
    {
        float interpolator = 0f;
        float duration = 0.5f;

        planetLandImage.color = Color.red;

        planetLandGlow1Image.color = Color.red;
        planetLandGlow2Image.color = Color.red;
        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / duration;
            planetLandImage.color = Color.Lerp(Color.red, Color.white, interpolator);
            planetLandGlow1Image.color = Color.Lerp(Color.red, Color.white, interpolator);
            planetLandGlow2Image.color = Color.Lerp(Color.red, Color.white, interpolator);
            yield return null;
        }
        
    }
}
