/*
 * Runs one tilt-maze game: Start loads the sounds and prefabs, and each Reset builds a fresh maze
 * from MazeGenerator with the ball at the start cell. Update turns device tilt into world gravity
 * and checks whether the ball left the board. Collider callbacks on holes and on the goal start
 * the FallHole/LooseSeq or WinSeq coroutines. The shared `paused` flag gates Update and every
 * callback while one of these sequences runs. Each of the four level sizes is played twice, so
 * eight mazes are solved before the finish view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class K6_GME_LBR: MonoBehaviour
{
    public GameObject prefab;
    public UIHintVR uiHintVR;
    GameObject sphere;
    public Color winColor;
    public Color normalColor;
    GameObject startingPrefab,endingPrefab,obstaclePrefab,floorPrefab,holePrefab,spherePrefab;
    /// <summary>
    /// Indexed by levelId, in step with `levels`, so it must keep four entries.
    /// </summary>
    GameObject[] obstaclesPerLevel;
    public GameObject tapper,particles,buttonPlay;

    public AudioSource winAudio,failAudio,audioSource;
    AudioClip failClip, introClip;
    AudioClip[] randomIntruction;
    /// <summary>
    /// Seconds left until the next spoken hint. StartGame sets it from the intro clip's length, and
    /// Update refills it after each hint.
    /// </summary>
    float nextRandomInst = 1;
    Color[] bg_colors;
    /// <summary>
    /// Next index into bg_colors. It wraps, so each new maze takes the next colour in the shuffled
    /// order.
    /// </summary>
    int bg_color_id;

    MazeGenerator generator = new MazeGenerator();

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private struct Level
    {
        public int R, nh;
    }

    /// <summary>
    /// R is the grid side in cells and nh is the hole count for that level. levelId runs 0..3, and
    /// NewLevel treats 4 as the end.
    /// </summary>
    Level[] levels = new Level[]{
        new Level { R=6,  nh=2},
        new Level { R=8,  nh=3},
        new Level { R=12, nh=5},
        new Level { R=16, nh=7}
    };

    int levelId = 0;
    int stepId = 0;

    public float S = 5;
    public int R = 6;
    public float whiteHoleProbability = 0.1f;
    public int numHoles = 3;

    int[,] grid;
    bool paused = true;
    GameObject goal;
    public Camera cam;
    /// <summary>
    /// newWaze stays true from a Reset until the first failure on that maze, so only one failed
    /// attempt is logged per maze.
    /// </summary>
    bool startedd = false, newWaze = false;

    // Use this for initialization
    void Start()
    {
        ActivityManager.isGame = true;

        // All available colors
        bg_colors = new Color[] { ViewManager.instance.greenTurquoisePastel, ViewManager.instance.greenPastel, ViewManager.instance.redPastel, ViewManager.instance.blueLightBright, ViewManager.instance.yellow, ViewManager.instance.pinkLight, ViewManager.instance.violetLight };
        // Shuffled once per session, so the colour order differs between runs but repeats every
        // seven mazes.
        MathUtils.Shuffle(bg_colors);

        ActivityManager.activityIntelligence = "KIN";
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K6_GME_LBR", true);
        ActivityManager.instance.InitAttemps("K6_GME_LBR");
        ActivityManager.instance.PrepareCongratsCompanion();

        VFS vfs = new VFS();

        // With a bundle manager present, assets are looked up by bundle-relative paths; otherwise
        // by the project folder. In both cases the language folder is added first, so localized
        // clips are searched before shared ones.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/K6_GME_LBR/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/K6_GME_LBR/");
        }

        randomIntruction = new AudioClip[]
        {
            vfs.Get<AudioClip>("companion_maze_tilt_device"),
            vfs.Get<AudioClip>("companion_maze_ball_goal")
        };

        failClip = vfs.Get<AudioClip>("companion_maze_try_again");
        introClip = vfs.Get<AudioClip>("companion_maze_intro");

        startingPrefab = vfs.Get<GameObject>("Prefabs/start");
        endingPrefab = vfs.Get<GameObject>("Prefabs/end");
        floorPrefab = vfs.Get<GameObject>("Prefabs/floor");
        holePrefab = vfs.Get<GameObject>("Prefabs/hole");
        spherePrefab = vfs.Get<GameObject>("Prefabs/sphere");

        // Four entries, one per level; levels 0 and 1 share the same obstacle prefab.
        obstaclesPerLevel = new GameObject[] {
        vfs.Get<GameObject>("Prefabs/obstacle"),
        vfs.Get<GameObject>("Prefabs/obstacle"),
        vfs.Get<GameObject>("Prefabs/obstacle3"),
        vfs.Get<GameObject>("Prefabs/obstacle2")
        };

        ActivityManager.instance.PlayTimer();
        // The true flag leaves the game paused with a kinematic ball until StartGame is called.
        Reset(true);
    }

    void Update()
    {

        if (paused)
        {
            return;
        }

        // After the intro, one of the two instruction clips is replayed at random every 23–24
        // seconds, together with its banner text.
        nextRandomInst -= Time.deltaTime;
        if (nextRandomInst < 0)
        {
            nextRandomInst = Random.Range(23f, 24f);
            audioSource.clip = MathUtils.PeekRandom(randomIntruction);
            audioSource.Play();
            ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
            ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1.5f);
            if (ViewManager.instance.IsDesktop())
            {
                uiHintVR.Show();
            }
        }

        // Rotating the accelerometer vector 90° about X maps the device's screen axes onto the
        // board plane. For example, a phone lying flat gives about (0,0,-1), which becomes
        // (0,1,0); its Y is then forced negative, giving gravity (0,-9.8,0).
        Vector3 v = Quaternion.AngleAxis(90, Vector3.right) * Input.acceleration;
        v.y = - Mathf.Abs(v.y);

        // If tilt leaves no downward part, Y is set to -1, so gravity always pulls the ball onto
        // the board.
        if (v.y > -0.0000001) {
            v.y = -1;
        }

        Physics.gravity = v * 9.8f;

        // Check if the ball fell off the board
        if (Mathf.Abs(sphere.transform.localPosition.y) > 2d*S/R || Mathf.Abs(sphere.transform.localPosition.x) > S || Mathf.Abs(sphere.transform.localPosition.z) > S)
        {
            Debug.Log("you loose!");
            YouLoose();
        }
    }

    
    /// <summary>
    /// Every object placed for the current maze, kept so Reset can destroy them all before building
    /// the next one.
    /// </summary>
    List<GameObject> oo=new List<GameObject>();

    void PlaceObject(GameObject o, Vector2Int pos, int yoffset = 0, float scl = 1)
    {
        o.transform.SetParent(this.transform);
        o.transform.localEulerAngles = new Vector3(0, 0, 0);
        // One grid cell is S/R units wide, so pieces shrink as R grows: S=5, R=8 gives 0.625. The
        // ball passes scl=0.7, giving 0.4375.
        o.transform.localScale = Vector3.one * S/R * scl;
        o.transform.localPosition = generator.GetGridPos(pos, yoffset);
        oo.Add(o);
    }

    void NewLevel()
    {
        // Reached only after WinSeq pushes levelId past the last entry of `levels`.
        if (levelId == 4)
        {
            ActivityManager.instance.coins.AddCoinsByActivity();
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Reset();
        }
    }

    IEnumerator WinSeq()
    {
        ActivityManager.instance.SetOptionInCard(true, "UAC_MAZ", "completed_maze", false);
        ActivityManager.instance.AddAttempt("UAC_MAZ", "completed_maze", true);

        // Pausing first makes the goal and hole callbacks and the fall-off check ignore the ball
        // during the animation.
        paused = true;

        ActivityManager.instance.bar.Increase();

        sphere.GetComponent<Rigidbody>().isKinematic = true;

        // The ball is lifted to height 1 over the goal's cell, then lowered to 0, with the win
        // colour, particles and sound in between.
        yield return StartCoroutine(SceneUtils.MoveObjectLocal(sphere, generator.GetGridPos(generator.Dsp(generator.b_pos, 1), 1), 0.3f));

        particles.SetActive(true);
        goal.GetComponent<Renderer>().materials[1].color = winColor;
        winAudio.Play();

        yield return StartCoroutine(SceneUtils.MoveObjectLocal(sphere, generator.GetGridPos(generator.Dsp(generator.b_pos, 1), 0), 0.3f));

        ActivityManager.instance.NextCongrat();
        audioSource.clip = ActivityManager.instance.audioCompanion.clip;
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextCompanion(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1.5f);
        audioSource.Play();

        yield return new WaitForSeconds(audioSource.clip.length + 0.1f);

        // stepId alternates 0,1 so each level is played twice. The second win bumps levelId,
        // loading the next size and obstacle prefab.
        stepId++;
        if (stepId > 1)
        {
            stepId = 0;
            levelId++;
        }

        NewLevel();
    }

    IEnumerator FallHole(Vector2Int p)
    {
        // Physics is turned off so the scripted slide into the hole is not disturbed. YouLoose
        // runs between the two moves, and LooseSeq pauses the game and later puts the ball back at
        // the start.
        sphere.GetComponent<Rigidbody>().isKinematic = true;
        yield return StartCoroutine(SceneUtils.MoveObjectLocal(sphere, generator.GetGridPos(p, 1), 0.3f));
        YouLoose();
        yield return StartCoroutine(SceneUtils.MoveObjectLocal(sphere, generator.GetGridPos(p, 0), 0.3f));
        sphere.GetComponent<Rigidbody>().isKinematic = false;
        yield return new WaitForSeconds(0.6f);
    }

    // Reset all variables and destroy the maze
    public void Reset(bool starting = false)
    {
        newWaze = true;
        // Reads levelId, so WinSeq must update levelId before NewLevel calls this.
        obstaclePrefab = obstaclesPerLevel[levelId];
        cam.backgroundColor = bg_colors[bg_color_id];
        bg_color_id = (bg_color_id + 1) % bg_colors.Length;

        numHoles = levels[levelId].nh;
        R = levels[levelId].R;

        if (!startedd)
        {
            startedd = true;
        }
        paused = false;

        foreach (var o in oo) {
            Destroy(o);
        }
        oo.Clear();

        generator.S = S;
        generator.R = R;
        generator.numHoles = numHoles;
        generator.whiteHoleProbability = whiteHoleProbability;
        // The generator must get the new S, R and hole settings before GenMaze; Sample,
        // GetGridPos, a_pos and b_pos below all read the maze it builds.
        generator.GenMaze();

        for (int i=0;i<R;i++)
            for (int j=0;j<R;j++)
            {
                var p = new Vector2Int(i, j);
                // Sample's result picks the piece: 0 or more places an obstacle, -3 a hole, and
                // any other value plain floor.
                int id = generator.Sample(p);
                if (id >=0 )
                {
                    PlaceObject(Instantiate(obstaclePrefab), p);
                }
                else if (id == -3)
                {
                    GameObject hole = Instantiate(holePrefab);
                    PlaceObject(hole, p);
                    // `p` is declared inside the loop, so each hole's callback captures its own
                    // cell.
                    hole.GetComponent<MazeObstacle>().onCollide = () =>
                    {
                        if (paused)
                        {
                            return;
                        }
                        StartCoroutine( FallHole(p));
                    };
                }
                else
                {
                    PlaceObject(Instantiate(floorPrefab), p);
                }
            }

        // The start and goal markers go at cells given by Dsp from a_pos and b_pos. The ball
        // itself starts on a_pos, one level up.
        PlaceObject(Instantiate(startingPrefab), generator.Dsp(generator.a_pos, 1));

        goal = Instantiate(endingPrefab);
        PlaceObject(goal, generator.Dsp(generator.b_pos, 1));

        goal.GetComponent<MazeObstacle>().onCollide = () =>
        {
            if (paused)
            {
                return;
            }
            StartCoroutine(WinSeq());
        };

        // The particles are moved to the new goal and hidden until WinSeq turns them on.
        particles.transform.position = goal.transform.position;
        particles.SetActive(false);

        PlaceObject(sphere = Instantiate(spherePrefab), generator.a_pos, 1, 0.7f);


        // Keeps the tapper just above the board, at one and a half cells plus one unit, whatever
        // the grid size.
        tapper.transform.localPosition = new Vector3(0, 1.5f * S/R+1, 0);

        if (starting)
        {
            paused = true;
            sphere.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public void StartGame()
    {
        buttonPlay.SetActive(false);
        sphere.GetComponent<Rigidbody>().isKinematic = false;
        paused = false;


        audioSource.clip = introClip;
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage();
        ActivityManager.instance.bar.SetInfo(8);
        // The first random hint comes 2.1 seconds after the intro ends; Update then takes over the
        // timing.
        nextRandomInst = audioSource.clip.length + 2.1f;
    }

    IEnumerator Shake()
    {
        // Five up-and-down bounces of 0.02 s each, with a height of 5% of S. The board is returned
        // to local zero after each one.
        Vector3 up = Vector3.up * S * 0.05f;

        for (int i = 0; i < 5; i++)
        {
            yield return StartCoroutine(SceneUtils.MoveObjectLocal(this.gameObject, up, 0.02f));
            yield return StartCoroutine(SceneUtils.MoveObjectLocal(this.gameObject, Vector3.zero, 0.02f));
        }
    }

    IEnumerator LooseSeq()
    {
        // Records only the first failure on each maze. Reset sets the flag again for the next
        // maze.
        if(newWaze)
        {
            ActivityManager.instance.SetOptionInCard(false, "UAC_MAZ", "completed_maze", false);
            ActivityManager.instance.AddAttempt("UAC_MAZ", "completed_maze", false);
            newWaze = false;
        }

        paused = true;
        failAudio.Play();
        StartCoroutine(Shake());

        // The fail sound, then the spoken retry line, play in full before the ball is put back at
        // the start with zero velocity and play resumes.
        yield return new WaitForSeconds(failAudio.clip.length + 0.1f);

        audioSource.clip = failClip;
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1.5f);

        yield return new WaitForSeconds(audioSource.clip.length + 0.1f);
        PlaceObject(sphere, generator.a_pos, 1, 0.7f);
        sphere.GetComponent<Rigidbody>().velocity = Vector3.zero;
        paused = false;
    }

    void YouLoose()
    {
        StartCoroutine(LooseSeq());
    }

}
