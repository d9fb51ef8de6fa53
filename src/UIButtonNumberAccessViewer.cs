/*
 * One digit slot of the number pad. It shows a digit and switches its text and background between
 * normal, correct and wrong colour pairs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonNumberAccessViewer : MonoBehaviour
{
    #region VARIABLES
    public Image backgroud;
    public Text number;


    public Color colorOkPrimary;
    public Color colorOkSecondary;

    public Color colorNormal;
    public Color colorBlack;

    public Color colorWrongPrimary;
    public Color colorWrongSecondary;
    #endregion

    #region PUBLICS
    public void SetTextNumber(int n)
    {
        number.text = n.ToString();

        SetCorrectMode();
    }

    public void SetNormalMode()
    {
        // Resetting writes 0, which the matrix reads as an empty first slot.
        number.text = "0";
        number.color = colorBlack;
        backgroud.color = colorNormal;
    }

    public void SetCorrectMode()
    {
        number.color = colorOkPrimary;
        backgroud.color = colorOkSecondary;
    }

    public void SetWrongMode()
    {
        number.color = colorWrongPrimary;
        backgroud.color = colorWrongSecondary;
    }
    #endregion


}
