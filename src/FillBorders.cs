using UnityEngine;

/// <summary>
/// Each frame, stretches four border rects so their inner edge meets the matching edge of the
/// target rect.
/// </summary>
public class FillBorders : MonoBehaviour
{
    public RectTransform target;

    public RectTransform leftBorder;
    public RectTransform rightBorder;
    public RectTransform topBorder;
    public RectTransform bottomBorder;

    /// <summary>
    /// World-space bounding box, so it still holds when the rect is rotated or scaled.
    /// </summary>
    private Rect GetWorldRect(RectTransform t)
    {
        Vector3[] corners = new Vector3[4];
        t.GetWorldCorners(corners);

        float minX = float.PositiveInfinity, maxX = float.NegativeInfinity;
        float minY = float.PositiveInfinity, maxY = float.NegativeInfinity;
        for (int i = 0; i < 4; i++)
        {
            if (corners[i].x < minX)
                minX = corners[i].x;
            if (corners[i].x > maxX)
                maxX = corners[i].x;
            
            if (corners[i].y < minY)
                minY = corners[i].y;
            if (corners[i].y > maxY)
                maxY = corners[i].y;
        }

        return new Rect(minX, minY, maxX-minX, maxY-minY);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Rect targetWorldRect = GetWorldRect(target);

        Rect rectLeftBorder = GetWorldRect(leftBorder);
        // Ratio of the wanted distance to the current distance from the pivot to the inner edge.
        // For example, a distance of 3 against a current 2 scales x by 1.5. If the inner edge sits
        // on the pivot, this divides by zero, so a zero or non-finite factor is not applied.
        float factor = (targetWorldRect.xMin-leftBorder.position.x)/(rectLeftBorder.xMax-leftBorder.position.x);
        if (factor != 0f && !float.IsNaN(factor) && !float.IsInfinity(factor))
            leftBorder.localScale = new Vector3(factor*leftBorder.localScale.x, leftBorder.localScale.y, leftBorder.localScale.z);

        Rect rectRightBorder = GetWorldRect(rightBorder);
        factor = (targetWorldRect.xMax-rightBorder.position.x)/(rectRightBorder.xMin-rightBorder.position.x);
        if (factor != 0f && !float.IsNaN(factor) && !float.IsInfinity(factor))
            rightBorder.localScale = new Vector3(factor*rightBorder.localScale.x, rightBorder.localScale.y, rightBorder.localScale.z);

        Rect rectTopBorder = GetWorldRect(topBorder);
        factor = (targetWorldRect.yMax-topBorder.position.y)/(rectTopBorder.yMin-topBorder.position.y);
        if (factor != 0f && !float.IsNaN(factor) && !float.IsInfinity(factor))
            topBorder.localScale = new Vector3(topBorder.localScale.x, factor*topBorder.localScale.y, topBorder.localScale.z);

        Rect rectBottomBorder = GetWorldRect(bottomBorder);
        factor = (targetWorldRect.yMin-bottomBorder.position.y)/(rectBottomBorder.yMax-bottomBorder.position.y);
        if (factor != 0f && !float.IsNaN(factor) && !float.IsInfinity(factor))
            bottomBorder.localScale = new Vector3(bottomBorder.localScale.x, factor*bottomBorder.localScale.y, bottomBorder.localScale.z);
    }
}
