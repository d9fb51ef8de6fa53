/*
 * A bar button that, only while a pet is active in the world, marks itself selected as the view's
 * last touched option and refreshes the bar.
 */
using UnityEngine;

public class UIPetOptionBar : MonoBehaviour
{
    public UIPetView mainScript;
    public bool selected = false;

    public void TouchOption() {

        if (PetsManager.instance.petActiveInWorld != null)
        {
            Debug.Log("<pet> - Touch Option Bar");
            selected = true;
            mainScript.lastOptionTouch = this;
            mainScript.RefreshStatusOptionBar();
        }
    }

}
