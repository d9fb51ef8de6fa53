/*
 * Runs the same two-lane road game as a standalone MonoBehaviour, loading assets from Resources
 * and the asset bundle manager directly instead of through a VFS. Start builds roadSize chunks,
 * has runNotes fill them, spawns the companion with the music particles and shows the intro
 * message. StartGame waits three seconds before gameStatus becomes playing, DestroyChunk moves a
 * passed chunk to the far end with an alternating kick and clap, and GameWin or GameOver ends the
 * run. Here speed keeps its inspector value and a loss records no attempt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PK5_GME_RUN : MonoBehaviour
{
    /// <summary>
    /// Assigned at the start of Start so other components can reach this controller.
    /// </summary>
    public static PK5_GME_RUN instance;
    public int score = 0;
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
    public Color[] borderColors;
    public MeshRenderer[] bordersMeshes;
    private Color bordersLerpedColor = Color.white;
    public Transform transformMusicFX;
    public bool useSongSpeed = false;
    [Header("Speed and sizes")]
    public float lerpSpeedColor = 1;
    public float sideStepSize = 1;
    /// <summary>
    /// Fixed value; nothing in this class changes it.
    /// </summary>
    public float speed = 1;
    public float chunkSizeZ = 20;
    /// <summary>
    /// Even, so recycled chunks keep the alternating chunkColors: chunk 0 (color 0) follows chunk 9
    /// (color 1).
    /// </summary>
    public const int roadSize = 10;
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
    /// bColor starts at 1, so borderColors needs at least two entries for the first blend.
    /// </summary>
    private int bColor = 1;
    private int aColor;
    private float tColor;
    private bool addingColor = true;
    public int firstNoteAtPosition;
    public Companion_System_Common runWelveLor;


    private AudioClip beatKick, beatClap;

    private int beatCounter = 0;

    private void Start()
    {
        instance = this;

        ActivityManager.instance.DisplayButtonExitFirst();

        score = 0;
        runWelveLor = GetComponent<Companion_System_Common>();
        ActivityManager.instance.PrepareCongratsCompanion();
        gameStatus = GAME_STATUS.waiting;
        audioSource = GetComponent<AudioSource>();
        runObstacles = GetComponent<RUN_Obstacles>();
        runNotes = GetComponent<RUN_Notes>();
        runNotes.Init();
        // Instantiate throws if this path does not load, so the prefab must exist at this
        // Resources path.
        GameObject temp = Resources.Load<GameObject>("Prefabs/Games/PK5_GME_RUN/prefabs/music_road_chunk");

        // Every clip in the shared sounds folder; PlayAudio(string) picks among them by name, so a
        // clip named "lose" must be there for the loss sound.
        audioList = Resources.LoadAll<AudioClip>("AssetBundle/Shared Sounds/");

        #region beat
        // Uses the bundle manager with no null check, so it must be present when this scene
        // starts.
        beatKick = ABManager.GetInstance().GetAsset<AudioClip>("scenes/game/k5_gme_run/sounds/beat", "kick");
        beatClap = ABManager.GetInstance().GetAsset<AudioClip>("scenes/game/k5_gme_run/sounds/beat", "clap");

        Debug.Log("KICK" + beatKick);
        Debug.Log("CLAP" + beatClap);
        #endregion


        // Places chunks at i × chunkSizeZ, skips notes and obstacles on the first two, and keeps
        // the last one created as lastChunk.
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

       // Companion prefab from Resources; the particles are parented one unit above it and stopped
       // until play.
       GameObject instanceCompanion = Instantiate(Resources.Load<GameObject>("Prefabs/Games/CompanionCommonGames"));
        instanceCompanion.AddComponent<RUN_Companion>().Init();
        transformMusicFX.SetParent(instanceCompanion.transform);
        transformMusicFX.localPosition = new Vector3(0, 1, 0);
        particleMusicFX = transformMusicFX.GetComponent<ParticleSystem>();
        particleMusicFX.Stop();

        string[] tempMensaxe = new string[] {
            "companion_intro_play_musicals_notes",
            "companion_play_avoid_red_obstacle",
            "companion_great_completed_melody"
        };

        runWelveLor.PrepareInstructions(tempMensaxe, "");

        runWelveLor.Message("companion_intro_play_musicals_notes", 3);

    }

    #region update

    // Update is called once per frame
    void Update()
    {
        // Only the border cycling and score text run here; there is no speed ramp.
        BorderColorHandler();
        scoreText.text = score.ToString();
    }

    #endregion
    /// <summary>
    /// A loss reloads the scene for a full reset; otherwise the countdown coroutine, started by
    /// name, runs.
    /// </summary>
    public void StartGame()
    {
        ViewManager.instance.bannerCompanion.HideMessageNow();
        if (gameStatus == GAME_STATUS.lose)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            return;
        }
        StartCoroutine("StartGameCR");
    }

    /// <summary>
    /// Hides the play button, shows the intro message again, waits three seconds, then enters
    /// playing and starts the particles.
    /// </summary>
    IEnumerator StartGameCR()
    {
        buttonPlay.gameObject.SetActive(false);
        runWelveLor.Message("companion_intro_play_musicals_notes", 3);
        yield return new WaitForSeconds(3);
        ViewManager.instance.bannerCompanion.HideMessageNow();
        gameStatus = GAME_STATUS.playing;
        particleMusicFX.Play();
    }

    /// <summary>
    /// Moves the passed chunk one chunkSizeZ beyond the current last chunk and makes it the new
    /// last one, e.g. last at 140 puts it at 160. A kick plays on even counts and a clap on odd
    /// ones.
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

        // Hides the old note and obstacle children; a LastNote among them ends the game with a
        // win.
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

        runNotes.PutANoteAndObstacle(lastChunk.transform);
    }

    /// <summary>
    /// Shows the play button again, so the next press of StartGame reloads the scene.
    /// </summary>
    public void GameOver()
    {
        gameStatus = GAME_STATUS.lose;
        PlayAudio("lose");
        playText.text = DataManager.instance.GetTextUI("ui_play_again");
        buttonPlay.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the congrats view at once, with no wait and no score save.
    /// </summary>
    public void GameWin()
    {
        gameStatus = GAME_STATUS.win;
        runWelveLor.ShowCongratsView();
    }

    /// <summary>
    /// Same back-and-forth cross-fade. With four colors the border passes 0→1→2→3→0, and the index
    /// not showing wraps to 0 after the last entry.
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

        foreach (MeshRenderer item in bordersMeshes)
        {
            item.material.color = bordersLerpedColor;
        }
    }

    /// <summary>
    /// Every clip with a matching name plays; no match plays nothing.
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
    /// One-shot, so beats overlap instead of cutting each other off.
    /// </summary>
    public void PlayAudio(AudioClip audio)
    {
        audioSource.PlayOneShot(audio);
    }
}
