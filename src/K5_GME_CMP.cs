using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// 3.7
/// </summary>
public class K5_GME_CMP : LearningActivity
{
    #region ENUM
    /// <summary>
    /// Label key; it is not read anywhere in this class.
    /// </summary>
    [HideInInspector] public static string	LABEL_COMPOSED = "music_composed";
    [HideInInspector] public enum cards { UAC_CCMP };
    #endregion

    #region VARIABLES
    public static K5_GME_CMP instance;
    /// <summary>
    /// Set by the first placed instrument of a play; Awake clears it, so each play records once.
    /// </summary>
    [HideInInspector] public static bool played;
    /// <summary>
    /// While true, Play, Pause and the confirmation window ignore input. Start clears it about 10.5
    /// s in (0.5 + 4 + 3 + 3).
    /// </summary>
    [HideInInspector] public bool instructionsMode = true; // Mode that ignores interaction and activates if any activity instructions are active
     
    


    [Header("Container Settings")]
    public Transform containerNotes;                    //Sets the Parent GameObject for the grid notes and somehow, it seems to add itself there as well.
    public Transform containerChildNotes;               //Sets the Parent GameObject for the child grid notes.
    public Transform containerInstruments;             //Sets the Parent GameObject for the instruments.
    public GameObject leftIndicator;                    //Sets the Parent GameObject for the left arrow indicator.
    public GameObject bottomIndicator;                  //Sets the Parent GameObject for the bottom arrow indicator.
    public GameObject recicleBin;                     //Sets the Parent GameObject for the WINDOW CONFIRMATION.
    [Header("Resolution Settings")]		
    				
    public List<Transform>		    rightScreen = new List<Transform>();//RESOLUTION UI RIGHT SIDE ELEMENT
    public List<Transform>		    leftScreen	= new List<Transform>();//RESOLUTION UI LEFT SIDE ELEMENT					
    /// <summary>
    /// Each listed instrument moves the next one down by this much and grows the scroll content by
    /// the same amount.
    /// </summary>
    private float					instrumentVerticalSpacing = 80.5f;	//SPACE BETWEEN BAR ITEMS
    				

    [Header("Drag and Drop Settings")]
    public Vector2 scaleOnDrop;                         //You can set the scale when icons are dropped on the grid.
    public Color circleInitialColor;                    //You can set the color of the grid circles.
    private GameObject prefabInstrumentPattern;         //A private GameObject Prefab for the child of the pattern prefab, for scaling when dropped.
    public Sprite[] spritesInstruments;            //A public GameObject/Sprite array for the list of instument icons to be used on the instrument panel
    /// <summary>
    /// Keyed by AudioClip.name. PlaySound looks up the name stored on the board, which is a sprite
    /// texture name, so every clip name must equal its icon's texture name.
    /// </summary>
    private Dictionary<string, AudioClip> soundsInstruments = new Dictionary<string, AudioClip>(); //A GameObject dictionary with a string value for obtaining names of instruments, and direct access to the appropriate instrument/sprite icon value.


    /// <summary>
    /// Twelve rows (time steps) by four columns (simultaneous voices). An empty string marks a free
    /// slot, and every check compares against "" literally.
    /// </summary>
    private string[,] musicPatternBoard = new string[,] //The grid master for patterning elements.
    {   {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""},

        {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""},
        {"", "", "", ""}
    };

    /// <summary>
    /// Resized in Start to match musicPatternBoard. Indexed [row, column] like the board.
    /// </summary>
    private Image[,] circles = new Image[0, 0];                                 //Master for the Grid

    [HideInInspector] public AudioSource audioSource;                           //Just a container for the audio.

    private Companion_System_Common cmpPleIQ;                                   //A container for the Companion script

    /// <summary>
    /// Parallel to musicPatternBoard. The playback loop uses an entry only where the board cell is
    /// non-empty.
    /// </summary>
    private CMP_PatternInstrument[,] patternInstruments = new CMP_PatternInstrument[0,0];
                                                                                //master for the pattern instruments placed on the grid, for animations and animation effects.


    [Header("WINDOWS CONFIRMATION")]
    public CanvasGroup cgWindowsContainer;
    public RectTransform windowsConfirmation;                                   //Window Confirmation that Asks if the user wants to delete the entire song.
    public AudioClip binOver;                                                   //Just a sound effect for hovering over the trash bin.
    public AudioClip binDrop;                                                   //Just a sound effect for dropping the trash bin.

