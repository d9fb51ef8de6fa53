/*
 * In season, fills each listed image with a sprite picked at random from the seasonal list; out of
 * season, it destroys its object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonElementsCanvasUI : MonoBehaviour
{
    public List<Image> imagesElements;
    public List<Sprite> spritesEaster;

    private int nr;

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
        List<Sprite> sprites = new List<Sprite>();
        if (DataManager.instance.specialEvents.IsEaster())
        {
            sprites = spritesEaster;
        }
        else if (DataManager.instance.specialEvents.IsXmas())
        {
            sprites = spritesEaster;
        }

        //Season is false
        if (sprites.Count == 0) return;

        // An empty list, whether out of season or with no sprites assigned, leaves the images
        // unchanged.
        foreach (Image img in imagesElements)
        {
            // Int Range excludes the max, so nr runs from 0 to Count − 1; images may get the same
            // sprite.
            nr = Random.Range(0, sprites.Count);
            img.sprite = sprites[nr];
        }

    }
}
