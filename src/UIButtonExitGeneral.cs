/*
 * Shrinks the exit button on narrow widths and moves it below a notch at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonExitGeneral : MonoBehaviour
{
    public RectTransform rect;

    // Use this for initialization
    void Start()
    {
        MakeChangesParameters();
    }

    void MakeChangesParameters()
    {
        float width = DataManager.instance.width;

        // Widths over 200 keep the existing scale.
        if (width <= 145)
        {
            gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else if (width >= 145 && width <= 200)
        {
            gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        }

        if (ViewManager.instance.HaveANotch())
        {
            // Moves the button down by three times the notch space, for example 60 units for a
            // value of 20.
            float spaceNotch = ViewManager.instance.GetSpaceNotch() * 3;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - spaceNotch);
        }

        
    }
}
