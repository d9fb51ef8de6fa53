/*
 * Collects digits typed on the number pad into a row of viewers and checks the result as a year.
 * ReviewNumber passes when the entered year lies 21 to 99 years from the current one. After
 * SetRedAllViewer marks an entry wrong, the next add or clear first wipes the row and restarts at
 * the first viewer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonNumberAccessMatrix : MonoBehaviour
{
    #region VARIABLES

    public List<UIButtonNumberAccessViewer> listNumberViewer;
    /// <summary>
    /// Index of the next viewer to fill, from 0 to 4.
    /// </summary>
    private int currentNumberViewer;

    private bool wrong;
    #endregion

    #region VISUALIZERS
    public void AddNumber(int n)
    {
        ResetAdd();

        // Only the first four viewers take digits, so further presses are ignored until a clear.
        if (currentNumberViewer <= 3)
        {
            listNumberViewer[currentNumberViewer].SetTextNumber(n);

            if (currentNumberViewer <= 3)
                currentNumberViewer++;
        }
    }

    public void TouchClearButton()
    {
        Debug.Log("<abc> TouchClearButton() " + (currentNumberViewer-1));
        ResetAdd();
        if (currentNumberViewer-1 >= 0)
        {
            listNumberViewer[currentNumberViewer-1].SetNormalMode();

            if (currentNumberViewer > 0)
                currentNumberViewer--;
        }
    }

    private void ResetAdd()
    {
        if (wrong)
        {
            SetNormalAllViewer();
            currentNumberViewer = 0;
            wrong = false;
        }
    }
    #endregion

    #region REVIEW
    public bool ReviewNumber()
    {
        wrong = false;
        // A first digit of 0, which is also the reset text, fails at once.
        if (listNumberViewer[0].number.text == "0")
        {
            return false;
        }

        string numberStr = "";
        int tempYear = DateTime.Now.Year;

        foreach (UIButtonNumberAccessViewer v in listNumberViewer)
        {
            numberStr += v.number.text;
        }

        int yearUser = int.Parse(numberStr);

        Debug.Log("<abc> ReviewNumber() [" + numberStr + "] [" + yearUser + "]");

        // The difference is made absolute; e.g. a year 30 years before the current one gives 30
        // and passes, while 18 fails.
        int total = tempYear - yearUser;

        if (total < 0)
        {
            total = total * -1;
        }

        Debug.Log("<abc> - result: [" + total + "]");

        if (total <= 99 && total >= 21)
        {
            return true;
        }
        else
            return false;
    }
    #endregion

    #region COLORS
    public void SetRedAllViewer()
    {
        foreach (UIButtonNumberAccessViewer v in listNumberViewer)
        {
            v.SetWrongMode();
        }

        wrong = true;
    }

    public void SetNormalAllViewer()
    {
        wrong = false;
        currentNumberViewer = 0;

        foreach (UIButtonNumberAccessViewer v in listNumberViewer)
        {
            v.SetNormalMode();
        }
    }
    #endregion

}
