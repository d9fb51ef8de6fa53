using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if SERVER_ENABLED
using OblaVex;
#endif

/// <summary>
/// Clase controladora de la Actividad PK3_LKV_TVL
/// </summary>
public class PK3_LKV_TVL : LearningActivity
{
    /// <summary>
    /// Enumeracion de las tarjetas de la actividad
    /// </summary>
    private enum cards { UAC_HTLL};

    /// <summary>
    /// Vocales disponibles a jugar
    /// </summary>
    private List<char> options = new List<char> { 'A', 'E', 'I', 'O', 'U' };
    private char currentOption;

    [Header("DYNAMIC")] public DynamicTracing dynamic;
    [Header("BACKGROUND")] public TracingBackgroundAnimator backgroundAnimator;
    public Camera backgroundCamera;

    [Header("UI")]
    public CanvasGroup canvasGroupButtonNext;
    public CanvasGroup canvasGroupCheckmark;
    public CanvasGroup canvasGroupCheckmarkCircle;
    public CanvasGroup canvasWordContainer;
    public AnimateScaleUpDown animCheckmark;
    public AnimateScaleUpDown animCheckmarkCircle;
    public AnimateScaleUpDown animWord;
    public WorldByLetter worldBar;

    [Tooltip("Camera where objects will be set")] public CameraObject3DLoader camLoader;
    [Tooltip("Activity audiosource")] public AudioSource audioSource;

    //Virtual file system
    private VFS vfs;
    
    private string idCharacter;

    /// <summary>
    /// Se llama cuando la escena se ha cargado
    /// </summary>
    private void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    /// <summary>
    /// Se llama antes de renderizar un frame
    /// </summary>
    private void Start()
    {
        vfs = new VFS();
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/PK3_LKV_TVL/");
            vfs.AddLocation("AssetBundle/Letters/Images Tracing/Lower/");
            vfs.AddLocation("AssetBundle/Letters/Images Filled/Lower/");
            vfs.AddLocation("AssetBundle/Letters/Sounds"+DataManager.lang+"/");
            vfs.AddLocation("AssetBundle/Experiences/Models/");
            vfs.AddLocation("AssetBundle/Experiences/Sounds/"+DataManager.lang+"/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }

        ActivityManager.instance.bar.SetInfo(options.Count);

        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_LKV_TVL");

        ActivityManager.instance.InitAttemps("PK3_LKV_TVL");

        PrepareInstructions();

        DataManager.instance.PrepareDictionaryCharactersIDs();

        ShowButtonAndCheckmark(false);

        ViewManager.instance.bannerCompanion.PutInTop();

        if (ViewManager.instance.IsTablet())
        {
            worldBar.SetPosition(new Vector2(0, -GetComponent<RectTransform>().rect.height * 30.0f / 100.0f));
        }
        else
        {
            worldBar.SetPosition(new Vector2(0, -GetComponent<RectTransform>().rect.height * 25.0f / 100.0f));
        }

        ActivityManager.instance.PrepareCongratsCompanion();
        ActivityManager.instance.DisorderCharOptions(options);

        SetNewOption();

        dynamic.onPathFinishCallback = () => { backgroundAnimator.GoBack(); };

        dynamic.onStrokeWrongCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(false, cards.UAC_HTLL.ToString(), currentOption.ToString(), true);
            ActivityManager.instance.AddAttempt((cards.UAC_HTLL + currentOption.ToString()), currentOption.ToString(), false);
        };

        backgroundAnimator.onGoBackFinishCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(true, cards.UAC_HTLL.ToString(), currentOption.ToString(), true);
            ActivityManager.instance.AddAttempt((cards.UAC_HTLL + currentOption.ToString()), currentOption.ToString(), true);

            dynamic.gameObject.SetActive(false);

            StartCoroutine(DisplayButtonAndCheckmark());

            ActivityManager.instance.bar.Increase();
        };

