/*
 * Runs a two-lane runner music game: it builds a looping road of chunk prefabs, spawns a companion
 * the player steers, and keeps the win, loss and score state that RUN_Chunk and RUN_Companion read
 * through the static instance. Start loads assets through a VFS, lays out roadSize chunks and
 * prepares the companion's messages. StartGame then waits three seconds before setting gameStatus
 * to playing. While playing, each chunk that falls behind comes back through DestroyChunk, which
 * moves it to the far end, plays a beat and has runNotes fill it again; a LastNote leads to
 * GameWin and an obstacle to GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class K5_GME_RUN : LearningActivity
{
    /// <summary>
    /// Assigned in Start; RUN_Chunk and RUN_Companion reach status, speed, sizes, hints and
    /// runNotes through this reference.
    /// </summary>
    public static K5_GME_RUN instance;
    /// <summary>
    /// Drag hint started in StartGameCR; RUN_Companion hides it on the first accepted lane change.
    /// </summary>
    public UIHandMove secondHandHint;
    public int score = 0;
    /// <summary>
    /// Stays waiting until StartGameCR finishes, then playing, then win or lose; chunks move and
    /// the companion takes input only while it is playing.
    /// </summary>
    public GAME_STATUS gameStatus;
    [HideInInspector]
    public enum GAME_STATUS
    {
        waiting,
        playing,
        win,
        lose
    }
    [Header("UI Settings")]
    public Button buttonPlay;
    public Text playText, scoreText;
    [Header("Game Settings")]
    [Header("Effects and Colors")]
    public Color[] chunkColors;
    /// <summary>
    /// Cycled through in order and wrapped back to the first; BorderColorHandler starts at index 1,
    /// so at least two entries are needed.
    /// </summary>
    public Color[] borderColors;
    public MeshRenderer[] bordersMeshes;
    private Color bordersLerpedColor = Color.white;
    public Transform transformMusicFX;
    [HideInInspector]
    public bool useSongSpeed = false;
    [Header("Speed and sizes")]
    public float lerpSpeedColor = 1;
    public float sideStepSize = 1;
    /// <summary>
    /// Units per second along moveVector; Update adds one per second while playing until it passes
    /// 20, so the default 14 gets there in about six seconds.
    /// </summary>
    public float speed = 14;
    /// <summary>
    /// Chunks are spaced by this length, and RUN_Chunk hands a chunk back once it is more than two
    /// lengths behind z = 0.
    /// </summary>
    public float chunkSizeZ = 20;
    /// <summary>
    /// Even, so a recycled chunk keeps the alternating colors: chunk 0 (color 0) lands right after
    /// chunk 9 (color 1).
    /// </summary>
    public const int roadSize = 10;
    /// <summary>
    /// Farthest chunk; DestroyChunk places the recycled chunk one length beyond it and makes that
    /// chunk the new last one.
    /// </summary>
    private GameObject lastChunk;
    [HideInInspector]
    public Vector3 moveVector = new Vector3(0, 0, -1);
    private ParticleSystem particleMusicFX;
    [HideInInspector]
    public RUN_Notes runNotes;
    [HideInInspector]
    public RUN_Obstacles runObstacles;
    private AudioClip[] audioList;
    private AudioSource audioSource;
    /// <summary>
    /// Cross-fade state for BorderColorHandler: tColor moves between 0 and 1, addingColor gives its
    /// direction, and aColor and bColor are the two indices being blended.
    /// </summary>
    private int bColor = 1;
    private int aColor;
    private float tColor;
    private bool addingColor = true;
    /// <summary>
    /// Read once by RUN_Companion on its first playing frame: -1 starts it in the left lane, 1 in
    /// the right, and any other value leaves it at the centre.
    /// </summary>
    public int firstNoteAtPosition;
    public Companion_System_Common runWelveLor;
    /// <summary>
    /// Static, so it keeps its value across the scene reload after a loss; GameOver sends it with
    /// the failed attempt.
    /// </summary>
    public static string lastNote = "C";

    private AudioClip beatKick, beatClap;

    [HideInInspector]
    public enum cards
    {
        UAC_OTLN
    }

    private VFS vfs;

    /// <summary>
    /// Counts recycled chunks so that kick and clap alternate.
    /// </summary>
    private int beatCounter = 0;

    private void Awake() {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    // Start is called before the first frame update
    void Start()
    {
        // When an asset bundle manager exists, assets come from bundle locations, with the
        // language folder added before the root. Otherwise they come from local folders for this
        // game and for the companion's instruction sounds in the current language.
        vfs = new VFS();

        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/K5_GME_RUN/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString()+ "/");
        }

        ActivityManager.isGame = true;
        ActivityManager.addCoinsDirectly = true;

        ActivityManager.instance.DisplayButtonExitFirst();

        // Set before any RUN_Chunk or RUN_Companion Update runs, because both read it every frame.
        instance = this;
        score = 0;
        useSongSpeed = false;

        runWelveLor = GetComponent<Companion_System_Common>();
        ActivityManager.instance.PrepareCongratsCompanion();

        gameStatus = GAME_STATUS.waiting;
        audioSource = GetComponent<AudioSource>();
        runObstacles = GetComponent<RUN_Obstacles>();
        runNotes = GetComponent<RUN_Notes>();
        runNotes.Init();
        GameObject temp = vfs.Get<GameObject>("music_road_chunk", true);

        // Looked up by clip name in PlayAudio(string); GameOver asks for "lose".
        audioList = new AudioClip[] {
            vfs.Get<AudioClip>("lose", true),
            vfs.Get<AudioClip>("success", true)
        };

        #region beat
        beatKick = vfs.Get<AudioClip>("kick", true);
        beatClap = vfs.Get<AudioClip>("clap", true);

        #endregion


        // With the default size, chunks sit at z = 0, 20, ..., 180 and the last one becomes
        // lastChunk. Chunks 0 and 1 get no note or obstacle, so the road right at the start is
        // empty.
        for (int i = 0; i < roadSize; i++)
        {
            GameObject chunkRoad = Instantiate(temp);
            chunkRoad.transform.position = new Vector3(0, -0.5f, i * chunkSizeZ);
            lastChunk = chunkRoad;
            chunkRoad.GetComponentInChildren<MeshRenderer>().material.color = chunkColors[i % 2];
            if (i > 1)
            {
                runNotes.PutANoteAndObstacle(chunkRoad.transform);
            }
        }

        GameObject instanceCompanion = Instantiate(vfs.Get<GameObject>("companion_base_runner", true));

        instanceCompanion.AddComponent<RUN_Companion>().Init();
        // The particles follow the companion one unit above it and stay stopped until StartGameCR
        // plays them.
        transformMusicFX.SetParent(instanceCompanion.transform);
        transformMusicFX.localPosition = new Vector3(0, 1, 0);
        particleMusicFX = transformMusicFX.GetComponent<ParticleSystem>();
        particleMusicFX.Stop();

        string[] tempMensaxe = new string[] {  
            "companion_intro_play_musicals_notes",
            "companion_play_avoid_red_obstacle",
            "companion_great_completed_melody"
        };

        // Registers the three message keys that the Message calls below and in StartGameCR and
        // GameWin use.
        runWelveLor.PrepareInstructions(tempMensaxe, "scenes/game/k5_gme_run/sounds", vfs);

        ActivityManager.activityIntelligence = "MUS";
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_GME_RUN", true);
        ActivityManager.instance.InitAttemps("K5_GME_RUN", false);

        ActivityManager.instance.PlayTimer();

        runWelveLor.Message("companion_intro_play_musicals_notes", 3);

        StartCoroutine(handHint.ShowHandHint());
    }

    #region update

    // Update is called once per frame
    void Update()
    {
        BorderColorHandler();
        scoreText.text = score.ToString();
        // The speed ramp runs only while playing, so speed is frozen after a win or loss.
        if (gameStatus == GAME_STATUS.playing && speed < 20)
        {
            speed += Time.deltaTime;
        }
    }

    #endregion
    /// <summary>
    /// After a loss the scene is reloaded, so Start rebuilds the road and resets all state here.
    /// Otherwise the countdown coroutine runs; it is started by name, so its method must stay named
    /// StartGameCR.
    /// </summary>
    public void StartGame()
    {
        ViewManager.instance.bannerCompanion.HideMessageNow();
        handHint.HideHand();
        if (gameStatus == GAME_STATUS.lose)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            return;
        }
        StartCoroutine("StartGameCR");
    }

    /// <summary>
    /// Chunks stand still during the three-second wait, because they move only once gameStatus is
    /// playing.
    /// </summary>
    IEnumerator StartGameCR()
    {
        buttonPlay.gameObject.SetActive(false);
        runWelveLor.Message("companion_play_avoid_red_obstacle", 3);
        StartCoroutine(secondHandHint.ShowHandHintDrag());
        yield return new WaitForSeconds(3);
        ViewManager.instance.bannerCompanion.HideMessageNow();
        gameStatus = GAME_STATUS.playing;
        particleMusicFX.Play();
    }

    /// <summary>
    /// Recycles a chunk instead of destroying it. For example, with 20-unit chunks, a chunk that
    /// drops below z = -40 finds the last chunk near 140 and moves to 160. The spacing is kept and
    /// the road never runs out.
    /// </summary>
    public void DestroyChunk(RUN_Chunk moveElement)
    {
        Vector3 tempPos = lastChunk.transform.position;
        tempPos.z += chunkSizeZ;
        lastChunk = moveElement.gameObject;
        lastChunk.transform.position = tempPos;

        if (beatCounter % 2 == 0)
            PlayAudio(beatKick);
        else
            PlayAudio(beatClap);    
        beatCounter++;

        // Hides every child except the road mesh; a LastNote still on the recycled chunk calls
        // GameWin.
        foreach (Transform item in lastChunk.transform)
        {
            if (item.name != "MusicalRoadChunk") //children note/obstacule
            {
                item.gameObject.SetActive(false);
                if (item.CompareTag("LastNote"))
                {
                    GameWin();
                }
            }
        }

        // Refills the moved chunk after its old contents are hidden, so it comes back with new
        // content.
        runNotes.PutANoteAndObstacle(lastChunk.transform);
    }

    public void GameOver()
    {
        gameStatus = GAME_STATUS.lose;
        // Matches by clip name in audioList; nothing plays if no clip is named "lose".
        PlayAudio("lose");
        playText.text = DataManager.instance.GetTextUI("ui_play_again");
        buttonPlay.gameObject.SetActive(true);
        // Records the failed attempt under the card name "UAC_OTLN" with the last note.
        ActivityManager.instance.AddAttempt(cards.UAC_OTLN.ToString(), lastNote, false);
    }

    public void GameWin()
    {
        gameStatus = GAME_STATUS.win;
        runWelveLor.Message("companion_great_completed_melody", 3);
        StartCoroutine(LauchCongratsView());
    }

    /// <summary>
    /// Waits for the length of the companion's current clip, or 4 seconds if none is set, so the
    /// completion message can finish before the score is saved and the congrats view opens.
    /// </summary>
    IEnumerator LauchCongratsView()
    {
        float tempTime = runWelveLor.audioSource.clip != null ? runWelveLor.audioSource.clip.length : 4f;
        yield return new WaitForSeconds(tempTime);
        runWelveLor.SaveScore(score); 
        runWelveLor.ShowCongratsView();
    }

    /// <summary>
    /// Moves tColor back and forth instead of resetting it, and at each end changes the index that
    /// is not showing, so the color never jumps. With three colors it blends 0→1 as t rises, then
    /// aColor becomes 2 and 1→2 as t falls, then bColor becomes 0 and 2→0. Color.Lerp clamps t, so
    /// a frame that steps past 0 or 1 shows the end color.
    /// </summary>
    void BorderColorHandler()
    {
        if (addingColor)
        {
            if (tColor < 1)
            {
                tColor += Time.deltaTime * lerpSpeedColor;
            }
            else
            {
                if (bColor < borderColors.Length - 1)
                {
                    aColor = bColor + 1;
                }
                else
                {
                    aColor = 0;
                }
                addingColor = false;
            }
        }
        else
        {
            if (tColor > 0)
            {
                tColor -= Time.deltaTime * lerpSpeedColor;
            }
            else
            {
                if (aColor < borderColors.Length - 1)
                {
                    bColor = aColor + 1;
                }
                else
                {
                    bColor = 0;
                }
                addingColor = true;
            }
        }

        Color finalColor = borderColors[aColor];
        Color targetColor = borderColors[bColor];
        bordersLerpedColor = Color.Lerp(finalColor, targetColor, tColor);

        // Sets the material color on each border renderer every frame.
        foreach (MeshRenderer item in bordersMeshes)
        {
            item.material.color = bordersLerpedColor;
        }
    }

    /// <summary>
    /// Plays every clip in audioList with a matching name; an unknown name plays nothing.
    /// </summary>
    public void PlayAudio(string audio)
    {
        foreach (AudioClip item in audioList)
        {
            if (item.name == audio)
                audioSource.PlayOneShot(item);
        }
    }

    /// <summary>
    /// One-shot on the shared source, so overlapping beats and effects do not cut each other off.
    /// </summary>
    public void PlayAudio(AudioClip audio)
    {
        audioSource.PlayOneShot(audio);
    }
}
