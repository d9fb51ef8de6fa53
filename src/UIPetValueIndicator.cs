/*
 * Drives one pet stat bar (play, hunger or sleep) and the use of items that raise that stat. Start
 * finds the owning pet view and starts a coroutine that, once per second while connected, copies
 * the chosen stat of the current pet onto the fill image and toggles the three shared warning
 * objects. Touch opens an item banner of the matching class. DoneItem then consumes the selected
 * item, either locally in free mode or after a server request. ConsumeItem updates the inventory,
 * the stat, the fill, the pet list and the server copy, in that order.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIPetValueIndicator : MonoBehaviour
{
    /// <summary>
    /// Awake sets this handle, so with several indicators in a scene it holds whichever one woke
    /// last.
    /// </summary>
    public static UIPetValueIndicator instance;

    public enum INDICATOR
    {
        PLAY,
        HUNGRY,
        SLEEP
    };

    [Header("UI")]
    public Image imgIconItem;
    public Image imgFill;
    /// <summary>
    /// Chooses which stat this bar shows, and also which item class and Add method the bar uses.
    /// </summary>
    public INDICATOR valueIndicator;

    private UIPetView petView;
    /// <summary>
    /// Stops Update from requesting the current student or child more than once in this component's
    /// lifetime.
    /// </summary>
    private bool done = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Needs a UIPetOptionBar on the same GameObject; without one, this line throws.
        petView = GetComponent<UIPetOptionBar>().mainScript;
        BeginReviewValueIndicator();
    }

    void Update()
    {
        // Polls each frame until a student (in school mode) or an open child exists, then fetches
        // it once and stops.
        if (ChildrenManager.instance != null && !API.disconnect)
        {
            if (DataManager.schoolMode)
            {
                if (ChildrenManager.instance.currentStudent != null && !done)
                {
                    done = true;
                    ChildrenManager.instance.GetCurrentStudent();
                }
            }
            else
            {
                if (ChildrenManager.instance.currentOpenChild != null && !done)
                {
                    done = true;
                    ChildrenManager.instance.GetCurrentOpenChild();
                }
            }
        }
    }

    public void BeginReviewValueIndicator()
    {
        Debug.Log("<pet><value> = BeginReviewValueIndicator(): " + valueIndicator.ToString());
        StartCoroutine(RunReviewValueIndicator());
    }

    IEnumerator RunReviewValueIndicator()
    {
        while (true)
        {
            // The wait comes first, so the bar keeps its initial fill for the first second.
            yield return new WaitForSeconds(1f);
            if (!API.disconnect)
            {
                switch (valueIndicator)
                {
                    case INDICATOR.PLAY:
                        ChangeValueFilled(ChildrenManager.instance.currentOpenPet.play);
                        break;
                    case INDICATOR.HUNGRY:
                        ChangeValueFilled(ChildrenManager.instance.currentOpenPet.hungry);
                        break;
                    case INDICATOR.SLEEP:
                        ChangeValueFilled(ChildrenManager.instance.currentOpenPet.sleep);
                        break;
                }
                HandleWarnings();
            }
        }
    }

    /// <summary>
    /// Stats use a 0–100 scale and are mapped to Image.fillAmount's 0–1 range; for example, a stat
    /// of 45 gives 0.45.
    /// </summary>
    public void ChangeValueFilled(float mount)
    {
        imgFill.fillAmount = mount / 100;
    }

    /// <summary>
    /// Each stat has its own threshold: play at 10 or below, hunger at 20 or below and sleep at 30
    /// or below turn on their warnings. Every indicator sets all three warnings, so they agree as
    /// long as they read the same pet.
    /// </summary>
    void HandleWarnings()
    {
        UIPetView.asHealthWarning.SetActive(ChildrenManager.instance.currentOpenPet.play <= 10);
        UIPetView.asHungryWarning.SetActive(ChildrenManager.instance.currentOpenPet.hungry <= 20);
        UIPetView.asSleepWarning.SetActive(ChildrenManager.instance.currentOpenPet.sleep <= 30);
    }

    public void Touch()
    {
        // Nothing happens when no pet is active in the world. Otherwise this bar is recorded so
        // the item flow can find which stat to raise.
        if (PetsManager.instance.petActiveInWorld != null)
        {
            PetsManager.instance.lastPetValueIndicator = this;
            switch (valueIndicator)
            {
                case INDICATOR.PLAY:
                    petView.BuildBannerOptionByClass(ClassPetItem.TOY);
                    break;
                case INDICATOR.HUNGRY:
                    petView.BuildBannerOptionByClass(ClassPetItem.FOOD);
                    break;
                case INDICATOR.SLEEP:
                    petView.BuildBannerOptionByClass(ClassPetItem.ENERGY);
                    break;
            }
        }
    }

    /// <summary>
    /// The selected item comes from UIPetItemOption.currentItem rather than a parameter, and
    /// non-consumable items are left untouched.
    /// </summary>
    public void DoneItem()
    {
        PetItem petItem = ChildrenManager.instance.GetPetItem(UIPetItemOption.currentItem);
        OpenItemCatalog item = ChildrenManager.instance.FoundOpenItemCatalogFromInfoBase(UIPetItemOption.currentItem);
        if (item.consumable)
        {
            OpenChild child = new OpenChild();
            if (DataManager.schoolMode)
            {
                child = ChildrenManager.instance.currentStudent;
            }
            else
            {
                child = ChildrenManager.instance.currentOpenChild;
            }
            // Outside free mode, the server must confirm the consumption before any local state
            // changes; in free mode the change stays local.
            if (!DataManager.instance.InFreeMode())
            {
                CallConsumeItem(child, item, petItem);
            }
            else
            {
                ConsumeItem(petItem);
            }
        }
        else
        {
            Debug.Log("<pet> - This Item is not consumable (Not eliminate from inventory)");
        }
    }

    /// <summary>
    /// The inventory is decremented even when petItem is null, so a missing item definition still
    /// uses up one unit.
    /// </summary>
    public void ConsumeItem(PetItem petItem)
    {
        ChildrenManager.instance.LessItemInInventory(UIPetItemOption.currentItem, 1);
        if (petItem != null)
        {
            switch (valueIndicator)
            {
                case INDICATOR.PLAY:
                    ChildrenManager.instance.currentOpenPet.AddPlay((int)petItem.effect);
                    ChangeValueFilled(ChildrenManager.instance.currentOpenPet.play);
                    break;
                case INDICATOR.HUNGRY:
                    ChildrenManager.instance.currentOpenPet.AddFood((int)petItem.effect);
                    ChangeValueFilled(ChildrenManager.instance.currentOpenPet.hungry);
                    break;
                case INDICATOR.SLEEP:
                    ChildrenManager.instance.currentOpenPet.AddEnergy((int)petItem.effect);
                    ChangeValueFilled(ChildrenManager.instance.currentOpenPet.sleep);
                    break;
            }
        }
        else
        {
            Debug.LogError("<pet> - Item NULL");
        }
        // Writes the changed current pet back into the pet list before that list is sent, so the
        // server receives the new stat.
        ChildrenManager.instance.SetCurrentOpentInPets();
        if (!DataManager.instance.InFreeMode())
        {
            ChildrenManager.instance.CallUpdatePetsChild(ChildrenManager.instance.GetCurrentIDChild(), ChildrenManager.instance.GetCurrentPetsChild());
        }
        // This runs last so the option bar shows both the reduced inventory and the new stat.
        petView.RefreshStatusOptionBar();
    }

    public void CallConsumeItem(OpenChild child,OpenItemCatalog item,PetItem petItem)
    {
        Debug.Log("<pet> = CallConsumeItem()");
        // Builds the DELETE request; WFR runs it and passes back a result code.
        UnityWebRequest www = DataManager.instance.apiChild.DELETE_Consume_Item(child, item);
        // The callback runs after the request finishes, so UIPetItemOption.currentItem is read
        // again then and may differ from the item passed in if the selection changed meanwhile.
        DataManager.instance.apiChild.WFR(www, delegate (int code)
        {
            switch (code)
            {
                // Code 1 means success and applies the same local update used in free mode.
                case 1:
                    Debug.Log("<pet> - Item consumed: " + item.itemType.itemTypeId);
                    ConsumeItem(petItem);
                    break;
                // Code 41 shows the expired-session window and changes nothing locally.
                case 41:
                    ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                    break;
                default:
                    Debug.LogError("<pet> - ERROR - General");
                    ChildrenManager.instance.LessItemInInventory(UIPetItemOption.currentItem, 1);
                    if (petItem != null)
                    {
                        switch (valueIndicator)
                        {
                            case INDICATOR.PLAY:
                                ChildrenManager.instance.currentOpenPet.AddPlay((int)petItem.effect);
                                ChangeValueFilled(ChildrenManager.instance.currentOpenPet.play);
                                break;
                            case INDICATOR.HUNGRY:
                                ChildrenManager.instance.currentOpenPet.AddFood((int)petItem.effect);
                                ChangeValueFilled(ChildrenManager.instance.currentOpenPet.hungry);
                                break;
                        }
                    }
                    ChildrenManager.instance.SetCurrentOpentInPets();
                    break;
            }
        });
    }
}
