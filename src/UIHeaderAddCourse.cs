/*
 * Header entry for adding a course. Touching it puts the shared info window into add-course mode
 * for the owning level and shows the window. Hovering turns the text and banner green, and exiting
 * greys only the banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeaderAddCourse : UIHeaderCourse
{
    public Color greyColor;

    public void OnTouchAddCourse()
    {
        Debug.Log("<school><course> - Touch");

        uIParentsSection.uIWindowsCCL.SetModeAddCourse(levelOwner.levelInfo);

        //Parent show WindowsInfoCourseLevel
        uIParentsSection.ShowWindowsInfoCourseLevel();
    }

    public void OnOverAddCourse()
    {
        textName.color = greenSelected;
        banner.color = greenSelected;
    }

    public void OnExitAddCourse()
    {
        banner.color = greyColor;
    }
}
