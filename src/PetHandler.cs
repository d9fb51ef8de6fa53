/*
 * Picks the pet scene: desktop always loads PetViewVR; otherwise a saved mode of exactly "AR"
 * loads PetViewAR, and any other value, including a missing key, loads PetViewVR.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PetHandler : MonoBehaviour
{
    void Start()
    {
        DataManager.MODE_VIEW_PET_APP = PlayerPrefs.GetString(DataManager.MODE_VIEW_PET);
        if (ViewManager.instance.IsDesktop())
        {
            SceneManager.LoadScene("PetViewVR");
            return;
        }        
        if (DataManager.MODE_VIEW_PET_APP=="AR")
        {
            SceneManager.LoadScene("PetViewAR");
        }
        else
        {
            SceneManager.LoadScene("PetViewVR");
        }
    }
}
