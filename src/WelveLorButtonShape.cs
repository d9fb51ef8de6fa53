/*
 * Maps each button shape to the Resources path of its sprite. WelvelorButtonOptions reads it when
 * defining its buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;

public class WelveLorButtonShape
{

    public static Dictionary<shape, string> buttonShape = new Dictionary<shape, string>() {
        { shape.CIRCLE, "Images/circle" }
    };

    public enum shape
    {
        CIRCLE
    }

}
