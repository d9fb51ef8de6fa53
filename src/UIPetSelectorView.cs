/*
 * The first-time pet selection screen. Start shows the companion banner with a spoken instruction
 * and its text. Continue falls back to the dog when nothing is chosen, builds the pet list and
 * attaches it to the student in school mode or to the child otherwise, then saves locally. In free
 * mode it goes straight to the pet view; otherwise it posts the pets to the server and moves on
 * only on success. Exit returns to the main UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class UIPetSelectorView : MonoBehaviour
{
    public List<UIPetAvatarSelector> selectors;

    public AudioSource audio;

    public UIButtonContinue buttonContinue;

    void Start()
    {
        ViewManager.instance.bannerCompanion.SetBannerBlue();
        ViewManager.instance.bannerCompanion.ResizeUIElements();
        ViewManager.instance.bannerCompanion.PutInTop();

        // The clip path depends on the current language, and the clip's name doubles as the key
        // for the banner text.
        AudioClip clip = Resources.Load("Companion/Sounds/Instructions/" + DataManager.lang.ToString() + "/companion_pet_choose_pet_friend") as AudioClip;
        if (clip != null)
        {
            audio.clip = clip;
            audio.Play();
            ViewManager.instance.bannerCompanion.SetOneLine(DataManager.instance.GetTextCompanion(clip.name));
            ViewManager.instance.bannerCompanion.ShowMessage(0, false);
        }
        else
        {
            Debug.LogError(" - NULL /companion_pet_choose_pet_friend");
        }
    }

    /// <summary>
    /// UIPetSelectorView, save selection child pet local as news.
    /// </summary>
    public void TouchButtonContinue()
    {
        Debug.LogWarning("<pet> - TouchButtonContinue()");
        // If nothing was touched, pet_dog_1 is used.
        if (string.IsNullOrEmpty(ChildrenManager.instance.currentPetSelected))
        {
            Debug.Log("<pet> - Not touch for select pet, touch continue, set dog");
            ChildrenManager.instance.currentPetSelected = UIPetAvatarSelector.PET.pet_dog_1.ToString();
        }
        else
        {
            Debug.Log("<pet> - A option is ready set, continue.");
        }

        List<OpenPet> pets = ChildrenManager.instance.GetCurrentPetsChild();//Toma los pets en el currentOpenchild
        // When the list is null, the method ends without saving or leaving the screen.
        if (pets != null)
        {
            // A child with no pets yet gets the initial set for the chosen pet.
            if (pets.Count <= 0)
            {
                Debug.Log("<pet> - Empty pets in open child, he select: " + ChildrenManager.instance.currentPetSelected);
                pets = ChildrenManager.instance.GetOpenPetsInitials(ChildrenManager.instance.currentPetSelected);
            }

            if (DataManager.schoolMode)
            {
                ChildrenManager.instance.currentStudent.pets = pets;
                ChildrenManager.instance.SetStudentInSchool(ChildrenManager.instance.currentStudent);
            }
            else
            {
                ChildrenManager.instance.currentOpenChild.pets = pets;
            }

            ChildrenManager.instance.SetOpenPetActived();
            // The choice is saved locally before any network call, so a failed post still leaves
            // it stored.
            DataManager.instance.SaveOpenUserData();
            if (!DataManager.instance.InFreeMode())
            {
                CallUpdatePetsChildByNew(ChildrenManager.instance.GetCurrentIDChild(), pets);
            }
            else
            {
                GoToPetView();
            }
        }
    }

    public void GoToPetView()
    {
        ViewManager.instance.bannerCompanion.HideMessageNow();
        ViewManager.instance.LoadScene(ViewManager.SCENE.PetView);
        Destroy(gameObject);
    }

    public void CallUpdatePetsChildByNew(int chilId, List<OpenPet> pets)
    {
        Debug.Log("<uipetselector> = CallUpdatePetsChildByNew()");
        // The loader stays visible until the connection check or the post reports back.
        buttonContinue.EnableLoader(true);
        StartCoroutine(DataManager.CheckInternet(false, (isConnected) => {
            if (isConnected == true)
            {
                if (!API.disconnect)
                {
                    UnityWebRequest www = DataManager.instance.apiPet.POST_Pets(chilId, pets);
                    // Code 1 replaces the current student or child with the parsed server
                    // response, saves again and opens the pet view. Codes 41, 503 and 0 show the
                    // expired-session, maintenance or error messages, and any other code only
                    // hides the loader.
                    StartCoroutine(DataManager.instance.apiPet.WFR_POST_Pets(www, (int code) => {
                        buttonContinue.EnableLoader(false);
                        switch (code)
                        {
                            case 1:
                                if (DataManager.schoolMode)
                                {
                                    ChildrenManager.instance.currentStudent = API_School.studentParse;
                                }
                                else
                                {
                                    ChildrenManager.instance.currentOpenChild = API_Child.childParse;
                                }
                                DataManager.instance.SaveOpenUserData();
                                GoToPetView();
                                break;
                            case 41:
                                ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                                break;
                            case 503:
                                //Maintenance, show specific message
                                ViewManager.instance.ShowWindowMaintenance(true);
                                break;
                            case 0:
                                ViewManager.instance.bannerCompanion.ShowErrorMessage();
                                break;
                        }
                    }));
                }
                else
                {
                    // Disconnected mode: the choice is already saved locally, as in free mode.
                    buttonContinue.EnableLoader(false);
                    GoToPetView();
                }
            }
            else
            {
                // Without a connection, the screen stays open so Continue can be tried again.
                ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
                buttonContinue.EnableLoader(false);
            }

        }));
    }

    public void TouchButtonExit() {
        // When opened from the houses menu, that menu's play panel is reset and its cloud shown
        // before leaving.
        if (SceneManager.GetActiveScene().name.Equals(ViewManager.SCENE.MenuHouses.ToString()))
        {
            Debug.Log(" entro ");
            UIMenuHouses houses = GameObject.Find("Canvas").GetComponent<UIMenuHouses>();
            if (houses != null)
            {
                houses.uIMenuHousesButtonPlay.ResetWhitePanel();
                houses.ShowCloud();
            }
        }
        
        ViewManager.instance.ShowUIMain();
        ViewManager.instance.bannerCompanion.HideMessageNow();
        // The selector removes itself once the main UI and banner are handled.
        Destroy(gameObject);
    }
    
}
