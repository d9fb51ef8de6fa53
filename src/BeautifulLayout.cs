/*
 * Every frame, lays out all children of this RectTransform in a grid of roughly square cells that
 * fills the rect. It then shrinks the children uniformly when the closest pair of centres is
 * nearer than one element width plus margin. ArrangeAuto writes the positions, then calls
 * FixElementSizes, which reads them back; both rely on the RectTransform cached in Start.
 */
using UnityEngine;

public class BeautifulLayout : MonoBehaviour
{
    public bool singleColumn;
    public float elementSize;
    RectTransform rectTransform;
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        ArrangeAuto();
    }
    
    void FixElementSizes()
    {
      if (rectTransform.childCount == 0)
        return;
        
      RectTransform firstChild = rectTransform.GetChild(0).GetComponent<RectTransform>();
      // The element footprint is the first child's unscaled rect width plus margin; for example,
      // 95 + 5 gives 100.
      elementSize = firstChild.rect.size.x + margin;
      Debug.Log(elementSize);
      var minDistance = float.PositiveInfinity;
      for (int i = 0; i < rectTransform.childCount; i++)
      {
          var a = rectTransform.GetChild(i);
          for (int j = i+1; j < rectTransform.childCount; j++)
          {
              var b = rectTransform.GetChild(j);
              // Squared distances are compared across every pair, and only the smallest one is
              // square-rooted afterwards.
              var distance = (a.localPosition - b.localPosition).sqrMagnitude;
              if (distance < minDistance)
                  minDistance = distance;
          }
      }

      minDistance = Mathf.Sqrt(minDistance);
      
      // A zero distance leaves scales untouched. For example, a minimum of 80 against a size of
      // 100 scales each child to 0.8.
      if (minDistance > 0 && minDistance < elementSize)
      {
          var scale = minDistance / elementSize;
          for (int i = 0; i < rectTransform.childCount; i++)
          {
              var a = rectTransform.GetChild(i);
              
              a.localScale = new Vector3(scale, scale, scale);
          }
      }
    }
    public int margin=5;
    public void ArrangeAuto()
    {
        var rect = rectTransform.rect;
        Vector3[] vector3s = new Vector3[4];
        rectTransform.GetWorldCorners(vector3s);
        var ratio = rect.height / rect.width;
        // With 8 children in a 400×200 rect, the ratio is 0.5, so sqrt(16) gives 4 columns and
        // ceil(8/4) gives 2 rows.
        int columns = (int)Mathf.Round(Mathf.Sqrt(rectTransform.childCount / ratio));
        int rows = (int)Mathf.Ceil((float)rectTransform.childCount / columns);
        int remaining = rectTransform.childCount;

        for (int row = 0; row < rows; row++)
        {
            float y = rect.y + rect.height - (row + 0.5f) * (rect.height / rows);
            // Rows fill from the top down, and a shorter final row spreads its children across the
            // full width.
            int maxC = Mathf.Min(remaining, columns);
            for (int column = 0; column < maxC; column++)
            {
                float x = rect.x + (column + 0.5f) * (rect.width / maxC);
                // childCount - remaining is the index of the next unplaced child, in sibling
                // order.
                rectTransform.GetChild(rectTransform.childCount - remaining).GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0);
                remaining--;
            }
        }
        
        FixElementSizes();
    }
}
