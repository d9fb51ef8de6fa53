/*
 * One avatar choice on the pet selection screen, with a green ring when selected and a white one
 * otherwise. Touching it rings itself green, turns every other selector listed in
 * mainScript.selectors white and stores its enum name as the chosen pet.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetAvatarSelector : MonoBehaviour {

    public UIPetSelectorView mainScript;
    public Image ringSelected;
    public Color greenSelected;
    public Color whiteSelected;
    public bool active;

    public enum PET{pet_dog_1,pet_cat_1};
    public PET petToRepresent;

	// Use this for initialization
	void Start () {
        ReviewStatus();
    }
	
    public void ReviewStatus() {
        if (active)
        {
            ActiveRingSelected();
        }
        else {
            DisableRingSelected();
        }
    }

    public void ActiveRingSelected() {
        ringSelected.color = greenSelected;
    }

    public void DisableRingSelected()
    {
        ringSelected.color = whiteSelected;
    }

    public void Touch() {
        Debug.Log("<pet> - Touch Avatar Selector: "+petToRepresent.ToString());
        RefreshSelector();
        // The stored value is the enum name, such as "pet_cat_1".
        ChildrenManager.instance.currentPetSelected = petToRepresent.ToString();
    }

    void RefreshSelector()
    {
        foreach (UIPetAvatarSelector s in mainScript.selectors) {
            // Selectors are told apart by GameObject name, so another selector with the same name
            // would not be dimmed.
            if (gameObject.name != s.gameObject.name)
            {
                 s.DisableRingSelected();
            }
            else {
                ActiveRingSelected();
            }
        }
    }
}
