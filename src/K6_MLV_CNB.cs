/*
 * Runs a cell-merging number activity: after the intro, each round names a target number and
 * scatters numbered cells that include a split of it. PlayIntro shuffles the level table and calls
 * NewOption, which either shows the finish view or starts NextNumber. OnNumberCompleted records
 * the success and advances opId and levelId, and EndNumber returns to NewOption after the
 * congratulation. IncorrectSum splits a given bubble back into cells, and AmountCheck adds cells
 * when the live ones cannot reach the target. Round state is shared through targetValue, levelId,
 * opId and levComp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cells;

public class K6_MLV_CNB : LearningActivity
{
    public int targetValue = 5;
    public float MinScale = 1.5f;
    public Vector2 SquishXLimits = new Vector2(1f, 1f);
    public Vector2 SquishYLimits = new Vector2(2f, 2f);
    public Vector2 RotationSpeedLimits = new Vector2(-45f, 45f);
    private GameObject MetaBallPrefab;
    public GameObject CellsContainer;

    public GameObject cameraObj;

    private AudioClip createNumberClip;
    private AudioClip introClip;
    private AudioClip[] numberClips;

    public AudioSource rightAudio;
    public AudioSource wrongAudio;
    public AudioSource audioSource;

    VFS vfs = null;

    int optionsPerLevel = 2;
    /// <summary>
    /// Each row is one level. Rows are shuffled in PlayIntro, and only the first optionsPerLevel
    /// entries of a row are played, so with 2 per level one of 4, 5, 6 is skipped on each run.
    /// </summary>
    int[][] levels = new int[][] {
        new int[]{ 2, 3 },
        new int[]{ 4, 5, 6 },
        new int[]{ 7, 8 },
        new int[]{ 9, 10 }};

    int levelId = 0, opId = 0;

    /// <summary>
    /// Set by the first OnNumberCompleted of a round so that repeat calls are ignored until
    /// NewOption clears it.
    /// </summary>
    bool levComp = false;

    void Start()
    {
        // The bar gets one step per played option: 2 per level × 4 levels = 8.
        ActivityManager.instance.bar.SetInfo(optionsPerLevel * levels.Length);

        ActivityManager.instance.PrepareCongratsCompanion();

        ActivityManager.instance.LoadInfoIntelligenceSimulate("K6_MLV_CNB");
        ActivityManager.instance.InitAttemps("K6_MLV_CNB");

        vfs = new VFS();
        // With an asset bundle manager, assets resolve from the language folder and then the root;
        // otherwise they come from local AssetBundle folders, including language-specific sound
        // folders.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/K6_MLV_CNB/");
            vfs.AddLocation("AssetBundle/Sounds/Background Sound/");
            vfs.AddLocation("AssetBundle/K6_MLV_CNB/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Numbers/Sounds/" + DataManager.lang.ToString() + "/");
        }

        cameraObj.GetComponent<AudioSource>().clip = vfs.Get<AudioClip>("Underground_Stream_Looping", true);
        cameraObj.GetComponent<AudioSource>().Play();

        CellsContainer.GetComponent<Cells.CellsWatcher>().soundClip = vfs.Get<AudioClip>("positive_01", true);

        MetaBallPrefab = vfs.Get<GameObject>("Prefabs/cell", true);
        Instantiate(vfs.Get<GameObject>("Prefabs/ParticlesBackgroundBig", true));

        createNumberClip = vfs.Get<AudioClip>("companion_create_the_number", true);
        introClip = vfs.Get<AudioClip>("companion_intro_help_me_add_cells_set", true);
        numberClips = new AudioClip[10];

        for(int i = 0; i < 10; ++i)
        {
            // The clip for number k sits at index k - 1, which NextNumber relies on.
            numberClips[i] = vfs.Get<AudioClip>((i + 1).ToString(), true);
        }

        ActivityManager.instance.PlayTimer();

        StartCoroutine(PlayIntro());
    }

    bool dragged = false;

    void Update()
    {
        // Latches true once any drag is seen and never resets, which ends ShowHint's loop.
        if(dragging)
        {
            dragged = true;
        }
    }

    void NewOption()
    {
        levComp = false;
        
        if (levelId == levels.Length)
        {
            ActivityManager.instance.DisplayFinishView();
            return;
        }
        StartCoroutine(NextNumber());
    }

    public Transform handHint1;
    public Transform handHint2;

    internal Cells.DragObject dragging = null;

    public void IncorrectSum(GameObject bubble)
    {
        ActivityManager.instance.SetOptionInCard(false, "UAC_CNPS" + targetValue.ToString(), targetValue.ToString(), false);
        ActivityManager.instance.AddAttempt("UAC_CNPS" + targetValue.ToString(), targetValue.ToString(), false);
        wrongAudio.Play();
        // The bubble's value is split back into cells of at most levelId + 1, placed at the
        // bubble's position.
        Spawn(int.Parse(bubble.GetComponentInChildren<TextMesh>().text), levelId + 1, bubble);
        // Destroy only takes effect at frame end, so without this flag AmountCheck below would
        // still count the bubble.
        bubble.GetComponent<Cells.CollisionDetector>().removed = true;
        Destroy(bubble);
        AmountCheck();
    }

    internal bool mixingCells = false;

    /// <summary>
    /// Checks whether the live cells can still make targetValue: starting from the largest, it adds
    /// the others smallest first until the sum would pass the target. For example, with target 7
    /// and cells 1, 2, 5: 5 + 1 = 6, then 6 + 2 &gt; 7 stops, so a value of 1 is spawned.
    /// </summary>
    public void AmountCheck()
    {
        List<int> check = new List<int>();

        for (int i = 0; i < CellsContainer.transform.childCount; ++i)
        {
            Transform t = CellsContainer.transform.GetChild(i);
            if (t.GetComponent<Cells.CollisionDetector>() != null && !t.GetComponent<Cells.CollisionDetector>().removed)
            {
                int num = int.Parse(t.GetComponentInChildren<TextMesh>().text);
                if (num > targetValue)
                {
                    // A cell above the target aborts the check without spawning anything.
                    Debug.LogError("this shouldn't happen");
                    return;
                }
                check.Add(num);
            }
        }

        check.Sort();
        string s = "";
        foreach(int n in check)
        {
            s += n.ToString() + " ";
        }
        Debug.Log(s);
        // Needs at least one live cell; with an empty list this index would throw.
        int max = check[check.Count - 1];
        check.RemoveAt(check.Count - 1);

        bool plausible = false;

        foreach (int n in check)
        {
            if(max+n > targetValue)
                break;
            max += n;
            if (max == targetValue)
            {
                plausible = true;
                break;
            }
        }
        if (!plausible)
            Spawn(targetValue - max, Mathf.Min(targetValue - 1, levelId + 1));
    }

    /// <summary>
    /// Until the first drag, slides handHint2 from a to b in 0.7 s, shows handHint1 on b for 0.5 s,
    /// then waits 2 s; dragged is tested only between cycles.
    /// </summary>
    System.Collections.IEnumerator ShowHint(Transform a, Transform b)
    {
        while (!dragged)
        {
            handHint2.gameObject.SetActive(true);
            handHint2.position = a.position;
            yield return StartCoroutine(SceneUtils.MoveObject(handHint2, a, b, 0.7f, null));
            handHint2.gameObject.SetActive(false);
            handHint1.position = b.position;
            handHint1.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            handHint1.gameObject.SetActive(false);
            yield return new WaitForSeconds(2.0f);
        }
    }

    /// <summary>
    /// Creates cells whose numbers sum to n, each value random from 1 to rmax but never more than
    /// what remains; for example, n = 5 with rmax = 2 could give 2, 2, 1. Cells start at random
    /// points within the main camera's view, or at src when it is given.
    /// </summary>
    private void Spawn(int n, int rmax, GameObject src = null)
    {
        Vector3 max = Camera.main.ViewportToWorldPoint(Vector3.one);
        
        Vector3 min = Camera.main.ViewportToWorldPoint(Vector3.zero);

        int _n = n;

        while (_n > 0)
        {
            Vector3 pos = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), 0f);
            GameObject ball = Instantiate(MetaBallPrefab, pos, Quaternion.identity);
            ball.transform.parent = CellsContainer.transform;

            CollisionDetector cd = ball.GetComponent<CollisionDetector>();
            cd.parent = this;

            DragObject drg = ball.GetComponent<DragObject>();
            drg.parent = this;

            // Integer Random.Range excludes its upper bound, hence rmax + 1. rn is at least 1
            // whenever rmax ≥ 1, so the loop ends.
            int rn = Mathf.Min(_n, Random.Range(1, rmax + 1)); 
            cd.SetNumber(rn);
            _n -= rn;

            Mover mv = ball.GetComponent<Mover>();
            mv.movementSpeed = Random.Range(0.1f, 0.5f);
            SquishAndRotate sq = ball.GetComponent<SquishAndRotate>();
            if (src != null)
            {
                ball.transform.position = src.transform.position;
            }
            sq.rotationSpeedAngle = Random.Range(RotationSpeedLimits.x, RotationSpeedLimits.y);
        }
    }

    void CleanCells()
    {
        for (int i = 0; i < CellsContainer.transform.childCount; ++i)
        {
            Destroy(CellsContainer.transform.GetChild(i).gameObject);
        }
    }

    IEnumerator EndNumber()
    {        
        ActivityManager.instance.NextCongrat();
        audioSource.clip = ActivityManager.instance.audioCompanion.clip;
        ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextCompanion(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1.5f, false);
        audioSource.Play();

        yield return new WaitForSeconds(audioSource.clip.length + 1.7f);
        
        NewOption();
    }

    public void OnNumberCompleted()
    {
        if (levComp)
            return;
        levComp = true;

        // Keeps only cells whose text equals the target; every other child, including those
        // without a CollisionDetector, is destroyed.
        for(int i = 0; i < CellsContainer.transform.childCount; ++i)
        {
            var t = CellsContainer.transform.GetChild(i).gameObject;
            if( t.GetComponent<Cells.CollisionDetector>() == null || t.GetComponentInChildren<TextMesh>().text != targetValue.ToString())
            {
                Destroy(t);
            }
        }

        Debug.Log(" - OnNumberCompleted()");

        ActivityManager.instance.bar.Increase();

        ActivityManager.instance.SetOptionInCard(true, "UAC_CNPS" + targetValue.ToString(), targetValue.ToString(), false);
        ActivityManager.instance.AddAttempt("UAC_CNPS" + targetValue.ToString(), targetValue.ToString(), true);

        opId++;

        // After optionsPerLevel successes, play moves to the next row; NewOption ends the activity
        // once levelId reaches levels.Length.
        if (opId >= optionsPerLevel)
        {
            opId = 0;
            levelId++;
        }

        rightAudio.Play();
        StartCoroutine(EndNumber());
    }

    IEnumerator NextNumber()
    {
        // Old cells are destroyed before the audio waits, so they are gone when the new cells
        // spawn and the hint below can use children 0 and 1.
        CleanCells();
        int n = levels[levelId][opId];
        
        audioSource.clip = createNumberClip;

        // Arabic puts the number before the text; other languages put it after.
        if(DataManager.lang == DataManager.LANGUAGE.AR)
        {
            ViewManager.instance.bannerCompanion.SetOneLine(n.ToString() + " " + DataManager.instance.GetTextActivities(audioSource.clip.name));
        }
        else
        {
            ViewManager.instance.bannerCompanion.SetOneLine(DataManager.instance.GetTextActivities(audioSource.clip.name) + " " + n.ToString());
        }

        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1.5f, false);
        audioSource.Play();

        yield return new WaitForSeconds(audioSource.clip.length);
        audioSource.clip = numberClips[n-1];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);

        targetValue = n;
        int spawnValue = n;
        int spawnCount = 1;
        if (levelId > 0)
        {
            // Integer Random.Range(1, 2) always returns 1, so spawnValue becomes n plus levelId,
            // with at most 3 added.
            spawnValue += Random.Range(1, 2);
            spawnCount++;
        }
        if (levelId > 1)
        {
            spawnValue += Random.Range(1, 2);
            spawnCount++;
        }
        if (levelId > 2)
        {
            spawnValue += Random.Range(1, 2);
            spawnCount++;
        }
        // The target is split into cells of at most levelId + 1, and then spawnValue - targetValue
        // extra is added. For example, at level 2 with n = 7: 7 in pieces up to 3, plus 2 more in
        // pieces up to 3. Level 0 adds nothing.
        Spawn(targetValue, levelId + 1);
        Spawn(spawnValue - targetValue, Mathf.Min(targetValue - 1, levelId + 1));

        // A target of 2 only occurs at level 0, which spawns exactly two 1-cells, and the hint
        // shows them being joined.
        if (targetValue == 2)
        {
            StartCoroutine(ShowHint(CellsContainer.transform.GetChild(0), CellsContainer.transform.GetChild(1)));
        }
        yield break;
    }

    IEnumerator PlayIntro()
    {
        audioSource.clip = introClip;
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1.0f, false);

        yield return new WaitForSeconds(audioSource.clip.length + 1.3f);
        foreach(int[] i in levels)
        {
            MathUtils.Shuffle(i);
        }
        // Moves 2 to the front of the first row so the activity opens with the hinted round.
        for(int i = 0; i < levels[0].Length; ++i)
        {
            if(levels[0][i] == 2)
            {
                int tmp = levels[0][0];
                levels[0][0] = 2;
                levels[0][i] = tmp;
                break;
            }
        }
        NewOption();
    }
}
