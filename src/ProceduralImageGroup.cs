/*
 * Applies one border width and corner radius to a set of procedural images. This lets a single
 * call restyle their shapes together.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;



public class ProceduralImageGroup : MonoBehaviour
{
    public ProceduralImage[] images;

    /// <summary>
    /// Null images are skipped. A zero width or height is first filled in with borderWidth.
    /// BorderWidth is changed only on images that already have one, so filled images stay filled.
    /// The radius goes to any UniformModifier or OnlyOneEdgeModifier on the same object.
    /// </summary>
    public void Set(float borderWidth, float radius)
    {
        foreach (var image in images)
        {
            if (image != null)
            {
                var rect = image.GetComponent<RectTransform>();
                if (rect != null)
                {
                    if (rect.sizeDelta.x == 0)
                    {
                        rect.sizeDelta = new Vector2(borderWidth, rect.sizeDelta.y);
                    }
                    if (rect.sizeDelta.y == 0)
                    {
                        rect.sizeDelta = new Vector2(rect.sizeDelta.x, borderWidth);
                    }
                }
                // A BorderWidth of 0 draws a filled shape, so only outlined images get the new
                // width.
                if (image.BorderWidth > 0)
                {
                    image.BorderWidth = borderWidth;
                }
                var uniform = image.GetComponent<UniformModifier>();
                if (uniform != null)
                {
                    uniform.Radius = radius;
                }
                var one = image.GetComponent<OnlyOneEdgeModifier>();
                if (one != null)
                {
                    one.Radius = radius;
                }

                // Objects named Vertical or Horizontal get a fixed size from the border width; for
                // example, a width of 10 gives Vertical 14 by 20 and Horizontal 20 by 14.
                if (rect.name == "Vertical")
                {
                    rect.sizeDelta = new Vector2(borderWidth * 1.4f, borderWidth * 2);
                }

                if (rect.name == "Horizontal")
                {
                    rect.sizeDelta = new Vector2(borderWidth * 2, borderWidth * 1.4f);
                }
            }
        }
    }
}
