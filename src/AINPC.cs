/*
 * Gives a world character a synthesized voice. Each phrase key is looked up as localized text, and
 * its audio is downloaded once and cached on disk. The audio is then reshaped by a formant vocoder
 * on a worker thread and played while the companion is touching the character. Update starts
 * loading the phrases that match the time of day once the companion is within loadingRadius. Later
 * it picks a loaded clip to play and show in the NPC banner. A static counter limits how many
 * loads run at once across all characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Threading;
using WelveLorExtensions;

[System.Serializable]
public class NPC_Phrase
{
    public string phrase;
    public PHARSES_FROM from;
    public TimeOfTheDay time;
    public NPC_Phrase() { }
    public NPC_Phrase(string p, PHARSES_FROM f, TimeOfTheDay time = TimeOfTheDay.NONE)
    {
        this.phrase = p; from = f;
        this.time = time;
    }

    /// <summary>
    /// Resolves the phrase key into text through the DataManager table chosen by from; any other
    /// source gives an empty string.
    /// </summary>
    public string GetText()
    {
        switch (from)
        {
            case PHARSES_FROM.textCompanion:
                return DataManager.instance.GetTextCompanion(phrase);
            case PHARSES_FROM.textActivities:
                return DataManager.instance.GetTextActivities(phrase);
            case PHARSES_FROM.textWords:
                return DataManager.instance.GetTextWords(phrase);
            default:
                return "";
        }
    }
}

public class AINPC : MonoBehaviour
{
    public string[] phrases = new string[]
    { "companion_hint_coin_obtain_explore"
    };

    /// <summary>
    /// Returns the keys of the shared random phrase set, projected through the Map extension, not
    /// their localized text.
    /// </summary>
    public static string[] GetRandomPhrases()
    {
        return randomPhrases.Map(a => { return a.phrase; });
    }

    static string soundsFolderURL = "https://npc-sounds.example/Resources/NPC+Sounds/";

    /// <summary>
    /// Phrase set used by every character with randomC. Each personality builds one PhraseContainer
    /// per entry in this order, so index i of a personality's clips always refers to entry i here.
    /// </summary>
    static NPC_Phrase[] randomPhrases = new NPC_Phrase[]
    {
        new NPC_Phrase("hello",PHARSES_FROM.textCompanion),
        new NPC_Phrase("welvelor_lets_play",PHARSES_FROM.textCompanion),
        new NPC_Phrase("companion_hint_randomizer_fun", PHARSES_FROM.textCompanion),
        new NPC_Phrase("companion_hint_intra_roller_coaster", PHARSES_FROM.textCompanion),
        new NPC_Phrase("companion_hint_inter_park_swing", PHARSES_FROM.textCompanion),
        new NPC_Phrase("companion_hint_portal_uncovered_go_learn", PHARSES_FROM.textCompanion) ,
        new NPC_Phrase("companion_hint_jumper_want_jump_jump", PHARSES_FROM.textCompanion),
        new NPC_Phrase("npc_pool_1", PHARSES_FROM.textCompanion) ,
    };

    public static NPC_Phrase moorning_phrases = new NPC_Phrase("npc_good_moorning", PHARSES_FROM.textCompanion);
    public static NPC_Phrase night_phrases = new NPC_Phrase("npc_good_night", PHARSES_FROM.textCompanion);
    public static NPC_Phrase afternoon_phrases = new NPC_Phrase("cnpc_good_afternoon", PHARSES_FROM.textCompanion);



    static DataManager.LANGUAGE random_lang = DataManager.LANGUAGE._null;

    /// <summary>
    /// Per-personality voice settings. LoadAudio passes formantShift, roughnessOctave and roughness
    /// to the vocoder as its formant factor, octave growth and octave scale, in that order; pitch
    /// sets the AudioSource pitch.
    /// </summary>
    [System.Serializable]
    public class VoiceParameters
    {
        public float pitch;
        public float formantShift;
        public float roughness = 1;
        public float roughnessOctave = 0.5f;
    }

    CrppyVocoder vocoder = new CrppyVocoder(441000);
    public float basepitch = 1f;
    public bool randomC = true;
    public float formantFactor = 1f;
    public float octaveScale = 1f;

    static AINPC.VoiceParameters[] randomVoiceParameters;
    public NPC_Phrase[] phrasesToSpeak;

    DataManager.LANGUAGE llang;
    [System.Serializable]
    public class PhraseContainer
    {
        public NPC_Phrase phrase;
        public Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        private PhraseContainer()
        { }

        public PhraseContainer(NPC_Phrase phrase)
        {
            this.phrase = phrase;
        }
    }

    /// <summary>
    /// One clip set per personality, created in Start the first time a character draws that index.
    /// Characters that share a personality share the same clips, and the length 5 also fixes the
    /// number of random voice parameter sets.
    /// </summary>
    static PhraseContainer[][] randomClips = new PhraseContainer[5][];
    static int randomClipN = 0;
    /// <summary>
    /// For random characters this is the same array object as randomClips[personalityId], so a clip
    /// loaded by one character is visible to all others with that personality.
    /// </summary>
    PhraseContainer[] clips;

    int personalityId = 0;

    public AudioSource audioSource;

    float minSpeakWait = 4, maxSpeakWait = 5;
    float speakProvability = 0.8f;
    float goAwayProvability = 0.4f;
    float goAwayTime = 2f;



    public VoiceParameters voiceParameters;
    public float octaveGrow;

    AnimationCurve voicingCurve;

    public float loadingRadius = 5;
    public float vibrato = 0.03f;

    int bfr = 0; // buffer int

    #region Monbehaviour
    void Update()
    {
        // The countdown runs every frame even when the character is not touched, so an idle
        // character can speak on the first eligible frame after a touch.
        timeToSpeak -= Time.deltaTime;

        if (!companionTransform)
        {
            companionTransform = GameObject.FindGameObjectWithTag("COMPANION").transform;
        }

        // Squared distances avoid a square root: with loadingRadius 5 the companion must be within
        // sqrMagnitude 25.
        if ((companionTransform.transform.position - transform.position).sqrMagnitude < loadingRadius * loadingRadius)
        {
            loadStarted = true;
            // Only phrases for any time (NONE) or the current time of day are loaded. ContainsKey
            // turns true as soon as LoadAudio stores its null placeholder, so a running load is
            // not requested again on later frames.
            foreach (var clip in clips)
            {
                if (clip.phrase.time == TimeOfTheDay.NONE || clip.phrase.time == WorldManager.instance.climateController.timeOfTheDay)
                {
                    if (!clip.clips.ContainsKey(DataManager.lang.ToString()))
                    {
                        StartCoroutine(LoadAudio(clip, DataManager.lang.ToString()));
                    }
                }

            }
        }
        // Turning voices off also cuts a clip that is already playing, not only future ones.
        if (WorldManager.instance != null)
            if (!WorldManager.instance.enableVoices)
                if (audioSource.isPlaying)
                    audioSource.Stop();
        if (m_aiWorldChar.touchedByCompanion)
        {
            if (WorldManager.instance != null)
                if (!WorldManager.instance.enableVoices)
                    return;


            // When the wait expires a new 4 to 5 s wait is drawn. The character speaks with
            // probability 0.8, or always when randomC is false, and only if nothing is playing.
            // Returning after PlayAudio means a speak attempt never also triggers GoAway;
            // otherwise there is a 0.4 chance the character walks off.
            if (timeToSpeak < 0)
            {
                timeToSpeak = UnityEngine.Random.Range(minSpeakWait, maxSpeakWait);
                if (!audioSource.isPlaying)
                {
                    if (UnityEngine.Random.value < speakProvability || !randomC)
                    {

                        PlayAudio();
                        return;
                    }

                }
                if (UnityEngine.Random.value < goAwayProvability)
                {
                    m_aiWorldChar.GoAway();
                }

            }


        }
    }


    AIWorldChar m_aiWorldChar;
    float timeToSpeak;
    Transform companionTransform;
    bool loadStarted = false;

    void Awake()
    {
        m_aiWorldChar = GetComponent<AIWorldChar>();
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        voicingCurve = new AnimationCurve();
        voicingCurve.AddKey(0, 0);
        voicingCurve.AddKey(0.5f, 0);
        voicingCurve.AddKey(0.6f, 1);
        voicingCurve.AddKey(0.8f, 1);
        voicingCurve.AddKey(0.9f, 0);

        // Random characters draw a pitch, a formant factor and one of five personalities. The
        // first character to draw a personality builds that personality's clip set from
        // randomPhrases.
        if (randomC)
        {
            basepitch = UnityEngine.Random.Range(1.1f, 1.5f);
            formantFactor = UnityEngine.Random.Range(0.5f, 1.5f);
            personalityId = UnityEngine.Random.Range(0, randomClips.Length);
            if (randomClips[personalityId] == null)
            {
                randomClips[personalityId] = new PhraseContainer[randomPhrases.Length];
                for (int i = 0; i < randomPhrases.Length; i++)
                {
                    randomClips[personalityId][i] = new PhraseContainer(randomPhrases[i]);
                }
            }
            clips = randomClips[personalityId];
            phrasesToSpeak = randomPhrases;

            // Voice parameters for all personalities are drawn once, while the static array is
            // still null. Formant shift is 2 raised to ±0.2..0.6, so it falls in about 0.66–0.87
            // or 1.15–1.52; Mathf.Sign returns 1 for zero, so the sign term is always ±1. Example:
            // a draw of 0.4 with positive sign gives 2^0.4 ≈ 1.32.
            if (randomVoiceParameters == null)
            {
                randomVoiceParameters = new VoiceParameters[randomClips.Length];
                for (int i = 0; i < randomVoiceParameters.Length; i++)
                {
                    var voiceParameters = new VoiceParameters();
                    voiceParameters.formantShift = Mathf.Pow(2, UnityEngine.Random.Range(0.2f, 0.6f) * Mathf.Sign((UnityEngine.Random.value * 2 - 1)));
                    voiceParameters.roughnessOctave = 2f;
                    voiceParameters.roughness = UnityEngine.Random.Range(0, 0.2f);
                    voiceParameters.pitch = UnityEngine.Random.Range(1.1f, 1.5f);
                    randomVoiceParameters[i] = voiceParameters;
                }
            }
            voiceParameters = randomVoiceParameters[personalityId];
        }
        else
        {
            clips = new PhraseContainer[phrasesToSpeak.Length];
            for (int i = 0; i < phrasesToSpeak.Length; i++)
            {
                clips[i] = new PhraseContainer(phrasesToSpeak[i]);
            }
        }
        audioSource.pitch = voiceParameters.pitch;
        // A random starting index spreads the first phrase across characters that share a
        // personality.
        lastPhraseIndex = UnityEngine.Random.Range(0, clips.Length);
    }

    int lastPhraseIndex = 0;
    string message;
    public void ShowNPC()
    {

    }
    #endregion

    #region Logic
    /// <summary>
    /// Scans every container once, starting after the last phrase played and wrapping. For example,
    /// with 8 clips and lastPhraseIndex 7, it checks 0, 1, …, 7. The first phrase whose time
    /// matches and whose clip for the current language is loaded is played, and its text is shown
    /// in the banner for the clip's length. lastPhraseIndex stays on that phrase, so phrases
    /// rotate. Null placeholders from running loads are skipped.
    /// </summary>
    private void PlayAudio()
    {
        if (WorldManager.instance != null)
            if (!WorldManager.instance.enableVoices)
                return;


        for (int i = 0; i < clips.Length; i++)
        {
            lastPhraseIndex = (lastPhraseIndex + 1) % clips.Length;
            var clip = clips[lastPhraseIndex];
            var phrase = clip.phrase;
            if (phrase.time == TimeOfTheDay.NONE || phrase.time == WorldManager.instance.climateController.timeOfTheDay)
            {
                if (clip.clips.ContainsKey(DataManager.lang.ToString()))
                    if (clip.clips[DataManager.lang.ToString()] != null)
                    {
                        audioSource.clip = clip.clips[DataManager.lang.ToString()];
                        audioSource.Play();
                        // Adding the clip length makes the next wait start only after this line
                        // ends; for example, a 4.5 s wait plus a 3 s clip gives 7.5 s.
                        timeToSpeak += audioSource.clip.length;
                        ViewManager.instance.bannerNPC.SetLinesByLeght(phrase.GetText());
                        ViewManager.instance.bannerNPC.ShowMessage(audioSource.clip.length);
                        return;
                    }
            }
        }
        Debug.Log("<npc> - No phrase found");
    }

    #endregion

    #region Async
    /// <summary>
    /// Runs func on a thread pool thread and polls once per frame until it finishes. A worker
    /// exception is rethrown here on the main thread; otherwise callback receives the result on the
    /// main thread, where Unity objects may be used.
    /// </summary>
    private IEnumerator AsyncExec<ParamType, ParamType2, ReturnType>(Func<ParamType, ParamType2, ReturnType> func, ParamType data, ParamType2 data2, Action<ReturnType> callback)
    {
        AsyncExecutor<ParamType, ParamType2, ReturnType> executor
            = new AsyncExecutor<ParamType, ParamType2, ReturnType>(func, data, data2);

        executor.Start();
        do
        {
            yield return null;
        }
        while (!executor.Finished());

        if (executor.Error != null)
        {
            throw executor.Error;
        }

        callback(executor.Result);
    }

    /// <summary>
    /// Single-argument form of the same poll-each-frame pattern.
    /// </summary>
    private IEnumerator AsyncExec<ParamType, ReturnType>(Func<ParamType, ReturnType> func, ParamType data, Action<ReturnType> callback)
    {
        AsyncExecutor<ParamType, ReturnType> executor
            = new AsyncExecutor<ParamType, ReturnType>(func, data);

        executor.Start();
        do
        {
            yield return null;
        }
        while (!executor.Finished());

        if (executor.Error != null)
        {
            throw executor.Error;
        }

        callback(executor.Result);
    }

    /// <summary>
    /// Holds one queued call. DoWork stores the result or the error before setting finished, and
    /// callers check Finished before reading either.
    /// </summary>
    private class AsyncExecutor<D, T>
    {
        private bool finished = false;
        private T result = default(T);
        private Func<D, T> function;
        private D parameter;
        private Exception error = null;

        public T Result { get { return result; } }
        public Exception Error { get { return error; } }
        public bool Finished() { return finished; }

        public AsyncExecutor(Func<D, T> function, D parameter)
        {
            this.function = function;
            this.parameter = parameter;
        }


        /// <summary>
        /// Returns whether the thread pool accepted the work item; the coroutines here do not check
        /// it.
        /// </summary>
        public bool Start()
        {
            finished = false;
            return ThreadPool.QueueUserWorkItem(DoWork);
        }

        private void DoWork(object state)
        {
            try
            {
                result = function(parameter);
            }
            catch (Exception ex)
            {
                this.error = ex;
            }
            finished = true;
        }
    }

    private class AsyncExecutor<D, D2, T>
    {
        private bool finished = false;
        private T result = default(T);
        private Func<D, D2, T> function;
        private D parameter;
        private D2 parameter2;
        private Exception error = null;

        public T Result { get { return result; } }
        public Exception Error { get { return error; } }
        public bool Finished() { return finished; }

        public AsyncExecutor(Func<D, D2, T> function, D parameter, D2 parameter2)
        {
            this.function = function;
            this.parameter = parameter;
            this.parameter2 = parameter2;
        }


        public bool Start()
        {
            finished = false;
            return ThreadPool.QueueUserWorkItem(DoWork);
        }

        private void DoWork(object state)
        {
            try
            {
                result = function(parameter, parameter2);
            }
            catch (Exception ex)
            {
                this.error = ex;
            }
            finished = true;
        }
    }

    /// <summary>
    /// Loads in progress across all characters, raised when a load starts and lowered by its
    /// success or error callback.
    /// </summary>
    static int counter = 0;


    static Dictionary<string, bool> lode = new Dictionary<string, bool>();

    class VoiceParams
    {
        public float formantVar = 1;
        public float octaveGrow;
        public float octaveScale = 2;
        public float[] data;
    }

    const int maxThreads = 2;
    /// <summary>
    /// Looks for the mp3 in the cache under persistentDataPath/Resources as phrase_lang.mp3 and
    /// downloads it only when that file is absent, from a folder named by the upper-cased language.
    /// The cached file is then decoded through a file URL, reshaped and normalized on a worker
    /// thread, written back into the clip and passed to cb. Each failure path calls onerror
    /// instead.
    /// </summary>
    private IEnumerator LoadAudio(string phrase, string lang, string txt, float formantVar, float octaveGrow, float octaveScale, Action<AudioClip> cb, Action onerror = null)
    {
        string temp = Application.persistentDataPath + "/Resources/";
        if (!Directory.Exists(temp))
        {
            Directory.CreateDirectory(temp);
        }
        string name = phrase + "_" + lang + ".mp3";
        var path = temp + name;

        if (!File.Exists(path))
        {
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(soundsFolderURL + lang.ToUpper() + "/" + phrase + ".mp3", AudioType.MPEG))
            {
                yield return www.SendWebRequest();
                // A failed download writes no file, so the next attempt downloads again.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    if (onerror != null) onerror();
                    yield break;
                }
                else
                {
                    File.WriteAllBytes(path, www.downloadHandler.data);
                    Debug.Log("<npc> - Saved to: " + Application.persistentDataPath);
                }
            }
        }

        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + path, AudioType.MPEG))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                if (onerror != null) onerror();
                yield break;
            }

            AudioClip myClip = null;
            try
            {
                myClip = DownloadHandlerAudioClip.GetContent(www);
            }
            catch (Exception ex)
            {
                Debug.LogWarning("error with already downloaded audio " + ex.Message);
                // A cached file that fails to decode, or decodes to zero samples, is deleted so
                // the next attempt fetches a fresh copy.
                File.Delete(path);
                if (onerror != null) onerror();
                yield break;
            }

            if (myClip == null || myClip.samples == 0)
            {
                File.Delete(path);
                if (onerror != null) onerror();
                yield break;
            }

            // Samples are copied out on the main thread because AudioClip methods cannot run on a
            // worker thread; the worker only touches the float array.
            var samples = new float[myClip.samples];
            myClip.GetData(samples, 0);


            bool completed = false;
            var voiceParams = new VoiceParams();
            voiceParams.data = samples;
            voiceParams.formantVar = formantVar;
            voiceParams.octaveGrow = octaveGrow;
            voiceParams.octaveScale = octaveScale;

            yield return StartCoroutine(AsyncExec(
                (VoiceParams param) =>
                {
                    try
                    {
                    var voco = new CrppyVocoder(24000);
                    // Output is written into the same array that is read.
                    voco.ShiftFormants(param.data, param.data, param.formantVar, param.octaveGrow, param.octaveScale);

                    // Scales every sample so the loudest has magnitude 1; for example, a peak of
                    // 0.25 multiplies every sample by 4. Any exception makes the worker return
                    // null, which the callback treats as a failure.
                    float amp = 0;
                    for (int i = 0; i < param.data.Length; i++)
                    {
                        amp = Mathf.Max(amp, Mathf.Abs(param.data[i]));
                    }
                    for (int i = 0; i < param.data.Length; i++)
                    {
                        param.data[i] /= amp;
                    }
                    return param.data;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                },
                voiceParams,
                (float[] data) =>
                {
                    if (data == null)
                    {
                        if (onerror != null) onerror();
                        return;
                    }
                    // Replaces the decoded samples with the processed ones inside the same clip.
                    myClip.SetData(data, 0);
                    cb(myClip);
                    completed = true;
                }

                ));


        }
    }




    /// <summary>
    /// Throttled entry point used by Update. When maxThreads loads are already running, it yields
    /// one frame and exits without touching the container, so the missing key makes Update ask
    /// again later. Otherwise it stores a null placeholder for the language before loading and, on
    /// failure, removes that key so the phrase can be retried.
    /// </summary>
    private IEnumerator LoadAudio(PhraseContainer phraseContainer, string lang)
    {
        // Can Load more?
        if (counter >= maxThreads) yield return null;
        else
        {
            counter++;
            Debug.Log("<npc> = LoadAudio() - Loading for [" + gameObject.name + "] " + counter + " audios");
            //Load Audio from local or Server

            string key = phraseContainer.phrase.phrase + " " + lang + " " + personalityId;

            lode[key] = true;
            phraseContainer.clips[lang] = null;

            yield return StartCoroutine(LoadAudio(phraseContainer.phrase.phrase, lang, phraseContainer.phrase.GetText(),
                 voiceParameters.formantShift, voiceParameters.roughnessOctave, voiceParameters.roughness,
                (AudioClip c) =>
                {
                    phraseContainer.clips[lang] = c;
                    counter--;
                    Debug.Log("<npc> - loaded " + counter + " remaining");
                },
                () =>
                {
                    counter--;

                    lode.Remove(key);
                    phraseContainer.clips.Remove(lang);

                    Debug.LogWarning("<npc> - not loaded " + counter + " remaining");
                }));
        }
    }
    #endregion

}
