using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if SERVER_ENABLED
using OblaVex;
#endif

/// <summary>
/// Clase controladora de la Actividad PK3_LKV_TGF
/// </summary>
public class PK3_LKV_TGF : LearningActivity
{
    /// <summary>
    /// Enumeracion de las tarjetas de la actividad
    /// </summary>
    private enum cards { UAC_HTF };

    private List<string> options = new List<string> { "square", "rectangle", "triangle", "circle", "oval", "heart", "star", "pentagon" };
    private string currentOption;

    [Header("DYNAMIC")] public DynamicTracing dynamic;
    [Header("BACKGROUND")] public TracingBackgroundAnimator backgroundAnimator;
    public Camera backgroundCamera;

    [Header("UI")] 
    public CanvasGroup canvasGroupButtonNext;
    public CanvasGroup canvasGroupCheckmark;
    public CanvasGroup canvasGroupCheckmarkCircle;
    public AnimateScaleUpDown animCheckmark;
    public AnimateScaleUpDown animCheckmarkCircle;

    [Tooltip("Camera where objects will be set")]
    public CameraObject3DLoader camLoader;

    [Tooltip("Activity audiosource")] public AudioSource audioSource;

    public BoxDomain limitBox;
    public GameObject blinkerPrefab;
    public GameObject eyePrefab;
    public float eyeSeparation = 0.1f;
    public float[] eyeSizes = { 0.6f, 1.0f, 1.7f };
    public float eyeSizeFactor = 1.0f;

