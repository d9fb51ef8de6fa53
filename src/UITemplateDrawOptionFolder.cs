/*
 * Folder variant of a template option that adds a name bar, an option count and a folder;
 * SetColorBar tints the bar from an HTML colour string such as "#FF8800".
 */
using UnityEngine;
using UnityEngine.UI;

public class UITemplateDrawOptionFolder : UITemplateDrawOption
{
    public Color colorBarName;
    public Text textBarName;
    public Image imgBarName;

    public int numOptions;

    public FolderDrawOption folder;

    public void SetColorBar(string hex)
    {
        //Color from hexa
        ColorUtility.TryParseHtmlString(hex, out colorBarName);

        imgBarName.color = colorBarName;
    }
}