        ActivityManager.instance.PlayTimer();
    }

    /// <summary>
    /// Establece una nueva opcion de el juego
    /// </summary>
    public void SetNewOption()
    {
        if (!ActivityManager.instance.bar.Finish())
        {
            DestroyWorldObject3D();
            dynamic.gameObject.SetActive(true);

            //Loop
            if (indexOpt == options.Count) { indexOpt = 0; }

            currentOption = options[indexOpt];

            List<Color> backgroundColors = ViewManager.instance.GetBackgroundColors();
            backgroundCamera.backgroundColor = backgroundColors[Random.Range(0, backgroundColors.Count)];

            backgroundAnimator.SetLetter(currentOption);
            backgroundAnimator.Init(3);

            dynamic.StartDrawing(BezierPath.LoadCurve((Resources.Load("Patterns/Letters/" + currentOption.ToString() + "_lower") as TextAsset).text, 10),
                vfs.Get<Texture2D>("activity_kin_template_letter_lowercase_" + currentOption.ToString().ToLower()));

            StartCoroutine(PlayHelpMeDrawLetter());

            SetMsgInstruction();
            
            idCharacter = DataManager.instance.GetWelveLorCharacterByLetter(currentOption);

            string worldLangName = DataManager.instance.GetTextNameCharacter(idCharacter);
            worldBar.SetWorld(worldLangName.ToLower(), currentOption.ToString().ToLower());
        }

        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
            HideWordObject();
            
            indexOpt++;
        }
    }

    public void DisplayWordBar()
    {
        ViewManager.instance.ActiveCanvasGroup(canvasWordContainer, true);
        animWord.SetAnimToTarget();

        PlayWorld();
    }

    private void HideWordObject()
    {
        ViewManager.instance.ActiveCanvasGroup(canvasWordContainer, false);
    }

    /// <summary>
    /// Coloca el objeto 3D de la palabra actual
    /// </summary>
    private void PutWordlObject3D()
    {
        GameObject word = Instantiate(vfs.Get<GameObject>(idCharacter));
        camLoader.PutObjectInCameraPosition(word, new Vector3(0, -0.6f, 2.5f), true);
    }

    /// <summary>
    /// Destruye el objeto 3D instanciado
    /// </summary>
    private void DestroyWorldObject3D()
    {
        camLoader.DestroyObjectInCamera();
    }

    /// <summary>
    /// Establece el sonido de la palabra
    /// </summary>
    public void SetSoundWord()
    {
        string isoCode;
        string language;

        if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
        {
            isoCode = DataManager.instance.openUser.parent.secondaryLanguage.isoCode;
            language = DataManager.lang.ToString();
        }
        else
        {
            isoCode = "";
            language = DataManager.lang.ToString();
        }
        
        AudioClip clip = vfs.Get<AudioClip>("name_" + idCharacter);
        worldBar.source.clip = clip;
    }

    /// <summary>
    /// Reproduce el sonido actual de la opcion
    /// </summary>
    public void PlayWorld()
    {
        SetSoundWord();
        worldBar.source.Play();
    }
    
    /// <summary>
    /// Corrutina para reproducir los audios de instrucciones y la de la opcion actual
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayHelpMeDrawLetter()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
        
        SetLetter();
        PlayLetter();
    }

    /// <summary>
    /// Establece el mensaje de intrucciones
    /// </summary>
    private void SetMsgInstruction()
    {
        //ALQ: "OP:TRACE LETTER"
        string msg = "";

        if (DataManager.lang == DataManager.LANGUAGE.AR)
            msg = currentOption.ToString().ToLower() + " " + DataManager.instance.GetTextActivities("companion_trace_letter");
        else
            msg = DataManager.instance.GetTextActivities("companion_trace_letter") + " " + currentOption.ToString().ToLower();

        ViewManager.instance.bannerCompanion.SetDobleLineSize(msg);
        ViewManager.instance.bannerCompanion.ShowMessage();
    }

    /// <summary>
    /// Establece el sonido de la opcion
    /// </summary>
    public void SetLetter()
    {
        string isoCode;
        string language;
            
        if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
        {
            isoCode = DataManager.instance.openUser.parent.secondaryLanguage.isoCode;
            language = DataManager.lang.ToString();
        }
        else
        {
            isoCode = "";
            language = DataManager.lang.ToString();
        }

        AudioClip clip = vfs.Get<AudioClip>(currentOption.ToString());
        audioSource.clip = clip;
    }

    /// <summary>
    /// Reproduce el sonido actual de la opcion
    /// </summary>
    public void PlayLetter()
    {
        audioSource.Play();
    }

    /// <summary>
    /// Prepara voces de instrucciones
    /// </summary>
    private void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();

        AudioClip instruction = vfs.Get<AudioClip>("companion_trace_letter");
        instructionsCompanion.Add(instruction);
    }

    /// <summary>
    /// Manda a establecer una nueva opcion del juego
    /// </summary>
    public void NextOption()
    {
        ShowButtonAndCheckmark(false);
        SetNewOption();
    }

    public void ShowNextButton(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupButtonNext, show);
    }

    public void ShowCheckmarkCorrect(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmark, show);
    }

    public void ShowCheckmarkCircle(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmarkCircle, show);
    }

    /// <summary>
    /// Oculta o muestra el boton next y el checkmark
    /// </summary>
    /// <param name="show">Estado a establecer</param>
    public void ShowButtonAndCheckmark(bool show)
    {
        ShowNextButton(show);
        ShowCheckmarkCorrect(show);
        ShowCheckmarkCircle(show);
    }

    /// <summary>
    /// Corrutina para mostrar el objeto 3D, animar el checkmark y esperar por un tiempo antes de mostrar el boton next
    /// </summary>
    /// <returns></returns>
    IEnumerator DisplayButtonAndCheckmark()
    {
        StartCoroutine(ViewManager.instance.bannerCompanion.BeginHideMessage());

        DisplayWordBar();
        PutWordlObject3D();
        
        animCheckmark.SetAnimToTarget();

        ShowCheckmarkCorrect(true);
        
        yield return new WaitForSeconds(worldBar.source.clip.length + 0.5f);
        
        PlayCongratsSound();
        
        animCheckmark.SetAnimToOrigin();

        animCheckmarkCircle.SetAnimToTarget();
        ShowCheckmarkCircle(true);
        

        yield return new WaitForSeconds(1.5f);

        ShowNextButton(true);
    }

    /// <summary>
    /// Reproducir voces de felicitaciones
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();

        ActivityManager.instance.audioCompanion.Play();
    }
}
