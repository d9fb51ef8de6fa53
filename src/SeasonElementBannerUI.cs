/*
 * Shows a seasonal banner only while a special event is in season, choosing the Easter or Xmas
 * sprite; otherwise it removes its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeasonElementBannerUI : MonoBehaviour
{
    public Image banner;

    public Sprite spriteEaster;
    public Sprite spriteXmas;

    private void Start()
    {
        if (DataManager.instance.specialEvents.InSeason())
        {
            SetImagesElements();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetImagesElements()
    {
        // If neither check matches, the banner keeps its current sprite.
        if (DataManager.instance.specialEvents.IsEaster())
        {
            banner.sprite = spriteEaster;
        }
        else if (DataManager.instance.specialEvents.IsXmas())
        {
            banner.sprite = spriteXmas;
        }
    }
}
