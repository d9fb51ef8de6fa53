/*
 * Runs a sorting mini-game: emotion objects fall into a world, and the player uses the robot arm
 * to pick the kind the companion asks for. Start loads assets through VFS, builds the world, and
 * wires up the robot's callbacks and the play button. StartMiniGame spawns the first batch, and
 * PlayIntro starts the prompt loop. Each prompt names the type of one of the highest emotions. A
 * correct pick removes that object, fills the progress bar and leads through SetNewOption to the
 * next prompt, until the bar is full. Whenever the cooldown runs out, more emotions fall, unless
 * one already sits above the Limit transform; that ends the round and shows the play button again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class S1G7_GME_EPN : LearningActivity
{
  public bool debug;

  [ConditionalHide("debug", true)]
  public float debugTime = 1f;

  /// <summary>
  /// These indexes must match the order in which PrepareInstructions adds clips to
  /// instructionsCompanion: intro, positive, negative.
  /// </summary>
  private static int INTRO_CLIP_INDEX = 0;
  private static int POSITIVE_CLIP_INDEX = 1;
  private static int NEGATIVE_CLIP_INDEX = 2;

  private static string INTRO_CLIP = "companion_help_me_arrange_emotions";
  private static string POSITIVE_CLIP_NAME = "companion_arrange_positive_emotion";
  private static string NEGATIVE_CLIP_NAME = "companion_arrange_negative_emotion";

  private string INFO_INTELLIGENCE_SIMULATE = "S1G7_GME_EPN";
  enum cards
  {
    UAC_CENS,
    UAC_CEPS
  }

  AudioSource audioSource;

  string[] pomodels = new string[] {
    "CUBE_HAPPY",
    "STAR_HAPPY",
    "HEART_HAPPY"
  };

  string[] nemodels = new string[]  {
    "SPHERE_DISGUSTED",
    "HEART_SAD",
    "POO_DISGUSTED",
    "POO_ANGRY"
  };

  GameObject[] positiveEmotionsModels;
  GameObject[] negativeEmotionsModels;

  [HideInInspector]
  public Transform world;

  List<GameObject> positiveEmotions = new List<GameObject>();
  List<GameObject> negativeEmotions = new List<GameObject>();
  List<GameObject> allEmotions = new List<GameObject>();

  int totalEmotions = 0;

  public int initialEmotions = 12;

  [Header("Game Configuration")]
  public int emotionsToThrowOnTimerOut = 2;
  public float initialCooldown = 30f;

  public RoboticArmController robot;

  public EmotionType currentEmotionTypeToArrange;

  /// <summary>
  /// Seconds left before the next batch falls. Update counts it down only while gameRunning is set.
  /// </summary>
  float cooldown = 0f;

  public UnityEngine.UI.ProceduralImage.ProceduralImage timerImage;

  float aspectRatioModifier = 0.5622189f;

  AudioClip emotionInstanceClip;

  /// <summary>
  /// Maps an emotion's expression to the card its attempts are recorded under. Expressions that are
  /// not listed are never recorded.
  /// </summary>
  Dictionary<FaceExpression, string> acchievementIDs = new Dictionary<FaceExpression, string>();

  public GameObject confetis;

  public Transform gameLimit;

  bool gameRunning;

  public GameObject playButtonScreen;
  public Button playButton;
  public Text playButtonText;

  public VFS vfs;

  protected override void Awake()
  {
    base.Awake();
    ViewManager.instance.bannerCompanion.SetBannerWhite();
  }

  /// <summary>
  /// Creates the world only once; later calls return at once while world is set.
  /// </summary>
  public void EnsureWorld()
  {
    if (world != null)
    {  
      return;
    }

    GameObject wPref = Object.Instantiate(vfs.Get<GameObject>("World"));

    if (wPref != null)
    {
      world = wPref.transform;
      world.Find("Dropping Area/DROPPED EMOTIONS/Left/Text").GetComponent<TextMesh>().text = DataManager.instance.GetTextWords("word_positive");
      world.Find("Dropping Area/DROPPED EMOTIONS/Right/Text").GetComponent<TextMesh>().text = DataManager.instance.GetTextWords("word_negative");
    }
  }

  IEnumerator Start()
  {
    vfs = new VFS();

    // When an ABManager instance exists, assets come from asset-bundle locations for the current
    // language and the root; otherwise they come from the local AssetBundle folders.
    if(ABManager.GetInstance() != null)
    {
      vfs.useAB = true;
        vfs.AddLocation("/"+ DataManager.lang.ToString() +"/");
        vfs.AddLocation("/");
    }
    else
    {
      vfs.AddLocation("AssetBundle/S1G7_GME_EPN/");
      vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
    }

    audioSource = GetComponent<AudioSource>();
    audioSource.clip = vfs.Get<AudioClip>("babys_adventure");
    audioSource.Play();

    emotionInstanceClip = vfs.Get<AudioClip>("disappear");

    ResetCooldown();

    // Rounds both counts up to an even number, because ThrowEmotions alternates positive and
    // negative spawns: 13 becomes 14, and 12 stays 12. Update adds emotionsToThrowOnTimerOut to
    // totalEmotions, so keeping it even makes the count match what ThrowEmotions actually spawns.
    initialEmotions += initialEmotions % 2 == 0 ? 0 : 1;
    emotionsToThrowOnTimerOut += emotionsToThrowOnTimerOut % 2 == 0 ? 0 : 1;

    acchievementIDs.Add(FaceExpression.HAPPY, cards.UAC_CEPS.ToString());
    acchievementIDs.Add(FaceExpression.SURPRISED, cards.UAC_CEPS.ToString());
    acchievementIDs.Add(FaceExpression.ANGRY, cards.UAC_CENS.ToString());
    acchievementIDs.Add(FaceExpression.DISGUSTED, cards.UAC_CENS.ToString());
    acchievementIDs.Add(FaceExpression.FEAR, cards.UAC_CENS.ToString());
    acchievementIDs.Add(FaceExpression.SAD, cards.UAC_CENS.ToString());

    ActivityManager.isGame = true;
    ActivityManager.addCoinsDirectly = false;
    ActivityManager.instance.DisplayButtonExitFirst();

    yield return new WaitForSeconds(0.1f);

    EnsureWorld();

    // Requires world, so EnsureWorld must run first.
    gameLimit = world.Find("Limit");

    base.Start();

    positiveEmotionsModels = new GameObject[pomodels.Length];
    negativeEmotionsModels = new GameObject[nemodels.Length];

    for (int i = 0; i < pomodels.Length; i++)
    {
      positiveEmotionsModels[i] = vfs.Get<GameObject>(pomodels[i]);
    }

    for (int i = 0; i < nemodels.Length; i++)
    {
      negativeEmotionsModels[i] = vfs.Get<GameObject>(nemodels[i]);
    }

    PrepareOptionsToPlay();

    ActivityManager.activityIntelligence = "INTER";
    ActivityManager.instance.LoadInfoIntelligenceSimulate(this.INFO_INTELLIGENCE_SIMULATE, true);

    ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE, false);

    PrepareInstructions();
    ActivityManager.instance.PrepareCongratsCompanion();

    ShowPlayMiniGameButton();

    ActivityManager.instance.PlayTimer();

    // The robot reports the picked object through these callbacks. They are set before any round
    // can start, because the robot stays disabled until the play button is pressed.
    robot.correctSelection = (thrownObject) =>
    {
      CorrectAnswer(thrownObject);
    };

    robot.wrongSelection = (thrownObject) =>
    {
      WrongAnswer(thrownObject);
    };

    playButton.onClick.AddListener
    (
      () =>
      {
        StartMiniGame();
      }
    );
  }

  void Update()
  {
    if (gameRunning)
    {
      // Because && short-circuits, the height limit is checked only when the cooldown has expired.
      // A false result means game over, which clears gameRunning and leaves the cooldown unreset.
      if (cooldown < 0 && EvaluateGameLimit())
      {
        Debug.Log("Timeout");

        StartCoroutine(ThrowEmotions(emotionsToThrowOnTimerOut, true));

        totalEmotions += emotionsToThrowOnTimerOut;
        ActivityManager.instance.bar.UpdateInfo(totalEmotions);

        ResetCooldown();
      }

      cooldown -= Time.deltaTime;

      // Drains the timer image; for example, 15 of 30 seconds left gives 0.5.
      timerImage.fillAmount = cooldown / initialCooldown;
    }
  }

  void ResetCooldown()
  {
    Debug.Log("Restarting Cooldown");

    cooldown = initialCooldown;
  }

  public void PrepareOptionsToPlay()
  {
    Debug.Log(">> PrepareOptionToDisplay()");
  }

  public IEnumerator SetNewOption()
  {
    Debug.Log("Setting new option");

    // Both checks read the bar. When the bar is full, no new prompt is issued and the finish
    // sequence runs: confetti, the success sound after 0.5 s, and the finish view 5 s later.
    if(!ActivityManager.instance.bar.Finish())
    {
      StartGame();
    }

    if (ActivityManager.instance.bar.Finish())
    {
      confetis.SetActive(true);
      yield return new WaitForSeconds(0.5f);

      AudioManager.instance.PlaySuccessSound();

      yield return new WaitForSeconds(5f);

      Debug.Log("FINISH ACTIVITY");

      ActivityManager.instance.coins.coinsWonByPlay = ActivityManager.instance.coins.GetRandomCoins();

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

    // INSTRUCCION 1
    AudioClip instruction = vfs.Get<AudioClip>(INTRO_CLIP);
    instructionsCompanion.Add(instruction);

    // INSTRUCCION 2
    instruction = vfs.Get<AudioClip>(POSITIVE_CLIP_NAME);
    instructionsCompanion.Add(instruction);

    // INSTRUCCION 3
    instruction = vfs.Get<AudioClip>(NEGATIVE_CLIP_NAME);
    instructionsCompanion.Add(instruction);
  }

  IEnumerator PlayIntro()
  {
    yield return null;
    ShowCompanionBanner(instructionsCompanion[INTRO_CLIP_INDEX], DataManager.instance.GetTextActivities(INTRO_CLIP), 0f);
    // gameRunning is set only after the intro clip plus one second, so the cooldown does not tick
    // during the intro.
    yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 1f);
    StartCoroutine(SetNewOption());

    gameRunning = true;
  }

  public void ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0f)
  {
    ViewManager.instance.bannerCompanion.PutInTop();
    ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
    ViewManager.instance.bannerCompanion.ShowMessage(duration, false);
    AudioManager.instance.PlayClip(clip);
  }

  IEnumerator PlayNewOptionSound()
  {
    // The prompt's type follows the list that holds the chosen object: anything not in
    // positiveEmotions counts as negative.
    GameObject assignedOption = GetRandomHigherEmotion();

    int index = 1;
    string clipName = "";

    if (positiveEmotions.Contains(assignedOption))
    {
      Debug.Log("POSITIVE EMOTION TO ARRANGE");
      robot.emotionType = EmotionType.POSITIVE;

      index = POSITIVE_CLIP_INDEX;
      clipName = POSITIVE_CLIP_NAME;
    }
    else
    {
      Debug.Log("NEGATIVE EMOTION TO ARRANGE");
      robot.emotionType = currentEmotionTypeToArrange = EmotionType.NEGATIVE;

      index = NEGATIVE_CLIP_INDEX;
      clipName = NEGATIVE_CLIP_NAME;
    }

    ShowCompanionBanner(instructionsCompanion[index], DataManager.instance.GetTextActivities(clipName), instructionsCompanion[index].length + 3f);
    yield return new WaitForSeconds(instructionsCompanion[index].length);
  }

  public void PlayCongratsSound()
  {
    // NextCongrat advances audioCompanion.clip first. That clip's name then serves as the text
    // key, and the banner lasts the clip length plus 3 seconds.
    ActivityManager.instance.NextCongrat();
    string congratMessageId = DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name);
    ShowCompanionBanner(ActivityManager.instance.audioCompanion.clip, congratMessageId, ActivityManager.instance.audioCompanion.clip.length + 3f);
  }

  void CorrectAnswer(GameObject thrownObject)
  {
    AudioManager.instance.PlaySuccessSound();
    SetAcchievement(thrownObject, 1);

    ResetCooldown();

    // Removing the object from every list stops it from being prompted again or counted by the
    // height check.
    positiveEmotions.Remove(thrownObject);
    negativeEmotions.Remove(thrownObject);
    allEmotions.Remove(thrownObject);

    // Only one correct-answer sequence runs at a time. A new correct pick within its 3 seconds
    // cancels the earlier sequence's pending steps, including its bar increase and next prompt if
    // those were not yet reached.
    if (animatingCorrect != null)
    {
      StopCoroutine(animatingCorrect);
    }

    animatingCorrect = AnimateCorrectAnswer(thrownObject);
    StartCoroutine(animatingCorrect);
  }

  IEnumerator animatingCorrect;

  IEnumerator AnimateCorrectAnswer(GameObject thrownObject)
  {
    if (droppedEmotionAnimationRtn != null)
    {
      StopCoroutine(droppedEmotionAnimationRtn);
    }

    droppedEmotionAnimationRtn = AnimateDroppedEmotion(thrownObject);
    StartCoroutine(droppedEmotionAnimationRtn);

    // Timeline: shrinking starts at 0.25 s, the congrats and the bar increase happen at 1 s, and
    // the next prompt comes at 3 s.
    yield return new WaitForSeconds(1f);

    PlayCongratsSound();

    ActivityManager.instance.bar.Increase();

    yield return new WaitForSeconds(2f);

    StartCoroutine(SetNewOption());
  }

  void WrongAnswer(GameObject thrownObject)
  {
    // After a wrong pick the object stays in all the lists, so it can still be prompted or trip
    // the height limit.
    SetAcchievement(thrownObject, 2);

    StartCoroutine(AnimateWrongAnswer());
  }

  IEnumerator AnimateWrongAnswer()
  {
    AudioManager.instance.PlayWrongSound();
    yield return null;
  }

  void StartGame()
  {
    StartCoroutine(PlayNewOptionSound());
  }

  IEnumerator ThrowEmotions(int quantity, bool playInstanceSound)
  {
    // Odd quantities are rounded up, so positives and negatives spawn in equal numbers.
    if(quantity % 2 != 0)
    {
      quantity++;
    }

    int positiveEmotionModelIndex = -1;
    int negativeEmotionModelIndex = -1;

    for (int i = 0; i < quantity; i++)
    {
      // Each index starts at -1 and restarts at 0, with its array passed to DisorderOptions, once
      // it runs past the end. With 3 positive models, the fourth positive spawn reuses index 0.
      if(positiveEmotionModelIndex == -1 || positiveEmotionModelIndex >= positiveEmotionsModels.Length)
      {
        positiveEmotionModelIndex = 0;
        ActivityManager.DisorderOptions(positiveEmotionsModels);
      }

      if (negativeEmotionModelIndex == -1 || negativeEmotionModelIndex >= negativeEmotionsModels.Length)
      {
        negativeEmotionModelIndex = 0;
        ActivityManager.DisorderOptions(negativeEmotionsModels);
      }

      GameObject inst;

      // Even i spawns a positive model and odd i a negative one; for example, quantity 4 gives
      // positive, negative, positive, negative. The later i % 2 check files each object into the
      // matching list.
      if(i % 2 != 0)
      {
        inst = GameObject.Instantiate(negativeEmotionsModels[negativeEmotionModelIndex++], new Vector3(UnityEngine.Random.Range(-4.5f, 4.5f), UnityEngine.Random.Range(13f, 20f), 0), Quaternion.Euler(0, 0, UnityEngine.Random.Range(-180, 180)), world);
      }
      else
      {
        inst = GameObject.Instantiate(positiveEmotionsModels[positiveEmotionModelIndex++], new Vector3(UnityEngine.Random.Range(-4.5f, 4.5f), UnityEngine.Random.Range(13f, 20f), 0), Quaternion.Euler(0, 0, UnityEngine.Random.Range(-180, 180)), world);
      }

      inst.name = inst.name + "_" + i;
      inst.SetActive(true);

      // Applies a random size of 1 to 1.5 times, scaled by the square root of the camera aspect
      // divided by aspectRatioModifier. An aspect equal to that constant gives a factor of 1, and
      // an aspect of 0.75 gives about 1.155.
      inst.transform.localScale = inst.transform.localScale * UnityEngine.Random.Range(1f, 1.5f) * Mathf.Sqrt(Camera.main.aspect / aspectRatioModifier);

      if (i % 2 == 0)
      {
        positiveEmotions.Add(inst);        
      }
      else
      {
        negativeEmotions.Add(inst);
      }

      allEmotions.Add(inst);

      if(playInstanceSound)
      {
        AudioManager.instance.PlayClip(emotionInstanceClip);
      }

      yield return new WaitForSeconds(0.1f);
    }

    yield return new WaitForSeconds(5f);
  }

  GameObject GetRandomHigherEmotion()
  {
    // allEmotions must not be empty. Example: heights 9, 7, 5 and 2 keep 9, 7 and 5, and one of
    // those three objects is returned; objects at equal heights can make more than three
    // candidates.
    int emotionQuantity = 3;

    List<float> higherPositions = allEmotions.Select(emotion => emotion.transform.position.y).ToList();

    higherPositions = higherPositions.OrderByDescending(a => a).ToList();

    if(higherPositions.Count > emotionQuantity)
    {
      higherPositions = higherPositions.Take(emotionQuantity).ToList();
    }

    GameObject[] emotions = allEmotions.Where(emotion => higherPositions.Contains(emotion.transform.position.y)).ToArray();

    return emotions[UnityEngine.Random.Range(0, emotions.Length)];
  }

  IEnumerator droppedEmotionAnimationRtn;

  IEnumerator AnimateDroppedEmotion(GameObject thrownObject)
  {
    yield return new WaitForSeconds(0.25f);

    Debug.Log("ANIMATING SCALE");
    float interpolator = 0f;
    float duration = 1.25f;

    Transform thrownObjectTransform = thrownObject.transform;

    Vector3 initialScale = thrownObjectTransform.localScale;
    // Shrinks the object to 40% of its current scale over 1.25 s, for example from 1.2 to 0.48;
    // Vector3.Lerp clamps the overshoot on the last frame. Assigning constraints replaces any
    // earlier ones, so only X and Y rotation stay frozen.
    Vector3 toScale = initialScale / 2.5f;

    thrownObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

    while (interpolator < 1f)
    {
      interpolator += Time.deltaTime / duration;

      thrownObjectTransform.localScale = Vector3.Lerp(initialScale, toScale, interpolator);

      yield return null;
    }
  }

  bool EvaluateGameLimit()
  {
    bool result = true;

    // positions[0] is the highest y, so allEmotions must hold at least one emotion.
    float[] positions = allEmotions.Select(emotion => emotion.transform.position.y).ToList().OrderByDescending(a=>a).ToArray();

    if(positions[0] > gameLimit.position.y)
    {
      Debug.Log("GAME OVER");
      result = false;
      
      if (!playButtonScreen.activeSelf)
      {
        ShowPlayMiniGameButton();
      }
    }

    return result;
  }

  int timesPlayed;

  public void ShowPlayMiniGameButton()
  {
    gameRunning = false;
    playButtonScreen.SetActive(true);
    // Because of the post-increment, the first call sees 0 and shows ui_play; every later call
    // shows ui_play_again.
    playButtonText.text = DataManager.instance.GetTextUI(timesPlayed++ > 0 ? "ui_play_again" : "ui_play");

    // Robot input stays off while the play screen is shown, and any running dropped-emotion shrink
    // is stopped.
    robot.ActivateFingersColliders(false);
    robot.enabled = false;

    if(droppedEmotionAnimationRtn != null)
    {
      StopCoroutine(droppedEmotionAnimationRtn);
    }
  }

  public void StartMiniGame()
  {
    Debug.Log("PLAY");

    CleanEmotions();

    playButtonScreen.SetActive(false);
    // The initial batch falls without the spawn sound, and the bar is reset to count
    // initialEmotions.
    StartCoroutine(ThrowEmotions(initialEmotions, false));

    ActivityManager.instance.bar.ResetAll();
    ActivityManager.instance.bar.SetInfo(initialEmotions, false);

    totalEmotions = initialEmotions;

    ResetCooldown();

    StartCoroutine(PlayIntro());

    robot.enabled = true;
  }

  void CleanEmotions()
  {
    // Destroy takes effect at the end of the frame, while the lists are cleared immediately.
    foreach(GameObject emotion in GameObject.FindGameObjectsWithTag(Tags.DynamicObject.ToString()))
    {
      Destroy(emotion);
    }

    allEmotions.Clear();
    positiveEmotions.Clear();
    negativeEmotions.Clear();
  }

  void SetAcchievement(GameObject emotion, int type)
  {
    EmotionShape3D emotionShapeScr = emotion.GetComponent<EmotionShape3D>();

    if (emotionShapeScr != null)
    {
      // Expressions missing from acchievementIDs are skipped without any log.
      if (acchievementIDs.ContainsKey(emotionShapeScr.expression))
      {
        string ACC = acchievementIDs[emotionShapeScr.expression];
        string optionId = emotionShapeScr.expression.ToString();

        Debug.Log(">> SetAcchievement:"+ type + " "+ ACC + " "+ optionId);

        bool isCorrect = false;

        // Type 1 records a correct attempt and type 2 a wrong one; any other value also counts as
        // wrong.
        switch (type)
        {
          case 1:
            isCorrect = true;
            break;
          case 2:
            isCorrect = false;
            break;
        }

        ActivityManager.instance.AddAttempt(ACC, optionId, isCorrect);
        ActivityManager.instance.SetOptionInCard(isCorrect, ACC, optionId, false); 
      }
    }
    else
    {
      Debug.LogError(" - emotionShapeScr NULL");
    }
  }
}
