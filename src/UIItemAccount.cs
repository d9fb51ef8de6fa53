/*
 * Holds the icon, text and background references for one account menu entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemAccount : MonoBehaviour
{
    public Image icon;
    public Text text;
    public Image background;

   
}
