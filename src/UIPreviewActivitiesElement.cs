/*
 * Scrolls a preview image steadily upward every frame and exposes SetSprite to change the
 * displayed image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPreviewActivitiesElement : MonoBehaviour
{
    public UIPreviewActivities mainScript;
    public CanvasGroup canvasGroup;
    public Image img;
    [Header("MOVE")]    
    public RectTransform rect;    
    public float speed;
    [HideInInspector]
    public float go;
    private bool doneShow;

    void Update()
    {    
        // Scaling by deltaTime makes speed units per second, independent of frame rate.
        rect.transform.Translate(Vector2.up * Time.deltaTime * speed);               
    }
    public void SetSprite(Sprite sprite)
    {
        img.sprite = sprite;
    }
}
