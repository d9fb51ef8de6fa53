/*
 * One tappable color swatch, used either in sign-up through the main script or in the parents
 * section. In sign-up, a touch logs the event, stores the color, clears the other options, shows
 * its checkmark, tints the companion and has the cloud say the color's name. In the parents
 * section it stores the color, marks it ready and asks the section to review it. The main script
 * takes precedence when both are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIColorOption : MonoBehaviour
{
    public LsuManager mainScript;
    public UIParentsSection parentsSection;

    /// <summary>
    /// The lowercased name of each entry is the id used for the color's text and voice clip.
    /// </summary>
    public enum colorOption
    {
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Violeta,
        Purple,
        Pink,
        Black,
        Grey,
        White,
        Brown,
        Bronze,
        Light_Red,
        Light_Green,
        Light_Blue,
        Light_Pink,
        Dark_Red,
        Dark_Green,
        Dark_Blue
    }

    [Header("COLOR")]
    public colorOption colorID;

    [Header("UI ELEMENTES")]
    public Image imgColor;
    public GameObject checkmark;

    public void TouchColorOption()
    {
        if (mainScript != null)
        {
            DataManager.instance.LogEvent("sign_up", "colour_selected", colorID.ToString(), 1);
            // The color is stored before SetColorAvatar reads it back from the register, and the
            // reset runs before DisplayCheckmark, so this option's checkmark is shown after the
            // reset.
            mainScript.lsuRegister.colorSelected = imgColor.color;
            mainScript.lsuRegister.ResetColorOptions(false);
            DisplayCheckmark();
            SetColorAvatar();
            mainScript.lsuCloud.cloud.SetMsgColors(colorID.ToString().ToLower());
            mainScript.lsuCompanion.companionExpressions.SetSurprisedAnimation();
        }
        else
        {
            if (parentsSection != null)
            {
                DataManager.instance.LogEvent("parent_section", "colour_selected", colorID.ToString(), 1);
                parentsSection.ResetColorOptions(false);
                parentsSection.colorSelected = imgColor.color;
                parentsSection.colorReady = true;
                parentsSection.ReviewColorChild();
                DisplayCheckmark();
            }
        }
    }

    /// <summary>
    /// Stores the color only, with no event, checkmark, avatar tint or audio.
    /// </summary>
    public void SelectColor()
    {
        if (mainScript != null)
        {
            mainScript.lsuRegister.colorSelected = imgColor.color;
        }
        else
        {
            if (parentsSection != null)
            {
                parentsSection.colorSelected = imgColor.color;
            }
        }
    }

    public void SetColorAvatar()
    {
        // Requires mainScript; the parents-section path never calls this method.
        mainScript.lsuCompanion.companionAvatar.SetBodyColor(mainScript.lsuRegister.colorSelected, false);
    }

    public void DisableCheckmark()
    {
        checkmark.SetActive(false);
    }

    public void DisplayCheckmark()
    {
        checkmark.SetActive(true);
    }
}
