/*
 * Runs in edit mode too. Each frame it moves the image down by its scaled height, worked out from
 * the sprite's height-to-width ratio and the rect's width: half the height normally, and the full
 * height on a device that ViewManager reports as having a notch.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FitUIImageToTop : MonoBehaviour
{
    Image image;
    RectTransform rectTransform;
    Vector2 pos;
    float aspect;
    bool notch = false;

    public void Start()
    {
        image = GetComponent<Image>();
        rectTransform = transform as RectTransform;
        aspect = image.sprite.rect.height / image.sprite.rect.width;
        // Checked once at Start, so a later change is not seen until Start runs again.
        if (ViewManager.instance.HaveANotch())
            notch = true;
        else
            notch = false;
    }


    public void Update()
    {
        pos = rectTransform.localPosition;
        if(notch)
        {
            // For example, a 100×200 sprite in a 1080-wide rect gives 0.5 × 1080 = 540, so y =
            // -540 with a notch and -270 without.
            pos.y = -((image.sprite.rect.height / image.sprite.rect.width) * rectTransform.rect.width) * 1f;
        }
        else
        {
            pos.y = -((image.sprite.rect.height / image.sprite.rect.width) * rectTransform.rect.width) / 2f;
        }
        
        rectTransform.localPosition = pos;
    }
}
