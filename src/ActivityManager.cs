/*
 * Runs one played activity from start to finish as a single instance that persists across scenes.
 * It times play, records each answer both on achievement cards and in a list of attempts, and when
 * the activity finishes or is closed it saves local progress, sends or queues the attempts, and
 * loads the next scene. LoadInfoIntelligenceSimulate loads the stored data for the chosen
 * activity, InitAttemps opens a fresh attempt list, and answers then arrive through AddAttempt and
 * the SetOptionInCard methods. EndAttempts must run before SendAttemps because the send reads the
 * DTO that EndAttempts builds; ProcessInfoActivity and ProcessInfoActivityForPercentages call them
 * in that order. After a successful send the child's intelligence data is downloaded again, either
 * at once or once the world scene is active, and DoneGetIntelligenceChild then acts on the purpose
 * stored in attempsSentFor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Only the first instance is kept. Awake destroys any later copy, and other code reaches the
/// surviving one through the static instance field.
/// </summary>
public class ActivityManager : MonoBehaviour
{
    /// <summary>
    /// Says where a close came from. CloseActivity runs the back-button save path only for
    /// IN_ACTIVITY, and only the local save for IN_FINISH_VIEW.
    /// </summary>
    public enum CLOSE_ACTIVITY
    {
        IN_ACTIVITY,
        IN_FINISH_VIEW
    }

    /// <summary>
    /// Records why the last attempts were sent. The send callback and DoneGetIntelligenceChild
    /// branch on it: TO_NORMAL defers the refresh until the world scene is active and then enables
    /// portals, while TO_GET_PERCENTAGES refreshes after one second and then stores this activity's
    /// completeness.
    /// </summary>
    public enum ATTEMPS_SENT_FOR
    {
        TO_GET_PERCENTAGES,
        TO_NORMAL
    }

    /// <summary>
    /// Set in Awake by the first instance. Because that object is marked DontDestroyOnLoad, the
    /// reference stays valid after scene changes.
    /// </summary>
    public static ActivityManager instance;

    public static List<string> optionsID;

    #region STATUS
    /// <summary>
    /// The static status fields outlive scene loads and belong to the class rather than to an
    /// instance. CleanDataLastActivity empties activityToPlay and activityIntelligence and clears
    /// isGame when an activity closes.
    /// </summary>
    [Header("STATUS")]
    public static string activityToPlay;
    public static BundleObject[] activitiesToPlay;
    /// <summary>
    /// Intelligence key of the current activity, matching the keys of pkActivities.
    /// LoadInfoIntelligenceSimulate derives it from the slug through GetIntelligencePlayed unless
    /// its caller passes setInte.
    /// </summary>
    public static string activityIntelligence;
    /// <summary>
    /// Set to false when an activity is loaded and to true by DisplayFinishView.
    /// </summary>
    public static bool activityFinished;
    public static bool isGame;
    public static bool addCoinsDirectly;
    public Sprite spriteIconActivity;
    public static string companionIntelligence;
    #endregion

    #region DATA INTELLIGENCES
    /// <summary>
    /// intelligenceData holds the stored data of the current intelligence for the current child.
    /// When SetActivityData fills activityData, that entry is inside intelligenceData.activities,
    /// so SaveNewActivityData persists changes to it together with the intelligence.
    /// </summary>
    [Header("DATA INTELLIGENCES")]
    public IntelligenceData intelligenceData;
    public ActivityData activityData;

    /// <summary>
    /// Holds the same eight keys that pkActivities and storiesIndex are keyed by.
    /// </summary>
    public List<string> keyInteString = new List<string> {"LIN", "MAT", "MUS", "KIN", "NAT", "VIS", "INTRA", "INTER" };
    public bool isComposed;
    /// <summary>
    /// Becomes true when any answer is recorded. CloseActivity sends attempts and saves progress on
    /// a back-button exit only when this is set, and both clean methods reset it.
    /// </summary>
    public bool playQuestionInActivity;
    /// <summary>
    /// Static flag set by a successful TO_NORMAL send. Update polls it and starts the refresh only
    /// once the world scene is the active scene, clearing it at that point.
    /// </summary>
    public static bool needRefreshInteValues;
    #endregion

    #region ACHIEVEMENT_CARDS
    /// <summary>
    /// GetUniqueAchievementCard searches cardsUnique, and uniqueCard caches the card found last so
    /// that repeated answers on one card skip the search.
    /// </summary>
    [Header("ACHIEVEMENT CARDS")]
    public List<ACComposed> cardsComposed;
    public List<ACUnique> cardsUnique;
    [HideInInspector]
    public ACUnique uniqueCard = new ACUnique();
    /// <summary>
    /// When true, every card update also runs the static composed-card percentage calculation.
    /// </summary>
    public bool haveComposed;
    public List<CardInfo> cardsHeaderBackup;
    public AchievementCard generalCard;
    /// <summary>
    /// Holds the card found by the last GetPercentageOfAchievementCard call.
    /// </summary>
    private ACUnique uac;
    /// <summary>
    /// One-shot flag. The next question recorded or updated gets questionConsidered set to 0, and
    /// the flag clears itself.
    /// </summary>
    [HideInInspector]
    public bool questionDataNotConsider;
    #endregion

    #region CANVAS_UI
    [Header("CANVAS UI")]
    public CanvasGroup canvasGeneralElements;
    public CanvasGroup canvasGroupButtonExit;
    #endregion

    #region ACTIVITY_BAR
    [Header("BAR")]
    public ActivityBar bar;
    #endregion

    #region COINS
    [Header("COINS")]
    public Coins coins;
    #endregion

    #region ATTEMPTS
    /// <summary>
    /// Set by the two ProcessInfo coroutines before sending. The send callback reads it when the
    /// request completes.
    /// </summary>
    public ATTEMPS_SENT_FOR attempsSentFor;
    /// <summary>
    /// Null until InitAttemps creates it. EndAttempts sets it back to null after building a DTO, so
    /// answers recorded after that point need another InitAttemps.
    /// </summary>
    List<OpenConceptAttempt> attempts;
    /// <summary>
    /// Built by EndAttempts and read by SendAttemps. Null means there is nothing to send.
    /// </summary>
    OpenConceptAttemptDTO attemptDTO;
    string activitySlug;
    /// <summary>
    /// True when EndAttempts had answers but no activity slug. SendAttemps then logs an error
    /// instead of making the request.
    /// </summary>
    bool attemptEmpty;
    /// <summary>
    /// Copied into the DTO. InitAttemps sets it to false unless forceEnded is passed, and
    /// DisplayFinishView sets it to true.
    /// </summary>
    public bool activityEnded;
    /// <summary>
    /// Built once, on the first GetListActivitiesPlayed call, and reused afterwards.
    /// </summary>
    private List<string> keysInt;
    #endregion

    /// <summary>
    /// Stored as completeness times 100 by DoneGetIntelligenceChild after a percentages refresh.
    /// </summary>
    [Header("PERCENTAGE COMPLETENESS")]
    public float percentegeCompleteness;

    string isocode;

    public bool haveNewRecord;

    #region ACVITYES_COMPLETED
    public ActivityCompletedController actCompletedController;
    /// <summary>
    /// When true, closing with IN_ACTIVITY skips the back-button save path entirely.
    /// </summary>
    public bool needShowFinishViewInExit;
    #endregion

    /// <summary>
    /// Maps each intelligence key to its ordered list of activity slugs. It is rebuilt in Awake,
    /// and the count methods read the array lengths.
    /// </summary>
    public Dictionary<string, string[]> pkActivities;
    /// <summary>
    /// Maps each intelligence key to its story slugs. Each story slug is also the last entry in
    /// that key's pkActivities list.
    /// </summary>
    public Dictionary<string, string[]> storiesIndex;

    /// <summary>
    /// Whole minutes, and seconds counted within the current minute, as kept by CheckSeconds.
    /// CompareTimes and SetTimeChallengeData use these two values.
    /// </summary>
    public int timePlayingInMinutes, timePlayingInSeconds;
    /// <summary>
    /// Total seconds played, computed by SaveTimePlayed and written into the attempt DTO.
    /// </summary>
    [HideInInspector]
    public int timePlayed;
    /// <summary>
    /// Raw float accumulators behind the timer. seconds restarts at 0 each time a minute is added.
    /// </summary>
    float seconds, minutes;
    /// <summary>
    /// Starts as true, so Update counts nothing until PlayTimer is called.
    /// </summary>
    bool stopTimer = true;

    #region COMPANION
    [Tooltip("AudioSource Companion Congrats")]
    public AudioSource audioCompanion;
    [HideInInspector]
    public List<AudioClip> companionCongrats;
    /// <summary>
    /// Index of the next clip in companionCongrats. NextCongrat wraps it back to 0.
    /// </summary>
    int currentCongrat;
    /// <summary>
    /// Indexes 0, 1 and 2 are read by SetAudioNewRecord, SetAudioActivityCompleted and
    /// SetAudioGameCompleted.
    /// </summary>
    public List<AudioClip> companionSpecialCongrats;
    #endregion

    #region EFFECTS
    [Header("EFFECTS")]
    public AudioClip effectLevelCompleted;
    public AudioClip effectActivityCompleted;
    public AudioSource audioEffect;
    #endregion

    /// <summary>
    /// Scratch values for GetPercentageOfActivity, reset at the start of every call.
    /// </summary>
    float percentageBackend;
    float percentageNative;
    List<LearningActivityData> listFromBackendData;
    /// <summary>
    /// Scratch entries for CompletedLearningActivity, one per language. When a slug is not found,
    /// the entry is replaced by a blank one with completed set to 0.
    /// </summary>
    LearningActivityData learningActivityDataES;
    LearningActivityData learningActivityDataEN;
    LearningActivityData learningActivityDataAR;
    LearningActivityData learningActivityDataPT;



    #region GENERAL

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys any later copy. Unity carries
    /// out Destroy at the end of the frame, so the dictionary setup below still runs on a copy that
    /// is being removed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {//si ya hay otro ActivityManager en escena
            Destroy(gameObject);
        }

        PrepareActivitiesDictionaries();
        PrepareStoriesDictionaries();
    }

    void Update()
    {
        if(!stopTimer) {
            // Adds this frame's elapsed time. CheckSeconds then carries full minutes over into the
            // minute counter.
            seconds += Time.deltaTime;
            CheckSeconds();
        }

        if (needRefreshInteValues) {
            // Compares scene names so the refresh waits until the world scene is loaded. Clearing
            // the flag first makes sure the refresh coroutine starts only once per set.
            if(SceneManager.GetActiveScene().name.Equals(ViewManager.instance.GetWorldScene()))
            {
                needRefreshInteValues = false;
                StartCoroutine(RunRefreshIntelligencesPlataformChild());
            }
        }
    }

    /// <summary>
    /// Ends and sends attempts for the normal purpose. StartCoroutine runs a coroutine
    /// synchronously up to its first yield, so EndAttempts has consumed the attempt list before
    /// this coroutine returns control.
    /// </summary>
    public IEnumerator ProcessInfoActivity()
    {
        Debug.Log("<activitymanager> - ProcessInfoActivity()");
        attempsSentFor = ATTEMPS_SENT_FOR.TO_NORMAL;
        EndAttempts();
        StartCoroutine(SendAttemps());
        // A zero-second wait whose only role is to give the method the yield it needs as an
        // iterator.
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Same as ProcessInfoActivity, but marks the send as being for percentages. In free mode
    /// EndAttempts still consumes the list and builds the DTO, but nothing is sent.
    /// </summary>
    public IEnumerator ProcessInfoActivityForPercentages()
    {
        Debug.Log("<activitymanager> - ProcessInfoActivityForPercentages()");
        attempsSentFor = ATTEMPS_SENT_FOR.TO_GET_PERCENTAGES;
        EndAttempts();
        if(!DataManager.instance.InFreeMode())
            StartCoroutine(SendAttemps());
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Must run before AddAttempt, which adds to this list and would throw on null. It also stores
    /// the slug that EndAttempts requires.
    /// </summary>
    public void InitAttemps(string activitySlug, bool forceEnded = false)
    {
        attempts = new List<OpenConceptAttempt>();
        this.activitySlug = activitySlug;
        if (forceEnded)
            activityEnded = true;
        else
            activityEnded = false;
    }

    /// <summary>
    /// Appends one answer and marks the activity as played, which makes CloseActivity process and
    /// save on a back-button exit.
    /// </summary>
    public void AddAttempt(string archievementCardSlug,string conceptSlug,bool success)
    {
        playQuestionInActivity = true;
        attempts.Add(new OpenConceptAttempt(archievementCardSlug, conceptSlug, success));
    }

    /// <summary>
    /// Turns the collected answers into a single DTO and clears the list. When disconnected, or
    /// when nothing was answered, it returns early and clears attemptDTO.
    /// </summary>
    public void EndAttempts()
    {
        Debug.LogWarning("<activitymanager> = EndAttempts()");

        // A list already consumed by an earlier call counts as empty. A second EndAttempts in a
        // row therefore nulls attemptDTO, and the following SendAttemps does nothing.
        if (API.disconnect || attempts == null || attempts.Count == 0 )
        {
            attemptDTO = null;
            return;
        }

        OpenChild child = new OpenChild();

        // School mode reports the current student and otherwise the current open child. When that
        // child is missing or has id 0, the first child is selected first, so the DTO carries the
        // id of whichever child the set-first call chose.
        if (DataManager.schoolMode) {
            if (ChildrenManager.instance.currentStudent == null || ChildrenManager.instance.currentStudent.childId == 0)
            {
                ChildrenManager.instance.SetFirstStudent();
            }
            child.childId = ChildrenManager.instance.currentStudent.childId;
        }
        else {
            if (ChildrenManager.instance.currentOpenChild == null || ChildrenManager.instance.currentOpenChild.childId == 0)
            {
                ChildrenManager.instance.SetFirstOpenChildUser();
            }
            child.childId = ChildrenManager.instance.currentOpenChild.childId;
        }

        if (!String.IsNullOrEmpty(activitySlug))
        {
            // The DTO captures timePlayed and coins.coinsTotalWon at this moment. Time must
            // therefore be saved and coins awarded before this call, as DisplayFinishView does by
            // running StopTimer, SaveTimePlayed and the coin methods first.
            attemptDTO =
                new OpenConceptAttemptDTO(child, activitySlug, DataManager.lang.ToString().ToUpper(), attempts.ToArray(),
                    timePlayed, coins.coinsTotalWon, DateTime.Now, activityEnded);
            attemptEmpty = false;
        }
        else
        {
            Debug.LogError("<activitymanager> - NULL or empty data for this attempt");
            attemptEmpty = true;
        }
        // Clearing the list here is what makes each batch of answers produce at most one DTO.
        attempts = null;
    }

    /// <summary>
    /// Sends the last built DTO, or queues it locally when the connection check fails. Attempts for
    /// child id 0 are dropped. Nothing is sent when attemptDTO is null.
    /// </summary>
    public IEnumerator SendAttemps()
    {
        Debug.Log("<activitymanager> - SendAttemps()");

        if (attemptDTO != null && attemptDTO.child.childId != 0) {
            // When this check fails, the DTO goes straight to the local queue in the else branch
            // below instead of being sent.
            if (DataManager.instance.CheckInternetFast())
            {
                if (!attemptEmpty) {

                    // The request is built first, and the WFR coroutine then waits for it and
                    // passes back an integer result code.
                    var request = DataManager.instance.apiConcept.PUT_ConceptAttempt(attemptDTO);

                    StartCoroutine(DataManager.instance.apiConcept.WFR_PUT_ConceptAttempt(request,
                            result =>
                            {
                                // Only codes 1, 0 and 41 are handled. Any other code is silently
                                // ignored, and the attempt is neither queued nor retried here.
                                switch (result)
                                {
                                    case 1:
                                        Debug.Log("<attempts> - ADDED ATTEMPT " + attempsSentFor.ToString());
                                        // TO_NORMAL only raises the static flag, so the refresh
                                        // waits for the world scene in Update. TO_GET_PERCENTAGES
                                        // starts the delayed refresh at once, because
                                        // DisplayFinishView is already loading the completed
                                        // scene.
                                        switch (attempsSentFor)
                                        {
                                            case ATTEMPS_SENT_FOR.TO_NORMAL:
                                                needRefreshInteValues = true;
                                                break;
                                            case ATTEMPS_SENT_FOR.TO_GET_PERCENTAGES:
                                                StartCoroutine(RunRefreshIntelligencesPlataformChild());
                                                break;
                                        }
                                        break;
                                    case 0:
                                        Debug.LogError("<attempts> - ERROR - General");
                                        // On a general error the DTO is queued and saved exactly
                                        // as in the offline branch, so it can be sent later.
                                        if (DataManager.instance.logsAttemps == null)
                                        {
                                            DataManager.instance.logsAttemps = new List<OpenConceptAttemptDTO>();
                                        }
                                        // Entries without an activity slug are never queued, so
                                        // the saved queue contains only DTOs that carry one.
                                        if (!String.IsNullOrEmpty(attemptDTO.learningActivitySlug))
                                        {
                                            DataManager.instance.logsAttemps.Add(attemptDTO);
                                            DataManager.instance.SaveLogsAttemps();
                                        }
                                        else
                                        {
                                            Debug.LogError("<activitymanager> - Log Attempts NULL");
                                        }
                                        break;
                                    case 41:
                                        // An expired session only shows the advice window, and
                                        // this attempt is not queued.
                                        ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                                        break;
                                }
                            }));
                }
                else
                {
                    Debug.LogError("<activitymanager> - AttemptDTO NULL");
                }
            }
            else
            {
                // Offline path: the list is created on first use, the DTO is appended, and the
                // whole queue is saved.
                if (DataManager.instance.logsAttemps == null)
                {
                    DataManager.instance.logsAttemps = new List<OpenConceptAttemptDTO>();
                }
                if (!String.IsNullOrEmpty(attemptDTO.learningActivitySlug))
                {
                    DataManager.instance.logsAttemps.Add(attemptDTO);
                    DataManager.instance.SaveLogsAttemps();
                }
                else
                {
                    Debug.LogError(" - Log Attempts NULL");
                }
            }
        }
        yield return new WaitForSeconds(0f);
    }
    #endregion
    
    /// <summary>
    /// Shuffles in place by swapping each position with a randomly chosen index anywhere in the
    /// list. The integer overload of Random.Range excludes its maximum, so rnd stays within 0 to
    /// Count minus 1. An empty list is left unchanged.
    /// </summary>
    public void DisorderOptionsID(List<string> options)
    {
        for (int i = 0; i < options.Count; i++)
        {
            int rnd = UnityEngine.Random.Range(0, options.Count);  // creates a random index
            string temp = options[i];
            options[i] = options[rnd];
            options[rnd] = temp;
        }
    }

    /// <summary>
    /// Same in-place swap shuffle as DisorderOptionsID, for a list of characters.
    /// </summary>
    public void DisorderCharOptions(List<char> options)
    {
        for (int i = 0; i < options.Count; i++)
        {
            int rnd = UnityEngine.Random.Range(0, options.Count);  // creates a random index
            char temp = options[i];
            options[i] = options[rnd];
            options[rnd] = temp;
        }
    }

    /// <summary>
    /// Generic static form of the same swap shuffle, callable without an instance.
    /// </summary>
    public static void DisorderOptions<T>(List<T> options)
    {
        for (int i = 0; i < options.Count; i++)
        {
            int rnd = UnityEngine.Random.Range(0, options.Count);  // creates a random index
            T temp = options[i];
            options[i] = options[rnd];
            options[rnd] = temp;
        }
    }

    /// <summary>
    /// Array form of the generic shuffle, bounded by Length instead of Count.
    /// </summary>
    public static void DisorderOptions<T>(T[] options)
    {
        for (int i = 0; i < options.Length; i++)
        {
            int rnd = UnityEngine.Random.Range(0, options.Length);  // creates a random index
            T temp = options[i];
            options[i] = options[rnd];
            options[rnd] = temp;
        }
    }

    /// <summary>
    /// Same swap shuffle for strings, matching DisorderOptionsID step for step.
    /// </summary>
    public void DisorderStringOptions(List<string> options)
    {
        for (int i = 0; i < options.Count; i++)
        {
            int rnd = UnityEngine.Random.Range(0, options.Count);  // creates a random index
            string temp = options[i];
            options[i] = options[rnd];
            options[rnd] = temp;
        }
    }

    /// <summary>
    /// Same swap shuffle for audio clips. PrepareCongratsCompanion and NextCongrat use it to vary
    /// the order in which congratulations play.
    /// </summary>
    public void DisorderAudioClips(List<AudioClip> options)
    {
        for (int i = 0; i < options.Count; i++)
        {
            int rnd = UnityEngine.Random.Range(0, options.Count);  // creates a random index
            AudioClip temp = options[i];
            options[i] = options[rnd];
            options[rnd] = temp;
        }
    }

    /// <summary>
    /// Collects the names of every stored activity across all eight intelligences, for the current
    /// language and the current child. Intelligences with no stored data are skipped, so the result
    /// can be empty.
    /// </summary>
    public List<string> GetListActivitiesPlayed()
    {
        Debug.Log("<activitymanager> = GetListActivitiesPlayed()");
        if (keysInt == null)
        {
            keysInt = new List<string>();
            keysInt.Add(keyIntelligences.LIN.ToString());
            keysInt.Add(keyIntelligences.MAT.ToString());
            keysInt.Add(keyIntelligences.KIN.ToString());
            keysInt.Add(keyIntelligences.NAT.ToString());
            keysInt.Add(keyIntelligences.MUS.ToString());
            keysInt.Add(keyIntelligences.VIS.ToString());
            keysInt.Add(keyIntelligences.INTRA.ToString());
            keysInt.Add(keyIntelligences.INTER.ToString());
        }
        List<string> list = new List<string>();
        string childId = "";
        if (DataManager.schoolMode)
        {
            // Uses the current student or open child directly, with no fallback, so that child
            // must already be set.
            childId = ChildrenManager.instance.currentStudent.childId.ToString();
        }
        else
        {
            childId = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }
        foreach (string key in keysInt)
        {
            // Reads stored data for each key in turn, so the names come grouped by intelligence in
            // keysInt order.
            IntelligenceData intelligence =
            DataManager.instance.GetIntelligenceDataByLanguage(key,DataManager.lang.ToString(),childId);
            Debug.Log(" = " + key);
            if (intelligence != null)
            {
                foreach (ActivityData activity in intelligence.activities)
                {
                    Debug.Log(" - " +activity.name);
                    list.Add(activity.name);
                }
            }
        }
        return list;
    }

    #region ACHIEVEMENT_CARD

    /// <summary>
    /// Returns the cached card when the id matches, and otherwise the first card in cardsUnique
    /// with the same id under ordinal comparison. Returns null when no card matches.
    /// </summary>
    public ACUnique GetUniqueAchievementCard(string id)
    {
        Debug.LogWarning("<activitymanager><ac> = GetUniqueAchievementCard: "+id);
        // The card can be null after a clean or a failed lookup. A blank card is put in its place
        // so the cached-id comparison below has an object to read.
        if (uniqueCard == null)
        {
            uniqueCard = new ACUnique();
        }
        if (id.Equals(uniqueCard.id))
        {
            return uniqueCard;
        }
        else
        {
            int s = cardsUnique.Count;
            for (int cUnique = 0 ; cUnique < s ; cUnique++)
            {
                if (cardsUnique[cUnique].id.Equals(id, StringComparison.Ordinal))
                {
                    return cardsUnique[cUnique];
                }
            }
        }
        // Callers check for null and log their own error, so a card id that is not defined only
        // skips that update.
        Debug.LogError("<ac> - Unique Card ["+id+"] go NULL, review set");
        return null;
    }

    /// <summary>
    /// Adds a new question entry to the current uniqueCard, so a card must already have been looked
    /// up. An empty question string is only logged.
    /// </summary>
    public void AddUniqueCard(string qtn, bool correct, CHANGE_IN_AC change)
    {
        Debug.Log("<ac> - Question Added: " + qtn);
        if (!String.IsNullOrEmpty(qtn))
        {
            QuestionData q = new QuestionData(qtn);
            // Despite its name, ONLY_SUCCESS records one attempt and no success. BOTH records one
            // attempt, plus one success when correct is true.
            if (change.Equals(CHANGE_IN_AC.ONLY_SUCCESS))
            {
                q.AddAttempt();
            }
            else if (change.Equals(CHANGE_IN_AC.BOTH))
            {
                q.AddAttempt();
                if (correct)
                {
                    q.AddSuccess();
                }
            }
            q.RefreshCalculations();
            if (questionDataNotConsider)
            {
                q.questionConsidered = 0;
                questionDataNotConsider = false;
            }
            // Appends to the card's list without checking for an existing entry. The
            // SetOptionInCard methods search first and call this only on a miss.
            uniqueCard.questionsCard.Add(q);
        }
        else
        {
            Debug.LogError("<ac> NULL qtn");
        }
    }

    /// <summary>
    /// Records one answer to question q on a unique card. With join, the card id is the given
    /// prefix with q appended. Ids whose first character is not 'U' are ignored.
    /// </summary>
    public void SetOptionInCard(bool correct,string idCard,string q, bool join = true)
    {
        if (join)
        {
            idCard = idCard + q;
        }
        Debug.Log("<activitymanager><ac> = SetOptionInCard: [" + idCard + "]");
        bool found = false;
        playQuestionInActivity = true;
        if (idCard[0].Equals('U'))
        {
            // Replaces the cached card with the lookup result. On a miss it becomes null, and the
            // next lookup rebuilds a blank card before comparing.
            uniqueCard = GetUniqueAchievementCard(idCard);
            if (uniqueCard != null)
            {
                Debug.Log("<ac> - Unique card " + uniqueCard.id);
                if(uniqueCard.questionsCard == null)
                {
                    uniqueCard.questionsCard = new List<QuestionData>();
                }
                foreach (QuestionData qd in uniqueCard.questionsCard)
                {
                    // Matches on the question text and updates only the first match.
                    if (qd.questionPlayed.Equals(q))
                    {
                        Debug.Log("<ac> - Found Question: "+qd.questionPlayed+" = "+q);
                        qd.AddAttempt();
                        if (correct)
                        {
                            qd.AddSuccess();
                        }
                        qd.RefreshCalculations();
                        if (questionDataNotConsider)
                        {
                            qd.questionConsidered = 0;
                            questionDataNotConsider = false;
                        }
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // An unseen question is added with one attempt, plus one success when correct
                    // is true.
                    AddUniqueCard(q, correct, CHANGE_IN_AC.BOTH);
                }
                // The card percentage is recomputed after every answer, so reads through
                // GetPercentageOfAchievementCard always reflect the latest update.
                uniqueCard.ProcessUniqueAchievementPercentage();
                if (haveComposed)
                {
                    ACComposed.ProcessComposedAchievementPercentage();
                }
            }
            else
            {
                Debug.LogError("<ac> - Unique card NOT FOUND in manager, review definition " + idCard);
            }
        }
    }

    /// <summary>
    /// Adds a success to an existing question without adding an attempt. An unseen question is
    /// added through BOTH with correct set to true, so it starts with one attempt and one success.
    /// </summary>
    public void SetOptionInCardOnlySuccess(string idCard, string q, bool join = true)
    {
        if (join)
        {
            idCard = idCard + q;
        }
        bool found = false;
        playQuestionInActivity = true;
        if (idCard[0].Equals('U'))
        {
            uniqueCard = GetUniqueAchievementCard(idCard);
            if (uniqueCard != null)
            {
                if (uniqueCard.questionsCard == null)
                {
                    uniqueCard.questionsCard = new List<QuestionData>();
                }
                foreach (QuestionData qd in uniqueCard.questionsCard)
                {
                    if (qd.questionPlayed.Equals(q))
                    {
                        qd.AddSuccess();
                        qd.RefreshCalculations();
                        if (questionDataNotConsider)
                        {
                            qd.questionConsidered = 0;
                            questionDataNotConsider = false;
                        }
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    AddUniqueCard(q, true, CHANGE_IN_AC.BOTH);
                }
                uniqueCard.ProcessUniqueAchievementPercentage();
                if (haveComposed)
                {
                    ACComposed.ProcessComposedAchievementPercentage();
                }
            }
            else
            {
                Debug.LogError("<ac> - Unique card NOT FOUND in manager, review definition " + idCard);
            }
        }
    }

    /// <summary>
    /// Adds an attempt to an existing question. An unseen question is added through BOTH with
    /// correct set to true, so it starts with one attempt and one success, the same as in
    /// SetOptionInCardOnlySuccess.
    /// </summary>
    public void SetOptionInCardOnlyAttempt(string idCard, string q, bool join = true)
    {
        if (join)
        {
            idCard = idCard + q;
        }
        bool found = false;
        playQuestionInActivity = true;
        if (idCard[0].Equals('U'))
        {
            uniqueCard = GetUniqueAchievementCard(idCard);
            if (uniqueCard != null)
            {
                if (uniqueCard.questionsCard == null)
                {
                    uniqueCard.questionsCard = new List<QuestionData>();
                }
                foreach (QuestionData qd in uniqueCard.questionsCard)
                {
                    if (qd.questionPlayed.Equals(q))
                    {
                        qd.AddAttempt();
                        qd.RefreshCalculations();
                        if (questionDataNotConsider)
                        {
                            qd.questionConsidered = 0;
                            questionDataNotConsider = false;
                        }
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    AddUniqueCard(q, true, CHANGE_IN_AC.BOTH);
                }
                uniqueCard.ProcessUniqueAchievementPercentage();
                if (haveComposed)
                {
                    ACComposed.ProcessComposedAchievementPercentage();
                }
            }
            else
            {
                Debug.LogError("<ac> - Unique card NOT FOUND in manager, review definition " + idCard);
            }
        }
    }

    /// <summary>
    /// Saves the cards under the child id and activityToPlay. It must run before
    /// CleanDataLastActivity empties activityToPlay, which is the order used in DisplayFinishView
    /// and CloseActivity.
    /// </summary>
    public void SaveAchievementsCardsActivity()
    {
        Debug.LogWarning("<activitymanager> = SaveAchievementsCardsActivity()");
        string childId = "";

        if (DataManager.schoolMode) {
            childId = ChildrenManager.instance.currentStudent.childId.ToString();
        }
        else {
            childId = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }
        DataManager.instance.SaveAchievementsCardsData(childId, activityToPlay);
    }

    public void SaveLogs()
    {
        DataManager.instance.SaveUserLogs();
    }

    /// <summary>
    /// Raises the attempt count to match the success count when successes exceed attempts. For
    /// example, 3 successes with 2 attempts becomes 3 attempts.
    /// </summary>
    void ReviewQuestionData(QuestionData qd)
    {
        if(qd.scsObtained > qd.atsObtained)
        {
            Debug.LogWarning("<activitymanager><log> - ReviewQuestionData() - Success > Attempts");
            qd.atsObtained = qd.scsObtained;
        }
        else
        {
            Debug.Log("<activitymanager><log> - QuestionDataLog - Correct - " + qd.questionPlayed + " Ats: " + qd.atsObtained + " Scs:" + qd.scsObtained);
        }
    }

    #endregion

    #region REFRESH_INTELLIGENCES_PLATAFORM
    IEnumerator RunRefreshIntelligencesPlataformChild()
    {
        // Waits one second before starting the download.
        yield return new WaitForSeconds(1f);
        RefreshIntelligencesPlataformChild();
    }

	void RefreshIntelligencesPlataformChild()
	{
		Debug.LogWarning("<ac><data><activitymanager> = RefreshIntelligencesPlataformChild()");
        // Marks the download as caused by a played attempt.
        DataManager.instance.DownloadIntelligencesChild(DataManager.childrenIntelligencesFrom.AttemptPlayed);
    }

    /// <summary>
    /// Reloads the current child's data, then acts on the purpose of the last send. It uses the
    /// value of attempsSentFor at the time it runs.
    /// </summary>
    public void DoneGetIntelligenceChild()
    {
        Debug.Log("<ac><data><activitymanager> = DONE refresh intelligences from " + attempsSentFor.ToString());
        DataManager.instance.LoadIntelligencesCurrentChild();

        switch (attempsSentFor)
        {
            case ATTEMPS_SENT_FOR.TO_NORMAL:
                // Portals are enabled only when the world scene is already active. In any other
                // scene nothing further happens.
                if (SceneManager.GetActiveScene().name == ViewManager.instance.GetWorldScene())
                {
                    Debug.Log("<ac><data><activitymanager><world> = INSIDE ");
                    WorldManager.instance.EnablePortals();
                }
                break;

            case ATTEMPS_SENT_FOR.TO_GET_PERCENTAGES:
                // The stored completeness is scaled by 100. For example, 0.6 becomes 60; an
                // activity that is not found gives 0.
                percentegeCompleteness = GetCompletenessActivityPercentage(activityToPlay) * 100;
                break;
        }
    }
	#endregion

	public void DisplayFinishView()
    {
        // Set before the attempts are ended, so the DTO built below reports the activity as ended.
        activityEnded = true;
        Debug.LogWarning("<activitymanager><attempt> - DisplayFinishView() - isGame: " + isGame);
        bar.HideInmediatily();
        ViewManager.instance.FadeOutCanvasGroup(canvasGeneralElements,0f);
        

        activityFinished = true;

        if (activityFinished)
        {
            // Games add the coins won directly and other activities add coins per activity. Both
            // happen before EndAttempts, so the DTO includes the total.
            if (isGame)
            {
                coins.AddCoinsWonDirectly();
            }
            else
            {
                coins.AddCoinsByActivity();
            }
            
        }
        else
        {
            Debug.LogError("<attempt> - Not finish");
        }

        // The timer is stopped before the time is saved and the record is checked, so timePlayed
        // and the minute and second values agree.
        StopTimer();
        SaveTimePlayed();

        HaveNewRecord();

        Debug.Log("<attempt> - coinsTotalWon: " + coins.coinsTotalWon);
        // Progress is recomputed from the cards before the scene changes.
        activityData.SetProgressActivityByCards();

        // The percentages request runs only when the connection check passes. The normal
        // processing below runs only offline, where SendAttemps queues the attempt.
        bool online = DataManager.instance.CheckInternetFast();
        if (online)
        {
            StartCoroutine(ProcessInfoActivityForPercentages());
        }

        if (!DataManager.instance.InFreeMode())
        {
            Debug.Log("<attempt> - playQuestionInActivity? YES");
            if (!online)
                StartCoroutine(ProcessInfoActivity());
            // Card data is saved here, before the completed scene loads. Local intelligence data
            // is saved later by CloseActivity with IN_FINISH_VIEW.
            SaveAchievementsCardsActivity();
        }

        // Asset bundles are freed before the scene load, on both this path and the close path.
        if (ABManager.GetInstance() != null) {
            ABManager.GetInstance().Free();
        }

        if(PleIQCameraDevice.instance != null)
            PleIQCameraDevice.instance.StopCam();

        ViewManager.instance.needSynch = false;

        ViewManager.instance.LoadScene(ViewManager.SCENE.NewActivityCompleted);
    }

    /// <summary>
    /// On the first play the current time becomes the best time and no record is reported. On later
    /// plays CompareTimes decides. Returns the resulting haveNewRecord.
    /// </summary>
    public bool HaveNewRecord()
    {
        Debug.LogWarning("<activitymanager> = HaveNewRecord?");
        
        if (!activityData.playedFirtsTime) {
            Debug.Log("<activitymanager> - FIRST TIME PLAYED");
            activityData.playedFirtsTime = true;
            SetTimeChallengeData();
            haveNewRecord = false;
        }
        else {
            Debug.Log("<activitymanager> - SEVERAL TIME PLAYED");
            CompareTimes();
        }
        return haveNewRecord;
    }

    #region CHALLENGE_TIMER
    /// <summary>
    /// A record needs strictly fewer minutes, or the same minutes with strictly fewer seconds. For
    /// example, with a best of 2:30, a time of 2:10 or 1:50 is a record, while 2:30 or 3:05 is not.
    /// </summary>
    public void CompareTimes()
    {
        Debug.Log("<activitymanager> = CompareTimes()");
        Debug.Log("<activitymanager> - Min Obtained: " + timePlayingInMinutes + " Best Min in file: " + activityData.bestTimeMinutes);
        Debug.Log("<activitymanager> - Sec Obtained: " + timePlayingInSeconds + " Best Sec in file: " + activityData.bestTimeSeconds);
        bool equals = false;

        if (timePlayingInMinutes <= activityData.bestTimeMinutes)
        {
            if(timePlayingInMinutes == activityData.bestTimeMinutes)
            {
                equals = true;
            }
            else
            {
                equals = false;
            }
            if (equals)
            {
                if(timePlayingInSeconds < activityData.bestTimeSeconds)
                {
                    haveNewRecord = true;
                }
                else
                {
                    haveNewRecord = false;
                }
            }
            else
            {
                haveNewRecord = true;
            }
            if (haveNewRecord)
            {
                Debug.Log("<activitymanager>  - NEW RECORD!");
                // A record grants bonus coins and overwrites the stored best time with the current
                // minutes and seconds.
                coins.SetBonusCoinsChallenge();
                SetTimeChallengeData();
            }
        }
        else
        {
            haveNewRecord = false;
        }
    }
    #endregion

    #region CLOSE_ACTIVITY

    public void CloseCurrentActivity()
    {
         // Back-button entry point, which closes as if from inside the activity.
         CloseActivity(CLOSE_ACTIVITY.IN_ACTIVITY);
    }

    public void CloseActivity(CLOSE_ACTIVITY closeActivity)
    {
        Debug.LogWarning("<activitymanager> = Close Activity from " + closeActivity.ToString());

        if (ABManager.GetInstance() != null) {
            ABManager.GetInstance().Free();
                }

        ViewManager.instance.needSynch = false;// this line avoid the activity restart when the new activityes are displayed
		DataManager.baseI18NLoaded = false;
        if (WorldManager.instance != null)
        {
            // Asks the world to refresh itself the next time it runs, when a world manager exists.
            WorldManager.instance.needRefreshWorld = true;
        }
        // The back-button path runs only when no finish view is pending. When
        // needShowFinishViewInExit is true, this branch and the finish-view branch are both
        // skipped, and only the shared cleanup below runs.
        if (closeActivity.Equals(CLOSE_ACTIVITY.IN_ACTIVITY) && !needShowFinishViewInExit)
        {
            Debug.Log("<activitymanager><close> - Close in Activity (button back)");
            // Time is stopped and saved before ProcessInfoActivity builds the DTO, so the reported
            // time covers play up to the exit.
            StopTimer();
            SaveTimePlayed();

            ShowCanvasActivityManager(false);
            bar.ResetAll();
            bar.HideInmediatily();

            // If nothing was answered, nothing is sent and no local progress is saved.
            if (playQuestionInActivity)
            {
                Debug.Log("<activitymanager><close> - playQuestionInActivity YES");
                if (!DataManager.instance.InFreeMode())
                {
                    StartCoroutine(ProcessInfoActivity());
                    SaveAchievementsCardsActivity();
                }
                SaveNewActivityData();
            }
            needShowFinishViewInExit = false;
        }
        else if (closeActivity.Equals(CLOSE_ACTIVITY.IN_FINISH_VIEW))
        {
            // Finish-view path: DisplayFinishView has already handed the attempts to EndAttempts
            // and saved the cards, so only intelligence progress is saved here.
            SaveNewActivityData();
            bar.ResetAll();
        }
        // Shared cleanup runs after the saves because those saves read activityToPlay and
        // activityIntelligence, which CleanDataLastActivity empties.
        spriteIconActivity = null;
        addCoinsDirectly = false;
        CleanDataLastActivity();
        // Hands the screen sleep timeout back to the system setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        if (WorldManager.instance != null)
        {
            WorldManager.instance.enableVoices = true;
        }
        ViewManager.instance.LoadScene(ViewManager.instance.GetWorldScene());
    }
    #endregion

    #region DATA_FILE

    /// <summary>
    /// Resets the per-activity state after a close. Afterwards activityIntelligence is empty, so
    /// GetNumberActivities would throw until an activity is loaded again.
    /// </summary>
    public void CleanDataLastActivity()
    {
        cardsUnique = new List<ACUnique>();
        uniqueCard = null;
        cardsComposed = new List<ACComposed>();
        haveComposed = false;
        activityData = new ActivityData("");
        activityToPlay = "";
        activityIntelligence = "";
        playQuestionInActivity = false;
        isGame = false;
    }

    /// <summary>
    /// Like CleanDataLastActivity, but keeps activityToPlay and activityIntelligence so the same
    /// activity can be restarted. It also replaces intelligenceData with an empty one.
    /// </summary>
    public void CleanDataForResetActivity()
    {
        Debug.LogWarning("<activitymanager> = CleanDataForResetActivity()");
        cardsUnique = new List<ACUnique>();
        uniqueCard = null;
        cardsComposed = new List<ACComposed>();
        haveComposed = false;
        intelligenceData = new IntelligenceData();
        activityData = new ActivityData("");
        playQuestionInActivity = false;
        isGame = false;
	}

    /// <summary>
    /// Builds a fresh dictionary on every call, so the Add calls cannot meet a key that already
    /// exists. The order of slugs within each array is kept as written.
    /// </summary>
    public void PrepareActivitiesDictionaries()
    {
        pkActivities = new Dictionary<string, string[]>();
        pkActivities.Add("LIN",new string[]{
            "PK3_LLV_DVU","K_LLV_SPC","PK3_LLK_DRP","PK4_LLI_SCC","PK4_LLK_DFLU","PK3_LLV_MAC","PK3_GME_SPI","PK_LIN_First_Day_School"});
        pkActivities.Add("MAT", new string[]{
            "PK3_MLN_SN5","PK3_MLN_SN10","PK3_MLV_ROS","PK4_MLN_DFK","K6_MLV_CNB","K6_MLV_MFG","PK3_GME_RIN","S1G7_MLV_PR1","S1G7_MLV_PR2","PK_MAT_Numbers_Cookies"});
        pkActivities.Add("KIN", new string[]{
            "PK3_LKV_TVU", "PK3_LKV_TVL", "PK3_LKV_TGF", "PK3_MKV_TN5", "PK3_GME_RKT", "K6_GME_LBR", "K5_LKL_UCL", "K5_LKL_LCL", "PK_KIN_First_Olympics" });
        pkActivities.Add("MUS", new string[]{
            "K5_LML_XMN","K5_LML_RMN1","K5_LML_RMN2","K5_LML_IST","K5_LML_DJG1","K5_LML_DJG2","K5_GME_RUN","K5_GME_CMP","K_MUS_First_Instrument"});
        pkActivities.Add("NAT", new string[]{
            "K6_LNL_AEC","K5_LNK_RCL","K6_LNK_RCA","K5_LNL_CVP","K6_GME_ROX","K_NAT_Extinction_Dinosaurs"});
        pkActivities.Add("VIS", new string[]{
            "K5_LVN_DCC","K5_MVL_VCR","K5_MVL_VPR","K5_MVL_VFR","K5_GME_PMC","K5_GME_DAR","K_VIS_Trembling_Girl"});
        pkActivities.Add("INTER", new string[]{
            "S1G7_LIE_ANV","S2G8_LIE_INC","K6_LIE_RRH","S2G9_GME_ALB","K_INTER_My_Pink_Skateboard"});
        pkActivities.Add("INTRA", new string[]{
            "K6_LIA_PEM","K7_LIA_CEM","K7_LIA_CFE","S1G7_GME_EPN","K_INTRA_A_Day_Of_Bad_Mood"});
    }        

    /// <summary>
    /// Count of activities for the current intelligence. The dictionary indexer throws
    /// KeyNotFoundException when activityIntelligence is not one of the eight keys, for example
    /// after a clean.
    /// </summary>
    public int GetNumberActivities()
    {
        return pkActivities[activityIntelligence].Length;
    }

    /// <summary>
    /// Same count for a key given by the caller, with the same exception for unknown keys.
    /// </summary>
    public int GetNumberActivitiesBySlug(string inte)
    {
        return pkActivities[inte].Length;
    }

    public Sprite GetIconInActivityManager(string activity)
    {
        Debug.LogWarning("<activity><icon> = GetIconInActivityManager() "+activity);
        // Resources.Load returns null when no sprite exists at this path, so callers receive null
        // for unknown activities.
        return Resources.Load<Sprite>("World/Images/Portal Icons/Sprites/"+activity);
    }

    /// <summary>
    /// Reads only the open child's downloaded data and returns the first entry with a matching
    /// slug. Returns 0 when the data, the list or the slug is missing.
    /// </summary>
    public float GetCompletenessActivityPercentage(string slug)
    {
        Debug.LogWarning("<ac><data><activitymanager> = GetCompletenessActivityPercentage() of " + slug);
        if (ChildrenManager.instance.inteCurrentOpenChild != null)
        {
            if (ChildrenManager.instance.inteCurrentOpenChild.learningActivities != null)
            {
                foreach (LearningActivityData learning in ChildrenManager.instance.inteCurrentOpenChild.learningActivities)
                {
                    if (learning.slug == slug)
                    {
                        Debug.Log("<ac><data><activitymanager> - FOUND " + slug+" "+learning.completeness);
                        return learning.completeness;
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Rebuilt on each call, one story slug per intelligence key.
    /// </summary>
    public void PrepareStoriesDictionaries()
    {
        storiesIndex = new Dictionary<string, string[]>();
        storiesIndex.Add("LIN", new string[] { "PK_LIN_First_Day_School" });
        storiesIndex.Add("MAT", new string[] { "PK_MAT_Numbers_Cookies" });
        storiesIndex.Add("KIN", new string[] { "PK_KIN_First_Olympics" });
        storiesIndex.Add("MUS", new string[] { "K_MUS_First_Instrument" });
        storiesIndex.Add("NAT", new string[] { "K_NAT_Extinction_Dinosaurs" });
        storiesIndex.Add("VIS", new string[] { "K_VIS_Trembling_Girl" });
        storiesIndex.Add("INTER", new string[] { "K_INTER_My_Pink_Skateboard" });
        storiesIndex.Add("INTRA", new string[] { "K_INTRA_A_Day_Of_Bad_Mood" });
    }

    public int GetNumberStoryBySlug(string slug)
    {
        // Throws KeyNotFoundException for a key that is not in the dictionary.
        return storiesIndex[slug].Length;
    }

    /// <summary>
    /// Derives the intelligence key from the second underscore-separated segment of activityToPlay.
    /// A slug without an underscore throws when indexing the split result. Returns null when no
    /// rule matches.
    /// </summary>
    public string GetIntelligencePlayed()
    {
        Debug.LogWarning("<activitymanager> = GetIntelligencePlayed of " + activityToPlay);
        string aux = activityToPlay.Split('_')[1];

        Debug.Log(" - " + aux);
        if (aux.Length == 3)
        {
            // For a three-letter segment the middle letter decides. For example, "LLV" gives L
            // then L, which is LIN; "MLV" gives L then M, which is MAT.
            switch (aux[1])
            {
                // A middle J, or a middle L whose first letter is neither L nor M, falls through
                // to the null return.
                case 'J':
                    break;
                case 'L':
                    switch (aux[0])
                    {
                        case 'L':
                            return "LIN";
                        case 'M':
                            return "MAT";
                    }
                    break;
                case 'M':
                    return "MUS";
                case 'K':
                    return "KIN";
                case 'N':
                    return "NAT";
                case 'V':
                    return "VIS";
                case 'I':
                    Debug.Log(" hey I " + aux[1] + " " + aux[2]);
                    // Inside this case aux[1] is always I, so only the last letter matters: "LIE"
                    // gives INTER, "LIA" gives INTRA, and any other last letter gives null.
                    if(aux[1] =='I' && aux[2] == 'E')
                    {
                        return "INTER";
                    }
                    else if(aux[1] == 'I' && aux[2] == 'A')
                    {
                        return "INTRA";
                    }
                    break;
            }
        }
        else if(aux.Length >= 4)
        {
            // For segments of four or more letters, characters 1 and 2 decide. Only MA, IE and IA
            // map to a key.
            switch(aux.Substring(1, 2))
            {
                case "MA":
                    return "MAT";
                case "IE":
                    return "INTER";
                case "IA":
                    return "INTRA";
            }
        }
        return null;
    }

    /// <summary>
    /// Points activityData at this activity's entry inside intelligenceData. When there is no
    /// entry, a new one is created and added, so a later SaveNewActivityData persists it with the
    /// intelligence.
    /// </summary>
    public void SetActivityData()
    {
        Debug.LogWarning(
            "<activitymanager><intelligence> = SetActivityData() from " 
                + intelligenceData.name+" => "+intelligenceData.proIntePlataform+" "
                + intelligenceData.proInteDevice + " " + intelligenceData.timePlayed);
        activityData = intelligenceData.GetActivityData();
        if(activityData == null)
        {
            activityData = new ActivityData(activityToPlay);
            intelligenceData.activities.Add(activityData);
        }
    }

    /// <summary>
    /// Recomputes the activity's progress from its cards without saving anything.
    /// </summary>
    public void PrepareNewActivityData()
    {
        Debug.LogWarning("<activitymanager><intelligence><ac> = PrepareNewActivityData");
        activityData.SetProgressActivityByCards();
    }

    /// <summary>
    /// Recomputes activity progress, then intelligence progress, and then saves the intelligence
    /// under activityIntelligence and the child id. The current student or open child must already
    /// be set, because it is read without a fallback.
    /// </summary>
    public void SaveNewActivityData()
    {
        Debug.LogWarning("<activitymanager><intelligence><ac> = Save New Data activity");
        activityData.SetProgressActivityByCards();
        intelligenceData.SetProgressIntelligence();
        string childId = "";

        if (DataManager.schoolMode) {
            childId = ChildrenManager.instance.currentStudent.childId.ToString();
        }
        else {
            childId = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }

        DataManager.instance.SaveIntelligenceData(activityIntelligence, childId, intelligenceData);
    }

    #endregion

    #region DATA_FILE-CHALLENGE

    /// <summary>
    /// Copies the current minutes and seconds into the activity's stored best time. The value is
    /// written to storage only when the activity data is next saved.
    /// </summary>
    public void SetTimeChallengeData()
    {
        Debug.Log("<activitymanager> - SetTimeChallengeData");
        activityData.bestTimeMinutes = timePlayingInMinutes;
        activityData.bestTimeSeconds = timePlayingInSeconds;
    }

    #endregion

    #region CANVAS_UI

    public void ShowCanvasActivityManager(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGeneralElements, show);
    }

    public void ShowButtonExit(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupButtonExit, show);
    }
    #endregion

    /// <summary>
    /// Shows the exit button and then the general canvas.
    /// </summary>
    public void DisplayButtonExitFirst()
    {
        Debug.LogWarning("<activitymanager> = DisplayButtonExitFirst()");
		ShowButtonExit(true);
		ShowCanvasActivityManager(true);
    }

    #region SECONDS_TO_MINUTES

    /// <summary>
    /// The seconds value is copied before the minute check. For example, at 61.2 seconds
    /// timePlayingInSeconds becomes 61, then minutes increases by one and seconds restarts at 0,
    /// and the next frame shows roughly 0 seconds.
    /// </summary>
    void CheckSeconds()
    {
        timePlayingInSeconds = (int)seconds;
        if (seconds > 60)
        {
            minutes++;
            seconds = 0;
            timePlayingInMinutes = (int)minutes;
        }
    }

    public void StopTimer()
    {
        stopTimer = true;
    }

    public void PlayTimer()
    {
        stopTimer = false;
    }

    /// <summary>
    /// Stops the timer and zeroes every time value, including timePlayed. PlayTimer must be called
    /// again for counting to resume.
    /// </summary>
    public void ResetTimer()
    {
        Debug.Log("<activitymanager> ResetTimer()");
        StopTimer();
        minutes = 0;
        seconds = 0;
        timePlayingInMinutes = 0;
        timePlayingInSeconds = 0;
        timePlayed = 0;
	}

    /// <summary>
    /// Combines the raw counters into whole seconds. For example, 2 minutes and 15.7 seconds gives
    /// 135.7, which is truncated to 135.
    /// </summary>
    public void SaveTimePlayed()
    {
        timePlayed = (int)((minutes * 60f) + seconds);
        Debug.LogWarning("<activitymanager> - SaveTimePlayed " + timePlayed);
    }
    #endregion

    #region COMPANION

    /// <summary>
    /// Sets the activity to play, clears the finished flag, loads stored intelligence and card data
    /// for the current child, and then binds activityData. Pass setInte when activityIntelligence
    /// has already been set by the caller.
    /// </summary>
    public void LoadInfoIntelligenceSimulate(string name, bool setInte = false)
    {
        activityToPlay = name;
        activityFinished = false;
        if(!setInte)
            activityIntelligence = GetIntelligencePlayed();
        Debug.Log("<activitymanager> - activityIntelligence: " + activityIntelligence);
        // Any exception inside is logged only as a stack trace. SetActivityData may then not run,
        // which leaves the previous activityData in place.
        try
        {
            string childId = "";

            if (DataManager.schoolMode) {
                childId = ChildrenManager.instance.currentStudent.childId.ToString();
            }
            else {
                childId = ChildrenManager.instance.currentOpenChild.childId.ToString();
            }
            // The intelligence and card data are loaded before SetActivityData so that its lookup
            // sees this child's stored entry.
            DataManager.instance.LoadIntelligenceData(activityIntelligence, childId);
            DataManager.instance.LoadArchievementsCardsData(childId, activityToPlay);


            SetActivityData();
        }catch(Exception ec)
        {
            Debug.LogError(ec.StackTrace);
        }
    }

    /// <summary>
    /// Loads every congratulation clip for the current language, shuffles them, and restarts from
    /// the first one.
    /// </summary>
    public void PrepareCongratsCompanion()
    {
        AudioClip[] clips = Resources.LoadAll<AudioClip>("Companion/Sounds/Congrats/" + DataManager.lang.ToString() + "/");
        companionCongrats = new List<AudioClip>(clips);
        DisorderAudioClips(companionCongrats);
        currentCongrat = 0;
    }

    /// <summary>
    /// Assigns the next clip and advances the index, wrapping to 0 after the last clip. For
    /// example, with three clips the assigned order is 0, 1, 2, 0, and so on.
    /// </summary>
    public void NextCongrat()
    {
        if(currentCongrat == companionCongrats.Count)
        {
            currentCongrat = 0;
            DisorderAudioClips(companionCongrats);
        }
        audioCompanion.clip = companionCongrats[currentCongrat];
        currentCongrat++;
        if(currentCongrat >= companionCongrats.Count)
        {
            currentCongrat = 0;
        }
    }

    public void PlayCongratsSound()
    {
        NextCongrat();
        audioCompanion.Play();
    }

    public void PrepareSpecialCongratsCompanion()
    {
        // Loads the special clips only when the list is empty, so they are loaded once per
        // language change at most.
        if(companionSpecialCongrats.Count <= 0)
        {
            AudioClip[] clips = Resources.LoadAll<AudioClip>("Companion/Sounds/Congrats Specials/" + DataManager.lang.ToString() + "/");
            companionSpecialCongrats = new List<AudioClip>(clips);
        }
    }

    public void SetAudioNewRecord()
    {
        // Requires at least one special clip to have been loaded.
        audioCompanion.clip = companionSpecialCongrats[0];
    }

    public void SetAudioActivityCompleted()
    {
        // Requires at least two special clips.
        audioCompanion.clip = companionSpecialCongrats[1];
    }

    public void SetAudioGameCompleted()
    {
        // Requires at least three special clips.
        audioCompanion.clip = companionSpecialCongrats[2];
    }
    #endregion

    #region EFFECTS

    /// <summary>
    /// Plays through the shared effects source, replacing any clip currently assigned to it.
    /// </summary>
    public void PlayEffectLevelCompleted()
    {
        audioEffect.clip = effectLevelCompleted;
        audioEffect.Play();
    }

    public void PlayEffectActivityCompleted()
    {
        audioEffect.clip = effectActivityCompleted;
        audioEffect.Play();
    }

    #endregion

    #region NEW_ACTIVITY_COMPLETED

    /// <summary>
    /// Maps a percentage to a star count: 0 or below gives 0, above 0 up to 33 gives 1, above 33 up
    /// to 66 gives 2, and above 66 gives 3. For example, 33 gives 1, 50 gives 2 and 66.5 gives 3.
    /// </summary>
    public int GetStartsByPercentage(float p)
    {
        if (p > 0 && p <= 33)
        {
            Debug.Log("<passport> = GetStartsByPercentage() " + p + " - 1 Start");
            return 1;
        }
        else if (p > 33 && p <= 66)
        {
            Debug.Log("<passport> = GetStartsByPercentage() " + p + " - 2 Start");
            return 2;
        }
        else if (p > 66)
        {
            Debug.Log("<passport> = GetStartsByPercentage() " + p + " - 3 Start");
            return 3;
        }
        Debug.Log("<passport> = GetStartsByPercentage() " + p + " - 0 Start");
        return 0;
    }

    /// <summary>
    /// Returns true when the activity has completed equal to 2 in the downloaded data for any of
    /// the four languages. In free mode it always returns true.
    /// </summary>
    public bool CompletedLearningActivity(string slug)
    {
        if (DataManager.instance.InFreeMode())
        {
            return true;
        }
        // Clears the scratch entries so results from an earlier call cannot count for this slug.
        learningActivityDataES = learningActivityDataEN = learningActivityDataPT = learningActivityDataAR = null;
        if (ChildrenManager.instance.inteES != null)
        {
            if (ChildrenManager.instance.inteES.learningActivities != null)
            {
                foreach (LearningActivityData learning in ChildrenManager.instance.inteES.learningActivities)
                {
                    if (learning.slug == slug)
                    {
                        learningActivityDataES = learning;
                        break;
                    }
                }
            }
        }

        // A slug missing from a language is treated as completed 0, so that language cannot make
        // the result true.
        if(learningActivityDataES == null)
        {
            learningActivityDataES = new LearningActivityData();
            learningActivityDataES.completed = 0;
        }

        if (ChildrenManager.instance.inteEN != null)
        {
            if (ChildrenManager.instance.inteEN.learningActivities != null)
            {
                foreach (LearningActivityData learning in ChildrenManager.instance.inteEN.learningActivities)
                {
                    if (learning.slug == slug)
                    {
                        learningActivityDataEN = learning;
                        break;
                    }
                }
            }
        }

        if (learningActivityDataEN == null)
        {
            learningActivityDataEN = new LearningActivityData();
            learningActivityDataEN.completed = 0;
        }

        if (ChildrenManager.instance.intePT != null)
        {
            if (ChildrenManager.instance.intePT.learningActivities != null)
            {
                foreach (LearningActivityData learning in ChildrenManager.instance.intePT.learningActivities)
                {
                    if (learning.slug == slug)
                    {
                        learningActivityDataPT = learning;
                        break;
                    }
                }
            }
        }

        if (learningActivityDataPT == null)
        {
            learningActivityDataPT = new LearningActivityData();
            learningActivityDataPT.completed = 0;
        }

        if (ChildrenManager.instance.inteAR != null)
        {
            if (ChildrenManager.instance.inteAR.learningActivities != null)
            {
                foreach (LearningActivityData learning in ChildrenManager.instance.inteAR.learningActivities)
                {
                    if (learning.slug == slug)
                    {
                        learningActivityDataAR = learning;
                        break;
                    }
                }
            }
        }

        if (learningActivityDataAR == null)
        {
            learningActivityDataAR = new LearningActivityData();
            learningActivityDataAR.completed = 0;
        }
        Debug.LogWarning("<passport><data> - CompletedLearningActivity() " + slug+" ES: "+learningActivityDataES.completed+" EN: "+learningActivityDataEN.completed+" AR: "+ learningActivityDataAR.completed);
        // One language reaching 2 is enough; the others are not considered.
        if(learningActivityDataES.completed == 2 || 
            learningActivityDataEN.completed == 2 || 
            learningActivityDataAR.completed == 2 || 
            learningActivityDataPT.completed == 2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Combines downloaded completeness, scaled by 100, with the locally stored progress for the
    /// same activity, intelligence and language. It returns the local value when the downloaded one
    /// is 0, and otherwise the larger of the two.
    /// </summary>
    public float GetPercentageOfActivity(string slugActivity,string slugIntelligence,string slugLanguage)
    {
        Debug.Log("<activity><intelligence><ac> = GetPercentageOfActivity()");
        percentageBackend = 0;
        percentageNative = 0;
        listFromBackendData = null;

        // The language is compared in upper case. An unknown language, or one with no downloaded
        // data, leaves the list null, and the downloaded value then stays 0.
        if (slugLanguage.ToUpper().Equals(DataManager.LANGUAGE.EN.ToString()))
        {
            if (ChildrenManager.instance.inteEN != null)
            {
                if (ChildrenManager.instance.inteEN.learningActivities != null)
                {
                    listFromBackendData = ChildrenManager.instance.inteEN.learningActivities;
                }
                else
                {
                    listFromBackendData = new List<LearningActivityData>();
                }
            }
        }
        else if (slugLanguage.ToUpper().Equals(DataManager.LANGUAGE.ES.ToString()))
        {
            if (ChildrenManager.instance.inteES != null)
            {
                if (ChildrenManager.instance.inteES.learningActivities != null)
                {
                    listFromBackendData = ChildrenManager.instance.inteES.learningActivities;
                }
                else
                {
                    listFromBackendData = new List<LearningActivityData>();
                }
            }
        }
        else if (slugLanguage.ToUpper().Equals(DataManager.LANGUAGE.AR.ToString()))
        {
            if (ChildrenManager.instance.inteAR != null)
            {
                if (ChildrenManager.instance.inteAR.learningActivities != null)
                {
                    listFromBackendData = ChildrenManager.instance.inteAR.learningActivities;
                }
                else
                {
                    listFromBackendData = new List<LearningActivityData>();
                }
            }
        }
        else if (slugLanguage.ToUpper().Equals(DataManager.LANGUAGE.PT.ToString()))
        {
            if (ChildrenManager.instance.intePT != null)
            {
                if (ChildrenManager.instance.intePT.learningActivities != null)
                {
                    listFromBackendData = ChildrenManager.instance.intePT.learningActivities;
                }
                else
                {
                    listFromBackendData = new List<LearningActivityData>();
                }
            }
        }
        else
        {
            Debug.LogError("<activity> - LANG NOT FOUND " + slugLanguage.ToUpper());
            if (String.IsNullOrEmpty(slugLanguage))
            {
                Debug.LogError("<activity> - LANG IsNullOrEmpty");
            }
        }

        if (listFromBackendData != null)
        {
            foreach (LearningActivityData learning in listFromBackendData)
            {
                // Entries are not matched on the first hit; each matching entry overwrites the
                // value, so the last match in the list sets it.
                if (learning.intelligence.slug.Equals(slugIntelligence) && learning.slug.Equals(slugActivity))
                {
                    percentageBackend = learning.completeness * 100;
                }

                // Musical Intelligence - Story + Dices + Maze (K5_LML_RMN)
                if (slugIntelligence == "MUS")
                {
                    // For MUS, every downloaded entry whose slug contains this prefix counts
                    // toward any requested slug that contains it, so the last such entry sets the
                    // value.
                    if (slugActivity.Contains("K5_LML_RMN") && learning.slug.Contains("K5_LML_RMN"))
                    {
                        percentageBackend = learning.completeness * 100;
                    }
                }
            }
        }

        string childId = "";
        if (DataManager.schoolMode) {
            childId = ChildrenManager.instance.currentStudent.childId.ToString();
        }
        else {
            childId = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }

        // Local stored progress for the same language and child. The current student or open child
        // must already be set.
        IntelligenceData inte = DataManager.instance.GetIntelligenceDataByLanguage(slugIntelligence, slugLanguage, childId);
        if(inte != null)
        {
            if(inte.activities != null)
            {
                foreach (ActivityData activity in inte.activities)
                {
                    if (slugActivity == activity.name)
                    {
                        percentageNative = activity.progressActivity;
                    }
                    // Musical Intelligence - Story + Dices + Maze (K5_LML_RMN)
                    if (slugIntelligence == "MUS")
                    {
                        // For a slug containing this prefix, every local activity in the list
                        // overwrites percentageNative, so the progress of the last activity listed
                        // is what remains.
                        if (slugActivity.Contains("K5_LML_RMN"))
                        {
                            percentageNative = activity.progressActivity;
                        }
                    }
                }
            }
        }
        Debug.Log("<activity><intelligence><ac> - GetPercentageOfActivity() + PB: " + percentageBackend + " PN: " + percentageNative+" for "+slugLanguage+" // "+slugIntelligence+" // "+slugActivity);
        // For example, a downloaded 40 with a local 55 returns 55, a downloaded 70 with a local 55
        // returns 70, and a downloaded 0 returns the local value.
        if (percentageBackend == 0)
        {
            return percentageNative;
        }
        else
        {
            if (percentageBackend < percentageNative)
            {
                return percentageNative;
            }
        }
        return percentageBackend;
    }

    #region Achievement of Each card

    /// <summary>
    /// Returns the stored percentage of a unique card. Ids not starting with 'U', and cards that
    /// cannot be found, give 0. The card found is kept in uac.
    /// </summary>
    public float GetPercentageOfAchievementCard(string slugAC)
    {
        float p = 0;
        if (slugAC[0].Equals('U'))
        {
            uac = GetUniqueAchievementCard(slugAC);
            if(uac != null)
            {
                if (!String.IsNullOrEmpty(slugAC))
                {
                    p = uac.achievementPercentage;
                }
                else
                {
                    Debug.LogError("<activitymanage> - NULL AC");
                }
            }
        }
        else
        {
            Debug.LogWarning("<activitymanage> - AC not found");
        }
        Debug.LogWarning("<activitymanage> = GetPercentageOfAchievementCard() " + slugAC + " " + p);
        return p;
    }

    /// <summary>
    /// Selects how AddUniqueCard counts a newly added question.
    /// </summary>
    public enum CHANGE_IN_AC
    {
        ONLY_SUCCESS,
        BOTH
    }

    #endregion
    #endregion

    /// <summary>
    /// Intelligence keys whose ToString names fill keysInt. They match the string keys used in
    /// pkActivities and storiesIndex.
    /// </summary>
    public enum keyIntelligences
    {
        LIN,MAT,MUS,KIN,NAT,VIS,INTRA,INTER
    }
}