    public Transform DragArea;                                                  //You can select a custom area for dragging the icons.

    [Header("Playback Settings")]
    public float BPM = 140;                                                     //You can modify the speed of the playback here.
    public GridLayoutGroup		m_gridLayoutGroup;                              //Grid layout whose cell size and spacing are set at start.
    private List<RectTransform> dots = new List<RectTransform>();               //Lists the scanners for the playback column.



    private Bounds cameraBounds;

    private RectTransform containerLeftRect;

    VFS vfs;


    public Text		musicPatternBoardDebug;
    public Button	pauseButton;
    public Button	playButton;
    public Button	restartButton;
    public RectTransform arrowIndicatorLeft;									//The left arrow transform
    public RectTransform arrowIndicatorBottom;									//The bottom arrow
    /// <summary>
    /// Row currently being played, 0 to 11. It is kept across pause, so playback resumes at the row
    /// after the last one played.
    /// </summary>
    int songCurPos;																//Master to store the current scan position


    #endregion

    #region UNITY_CALLS 
    void Awake()
    {
        //#################################### COMPANION - INIT ################################
        instance = this;
        played = false;
        // Init companion banner in white
        ViewManager.instance.bannerCompanion.SetBannerWhite();
        // The pause button starts hidden so only Play is offered until playback begins.
        pauseButton.gameObject.SetActive(false);        
        recicleBin.gameObject.SetActive(false);
        cmpPleIQ = GetComponent<Companion_System_Common>();

        audioSource = GetComponent<AudioSource>();
        
    }

    // Use this for initialization
    IEnumerator Start()
    {
        string[] instructionsName = new string[] { "companion_intro_lest_compose_circle", "companion_its_time_to_compose", "companion_its_time_to_compose_music", "companion_drag_elements_to_circles" };

        vfs = new VFS();
        // With a bundle manager present, assets load from bundles, language folder first.
        // Otherwise they load from the local AssetBundle folders, including the language-specific
        // instruction sounds.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/"+DataManager.lang+"/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/K5_GME_CMP/");
            vfs.AddLocation("AssetBundle/K5_GME_CMP/prefabs");
            vfs.AddLocation("AssetBundle/K5_GME_CMP/images");
            vfs.AddLocation("AssetBundle/K5_GME_CMP/sounds");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }
        //############## GRID SCALE - SIZE CIRCLES ##############
        float width = DataManager.instance.width;
        var height = DataManager.instance.height;
        // Seven cells across the screen width, with spacing one third of a cell. For example, a
        // width of 700 gives 100-unit cells and about 33.3 spacing.
        float sizeCellGrid = width / 7f;
        m_gridLayoutGroup.cellSize = new Vector2(sizeCellGrid, sizeCellGrid);
        m_gridLayoutGroup.spacing = new Vector2(sizeCellGrid / 3, sizeCellGrid / 3);

        
        //############################ INSTRUCTIONS ############################
        cmpPleIQ.PrepareInstructions(instructionsName, "scenes/game/k5_gme_cmp/sounds", vfs); 

