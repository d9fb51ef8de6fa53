using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Account menu entry with extra text, a checkmark and a sprite list; a tap is forwarded according
/// to typeItem.
/// </summary>
public class UIItemAccountExtended : UIItemAccount
{
    public Text textExtended;
    public GameObject checkmark;
    public List<Sprite> imagesList;
    [HideInInspector]
    public TYPE_FUCTION_ACCOUT typeItem;

    public UIParentsSection uIParentsSection;

    /// <summary>
    /// Only TIME_LIMIT does anything, passing the tap to the checkmark's UICheckmarkEnabled; other
    /// types ignore the tap.
    /// </summary>
    public void TouchButton()
    {
        switch (typeItem)
        {
            case TYPE_FUCTION_ACCOUT.TIME_LIMIT:
                checkmark.GetComponent<UICheckmarkEnabled>().TouchOption();
                break;
        }
    }

    /// <summary>
    /// Only shows the checkmark object; its UICheckmarkEnabled state is unchanged.
    /// </summary>
    public void EnableCheckmark()
    {
        checkmark.SetActive(true);
    }

}
