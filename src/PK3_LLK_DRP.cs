/*
 * Runs a drag-and-drop activity in which the child moves one toy over or under a piece of
 * furniture in a 3D room. Start sets up asset lookup, draws two options from each of four level
 * lists, loads the instruction clips, builds the room and wires each toy's grab callback, then
 * plays an intro that ends in the first SetNewOption. SetNewOption hides the last round's toys,
 * lays out new ones on an origin platform, marks one as the right toy and sends the camera to the
 * place's view; when the camera arrives, a per-language coroutine speaks the instruction and shows
 * it on the banner. A correct drop advances the progress bar and shows a checkmark, and one second
 * later SetNewOption runs again, until the bar reports finished and the finish view is shown. The
 * rounds share currentOption, currentObjectToMove, currentObjectReference, idCard and result,
 * which the instruction and text methods read after SetNewOption has set them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PRE KINDER 3 BIM - ACTIVIDAD 8 - LLK_DRP
/// <summary>
/// PASOS PARA UNA ACTIVIDAD
/// 1. Crear un escenario en blanco y en la carpeta Actividades/Idactividad
/// 2. Asignar el channel de la actividad luego del escenario Splash.
/// 3. Incluir el script LearningSpace al objeto principal
/// 4. Agregar Banner, NavigationControl, AudioSource "audioCompanion"
/// 5. Agregar prefabs en Actividades/Idactividad/Prefabs/Resources
/// 6. Agregar imagenes en Actividades/Idactividad/Translate/Resources
/// 7. Grabar las voces en Actividades/Idactividad/Sound/Resources
/// 8. Agregar los accesos a las escenas en Actividades/Idactividad/Menu/Resources
/// </summary>
public class PK3_LLK_DRP : LearningActivity {

    /// <summary>
    /// Set from currentOption ("AB" for over, "E" for under) and passed with the card name to
    /// SetOptionInCard and AddAttempt on every right or wrong drop.
    /// </summary>
    public static string idCard;

    //LOC: LOCATION
    const string LOC_T_1          = "T_1";
    const string LOC_T_2          = "T_2";
    const string LOC_C_1          = "C_1";
    const string LOC_C_2          = "C_2";
    const string LOC_B_1          = "B_1";
    const string LOC_B_2          = "B_2";
    const string LOC_S_1          = "S_1";
    const string LOC_S_2          = "S_2";
    const string LOC_S_3          = "S_3";
    const string LOC_S_TG         = "S_TG";

    /// <summary>
    /// Names of room children that the camera is sent to for each place.
    /// </summary>
    const string VIEW_T="VIEW_T";
    const string VIEW_C="VIEW_C";
    const string VIEW_CS="VIEW_CS";
    const string VIEW_S="VIEW_S";
    const string VIEW_B="VIEW_B";
    const string VIEW_TB = "VIEW_BT";
    
    const string OBJ_AIRPL = "airplane";
    const string OBJ_BALLP = "ball";
    const string OBJ_CLOCK = "clock";
    const string OBJ_ELPHT = "elephant";
    const string OBJ_UCORN = "unicorn";
    const string OBJ_LAMP  = "lamp";
    const string OBJ_ORGAN = "organ";
    const string OBJ_TABLE = "table";
    const string OBJ_BED   = "bed";

    /// <summary>
    /// Each name here must match a room child with a DragToArea, because Start reads that component
    /// and wires outlines and grab callbacks for every entry.
    /// </summary>
    private static string[] allObjectNames = { OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP};
    
    private GameObject room;

    public AudioSource grabSound;
    public AudioSource putSound;
    private VFS prefabVfs;
    private VFS soundVfs;

    public Color outlineColor;
    public Material outlineMaterial;
    /// <summary>
    /// A runtime copy of outlineMaterial that every toy's outline uses. Update writes outlineColor
    /// into it each frame, so a change to that color reaches all outlines at once.
    /// </summary>
    private Material actualMaterial;
    /// <summary>
    /// Receives the "play" trigger when a click hits no collider and each time the camera reaches a
    /// new view.
    /// </summary>
    public Animator highLightAnimator;

    public AudioSource correctSound;
    public AudioSource wrongSound;

    public TransformKeyPoints cameraControl;

    /// <summary>
    /// CANVAS & ANIMATION
    /// </summary>
    [Header("UI")]
    public CanvasGroup canvasGroupCheckmark;
    public CanvasGroup canvasGroupCheckmarkCircle;
    public AnimateScaleUpDown animCheckmark;
    public AnimateScaleUpDown animCheckmarkCircle;

    /// <summary>
    /// BAR POSITION
    /// </summary>
    [Header("BAR POSITION")]
    public GameObject contBarPosition;
    public Text textPosition;
    public RectTransform rectArrow;
    public AnimateScaleUpDown animBarPosition;

    [Header("AUDIO")]
    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;
    
    
    /// <summary>
    /// GENERAL
    /// </summary>
    private int level;
    private string currentOption;
    private string currentObjectToMove;
    private string currentObjectReference;

    /// <summary>
    /// Toys laid out for the current round. They are deactivated at the start of the next
    /// SetNewOption before new ones are placed.
    /// </summary>
    private GameObject[] activeObjects;
    /// <summary>
    /// Target platform of the current round, hidden by the right toy's onComplete.
    /// </summary>
    private GameObject activeTarget;

    private List<Option> optionToDisplay;

    /// <summary>
    /// Options drawn per level. With four levels this gives eight rounds, and Start passes that
    /// count to the bar. It must not exceed the shortest level list (four), or the retry loop in
    /// PrepareOptionToDisplay can never find enough distinct indexes.
    /// </summary>
    private const int OPTIONS_BY_LVS = 2;


    /// <summary>
    /// The enum's name string prefixes idCard in attempt keys, e.g. "UAC_UOSP" + "AB" gives
    /// "UAC_UOSPAB".
    /// </summary>
    public enum cards {
      UAC_UOSP
    }

    /// <summary>
    /// A view to show, the pool of toys to draw from, how many toys to lay out (n) and the name of
    /// the furniture spoken as the reference. A null reference selects the shelf case, where the
    /// first drawn toy becomes the reference.
    /// </summary>
    private class Place {
      public string view;
      public string[] objects;
      public int n;
      public string reference;
      public Place(string vie, string[] objs, string r, int N = 2){
        reference=r;
        view = vie;
        objects = objs;
        n = N;
      }
    }
    /// <summary>
    /// One round: the place, the platform the toys start on, the platform the right toy must reach,
    /// and desc ("over" or "under"), which is also used as a text key and as the switch value for
    /// sounds and the bar.
    /// </summary>
    private class Option {
      public string targetPlatform;
      public string originPlatform;
      public string desc;
      public Place place;
      public Option(Place plac,string ogPlatform, string tgPlatform, string dsc){
        place = plac;
        targetPlatform = tgPlatform;
        originPlatform = ogPlatform;
        desc = dsc;
      }
    }

    /// <summary>
    /// Laid out counts: table 2, bed 3, shelf 2 (one of them is the reference, so one to drag),
    /// chair 1 (the only toy is the right one).
    /// </summary>
    static Place pTable = new Place(VIEW_T, new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP}, OBJ_TABLE);
    static Place pBed = new Place(VIEW_B, new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP}, OBJ_BED, 3);
    static Place pShelf = new Place(VIEW_CS, new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP},null);
    static Place pChair = new Place(VIEW_C, new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP}, "chair", 1);


    /// <summary>
    /// Four levels of four options each. Every place appears once as "over" and once as "under",
    /// e.g. table "over" starts toys on T_2 and targets T_1.
    /// </summary>
    List<Option>[] options = new List<Option>[]{
      new List<Option>(new Option[]{
        new Option(pTable, LOC_T_2, LOC_T_1, "over"),
        new Option(pTable, LOC_T_1, LOC_T_2, "under"),
        new Option(pBed, LOC_B_2, LOC_B_1, "over"),
        new Option(pBed, LOC_B_1, LOC_B_2, "under"),
      }),
      new List<Option>(new Option[]{
        new Option(pChair, LOC_C_2, LOC_C_1, "over"),
        new Option(pChair, LOC_C_1, LOC_C_2, "under"),
        new Option(pBed, LOC_B_2, LOC_B_1, "over"),
        new Option(pBed, LOC_B_1, LOC_B_2, "under"),
      }),
      new List<Option>(new Option[]{
        new Option(pShelf, LOC_S_3, LOC_S_1, "over"),
        new Option(pShelf, LOC_S_1, LOC_S_3, "under"),
        new Option(pBed, LOC_B_2, LOC_B_1, "over"),
        new Option(pBed, LOC_B_1, LOC_B_2, "under"),
      }),
      new List<Option>(new Option[]{
        new Option(pChair, LOC_C_2, LOC_C_1, "over"),
        new Option(pChair, LOC_C_1, LOC_C_2, "under"),
        new Option(pShelf, LOC_S_3, LOC_S_1, "over"),
        new Option(pShelf, LOC_S_1, LOC_S_3, "under"),
      })
    };

    private List<string>[] objects = new List<string>[]{
      new List<string>(new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP}),
      new List<string>(new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP}),
      new List<string>(new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP}),
      new List<string>(new string[]{OBJ_AIRPL, OBJ_BALLP, OBJ_CLOCK, OBJ_ELPHT, OBJ_UCORN, OBJ_LAMP})
    };

    public List<string> objToMoveLc1 = new List<string>(new string[]{OBJ_BALLP, OBJ_CLOCK, OBJ_AIRPL, OBJ_ELPHT});
    public List<string> objReferenceLc1 = new List<string>(new string[]{OBJ_TABLE,OBJ_BED});

    public List<string> objToMoveLc2 = new List<string>(new string[]{OBJ_AIRPL, OBJ_ORGAN,OBJ_ELPHT, OBJ_UCORN});
    public List<string> objToMoveLc3 = new List<string>(new string[]{OBJ_AIRPL, OBJ_ORGAN,OBJ_ELPHT, OBJ_UCORN});
    public List<string> objToMoveLc4 = new List<string>(new string[]{OBJ_AIRPL, OBJ_ORGAN,OBJ_ELPHT, OBJ_UCORN});

    //COROUTINE
    private IEnumerator coInstruction;
    /// <summary>
    /// Set at the start of each PlayHelpMePlace coroutine and cleared by the grab callback, so
    /// StopCoroutine is called at most once per instruction.
    /// </summary>
    private bool runningCoroutinePlay;

    /// <summary>
    /// 0 or 1, drawn per instruction. It chooses between the "help me place" and "place" phrasings,
    /// and both the spoken clip and the banner text read the same value.
    /// </summary>
    int result;
    private string nameCongrant;

    void Awake(){
      ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    /// <summary>
    /// Order matters: options must exist before the bar gets their count, clips must load before
    /// the intro plays, and the room must be instantiated before any GetObject call.
    /// </summary>
    void Start()
    {
      prefabVfs = new VFS();
      soundVfs = new VFS();
      // When the asset bundle manager exists, lookups use bundle-relative paths. Otherwise they
      // use the project's AssetBundle folders directly.
      if (ABManager.GetInstance() != null)
      {
        prefabVfs.useAB = true;
        prefabVfs.AddLocation("Prefabs/");

        soundVfs.useAB = true;
        // Clips are searched in the activity's language folder and in a second language folder of
        // shared sounds.
        soundVfs.AddLocation("Sounds/" + DataManager.lang.ToString() + "/");
        soundVfs.AddLocation("/" + DataManager.lang.ToString() + "/");
      }
      else
      {
        prefabVfs.AddLocation("AssetBundle/PK3_LLK_DRP/Prefabs/");
        soundVfs.AddLocation("AssetBundle/PK3_LLK_DRP/Sounds/" + DataManager.lang.ToString() + "/");
        soundVfs.AddLocation("AssetBundle/Experiences/Sounds/" + DataManager.lang.ToString() + "/");
      }

      PrepareOptionToDisplay();

      
      // Eight rounds with the current constants: two for each of the four levels.
      ActivityManager.instance.bar.SetInfo(optionToDisplay.Count, false);
      ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_LLK_DRP", false);
      ActivityManager.instance.InitAttemps("PK3_LLK_DRP", false);

      ShowCheckmark(false);

      ViewManager.instance.bannerCompanion.PutInTop();
      PrepareInstructions();
      ActivityManager.instance.PrepareCongratsCompanion();
      ActivityManager.instance.PlayTimer();
      

      room = Instantiate(prefabVfs.Get<GameObject>("RoomLLKDRP", true));
      
      // Turns off the "Area Light" under "room_structure". Only the first child with each name is
      // checked, and the search stops there.
      foreach(Transform child in room.transform) {
        if(child.name == "room_structure") {
            foreach(Transform child2 in child) {
                if(child2.name == "Area Light") {
                    child2.gameObject.SetActive(false);
                    break;
                }
            }
            break;
        }
      }

      // The copy keeps runtime color changes from being written into the shared material asset.
      actualMaterial = new Material(outlineMaterial);

      foreach(string objName in allObjectNames) {
          Debug.Log(" --- "+objName);
          var x = GetObject(objName);
          x.GetComponent<DragToArea>().CreateOutlines(actualMaterial);
          // Grabbing any toy cuts off an instruction that is still speaking and says the grabbed
          // toy's name instead. Each lambda captures its own objName from the foreach.
          x.GetComponent<DragToArea>().onObjectGrab = () => {
              if(runningCoroutinePlay) {
                  runningCoroutinePlay = false;
                  StopCoroutine(coInstruction);
              }
              PlayNameObject(objName);
          };
      }
      
      // The intro coroutine calls SetNewOption when it ends, which starts the first round.
      StartCoroutine(PlayHelpMeOrderRoom());
    }

    /// <summary>
    /// Every platform, view and toy is looked up by name under the instantiated room.
    /// </summary>
    Transform GetObject(string v) {
        return SceneUtils.GetObject(room.transform, v);
    }

    void Update() {
        if(actualMaterial) {
            actualMaterial.color = outlineColor;
        }
        // A click whose ray hits no collider replays the highlight, drawing attention back to the
        // toys.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            bool partTouched = Physics.Raycast(ray);
            if (!partTouched) {
                highLightAnimator.SetTrigger("play");
            }
        }
    }

    /// <summary>
    /// Assigned as every active toy's onError. It records a failed attempt under the current card
    /// id.
    /// </summary>
    void WrongAnswer () {
      wrongSound.Play();
      ActivityManager.instance.SetOptionInCard(false, cards.UAC_UOSP.ToString(), idCard, true);
      ActivityManager.instance.AddAttempt(cards.UAC_UOSP.ToString() + idCard, idCard, false);
    }

    /// <summary>
    /// The zero-second wait pushes SetNewOption to a later frame, after the checkmark coroutine has
    /// started its own step.
    /// </summary>
    IEnumerator CallSetNewOption () {
      yield return new WaitForSeconds(0f);
      Debug.Log("- GO NewOption");
      ShowCheckmark(false);
      SetNewOption();
    }

    /// <summary>
    /// Picks n distinct indexes in [0, m). Each draw starts at a random index and steps forward
    /// cyclically past indexes already in sel[0..i). Example m=6: draws 4, then 4 again moves to 5,
    /// then 5 moves to 0 when 4 is also taken. The tries cap stops after m steps, so if n &gt; m
    /// some indexes repeat.
    /// </summary>
    int[] GetRandomSelection(int m, int n)
    {
        int[] sel = new int[n];
        for(int i=0 ; i < n ; i++){
            int index = Random.Range(0,m);
            for(int tries = 0 ; tries < m && System.Array.IndexOf(sel, index, 0, i) >= 0 ; tries++){
                index = (index+1)%m;
            }
            sel[i] = index;
        }
        return sel;
    }
    /// <summary>
    /// Returns n distinct elements of a in the drawn order, e.g. two of the six toys for a table
    /// round.
    /// </summary>
    T[] GetRandomSubArray<T>(T[] a, int n) {
        var subIndexes = GetRandomSelection(a.Length, n);
        var ret = new T[n];
        for(int i = 0; i < n; i++) {
          ret[i] = a[subIndexes[i]];
        }
        return ret;
    }
    /// <summary>
    /// For each level it draws distinct indexes by rejection (j is stepped back on a repeat) and
    /// appends them, so the result lists levels 1 to 4 in order, two rounds each.
    /// </summary>
    public void PrepareOptionToDisplay() {
      Debug.Log(">> PrepareOptionToDisplay()");
      optionToDisplay = new List<Option>();

      for(int i =0; i < options.Length;i++) {
        Debug.Log(" = Lv " + (i+1));
        List<int> selected = new List<int>();
        List<Option> lvOption = options[i];
        for(int j = 0; j < OPTIONS_BY_LVS; j++)
        {
            int n = Random.Range(0,lvOption.Count);
            if(selected.Contains(n))
            {
                --j;
                continue;
            }
            selected.Add(n);
        }

        foreach(int n in selected) {
          Debug.Log(" - Added " + n + " in Lv "+ (i+1));      
          optionToDisplay.Add(lvOption[n]);
          Debug.Log("----> "+ lvOption[n].desc + " " + lvOption[n].place.view);
        }
      }
    }

    /// <summary>
    /// indexOpt points at the round to show. It is advanced only when the bar has not finished
    /// after the round is laid out. The camera callback is set before the toys are placed but runs
    /// only when the camera arrives, so by then currentObjectToMove and currentObjectReference
    /// already hold this round's values.
    /// </summary>
    public void SetNewOption(){
      if(!ActivityManager.instance.bar.Finish()){
        currentOption = optionToDisplay[indexOpt].desc;
        var opt = optionToDisplay[indexOpt];

        if(activeObjects != null) {
          foreach(GameObject child in activeObjects) {
            child.SetActive(false);
          }
        }

        // Must follow the currentOption assignment, since it maps that value to idCard.
        SetIdAchievementCard ();

        Debug.Log("- " + opt.desc + " " + opt.place.view);
        cameraControl.SetTarget(GetObject(opt.place.view));
        // When the camera reaches the view, the instruction for the current language starts. For
        // any other language coInstruction keeps its previous value.
        cameraControl.onReachTarget = () => {
            if (DataManager.lang.Equals(DataManager.LANGUAGE.ES))
            {
                coInstruction = PlayHelpMePlaceES();
            } 
            else if (DataManager.lang.Equals(DataManager.LANGUAGE.EN))
            {
                coInstruction = PlayHelpMePlaceEN();
            }
            else if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
            {
                coInstruction = PlayHelpMePlaceAR();
            } 
            else if (DataManager.lang.Equals(DataManager.LANGUAGE.PT))
            {
                coInstruction = PlayHelpMePlacePT();
            }
                        
            StartCoroutine(coInstruction);

            highLightAnimator.SetTrigger("play");
        };

        var ogPlat = GetObject(opt.originPlatform).GetComponent<BoxCollider>();
        var tgPlat = GetObject(opt.targetPlatform).GetComponent<BoxCollider>();
        // Sized to the place's n. In the shelf case slot 0 holds the reference toy.
        activeObjects = new GameObject[opt.place.n];

        var currObjects = GetRandomSubArray(opt.place.objects,opt.place.n);
        int start = 0;

        currentObjectReference = opt.place.reference;

        // Shelf case: the movable shelf (S_TG) is placed over the target platform with a random
        // sideways offset, and the first drawn toy is stood on the shelf's ground (S_2) at the
        // same offset. That toy becomes the spoken reference, and the drop target becomes the
        // shelf's own collider.
        if(opt.place.reference == null) {
          //CREATE REFERENCE
          var shelf = GetObject(LOC_S_TG).gameObject;
          var shelfCollider = shelf.GetComponent<BoxCollider>();

          // Offset = (half the target width − shelf collider size.y) × random in [-1, 1]. E.g. a
          // target width of 2 and size.y 0.3 give an offset between −0.7 and 0.7.
          float diffWidth = (tgPlat.size.x*0.5f - shelfCollider.size.y) * Random.Range(-1f, 1f);

          shelf.transform.position = tgPlat.transform.localToWorldMatrix.MultiplyPoint(tgPlat.center+Vector3.left*diffWidth);

          start = 1;
          tgPlat = shelfCollider;
          var shelfGround = GetObject(LOC_S_2).GetComponent<BoxCollider>();

          string objName = currObjects[0];
          var objGround = GetObject(objName).gameObject;
          objGround.SetActive(true);
          // The reference toy is never the right answer, so dragging it triggers the error path.
          objGround.GetComponent<DragToArea>().rightOption = false;

          var objCollider = objGround.GetComponent<BoxCollider>();
          // World offset from the toy's pivot to the bottom centre of its box collider.
          // Subtracting it places the collider's bottom, not the pivot, on the platform point.
          var posObj = objGround.transform.localToWorldMatrix.MultiplyPoint(objCollider.center + Vector3.down * objCollider.size.y * 0.5f) - objGround.transform.position;
          objGround.transform.position = -posObj + shelfGround.transform.localToWorldMatrix.MultiplyPoint(new Vector3(-diffWidth, -shelfGround.size.y * 0.5f, 0)+shelfGround.center);
          objGround.transform.rotation = (shelfGround.transform.rotation);        

          currentObjectReference = objName;

          activeObjects[0] = objGround;                        
        }
        // Reactivated each round because the previous correct drop hid it.
        tgPlat.gameObject.SetActive(true);
        tgPlat.transform.GetChild(0).gameObject.SetActive(level < 2);

        // Random.Range with ints excludes the maximum. Bed (n=3, start 0) gives 0 to 2, shelf
        // (n=2, start 1) always gives 1, and chair (n=1) always gives 0.
        int rightIndex = Random.Range(start,opt.place.n);
          for(int i=start ; i < opt.place.n ; i++){  
            string objName = currObjects[i];                      
            var obj = GetObject(objName).gameObject;     
            obj.SetActive(true);

            var objCollider = obj.GetComponent<BoxCollider>();

            
            var posObj = obj.transform.localToWorldMatrix.MultiplyPoint(objCollider.center + Vector3.down * objCollider.size.y * 0.5f) - obj.transform.position;

            // Divides the origin collider's width into n−start equal slots and puts each toy at
            // its slot centre on the bottom face. E.g. width 3, n=3, start 0: x = −1.5 +
            // 3·(i+0.5)/3 gives −1, 0 and 1.
            obj.transform.position = -posObj + ogPlat.transform.localToWorldMatrix.MultiplyPoint(new Vector3(-ogPlat.size.x*0.5f+ogPlat.size.x*((float)(i-start)+0.5f)/(opt.place.n-start), -ogPlat.size.y*0.5f, 0)+ogPlat.center);
            obj.transform.rotation = (ogPlat.transform.rotation);

            var drag = obj.GetComponent<DragToArea>();
            drag.rightOption = i == rightIndex;
            if(i == rightIndex){
              // Set only in the shelf case, where the drop target is the shelf collider.
              drag.center = start == 1;
              drag.target=tgPlat;
              currentObjectToMove=objName;
              // A correct drop hides the target, advances the bar and records success.
              // DisplayCheckmark then leads back to SetNewOption, which shows the finish view once
              // the bar is full.
              drag.onComplete=()=>{
                activeTarget.SetActive(false);
                ActivityManager.instance.bar.Increase();
                StartCoroutine(DisplayCheckmark());
                ActivityManager.instance.SetOptionInCard(true, cards.UAC_UOSP.ToString(), idCard, true);
                ActivityManager.instance.AddAttempt(cards.UAC_UOSP.ToString() + idCard, idCard, true);
              };
            }
            activeObjects[i] = obj;
          }

          // Every laid-out toy, the shelf reference included, gets the drag sounds and the error
          // callback and is reset.
          foreach(GameObject child in activeObjects) {
            var drag = child.GetComponent<DragToArea>();
            drag.grabSound = grabSound;
            drag.putSound = putSound;
            drag.onError = WrongAnswer;
            drag.ResetPos();
          }
          activeTarget = tgPlat.gameObject;
      }

      // After the last correct drop, the bar is already full when SetNewOption runs again. The
      // layout block is skipped, and this branch shows the finish view.
      if (ActivityManager.instance.bar.Finish()) {
        Debug.Log("FINISH ACTIVITY");
        ActivityManager.instance.DisplayFinishView();
      } else {
        Debug.Log("CONTINUE");
        indexOpt ++;
      }
    }

    #region Instructions
    /// <summary>
    /// Builds a list that is read by fixed index: 0 intro, 1 "help me place", 2 "place", 3 and 4
    /// empty, 5 under, 6 over. From 7 the entries depend on the language: ES and PT add the_la,
    /// the_el, of_de, of_del and of_the (7 to 11), EN adds the and of (7 and 8), and AR adds the
    /// (7). The PlayHelpMePlace coroutines depend on this order.
    /// </summary>
    private void PrepareInstructions()
    {
      instructionsCompanion = new List<AudioClip>();
      AudioClip sound;

      sound = soundVfs.Get<AudioClip>("companion_intro_help_me_order_room", true);
      instructionsCompanion.Add(sound);
      sound = soundVfs.Get<AudioClip>("companion_help_me_place", true);
      instructionsCompanion.Add(sound);
      sound = soundVfs.Get<AudioClip>("companion_place", true);
      instructionsCompanion.Add(sound);
      //GENERADOS DINAMICAMENTE
      instructionsCompanion.Add(null);
      instructionsCompanion.Add(null);
      sound = soundVfs.Get<AudioClip>("under", true);
      instructionsCompanion.Add(sound);
      sound = soundVfs.Get<AudioClip>("over", true);
      instructionsCompanion.Add(sound);

      if (DataManager.lang.Equals(DataManager.LANGUAGE.ES)) 
      {
        sound = soundVfs.Get<AudioClip>("the_la", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("the_el", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("of_de", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("of_del", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("of_the", true);
        instructionsCompanion.Add(sound);

      } 
      else if (DataManager.lang.Equals(DataManager.LANGUAGE.EN))
      {
        sound = soundVfs.Get<AudioClip>("the", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("of", true);
        instructionsCompanion.Add(sound);
      }
      else if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
      {
        sound = soundVfs.Get<AudioClip>("the", true);
        instructionsCompanion.Add(sound);
      }
      else if (DataManager.lang.Equals(DataManager.LANGUAGE.PT))
      {
        sound = soundVfs.Get<AudioClip>("the_la", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("the_el", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("of_de", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("of_del", true);
        instructionsCompanion.Add(sound);
        sound = soundVfs.Get<AudioClip>("of_the", true);
        instructionsCompanion.Add(sound);
      }


      foreach (AudioClip ac in instructionsCompanion)
      {
        Debug.Log("============ " + ac);
      }
    }

    /// <summary>
    /// Plays the intro clip and shows its text, keyed by the clip name. It shows the drag hand hint
    /// only if it has not been shown yet, then starts the first round.
    /// </summary>
    IEnumerator PlayHelpMeOrderRoom () {
      
      audioSource.clip = instructionsCompanion[0];
      audioSource.Play();
      ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
      ViewManager.instance.bannerCompanion.ShowMessage();
      yield return new WaitForSeconds(audioSource.clip.length);
      if (!handHint.showed)
      {
        StartCoroutine(handHint.ShowHandHintDrag(1));
        StartCoroutine(HideHand());
      }

      SetNewOption();
    }

    /// <summary>
    /// Removes the hand hint three seconds after it appears.
    /// </summary>
    IEnumerator HideHand()
    {
      yield return new WaitForSeconds(3f);
      handHint.HideHand();
    }
    
    /// <summary>
    /// Speaks the phrase, the article, the toy's name, the position, a preposition and the
    /// reference's name. Several waits are slightly shorter than their clips so the words run
    /// together. After PlayNameObject or PlayPosition, audioSource.clip holds the clip they set, so
    /// the next wait uses that clip's length.
    /// </summary>
    IEnumerator PlayHelpMePlaceES () {
      runningCoroutinePlay = true;
      result = Random.Range(0, 2);
      SetTextIntructionES();
      
      if (result == 1)
      {
        audioSource.clip = instructionsCompanion[2];
      }
      else
      {
        audioSource.clip = instructionsCompanion[1];
      }
      
      audioSource.Play();
      yield return new WaitForSeconds(audioSource.clip.length - 0.2f);


      string translatedObjectName = DataManager.instance.GetTextNameCharacter(currentObjectToMove);
      // The article is chosen by the last letter of the translated toy name: 'a' selects the_la
      // (index 7), anything else the_el (index 8).
      if (translatedObjectName[translatedObjectName.Length - 1].Equals('a'))
      {
        audioSource.clip = instructionsCompanion[7];
      }
      else
      {
        audioSource.clip = instructionsCompanion[8];
      }

      audioSource.Play();
      yield return new WaitForSeconds(audioSource.clip.length - 0.1f);
      PlayNameObject(currentObjectToMove);
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayPosition();
      DisplayBarPosition();
      yield return new WaitForSeconds(audioSource.clip.length - 0.1f);

      // A chair, table or bed reference, or a lamp as the toy, selects of_the (index 11). A shelf
      // round with any other toy selects of_del (index 10). SetTextIntructionES uses the same
      // rule.
      if (currentObjectReference == "chair" || currentObjectReference == OBJ_TABLE || currentObjectReference == OBJ_BED || currentObjectToMove == OBJ_LAMP)
      {
        audioSource.clip = instructionsCompanion[11];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
      }
      else if (currentObjectToMove == OBJ_AIRPL || currentObjectToMove == OBJ_BALLP || currentObjectToMove == OBJ_CLOCK || currentObjectToMove == OBJ_ELPHT || currentObjectToMove == OBJ_UCORN)
      {
        audioSource.clip = instructionsCompanion[10];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length + 0.1f);
      }

      Debug.Log(currentObjectReference);
      PlayNameObject(currentObjectReference);
      yield return new WaitForSeconds(audioSource.clip.length);
    }

    /// <summary>
    /// English uses index 7 ("the") before both names, with no article choice.
    /// </summary>
    IEnumerator PlayHelpMePlaceEN()
    {
      runningCoroutinePlay = true;
      result = Random.Range(0, 2);
      SetTextIntructionEN();

      if (result == 1)
      {
        audioSource.clip = instructionsCompanion[2];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length - 0.4f);
      }
      else
      {
        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
      }

      audioSource.clip = instructionsCompanion[7];
      audioSource.Play();
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayNameObject(currentObjectToMove);
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayPosition();
      DisplayBarPosition();
      yield return new WaitForSeconds(audioSource.clip.length - 0.1f);

      audioSource.clip = instructionsCompanion[7];
      audioSource.Play();
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayNameObject(currentObjectReference);
      yield return new WaitForSeconds(audioSource.clip.length);
    }

    /// <summary>
    /// Same spoken order as English, with index 7 as its article. Only the banner text differs.
    /// </summary>
    IEnumerator PlayHelpMePlaceAR()
    {
      runningCoroutinePlay = true;
      result = Random.Range(0, 2);
      SetTextIntructionAR();

      if (result == 1)
      {
        audioSource.clip = instructionsCompanion[2];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length - 0.4f);
      }
      else
      {
        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
      }

      audioSource.clip = instructionsCompanion[7];
      audioSource.Play();
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayNameObject(currentObjectToMove);
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayPosition();
      DisplayBarPosition();
      yield return new WaitForSeconds(audioSource.clip.length - 0.1f);

      audioSource.clip = instructionsCompanion[7];
      audioSource.Play();
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayNameObject(currentObjectReference);
      yield return new WaitForSeconds(audioSource.clip.length);
    }

    /// <summary>
    /// Shares the Spanish clip indexes and the Spanish banner builder, with slightly different
    /// waits.
    /// </summary>
    IEnumerator PlayHelpMePlacePT()
    {
      runningCoroutinePlay = true;
      result = Random.Range(0, 2);
      SetTextIntructionES(); //IGUAL A ESPAÑOL

      if (result == 1)
      {
        audioSource.clip = instructionsCompanion[2];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length - 0.4f);
      }
      else
      {
        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
      }

      string translatedObjectName = DataManager.instance.GetTextNameCharacter(currentObjectToMove);
      if (translatedObjectName[translatedObjectName.Length - 1].Equals('a'))
      {
        audioSource.clip = instructionsCompanion[7];
      }
      else
      {
        audioSource.clip = instructionsCompanion[8];
      }
      audioSource.Play();
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayNameObject(currentObjectToMove);
      yield return new WaitForSeconds(audioSource.clip.length);

      PlayPosition();
      DisplayBarPosition();
      yield return new WaitForSeconds(audioSource.clip.length - 0.1f);

      if (currentObjectReference == "chair" || currentObjectReference == OBJ_TABLE || currentObjectReference == OBJ_BED || currentObjectToMove == OBJ_LAMP)
      {
        audioSource.clip = instructionsCompanion[11];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
      }
      else if (currentObjectToMove == OBJ_AIRPL || currentObjectToMove == OBJ_BALLP || currentObjectToMove == OBJ_CLOCK || currentObjectToMove == OBJ_ELPHT || currentObjectToMove == OBJ_UCORN)
      {
        audioSource.clip = instructionsCompanion[10];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
      }

      PlayNameObject(currentObjectReference);
      yield return new WaitForSeconds(audioSource.clip.length);
    }

    /// <summary>
    /// Builds the banner sentence in the same order as the Spanish audio. currentOption ("over" or
    /// "under") doubles as the text key for the position word.
    /// </summary>
    public void SetTextIntructionES(){
      Debug.Log(">> SetTextIntruction");
      string text ="";
      if (result == 1)
      {
        text += DataManager.instance.GetTextActivities("companion_place") + " ";
      }
      else
      {
        text += DataManager.instance.GetTextActivities("companion_help_me_place") + " ";
      }

      string translatedObjectName = DataManager.instance.GetTextNameCharacter(currentObjectToMove);
      if (translatedObjectName[translatedObjectName.Length - 1].Equals('a'))
      {
        text += DataManager.instance.GetTextActivities("the_la") + " ";
      }
      else
      {
        text += DataManager.instance.GetTextActivities("the_el") + " ";
      }

      text += DataManager.instance.GetTextNameCharacter(currentObjectToMove).ToLower() + " ";
      text += DataManager.instance.GetTextActivities(currentOption) + " ";

      if (currentObjectReference == "chair" || currentObjectReference == OBJ_TABLE || currentObjectReference == OBJ_BED || currentObjectToMove == OBJ_LAMP)
      {
        text += DataManager.instance.GetTextActivities("of_the") + " ";
      }
      else if (currentObjectToMove == OBJ_AIRPL || currentObjectToMove == OBJ_BALLP || currentObjectToMove == OBJ_CLOCK || currentObjectToMove == OBJ_ELPHT || currentObjectToMove == OBJ_UCORN)
      {
        text += DataManager.instance.GetTextActivities("of_del") + " ";
      }
      
      text += DataManager.instance.GetTextNameCharacter(currentObjectReference).ToLower();
      ViewManager.instance.bannerCompanion.SetDobleLineSize(text);
      ViewManager.instance.bannerCompanion.ShowMessage();       
    }

    /// <summary>
    /// Same order as the English audio, with "the" before each name.
    /// </summary>
    public void SetTextIntructionEN()
    {
      Debug.Log(">> SetTextIntruction");
      string text = "";
      if (result == 1)
      {
        text += DataManager.instance.GetTextActivities("companion_place") + " ";
      }
      else
      {
        text += DataManager.instance.GetTextActivities("companion_help_me_place") + " ";
      }

      text += DataManager.instance.GetTextActivities("the") + " ";
      text += DataManager.instance.GetTextNameCharacter(currentObjectToMove).ToLower() + " ";
      text += DataManager.instance.GetTextActivities(currentOption) + " ";
      text += DataManager.instance.GetTextActivities("the") + " ";
      text += DataManager.instance.GetTextNameCharacter(currentObjectReference).ToLower();
      ViewManager.instance.bannerCompanion.SetDobleLineSize(text);
      ViewManager.instance.bannerCompanion.ShowMessage();
    }

    /// <summary>
    /// Appends the parts in reverse of the English order, starting with the reference, and places
    /// fewer spaces between them.
    /// </summary>
    public void SetTextIntructionAR()
    {
      Debug.Log(">> SetTextIntruction");
      string text = "";
      text += DataManager.instance.GetTextNameCharacter(currentObjectReference).ToLower();
      text += DataManager.instance.GetTextActivities("the") + " ";
      text += DataManager.instance.GetTextActivities(currentOption);
      text += DataManager.instance.GetTextNameCharacter(currentObjectToMove).ToLower() + " ";
      text += DataManager.instance.GetTextActivities("the") + " ";


      if (result == 1)
      {
        text += DataManager.instance.GetTextActivities("companion_place");
      }
      else
      {
        text += DataManager.instance.GetTextActivities("companion_help_me_place");
      }

      ViewManager.instance.bannerCompanion.SetDobleLineSize(text);
      ViewManager.instance.bannerCompanion.ShowMessage();
    }

    /// <summary>
    /// Shows the companion text whose key is the congrats clip's name.
    /// </summary>
    public void SetTextCongrats(string n)
    {
      Debug.Log(">> SetTextCongrats " + n);
      string text = "";
      text += DataManager.instance.GetTextCompanion(n);
      ViewManager.instance.bannerCompanion.SetOneLineExpresion(text);
    }

    /// <summary>
    /// Loads the clip "name_" + n, e.g. "name_chair" for the chair reference.
    /// </summary>
    public void SetSoundObject(string n)
    {
      AudioClip sound = soundVfs.Get<AudioClip>("name_" + n, true);
      audioSource.clip = sound;
    }

    public void PlayNameObject(string n)
    {
      Debug.Log(">> PlayNameObject " + n);
      SetSoundObject(n);
      audioSource.Play();
    }
    #endregion

    #region Canvas & Animation
    public void ShowCheckmarkCorrect(bool show)
    {
      ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmark, show);
    }
    
    public void ShowCheckmarkCircle(bool show)
    {
      ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmarkCircle, show);
    }

    public void ShowCheckmark(bool show)
    {
      ShowCheckmarkCorrect(show);
      ShowCheckmarkCircle(show);
    }

    /// <summary>
    /// Hides the position bar, plays the correct sound and checkmark, and starts the congrats.
    /// After one second it swaps to the circle animation and schedules the next round.
    /// </summary>
    IEnumerator DisplayCheckmark()
    {
      HideBarPosition();
      correctSound.Play();
      animCheckmark.SetAnimToTarget();
      ShowCheckmarkCorrect(true);
      PlayCongratsSound(); //MUSIC
      yield return new WaitForSeconds(1f);
      animCheckmark.SetAnimToOrigin();
      animCheckmarkCircle.SetAnimToTarget();
      ShowCheckmarkCircle(true);
      StartCoroutine(CallSetNewOption());
    }
    #endregion

    #region BAR POSITION
    /// <summary>
    /// Index 5 is "under" and 6 is "over". Any other value leaves the previous clip and replays it.
    /// </summary>
    public void PlayPosition()
    {
      switch (currentOption)
      {
        case "under":
          audioSource.clip = instructionsCompanion[5];
          break;
        case "over":
          audioSource.clip = instructionsCompanion[6];
          break;
      }
      audioSource.Play();
    }
    /// <summary>
    /// Rotates the bar arrow +90° for over and −90° for under and shows the localized position word
    /// in upper case. It also sets idCard to the same values as SetIdAchievementCard.
    /// </summary>
    public void ChangeElementsBarPostion()
    {

      switch (currentOption)
      {
        case "over":
          idCard = "AB";
          rectArrow.eulerAngles = new Vector3(0, 0, 90);
          break;
        case "under":
          idCard = "E";
          rectArrow.eulerAngles = new Vector3(0, 0, -90);
          break;
      }
      textPosition.text = DataManager.instance.GetTextActivities(currentOption).ToUpper();
    }

    void DisplayBarPosition()
    {
      ChangeElementsBarPostion();
      animBarPosition.SetAnimToTarget();
    }

    void HideBarPosition()
    {
      animBarPosition.SetAnimToOrigin();
    }
    #endregion

    /// <summary>
    /// Uses the same mapping as the bar, so idCard is set as soon as a round is laid out, before
    /// any drop can be recorded.
    /// </summary>
    public void SetIdAchievementCard () {
      switch (currentOption)
      {
        case "over":
          idCard = "AB";
          break;
        case "under":
          idCard = "E";
          break;
      }
    }

    /// <summary>
    /// Repeats the name of the current round's right toy.
    /// </summary>
    public void PlayNameObject()
    {
      PlayNameObject(currentObjectToMove);
    }

    /// <summary>
    /// Advances the companion to its next congrats clip, shows that clip's text, then plays it.
    /// </summary>
    public void PlayCongratsSound()
    {
      ActivityManager.instance.NextCongrat();
      SetTextCongrats(ActivityManager.instance.audioCompanion.clip.name);
      ActivityManager.instance.audioCompanion.Play();
    }
}
