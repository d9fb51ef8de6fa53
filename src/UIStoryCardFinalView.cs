/*
 * Shows a given sprite in the final view of a story card.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStoryCardFinalView : MonoBehaviour
{
    [Header("Image")]
    public Image image;

    public void SetImage(Sprite sp)
    {
        image.sprite = sp;
    }
}
