/*
 * Shows an input field's validation state through its border color and a checkmark or cross icon.
 * The valid state shows the checkmark, the incomplete state shows neither icon, and the wrong
 * state shows the cross. The cross object is optional, while the checkmark must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInputField : MonoBehaviour
{
    [Header("INPUT FIELD")]
    public InputField field;

    [Header("COLORS")]
    public Color colorNormal;
    public Color colorCorrect;
    public Color colorWrong;

    [Header("BORDER")]
    public Image imgBorder;

    [Header("CHECKMARK")]
    public GameObject checkmark;

    [Header("X")]
    public GameObject fail;

    /// <summary>
    /// Hidden from the inspector and not changed by this class.
    /// </summary>
    [HideInInspector]
    public bool ready;

    void Start()
    {
    }

    public void SetValidateMode()
    {
        imgBorder.color = colorCorrect;
        HideX();
        DisplayCheckmark();
    }

    public void SetIncompletedMode()
    {
        imgBorder.color = colorNormal;
        HideCheckmark();
        HideX();
    }

    public void SetWrongMode()
    {
        imgBorder.color = colorWrong;
        HideCheckmark();
        DisplayX();
    }

    public void HideCheckmark()
    {
        checkmark.SetActive(false);
    }

    public void DisplayCheckmark()
    {
        checkmark.SetActive(true);
    }

    public void HideX()
    {
        if (fail != null)
        {
            fail.SetActive(false);
        }
    }

    public void DisplayX()
    {
        if (fail != null)
        {
            fail.SetActive(true);
        }
    }
}
