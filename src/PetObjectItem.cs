/*
 * Lets the user grab, drag and throw a pet item, and lets the pet carry, nest or destroy it.
 * OnMouseDown, OnMouseDrag and OnMouseUp run in that order. They make the rigidbody kinematic
 * while the item follows the pointer, sample recent positions, and on release apply an impulse and
 * tell PetsManager to have the pet follow the item. PutInMouth, Nest, Release and DestroyItem are
 * called from outside to reparent, hide or remove the item. UserInteraction, the interaction flag
 * and the saved rotation trot tie these paths together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetObjectItem : MonoBehaviour 
{
    public enum STARTS_IN { none, mouth, neck, headtop }

    [Header("Behaviour Settings")]
    public bool isInteractable = true;
    public bool canBeLaunched = true;
    public bool allowMultipleInstances = true;
    public bool launched;
    public bool houseBehaviour;
    public bool indestructible;
    public bool destroyIfOtherItemIsUsed;

    [Header("Drag Settings")]
    public Vector3 onDragRotation = Vector3.zero;

    [Header("Base Settings")]
    public string referenceItemName = "";
    public List<PetItemSound> soundList = new List<PetItemSound>();
    public Vector3 spawnAt;
    public Vector3 inMouthRotation;
    [Range(0.0f, 100.0f)]
    public float radiusOfDetection;
    public float destroyDelayTime;

    [Header("On Init Settings")]
    public STARTS_IN startsIn;
    public Vector3 nestPosition = Vector3.zero;
    public Vector3 nestRotation = Vector3.zero;
    

    [Header("On Reached Settings")]
    public bool putInMouth;
    public bool destroyIfReachedByPet;
    public bool doAnimationOnReached;
    public bool lookUserOnReached;
    public bool loopHitOnReached;

    [Header("On Return Settings")]
    public bool returnToUserOnCatch;
    public bool destroyIfReturnedToOwner;
    public bool doAnimationOnReturned;
    public bool lookUserOnReturned;
    [HideInInspector]
    public bool wasUsed;

    [Header("Nesting Settings")]
    public bool objectNest;
    public bool restoreOnEndDrag;

    Vector3 userPosition = Vector3.zero;    
    /// <summary>
    /// Gates all three mouse handlers; UserInteraction(false) clears it while the item sits in the
    /// pet's mouth, and UserInteraction(true) sets it again.
    /// </summary>
    bool interaction = true;
    private Rigidbody rb;
    private Collider col;
    private bool selectedItem = false;
    /// <summary>
    /// Drag position sampled at most every 0.1 s; on release, the throw direction runs from this
    /// older point to the current position.
    /// </summary>
    Vector3 lastPositionOnDrag;
    float saveLastPositionTime;
    /// <summary>
    /// Base object name; a "_drag" suffix is added to it while dragging and removed on release.
    /// </summary>
    string tname;
    /// <summary>
    /// Local rotation to restore after a drag that used onDragRotation; the Nest overloads update
    /// it so a restore returns to the nested pose.
    /// </summary>
    Vector3 trot;

    [HideInInspector]
    public PetItem petItem;

    public bool SelectedItem { get => selectedItem; set => selectedItem = value; }

    private void Awake()
    {        
        rb = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();
        tname = string.IsNullOrEmpty(referenceItemName) ? "no_name_item" : referenceItemName;
        trot = transform.localRotation.eulerAngles;
    }

    // Start is called before the first frame update
    void Start()
    {
        interaction = true;
    }

    private void OnMouseDown()
    {
        if (!isInteractable)
            return;
        if (!interaction)
            return;

        PetsManager.instance.PlaySound("effect_item_grab", true);
        SelectedItem = true;
        // Kinematic so gravity and collisions do not fight the position set each drag frame;
        // OnMouseUp turns physics back on.
        rb.isKinematic = true;
        
        wasUsed = true;

        PetsManager.instance.SetGyro(false);
        PetCameraWalker.instance.canWalk = false;
    }

    #region Getting Things Dirty
    private void OnMouseDrag()
    {

        if (!isInteractable)
            return;
        if (!interaction)
            return;

        // The suffixed name is what Poo.OnTriggerEnter compares against, so an item whose
        // referenceItemName is "pet_all_shovel" cleans poo only while being dragged.
        transform.name = tname + "_drag";
        // A zero vector means "keep the current rotation", so zero cannot be used as a real drag
        // rotation.
        if (onDragRotation != Vector3.zero)
        {
            transform.localRotation = Quaternion.Euler(onDragRotation);
        }
        
        // The z value is the distance in front of the camera, so ScreenToWorldPoint places the
        // item on a plane at that depth under the finger or mouse.
        var distance = PetsManager.instance.inARMode ? PetsManager.instance.itemsDistanceAR : PetsManager.instance.itemsDistanceVR;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            userPosition = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, distance);
        else
            userPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);


        Vector3 objPosition = Camera.main.ScreenToWorldPoint(userPosition);
        transform.position = objPosition;

        // With a 0.1 s interval, a drag lasting 0.35 s stores positions at about 0, 0.1, 0.2 and
        // 0.3 s, so the last sample is at most about 0.1 s old.
        if (Time.time > saveLastPositionTime)
        {
            lastPositionOnDrag = objPosition;
            saveLastPositionTime = Time.time + 0.1f;
        }

        PetsManager.instance.PetItemDragFollow(this);
    }

    private void OnMouseUp()
    {

        if (!isInteractable)
            return;
        if (!interaction)
            return;

        transform.name = tname;
        if (onDragRotation != Vector3.zero)
        {
            transform.localRotation = Quaternion.Euler(trot);
        }

        SelectedItem = false;
        rb.isKinematic = false;

        if (canBeLaunched)
        {
            PetsManager.instance.PlaySound("effect_item_trow", true);

            // Normalized, so the throw strength does not depend on how fast the user dragged, only
            // on the direction.
            Vector3 forcedDirection = (transform.position - lastPositionOnDrag).normalized;
            float mass = 1;

            if (mass < 1)
            {
                rb.mass = (0.5f);
            }

            if (forcedDirection.magnitude < 0.1f)
            {
                forcedDirection = (transform.position * 2 - lastPositionOnDrag).normalized;
            }

            // With mass 1, the impulse is always 5 along the unit direction, for example (0, 0.6,
            // 0.8) becomes (0, 3, 4).
            Vector3 finalAcceleration = forcedDirection * (5f) * mass;
            rb.AddForce(finalAcceleration, ForceMode.Impulse);

            PetsManager.instance.PetItemStartFollow(this);
        }

        // Puts the item back at its nest pose relative to its current parent, but only when
        // nesting and restoring are both enabled.
        if (objectNest)
        {
            if (restoreOnEndDrag)
            {
                Nest();
            }
        }

        PetsManager.instance.SetGyro(true);
        PetCameraWalker.instance.canWalk = true;

        // Runs only on the first release. The item class picks the indicator: TOY uses index 0,
        // FOOD index 1 and ENERGY index 2. Other classes leave lastPetValueIndicator unchanged.
        if (!launched)
        {
            launched = true;
            switch (petItem.classPetItem)
            {
                case ClassPetItem.ENERGY: PetsManager.instance.lastPetValueIndicator = PetsManager.instance.petView.uIPetValueIndicators[2]; break;
                case ClassPetItem.FOOD: PetsManager.instance.lastPetValueIndicator = PetsManager.instance.petView.uIPetValueIndicators[1]; break;
                case ClassPetItem.TOY: PetsManager.instance.lastPetValueIndicator = PetsManager.instance.petView.uIPetValueIndicators[0]; break;
            }
            if (PetsManager.instance.lastPetValueIndicator != null)
                PetsManager.instance.lastPetValueIndicator.DoneItem();
        }

    }

    /// <summary>
    /// Disabling also makes the body kinematic, so a parented item rides with the pet's mouth
    /// without physics pulling it away.
    /// </summary>
    private void UserInteraction(bool enabled)
    {
        col.enabled = enabled;
        rb.isKinematic = !enabled;
        interaction = enabled;
    }
    #endregion

    #region Going inside Pet
    public void PutInMouth(Transform parentPetMouth)
    {
        UserInteraction(false);
        transform.SetParent(parentPetMouth);
        transform.localPosition = Vector3.zero;
        // The item sits exactly at the mouth anchor, with its orientation given by
        // inMouthRotation.
        transform.localRotation = Quaternion.Euler(inMouthRotation);

        foreach (PetItemSound ps in soundList)
        {
            if (ps.category == PetItemSound.SOUND_CATEGORY.PET_MOUTH)
            {
                PetsManager.instance.PlaySound(ps.soundName, true);
            }
        }

        // Items that the pet does not bring back are dropped again after the delay in
        // ReleaseOfMouthCR.
        if (!returnToUserOnCatch)
        {
            ReleaseOfMouth();
        }
    }

    public void ReleaseOfMouth()
    {
        StartCoroutine("ReleaseOfMouthCR");
    }

    public void HitWithPet()
    {
        rb.AddForce(Vector3.up, ForceMode.Impulse);
        foreach (PetItemSound ps in soundList)
        {
            if (ps.category == PetItemSound.SOUND_CATEGORY.PET_HIT)
            {
                PetsManager.instance.PlaySound(ps.soundName, true);
            }
        }
    }

    /// <summary>
    /// Waits 5 seconds, then re-enables physics and input and unparents the item, so it falls from
    /// where the mouth was.
    /// </summary>
    IEnumerator ReleaseOfMouthCR()
    {
        yield return new WaitForSeconds(5);
        UserInteraction(true);
        transform.SetParent(null);
    }
    #endregion

    #region Destroy
    public void DestroyItem()
    {
        // A positive destroyDelayTime defers Kill through a coroutine; zero or a negative value
        // kills at once.
        if (destroyDelayTime > 0)
        {
            StartCoroutine(DestroyItemCR());            
        }
        else
        {
            Kill();
        }
    }

    IEnumerator DestroyItemCR()
    {
        yield return new WaitForSeconds(destroyDelayTime);
        Kill();
    }

    void Kill()
    {
        // The single shared destroy effect is moved to this item before playing, so only one
        // destruction effect shows at a time.
        PetsManager.instance.fxItemDestroy.transform.position = transform.position; 
        PetsManager.instance.fxItemDestroy.Play();
        // The destroy sound is looked up by the item's reference name.
        PetsManager.instance.PlaySound(referenceItemName, false);
        Destroy(gameObject);
    } 
    #endregion

    #region Nesting
    /// <summary>
    /// Attaches the item to the mouth, neck or head anchor of the given pet and then shows it. With
    /// STARTS_IN.none the parent and pose are left as they were.
    /// </summary>
    public void Nest(PetObject petActiveInWorld)
    {        
        Debug.Log("<pet> >> Nest - " + petActiveInWorld.name);
        switch (startsIn)
        {
            case STARTS_IN.mouth:
                transform.SetParent(petActiveInWorld.mouthPoint);
                break;
            case STARTS_IN.neck:                
                transform.SetParent(petActiveInWorld.neckPoint);
                break;
            case STARTS_IN.headtop:
                transform.SetParent(petActiveInWorld.headPoint);
                break;
        }

        if (startsIn != STARTS_IN.none)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.Euler(0, 0, 0);
            // Scaled by the pet's costume modifier so worn items match the pet's size.
            transform.localScale = Vector3.one * petActiveInWorld.scaleModifierForCostumes;
        }

        trot = transform.localRotation.eulerAngles;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Parents the item to any transform and applies the inspector nest pose; rotation is set
    /// before position, and both are local to the new parent.
    /// </summary>
    public void Nest(Transform t)
    {
        transform.SetParent(t);
        transform.localRotation = Quaternion.Euler(nestRotation);
        transform.localPosition = nestPosition;
        trot = transform.localRotation.eulerAngles;
    }

    /// <summary>
    /// Re-applies the nest pose without changing the parent, as used after a drag ends.
    /// </summary>
    public void Nest()
    {
        transform.localRotation = Quaternion.Euler(nestRotation);
        transform.localPosition = nestPosition;
        trot = transform.localRotation.eulerAngles;
    }

    /// <summary>
    /// Detaches the item and hides it without destroying it.
    /// </summary>
    public void Release()
    {
        transform.SetParent(null);
        gameObject.SetActive(false);
    }
    #endregion
}

/// <summary>
/// Pairs a sound name with the moment it plays; this class plays PET_MOUTH entries in PutInMouth
/// and PET_HIT entries in HitWithPet.
/// </summary>
[System.Serializable]
public class PetItemSound
{
    public enum SOUND_CATEGORY { USER_GRAB, USER_TROW, BOUNCE, PET_REACH, PET_MOUTH, PET_RETURN, PET_HIT }
    public string soundName;
    public SOUND_CATEGORY category;
}
