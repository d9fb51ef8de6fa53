/*
 * Shows or hides the loader object inside the delete-confirmation window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWindowsConfirmationDelete : MonoBehaviour
{
    public GameObject containerLoader;

    public void ShowLoader()
    {
        containerLoader.SetActive(true);
    }
    public void HideLoader()
    {
        containerLoader.SetActive(false);
    }
}
