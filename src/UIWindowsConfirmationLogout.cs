/*
 * Toggles the loader inside the logout-confirmation window, hiding it when it is already visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWindowsConfirmationLogout : MonoBehaviour
{
    public GameObject containerLoader;

    public void ShowLoader()
    {
        // activeInHierarchy is also false while a parent is inactive, so in that case this call
        // activates the loader.
        if (containerLoader.activeInHierarchy)
        {
            containerLoader.SetActive(false);
            return;
        }

        containerLoader.SetActive(true);
    }
}
