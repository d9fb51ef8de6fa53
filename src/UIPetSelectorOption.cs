/*
 * An entry in the pet switcher bar. The parent entry toggles the panel of available pets, and any
 * other entry asks ChildrenManager to change to its petID. Touches are ignored while no pet is
 * active in the world. The checkmark starts from showCheckmark and is later updated by
 * ReviewPetSelected against the current selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetSelectorOption : MonoBehaviour
{
    public bool parent;
    public bool showCheckmark;

    [Header("UI")]
    public GameObject checkmark;
    public Image imgAvatar;

    public UIPetOptionBar uIPetOptionBar;
    public GameObject petsEnables;
    public string petID;
    public UIPetView petView;

    [HideInInspector]
    public bool openSelector = false;

    void Awake()
    {
        if (showCheckmark)
        {
            ShowCheckmark(true);
        }
        else
        {
            ShowCheckmark(false);
        }
    }

    void Start ()
	{
    }

    public void ShowCheckmark(bool show) {
        checkmark.SetActive(show);
    }

    public void ReviewPetSelected() {
        Debug.Log("<pet> - ReviewPetSelected() ");
        // While API.disconnect is set, the checkmark is left as it is.
        if (!API.disconnect)
        {
            if (ChildrenManager.instance.currentPetSelected == petID)
            {
                ShowCheckmark(true);
            }
            else
            {
                ShowCheckmark(false);
            }
        }
    }

    public void Touch()
    {
        if (PetsManager.instance.petActiveInWorld != null)
        {
            Debug.Log("<pet> - Touch PetSelectorOption " + petID);
            if (!parent)
            {
                ChildrenManager.instance.ChangePet(petID, petView);
            }
            else
            {
                // openSelector records whether the panel is open, so touches alternate between
                // opening and closing it; opening also hides the items banner.
                if (!openSelector)
                {
                    petView.HideBannerItemsOptions();
                    ShowPetsOptionsEnable(true);
                }
                else
                {
                    ShowPetsOptionsEnable(false);
                }
                // The parent entry also counts as a touch on its option bar.
                uIPetOptionBar.TouchOption();
            }
        }
    }

    public void ShowPetsOptionsEnable(bool show)
    {
        Debug.Log("<pet> - ShowPetsOptionsEnable "+show);
        openSelector = show;
        petsEnables.SetActive(show);
    }

}
