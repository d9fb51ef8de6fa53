/*
 * A waste item the player drags with the mouse toward a basket. While it is held, it follows the
 * pointer on screen, and its camera depth eases toward the basket's depth over movementDuration.
 * Its scale is recomputed from its distance to the basket. On release, CompleteInterpolation
 * finishes that depth easing and hands the body back to physics with high drag. LateUpdate then
 * sees it fall to basket height, parents it to the basket and raises onCollected once.
 * DisableFalling freezes the body and disables the component once it has stopped falling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragWasteObject : MonoBehaviour
{
    private Rigidbody _rigidbody; // Reference to the object's rigidbody
    private Transform t; // Reference to the transform of the object
    private Vector3 originalScale; // Original scale of the object
    private Camera cam; // Main camera of the scene
    private bool dropped = false; // Whether the object has been dropped or not

    public float movementDuration = 0.5f; // Duration of the movement when the object is dropped
    public float dragValueOnDrop = 30;
    /// <summary>
    /// Scale gain per unit of distance ratio: at 10 units from the basket with maxDistance 50,
    /// scaleValueByDistance gives 10 / 50 * 50 = 10, so the object is drawn at 11 times its
    /// original scale.
    /// </summary>
    private float scaleMultiplier = 50;
    private float maxDistance = 50;
    public Transform basket; // Reference to the basket transform

    private bool canDrag = true; // Whether the object can be dragged or not

    public System.Action<GameObject> onCollected;
    /// <summary>
    /// Guards onCollected so it fires at most once, whether it is raised on release (waste on an
    /// animal) or on landing in the basket.
    /// </summary>
    private bool onCollectedInvoked;

    public WasteType wasteType = WasteType.PLASTIC; // Type of waste this object is
    
    private AudioClip pickClip;
    private AudioClip dropClip;
    private AudioClip[] hitClips;
    /// <summary>
    /// Seconds that must pass between two hit sounds from this object.
    /// </summary>
    private float delayToPlaySameHitAgain = 10;
    private float lastHitPlayedTime;

    //Tutorial
    public GameObject highlight;

    [Header("Fixed Scale")]
    public bool isWasteOnAnimal;
    [ConditionalHide("isWasteOnAnimal", true)]
    public Vector3 scaleOnBasket;
    /// <summary>
    /// Distance captured in Start, so that the waste-on-animal scale formula returns the starting
    /// scale at this distance.
    /// </summary>
    private float initialDistanceToBasket;
    private Vector3 scaleDiffToBasket;

    #region Lifecycle
    private void Awake()
    {
        t = transform;
        _rigidbody = GetComponent<Rigidbody>();
        originalScale = t.localScale;

        cam = Camera.main;
    }

    private bool initialized;
    public System.Action wasteOverBasket; // Callback function to be called when the object is dropped onto the basket

    /// <summary>
    /// First child sphere collider found in Start. Its radius is tripled there and set back to the
    /// stored value when the object is released.
    /// </summary>
    SphereCollider m_sphereCollider;
    float sphereColliderInitialRad;

    // Start is called before the first frame update
    void Start()
    {
        pickClip = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/water_pick", "water_pick");
        dropClip = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/water_drop", "water_drop");
        
        // Chooses three hit clips for glass or metal. Plastic gets an empty array, so
        // OnCollisionEnter plays nothing for it.
        switch (wasteType)
        {
            case WasteType.GLASS:
                hitClips = new AudioClip[3];
                hitClips[0] = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/waters", "underwater_glass_1");
                hitClips[1] = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/waters", "underwater_glass_2");
                hitClips[2] = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/waters", "underwater_glass_3");
                break;
            
            case WasteType.METAL:
                hitClips = new AudioClip[3];
                hitClips[0] = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/waters", "underwater_metal_1");
                hitClips[1] = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/waters", "underwater_metal_2");
                hitClips[2] = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/waters", "underwater_metal_3");
                break;
            
            case WasteType.PLASTIC:
                hitClips = new AudioClip[0];
                break;
        }

        // Needs basket to be assigned before Start, because distanceToBasket reads its position.
        if (isWasteOnAnimal)
        {
            initialDistanceToBasket = distanceToBasket();
            scaleDiffToBasket = t.localScale - scaleOnBasket;
        }

        // Stops at the first direct child that has a SphereCollider. Deeper descendants are not
        // searched.
        foreach (Transform child in transform)
        {
            var sphereCollider = child.GetComponent<SphereCollider>();
            if (sphereCollider != null)
            {
                m_sphereCollider = sphereCollider;
                break;
            }
        }

        if(m_sphereCollider != null)
        {
            sphereColliderInitialRad = m_sphereCollider.radius;
            m_sphereCollider.radius = sphereColliderInitialRad*3;
        }

        initialized = true;
    }

    #endregion

    #region Scale
    private float distanceToBasket()
    {
        return Vector3.Distance(t.position, basket.position);
    }

    private float scaleValueByDistance()
    {
        return Mathf.Abs(distanceToBasket() / maxDistance * scaleMultiplier);
    }

    public void RefreshScale()
    {
        if (!isWasteOnAnimal)
        {
            // Scale grows linearly with distance and equals originalScale only when the object
            // sits exactly at the basket.
            t.localScale = originalScale + originalScale * scaleValueByDistance();
        }
        else
        {
            // Linear blend: at initialDistanceToBasket this gives scaleOnBasket plus the full
            // difference, and at distance zero it gives scaleOnBasket.
            t.localScale = scaleOnBasket + scaleDiffToBasket * (distanceToBasket() / initialDistanceToBasket);
        }
    }
    #endregion

    private bool isDragging;
    private float interpolator;
    private Vector3 lastInputPos;


    // OnMouseDown is called when the user has pressed the mouse button while
    // over the GUIElement or Collider.
    void OnMouseDown()
    {
        // Presses are ignored before Start has run, or after DisableDrag.
        if (!initialized || !canDrag) return;
        AudioManager.instance.PlayClip(pickClip);
        
        isDragging = true;
        // Kinematic, so physics does not fight the position that LateUpdate writes every frame.
        _rigidbody.isKinematic = true;
        if (isWasteOnAnimal)
        {
            t.SetParent(cam.transform);
            // Re-measured at pickup, because the object may have been scaled while parented
            // elsewhere.
            scaleDiffToBasket = t.localScale - scaleOnBasket;
        }

        //Tutorial
        highlight.SetActive(false);
    }

    // OnMouseUp is called when the user has released the mouse button.
    void OnMouseUp()
    {
        if (!initialized || !canDrag || !isDragging) return;
        AudioManager.instance.PlayClip(dropClip);
        
        isDragging = false;
        // Once dropped is set in LateUpdate, release no longer starts the finishing interpolation.
        if (!dropped)
        {
            StartCoroutine(CompleteInterpolation());
            if (m_sphereCollider != null)
                m_sphereCollider.radius = sphereColliderInitialRad;
        }

        // Waste on an animal counts as collected as soon as it is let go, even before it reaches
        // the basket.
        if (isWasteOnAnimal && !onCollectedInvoked)
        {
            onCollected(gameObject);
            onCollectedInvoked = true;
            if (m_sphereCollider != null)
                m_sphereCollider.radius = sphereColliderInitialRad;
        }
    }

    // LateUpdate is called every frame, if the Behaviour is enabled,
    // but after all Updates have finished.
    void LateUpdate()
    {
        if (initialized)
        {
            // Update the object's position and scale based on mouse input and basket position
            if (isDragging && !dropped)
            {
                // With movementDuration 0.5 at 60 frames per second, each frame adds 1/30, so the
                // depth reaches the basket's after about 30 frames of dragging.
                if (interpolator < 1)
                {
                    interpolator += Time.deltaTime / movementDuration;
                }
                else
                {
                    // Once the interpolation is complete, this callback runs on every frame for as
                    // long as the item is still held.
                    if (wasteOverBasket != null) wasteOverBasket();
                }

                // Screen-space z is the depth in front of the camera. Each frame blends from the
                // object's current depth, so the depth closes in on the basket's depth step by
                // step.
                var inputDistanceToCam = cam.WorldToScreenPoint(t.position).z;
                var basketDistaceToCam = cam.WorldToScreenPoint(basket.position).z;

                float interpolatedZ = Mathf.Lerp(inputDistanceToCam, basketDistaceToCam, interpolator);
                // Keeps the pointer's x and y with the blended depth. CompleteInterpolation later
                // reuses this value after release.
                lastInputPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, interpolatedZ);

                Vector3 pointerWorldPos = cam.ScreenToWorldPoint(lastInputPos);
                Debug.Log(lastInputPos);

                t.position = pointerWorldPos;
                RefreshScale();
            }

            // If the object has reached the basket's height and hasn't been dropped yet, drop it
            if (interpolator >= 1 && t.position.y <= basket.position.y && !dropped)
            {
                // This also fires while the item is still held. Setting dropped stops LateUpdate
                // from following the pointer and stops release from starting
                // CompleteInterpolation.
                dropped = true;
                _rigidbody.isKinematic = false;
                _rigidbody.drag = dragValueOnDrop;
                // Parenting to the basket makes the waste move with it once collected.
                t.SetParent(basket);
                _rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

                if (!onCollectedInvoked)
                {
                    onCollected(gameObject);
                    onCollectedInvoked = true;
                }

                // The stored enumerator ensures that DisableFalling is started only once.
                if(disablingFalling == null)
                {
                    disablingFalling = DisableFalling();
                    StartCoroutine(disablingFalling);
                }
            }

            // Waste on an animal keeps rescaling while it stays above the basket, including after
            // release.
            if (isWasteOnAnimal && t.position.y > basket.position.y)
            {
                RefreshScale();
            }
        }
    }

    IEnumerator CompleteInterpolation()
    {
        var droppedPos = t.position;
        // Other waste is parented to the camera so it keeps its place in view while the last part
        // of the move runs.
        if (!isWasteOnAnimal)
        {
            t.SetParent(cam.transform);
        }
        // Starts from the current interpolator value. If the drag already reached 1, the loop is
        // skipped and physics is released at once.
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime / movementDuration;

            // The target is the last pointer position projected at the basket's depth, recomputed
            // each frame in case the basket or camera moves.
            lastInputPos.z = cam.WorldToScreenPoint(basket.position).z;

            Vector3 pointerWorldPos = cam.ScreenToWorldPoint(lastInputPos);

            t.position = Vector3.Lerp(droppedPos, pointerWorldPos, interpolator);
            RefreshScale();

            yield return null;
        }

        // The body becomes dynamic here, and high drag slows its fall toward the basket.
        _rigidbody.isKinematic = false;
        _rigidbody.drag = dragValueOnDrop;

        if (wasteOverBasket != null) wasteOverBasket();
    }

    public void EnableDrag()
    {
        canDrag = true;
    }

    public void DisableDrag()
    {
        canDrag = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag.Equals("Waste"))
        {
            // A zero time means no hit sound has played yet. After that, at most one hit sound
            // plays every delayToPlaySameHitAgain seconds.
            if (lastHitPlayedTime == 0 || (Time.time - lastHitPlayedTime) > delayToPlaySameHitAgain)
            {
                lastHitPlayedTime = Time.time;
                // Random.Range with integer bounds excludes the upper bound, so every index is
                // valid.
                if(hitClips != null && hitClips.Length > 0)
                    AudioManager.instance.PlayClip(hitClips[UnityEngine.Random.Range(0, hitClips.Length)]);
            }
        }
        Debug.Log("Collision Enter: " + collision.gameObject.tag);
        // Hitting an obstacle acts like a release. OnMouseUp returns early if the item is not
        // being dragged.
        if (collision.gameObject.tag == "OBSTACLE")
        {
            this.OnMouseUp();
        }
    }

    IEnumerator disablingFalling;

    IEnumerator DisableFalling()
    {
        // The one-second wait gives the freshly released body time to start falling before its
        // velocity is checked.
        yield return new WaitForSeconds(1);
        while (_rigidbody.velocity.y < 0)
        {
            Debug.Log("Velocity Y: " + _rigidbody.velocity.y);

            yield return null;
        }

        Debug.Log("Rigidbody disabled");
        // Disabling the component stops LateUpdate, so the item stays where it settled.
        _rigidbody.isKinematic = true;
        this.enabled = false;
    }
}