        //###################### LOAD ASSETS ######################
        GameObject prefabInstrument = vfs.Get<GameObject>("Instrument",true);
        GameObject prefabNotePlace = vfs.Get<GameObject>("NotePlace",true);
        prefabInstrumentPattern = vfs.Get<GameObject>("InstrumentPattern",true);
        spritesInstruments = new Sprite[] {
            vfs.Get<Sprite>("images/icons_compositor_atlas_afro"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_dj"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_drum"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_guitar"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_hat"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_highheels"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_leaf"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_lighting"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_maracas"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_radio"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_rainbow"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_rock"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_trumpet"),
            vfs.Get<Sprite>("images/icons_compositor_atlas_violin") };
        AudioClip[] soundsInstrumentsOBJ = new AudioClip[] {
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_afro"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_dj"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_drum"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_guitar"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_hat"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_highheels"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_leaf"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_lighting"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_maracas"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_radio"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_rainbow"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_rock"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_trumpet"),
            vfs.Get<AudioClip>("sounds/icons_compositor_atlas_violin") };
        // Dictionary.Add throws if two clips share a name, which would stop Start before the grid
        // is built.
        foreach (AudioClip s in soundsInstrumentsOBJ) {
            soundsInstruments.Add(s.name, s);
        }
        //Create Instrument
        float lengthInstrumentContainer = 0;//Contenedor para el permitir el scroll vertical
        float yInstrument = 0;
        // Iterates in reverse while y decreases, so the last sprite in the array ends up at the
        // top (y = 0). With all 14 icons kept, the content height is 14 × 80.5 = 1127.
        for (int i = spritesInstruments.Length - 1; i >= 0; i--)
        {
            string spriteName = spritesInstruments[i].texture.name;
            // Only textures whose name contains "atlas" but not "atlas1024" become instrument
            // icons. Others add no height.
            if (spriteName.Contains("atlas") && !spriteName.Contains("atlas1024"))
            {
                GameObject instrumentIn = Instantiate(prefabInstrument);
                instrumentIn.name = spriteName;
                instrumentIn.GetComponent<Image>().sprite = spritesInstruments[i]; //Asignamos el sprite
                Transform instrumentTransform = instrumentIn.transform;
                instrumentTransform.SetParent(containerInstruments);
                instrumentTransform.localScale = Vector3.one;
                // z = -1 keeps the icon in front of objects at z = 0.
                instrumentTransform.localPosition = new Vector3(0, yInstrument, -1);
                yInstrument -= instrumentVerticalSpacing;
                lengthInstrumentContainer += instrumentVerticalSpacing;
            }
        }
        containerInstruments.GetComponent<RectTransform>().sizeDelta = new Vector2(0, lengthInstrumentContainer);

        
        //######################### GENERAR GRILLAS TABLEROS ###########################
        int filas = musicPatternBoard.GetLength(0);
        int columnas = musicPatternBoard.GetLength(1);
        // Both grids take their size from the board, so changing the board literal resizes
        // everything.
        circles = new Image[filas, columnas];
        patternInstruments = new CMP_PatternInstrument[filas, columnas];
        for (int i = 0; i < filas; i++)
        {
            for (int j = 0; j < columnas; j++)
            {
                GameObject notePlace = Instantiate(prefabNotePlace);
                Transform notePlaceTransform = notePlace.transform;
                notePlaceTransform.SetParent(containerNotes);
                // Children are added row by row, four per row. PlaySongCR relies on this order
                // when it picks every fourth child.
                notePlaceTransform.localPosition = new Vector2(j,-i);
                // The name "i:j" is the slot key that CanPutInPattern, SetPatternIcon and
                // ClearPatternIcon parse back into indices.
                notePlaceTransform.name = i + ":" + j;
                Image circleTemp = notePlace.GetComponent<Image>();
                circles[i, j] = circleTemp;
            }
        }

        //Assign events to songn playback buttons
        pauseButton.onClick.AddListener(PauseSong);
        playButton.onClick.AddListener(PlaySong);
        restartButton.onClick.AddListener(DisplayWindowsConfirmation);

        //Disable the indicators
        arrowIndicatorLeft.gameObject.SetActive(false);
        arrowIndicatorBottom.gameObject.SetActive(false);

        //#################################### COMPANION ################################

        ActivityManager.isGame = true;
        ActivityManager.instance.DisplayButtonExitFirst();
        //Activar HUD
        ActivityManager.activityIntelligence = "MUS";
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_GME_CMP");
        ActivityManager.instance.InitAttemps("K5_GME_CMP");
        
        // The intro sequence below runs while instructionsMode blocks input. The timer starts only
        // after input is re-enabled.
        instructionsMode = true;
        yield return new WaitForSeconds(0.5f);
        cmpPleIQ.Message(instructionsName[0]);
        yield return new WaitForSeconds(4f);
        // Plays one of the two "time to compose" lines at random.
        string[] optionsToRandom = new string[2] { instructionsName[1], instructionsName[2] };
        cmpPleIQ.MessageRandom(optionsToRandom);
        yield return new WaitForSeconds(3f);
        cmpPleIQ.Message(instructionsName[3]);
        StartCoroutine( handHint.ShowHandHintDrag(0));
        yield return new WaitForSeconds(3f);
        instructionsMode = false;

