/*
 * Runs a three-level Unity minigame in which a flock of pooled albatross objects is shown while
 * cloud faces carrying good or bad value words appear one at a time on a timer. Start loads
 * prefabs, sounds and textures through a VFS, builds the bird and face pools, and hands
 * environment setup to ALB_Enviro. StartGame waits for the intro message and then calls NewGame,
 * which shuffles the faces, sets the formation, camera and slider for the current level, and
 * starts SpawnFaces. Update ends a level once the slider value rounds to its maximum. EndCinematic
 * then either advances the level and calls NewGame again or, at level 3, stops spawning, records
 * the score as coins and shows the congratulation view.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine.TextCore;

public class S2G9_GME_ALB : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static S2G9_GME_ALB instance;

    //! Enums
    public enum GAME_STATUS { INIT, PLAYING, END };
    public GAME_STATUS gameStatus;

    public enum cards { UAC_IPPRL, UAC_IPNRL};

    /// <summary>
    /// The Range attribute only limits the inspector; NewGame sets up levels 1 to 3, and
    /// EndCinematic finishes the game at 3.
    /// </summary>
    [Range(1,3)]
    public int currentLevel = 1;
    public float globalSpeed = 5;
    /// <summary>
    /// Each row pairs a word key with an expression suffix. Start looks for a texture named
    /// "expression_" plus column 1, so "happy_soft" selects expression_happy_soft, and it passes
    /// column 0 to ALB_Face.Init.
    /// </summary>
    public string[,] goodWords = { {"value_effort", "happy"}, {"value_fellowship", "happy_confident"}, {"value_team", "happy_soft"},
        {"value_dedication", "happy"}, {"value_planification", "happy"}, {"value_objectives", "happy"}, {"value_hope", "happy_soft"},
        {"value_resilience", "happy_soft"}, {"value_goals", "happy_soft"}, {"value_optimism", "happy_super"}, {"value_commitment", "happy_super"},
        {"value_confidence", "happy_soft"}, {"value_motivation", "happy_super"}    };
    /// <summary>
    /// Same layout as goodWords; these faces are built with badColors and Init's extra true
    /// argument.
    /// </summary>
    public string[,] badWords = { { "value_passive", "bored"}, { "value_pessimism", "sad_surprise" }, {"value_irresponsible", "confused" },
        {"value_aggressive", "mad" }, {"value_procrastination", "bored" }, {"value_least_effort" , "bored"}, {"value_individualism" , "bored"}, 
        {"value_improvisation" , "confused"}, {"value_disintegrates" , "sad_cry"}, {"value_isolate" , "sad"}, {"value_conflictive" , "annoyed"} };

    //! Variables
    [HideInInspector]
    public List<ALB_bird> birdList = new List<ALB_bird>();
    [HideInInspector]
    public List<ALB_Face> faceList = new List<ALB_Face>();

    [HideInInspector]
    public int score;

    //! UI
    [Header("UI")]
    public Text scoreText;
    public GameObject playButton;
    public Slider birdSlider;

    //! Cameras
    public Camera camTouch;
    public Camera camView;

    //! Pooling and Spawning
    float birdPosY = 20;

    [Header("Faces")]
    public Color32[] goodColors;
    public Color32[] badColors;

    public Texture[] faceTextures;

    AudioClip[] audioList;

    [HideInInspector]
    public Companion_System_Common anvPleIQ;

    ALB_Enviro albEnviro;

    /// <summary>
    /// Delay before the next face appears; it starts at 3 and SpawnFaces re-rolls it after each
    /// face.
    /// </summary>
    float randSec = 3;

    [HideInInspector]
    public bool isTouchingLeader;
    Transform birdLeader;

    /// <summary>
    /// Position in the shuffled faceList; it is not reset between levels, so spawning continues
    /// from where the last level stopped.
    /// </summary>
    int currentfaceIndex;

    [HideInInspector]
    public float zAdjust = 0;

    /// <summary>
    /// Awake pushes this far into the future so the seagull sound stays silent until NewGame resets
    /// it to 0.
    /// </summary>
    float randomSoundAlbatrossTime;

    Coroutine spawnFacesRoutine;

    bool Contains(string[,] a, string w) {
        for (int i = 0; i < a.GetLength(0); i++) {
            if (a[i, 0] == w) {
                return true;
            }
        }
        return false;
    }

    public AudioSource m_audioEffects;
    public AudioSource m_audioVoices;
    public AudioSource m_audioMusic;

    public AudioClip audioCorrect;
    public AudioClip audioWrong;

    private VFS vfs;

    /// <summary>
    /// Publishes the singleton and hides the slider, which StartGameCR shows again once play
    /// starts.
    /// </summary>
    private void Awake() {
        instance = this;
        ViewManager.instance.bannerCompanion.SetBannerWhite();

        anvPleIQ = GetComponent<Companion_System_Common>();
        albEnviro = GetComponent<ALB_Enviro>();
        gameStatus = GAME_STATUS.INIT;

        birdSlider.gameObject.SetActive(false);
        randomSoundAlbatrossTime = Time.time + 1000f;
    }
    void Start() {

        vfs = new VFS(new string[0]);

        // With an asset bundle manager present, assets load from bundles, with the language folder
        // registered before the root; otherwise they load from project paths per activity and
        // language.
        if (ABManager.GetInstance() != null) {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        } else {
            vfs.AddLocation("AssetBundle/S2G9_GME_ALB/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Sounds/Value Words/" + DataManager.lang + "/");
        }

        GameObject[] prefabs = {
            vfs.Get<GameObject>("prefabs/albatross"),
            vfs.Get<GameObject>("prefabs/cloud"),
            vfs.Get<GameObject>("prefabs/cloud_face"),
            vfs.Get<GameObject>("prefabs/island1"),
            vfs.Get<GameObject>("prefabs/island2"),
        };

        audioList = new AudioClip[]{
            vfs.Get<AudioClip>("seagulls-albatross-noise-sound"),
            vfs.Get<AudioClip>("wind-on-beach-sound-effect"),
        };

        faceTextures = new Texture[]{
            vfs.Get<Texture>("expression_annoyed"),
            vfs.Get<Texture>("expression_bored"),
            vfs.Get<Texture>("expression_confused"),
            vfs.Get<Texture>("expression_happy"),
            vfs.Get<Texture>("expression_happy_confident"),
            vfs.Get<Texture>("expression_happy_soft"),
            vfs.Get<Texture>("expression_happy_super"),
            vfs.Get<Texture>("expression_mad"),
            vfs.Get<Texture>("expression_sad"),
            vfs.Get<Texture>("expression_sad_cry"),
            vfs.Get<Texture>("expression_sad_surprise"),
        };

        m_audioMusic.loop = true;
        m_audioMusic.clip = vfs.Get<AudioClip>("POL-magical-sun-short");

        // Dispatches on the prefab name, so each loaded asset must be named exactly as one of
        // these cases.
        foreach (GameObject prefab in prefabs) {
            switch (prefab.name) {
                case "albatross":
                    // 1 + 3 * 2 = 7 birds, which is the size of the largest (level 3) formation.
                    // Index 0 becomes the leader.
                    for(int i = 0; i < 1 + 3 * 2; i++) {
                        GameObject bird = Instantiate(prefab, new Vector3(UnityEngine.Random.Range(-10, 10), birdPosY*2, -10), Quaternion.identity);
                        ALB_bird birdClass = bird.GetComponent<ALB_bird>();
                        bird.name = "bird";
                        bird.SetActive(false);

                        if(i == 0) {
                            birdClass.isLeader = true;
                            birdClass.name += "_leader";
                            birdLeader = birdClass.transform;
                        }

                        birdList.Add(birdClass);
                    }
                break;
                case "island1":
                case "island2":
                    albEnviro.CreateIslands(prefab);
                break;
                case "cloud":
                    albEnviro.CreateIClouds(prefab);
                break;
                case "cloud_face":
                    // Creates one face per row of goodWords and then one per row of badWords, 13 +
                    // 11 = 24 faces. If no texture name matches, null is passed to Init.
                    int wordLength = goodWords.GetLength(0);

                    for (int i = 0; i < wordLength; i++) {
                        ALB_Face faceClass = Instantiate(prefab).GetComponent<ALB_Face>();
                        Texture savedTexture = null;
                        foreach(Texture face in faceTextures) {
                            if(face.name == "expression_" + goodWords[i, 1]) {
                                savedTexture = face;
                                break;
                            }
                        }
                        faceClass.Init(goodWords[i,0], savedTexture, goodColors);
                        faceList.Add(faceClass);
                    }
                    wordLength = badWords.GetLength(0);
                    for (int i = 0; i < wordLength; i++) {
                        ALB_Face faceClass = Instantiate(prefab).GetComponent<ALB_Face>();
                        Texture savedTexture = null;
                        foreach (Texture face in faceTextures) {
                            if (face.name == "expression_" + badWords[i, 1]) {
                                savedTexture = face;
                                break;
                            }
                        }
                        faceClass.Init(badWords[i, 0], savedTexture, badColors, true);
                        faceList.Add(faceClass);
                    }
                break;
            }
        }

        //! Create the enviroment
        albEnviro.CreateWorld();

        //! Activity Manager
        ActivityManager.isGame = true;
        ActivityManager.addCoinsDirectly = true;
        ActivityManager.instance.DisplayButtonExitFirst();

        ActivityManager.activityIntelligence = "INTER";
        ActivityManager.instance.LoadInfoIntelligenceSimulate("S2G9_GME_ALB", true);
        ActivityManager.instance.InitAttemps("S2G9_GME_ALB", false);

        ViewManager.instance.bannerCompanion.PutInTop();

        ActivityManager.instance.PrepareCongratsCompanion();

        //! Init companion
        string[] listOfSounds = new string[] { "companion_intro_albatross", "companion_instructions_albatross", "companion_wrong_pick_albatross" };
        // Registers the instruction clips here so the later Message calls can play them by name.
        anvPleIQ.PrepareInstructions(listOfSounds, "scenes/activity/s2g9_gme_alb/sounds", vfs);

        //! First timer of the game
        ActivityManager.instance.PlayTimer();

        // Finds the wind clip among the preloaded ambient clips and loops it on the effects source
        // under the music.
        foreach(AudioClip audio in audioList) {
            if(audio.name == "wind-on-beach-sound-effect") {
                m_audioEffects.clip = audio;
                m_audioEffects.loop = true;
                m_audioEffects.Play();
                break;
            }
        }

        m_audioMusic.Play();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update() {
        // Skips all logic during INIT and END, so the end check below fires only once per level.
        if (gameStatus != GAME_STATUS.PLAYING) {
            return;
        }

        // Clamps the score so it never displays below zero.
        score = score < 0 ? 0 : score;

        scoreText.text = score.ToString();

        // Because NewGame sets the timer to 0, the first check fires right away. After that the
        // integer Random.Range(0, 10) gives 0 to 9, so the sound repeats every 10 to 19 seconds.
        if(Time.time > randomSoundAlbatrossTime) {
            randomSoundAlbatrossTime = Time.time + 10f + Random.Range(0, 10);
            PlayOnce("seagulls-albatross-noise-sound");
        }

        //! Correct cards faced
        if (Mathf.RoundToInt(birdSlider.value) == Mathf.RoundToInt(birdSlider.maxValue)) {
            gameStatus = GAME_STATUS.END;
            StartCoroutine(EndCinematic());
        }
    }

    /// <summary>
    /// Sends each active bird to a point that rises with the level; level 2 targets (0, 40, 40).
    /// </summary>
    IEnumerator EndCinematic() {
        //! End of the game
        for(int i = 0; i < birdList.Count; i++) {
            if (birdList[i].gameObject.activeInHierarchy) {
                birdList[i].Init(new Vector3(0, 20* currentLevel, 20 * currentLevel), i);
            }
        }

        //! Disable all faces
        foreach(ALB_Face face in faceList) {
            face.gameObject.SetActive(false);
        }

        anvPleIQ.PlayCongratsSound();
        // Gives the congratulation sound and the flight time to play before the progress bar
        // moves.
        yield return new WaitForSeconds(3f);

        ActivityManager.instance.bar.Increase();

        // On the last level the spawn loop is stopped so no face appears over the congratulation
        // view.
        if (currentLevel == 3) {
            if (spawnFacesRoutine != null) {
                StopCoroutine(spawnFacesRoutine);
                spawnFacesRoutine = null;
            }
            DisablePooling();

            ActivityManager.instance.coins.coinsWonByPlay = score;

            anvPleIQ.ShowCongratsView();
        } else {
            //! Count +1
            currentLevel++;

            // Hides the whole pool before NewGame lays out the next, larger formation.
            DisablePooling();
            NewGame();
        }
    }

    //! Object pooling
    void DisablePooling() {
        foreach (ALB_bird bird in birdList) {
            bird.gameObject.SetActive(false);
        }

        foreach (ALB_Face face in faceList) {
            face.gameObject.SetActive(false);
        }
    }

    #region PLAYING
    /// <summary>
    /// Entry point for the play button; it does its work in a coroutine so it can wait for the
    /// intro message.
    /// </summary>
    public void StartGame() {
        StartCoroutine(StartGameCR());
    }

    IEnumerator StartGameCR() {
        playButton.SetActive(false);
        birdSlider.gameObject.SetActive(true);

        ActivityManager.instance.bar.SetInfo(3, false);
        anvPleIQ.Message("companion_intro_albatross", 3);
        yield return new WaitForSeconds(4f);

        NewGame();
    }

    void NewGame() {
        // Resetting to 0 makes Update play the seagull sound on the first PLAYING frame.
        randomSoundAlbatrossTime = 0;

        anvPleIQ.Message("companion_instructions_albatross", 3);
        DisablePooling();

        //! Set all faces random
        System.Random rng = new System.Random();
        int n = faceList.Count;

        while (n > 1) {
            n--;
            int k = rng.Next(n + 1);
            ALB_Face value = faceList[k];
            faceList[k] = faceList[n];
            faceList[n] = value;
        }
        // Stays empty if currentLevel is outside 1 to 3, and then no bird is initialised.
        Vector3[] birdPos = new Vector3[0];
        Vector3 savedViewPos = camView.transform.position;
        if (currentLevel == 1) {
            birdPos = new Vector3[]{
                new Vector3(0, birdPosY, 0),
                new Vector3(-2, birdPosY, -2),
                new Vector3(2, birdPosY, -2)
            };

            globalSpeed = 5;
            zAdjust = 3;
            camTouch.orthographicSize = 10;

            savedViewPos.y = 40;
            camView.transform.position = savedViewPos;

            // The slider starts at half its maximum; here that is 10 of 20.
            birdSlider.maxValue = 20;
            birdSlider.value = 10;
        } else if (currentLevel == 2) {
            birdPos = new Vector3[] {
                new Vector3(0, birdPosY, 0),
                new Vector3(-1.5f, birdPosY, -2),
                new Vector3(1.5f, birdPosY, -2),
                new Vector3(-3, birdPosY, -4),
                new Vector3(3, birdPosY, -4)
            };

            globalSpeed = 5;
            zAdjust = 5.5f;
            camTouch.orthographicSize = 14;

            savedViewPos.y = 50;
            camView.transform.position = savedViewPos;

            birdSlider.maxValue = 30;
            birdSlider.value = 15;
        } else if (currentLevel == 3) {
            birdPos = new Vector3[] {
                new Vector3(0, birdPosY, 0),
                new Vector3(-1.5f, birdPosY, -2),
                new Vector3(1.5f, birdPosY, -2),
                new Vector3(-3, birdPosY, -4),
                new Vector3(3, birdPosY, -4),
                new Vector3(-4.5f, birdPosY, -6),
                new Vector3(4.5f, birdPosY, -6),
            };

            globalSpeed = 8;
            zAdjust = 8.5f;
            camTouch.orthographicSize = 20;

            savedViewPos.y = 60;
            camView.transform.position = savedViewPos;

            birdSlider.maxValue = 30;
            birdSlider.value = 15;
        }

        // Only the first birdPos.Length pooled birds are initialised, so bird 0, the leader, takes
        // the front slot (0, birdPosY, 0). The others stay hidden from DisablePooling.
        for (int i = 0; i < birdPos.Length; i++) {
            birdList[i].Init(birdPos[i], i);
        }

        // Stops any earlier spawn loop so that two loops never show faces at the same time.
        if (spawnFacesRoutine != null) {
            StopCoroutine(spawnFacesRoutine);
        }
        spawnFacesRoutine = StartCoroutine(SpawnFaces());

        gameStatus = GAME_STATUS.PLAYING;
    }

    /// <summary>
    /// Waits randSec and then shows the current face. The next delay is an integer from 3 to 5
    /// seconds, because the integer Random.Range excludes its maximum. The index wraps to 0 after
    /// the last face.
    /// </summary>
    IEnumerator SpawnFaces() {
        while (true) {
            yield return new WaitForSeconds(randSec);
            faceList[currentfaceIndex].Show();

            randSec = Random.Range(3, 6);

            if(currentfaceIndex < faceList.Count - 1) {
                currentfaceIndex += 1;
            } else {
                currentfaceIndex = 0;
            }
        }
    }
    #endregion

    #region AUDIO MANAGEMENT
    /// <summary>
    /// Ambient clips loaded in Start play on the effects source. Any other name is loaded through
    /// the VFS and played on the voice source.
    /// </summary>
    public void PlayOnce(string audio) {
        foreach(AudioClip clip in audioList) {
            if(clip.name == audio) {
                m_audioEffects.PlayOneShot(clip);
                return;
            }
        }

        m_audioVoices.PlayOneShot(vfs.Get<AudioClip>(audio));
    }

    /// <summary>
    /// PlayOneShot on the music source layers the cue without stopping the looping music.
    /// </summary>
    public void PlayCorrect () {
        m_audioMusic.PlayOneShot(audioCorrect);
    }
    public void PlayWrong () {
        m_audioMusic.PlayOneShot(audioWrong);
    }
    #endregion

    /// <summary>
    /// Records the pick as a correct attempt and then marks the option on the activity card;
    /// SetWrongConcept does the same with false.
    /// </summary>
    public void SetCorrectConcept(string card, string concept) {
        ActivityManager.instance.AddAttempt(card, concept, true);
        ActivityManager.instance.SetOptionInCard(true, card, concept);
    }
    public void SetWrongConcept(string card, string concept) {
        ActivityManager.instance.AddAttempt(card, concept, false);
        ActivityManager.instance.SetOptionInCard(false, card, concept);
    }
}
