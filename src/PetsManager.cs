/*
 * Spawns and manages the single active pet and the item objects shown around it, for both a
 * camera-driven VR view and an AR view. Awake loads pet prefabs, item prefabs sorted by class,
 * sounds and particle effects from Resources, and InstantiatePet replaces any current pet before
 * reapplying the open pet's active items through RefreshItemsActived. InstantiateItem looks up an
 * item prefab with GetPetObjectItem and spawns it with CreatePetObjectItem, which tracks the
 * newest spawn in petLastItem and itemTemp. Later calls depend on that state, so a pet must be in
 * the world before items, sounds or forwarded pet messages are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class PetsManager : MonoBehaviour
{
    public float itemsDistanceVR = 1;
    public float itemsDistanceAR;
    public PetHint petHint;

    //*** Singleton
    public static PetsManager instance;

    public Transform gyroTransform;
    public UIPetView petView;
    public UIHintVR uiHintVR;
    //***

    [Header("Variables")]
    public readonly float minLoveRequired = 50;
    public readonly float minSleepRequired = 30;
    public readonly float sleepNapTime = 15;

    [HideInInspector] public ParticleSystem fxItemDestroy;

    [HideInInspector] public ParticleSystem fxPetLove;
    [HideInInspector] public ParticleSystem fxPetTap;
    public bool inARMode;
    public float yAR;

    //***

    private GameObject[] petsPrefabs;

    // items history
    private List<PetObjectItem> itemsHistory = new List<PetObjectItem>();
    /// <summary>
    /// Inactive copies of owned costume prefabs, built once while the list is empty and then reused
    /// for every later pet.
    /// </summary>
    private List<PetObjectItem> costumeListActive = new List<PetObjectItem>();

    /// <summary>
    /// Null until InstantiatePet finds a prefab whose name matches; most public methods dereference
    /// it without checking.
    /// </summary>
    [HideInInspector] public PetObject petActiveInWorld;

    private List<PetObjectItem> toysList = new List<PetObjectItem>();
    private List<PetObjectItem> foodsList = new List<PetObjectItem>();
    private List<PetObjectItem> energyList = new List<PetObjectItem>();
    private List<PetObjectItem> costumeList = new List<PetObjectItem>();

    private List<PetItem> allPetItems = new List<PetItem>();

    private AudioClip[] petsSounds;
    [HideInInspector] public PetPoo petPoo;
    private Vector3 petLastPosition;
    /// <summary>
    /// The most recently spawned item instance; InstantiateItem uses it to decide whether the
    /// previous item is removed.
    /// </summary>
    private PetObjectItem petLastItem;

    /// <summary>
    /// Metres in front of the main camera at which pets and items are spawned.
    /// </summary>
    private float itemSpawnDistance = 1.2f;

    public LayerMask petLayer;

    [HideInInspector] public NoGyro noGyro;

    [Header("Hint icons")]
    public Texture iconHeart;

    [HideInInspector] public UIPetValueIndicator lastPetValueIndicator;

    private AudioSource audioSource;

    [HideInInspector] public Vector3 housePosition;

    /// <summary>
    /// Set by CreatePetObjectItem to the new instance, which InstantiateItem then records in
    /// itemsHistory.
    /// </summary>
    private PetObjectItem itemTemp;

    /// <summary>
    /// The singleton is assigned here, and ChildrenManager.instance must already exist because its
    /// item list is read at the end.
    /// </summary>
    private void Awake() {
        instance = this;

        audioSource = GetComponent<AudioSource>();
        petPoo = GetComponent<PetPoo>();

        petsPrefabs = Resources.LoadAll<GameObject>("Pets/Prefabs/Pets");
        GameObject[] foods = Resources.LoadAll<GameObject>("Pets/Prefabs/Items/Food");
        GameObject[] toys = Resources.LoadAll<GameObject>("Pets/Prefabs/Items/Toys");
        GameObject[] energy = Resources.LoadAll<GameObject>("Pets/Prefabs/Items/Energy");
        GameObject[] costumes = Resources.LoadAll<GameObject>("Pets/Prefabs/Items/Costumes");

        petsSounds = Resources.LoadAll<AudioClip>("Pets/Sounds");

        ParticleSystem refFXTemp = Resources.Load<ParticleSystem>("Pets/Prefabs/FX_item_destroy");
        fxItemDestroy = Instantiate(refFXTemp);

        refFXTemp = Resources.Load<ParticleSystem>("Pets/Prefabs/FX_pet_love");
        fxPetLove = Instantiate(refFXTemp);

        refFXTemp = Resources.Load<ParticleSystem>("Pets/Prefabs/FX_tap_pet");
        fxPetTap = Instantiate(refFXTemp);

        refFXTemp = null;

        // Each prefab is stored by its PetObjectItem component, so lookups compare
        // referenceItemName instead of the GameObject name.
        foreach(GameObject g in toys) {
            Debug.Log(g.name);
            PetObjectItem temp = g.GetComponent<PetObjectItem>();
            toysList.Add(temp);
        }
        foreach(GameObject g in foods) {
            PetObjectItem temp = g.GetComponent<PetObjectItem>();
            foodsList.Add(temp);
        }
        foreach(GameObject g in energy) {
            PetObjectItem temp = g.GetComponent<PetObjectItem>();
            energyList.Add(temp);
        }
        foreach(GameObject g in costumes) {
            PetObjectItem temp = g.GetComponent<PetObjectItem>();
            costumeList.Add(temp);
        }

        allPetItems = ChildrenManager.instance.GetAllPetItems();
    }

    /// <summary>
    /// AR places the pet at (0, 0, 1) with a default rotation; VR shows the hint and then spawns
    /// the pet in front of the camera.
    /// </summary>
    private void Start() {
        if(!inARMode) {
            uiHintVR.Show();
            InstantiatePet();
        }
        else {
            InstantiatePet(GetCurrentPet(), new Vector3(0, 0, 1), default);
        }
    }

    /// <summary>
    /// Caches the pet position so the next InstantiatePet starts from where the old pet was, and
    /// keeps looking for a NoGyro until one turns up on gyroTransform.
    /// </summary>
    private void Update() {
        if(petActiveInWorld != null) petLastPosition = petActiveInWorld.transform.position;

        if(noGyro == null && gyroTransform != null)
            noGyro = gyroTransform.GetComponent<NoGyro>();
    }

    /// <summary>
    /// Falls back to "pet_dog_1" when API.disconnect is set; otherwise it takes the open pet's type
    /// name, and either way that name is what gets returned.
    /// </summary>
    public string GetCurrentPet() {
        string petPrefabNameDefault = "pet_dog_1";

        if(!API.disconnect) petPrefabNameDefault = ChildrenManager.instance.currentOpenPet.petType.name;

        foreach(GameObject pet in petsPrefabs) {
            if(pet.name == petPrefabNameDefault) {
                return pet.name;
            }
        }

        return petPrefabNameDefault;
    }

    /// <summary>
    /// When connected to the back end, the argument is overridden by the open pet's type name, so
    /// callers' names only matter while disconnected.
    /// </summary>
    public void InstantiatePet(string prefabNameOfPet = "", Vector3 arPos = default, Quaternion arRot = default) {
        if(petActiveInWorld != null) {
            // The love effect and hint balloon are parented to the pet, so they are detached first
            // to keep them from being destroyed along with it.
            fxPetLove.transform.SetParent(null);
            petHint.balloonParent.transform.SetParent(null);
            Destroy(petActiveInWorld.gameObject);
            petActiveInWorld = null;
        }

        GameObject[] petObjects = GameObject.FindGameObjectsWithTag("PetObject");
        foreach(GameObject objectP in petObjects) {
            Destroy(objectP);
        }

        // Destroy items in history
        foreach(PetObjectItem temp in itemsHistory) {
            if(temp != null) {
                Destroy(temp.gameObject);
            }
        }

        itemsHistory = new List<PetObjectItem>();

        // BACK END
        if(!API.disconnect) prefabNameOfPet = ChildrenManager.instance.currentOpenPet.petType.name;

        Debug.Log("<pet> - prefabNameOfPet: " + prefabNameOfPet);

        foreach(GameObject pet in petsPrefabs) {
            if(pet.name == prefabNameOfPet) {
                // The start position is one unit above the previous pet, but both branches below
                // then replace it: VR uses the camera look point with a 180° yaw, AR uses the
                // given pose.
                petLastPosition.y+=1;
                GameObject temp = Instantiate(pet, petLastPosition, Quaternion.identity);
                petActiveInWorld = temp.GetComponent<PetObject>();
                // The instance takes the prefab name without "(Clone)", and PlaySound builds clip
                // names from it.
                temp.name = prefabNameOfPet;

                if(!inARMode) {
                    temp.transform.rotation = Quaternion.Euler(0, 180, 0);
                    temp.transform.position = GetCamLookDirection();
                }
                else {
                    temp.transform.position = arPos;
                    temp.transform.rotation = arRot;
                }
            }
        }

        if(costumeListActive.Count==0) {
            foreach(PetItem petItem in allPetItems) {
                if(petItem.classPetItem == ClassPetItem.OTHER) {
                    foreach(PetObjectItem c in costumeList) {
                        // A costume copy is made only for an OTHER-class owned item whose id
                        // equals the prefab's referenceItemName; the copy starts inactive.
                        if(c.referenceItemName == petItem.id) {
                            GameObject temp = Instantiate(c.gameObject);
                            temp.name = c.name;
                            temp.SetActive(false);
                            costumeListActive.Add(temp.GetComponent<PetObjectItem>());
                        }
                    }
                }
            }
        }
        else {
            foreach(PetObjectItem iT in costumeList) {
                iT.Release();
            }
        }

        // Pet lookup failure is checked only after the costume handling, so costumes are still
        // prepared even when no pet was spawned.
        if(petActiveInWorld == null) {
            Debug.LogError("<pet> - Pet Not Found: " + prefabNameOfPet);
            return;
        }

        fxPetLove.transform.SetParent(petActiveInWorld.transform);
        fxPetLove.transform.localScale = Vector3.one;
        fxPetLove.transform.localPosition = new Vector3(0, 1, 0);

        if(petHint != null) {
            petHint.balloonParent.transform.SetParent(petActiveInWorld.transform);
            petHint.balloonParent.transform.localScale = Vector3.one;
            petHint.balloonParent.transform.localRotation = Quaternion.identity;
            // Places the balloon 1.8 units up and 1 unit behind the pet's origin in the pet's
            // local space.
            petHint.balloonParent.transform.localPosition = new Vector3(0, 1.8f, -1.0f);
        }

        RefreshItemsActived();
    }

    /// <summary>
    /// Returns early with no pet; item class OTHER never spawns here because GetPetObjectItem has
    /// no case for it.
    /// </summary>
    public void InstantiateItem(OpenItemCatalog itemCatalog, PetItem petItem) {
        if(petActiveInWorld == null) return;

        if(petLastItem != null) {
            foreach(PetObjectItem temp in itemsHistory) {
                // Reuses an existing single-instance item of the same catalog name instead of
                // spawning another; for a house it sends the pet to rest there instead.
                if(temp != null && temp.referenceItemName == itemCatalog.name && !temp.allowMultipleInstances) {
                    //scene house
                    if(temp.houseBehaviour) {
                        // force adding sleep
                        if(ChildrenManager.instance.currentOpenPet.sleep<25) {
                            // With sleep at, say, 20 (below 25) the pet gets 5 energy before being
                            // sent to the house.
                            ChildrenManager.instance.currentOpenPet.AddEnergy(5);
                        }
                        GoToHouse(temp.transform.position);
                    }
                    return;
                }
            }

            // The previous item is removed if it is destructible and was never used, or whenever
            // it is marked to vanish once another item is used.
            if(!petLastItem.indestructible && !petLastItem.wasUsed) {
                Destroy(petLastItem.gameObject);
            }
            if(petLastItem.destroyIfOtherItemIsUsed) {
                Destroy(petLastItem.gameObject);
            }
        }

        Debug.LogWarning("<pet> - InstantiateItem - Try to create: " + itemCatalog.name + " " + petItem.classPetItem);
        DataManager.instance.LogEvent("pet_view", "item_used", itemCatalog.name, 1);

        PetObjectItem itemTemp = GetPetObjectItem(itemCatalog.name, petItem);
        if(itemTemp != null) {
            CreatePetObjectItem(itemTemp, petItem);
            itemsHistory.Add(this.itemTemp);
            return;
        }

        if(petItem.classPetItem.Equals(ClassPetItem.OTHER)) {
            Debug.LogWarning(" - OTHER");
            return;
        }

        Debug.LogWarning(" - Prefab NOT FOUND for item option touch");
    }

    /// <summary>
    /// House items are skipped when any scene object already carries the item's referenceItemName,
    /// which holds because spawned instances are renamed to that value.
    /// </summary>
    private void CreatePetObjectItem(PetObjectItem item, PetItem petItem) {
        if(item.houseBehaviour) {
            GameObject[] allObjectsInScene = FindObjectsOfType<GameObject>();

            foreach(GameObject house in allObjectsInScene) {
                if(house.name.Equals(item.referenceItemName)) {
                    return;
                }
            }
        }

        // With the camera at (0, 1.6, 0) facing +Z, the item appears at (0, 1.6, 1.2) unless
        // spawnAt is non-zero.
        itemTemp = Instantiate(item,
                GetCamLookDirection(),
                Quaternion.identity);

        itemTemp.petItem = petItem;

        itemTemp.name = item.referenceItemName;

        petLastItem = itemTemp;
        if(petLastItem.spawnAt!=Vector3.zero) {
            petLastItem.transform.position = petLastItem.spawnAt;
        }

        petLastItem.transform.localRotation = Quaternion.identity;

        // Look at new treat
        petActiveInWorld.ActionStareNewItem(itemTemp);

        // Nesting items are attached to the main camera instead of staying at the spawn point.
        if(itemTemp.objectNest) {
            itemTemp.Nest(Camera.main.transform);
        }
    }

    /// <summary>
    /// Spawns the item unless the last spawn already has its name, then in AR repositions it;
    /// housePosition is computed for house items in both modes.
    /// </summary>
    private void SetItemInScene(PetObjectItem iT, PetItem petItem) {
        Debug.Log("<pet> >> SetItemInScene " + petItem.id);
        if(petLastItem != null) {
            if(petLastItem.name != iT.name) {
                CreatePetObjectItem(iT, petItem);
            }
        }
        else {
            CreatePetObjectItem(iT, petItem);
        }

        if(iT.houseBehaviour) {
            if(inARMode) {
                // With the AR pet at (0, 0, 1) facing +Z, the house goes to (0, 0, 3), and its
                // height is replaced by yAR below.
                housePosition = petActiveInWorld.transform.position + petActiveInWorld.transform.forward * 2;
            }
            else {
                // In VR the house position is the item's own position plus one unit along its
                // forward direction.
                housePosition = petLastItem.transform.position + petLastItem.transform.forward;
            }
        }

        if(inARMode) {
            Vector3 newPivot = GetCamLookDirection();
            // Keeps the AR spawn point at least 0.01 above zero height.
            if(newPivot.y < 0.01f) newPivot.y = 0.01f;

            if(iT.houseBehaviour) {
                housePosition.y = yAR;
                // The house is moved only if the last spawn is that house, and it is turned to
                // face the pet horizontally.
                if(petLastItem != null && petLastItem.name == iT.referenceItemName) {
                    petLastItem.transform.position = housePosition;
                    Vector3 lookPos = petActiveInWorld.transform.position;
                    lookPos.y = petLastItem.transform.position.y;
                    petLastItem.transform.LookAt(lookPos);
                }
                
            }
            else {
                iT.transform.position = newPivot;
                iT.transform.rotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Resets the pet to no clothes and releases every costume copy, then reapplies each id in the
    /// open pet's activeItems; a non-empty last_id first destroys scene objects with that name.
    /// </summary>
    public void RefreshItemsActived(string last_id = "") {
        List<string> itemsList = ChildrenManager.instance.currentOpenPet.activeItems;
        Debug.LogWarning("<pet> >> RefreshItemsActived() " + itemsList.Count + " for " + petActiveInWorld.name);

        petActiveInWorld.SendMessage("SetClothes", false, SendMessageOptions.DontRequireReceiver);

        foreach(PetObjectItem iT in costumeListActive) {
            if(iT!=null)
                iT.Release();
        }

        if(last_id != "") {
            GameObject[] allObjectsInScene = FindObjectsOfType<GameObject>();
            foreach(GameObject house in allObjectsInScene) {
                if(house.name == last_id) {
                    Destroy(house);
                }
            }
        }

        foreach(string item in itemsList) {
            // These two coat ids switch the pet's clothes on rather than nesting a costume object.
            if(item == "pet_dog_coat_sunshine" || item == "pet_cat_coat_sunshine") {
                petActiveInWorld.SendMessage("SetClothes", true, SendMessageOptions.DontRequireReceiver);
            }
            else if(item == "pet_cat_house" || item == "pet_cat_bed_normal" || item == "pet_dog_house") {
                // House and bed ids are placed only in the PetView scene; elsewhere they are
                // ignored.
                if(SceneManager.GetActiveScene().name.Equals(ViewManager.SCENE.PetView.ToString())) {
                    Debug.LogWarning("<pet> - Need set: " + item);
                    PetItem pItem = ChildrenManager.instance.GetPetItem(item);
                    PetObjectItem temp = GetPetObjectItem(item, pItem);

                    if(temp != null) SetItemInScene(temp, pItem);
                }
            }
            else {
                foreach(PetObjectItem iT in costumeListActive) {
                    // Matches the copy's name, which is the prefab name, against the item id, so
                    // only costumes whose prefab name equals their id are nested onto the pet.
                    if(iT != null && iT.name == item) {
                        iT.Nest(petActiveInWorld);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a prefab, not an instance: the first entry in the list for the item's class whose
    /// referenceItemName equals name, or null for an unmatched name or any other class.
    /// </summary>
    public PetObjectItem GetPetObjectItem(string name, PetItem petItem) {
        ClassPetItem iT = petItem.classPetItem;
        switch(iT) {
            case ClassPetItem.FOOD:
                foreach(PetObjectItem temp in foodsList) {
                    if(name == temp.referenceItemName) {
                        Debug.Log("<pet> GetPetObjectItem() FOUND FOOD - temp.referenceItemName: " + temp.referenceItemName + " == item: " + name);
                        return temp;
                    }
                }
                break;

            case ClassPetItem.TOY:
                foreach(PetObjectItem temp in toysList) {
                    if(name == temp.referenceItemName) {
                        Debug.Log("<pet> GetPetObjectItem() FOUND TOY - temp.referenceItemName: " + temp.referenceItemName + " == item: " + name);
                        return temp;
                    }
                }
                break;
            case ClassPetItem.ENERGY:
                foreach(PetObjectItem temp in energyList) {
                    if(name == temp.referenceItemName) {
                        Debug.Log("<pet> GetPetObjectItem() FOUND ENERGY - temp.referenceItemName: " + temp.referenceItemName + " == item: " + name);
                        return temp;
                    }
                }
                break;
        }

        return null;
    }

    /// <summary>
    /// Point itemSpawnDistance metres along the main camera's forward direction.
    /// </summary>
    private Vector3 GetCamLookDirection() {
        Transform tempCamTransf = Camera.main.transform;
        return tempCamTransf.transform.position + tempCamTransf.transform.forward * itemSpawnDistance;
    }

    public void PetItemStartFollow(PetObjectItem petObjectItem) {
        petActiveInWorld.SendMessage("FollowItem", petObjectItem, SendMessageOptions.DontRequireReceiver);
    }

    public void PetItemDragFollow(PetObjectItem petObjectItem) {
        petActiveInWorld.SendMessage("LookDragItem", petObjectItem, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unlike the other message forwards, this call leaves the default option that requires a
    /// receiver.
    /// </summary>
    public void GoToHouse(Vector3 houseLocation) {
        petActiveInWorld.SendMessage("ActionWantToRest", houseLocation);
    }

    /// <summary>
    /// Has no effect until Update has found a NoGyro.
    /// </summary>
    public void SetGyro(bool active) {
        if(noGyro != null)
            noGyro.enabled = active;
    }

    /// <summary>
    /// A non-global "eat" for a pet named "pet_dog_1" looks for "eat_pet_dog_1"; global sounds
    /// always play, pet sounds only when the source is silent.
    /// </summary>
    public void PlaySound(string soundRef, bool isGlobal = false) {
        soundRef = isGlobal ? soundRef : soundRef + "_" + petActiveInWorld.name;
        bool soundAlreadyPlayed = false;
        for(int i = 0; i < petsSounds.Length; i ++) {
            if(petsSounds[i].name == soundRef) {
                if(isGlobal) {
                    audioSource.PlayOneShot(petsSounds[i]);
                }
                else {
                    if(!audioSource.isPlaying)
                        audioSource.PlayOneShot(petsSounds[i]);
                }
                soundAlreadyPlayed = true;
                break;
            }
        }

        if(soundAlreadyPlayed)
            return;

        // When no clip matched, the pet's "idle_" clip is played instead, again only while the
        // source is silent.
        for(int i = 0; i < petsSounds.Length; i ++) {
            if(petsSounds[i].name == "idle_" + petActiveInWorld.name) {
                if(audioSource.isPlaying) break;

                audioSource.PlayOneShot(petsSounds[i]);
                break;
            }
        }
    }

    /// <summary>
    /// A hot spot puts the pet into preview mode around it; passing null ends preview mode.
    /// </summary>
    public void PreviewScreen(Transform hotSpot = null) {
        if(hotSpot != null) {
            petActiveInWorld.EnablePreviewMode(hotSpot);
        }
        else {
            petActiveInWorld.DisablePreviewMode();
        }
    }

    /// <summary>
    /// Reloads the active scene by name, which rebuilds this manager and runs Awake and Start
    /// again.
    /// </summary>
    public void ReloadScene() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
