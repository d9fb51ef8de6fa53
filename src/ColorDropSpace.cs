/*
 * Finds the object's RectTransform and Image on Start and exposes them as public fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorDropSpace : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rectTransform;
    [HideInInspector]
    public Image image;

    public void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
    }
}
