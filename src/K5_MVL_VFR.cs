/*
 * Runs a gaze-driven VR matching activity: each step scatters a few 3D models around the viewer
 * and asks for the one that matches a target shape, sometimes with a colour and a texture pattern
 * as well, shown as icons on a canvas. Start sets up the asset lookups and the UI, then calls
 * NewStep. NewStep picks the target for the current level and step and passes it to GenerateStage,
 * which spawns the models, fills in the icons and plays the spoken prompt. Update finds the model
 * nearest the centre of view and, after two seconds of steady gaze, checks it against
 * correctShape, correctColor and correctPattern, then starts CorrectOptionCR or WrongOptionCR. A
 * correct answer advances the step counters and loops back to NewStep until the levels run out,
 * while each nested ObjectSpace animates its own model's spin and spring-driven scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class K5_MVL_VFR : MonoBehaviour {

    /// <summary>
    /// Three correct answers finish a level, and four levels of three steps give the twelve passed
    /// to the progress bar in Start.
    /// </summary>
    private const int STEPS_BY_LEVEL = 3;

	public UIHintVR uiHintVR;

    /// <summary>
    /// Four separate lookups let models, general assets, spoken words and colour names each search
    /// their own folders, which Start fills in.
    /// </summary>
    VFS modelsVfs;
    VFS vfs;
    VFS soundVfs;
    VFS soundColorVfs;

    /// <summary>
    /// Gates gaze judging in Update; it is cleared while a correct or wrong reaction plays, so no
    /// second judgement starts on top of it.
    /// </summary>
    bool playing = true;

    /// <summary>
    /// Marker placed on the chosen model after a correct answer; Update turns it toward the camera
    /// every frame.
    /// </summary>
    GameObject highlight;

    private const string FOLDER = "AssetBundle/K5_MVL_VFR/";
    public float iconsSeparation = 0.1f;

    /// <summary>
    /// Colour names by colour id. The same index picks the clip in colorAudios and the tint in the
    /// colors array built in GenerateStage, so all three must keep this order of seven.
    /// </summary>
    string[] colorConcepts = new string[]{ "GreenTurquoise", "Green", "Red", "Blue", "Yellow", "Pink", "Violet" };
    /// <summary>
    /// Clip names by colour id; turquoise reuses the green clip.
    /// </summary>
    string[] colorAudios = {"green", "green", "red", "blue", "yellow", "pink", "violeta"};
    /// <summary>
    /// Canvas answer icons: GenerateStage uses index 0 for the shape, 1 for the colour and 2 for
    /// the pattern.
    /// </summary>
    RectTransform[] icons;

    /// <summary>
    /// Model pool with the shape tags each model counts as. colorId is a fixed index into
    /// colorConcepts, -1 for a tint rolled at spawn, or -2 for a colour that is never asked about.
    /// GenerateStage reorders this array in place.
    /// </summary>
    Obj[] objects = {
        new Obj("plecube", "plecube", new string[]{shapes.CUBE.ToString(), shapes.RECTANGLE.ToString() }, colorid: -2),
        new Obj("robot", "robot", new string[]{shapes.CUBE.ToString(), shapes.RECTANGLE.ToString() }, colorid: -2),
        new Obj("lizard", "camaleon", new string[]{shapes.SPIRAL.ToString(), shapes.ANIMAL.ToString() }, colorid:1),
        new Obj("looking_shape_2d_triangle", "triangle", new string[]{shapes.TRIANGLE.ToString() }, colorid: -2),
        new Obj("Water_Cube", "watercube", new string[]{shapes.RECTANGLE.ToString(), shapes.CUBE.ToString(), shapes.WAVES.ToString() }, colorid: 3),
        new Obj("bfoot", "bfoot", new string[]{shapes.OVAL.ToString() }, colorid:4),
        new Obj("lizard", "camaleon", new string[]{shapes.SPIRAL.ToString(), shapes.ANIMAL.ToString() }, colorid:1),
        new Obj("giraffe", "giraffe", new string[]{shapes.ANIMAL.ToString() }, pattern: "giraffe", colorid: 4),
        new Obj("zebra", "zebra", new string[]{shapes.ANIMAL.ToString() }, pattern:"zebra", colorid : -1, materialName: new string[]{"zebra_body", "zebra_crest" }),
        new Obj("Companion", "companion", new string[]{shapes.PEOPLE.ToString()}, colorid: 1),
        new Obj("tree", "tree", new string[]{shapes.TREE.ToString()}, colorid :1),
        new Obj("letter_element_leaf", "leaf", new string[]{shapes.LEAF.ToString() }, colorid: 1),
        new Obj("crayon", "crayon", new string[]{shapes.CYLINDER.ToString() }),
        new Obj("pencil", "pencil", new string[]{shapes.CYLINDER.ToString() }, colorid: 4),
        new Obj("stairs", "stairs", new string[]{shapes.STAIR.ToString() }, colorid: -2),
        new Obj("intra_star", "star", new string[]{shapes.STAR.ToString() }),
        new Obj("snake", "snake", new string[]{shapes.WAVES.ToString(), shapes.ANIMAL.ToString() }, colorid: 1),
        new Obj("pyramid", "pyramid", new string[]{shapes.PYRAMID.ToString() }),
        new Obj("bbask", "bbask", new string[]{shapes.CIRCLE.ToString(), shapes.SPHERE.ToString() }, colorid: 4),
        new Obj("earth", "earth", new string[]{shapes.CIRCLE.ToString(), shapes.SPHERE.ToString() }, colorid: 3),
        new Obj("sun", "sun", new string[]{shapes.CIRCLE.ToString(), shapes.SPHERE.ToString(), shapes.LIGHT.ToString()}, colorid :4),
        new Obj("bamfo", "bamfo", new string[]{shapes.CIRCLE.ToString(), shapes.SPHERE.ToString() }, pattern: "football")
    };

    
    public AudioSource audioSource;
    

    /// <summary>
    /// Pastel and strong tones share ids 0 to 6, in the same order as colorConcepts.
    /// </summary>
    const int greenTurquoisePastel = 0;
    const int greenPastel = 1;
    const int redPastel = 2;
    const int blueLightBright = 3;
    const int yellow = 4;
    const int pinkLight = 5;
    const int violetLight = 6;
    const int greenTurquoiseStrong = 0;
    const int greenStrong = 1;
    const int redStrong = 2;
    const int blueStrong = 3;
    const int yellowStrong = 4;
    const int pinkStrong = 5;
    const int violetStrong = 6;

    /// <summary>
    /// One level's candidate target shapes, plus whether colour and pattern may be required.
    /// </summary>
    struct Level {
        public string[] shapes;
        public bool color;
        public bool pattern;
        public Level(string[] shapes, bool color, bool pattern) {
            this.shapes = shapes;
            this.color = color;
            this.pattern = pattern;
        }
    }

    /// <summary>
    /// Start shuffles each level's shapes and NewStep takes only the first three, so a level with
    /// four or six entries shows a random subset each run.
    /// </summary>
    Level[] levels = new Level[] {
        new Level(new string[]{ shapes.RECTANGLE.ToString(), shapes.CIRCLE.ToString(), shapes.TRIANGLE.ToString(), shapes.STAR.ToString() },false,false),
        new Level(new string[]{ shapes.CUBE.ToString(), shapes.PYRAMID.ToString(), shapes.WAVES.ToString(), shapes.STAIR.ToString() },true,false),
        new Level(new string[]{ shapes.SPHERE.ToString(), shapes.CYLINDER.ToString(), shapes.WAVES.ToString(), shapes.OVAL.ToString() },true,true),
        new Level(new string[]{ shapes.LIGHT.ToString(), shapes.ANIMAL.ToString(), shapes.PEOPLE.ToString(), shapes.LEAF.ToString(), shapes.TREE.ToString(), shapes.SPIRAL.ToString() },true,true)
    };


    public AudioClip bubbleAudioClip;

    public AudioSource correctAudio;
    public AudioSource wrongAudio;
    Animator indicatorAnim;

    /// <summary>
    /// Models spawned per step; the first one is always the target.
    /// </summary>
    int fillerObjects = 5;

    

    /// <summary>
    /// ObjectSpace components of the models now on screen; GenerateStage destroys and refills this
    /// list.
    /// </summary>
    List<ObjectSpace> current = new List<ObjectSpace> ();

    /// <summary>
    /// Distance range from the world origin at which models are placed.
    /// </summary>
    public float maxDis = 2f;
    public float minDis = 1.8f;

    /// <summary>
    /// Card key and upper-case concept name for the current step, set at the end of GenerateStage.
    /// </summary>
    string currentACSlug = "";
    string conceptSlug = "";
    

    void Awake () {
        ViewManager.instance.bannerCompanion.SetBannerWhite ();
        // Keeps the display awake during the activity, since play runs on gaze alone.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    /// <summary>
    /// The lookups must be configured first, because the highlight and the canvas load through vfs.
    /// </summary>
    void Start () {
		uiHintVR.Show();
		modelsVfs = new VFS ();
        vfs = new VFS ();
        soundVfs = new VFS ();
        soundColorVfs = new VFS ();
        // Colour-name clips come from one per-language folder whether or not bundles are in use.
        soundColorVfs.AddLocation ("Companion/Sounds/Names Colours/" + DataManager.lang.ToString() + "/");
        
        // With a bundle manager, lookups go through bundle-relative paths. Otherwise they fall
        // back to project folders, and models are searched in the shared shape folder before this
        // activity's own.
        if (ABManager.GetInstance() != null) {
            vfs.useAB = true;
            vfs.AddLocation ("/");
            modelsVfs.useAB = true;
            modelsVfs.AddLocation ("/Models/");
            modelsVfs.AddLocation ("/");
            soundVfs.useAB = true;
            soundVfs.AddLocation ("/Sounds/" + DataManager.lang.ToString() + "/");
        } else {
            Debug.LogError (" - No ab!");
            vfs.AddLocation (FOLDER);
            modelsVfs.AddLocation ("AssetBundle/Shapes/Models/Prefabs/");
            modelsVfs.AddLocation ("AssetBundle/K5_MVL_VFR/Models/");
            modelsVfs.AddLocation (FOLDER);
            soundVfs.AddLocation ("AssetBundle/K5_MVL_VFR/Sounds/" + DataManager.lang.ToString() + "/");
            soundVfs.AddLocation ("AssetBundle/Shapes/Sounds/");
        }
        highlight = Instantiate (vfs.Get<GameObject> ("Highlight"));

        ActivityManager.instance.bar.SetInfo (12, false);
        ActivityManager.instance.LoadInfoIntelligenceSimulate ("K5_MVL_VFR", false);
        ActivityManager.instance.InitAttemps ("K5_MVL_VFR", false);
        ActivityManager.instance.PrepareCongratsCompanion ();

        // Shuffling here fixes the order of target shapes for the whole run; NewStep reads them by
        // stepsByLevel.
        foreach (Level level in levels){
            MathUtils.Shuffle (level.shapes);
        }

        GameObject canvas = Instantiate (vfs.Get<GameObject> ("Canvas"));
        indicatorAnim = SceneUtils.GetObject( canvas.transform, "Indicator").GetComponent<Animator>();

        Transform icons = SceneUtils.GetObject (canvas.transform, "icons");
        this.icons = new RectTransform[icons.childCount];
        for (int i=0; i<icons.childCount; ++i) 
            this.icons[i] = icons.GetChild(i).GetComponent<RectTransform>();
        // Saves the shape icon's original tint before GenerateStage recolours it, so flat shapes
        // can be given that tint again later.
        startGray = this.icons[0].Find("icon").GetComponent<Image>().color;

        NewStep ();
        ActivityManager.instance.PlayTimer ();
        StartCoroutine (PlayMessage("companion_intro_find_elements_matches_criteria_below"));
    }

    /// <summary>
    /// Logs a sorted, upper-cased list of every card key the model pool can produce. A colorId of
    /// -1 expands to all seven colours and -2 to none. For example, giraffe (ANIMAL, colour 4,
    /// pattern giraffe) yields UAC_REF: ANIMAL, UAC_REFC: ANIMAL_YELLOW and UAC_REFCP:
    /// ANIMAL_YELLOW_GIRAFFE.
    /// </summary>
    void PrintList(){
        HashSet<string> set = new HashSet<string> ();
        foreach (Obj obj in objects){
            Debug.Log (obj.colorId);
            string[] colors;
            if (obj.colorId >= 0) {
                colors = new string[]{ colorConcepts [obj.colorId] };
            } else if (obj.colorId == -1) {
                colors = colorConcepts;
            } else {
                colors = new string[0];
            }
            foreach (string s0 in obj.shapes) {
                var s = s0;
                if (s == "spherep") s = "sphere";
                set.Add ("UAC_REF: " + s);
                foreach (string c in colors) {
                    set.Add ("UAC_REFC: "+s+"_"+c);
                    if (obj.pattern != "")
                        set.Add ("UAC_REFCP: " + s + "_" + c + "_" + obj.pattern);
                }
                // Pattern-only keys are added only for models whose colour is never asked about.
                if (obj.pattern != "" && obj.colorId == -2)
                    set.Add ("UAC_REFP: " + s + "_" + obj.pattern);
            }
        }

        var allWords = "";
        List<string> l = new List<string> (set);
        l.Sort ();
        foreach (string s in l) {
            allWords += s.ToUpper () + "\n";
        }
        Debug.Log (allWords);
    }

    /// <summary>
    /// Once currentLevel passes the last level this shows the finish view and spawns nothing.
    /// playing is set again only after the new models exist.
    /// </summary>
    void NewStep () {
        if (currentLevel >= levels.Length) {
            ActivityManager.instance.DisplayFinishView ();
            return;
        }
        Level level = levels [currentLevel];
        GenerateStage (level.shapes [stepsByLevel], level.color, level.pattern);
        playing = true;
    }
    /// <summary>
    /// Card keys used by AttemptRegister: UAC_REF for the shape, UAC_REC for the colour, UAC_REP
    /// for the pattern.
    /// </summary>
    enum cards {
        UAC_REF,
        UAC_REC,
        UAC_REP
    }
    /// <summary>
    /// The ToString names of these tags are the strings compared in Obj.shapes, Level.shapes and
    /// correctShape.
    /// </summary>
    enum shapes {
        CUBE,
        RECTANGLE,
        TRIANGLE,
        CIRCLE,
        SPHERE,
        CYLINDER,
        OVAL,
        STAR,
        STAIR,
        PYRAMID,
        PEOPLE,
        TREE,
        LEAF,
        WAVES,
        SPIRAL,
        ANIMAL,
        LIGHT
    }

    /// <summary>
    /// Records the same result once for each criterion of the step. GenerateStage always sets
    /// currentShape, but sets colour and pattern only when they are required, so a shape-only step
    /// logs a single entry.
    /// </summary>
    void AttemptRegister (bool success) {
        if (currentColor != ""){
            ActivityManager.instance.SetOptionInCard (success, cards.UAC_REC.ToString (), currentColor, false);
            ActivityManager.instance.AddAttempt (cards.UAC_REC.ToString (), currentColor, success);
        }
        if (currentShape != "") {
            ActivityManager.instance.SetOptionInCard (success, cards.UAC_REF.ToString(), currentShape, false);
            ActivityManager.instance.AddAttempt (cards.UAC_REF.ToString (), currentShape, success);
        }
        if (currentPattern != ""){
            ActivityManager.instance.SetOptionInCard (success, cards.UAC_REP.ToString (), currentPattern, false);
            ActivityManager.instance.AddAttempt (cards.UAC_REP.ToString (), currentPattern, success);
        }
    }

    void Update () {
        Camera cam = Camera.main;

        // Keeps the marker facing the viewer even while it is hidden.
        highlight.transform.LookAt (cam.transform);

        if (playing) {
            // Picks the model whose direction from the camera is closest to the view direction.
            // maxDot starts at 0, so models beside or behind the viewer never qualify.
            Vector3 camDir = cam.transform.forward.normalized;
            float maxDot = 0f;
            ObjectSpace maxObj = null;
            foreach (ObjectSpace o in current) {
                float dot = Vector3.Dot (camDir, (o.transform.position - cam.transform.position).normalized);
                if (dot > maxDot) {
                    maxDot = dot;
                    maxObj = o;
                }
            }

            // 0.95 is a cosine, roughly 18 degrees off the centre of view.
            if (maxDot > 0.95f) {
                // Moving to a different model restarts the two-second dwell and moves the
                // highlight flag, which makes that model's ObjectSpace turn toward the view.
                if (selo != maxObj) {
                    if (selo) selo.highlighted = false;
                    indicatorAnim.SetInteger("state", -1);
                    timew = 0 ;
                    selo = maxObj;
                    maxObj.highlighted = true;
                }
                timew += Time.deltaTime;
                if (timew > 2f) {
                    // A timer of -10 means staying on the same model takes twelve more seconds
                    // before another judgement; looking away and back resets it to zero.
                    timew = -10f;
                    // Correct only if the model's tags contain the target and its colour and
                    // pattern match when each is required (-1 and "" mean not required). Example:
                    // target CUBE with correctColor -1 accepts plecube or robot in any colour.
                    if (System.Array.IndexOf (maxObj.shapeId, correctShape) != -1){ 
                        if (correctColor == -1 || (maxObj.colorId == correctColor)) {
                            if (correctPattern == "" || (maxObj.patternId == correctPattern)) {
                                indicatorAnim.SetInteger ("state", 1);
                                StartCoroutine(CorrectOptionCR (maxObj));
                                // Returning here leaves the model highlighted, so it keeps facing
                                // the viewer through the celebration.
                                return;
                            }
                        }
                    }
                    // Dropping the highlight returns the model to rvel spinning, which
                    // WrongOptionCR drives for its shake.
                    selo.highlighted = false;
                    indicatorAnim.SetInteger ("state", 2);
                    StartCoroutine(WrongOptionCR (maxObj));
                }
            } else { 
                if (selo) selo.highlighted = false;
                selo = null;
                indicatorAnim.SetInteger("state", 0);
            }
        }
    }

    /// <summary>
    /// Plays the success feedback, briefly swells the model by 0.2, then advances the step. After
    /// three steps it moves to the next level. It then shrinks every model to zero through the
    /// spring, and 0.5 s later NewStep destroys them and builds the next set. playing stays false
    /// the whole time.
    /// </summary>
    IEnumerator CorrectOptionCR (ObjectSpace obj) {
        correctAudio.Play ();
        AttemptRegister (true);
        highlight.SetActive (true);
        highlight.transform.position = obj.transform.position;
        ActivityManager.instance.bar.Increase ();
        playing = false;
        obj.targetSize += 0.2f;
        yield return new WaitForSeconds (0.3f);
        ActivityManager.instance.NextCongrat ();
        ActivityManager.instance.audioCompanion.Play ();
        foreach (RectTransform rt in icons) rt.Find("checkmark").gameObject.SetActive(true); 
        obj.targetSize -= 0.2f;
        yield return new WaitForSeconds (1.7f);
        // Example: stepsByLevel going from 2 to 3 equals STEPS_BY_LEVEL, so it resets to 0 and
        // currentLevel rises. After the fourth level currentLevel is 4 and NewStep shows the
        // finish view.
        stepsByLevel++;
        if (stepsByLevel == STEPS_BY_LEVEL) {
            stepsByLevel = 0;
            currentLevel++;
        }
        highlight.SetActive (false);
        foreach (ObjectSpace o in current) o.targetSize = 0;
        
        indicatorAnim.SetInteger("state", 0);
        yield return new WaitForSeconds (.5f);
        NewStep ();
    }

    /// <summary>
    /// Shakes the model by flipping its spin speed, in degrees per second, for 0.9 s in total, then
    /// restores the old speed and reopens gaze judging.
    /// </summary>
    IEnumerator WrongOptionCR (ObjectSpace obj) {
        playing = false;
        wrongAudio.Play ();
        AttemptRegister (false);
        float lr = obj.rvel;
        obj.rvel = 900f;
        yield return new WaitForSeconds (.2f);
        obj.rvel = -900f;
        yield return new WaitForSeconds (.2f);
        obj.rvel = 500f;
        yield return new WaitForSeconds (.3f);
        obj.rvel = -900f;
        yield return new WaitForSeconds (.2f);
        obj.rvel = lr;
        playing = true;
    }

    /// <summary>
    /// Shows the text for id on the banner and plays the clip of the same id from vfs for the
    /// current language. The banner stays up for the clip length plus two seconds, and the
    /// coroutine waits that long. Callers start it without waiting on it.
    /// </summary>
    IEnumerator PlayMessage (string id, System.Action cb = null) {
        ViewManager.instance.bannerCompanion.SetDobleLineSize (DataManager.instance.GetTextActivities (id));
        audioSource.clip = vfs.Get<AudioClip> ("sounds/" + DataManager.lang.ToString() + "/" + id);
        audioSource.Play ();
        ViewManager.instance.bannerCompanion.ShowMessage (audioSource.clip.length + 2, false);
        
        yield return new WaitForSeconds (audioSource.clip.length + 2f);
    }

    int lob = -1;
    /// <summary>
    /// Criterion names used as card options by AttemptRegister; an empty string means the criterion
    /// is not asked this step.
    /// </summary>
    string currentColor = "";
    string currentShape = "";
    string currentPattern = "";

    /// <summary>
    /// Rebuilds the scene for one target: it clears the old models, spawns the target and fillers,
    /// spreads them on a shell around the origin, then settles which criteria apply. Last, it lays
    /// out the icons and picks the prompt. txt is the level's pattern flag.
    /// </summary>
    void GenerateStage (string shape, bool color, bool txt) {
        currentColor = "";
        currentShape = "";
        currentPattern = "";

        Debug.LogWarning (">> GenerateStage: " + shape + " color: " + color + " pattern: " + txt);
        highlight.SetActive (false);

        // Random.Range with int arguments excludes the maximum, so this always resets to 2 and the
        // counter cycles 1, 0, 1, 0 across steps.
        if (messTime <= 0) messTime = Random.Range (2, 3);
        messTime--;

        Color[] colors = {ViewManager.instance.greenTurquoiseStrong, ViewManager.instance.greenStrong, ViewManager.instance.redStrong, ViewManager.instance.blueStrong, ViewManager.instance.yellowStrong, ViewManager.instance.pinkStrong, ViewManager.instance.violetStrong };

        foreach (ObjectSpace o in current){
            Destroy (o.gameObject);
        }

        current.Clear ();

        // The 26 neighbours of a cell in a 3×3×3 grid, centre excluded; each model takes a
        // different one, so no two share a direction.
        Vector3[] dirs = {
            new Vector3(-1, -1,-1),
            new Vector3(0, -1,-1),
            new Vector3(1, -1,-1),
            new Vector3(-1, 0,-1),
            new Vector3(0, 0,-1),
            new Vector3(1, 0,-1),
            new Vector3(-1, 1,-1),
            new Vector3(0, 1,-1),
            new Vector3(1, 1,-1),
            new Vector3(-1, -1,0),
            new Vector3(0, -1,0),
            new Vector3(1, -1,0),
            new Vector3(-1, 0,0),
            new Vector3(1, 0,0),
            new Vector3(-1, 1,0),
            new Vector3(0, 1,0),
            new Vector3(1, 1,0),
            new Vector3(-1, -1,1),
            new Vector3(0, -1,1),
            new Vector3(1, -1,1),
            new Vector3(-1, 0,1),
            new Vector3(0, 0,1),
            new Vector3(1, 0,1),
            new Vector3(-1, 1,1),
            new Vector3(0, 1,1),
            new Vector3(1, 1,1),
        };

        Debug.Log (" = Current Shape: " + shape);
        Obj mainObj = null;
        // Shuffles, then swaps the first model carrying the target tag into slot 0, so the filler
        // loop spawns it first.
        MathUtils.Shuffle (objects);
        for (int i=0;i<objects.Length;++i) {
            Obj obj = objects [i];
            if (System.Array.IndexOf (obj.shapes, shape) != -1) {
                mainObj = obj;
                Obj job = objects[0];
                objects[0] = mainObj;
                objects[i] = job;
                break;
            }
        }
        // A target with a rolled colour may get one extra copy: each pass has a 70% chance to use
        // it until it is spent. If that happens on the first pass, the copy is spent on the target
        // itself and no extra appears.
        int rm = 1;
        for (int i=0; i<fillerObjects;++i) {
            Obj obj;
            if (mainObj.colorId == -1 && Random.value > 0.3f && rm > 0) {
                obj = mainObj;
                rm--;
            } else {
                // With 22 entries and five passes, i % 21 is just i, so slot 0 gives the target
                // and slots 1 to 4 are fillers; the fillers are not checked against the target.
                obj = objects [i % (objects.Length - 1)];
            }
            if (obj == null) {
                Debug.LogError (" - Missing " + i+" "+shape);
            }
            Debug.Log ("- Obj location: "+obj.loc);
            GameObject omodel = Instantiate (modelsVfs.Get<GameObject> (obj.loc));
            if (omodel == null) {
                Debug.LogError (" - Missing "+obj.loc);
            }
                
            // Wraps the model in an empty parent placed at the centre of its bounds, so spinning
            // and scaling pivot on its visual centre; the snake uses its own origin instead.
            Bounds bounds = SceneUtils.ComputeBounds (omodel.transform);
            if (obj.id == "snake") bounds.center = omodel.transform.position;

            GameObject model = new GameObject ();
            model.transform.position = bounds.center;
            omodel.transform.SetParent (model.transform);

            // This position is replaced when the models are spread over dirs further down.
            model.transform.position = UnityEngine.Random.rotation * (Vector3.up * Random.Range (minDis, maxDis));


            ObjectSpace rt = model.AddComponent<ObjectSpace> ();
            rt.baudio = model.AddComponent<AudioSource> ();
            rt.baudio.playOnAwake = false;
            rt.baudio.clip = bubbleAudioClip;
            rt.nameAudio = model.AddComponent <AudioSource> ();
            rt.nameAudio.playOnAwake = false;

            // These models face along their local x axis, so x rather than z is turned toward the
            // view when they are highlighted.
            if (obj.id=="camaleon" || obj.id=="giraffe" || obj.id=="zebra")
                rt.frontVector = Vector3.right;

            if (obj.id != "watercube"){
                // Scales so the bounds' half-diagonal comes to about 0.8 units; for example,
                // extents of magnitude 0.4 give targetSize 2. The water cube keeps size 1 and the
                // snake gets double.
                rt.targetSize = 0.8f / bounds.extents.magnitude;
                if (obj.id == "snake") {
                    rt.targetSize *= 2f;
                }
            }
            // Starts at zero scale so the spring in FixedUpdate grows it in after its pause.
            rt.transform.localScale = Vector3.zero;

            rt.pauset = Random.Range (0f, 0.6f);

            rt.raxis = Random.rotation * Vector3.left;
            // Spins 8 to 20 degrees per second about a random axis.
            rt.rvel = Random.Range (0.4f, 1f) * 20f;
            rt.rcenter = model.transform.worldToLocalMatrix.MultiplyPoint (bounds.center);

            rt.colorId = obj.colorId;
            rt.shapeId = obj.shapes;
            // Every instance keeps its own pattern, so the pattern check in Update tells apart
            // objects whose shape and colour match.
            rt.patternId = obj.pattern;

            // A model with a rolled colour takes a tint from colors and stores that index, so the
            // colour check compares the tint actually shown. Models that list materials get each
            // of them tinted.
            if (obj.colorId == -1){
                rt.colorId = Random.Range (0, colors.Length);
                Color sc = colors [rt.colorId];

                if (obj.materialName != null){
                    foreach (string s in obj.materialName)
                        SceneUtils.FindMaterial (model.transform, s).color = sc;
                } else {
                    model.GetComponentInChildren<Renderer> ().material.color = sc;
                }
            }
            // The first spawned model is the target, so its colour, fixed or just rolled, becomes
            // the required colour.
            if (i == 0) correctColor = rt.colorId;

            current.Add (rt);
        }

        // Copies the models into 26 slots and shuffles them, so each lands on a random distinct
        // direction and empty slots are skipped. Each direction is nudged by a 1% random offset,
        // then normalised and pushed out to between minDis and maxDis.
        ObjectSpace[] latestCurrent = new ObjectSpace[dirs.Length];
        for (int i=0;i<current.Count;++i) {
            latestCurrent [i] = current [i];
        }
        MathUtils.Shuffle (latestCurrent);
        for (int i=0;i<latestCurrent.Length;++i){
            if (latestCurrent [i] != null) {
                latestCurrent [i].transform.position = dirs [i] + UnityEngine.Random.rotation * dirs [i] * 0.01f;
                latestCurrent [i].transform.position = latestCurrent [i].transform.position.normalized * Random.Range (minDis, maxDis);
            }
        }

        // Colour is dropped when the level does not ask for it or the target's colour is never
        // asked about (-2); a pattern is required only when the level allows it and the target has
        // one.
        if (!color || mainObj.colorId == -2) correctColor = -1;
        if (txt && mainObj.pattern != "") {
            correctPattern = mainObj.pattern;
        } else {
            correctPattern = "";
        }
        correctShape = shape;

        // Hides every icon and checkmark, then shows the shape icon, plus the colour and pattern
        // icons when they are required.
        foreach (RectTransform rt in icons) rt.Find("checkmark").gameObject.SetActive(false);
        foreach (RectTransform rt in icons) rt.gameObject.SetActive (false);
        var lics = new List<RectTransform> ();
        lics.Add (icons [0]);
        if (correctColor != -1) {
            lics.Add (icons [1]);
            icons [1].Find ("icon").GetComponent<Image> ().color = colors [correctColor];
            icons [1].GetComponent<AudioSource> ().clip = soundColorVfs.Get<AudioClip> (colorAudios [correctColor]);
        }
        if (correctPattern != "") {
            lics.Add (icons [2]);
        }
        int lc = lics.Count;
        // Centres the visible icons: with lc = 3 the offsets are -width, 0 and +width; with lc = 1
        // the offset is 0. An iconsSeparation of 0.1 adds a 10% gap.
        float width = icons [0].rect.width * (1 + iconsSeparation);
        for (int i=0;i<lc;++i) {
            lics [i].gameObject.SetActive (true);
            lics [i].localPosition = new Vector3 (i * width + width * (-lc * .5f + .5f), 0, 0);
        }

        if (shape == "spherep") shape = "sphere";
        
        icons [0].Find ("icon").GetComponent<Image> ().sprite = vfs.Get<Sprite> ("shapes/" + shape);
        // Solid shape names get a white tint; the rest get the tint saved in Start.
        icons[0].Find ("icon").GetComponent<Image> ().color = (shape == "sphere" || shape == "cube" || shape == "cylinder" || shape=="pyramid") ? Color.white : startGray;
        // The stairs shape plays the zigzag clip.
        icons[0].GetComponent<AudioSource> ().clip = soundVfs.Get<AudioClip> ((shape=="stairs")?"zigzag":shape);

        // Example: target CUBE with colour id 1 builds CUBE_Green, which is upper-cased to
        // CUBE_GREEN.
        currentShape = shape;
        conceptSlug = shape;
        if (correctColor != -1) {
            conceptSlug += "_" + colorConcepts [correctColor];
            currentColor = colorConcepts [correctColor];
        }
        if (correctPattern != "") {
            conceptSlug += "_" + correctPattern;
            currentPattern = correctPattern;
            icons [2].Find ("icon").GetComponent<Image> ().sprite = vfs.Get<Sprite> ("patterns/" + correctPattern);
            icons [2].GetComponent<AudioSource> ().clip = soundVfs.Get<AudioClip> ("pattern");
        }

        conceptSlug = conceptSlug.ToUpper ();
        Debug.Log ("conceptSlug: " + conceptSlug);
        // Colour with pattern gives UAC_REP, colour alone gives UAC_REC, and anything else gives
        // UAC_REF with the shape-only prompt.
        if (correctColor != -1 && correctPattern != "") {
            currentACSlug = cards.UAC_REP.ToString ();
            StartCoroutine(PlayMessage ("companion_find_elements_matches_criteria_below"));
        } else if (correctColor != -1) {
            currentACSlug = cards.UAC_REC.ToString ();
            StartCoroutine(PlayMessage ("companion_find_elements_with_shape_and_color"));
        } else {
            currentACSlug = cards.UAC_REF.ToString ();
            StartCoroutine(PlayMessage ("companion_find_elements_with_shape"));
        }
    }

    /// <summary>
    /// Level index and step within the level; NewStep reads both and CorrectOptionCR advances them.
    /// </summary>
    int currentLevel = 0;
    int stepsByLevel = 0;
    int messTime = 0;

    /// <summary>
    /// Target criteria set by GenerateStage and checked in Update; -1 and "" mean colour or pattern
    /// is not asked.
    /// </summary>
    int correctColor = 0;
    string correctShape = "";
    string correctPattern = "";
    int objectIdx = 0;

    /// <summary>
    /// loc is the asset name for modelsVfs and id the key for the special cases in GenerateStage.
    /// materialName lists the materials to tint; without it, the first renderer found is tinted.
    /// </summary>
    class Obj {
        public string loc;
        public string id;
        public string[] shapes;
        public string pattern;
        public int colorId;
        public string[] materialName;

        public Obj (string loc, string id, string[] shapes, string pattern = "", int colorid = -1, string[] materialName = null) {
            this.loc = loc;
            this.id = id;
            this.shapes = shapes;
            this.pattern = pattern;
            this.colorId = colorid;
            this.materialName = materialName;
        }
    }

    /// <summary>
    /// Motion for one spawned model. It waits pauset, plays its bubble clip, then either turns
    /// toward the view while highlighted or spins about raxis at rvel. Each fixed step its uniform
    /// scale follows a damped spring toward targetSize.
    /// </summary>
    class ObjectSpace : MonoBehaviour {
        public Vector3 raxis;
        public float rvel;
        public Vector3 rcenter;
        public float stiffness = 0.1f;
        public float targetSize = 1;
        public float damping = 0.1f;
        private float vscale;
        public float pauset;
        public bool right;
        public int colorId;
        public string[] shapeId;
        public string patternId;
        public AudioSource baudio;
        public AudioSource nameAudio;
        public bool highlighted;
        public Vector3 frontVector = Vector3.forward;

        void Start () {
        }
        void FixedUpdate () {
            // During the pause the model neither spins nor grows, so it stays at zero scale.
            if (pauset > 0){
                pauset -= Time.fixedDeltaTime;
                if (pauset <= 0) {
                    baudio.Play ();
                }
                return;
            }
            
            if (highlighted){
                var cm = Camera.main;
                Vector3 camDir = (transform.position - cm.transform.position).normalized;
                // Passes the camera-to-model direction and a rate of 260 times the step length to
                // MathUtils.AlignAxis, aiming frontVector.
                MathUtils.AlignAxis (transform, frontVector, camDir, (260f*Time.fixedDeltaTime));
            } else 
                transform.Rotate (raxis, rvel * Time.fixedDeltaTime);
            // Spring step example from 0 toward 2 with no speed: r = 0, plus 10% of the gap gives
            // 0.2. Next step, the speed decays to 90%, r reaches 0.38, and 10% of the remaining
            // gap brings it to 0.542.
            var c = transform.localScale.x;
            vscale *= 1f - damping;
            var r = c + vscale * Time.fixedDeltaTime;
            r += (targetSize - r) * stiffness;
            vscale = (r - c) / Time.fixedDeltaTime;
            // Clamping at zero keeps an overshoot while shrinking from turning the scale negative.
            transform.localScale = Vector3.one * Mathf.Max (0f, r);
        }

        
    }
    /// <summary>
    /// Tint read from the shape icon in Start, the model now under gaze, and the seconds of gaze on
    /// it.
    /// </summary>
    Color startGray;
    ObjectSpace selo;
    float timew;
}
