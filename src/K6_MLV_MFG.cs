/*
 * Runs a connect-the-dots activity in which the player drags from one numbered sphere to the next
 * in order. Awake builds the shape pool and picks a desktop, AR or non-AR camera setup, and Start
 * loads audio and instructions before calling NewGame. At level 0, NewGame goes straight to
 * NextStage, which cleans every shape and initialises shapes[level - 1]. Update raycasts from the
 * pointer, keeps the drag's start sphere in from and the hovered sphere in to, and then either
 * joins them through MFG_Shape.Join or calls BadConnect, which locks input for one second.
 * joinCount, shared with MFG_Shape, is compared with joinTotal to detect a finished shape, after
 * which NewGame(true) shows the next button.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class K6_MLV_MFG : LearningActivity
{
    /// <summary>
    /// Static reference set at the end of Awake; MFG_NumberSphere and MFG_Shape read lineWidth,
    /// colors, materials, mfgList and joinCount through it.
    /// </summary>
    public static K6_MLV_MFG instance;
    public UIHintVR uiHintVR;
    public UIHandMove uiHandMove;
    public GameObject uiHandMoveSprite;

    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;

    /// <summary>
    /// Time.time at which Update next snaps the hand hint back to the first sphere; each snap moves
    /// it 2 seconds ahead.
    /// </summary>
    float handMoveSpriteTime;

    [Header("AR")]
    public GameObject arGroup;
    public GameObject arFakeCamera;
    public GameObject arFakeCanvas;
    public GameObject arJoy;
    public GameObject pcCamera;

    [HideInInspector]
    public bool inArMode;

    /// <summary>
    /// Camera component of arFakeCamera, whose background color is set on desktop in Awake and
    /// again in NextStage.
    /// </summary>
    private Camera cameraNoAr;

    [Header("UI")]
    public GameObject UIObjectName;
    public RectTransform UITextContainer;
    public Text UITextShapeName;
    public GameObject nextButton;

    [Header("Assets")]
    public MFG_NumberSphere numberSphere;
    public Material lineMaterial;
    /// <summary>
    /// Only colliders on these layers are hit by the pointer raycast in Update.
    /// </summary>
    public LayerMask layers;
    public ParticleSystem particleOk;

    /// <summary>
    /// Also sizes each MFG_NumberSphere to four times this value (0.01 gives 0.04) and sets the
    /// width of every line MFG_Shape draws.
    /// </summary>
    public float lineWidth = 0.01f;

    public Transform planeRaycast;

    [Header("Vars")]
    public int level = 0;

    /// <summary>
    /// Clamped in Awake to the number of shapes actually kept.
    /// </summary>
    public int levelGoal = 9;
    public List<MFG_Shape> shapes = new List<MFG_Shape>();

    /// <summary>
    /// While true, Update returns at once; NewGame sets it and NextStage clears it once the new
    /// shape is built.
    /// </summary>
    private bool loading = true;

    [Header("Colors")]
    public Color dotIncomplete;

    public Color dotDrag;
    public Color dotComplete;
    public Color dotError;

    public Color lineDragStart;
    public Color lineDragEnd;

    public Color lineConnectStart;
    public Color lineConnectEnd;

    [Header("Audio")]
    public AudioClip audioCorrect;

    public AudioClip audioWrong;

    [HideInInspector]
    public List<MFG_NumberSphere> mfgList = new List<MFG_NumberSphere>();

    /// <summary>
    /// Preview line drawn from the start sphere to the pointer's hit point during a drag.
    /// </summary>
    LineRenderer lineForDrag;

    bool isMobile;

    /// <summary>
    /// Clips loaded in Start, one per shape in shapes order; PlayShapeName finds the right one by
    /// clip name.
    /// </summary>
    AudioClip[] audioShapes;

    public string idCard;

    /// <summary>
    /// Joins needed to finish the current shape: the shape's goal, or its dot count minus one when
    /// goal is 0 (6 dots, goal 0, gives 5).
    /// </summary>
    public int joinTotal;

    [HideInInspector]
    public Companion_System_Common mfgWelveLor;

    void Awake()
    {
        cameraNoAr = arFakeCamera.GetComponent<Camera>();
        uiHandMoveSprite.SetActive(false);

        arJoy.SetActive(false);

        mfgWelveLor = GetComponent<Companion_System_Common>();

        lineForDrag = GetComponent<LineRenderer>();

        nextButton.SetActive(false);

        ViewManager.instance.bannerCompanion.SetBannerWhite();

        // EASY and NORMAL (values 0 and 1, both at most NORMAL) stay in inspector order; HARD
        // shapes go to a separate list.
        var start = new List<MFG_Shape>();
        var end = new List<MFG_Shape>();

        foreach (MFG_Shape shape in shapes)
        {
            if (shape.difficulty <= MFG_Shape.DIF.NORMAL)
                start.Add(shape);
            else if (shape.difficulty == MFG_Shape.DIF.HARD)
                end.Add(shape);
        }

        // Ordering by a random key shuffles the hard shapes; Take(3) keeps at most three, and
        // fewer when fewer exist.
        var rnd = new System.Random();

        //We select 3 shapes of hard difficulty
        foreach (MFG_Shape shape in end.OrderBy(x => rnd.Next()).Take(3))
            start.Add(shape);

        shapes = start;

        // Example: levelGoal 9 with 5 easy/normal and 3 hard shapes kept gives 8 shapes, so
        // levelGoal becomes 8.
        levelGoal = levelGoal > shapes.Count ? shapes.Count : levelGoal;

        // Desktop uses the fake camera with OrientationMan disabled; a mobile device with AR
        // enables arGroup; a mobile device without AR uses the fake camera, canvas and joystick.
        if (ViewManager.instance.IsDesktop())
        {
            arFakeCanvas.SetActive(false);
            arJoy.SetActive(false);

            arFakeCamera.SetActive(true);

            arFakeCamera.GetComponent<OrientationMan>().enabled = false;

            uiHintVR.gameObject.SetActive(false);

            cameraNoAr.backgroundColor = ViewManager.instance.GetColor(true, false);
        }
        else
        {
            bool isArSupported = DataManager.instance.arIsSupported;

            pcCamera.SetActive(false);

            if (isArSupported)
            {
                arFakeCamera.SetActive(false);
                arFakeCanvas.SetActive(false);
                arGroup.SetActive(true);

                inArMode = true;
            }
            else
            {
                arGroup.SetActive(false);

                arFakeCamera.SetActive(true);
                arFakeCanvas.SetActive(true);
                arJoy.SetActive(true);
            }
        }

        instance = this;
    }

    VFS vfs;

    /// <summary>
    /// True once a valid, unjoined start sphere has been picked in the current press; Update then
    /// only looks for a target.
    /// </summary>
    bool startPointFound;
    /// <summary>
    /// Set after a successful join so the rest of that press no longer drags; Restore clears it.
    /// </summary>
    bool lineJoined;
    /// <summary>
    /// Blocks Update's pair check and input while BadConnect's one-second error feedback runs.
    /// </summary>
    bool badConnected;

    /// <summary>
    /// Successful joins in the current shape; Update adds one per join and MFG_Shape.Join adds one
    /// more at break points.
    /// </summary>
    public int joinCount;

    /// <summary>
    /// Transform the preview line starts from.
    /// </summary>
    Transform objectHit;
    MFG_NumberSphere from;
    MFG_NumberSphere to;

    IEnumerator Start()
    {
        vfs = new VFS();

        // With the asset bundle manager present, assets are looked up first in the language folder
        // and then at the root; otherwise local AssetBundle paths are used.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/K6_MLV_MFG/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Shapes/Sounds/" + DataManager.lang + "/");
        }

        ActivityManager.instance.DisplayButtonExitFirst();
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K6_MLV_MFG", false);
        ActivityManager.instance.InitAttemps("K6_MLV_MFG", false);
        ActivityManager.instance.PrepareCongratsCompanion();

        lineForDrag.startWidth = lineWidth; //Width at start
        lineForDrag.endWidth = lineWidth; //Width at end
        lineForDrag.numCapVertices = 1; //Round edges of line
        lineForDrag.useWorldSpace = true;
        lineForDrag.material = lineMaterial;
        lineForDrag.startColor = lineDragStart;
        lineForDrag.endColor = lineDragEnd;
        // Two points: the start sphere and the pointer's hit point; the line stays hidden until a
        // drag starts.
        lineForDrag.positionCount = 2;
        lineForDrag.enabled = false;

        UIObjectName.SetActive(false);

        var list = new List<AudioClip>();

        // Clips are fetched by idShape, but PlayShapeName compares clip names with shapename, so a
        // clip plays only if its name equals shapename.
        foreach (MFG_Shape shape in shapes)
            list.Add(vfs.Get<AudioClip>(shape.idShape, true));

        audioShapes = list.ToArray();

        ViewManager.instance.bannerCompanion.SetBannerWhite();

        string[] instructions = new string[]
        {
            "companion_intro_connectdots_surrounding",
            "companion_connectdots_use_joystick",
            "companion_connectdots_follow_order"
        };
        mfgWelveLor.PrepareInstructions(instructions, "scenes/activity/k6_mlv_mfg/sounds", vfs);

        yield return new WaitForSeconds(0.5f);

        mfgWelveLor.Message("companion_intro_connectdots_surrounding", 3);

        // Parenting to the main camera keeps this transform moving with the view.
        planeRaycast.SetParent(Camera.main.transform);
        yield return new WaitForSeconds(3f);

        ActivityManager.instance.bar.SetInfo(levelGoal, false);

        ActivityManager.instance.PlayTimer();

        if (isMobile)
            uiHintVR.Show();

        // NewGame runs synchronously on the next line, so mfgList is already filled when the hint
        // reads mfgList[0] one second later.
        StartCoroutine("HandHintSwipe");

        NewGame();
    }

    IEnumerator HandHintSwipe()
    {
        yield return new WaitForSeconds(1f);
        uiHandMoveSprite.transform.position = mfgList[0].transform.position;
        uiHandMoveSprite.SetActive(true);
    }

    /// <summary>
    /// Resets all drag state; congrats is true when a shape has just been completed and selects the
    /// celebration path in NewGameCR.
    /// </summary>
    public void NewGame(bool congrats = false)
    {
        loading = true;

        lineForDrag.enabled = false;
        startPointFound = false;
        lineJoined = false;
        joinCount = 0;
        objectHit = null;
        from = null;
        to = null;

        if (!DataManager.instance.arIsSupported)
        {
            if (JoyStick.GetInstance() != null)
                JoyStick.GetInstance().EndDrag();
        }

        // The first shape starts immediately, while later ones wait for the next button shown by
        // NewGameCR.
        if (level == 0)
        {
            NextStage();
        }
        else
        {
            StartCoroutine(NewGameCR(congrats));
        }
    }

    /// <summary>
    /// On completion this plays the shape name, shows the name panel, hides the hand hint and plays
    /// the companion congratulation before hiding the joystick and showing the next button; loading
    /// stays true until NextStage.
    /// </summary>
    IEnumerator NewGameCR(bool congrats = false)
    {
        if (congrats)
        {
            yield return new WaitForSeconds(0.5f);

            PlayShapeName();

            UIObjectName.SetActive(true);

            uiHandMoveSprite.SetActive(false);

            yield return new WaitForSeconds(1.5f);

            mfgWelveLor.PlayCongratsSound();

            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        arJoy.SetActive(false);
        nextButton.SetActive(true);
    }

    /// <summary>
    /// Order matters: level is increased and checked against levelGoal before any shape is touched,
    /// so no shape is initialised once the last one is finished.
    /// </summary>
    public void NextStage()
    {
        if (!DataManager.instance.arIsSupported)
        {
            arJoy.SetActive(true);
        }

        if (!isMobile)
        {
            arJoy.SetActive(false);

            if (level > 0)
                cameraNoAr.backgroundColor = ViewManager.instance.GetColor(true, true);
        }

        nextButton.SetActive(false);

        ActivityManager.instance.bar.Increase();

        level += 1;

        // Example: with levelGoal 8, finishing the eighth shape makes level 9, which ends the
        // activity.
        if (level == levelGoal + 1)
        {
            GameComplete();
            return;
        }

        // Every shape is cleaned so spheres and lines of the previous shape are destroyed and its
        // object is hidden before the next one is built.
        foreach (MFG_Shape s in shapes)
            s.Clean();

        shapes[level - 1].Init();

        string cadena = DataManager.instance.GetTextNameCharacter(shapes[level - 1].shapename);

        UITextShapeName.text = cadena;
        loading = false;
        UIObjectName.SetActive(false);

        idCard = "figure_" + shapes[level - 1].shapename;
        joinTotal = shapes[level - 1].goal != 0 ? shapes[level - 1].goal : shapes[level - 1].drawDots.Count - 1;

        if (!isMobile)
        {
            // Aims the fake camera 0.12 units above the shape's origin.
            arFakeCamera.transform.LookAt(shapes[level - 1].transform.position + Vector3.up * 0.12f);
        }

        // From level 5 on, the joystick is shown; only at exactly level 5 are the joystick
        // instruction and hand hint triggered.
        if (level >= 5)
        {
            if (level == 5)
            {
                mfgWelveLor.Message("companion_connectdots_use_joystick", 3);

                if (!handHint.showed)
                    StartCoroutine(handHint.ShowHandHint());
            }

            arJoy.SetActive(true);
        }
    }

    void GameComplete()
    {
        mfgWelveLor.ShowCongratsView();
    }

    void Update()
    {
        if (loading)
            return;

        // The hand slides toward the second sphere at 0.2 units per second and jumps back to the
        // first one every 2 seconds.
        if (uiHandMoveSprite.activeInHierarchy)
        {
            if (handMoveSpriteTime < Time.time)
            {
                handMoveSpriteTime = Time.time + 2f;
                uiHandMoveSprite.transform.position = mfgList[0].transform.position;
            }

            uiHandMoveSprite.transform.position = Vector3.MoveTowards(uiHandMoveSprite.transform.position, mfgList[1].transform.position, Time.deltaTime * 0.2f);
        }

        if (badConnected) return;

        // A pair is correct only when to is the next number: dragging from 3 to 4 joins them,
        // while 3 to 5 is an error.
        if (from != null && to != null)
        {
            if (from.num + 1 == to.num)
            {
                ActivityManager.instance.SetOptionInCard(true, shapes[level - 1].acCard, shapes[level - 1].idShape);
                ActivityManager.instance.AddAttempt(shapes[level - 1].acCard, shapes[level - 1].idShape, true);

                shapes[level - 1].Join(from, to);
                // Marks the start sphere as used so it can't begin another join.
                from.joined = true;

                particleOk.Stop();
                particleOk.transform.position = to.transform.position;
                particleOk.Play();
                audioSource.PlayOneShot(audioCorrect);

                lineJoined = true;

                joinCount++;

                // Finishing calls NewGame(true) and returns so no input is read in the same frame.
                if (joinTotal == joinCount)
                {
                    NewGame(true);
                    return;
                }
            }
            else
            {
                // from equals to while the pointer is still over the start sphere, which is not an
                // error.
                if (from != to)
                {
                    ActivityManager.instance.SetOptionInCard(false, shapes[level - 1].acCard, shapes[level - 1].idShape);
                    ActivityManager.instance.AddAttempt(shapes[level - 1].acCard, shapes[level - 1].idShape, false);
                    BadConnect();
                    return;
                }
            }
        }

        // The else branch also runs the frame after a join while the button is still held, because
        // lineJoined is true; Restore then clears from, to and lineJoined, so the next held frame
        // can pick a new start sphere.
        if (Input.GetMouseButton(0) && !lineJoined)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            lineForDrag.startColor = lineDragStart;
            lineForDrag.endColor = lineDragEnd;

            RaycastHit hit;

            // The ray has no distance limit and only hits colliders on the given layers.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layers))
            {
                // With a start chosen, the line follows the hit point, and any unjoined sphere
                // under the pointer, including the start sphere itself, becomes the target.
                if (startPointFound)
                {
                    lineForDrag.SetPosition(0, objectHit.position);
                    lineForDrag.SetPosition(1, hit.point);
                    lineForDrag.enabled = true;

                    var t = hit.transform.GetComponent<MFG_NumberSphere>();

                    if (t != null)
                    {
                        if (!t.joined)
                        {
                            to = t;
                        }
                    }
                }
                else
                {
                    objectHit = hit.transform;

                    // Hitting the object named "Plane" never starts a drag.
                    if (objectHit.name == "Plane")
                        return;

                    var t = hit.transform.GetComponent<MFG_NumberSphere>();

                    if (t != null)
                    {
                        from = t;
                        from.SetDragged();
                    }

                    // The start must be sphere joinCount + 1: after 2 joins only sphere 3 can
                    // start, and any other sphere goes to BadConnect.
                    if (from != null && joinCount + 1 != from.num)
                    {
                        BadConnect();
                        return;
                    }

                    // A hit on a non-sphere or on an already joined sphere leaves startPointFound
                    // false, so the next held frame tries again.
                    if (t == null)
                        return;

                    if(t.joined)
                        return;

                    startPointFound = true;
                }
            }
        }
        else
        {
            Restore();
        }
    }

    /// <summary>
    /// Collapses and hides the preview line, resets the colors of unjoined from/to spheres, and
    /// clears the drag flags; it runs on release, after a join, and from ReEnable.
    /// </summary>
    void Restore()
    {
        if (objectHit != null)
        {
            lineForDrag.SetPosition(0, objectHit.position);
            lineForDrag.SetPosition(1, objectHit.position);
        }

        lineForDrag.enabled = false;

        if (from != null)
        {
            from.SetNormalized();
            from = null;
        }

        if (to != null)
        {
            to.SetNormalized();
            to = null;
        }

        startPointFound = false;
        lineJoined = false;
    }

    /// <summary>
    /// If either sphere is already joined, it is recolored as connected and no error is raised, so
    /// touching a finished sphere is not penalised.
    /// </summary>
    void BadConnect()
    {
        bool flag = false;

        if (from != null)
            if (from.joined)
            {
                from.SetConnected();
                flag = true;
            }

        if (to != null)
            if (to.joined)
            {
                to.SetConnected();
                flag = true;
            }

        if (flag)
            return;

        // Otherwise the line and spheres turn red, the wrong sound and the follow-order
        // instruction play, and input stays blocked until ReEnable.
        badConnected = true;

        lineForDrag.startColor = dotError;
        lineForDrag.endColor = dotError;

        if (from != null)
            from.SetError();

        if (to != null)
            to.SetError();

        audioSource.PlayOneShot(audioWrong);

        mfgWelveLor.Message("companion_connectdots_follow_order", 3);

        StartCoroutine(ReEnable());
    }

    IEnumerator ReEnable()
    {
        yield return new WaitForSeconds(1f);
        Restore();
        badConnected = false;
    }

    /// <summary>
    /// Needs level of at least 1; every clip whose name matches the current shapename is played.
    /// </summary>
    public void PlayShapeName()
    {
        if (audioShapes != null)
        {
            foreach (AudioClip audioClip in audioShapes)
            {
                if (audioClip.name == shapes[level - 1].shapename)
                {
                    audioSource.PlayOneShot(audioClip);
                }
            }
        }
    }
}
