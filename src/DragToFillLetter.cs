/*
 * Lets a player drag a token onto free target points of a letter, placing either the token itself
 * or a randomly chosen prefab on the nearest free point while a fresh copy takes the token's place
 * at its start position. Mouse handlers start a drag only when no UI graphic lies under the
 * pointer, give the token a random tilt while it is held, keep it from going below its start
 * height and keep a ground shadow in step. The drop is handled by OnHitElement, which Start wires
 * into the base class's onHitElementAction. Placement is counted on the point's LetterToFill, and
 * repeat limits and hints are delegated to fillLetterWithElementsDynamic. Start expects scene
 * objects named "Canvas" and "EventSystem".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DragToFillLetter : Drag2DWithAction
{
    /// <summary>
    /// Compared with "PAINT_BRUSH" when choosing prefabs to drop, and passed to ValidateRepetitions
    /// on every drop that finds a free point.
    /// </summary>
    public string id;
    /// <summary>
    /// Matched as a string against each hit collider's tag, so the enum name must equal the scene
    /// tag exactly.
    /// </summary>
    public Tags elementToHitTag;

    List<PolygonCollider2D> colliders = new List<PolygonCollider2D>();
    
    private FillHorizontalChild fillHorizontalChild;
    public bool dropElement;
    [ConditionalHide("dropElement", true)]
    public string elementsToDropPath;

    public Transform shadow;
    private SpriteRenderer shadowSprite;
    private Color shadowColor;
    /// <summary>
    /// Height above initPos, in world units, over which the shadow fades and shrinks: at 2 units
    /// the percentage is 0.5, alpha 0.0625 and scale half the resting scale.
    /// </summary>
    private float shadowOpacityThreshold = 4;
    private float shadowDistancePercentage;
    private float shadowOpacity;
    [HideInInspector]
    public Vector3 shadowInitScale;
    Vector3 shadowPos;

    public Action onMissDrop;
    public Action onSuccessDrop;

    private RememberShake shakeScr;
    private Animator animator;

    private ElementsToDrag elementsToDrag;
    
    public FillLetterWithElementsDynamic fillLetterWithElementsDynamic;

    GraphicRaycaster m_Raycaster;

    PointerEventData m_PointerEventData;

    protected bool canDrag;

    EventSystem m_EventSystem;

    /// <summary>
    /// RotateOnClick picks a random tilt target between -maxDegrees and maxDegrees.
    /// </summary>
    float maxDegrees = 90f;

    /// <summary>
    /// Kept so OnMouseUp can stop the same coroutine that OnMouseDown started.
    /// </summary>
    IEnumerator rotate;
    
    /// <summary>
    /// Any of these lookups may return null; shakeScr and animator are null-checked before use,
    /// while elementsToDrag is used directly when a drop exceeds the repetition limit.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        fillHorizontalChild = GetComponent<FillHorizontalChild>();

        shakeScr = GetComponent<RememberShake>();

        animator = GetComponent<Animator>();

        elementsToDrag = GetComponentInParent<ElementsToDrag>();

    }
    
    protected override void Start()
    {
        base.Start();
        
        InitActions();
        
        InitColliders();

        InitShadowValues();

        fillLetterWithElementsDynamic.PrepareDropHintCountdown(this);

        GameObject m_CanvasObject = GameObject.Find("Canvas");
        m_Raycaster = m_CanvasObject.GetComponent<GraphicRaycaster>();

        GameObject m_EventSystemObject = GameObject.Find("EventSystem");
        m_EventSystem = m_EventSystemObject.GetComponent<EventSystem>();

        shadowSprite = shadow.GetComponent<SpriteRenderer>();
    }

    private void InitActions()
    {
        // Replaces whatever the base class held in onHitElementAction, so drops reach
        // OnHitElement.
        onHitElementAction = () =>
        {
            Debug.LogWarning("Hitted with something.");
            OnHitElement();
        };
    }
    
    private void InitColliders()
    {
        // GetComponentsInChildren also searches this object itself, so the object's own collider
        // can be returned by both lookups.
        var currentCollider = GetComponent<PolygonCollider2D>();

        var currentChildColliders = GetComponentsInChildren<PolygonCollider2D>();

        if (currentCollider)
        {
            colliders.Add(currentCollider);
        }

        if (currentChildColliders.Length != 0)
        {
            colliders.AddRange(currentChildColliders);
        }
    }

    private void InitShadowValues()
    {
        if (shadow != null)
        {
            shadowInitScale = shadow.localScale;
        }
    }

    private void DestroyColliders()
    {
        foreach (var currentCollider in colliders)
        {
            Destroy(currentCollider);
        }
    }

    /// <summary>
    /// Resolves a drop into one of four outcomes: no tagged hits (wrong sound), tagged hits that
    /// are all in use (silent return and DroppedInFullSpace), a free point rejected by
    /// ValidateRepetitions (wrong sound and shake), or success. Among free points the nearest to
    /// the hit position wins: with free points at distances 0.8 and 0.3, the second is chosen.
    /// </summary>
    void OnHitElement()
    {
        var hittedElements = getLastHits().Where(hit => hit.collider.tag == elementToHitTag.ToString()).ToArray();

        if (hittedElements.Length > 0)
        {
            Debug.Log("Hitted with elements: " + hittedElements.Length);

            Vector3 hitPosition = GetHitPosition();
            
            LetterDraggingPoint closestLetterPoint = null; 
            // The first free point seeds closestDistance; without this flag the starting value of
            // 0 could never be beaten.
            var hasChoosenFirst = false; //Variavel exclusiva para fazer a comparação das distâncias
            float closestDistance = 0;

            for (int i = 0; i < hittedElements.Length; i++)
            {

                LetterDraggingPoint currentLetterPoint = hittedElements[i].transform.GetComponent<LetterDraggingPoint>();

                if (currentLetterPoint != null && !currentLetterPoint.inUse)
                {
                    Debug.Log(currentLetterPoint.name + " is not in use");
                    
                    if (!hasChoosenFirst)
                    {
                        closestDistance = Vector2.Distance(hittedElements[i].transform.position, hitPosition);
                        closestLetterPoint = currentLetterPoint;
                        hasChoosenFirst = true;
                    }
                    else if (Vector2.Distance(hittedElements[i].transform.position, hitPosition) < closestDistance)
                    {
                        closestDistance = Vector2.Distance(hittedElements[i].transform.position, hitPosition);
                        closestLetterPoint = currentLetterPoint;
                    }
                }
            }

            // Stays true when every tagged hit lacks a LetterDraggingPoint or is already in use.
            var missDrop = true;
            
            if (closestLetterPoint != null && !closestLetterPoint.inUse)
            {
                missDrop = false;
            }

            // Because of &&, ValidateRepetitions runs only when a free point exists.
            if (!missDrop && fillLetterWithElementsDynamic.ValidateRepetitions(id))
            {
                //DUPLICA O OBJETO ATUAL E MOVE O OBJETO REPLICADO PARA O PONTO QUE FOI ATINGIDO
                var duplicatedToken = Instantiate(gameObject, initPos, initRotation, _transform.parent);
                // The copy is created under the same parent at the start pose and then given
                // initLocalPos, so a new token waits in the tray while this instance goes to the
                // point.
                duplicatedToken.transform.localPosition = initLocalPos;

                var currentDragToFillLetterScr = duplicatedToken.GetComponent<DragToFillLetter>();
                // The copy's UpdateShadow can run before its Start, so it is given the resting
                // shadow scale first.
                currentDragToFillLetterScr.shadowInitScale = shadowInitScale;
                currentDragToFillLetterScr.UpdateShadow();
                
                // BLOQUEIA O PONTO PARA OUTROS ATINGIREM
                var hittedLetterPointTransform = closestLetterPoint.transform;
                // Marked before placement so later drops skip this point in the nearest-point
                // search.
                closestLetterPoint.inUse = true;
            
                if (dropElement)
                {
                    CreateElementToDrop(hittedLetterPointTransform);
                }
                else
                {
                    MoveToLetterPoint(hittedLetterPointTransform);
                }
                
                // The LetterToFill is found upward from the point, not from this token.
                hittedLetterPointTransform.GetComponentInParent<LetterToFill>().AddFilledPoint();
            
                // Removed from this instance only; the copy made above keeps its own shake script
                // and animator.
                if (shakeScr != null)
                {
                    Destroy(shakeScr);
                }

                if (animator != null)
                {
                    Destroy(animator);
                }

                //invoca método caso tenha ação vinculada em caso do sucesso com o drop
                onSuccessDrop?.Invoke();
            }
            else 
            {
                if (missDrop)
                {
                    // Passing null makes ReturnToInitialPos leave droppedWrongSpace unchanged.
                    ReturnToInitialPos(null);
                    
                    fillLetterWithElementsDynamic.DroppedInFullSpace();

                    Debug.Log("SAME TAG");
                }
                else
                {
                    ReturnToInitialPos("WRONG_SOUND");
                    
                    Debug.Log("REPEATED MAX TRIES");

                    elementsToDrag.ShakeAvailableElements(shakeScr);   
                }
            }
            
        }
        else
        {
            ReturnToInitialPos("WRONG_SOUND");
            
            Debug.Log("NOT THE LETTER");
        }
    }

    /// <summary>
    /// Shrinks the token toward half its size by difficulty: scale s becomes s/2 + s/(2*difficult),
    /// so with s=1 and difficult=2 the result is 0.75, and with difficult=1 the size is unchanged.
    /// The scale is set after reparenting to the point's grandparent, so it is relative to that
    /// parent.
    /// </summary>
    private void MoveToLetterPoint(Transform hittedLetterPointTransform)
    {
        var rotation = _transform.rotation;

        var scale = _transform.localScale/2 + _transform.localScale/2/fillLetterWithElementsDynamic.difficult;
        
        _transform.parent = hittedLetterPointTransform.parent.parent;
        _transform.rotation = rotation;
        _transform.localScale = scale;

        // When the move ends, the coroutine destroys this component, leaving the GameObject at the
        // point.
        StartCoroutine(InterpolateToPosition(_transform, hittedLetterPointTransform.position));
    }

    /// <summary>
    /// Picks the prefab list in order: the asset bundle list for "PAINT_BRUSH" when an ABManager
    /// exists, else a fixed Resources path for "PAINT_BRUSH", then elementsToDropPath if the list
    /// is still empty. The copied object keeps the prefab's x and y rotation with a random z
    /// rotation, and takes the color of any RandomMaterialColor on this token. Afterwards the whole
    /// token GameObject is destroyed.
    /// </summary>
    private void CreateElementToDrop(Transform hittedLetterPointTransform)
    {
        List<GameObject> gameObjectsToDrop = new List<GameObject>();

        if (ABManager.GetInstance() != null)
        {
            if (id == "PAINT_BRUSH")
            {
                gameObjectsToDrop = ABManager.GetInstance().GetList<GameObject>("prefabs/paint_splashes");
            }
        }
        else
        {
            if (id == "PAINT_BRUSH")
            {
                // Overwrites the serialized path on this instance, so the fallback at the next
                // step reads the same folder.
                elementsToDropPath = "AssetBundle/Elements/Paint Splash Prefabs";
                gameObjectsToDrop = Resources.LoadAll<GameObject>(elementsToDropPath).ToList();
            }
        }

        if ((gameObjectsToDrop == null || gameObjectsToDrop.Count == 0) && !string.IsNullOrEmpty(elementsToDropPath))
        {
            gameObjectsToDrop = Resources.LoadAll<GameObject>(elementsToDropPath).ToList();
        }

        if (gameObjectsToDrop == null || gameObjectsToDrop.Count == 0)
        {
            MoveToLetterPoint(hittedLetterPointTransform);
            return;
        }

        // Random.Range with ints excludes the upper bound, so every index is valid; with nothing
        // to drop the token itself is placed on the point instead.
        GameObject elementToDrop = gameObjectsToDrop[Random.Range(0, gameObjectsToDrop.Count)];

        var rotation = elementToDrop.transform.rotation.eulerAngles;
        
        // The int overload of Random.Range gives whole degrees from 0 to 359.
        var rotationCurrentObj = Quaternion.Euler(rotation.x, rotation.y, Random.Range(0, 360));

        var currentElementToDrop = Instantiate(elementToDrop, hittedLetterPointTransform.position, rotationCurrentObj, hittedLetterPointTransform.parent.parent);
        
        var elementToDropTransform = currentElementToDrop.transform;

        var scale = elementToDropTransform.transform.localScale/2 + elementToDropTransform.localScale/2/fillLetterWithElementsDynamic.difficult;
        
        elementToDropTransform.localScale = scale;

        StartCoroutine(InterpolateToPosition(currentElementToDrop.transform, hittedLetterPointTransform.position));

        // GetComponentInChildren also checks this object, so a color component on the token itself
        // counts.
        var randomMaterialColor = GetComponentInChildren<RandomMaterialColor>();

        if (randomMaterialColor != null)
        {
            var currentRandomMaterialColor = currentElementToDrop.AddComponent<RandomMaterialColor>();
            currentRandomMaterialColor.randomColor = false;
            currentRandomMaterialColor.SetColors(randomMaterialColor.color);
        }

        // The copy made in OnHitElement takes this token's place in the tray.
        Destroy(gameObject);
        
    }

    /// <summary>
    /// canDrag is cleared first so a press over any UI graphic blocks the base drag, the tilt and
    /// the later drag and release handling.
    /// </summary>
    protected override void OnMouseDown()
    {
        canDrag = false;
        
        m_PointerEventData = new PointerEventData(m_EventSystem);
        //Set the Pointer Event Position to that of the mouse position
        m_PointerEventData.position = Input.mousePosition;

        //Create a list of Raycast Results
        List<RaycastResult> results = new List<RaycastResult>();

        //Raycast using the Graphics Raycaster and mouse click position
        m_Raycaster.Raycast(m_PointerEventData, results);
        
        if (results.Count < 1)
        {
            canDrag = true;

            base.OnMouseDown();
            
            rotate = RotateOnClick();
            
            StartCoroutine(rotate);
        }
        
    }

    protected override void OnMouseUp()
    {
        // Only true when OnMouseDown assigned rotate, so StopCoroutine always gets the coroutine
        // from this press.
        if (canDrag)
        {
            base.OnMouseUp();
            
            StopCoroutine(rotate);
        }
    }

    /// <summary>
    /// Each frame the Slerp factor is deltaTime*1000/200, that is deltaTime*5, about 0.083 at 60
    /// fps, so the tilt covers roughly a twelfth of the remaining angle per frame until the loop
    /// condition ends it or OnMouseUp stops it.
    /// </summary>
    IEnumerator RotateOnClick()
    {
        float rotateTo = Random.Range(-maxDegrees, maxDegrees);

        var newRotation = Quaternion.Euler(_transform.rotation.eulerAngles.x, _transform.rotation.eulerAngles.y, rotateTo);
        
        while ((rotateTo > 0f && _transform.localRotation.eulerAngles.z < rotateTo) || (rotateTo < 0f && _transform.localRotation.eulerAngles.z > rotateTo))
        {
            _transform.rotation = Quaternion.Slerp(_transform.rotation, newRotation, (Time.deltaTime*1000f / 200));
            
            yield return null;
        }
        
    }
    
    /// <summary>
    /// The factor grows by deltaTime and the Lerp restarts from the current position each frame, so
    /// motion eases in and the factor reaches 1 after about one second; the loop ends within 0.1
    /// units, measured in 2D so z is ignored.
    /// </summary>
    IEnumerator InterpolateToPosition(Transform tranformToInterpolate, Vector3 newPos)
    {
        var interpolator = 0f;

        while (Vector2.Distance(tranformToInterpolate.position, newPos) > 0.1f)
        {
            interpolator += Time.deltaTime;
            _transform.position = Vector3.Lerp(tranformToInterpolate.position, newPos, interpolator);
            yield return null;
        }

        Destroy(this);
    }
    
    protected override void OnMouseDrag()
    {
        if (canDrag)
        {
            base.OnMouseDrag();

            // Keeps the token at or above its start height, so shadowDistancePercentage stays at
            // or above 0 and the shadow never grows past its resting alpha of 0.125 or its resting
            // scale.
            if (_transform.position.y < initPos.y)
            {
                _transform.position = new Vector3(_transform.position.x, initPos.y, _transform.position.z);
            }

            UpdateShadow();
        }
    }

    /// <summary>
    /// The shadow follows only the token's x, keeping its own y and z. Alpha and x/y scale fall
    /// linearly with height: at start height alpha is 0.125 with full scale; 1 unit up gives 0.25,
    /// alpha 0.09375 and 75% scale.
    /// </summary>
    private void UpdateShadow()
    {
        shadowPos = shadow.position;
        
        shadowPos.x = _transform.position.x;

        shadow.position = shadowPos;
        
        shadowDistancePercentage = (_transform.position.y - initPos.y)/shadowOpacityThreshold;
        
        shadowOpacity = 0.125f - (0.125f * shadowDistancePercentage);
        
        // UpdateShadow can run on a fresh copy before its Start has set shadowSprite, so the
        // sprite is looked up here when missing.
        if (shadowSprite == null)
        {
            shadowSprite = shadow.GetComponent<SpriteRenderer>();
        }

        shadowColor = shadowSprite.color;

        shadowColor.a = shadowOpacity;

        shadowSprite.color = shadowColor;
        
        shadow.localScale = new Vector3(shadowInitScale.x - (shadowInitScale.x*shadowDistancePercentage), shadowInitScale.y - (shadowInitScale.y*shadowDistancePercentage), shadowInitScale.z);
    }

    protected override void ReturnToInitialPos(string sound_type)
    {
        base.ReturnToInitialPos(sound_type);

        // Runs after the base call so the shadow matches the position the base leaves.
        UpdateShadow();

        if (sound_type == "WRONG_SOUND")
        {
            Debug.Log("Element dropped in wrong space");
            droppedWrongSpace = true;
        }
        else
        {
            Debug.Log("Element dropped on in use space");
        }

        //turn in action caso tenha ação do metodo ir pra trás
        onMissDrop?.Invoke();

    }

    private void OnEnable()
    {
        if (shadow != null)
        {
            shadow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shared by every token; this class only ever sets it to true, in ReturnToInitialPos with
    /// "WRONG_SOUND".
    /// </summary>
    public static bool droppedWrongSpace = false;
}
