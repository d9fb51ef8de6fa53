/*
 * Looks up a named avatar color through ViewManager and applies it to the background image,
 * keeping the color object in color.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAvatarProfileField : MonoBehaviour
{
    [Header("COLOR")]
    public GameObject backgroundColor;
    public WelveLorColor color;

    public void SetAvatarColorBackground(string name)
    {
        WelveLorColor pleiqcolor = ViewManager.GetPleIQColorAvatar(name);
        this.color = pleiqcolor;
        backgroundColor.GetComponent<Image>().color = pleiqcolor.color;
    }
}
