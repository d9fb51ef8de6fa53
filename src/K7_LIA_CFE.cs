/*
 * Runs an emotion-matching activity in which three faces on the left must be connected to matching
 * items on the right. Start loads resources through a VFS and builds a play list of 18 face
 * entries, then plays the intro; PlayIntro calls SetNewOption, which calls StartGame to clear the
 * old round, play the level's instruction and then lay out new pairs in CreateRelations. Relation
 * point callbacks route to CorrectAnswer or WrongAnswer, and AnimateCorrectAnswer calls
 * SetNewOption again after three matches. The fields level, currentLevelRepeats,
 * currentMatchedFacesOnLevel and indexOpt carry progress between rounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

#pragma warning disable 0108
public class K7_LIA_CFE : LearningActivity
{
    #region id
    /// <summary>
    /// Achievement card IDs. GetAcchievementIdByEmotion gives UAC_RSEP to happy and surprised and
    /// UAC_RSEN to the other four emotions.
    /// </summary>
    public enum cards
    {
        UAC_RSEN, 
        UAC_RSEP,
    }
    #endregion
    
    #region debug
    float debugTime = 5f;
    #endregion 

    /// <summary>
    /// The same key goes to both LoadInfoIntelligenceSimulate and InitAttemps, so attempt tracking
    /// and the info panel refer to one activity.
    /// </summary>
    string INFO_INTELLIGENCE_SIMULATE = "K7_LIA_CFE";

    protected override void Awake()
    {
        base.Awake();
        
        ViewManager.instance.bannerCompanion.SetBannerWhite();        

        audioSource = GetComponent<AudioSource>();

        // Keeps the relation group invisible until CreateRelations fades it in for the first
        // round.
        dynamicFadingScr.AlphaZero();
    }

    protected override void Start()
    {
        base.Start();

        vfs = new VFS();

        // With the asset bundle manager present, the language-specific folder is added before the
        // root. Otherwise the activity, emotion and localized instruction folders are added.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/"+DataManager.lang+"/");
            vfs.AddLocation("/");
        }

        else
        {
            vfs.AddLocation("AssetBundle/K7_LIA_CFE/");
            vfs.AddLocation("AssetBundle/Emotions/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/"+DataManager.lang+"/");
        }

        // This must run before bar.SetInfo, because PrepareOptionsToPlay is what sets
        // totalEmotionsToMatch; before it runs the field is 0.
        InitResources();
        
        ActivityManager.instance.bar.SetInfo(totalEmotionsToMatch);

        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE, false);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE, false);

        // This must run before PlayIntro, which reads instructionsCompanion at INTRO_CLIP_INDEX.
        PrepareInstructions();

        ActivityManager.instance.PrepareCongratsCompanion();

        ActivityManager.instance.PlayTimer();

        StartCoroutine(PlayIntro());

        audioSource.clip = vfs.Get<AudioClip>("sounds/Background Sound/babys_adventure");
        audioSource.Play();
    }

    /// <summary>
    /// These indices match the order in which PrepareInstructions adds the clips, so reordering
    /// either one means changing both.
    /// </summary>
    static int INTRO_CLIP_INDEX = 0;
    static int QUESTION_1_CLIP_INDEX = 1;
    static int QUESTION_2_CLIP_INDEX = 2;
    static int QUESTION_3_CLIP_INDEX = 3;
    static string INTRO_CLIP = "companion_help_me_connect_emotions";
    static string QUESTION_1_CLIP = "companion_help_me_connect_emotions_with_symbols";
    static string QUESTION_2_CLIP = "companion_help_me_connect_emotions_with_sounds";
    static string QUESTION_3_CLIP = "companion_help_me_connect_similar_emotions";

    /// <summary>
    /// The three constants give 3 × 2 × 3 = 18 matches in total, which is the play list length and
    /// the progress bar target.
    /// </summary>
    static int TOTAL_LEVELS = 3;
    static int TIMES_TO_REPEAT_LEVELS = 2;
    static int EMOTIONS_TO_MATCH_BY_LEVEL = 3;

    /// <summary>
    /// Selects the pairing mode in CreateRelations: 0 face to face, 1 face to symbol, 2 face to
    /// sound, 3 face to picture. AnimateCorrectAnswer raises it after every two completed rounds.
    /// </summary>
    int level;
    int currentLevelRepeats;
    /// <summary>
    /// Counts correct matches in the current round. AnimateCorrectAnswer resets it to 0 when it
    /// reaches EMOTIONS_TO_MATCH_BY_LEVEL.
    /// </summary>
    int currentMatchedFacesOnLevel;
    int totalEmotionsToMatch;

    [Header("Sounds")]

    AudioSource audioSource;

    /// <summary>
    /// Holds one entry per FaceExpression name. CorrectAnswer and WrongAnswer look entries up here
    /// by faceID string.
    /// </summary>
    public List<FaceExpressionElement> allOptions;
    List<FaceExpressionElement> optionsToPlay;

    /// <summary>
    /// Relation points are indexed 0 to 2 and line up with the button wrappers of the same index.
    /// CreateRelations writes their pointId, callbacks and line color each round.
    /// </summary>
    public DynamicRelations.RelationPointSimple[] leftRelationPoints;
    public DynamicRelations.RelationPointSimple[] rightRelationPoints;

    public FadingUI dynamicFadingScr;

    public Transform[] leftRelationPointButtonWrapper;
    public Transform[] rightRelationPointButtonWrapper;

    public GameObject soundButtonModel;
    public GameObject symbolButtonModel;
    public GameObject pictureButtonModel;

    [Header("Background Colors")]
    public Color level1Color;
    public Color level2Color;
    public Color level3Color;
    public Color level4Color;

    [Header("Line Connected Color")]
    public Color evenLineColor;
    public Color oddLineColor;

    VFS vfs;

    AudioClip[] emotionClips;
    Sprite[] emotionPictures;

    /// <summary>
    /// For each enum name, the lowercased name builds the asset paths and filters the preloaded
    /// clips and pictures, so asset names must contain that lowercase text.
    /// </summary>
    void InitOptions()
    {
        allOptions = new List<FaceExpressionElement>();

        foreach (string emotionName in Enum.GetNames(typeof(FaceExpression)))
        {
            string emotion = emotionName.ToLower();

            GameObject faceExpressionPrefab = vfs.Get<GameObject>("prefabs/" + emotion);
            AudioClip[] initializedEmotionClips = GetAudioClipsByEmotionName(emotion);
            Sprite initializedFaceExpressionSymbol = vfs.Get<Sprite>("icon_relation_" + emotion);
            Sprite[] initializedFaceExpressionPictures = GetPicturesByEmotionName(emotion);

            FaceExpressionElement newFaceExpression = new FaceExpressionElement((FaceExpression)Enum.Parse(typeof(FaceExpression), emotionName),
                faceExpressionPrefab, initializedEmotionClips, initializedFaceExpressionSymbol, initializedFaceExpressionPictures,
                GetAcchievementIdByEmotion(emotion));

            allOptions.Add(newFaceExpression);
        }
    }

    void InitResources()
    {
        // These arrays must be filled before InitOptions runs, because GetAudioClipsByEmotionName
        // and GetPicturesByEmotionName filter them.
        emotionClips = new AudioClip[]
        {
            vfs.Get<AudioClip>("Sounds/angry_1"),
            vfs.Get<AudioClip>("Sounds/angry_2"),
            vfs.Get<AudioClip>("Sounds/disgusted_1"),
            vfs.Get<AudioClip>("Sounds/disgusted_2"),
            vfs.Get<AudioClip>("Sounds/fear_1"),
            vfs.Get<AudioClip>("Sounds/fear_2"),
            vfs.Get<AudioClip>("Sounds/happy_1"),
            vfs.Get<AudioClip>("Sounds/happy_2"),
            vfs.Get<AudioClip>("Sounds/sad_1"),
            vfs.Get<AudioClip>("Sounds/sad_2"),
            vfs.Get<AudioClip>("Sounds/surprised_1"),
            vfs.Get<AudioClip>("Sounds/surprised_2")
        };

        emotionPictures = new Sprite[]
        {
            vfs.Get<Sprite>("angry_1"),
            vfs.Get<Sprite>("angry_2"),
            vfs.Get<Sprite>("angry_3"),
            vfs.Get<Sprite>("disgusted_1"),
            vfs.Get<Sprite>("disgusted_2"),
            vfs.Get<Sprite>("disgusted_3"),
            vfs.Get<Sprite>("fear_1"),
            vfs.Get<Sprite>("fear_2"),
            vfs.Get<Sprite>("happy_1"),
            vfs.Get<Sprite>("happy_2"),
            vfs.Get<Sprite>("happy_3"),
            vfs.Get<Sprite>("sad_1"),
            vfs.Get<Sprite>("sad_2"),
            vfs.Get<Sprite>("sad_3"),
            vfs.Get<Sprite>("surprised_1"),
            vfs.Get<Sprite>("surprised_2"),
            vfs.Get<Sprite>("surprised_3")
        };

        InitOptions();
        PrepareOptionsToPlay();
    }

    AudioClip[] GetAudioClipsByEmotionName(string emotionName)
    {
        // Matches by substring. For "sad" this keeps sad_1 and sad_2, and an emotion with no
        // matching name gets an empty array.
        return emotionClips.Where(clip => clip.name.Contains(emotionName)).ToArray();
    }

    Sprite[] GetPicturesByEmotionName(string emotionName)
    {
        return emotionPictures.Where(picture => picture.name.Contains(emotionName)).ToArray();
    }

    string GetAcchievementIdByEmotion(string emotion)
    {
        Debug.Log(">> GetAcchievementIdByEmotion() "+emotion);
        // Any emotion outside the six cases logs an error and gets an empty achievement ID.
        switch (emotion.ToUpper())
        {
            case "HAPPY":
                return cards.UAC_RSEP.ToString();
            case "SURPRISED":
                return cards.UAC_RSEP.ToString();
            case "SAD":
                return cards.UAC_RSEN.ToString();
            case "ANGRY":
                return cards.UAC_RSEN.ToString();
            case "FEAR":
                return cards.UAC_RSEN.ToString();
            case "DISGUSTED":
                return cards.UAC_RSEN.ToString();
            default:
                Debug.LogError(" - Card not found");
                return "";
        }
    }

    public void PrepareOptionsToPlay()
    {
        Debug.Log(">> PrepareOptionToDisplay()");
        // 3 levels × 2 repeats × 3 emotions per level gives 18.
        totalEmotionsToMatch = TOTAL_LEVELS * TIMES_TO_REPEAT_LEVELS * EMOTIONS_TO_MATCH_BY_LEVEL;
        optionsToPlay = new List<FaceExpressionElement>();
        // Appends the whole option list after each pass through DisorderOptions until at least 18
        // entries exist. With 6 options this takes three passes. The loop needs allOptions to be
        // non-empty.
        while (optionsToPlay.Count() < totalEmotionsToMatch)
        {
            ActivityManager.DisorderOptions(allOptions);
            optionsToPlay.AddRange(allOptions);
        }
        // Trims any excess past 18. For example, with 4 options five passes give 20 entries, and
        // the last 2 are dropped.
        optionsToPlay = optionsToPlay.Take(totalEmotionsToMatch).ToList();
    }

    public void SetNewOption()
    {
        Debug.Log("Setting new option");

        // Starts the next round only while the bar is unfinished. The hand drag hint is started
        // only when it has not been shown yet.
        if (!ActivityManager.instance.bar.Finish())
        {
            if (!handHint.showed)
            {
                StartCoroutine(handHint.ShowHandHintDrag(2));
            }
            StartGame();
        }
       
        // This is checked again after StartGame so that a finished bar opens the finish view
        // instead of continuing.
        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
        }
    }

    void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();

        AudioClip clip = vfs.Get<AudioClip>(INTRO_CLIP);
        instructionsCompanion.Add(clip);

        clip = vfs.Get<AudioClip>(QUESTION_1_CLIP);
        instructionsCompanion.Add(clip);

        clip = vfs.Get<AudioClip>(QUESTION_2_CLIP);
        instructionsCompanion.Add(clip);

        clip = vfs.Get<AudioClip>(QUESTION_3_CLIP);
        instructionsCompanion.Add(clip);
    }

    IEnumerator PlayIntro()
    {
        // Waits one frame before showing the banner.
        yield return null;
        ShowCompanionBanner(instructionsCompanion[INTRO_CLIP_INDEX], DataManager.instance.GetTextActivities(INTRO_CLIP), 0f);
        // Waits for the intro clip plus one second before the first round is laid out.
        yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 1f);
        SetNewOption();
    }

    /// <summary>
    /// A duration of 0 is passed for the intro. The instruction banners get their clip length plus
    /// 3 seconds.
    /// </summary>
    public void ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0f)
    {
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
        ViewManager.instance.bannerCompanion.ShowMessage(duration);
        AudioManager.instance.PlayClip(clip);
    }

    IEnumerator PlayNewOptionSound()
    {
        string instructionKey = "";
        int instructionIndex = 0;

        // Both level 0 and level 3 use the "similar emotions" instruction. Level 1 uses the
        // symbols instruction and level 2 the sounds instruction.
        switch (level)
        {
            case 0:
            case 3: // Dificultad extra
                instructionKey = QUESTION_3_CLIP;
                instructionIndex = QUESTION_3_CLIP_INDEX;
                break;
            case 1:
                instructionKey = QUESTION_1_CLIP;
                instructionIndex = QUESTION_1_CLIP_INDEX;
                break;
            case 2:
                instructionKey = QUESTION_2_CLIP;
                instructionIndex = QUESTION_2_CLIP_INDEX;
                break;
        }

        string instructionsMsg = DataManager.instance.GetTextActivities(instructionKey);
        ShowCompanionBanner(instructionsCompanion[instructionIndex], instructionsMsg, instructionsCompanion[instructionIndex].length + 3f);
        // The pairs are only created after the instruction clip has finished, so the board fades
        // in after the spoken prompt.
        yield return new WaitForSeconds(instructionsCompanion[instructionIndex].length);
        CreateRelations();
    }

    public void PlayCongratsSound()
    {
        // NextCongrat is called first so that audioCompanion.clip holds the new congratulation
        // clip when it is played.
        ActivityManager.instance.NextCongrat();
        AudioManager.instance.PlayClip(ActivityManager.instance.audioCompanion.clip);
    }

    void CorrectAnswer(DynamicRelations.RelationPointSimple matchedEmotion)
    {
        // hide hand
        handHint.HideHand();

        // play sound
        AudioManager.instance.PlaySuccessSound();

        // increment matched faces
        currentMatchedFacesOnLevel++;

        // The pointId was written by CreateRelations as faceID.ToString(), so the string
        // comparison recovers the option. If nothing matches, the attempt is not recorded but the
        // animation still runs.
        FaceExpressionElement matchedEmotionElement = allOptions.Find(emotion => emotion.faceID.ToString() == matchedEmotion.pointId);

        if (matchedEmotionElement != null)
        {
            Debug.Log(" = CORRECT: " + matchedEmotionElement.acchievementId + " - " + matchedEmotionElement.faceID);

            // add attempt and update ui in accoridion card
            ActivityManager.instance.AddAttempt(matchedEmotionElement.acchievementId, matchedEmotionElement.faceID.ToString(), true);
            ActivityManager.instance.SetOptionInCard(true, matchedEmotionElement.acchievementId, matchedEmotionElement.faceID.ToString(), false);
        }

        else
            Debug.LogError(" = matchedEmotionElement NULL");

        // Stops any congratulation still playing from the previous match before starting a new
        // one. The newest coroutine sees the updated counter, so a round-ending match is still
        // handled.
        if (animatingCorrect != null)
            StopCoroutine(animatingCorrect);

        animatingCorrect = AnimateCorrectAnswer(matchedEmotion);
        StartCoroutine(animatingCorrect);
    }

    IEnumerator animatingCorrect;

    IEnumerator AnimateCorrectAnswer(DynamicRelations.RelationPointSimple matchedEmotion)
    {
        // The code before the first yield runs right away when StartCoroutine is called, so the
        // bar grows once per correct match even if this coroutine is later stopped.
        ActivityManager.instance.bar.Increase();
        PlayCongratsSound();

        yield return new WaitForSeconds(ActivityManager.instance.audioCompanion.clip.length); // tiempo de espera para que se escuche el sonido

        // Only the third match of a round advances the game. Earlier matches end here after the
        // congratulation.
        if (currentMatchedFacesOnLevel == EMOTIONS_TO_MATCH_BY_LEVEL)
        {
            currentMatchedFacesOnLevel = 0;
            yield return new WaitForSeconds(1f);

            Debug.Log("Current level repeats: " + currentLevelRepeats);
            // The pre-increment counts completed rounds. For example, the second round on level 0
            // takes the count from 1 to 2, which equals TIMES_TO_REPEAT_LEVELS, so level becomes 1
            // and the count resets.
            if (++currentLevelRepeats == TIMES_TO_REPEAT_LEVELS)
            {
                Debug.Log("LEVEL UP");
                level++;
                currentLevelRepeats = 0;
            }

            SetNewOption();
        }
    }

    void WrongAnswer(DynamicRelations.RelationPointSimple wrongEmotion)
    {
        // hide hand
        handHint.HideHand();

        // Finds the option for the wrong connection the same way as CorrectAnswer, recording a
        // failed attempt without touching the round counter.
        FaceExpressionElement wrongEmotionElement = allOptions.Find(emotion => emotion.faceID.ToString() == wrongEmotion.pointId);

        if (wrongEmotionElement != null)
        {
            Debug.Log(" = WRONG: " + wrongEmotionElement.acchievementId + " - " + wrongEmotionElement.faceID);

            // add attempt and update ui in accoridion card
            ActivityManager.instance.AddAttempt(wrongEmotionElement.acchievementId, wrongEmotionElement.faceID.ToString(), false);
            ActivityManager.instance.SetOptionInCard(false, wrongEmotionElement.acchievementId, wrongEmotionElement.faceID.ToString(), false);
        }

        else
            Debug.LogError(" = matchedEmotionElement NULL");

        StartCoroutine(AnimateWrongAnswer());
    }

    IEnumerator AnimateWrongAnswer()
    {
        AudioManager.instance.PlayWrongSound();
        yield return null;
    }

    void StartGame()
    {
        // Cleaning first removes the previous round's tagged items. The instruction coroutine then
        // calls CreateRelations after its clip ends.
        CleanActivity();
        ResetRelationPoints();
        StartCoroutine(PlayNewOptionSound());
        StartCoroutine(UpdateBackgroundColor());
    }

    void CreateRelations()
    {
        // Both sides start with the slot order 0, 1, 2. Each is passed through DisorderOptions
        // separately so that left and right positions of the same emotion can differ.
        int[] leftPointsRelation = new int[] { 0, 1, 2 };
        int[] rightPointsRelation = new int[] { 0, 1, 2 };

        // disorder
        ActivityManager.DisorderOptions<int>(leftPointsRelation);
        ActivityManager.DisorderOptions<int>(rightPointsRelation);

        // extra dificulty
        if (level == 3)
        {
            for (int i = 0; i < EMOTIONS_TO_MATCH_BY_LEVEL; i++)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
                {
                    int temp = leftPointsRelation[i];
                    leftPointsRelation[i] = rightPointsRelation[i];
                    leftPointsRelation[i] = temp;
                }
            }
        }

        // Each pass takes the option at indexOpt and places it on the left at wrapper
        // leftPointsRelation[i] and on the right at wrapper rightPointsRelation[i].
        for (int i = 0; i < EMOTIONS_TO_MATCH_BY_LEVEL; i++)
        {
            GameObject leftSideItem = null;
            GameObject rightSideItem = null;

            switch (level)
            {
                // emoji to emoji
                case 0:
                    // In level 0, both faces are stretched to fill their wrappers by the anchor
                    // and offset settings below.
                    leftSideItem = Instantiate(optionsToPlay[indexOpt].prefab, leftRelationPointButtonWrapper[leftPointsRelation[i]]);
                    rightSideItem = Instantiate(optionsToPlay[indexOpt].prefab, rightRelationPointButtonWrapper[rightPointsRelation[i]]);

                    RectTransform leftRectTransform = leftSideItem.GetComponent<RectTransform>();
                    leftRectTransform.anchorMin = Vector2.zero;
                    leftRectTransform.anchorMax = Vector2.one;
                    leftRectTransform.offsetMin = leftRectTransform.offsetMax = Vector2.zero;

                    RectTransform rightRectTransform = rightSideItem.GetComponent<RectTransform>();
                    rightRectTransform.anchorMin = Vector2.zero;
                    rightRectTransform.anchorMax = Vector2.one;
                    rightRectTransform.offsetMin = rightRectTransform.offsetMax = Vector2.zero;

                    break;
                // emoji to symbol
                case 1:
                    leftSideItem = Instantiate(optionsToPlay[indexOpt].prefab, leftRelationPointButtonWrapper[leftPointsRelation[i]]);
                    rightSideItem = Instantiate(symbolButtonModel, rightRelationPointButtonWrapper[rightPointsRelation[i]]);

                    var leftSymbolRectTransform = leftSideItem.GetComponent<RectTransform>();
                    // In levels 1 to 3, items are anchored at the wrapper centre with a fixed
                    // size, 42 units here and 45 in level 3.
                    leftSymbolRectTransform.anchorMin = leftSymbolRectTransform.anchorMax = Vector2.one * 0.5f;
                    leftSymbolRectTransform.offsetMin = leftSymbolRectTransform.offsetMax = Vector2.zero;
                    leftSymbolRectTransform.sizeDelta = Vector2.one * 42;

                    var rightSymbolRectTransform = rightSideItem.GetComponent<RectTransform>();
                    rightSymbolRectTransform.anchorMin = rightSymbolRectTransform.anchorMax = Vector2.one * 0.5f;
                    rightSymbolRectTransform.offsetMin = rightSymbolRectTransform.offsetMax = Vector2.zero;
                    rightSymbolRectTransform.sizeDelta = Vector2.one * 42;

                    // The symbol button prefab must have a child named "Image" holding an Image
                    // component.
                    rightSideItem.transform.Find("Image").GetComponent<Image>().sprite = optionsToPlay[indexOpt].symbolSprite;

                    break;
                // emoji to sound
                case 2:
                    leftSideItem = Instantiate(optionsToPlay[indexOpt].prefab, leftRelationPointButtonWrapper[leftPointsRelation[i]]);
                    rightSideItem = Instantiate(soundButtonModel, rightRelationPointButtonWrapper[rightPointsRelation[i]]);

                    var leftSoundRectTransform = leftSideItem.GetComponent<RectTransform>();
                    leftSoundRectTransform.anchorMin = leftSoundRectTransform.anchorMax = Vector2.one * 0.5f;
                    leftSoundRectTransform.offsetMin = leftSoundRectTransform.offsetMax = Vector2.zero;
                    leftSoundRectTransform.sizeDelta = Vector2.one * 42;

                    var rightSoundRectTransform = rightSideItem.GetComponent<RectTransform>();
                    rightSoundRectTransform.anchorMin = rightSoundRectTransform.anchorMax = Vector2.one * 0.5f;
                    rightSoundRectTransform.offsetMin = rightSoundRectTransform.offsetMax = Vector2.zero;
                    rightSoundRectTransform.sizeDelta = Vector2.one * 42;

                    // The sound button gets every clip of the emotion, for example both angry
                    // clips for angry.
                    rightSideItem.GetComponent<PlayRandomAudioClipButton>().clips = optionsToPlay[indexOpt].clips;

                    break;
                // emoji to picture
                case 3:

                    // Sends indexOpt back to 0 once it passes the end of the 18-entry play list,
                    // so a level 3 round can still find options.
                    if (indexOpt > optionsToPlay.Count - 1)
                        indexOpt = 0;

                    leftSideItem = Instantiate(optionsToPlay[indexOpt].prefab, leftRelationPointButtonWrapper[leftPointsRelation[i]]);
                    rightSideItem = Instantiate(pictureButtonModel, rightRelationPointButtonWrapper[rightPointsRelation[i]]);

                    var leftPictureRectTransform = leftSideItem.GetComponent<RectTransform>();
                    leftPictureRectTransform.anchorMin = leftPictureRectTransform.anchorMax = Vector2.one * 0.5f;
                    leftPictureRectTransform.offsetMin = leftPictureRectTransform.offsetMax = Vector2.zero;
                    leftPictureRectTransform.sizeDelta = Vector2.one * 45;

                    var rightPictureRectTransform = rightSideItem.GetComponent<RectTransform>();
                    rightPictureRectTransform.anchorMin = rightPictureRectTransform.anchorMax = Vector2.one * 0.5f;
                    rightPictureRectTransform.offsetMin = rightPictureRectTransform.offsetMax = Vector2.zero;
                    rightPictureRectTransform.sizeDelta = Vector2.one * 45;

                    // Picks one of the emotion's pictures at random. The integer Random.Range
                    // excludes its upper bound, so fear with 2 pictures gives index 0 or 1.
                    rightSideItem.transform.Find("Mask/Image").GetComponent<Image>().sprite = optionsToPlay[indexOpt].picturesSprites[UnityEngine.Random.Range(0, optionsToPlay[indexOpt].picturesSprites.Length)];

                    break;
            }

            // The tag lets CleanActivity find and destroy these items at the start of the next
            // round.
            leftSideItem.tag = Tags.DynamicObject.ToString();
            rightSideItem.tag = Tags.DynamicObject.ToString();

            // The same handlers go to every point, so it does not matter that index i is used here
            // while the IDs use the shuffled indices.
            leftRelationPoints[i].onCorrectMatch = (connectedPoint) =>
            {
                CorrectAnswer(connectedPoint);
            };

            rightRelationPoints[i].onCorrectMatch = (connectedPoint) =>
            {
                CorrectAnswer(connectedPoint);
            };

            leftRelationPoints[i].onWrongMatch = (connectedPoint) =>
            {
                WrongAnswer(connectedPoint);
            };

            rightRelationPoints[i].onWrongMatch = (connectedPoint) =>
            {
                WrongAnswer(connectedPoint);
            };

            // Both ends of a pair get the same faceID string as pointId, which is the value
            // CorrectAnswer and WrongAnswer use to look the option up.
            leftRelationPoints[leftPointsRelation[i]].pointId = optionsToPlay[indexOpt].faceID.ToString();
            rightRelationPoints[rightPointsRelation[i]].pointId = optionsToPlay[indexOpt].faceID.ToString();

            // Every pair in a round gets the same color, even levels one and odd levels the other,
            // so all three left and right points end up with it.
            leftRelationPoints[leftPointsRelation[i]].lineColor = rightRelationPoints[leftPointsRelation[i]].lineColor = (level % 2) == 0 ? evenLineColor : oddLineColor;

            // Advances through the play list by one option per pair, three per round.
            indexOpt++;
        }

        dynamicFadingScr.FadeInGroup();
    }

    void CleanActivity()
    {
        // Unity's Destroy takes effect at the end of the frame, so the old items are gone before
        // the next round's items are created after the instruction delay.
        dynamicFadingScr.FadeOutGroup();

        Tags dynamicObject = Tags.DynamicObject;
        foreach (GameObject g in GameObject.FindGameObjectsWithTag(dynamicObject.ToString()))
        {
            Destroy(g);
        }
    }

    /// <summary>
    /// Turns raycasts back on for all points before a new round, so they can be interacted with
    /// again.
    /// </summary>
    void ResetRelationPoints()
    {
        foreach (var point in leftRelationPoints)
        {
            point.EnableRaycast();
        }

        foreach (var point in rightRelationPoints)
        {
            point.EnableRaycast();
        }
    }

    IEnumerator UpdateBackgroundColor()
    {
        Camera cam = Camera.main;
        // Starts from the current camera color. A level above 3 leaves nextColor unchanged, so the
        // loop keeps the same color.
        Color lastColor = cam.backgroundColor;
        Color nextColor = cam.backgroundColor;

        switch (level)
        {
            case 0:
                nextColor = level1Color;
                break;
            case 1:
                nextColor = level2Color;
                break;
            case 2:
                nextColor = level3Color;
                break;
            case 3:
                nextColor = level4Color;
                break;
        }

        float interpolator = 0;
        float duration = 1f;

        // Blends over about one second of frames. The interpolator may step past 1 on the last
        // frame, but Color.Lerp clamps it, so the final color is exactly nextColor.
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / duration;
            cam.backgroundColor = Color.Lerp(lastColor, nextColor, interpolator);
            yield return null;
        }
    }
}
#pragma warning restore 0108
