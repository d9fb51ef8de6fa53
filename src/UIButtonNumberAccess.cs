/*
 * Number-pad key that forwards its assigned digit to the matrix when touched.
 */
using UnityEngine;

public class UIButtonNumberAccess : MonoBehaviour
{
    #region VARIABLES
    public UIButtonNumberAccessMatrix accessMatrix;
    public int number;

    #endregion

    #region TOUCH
    public void TouchNumber()
    {
        accessMatrix.AddNumber(number);
    }
    #endregion

}