    //Virtual file system
    private VFS vfs;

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
            vfs.AddLocation("AssetBundle/PK3_LKV_TGF/");
            vfs.AddLocation("AssetBundle/Shapes/Images Tracing");
            vfs.AddLocation("AssetBundle/Shapes/Images Filled");
            vfs.AddLocation("AssetBundle/Shapes/Sounds");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
        }

        ActivityManager.instance.bar.SetInfo(options.Count);

        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_LKV_TGF");

        ActivityManager.instance.InitAttemps("PK3_LKV_TGF");

        PrepareInstructions();

        DataManager.instance.PrepareDictionaryCharactersIDs();

        ShowButtonAndCheckmark(false);

        ViewManager.instance.bannerCompanion.PutInTop();
        ActivityManager.instance.PrepareCongratsCompanion();
        ActivityManager.instance.DisorderStringOptions(options);

        SetNewOption();

        dynamic.onPathFinishCallback = () => { backgroundAnimator.GoBack(); };

        dynamic.onStrokeWrongCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(false, cards.UAC_HTF.ToString(), GetCodeOption(currentOption), true);
            ActivityManager.instance.AddAttempt((cards.UAC_HTF + GetCodeOption(currentOption)), GetCodeOption(currentOption), false);
        };

        backgroundAnimator.onGoBackFinishCallback = () =>
        {
            ActivityManager.instance.SetOptionInCard(true, cards.UAC_HTF.ToString(), GetCodeOption(currentOption), true);
            ActivityManager.instance.AddAttempt((cards.UAC_HTF + GetCodeOption(currentOption)), GetCodeOption(currentOption), true);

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

            backgroundAnimator.SetImageShape(vfs.Get<Texture2D>("activity_kin_template_shape_" + currentOption + "_fill"));
            backgroundAnimator.Init(3);

            dynamic.StartDrawing(BezierPath.LoadCurve((Resources.Load("Patterns/Shapes/" + currentOption) as TextAsset).text, 10),
                vfs.Get<Texture2D>("activity_kin_template_shape_" + currentOption));

            StartCoroutine(PlayHelpMeDrawShape());

            SetMsgInstruction();
        }

        if (ActivityManager.instance.bar.Finish())
        {
            Debug.Log("FINISH ACTIVITY");
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            Debug.Log("CONTINUE");
            indexOpt++;
        }
    }

    /// <summary>
    /// Coloca el objeto 3D de la forma actual
    /// </summary>
    private void PutShapeObject3D()
    {
        GameObject shape = Instantiate(vfs.Get<GameObject>("looking_shape_2d_" + currentOption));
        camLoader.PutObjectInCameraPosition(shape, new Vector3(0, 0.98f, -5.5f));

        foreach (var mesh in shape.GetComponentsInChildren<MeshFilter>())
            if (mesh.gameObject.name != "bg")
            {
                BoundedDrag drag = mesh.gameObject.AddComponent<BoundedDrag>();
                mesh.gameObject.AddComponent<MeshCollider>();
                drag.limit = limitBox;

                Vector3 pos = mesh.sharedMesh.bounds.center;

                GameObject blinker = Instantiate(blinkerPrefab);
                if (mesh.sharedMesh.bounds.extents.z < mesh.sharedMesh.bounds.extents.x && mesh.sharedMesh.bounds.extents.z < mesh.sharedMesh.bounds.extents.y)
                    pos += new Vector3(0, 0, -mesh.sharedMesh.bounds.extents.z);
                else if (mesh.sharedMesh.bounds.extents.y < mesh.sharedMesh.bounds.extents.x)
                    pos += new Vector3(0, -mesh.sharedMesh.bounds.extents.y, 0);
                else
                    pos += new Vector3(-mesh.sharedMesh.bounds.extents.y, 0, 0);
                blinker.transform.SetParent(mesh.transform);
                blinker.transform.localPosition = pos;

                GameObject rightEye = Instantiate(eyePrefab);
                rightEye.transform.SetParent(blinker.transform);
                rightEye.transform.localPosition = new Vector3(eyeSeparation, 0, 0);
                rightEye.transform.localScale *= eyeSizes[Random.Range(0, eyeSizes.Length)] * eyeSizeFactor;

                GameObject leftEye = Instantiate(eyePrefab);
                leftEye.transform.SetParent(blinker.transform);
                leftEye.transform.localPosition = new Vector3(-eyeSeparation, 0, 0);
                leftEye.transform.localScale *= eyeSizes[Random.Range(0, eyeSizes.Length)] * eyeSizeFactor;
            }
    }

    /// <summary>
    /// Destruye el objeto 3D instanciado
    /// </summary>
    private void DestroyWorldObject3D()
    {
        camLoader.DestroyObjectInCamera();
    }

    /// <summary>
    /// Establece el sonido de la forma
    /// </summary>
    public void SetSoundShape()
    {
        AudioClip clip = vfs.Get<AudioClip>(currentOption);
        audioSource.clip = clip;
    }

    /// <summary>
    /// Reproduce el sonido opcion forma
    /// </summary>
    public void PlayShape()
    {
        SetSoundShape();
        audioSource.Play();
    }

    /// <summary>
    /// Prepara voces de instrucciones
    /// </summary>
    private void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();

        //UAC_HTF: Muchas pueden seguir las líneas, ayuda a Mia a seguir la ruta de la forma.
        AudioClip instruction = vfs.Get<AudioClip>("companion_trace_shape");
        instructionsCompanion.Add(instruction);
    }

    /// <summary>
    /// Corrutina para reproducir los audios de instrucciones y la de la opcion actual
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayHelpMeDrawShape()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);

        SetSoundShape();
        PlayShape();
    }

    /// <summary>
    /// Establece el mensaje de intrucciones
    /// </summary>
    private void SetMsgInstruction()
    {
        //ALQ: "OP:TRACE SHAPE"
        string msg = "";

        if (DataManager.lang == DataManager.LANGUAGE.AR)
            msg = DataManager.instance.GetTextNameCharacter(currentOption).ToLower() + " " + DataManager.instance.GetTextActivities("companion_trace_shape");
        else
            msg = DataManager.instance.GetTextActivities("companion_trace_shape") + " " + DataManager.instance.GetTextNameCharacter(currentOption).ToLower();

        ViewManager.instance.bannerCompanion.SetDobleLineSize(msg);
        ViewManager.instance.bannerCompanion.ShowMessage();
    }

    /// <summary>
    /// Reproducir voces de felicitaciones
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();

        ActivityManager.instance.audioCompanion.Play();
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

        PutShapeObject3D();

        animCheckmark.SetAnimToTarget();

        ShowCheckmarkCorrect(true);

        yield return new WaitForSeconds(audioSource.clip.length + 0.5f);

        PlayCongratsSound();

        animCheckmark.SetAnimToOrigin();

        animCheckmarkCircle.SetAnimToTarget();
        ShowCheckmarkCircle(true);

        yield return new WaitForSeconds(1.5f);

        ShowNextButton(true);
    }

    private string GetCodeOption(string opt)
    {
        switch (opt)
        {
            case "square":
                return "CU";
            case "rectangle":
                return "RE";
            case "triangle":
                return "TR";
            case "circle":
                return "CI";
            case "oval":
                return "OV";
            case "heart":
                return "CO";
            case "star":
                return "ES";
            case "pentagon":
                return "PE";
            default:
                return null;
        }
    }
}
