using UnityEngine;

/// <summary>
/// The adult gate in front of the parents' area and the time-limit setting: the adult types a birth year on
/// the number matrix, and only a year that passes UIButtonNumberAccessMatrix.ReviewNumber (ages 21-99)
/// opens what was asked for; any other turns the digits red.
/// </summary>
public class UIParentsAccess : MonoBehaviour
{
    public enum TYPE_ACCESS
    {
        PARENT_SECTION,
        TIME_LIMI
    }

    public static bool isOpeningParentArea;
    public static bool isOpeningTimeLimit;

    public CanvasGroup canvasWindowsAccessParent;
    public UIButtonNumberAccessMatrix accessMatrix;

    TYPE_ACCESS typeAccess;
    UIMenuHouses caller;

    public void DisplayAccess(TYPE_ACCESS type, UIMenuHouses caller)
    {
        typeAccess = type;
        this.caller = caller;
        if (type == TYPE_ACCESS.PARENT_SECTION)
            isOpeningParentArea = true;
        else
            isOpeningTimeLimit = true;
        accessMatrix.TouchClearButton();
        canvasWindowsAccessParent.alpha = 1;
        canvasWindowsAccessParent.blocksRaycasts = true;
        canvasWindowsAccessParent.interactable = true;
    }

    public void TouchButtonContinue()
    {
        if (!accessMatrix.ReviewNumber())
        {
            accessMatrix.SetRedAllViewer();
            return;
        }
        accessMatrix.SetNormalAllViewer();
        HideAccess();
        if (typeAccess == TYPE_ACCESS.PARENT_SECTION)
            caller.ShowParentSection();
        else
        {
            UIMenuHouses menu = caller != null ? caller : FindObjectOfType<UIMenuHouses>();
            menu.StartCoroutine(menu.BeginShowParentSection());
        }
    }

    public void TouchButtonClose()
    {
        HideAccess();
        isOpeningParentArea = false;
        isOpeningTimeLimit = false;
    }

    void HideAccess()
    {
        canvasWindowsAccessParent.alpha = 0;
        canvasWindowsAccessParent.blocksRaycasts = false;
        canvasWindowsAccessParent.interactable = false;
    }
}
