/*
 * Shows or hides the circle that marks this option, identified by numOption within its group.
 */
using UnityEngine;

public class UICircleCheckmark : MonoBehaviour
{

    public GameObject circleActived;

    public int numOption;

    public void Actived()
    {
        circleActived.SetActive(true);
    }

    public void Disable()
    {
        circleActived.SetActive(false);
    }

}