        ActivityManager.instance.PlayTimer(); //Start Timer
    }

    void Update()
    {
        // Runs every frame. Landscape and squared rotate the grid 90° so rows run horizontally,
        // which is why each mode shows a different arrow indicator.
        switch (ViewManager.instance.GetOrientation())
        {
            case ViewManager.ORIENTATION_SCREEN.portrait:
                containerNotes.localRotation = Quaternion.Euler(0, 0, 0);
                containerNotes.localScale = Vector3.one * 4f;//Para portrait
                leftIndicator.SetActive(true);
                bottomIndicator.SetActive(false);
                break;
            case ViewManager.ORIENTATION_SCREEN.landscape:
            case ViewManager.ORIENTATION_SCREEN.squared:
                containerNotes.localRotation = Quaternion.Euler(0, 0, 90);
                containerNotes.localScale = Vector3.one * 4.5f;//Para landscape
                leftIndicator.SetActive(false);
                bottomIndicator.SetActive(true);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Verifica si se puede agregar un pattern en la posicion indicada de la grilla
    /// </summary>
    /// <param name="patternName">Posicion en la grilla a evaluar "i:j"</param>
    public bool CanPutInPattern(string patternName)
    {
        // Null or malformed names are treated as "cannot place". Non-numeric parts still make
        // int.Parse throw.
        if (patternName == null)
            return false;
        
        string[] splitpatternName = patternName.Split(':');
        if (splitpatternName.Length != 2)
            return false;

        int columna = int.Parse(splitpatternName[0]);
        int fila = int.Parse(splitpatternName[1]);

        // The first number indexes the board's first dimension (rows), the same as in
        // SetPatternIcon.
        if (musicPatternBoard[columna, fila] == "")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Add icon to pattern board
    /// </summary>
    /// <param name="pos">The position for the icon</param>
    /// <param name="instrumentName">The instrument for putting in the pattern</param>
    /// <param name="patternName">The slot name as "i:j"</param>
    /// <param name="isOnPattern">The pattern instrument already placed, if any</param>
    public void SetPatternIcon(Vector3 pos, string instrumentName, string patternName, CMP_PatternInstrument isOnPattern = null)
    {
        string[] splitpatternName = patternName.Split(':');
        int fila = int.Parse(splitpatternName[0]);
        int columna = int.Parse(splitpatternName[1]);
        // An occupied slot is left untouched. Dropping onto it changes nothing.
        if (musicPatternBoard[fila, columna] == "")
        {
            //Colocar sprite en patron        
            if (isOnPattern == null)
            {
                pos.z = -1;
                GameObject instrumentPatternObj = Instantiate(prefabInstrumentPattern);
                instrumentPatternObj.name = instrumentName;
                instrumentPatternObj.transform.SetParent(containerChildNotes);
                instrumentPatternObj.transform.localScale = scaleOnDrop; //add size when dropped on the circles
                foreach (Sprite s in spritesInstruments)
                {
                    // Matches by texture name. The board and patternInstruments are filled only
                    // when a sprite matches instrumentName.
                    if (s.texture.name == instrumentName)
                    {
                        CMP_PatternInstrument cmpPatternInstrument = instrumentPatternObj.GetComponent<CMP_PatternInstrument>();
                        cmpPatternInstrument.Init(s, pos, patternName);
                        musicPatternBoard[fila, columna] = instrumentName;
                        patternInstruments[fila, columna] = cmpPatternInstrument;
                    }
                }
            }
            else
            {
                musicPatternBoard[fila, columna] = instrumentName;
                patternInstruments[fila, columna] = isOnPattern;
            }
            //Cambiar color de fondo a cuadro en patron
            circles[fila, columna].color = Color.white;
        }
    }

    /// <summary>
    /// Clears a pattern
    /// </summary>
    /// <param name="patternName">The slot name as "i:j" where i is the row and j is the column </param>
    public void ClearPatternIcon(string patternName)
    {
        if (patternName == null)
            return;
        
        string[] splitpatternName = patternName.Split(':');
        int fila = int.Parse(splitpatternName[0]);
        int columna = int.Parse(splitpatternName[1]);

        // Only the name grid is reset here. Removing the icon's GameObject is left to the caller.
        musicPatternBoard[fila, columna] = "";
        circles[fila, columna].color = circleInitialColor;
    }

    public void PlaySong()
    {
        if (instructionsMode)
        {
            return;
        }

        pauseButton.gameObject.SetActive(true);
        playButton.gameObject.SetActive(false);
        // Started by name so that StopCoroutine("PlaySongCR") in PauseSong can stop it.
        StartCoroutine("PlaySongCR");
    }

    public void PauseSong()
    {
        if (instructionsMode)
        {
            return;
        }

        pauseButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(true);
        StopCoroutine("PlaySongCR");
    }

    /// <summary>
    /// Not gated by instructionsMode; it is reached only through the confirmation window.
    /// </summary>
    public void ResetSong()
    {        
            //Vaciar matriz patterns
            int filas = musicPatternBoard.GetLength(0);
            int columnas = musicPatternBoard.GetLength(1);

            for (int i = 0; i < filas; i++)
            {
                for (int j = 0; j < columnas; j++)
                {
                    musicPatternBoard[i, j] = "";
                    patternInstruments[i, j] = null;
                    circles[i, j].color = circleInitialColor;
            }
            }

            //Eliminar gameObjets de los instrumentos
            foreach (Transform patternChild in containerChildNotes)
            {
                Destroy(patternChild.gameObject);
            }

            HideWindowsConfirmation();                                          //Hide the WIndows Confirmation
    }
    #region MUSIC_METHODS
    /// <summary>
    /// Play the Song collection
    /// </summary>
    IEnumerator PlaySongCR()
    {
        // Built once, on first play. It takes the first cell of each row (children 0, 4, 8, and so
        // on) as that row's anchor for the indicators.
        if(dots.Count == 0)
        {
            int x = 0;
            foreach (Transform child in containerNotes)
            {
                if(x % 4 == 0)
                {
                    dots.Add(child.GetComponent<RectTransform>());
                }
                x++;
            }
        }
        while (true)
        {
            arrowIndicatorLeft.gameObject.SetActive(true);
            // The left arrow follows the row's height and the bottom arrow its horizontal
            // position, in world space with the other axis at 0.
            arrowIndicatorLeft.position = new Vector2(0, dots[songCurPos].position.y);
            arrowIndicatorBottom.gameObject.SetActive(true);
            arrowIndicatorBottom.position = new Vector2(dots[songCurPos].position.x, 0);
            for (int j = 0; j < musicPatternBoard.GetLength(1); j++)
            {
                string instrumentName = musicPatternBoard[songCurPos, j];
                if (instrumentName != "")
                {
                    PlaySound(instrumentName);
                    // Every non-empty cell in the row sounds together, one PlayOneShot each.
                    patternInstruments[songCurPos,j].AnimationEffect();
                }
            }

            // Wraps after row 11 back to row 0, so the beat loops.
            if (songCurPos < musicPatternBoard.GetLength(0) - 1)
            {
                songCurPos += 1;
            }
            else
            {
                songCurPos = 0;
            }
            // One row per beat. At 140 BPM, 60/140 ≈ 0.43 s between rows. A BPM of 0 or below
            // gives an infinite or negative wait.
            yield return new WaitForSeconds(60f / BPM);
        }
    }
    
    /// <summary>
    /// Plays a sounds name "soundName"
    /// </summary>
    /// <param name="soundName">The name of sound</param>
    public void PlaySound(string soundName)
    {
        // The indexer throws KeyNotFoundException if no clip has this name.
        audioSource.PlayOneShot(soundsInstruments[soundName]);
    }

    /// <summary>
    /// Plays an audio clip "audioClip"
    /// </summary>
    /// <param name="audioClip">The audio clip in AudioClip</param>
    public void PlayAudio(AudioClip audioClip)
    {
        audioSource.PlayOneShot(audioClip);
    }
    
    /// <summary>
    /// Displays the WINDOW CONFIRMATION canvasGroup .
    /// </summary>
    public void DisplayWindowsConfirmation()
    {
        if (instructionsMode)
        {
            return;
        }
        ViewManager.instance.ActiveCanvasGroup(cgWindowsContainer, true);
    }

    /// <summary>
    /// Hides the WINDOW CONFIRMATION canvasGroup .
    /// </summary>
    public void HideWindowsConfirmation()
    {
        ViewManager.instance.ActiveCanvasGroup(cgWindowsContainer, false);
    }
    #endregion


}
