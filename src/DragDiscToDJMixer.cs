/*
 * Lets the player drag a disc out of a UI option button and drop it onto a DJ mixer. Pressing the
 * button fades every option button, shows a message and spawns a 3D disc from a prefab loaded in
 * Start. Each drag event moves the disc to the pointer in world space, then raycasts the canvas to
 * see whether it is over MixerTop, easing the disc's scale, rotation and depth to match. On
 * release, a raycast against MixerTableUISpace decides the outcome: a miss destroys the disc and
 * fades the buttons back in, while a hit records the option and slides the disc onto the nearer of
 * two deck positions. Start must run before any pointer event, because it caches the raycaster,
 * the camera and the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class DragDiscToDJMixer : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{    
    [HideInInspector]
    public K5_LML_DJG mainScript;
    [Header("UI")]
    public RectTransform canvas;
    public BarMessageCompanion barMessageCompanion;
    [Header("Mixer GameObjects")]
    public GameObject MixerTableUISpace;
    public GameObject MixerTop;
    public Transform leftDiscPosition;
    public Transform rightDiscPosition;
    private GraphicRaycaster graphicRaycaster;
    [Header("Configurations")]
    private GameObject discPrefab;
    public Material discMaterial;
    public float fadeTiming = .25f;

    /// <summary>
    /// Target poses for SetDiscScaleAndRotation: over the mixer the disc is 2.5 times larger than
    /// while dragging and is tilted 85 degrees on X.
    /// </summary>
    private static Vector3 DISC_OVER_MIXER_SCALE = new Vector3(.25f, .25f, .25f);
    private static Vector3 DISC_DRAG_SCALE = new Vector3(.1f, .1f, .1f);
    private static Vector3 DISC_OVER_MIXER_ROTATION = new Vector3(85f, 0f, 0f);
    private static Vector3 DISC_DRAG_ROTATION = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Duration shared by every disc lerp; the interpolator advances by Time.deltaTime / 0.25, so
    /// at 60 fps a lerp lasts about 15 frames.
    /// </summary>
    private static float SECONDS_TO_ANIMATE_DISC = 0.25f;


    public Image image;
    public MusicGenreOption musicGenreOption;
    public MusicalStudyCaseType musicStudyType;    
    /// <summary>
    /// Depth used when placing the disc. DiscZPos animates it between -3.5 while dragging and -1.2
    /// over the mixer top.
    /// </summary>
    private float discZPos = -3.5f;
    private GameObject discInstance;
    private Transform discInstanceTransform;
    private IEnumerator fading;
    public System.Action onCorrectAnswer;
    public System.Action onWrongAnswer;
    public DragDiscToDJMixer[] allButtonOptions;
    private Transform camTransform;
    private IEnumerator discAnimation;
    private bool disc_over_mixer = false;
    /// <summary>
    /// Recomputed on each drag event. It lifts the disc by 0.2 in OnDrag and selects which pose and
    /// depth to animate toward.
    /// </summary>
    private bool disc_over_mixer_top = false;
    private IEnumerator zPosRtn;

    public void Start()
    {
        image = GetComponent<Image>();        
        // The canvas must carry a GraphicRaycaster, because both hit tests use it.
        graphicRaycaster = canvas.GetComponent<GraphicRaycaster>();
        camTransform = Camera.main.transform;
        discPrefab = mainScript.vfs.Get<GameObject>("music_dj_disc", true);
    }

    public void SetButtonValues(BarMessageCompanion barMessageCompanion, DragDiscToDJMixer[] allButtonOptions)
    {
        this.barMessageCompanion = barMessageCompanion;
        this.allButtonOptions = allButtonOptions;
    }

    /// <summary>
    /// The disc transform is cached before the OnDrag call so the new disc is placed under the
    /// pointer on the same frame.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        mainScript.handHint.HideHand();
        FadeOutButtons();
        ShowMusicGenreMessage();        
        discInstance = Instantiate(discPrefab);
        discInstance.GetComponent<MeshRenderer>().material = discMaterial;

        discInstanceTransform = discInstance.transform;
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 mousePos = eventData.position;
        // ScreenToWorldPoint treats z as distance from the camera, so, for example, a camera at z
        // -10 with discZPos -3.5 gives a distance of 6.5.
        mousePos.z = -camTransform.position.z + discZPos;

        Vector3 newPosition = Camera.main.ScreenToWorldPoint(mousePos);                    
        // The lift reads the flag from the previous drag event, since ValidateIfOverTheMixer
        // updates it only after the disc has been placed.
        if (disc_over_mixer_top)
        {
            newPosition.y += 0.2f;
        }
        discInstanceTransform.position = newPosition;

        ValidateIfOverTheMixer(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        barMessageCompanion.Hide();

        bool isCorrect = IsCorrectAnswer(eventData);
        if (!isCorrect)
        {
            Destroy(discInstance);
            FadeInButtons();
        }
        else
        {
            mainScript.currentOption = musicGenreOption;
            // Restarting the pose animation toward the over-mixer targets makes the disc finish in
            // the deck pose even if it was released mid-animation.
            if (discAnimation != null) StopCoroutine(discAnimation);
            discAnimation = SetDiscScaleAndRotation(DISC_OVER_MIXER_SCALE, DISC_OVER_MIXER_ROTATION);
            StartCoroutine(discAnimation);

            // The slide runs alongside the pose animation, and both last SECONDS_TO_ANIMATE_DISC.
            StartCoroutine(PutDiscToPlay());              
        }

        disc_over_mixer = false;
    }

    public void ShowMusicGenreMessage()
    {
        AudioClip messageAudioClip = null;
        string messageValue = "";

        switch (musicStudyType)
        {
            // For genre cases, the spoken name clip and the localized genre name are loaded and
            // shown together in the message bar.
            case MusicalStudyCaseType.GENRE:
                messageAudioClip = mainScript.vfs.Get<AudioClip>(musicGenreOption.nameClipPath, true);
                messageValue = DataManager.instance.GetTextNameCharacter(musicGenreOption.genreNameId);
                barMessageCompanion.ShowMessage(messageValue, messageAudioClip);
                break;
            case MusicalStudyCaseType.TONE:
                string fullNamedPath = "AssetBundle/Music Genres/Tones/" + DataManager.lang;
                switch (musicGenreOption.musicalTone)
                {
                    case MusicalTone.Low:
                        fullNamedPath += "/grave";
                        break;
                    case MusicalTone.High:
                        fullNamedPath += "/acute";
                        break;
                }
                break;
        }
    }

    public void FadeOutButtons()
    {
        // Null entries are skipped, and each button runs its own fade coroutine on its own Image.
        for (int i = 0; i < allButtonOptions.Length; i++)
        {
            if(allButtonOptions[i] != null)
                allButtonOptions[i].FadeOut();
        }
    }

    public void FadeInButtons()
    {
        for (int i = 0; i < allButtonOptions.Length; i++)
        {
            if (allButtonOptions[i] != null)
                allButtonOptions[i].FadeIn();
        }
    }

    // FADING OUT
    public void FadeOut()
    {
        // The running fade is stopped first so a fade-in and a fade-out never fight over the same
        // alpha.
        if (fading != null) StopCoroutine(fading);

        fading = FadeOutCrt();
        StartCoroutine(fading);
    }

    IEnumerator FadeOutCrt()
    {
        Color colorTransparent = image.color;
        // The fade starts from the current alpha, so a partial fade keeps its rate: from alpha 0.5
        // with fadeTiming 0.25, it reaches zero in about 0.125 seconds.
        while (colorTransparent.a > 0)
        {
            colorTransparent.a -= Time.deltaTime / fadeTiming;
            image.color = colorTransparent;
            yield return null;
        }
    }

    // FADING IN
    public void FadeIn()
    {
        if (fading != null) StopCoroutine(fading);

        fading = FadeInCrt();
        StartCoroutine(fading);
    }

    IEnumerator FadeInCrt()
    {
        Color colorTransparent = image.color;
        while (colorTransparent.a < 1)
        {
            colorTransparent.a += Time.deltaTime / fadeTiming;
            image.color = colorTransparent;
            yield return null;
        }
    }

    /// <summary>
    /// Hits are checked against the mixer table area. A hit counts as correct only when
    /// onCorrectAnswer is assigned, and the callback runs once for each matching hit.
    /// </summary>
    private bool IsCorrectAnswer(PointerEventData pointerEventData)
    {
        bool isCorrectAnswer = false;
        var m_hitresult = new List<RaycastResult>();
        graphicRaycaster.Raycast(pointerEventData, m_hitresult);
        foreach (var tracked in m_hitresult)
        {
            if (tracked.gameObject == MixerTableUISpace)
            {
                if(onCorrectAnswer != null)
                {
                    onCorrectAnswer();
                    isCorrectAnswer = true;
                }
                else if(onWrongAnswer != null)
                {
                    onWrongAnswer();
                }
            }
        }

        return isCorrectAnswer;
    }

    private void ValidateIfOverTheMixer(PointerEventData pointerEventData)
    {
        var m_hitresult = new List<RaycastResult>();
        graphicRaycaster.Raycast(pointerEventData, m_hitresult);
        // Both flags are cleared before each raycast, so leaving the mixer top reverts the disc on
        // the very next drag event.
        disc_over_mixer = false;
        disc_over_mixer_top = false;

        foreach (var tracked in m_hitresult)
        {
           if (tracked.gameObject == MixerTop)
           {
              disc_over_mixer_top = true;
           }
        }

        if (disc_over_mixer_top)
        {
            // The pose animation restarts on every drag event and lerps from the disc's current
            // pose, so steady dragging keeps easing toward the target without jumping.
            if (discAnimation != null) StopCoroutine(discAnimation);
            discAnimation = SetDiscScaleAndRotation(DISC_OVER_MIXER_SCALE, DISC_OVER_MIXER_ROTATION);
            StartCoroutine(discAnimation);            

            // Mathf.Lerp clamps its factor, so a finished depth animation lands exactly on -1.2 or
            // -3.5 and this exact comparison stops further restarts. While the animation is
            // mid-way, each drag event restarts it from the intermediate depth.
            if (discZPos != -1.2f)
            {
                if (zPosRtn != null) StopCoroutine(zPosRtn);
                zPosRtn = DiscZPos(-1.2f);
                StartCoroutine(zPosRtn);
            }
                
        }
        else
        {
            if (discAnimation != null) StopCoroutine(discAnimation);
            discAnimation = SetDiscScaleAndRotation(DISC_DRAG_SCALE, DISC_DRAG_ROTATION);
            StartCoroutine(discAnimation);

            if (discZPos != -3.5f)
            {
                if (zPosRtn != null) StopCoroutine(zPosRtn);
                zPosRtn = DiscZPos(-3.5f);
                StartCoroutine(zPosRtn);
            }
        }
    }

    /// <summary>
    /// The start depth is captured once. If the disc is destroyed mid-animation, the interpolator
    /// is forced to 1 so the loop ends without touching a missing transform.
    /// </summary>
    IEnumerator DiscZPos(float zPos)
    {
        float interpolator = 0;
        float initZPos = discZPos;

        while (interpolator < 1)
        {
            if (discInstance != null)
            {
                interpolator += Time.deltaTime / SECONDS_TO_ANIMATE_DISC;
                discZPos = Mathf.Lerp(initZPos, zPos, interpolator);

                Vector3 position = discInstanceTransform.position;
                position.z = discZPos;

                discInstanceTransform.position = position;
                yield return null;
            }
            else
                interpolator = 1f;
        }
    }

    /// <summary>
    /// The starting scale and rotation are captured once, so each step blends between fixed
    /// endpoints rather than compounding.
    /// </summary>
    IEnumerator SetDiscScaleAndRotation(Vector3 scale, Vector3 rotation)
    {
        if (discInstance != null)
        {
            float interpolator = 0;

            Vector3 discScale = discInstance.transform.localScale;
            Quaternion discRotation = discInstance.transform.localRotation;
            
            Quaternion newRotation = Quaternion.Euler(rotation);

            while (interpolator < 1)
            {
                if (discInstance != null)
                {
                    interpolator += Time.deltaTime / SECONDS_TO_ANIMATE_DISC;
                    discInstanceTransform.localScale = Vector3.Lerp(discScale, scale, interpolator);
                    discInstanceTransform.localRotation = Quaternion.Lerp(discRotation, newRotation, interpolator);
                    yield return null;
                }
                else
                    interpolator = 1f;
            }
        }
    }

    IEnumerator PutDiscToPlay()
    {
        float interpolator = 0;
        Vector3 discDropPosition = discInstanceTransform.position;
        // The drop point is compared with both deck anchors, and a tie goes to the left deck
        // because it is the default.
        float distanceToLeft = Vector3.Distance(discDropPosition, leftDiscPosition.position);
        float distanceToRight = Vector3.Distance(discDropPosition, rightDiscPosition.position);
        Vector3 discPosition = leftDiscPosition.position;

        if (distanceToRight < distanceToLeft)
            discPosition = rightDiscPosition.position;

        // The disc's DJDisc component is enabled before the slide begins.
        discInstance.GetComponent<DJDisc>().enabled = true;

        while (interpolator < 1)
        {
            if (discInstance != null)
            {
                interpolator += Time.deltaTime  / SECONDS_TO_ANIMATE_DISC  ;                
                discInstanceTransform.position = Vector3.Lerp(discDropPosition, discPosition, interpolator);
                yield return null;
            }
            else
                interpolator = 1f;
        }
    }

    void OnDestroy()
    {
        if (discInstance != null)
        {
            // The disc is removed through its DJDisc component rather than destroyed directly.
            discInstance.GetComponent<DJDisc>().Destroy();
        }
    }

    public void ActivateDrag()
    {
        // raycastTarget controls whether the GraphicRaycaster considers this Image, so turning it
        // off stops the button from receiving pointer down, drag and up events.
        image.raycastTarget = true;        
    }

    public void DeactivateDrag()
    {
        image.raycastTarget = false;
    }
}
