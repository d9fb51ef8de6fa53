/*
 * Switches a continue button between enabled and disabled looks, and between showing an arrow or a
 * loader. Enabling and disabling both set the button, its optional EventTrigger, and the banner
 * and shadow colors. Both also leave the arrow shown and the loader hidden. The two loader methods
 * swap either the arrow and the loader, or the loader and the button's interactivity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonContinue : MonoBehaviour
{
    [Header("BUTTON")]
    public Button buttonContinue;
    [Header("UI ELEMENTS")]
    public GameObject arrow;
    public GameObject loader;
    public Image imgBanner;
    public Shadow shadow;

    [Header("COLORS")]
    public Color colorDisableBanner;
    public Color colorDisableShadow;
    public Color colorEnableBanner;
    public Color colorEnableShadow;

    /// <summary>
    /// Shows the loader and blocks the button together, or reverses both; with no loader assigned
    /// nothing changes, including the button.
    /// </summary>
    public void EnableOnlyLoader(bool show)
    {
        if (show)
        {
            if (loader != null)
            {
                loader.SetActive(true);
                buttonContinue.enabled = false;
            }
        }
        else
        {
            if (loader != null)
            {
                loader.SetActive(false);
                buttonContinue.enabled = true;
            }
        }
    }

    /// <summary>
    /// Unlike EnableOnlyLoader, this leaves the button's enabled state alone; the loader must be
    /// assigned here, while the arrow is optional.
    /// </summary>
    public void EnableLoader(bool show)
    {
        if (show)
        {
            Debug.Log("<ui><loader> - Show Loader " + (!show).ToString());
            if (arrow != null)
            {
                arrow.SetActive(false);
            }
            loader.SetActive(true);
        }
        else
        {
            Debug.Log("<ui><loader> - Show Arrow " + (!show).ToString());
            if (arrow != null)
            {
                arrow.SetActive(true);
            }
            loader.SetActive(false);
        }
    }

    public void EnableButtonContinue()
    {
        // The trigger is a separate component that keeps receiving pointer events, so it is
        // toggled together with the button.
        EventTrigger trigger = buttonContinue.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            trigger.enabled = true;
        }

        buttonContinue.enabled = true;

        imgBanner.color = colorEnableBanner;
        shadow.effectColor = colorEnableShadow;

        if (arrow != null)
        {
            arrow.SetActive(true);
        }

        if (loader != null)
        {
            loader.SetActive(false);
        }
    }

    public void DisableButtonContinue()
    {
        EventTrigger trigger = buttonContinue.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            trigger.enabled = false;
        }

        buttonContinue.enabled = false;

        imgBanner.color = colorDisableBanner;
        shadow.effectColor = colorDisableShadow;

        // The disabled state also shows the arrow and hides the loader, which clears any loader
        // that was shown earlier.
        if (arrow != null)
        {
            arrow.SetActive(true);
        }

        if (loader != null)
        {
            loader.SetActive(false);
        }
    }
}
