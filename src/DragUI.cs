using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Reusable UI drag that follows the pointer and, on release, raycasts for a target with the chosen
/// tag, optionally also checking the name.
/// </summary>
public class DragUI : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public string id;
    [HideInInspector]
    public RectTransform _t;
    public bool returnToInitialPosOnDrop;
    Vector3 initialPosition;

    public bool dropOnTarget;
    [ConditionalHide("dropOnTarget", true)]
    public string targetTag;
    [HideInInspector]
    public Action<DragUI> actionOnPointerDown;
    [HideInInspector]
    public Action<DragUI> actionOnDrag;
    PointerEventData dragEventData;
    [HideInInspector]
    public Action<DragUI> actionDroppedOnTarget;
    [HideInInspector]
    public Action<DragUI> actionDroppedOnWrongTarget;
    [HideInInspector]
    public Action<DragUI> actionOnPointerUp;
    public bool validateGameObjectName;
    [ConditionalHide("validateGameObjectName", true)]
    public string gameObjectName;
    public bool haveAnIndex;
    [ConditionalHide("haveAnIndex", true)]
    public int index;

    public float delayToPlayOptionNameClip = 0.25f;

    AudioClip pickClip;
    AudioClip dropClip;
    [HideInInspector]
    public AudioClip audioClip;

    public GraphicRaycaster m_Raycaster;
    public EventSystem m_EventSystem;

    /// <summary>
    /// Static, so it holds the name of the last target hit by any DragUI.
    /// </summary>
    public static string optionDragUsed = null; //--->Variavel que guardará o id da option selecionada

    private AudioSource audioSource;

    [HideInInspector]
    public bool forcedInitialPosition = false;
    
    [HideInInspector]
    public Vector2 lastPosition;

    [HideInInspector]
    public GameObject targetDropped;

    protected void Awake()
    {

    }

    protected virtual void Start()
    {
        _t = GetComponent<RectTransform>();
        //--------------> base.Start(); --->> SE CASO ALGUM TIPO DE DRAG HERDAR ESSA CLASSE, É NESSESÁRIO QUE COLOQUE A INSTRUÇÃO 'base.Start();' EM SEUS RESPECTIVOS MÉTODOS 'Start()'

        if(!forcedInitialPosition)
        {
            initialPosition = _t.position;

            UnityEngine.Debug.Log("position is good , lord " + this.gameObject.name);
        }


        audioSource = GetComponent<AudioSource>();

        pickClip = Resources.Load<AudioClip>("Sounds/Effects/water_pick");
        dropClip = Resources.Load<AudioClip>("Sounds/Effects/water_drop");
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // Screen pointer position is written straight to position, which only matches a canvas in
        // overlay mode.
        _t.position = eventData.position;

        dragEventData = eventData;

        //turn in action caso tenha ação do metodo dar drag
        actionOnDrag?.Invoke(this);
    }

    public void ResetPosition()
    {
        if(_t != null)
        {
            _t.position = initialPosition;
        }
    }

    public void SetInitialPosition(Vector2 initialPosition)
    {
        this.initialPosition = initialPosition;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if(pickClip != null && audioSource != null)
        {
            audioSource.clip = pickClip;
            audioSource.Play();
        }

        if(audioClip != null)
        {
            StartCoroutine(PlayOptionNameClip());
        }

        //turn in action caso tenha ação do metodo dar click
        actionOnPointerDown?.Invoke(this);
    }

    IEnumerator PlayOptionNameClip()
    {
        var delay = delayToPlayOptionNameClip;

        // The delay counts down on scaled time, so a zero time scale keeps the clip from ever
        // playing.
        while(delay > 0)
        {
            delay -= Time.deltaTime;

            yield return null;
        }

        AudioManager.instance.PlayClip(audioClip);
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        lastPosition = eventData.position;

        if (dropClip != null && audioSource != null)
        {
            audioSource.clip = dropClip;
            audioSource.Play();
        }

        var hittedCorrectPlace = false;

        if (dropOnTarget)
        {
            //Create a list of Raycast Results
            List<RaycastResult> results = new List<RaycastResult>();
            //Raycast using the Graphics Raycaster and mouse click position
            m_Raycaster.Raycast(eventData, results);

            //For every result returned, output the name of the GameObject on the Canvas hit by the Ray
            foreach (RaycastResult result in results)
            {
                Debug.Log("Hit " + result.gameObject.name);


                // Any tagged hit records optionDragUsed and targetDropped, even when the later
                // name check rejects it.
                if (result.gameObject.tag.Equals(targetTag))
                {
                    UnityEngine.Debug.Log("Dropped on target");
                    hittedCorrectPlace = true;
                    optionDragUsed = result.gameObject.name;
                    targetDropped = result.gameObject;


                    if (validateGameObjectName)
                    {
                        // With name checking, only a hit whose name matches counts; each tagged
                        // hit with another name fires the wrong-target action before the loop
                        // moves on.
                        hittedCorrectPlace = false;
                        Debug.Log(result.gameObject.name);
                        Debug.Log(gameObjectName);

                        if (result.gameObject.name == gameObjectName)
                        {
                            UnityEngine.Debug.Log("Dropped on target gameObject name");
                            hittedCorrectPlace = true;


                            break;
                        }
                    }

                    if (!hittedCorrectPlace)
                    {
                        //turn in action caso tenha ação do metodo dar dropar num lugar errado
                        actionDroppedOnWrongTarget?.Invoke(this);
                    }
                }
            }

            if (hittedCorrectPlace)
            {
                //turn in action caso tenha ação do metodo dar dropar num lugar certo
                actionDroppedOnTarget?.Invoke(this);
            }
        }

        // A correct drop leaves the item where it was released; every other release returns it
        // when returnToInitialPosOnDrop is set.
        if (returnToInitialPosOnDrop && !hittedCorrectPlace)
        {
            UnityEngine.Debug.Log("Returning to initial position");
            ResetPosition();
        }

        //turn in action caso tenha ação do metodo desapertar o click
        actionOnPointerUp?.Invoke(this);
    }

    /// <summary>
    /// Uses the last drag event, so results are empty or stale until the item has been dragged; if
    /// it never was, the raycast gets no event data.
    /// </summary>
    public List<GameObject> GetRaycastResults()
    {
        //Create a list of Raycast Results
        List<RaycastResult> results = new List<RaycastResult>();
        
        //Raycast using the Graphics Raycaster and mouse click position
        m_Raycaster.Raycast(dragEventData, results);

        return results.Select(result => result.gameObject).ToList();
    }
}
