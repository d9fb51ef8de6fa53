/*
 * Header entry for adding a level. Touching it puts the shared info window into add-level mode,
 * with no level passed, and shows the window. Hovering turns the entry blue, and exiting greys
 * only the banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeaderAddLevel : UIHeaderLevel
{
    public Color greyColor;

    public void OnTouchAddLevel()
    {
        Debug.Log("<school><level> - Touch");

        uIParentsSection.uIWindowsCCL.SetModeAddLevel();

        //Parent show WindowsInfoCourseLevel
        uIParentsSection.ShowWindowsInfoCourseLevel();
    }

    public void OnOverAddLevel()
    {
        textName.color = blueSelected;
        banner.color = blueSelected;
    }

    public void OnExitAddLevel()
    {
        banner.color = greyColor;
    }
}
