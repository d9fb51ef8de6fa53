/*
 * Keeps children in rows defined by the caller, spreads each row evenly across this rect every
 * frame, and applies one shared scale to all children so that crowded neighbours keep marging
 * apart. Callers build the layout with Row and Add; Add opens a row if none is open, and Clear
 * destroys the children and forgets the rows. Arrange places the children, then FixElementSizes
 * calls ComputeFittingScale for each crowded neighbour pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControlledLayout : MonoBehaviour
{
    List<List<RectTransform>> rows = new List<List<RectTransform>>();
    List<RectTransform> currentRow;
    public float marging =1;
    public void Row()
    {
        rows.Add(currentRow = new List<RectTransform>());
    }

    public void Add(RectTransform t)
    {
        if (currentRow == null)
            Row();
        currentRow.Add(t);
        t.SetParent(transform);
    }

    public void Clear()
    {
        // GetComponentsInChildren also returns this object's own RectTransform and nested
        // descendants, so self is skipped.
        foreach (var childTransform in GetComponentsInChildren<RectTransform>())
        {
            if (childTransform == transform)
                continue;
            Destroy(childTransform.gameObject);
        }
        
        rows.Clear();
        currentRow = null;
    }
    RectTransform rectTransform;

    public void Arrange()
    {
        var rect = rectTransform.rect;
        for (int i = 0; i < rows.Count; i++)
        {
            // Row 0 takes the top slot; with 2 rows, it sits three quarters of the way up.
            var y = rect.y + rect.height * (rows.Count - i-1+0.5f) / (rows.Count);

            var row = rows[i];
            for (int j = 0; j < row.Count; j++)
            {
                var x = rect.x + rect.width * (j + 0.5f) / (row.Count);
                row[j].localPosition = new Vector3(x, y, 0);
            }
        }
        
        FixElementSizes();
    }

    float ComputeFittingScale(float aX, float aW, float bX ,float bW)
    {
        // Each item is given as a centre and a half-extent, left item first. The gap midpoint,
        // widened by marging, sets the limits. For example, centres 0 and 100 with half-widths 60
        // and marging 1 give limits 49.5 and 50.5, so the scale is 49.5/60 = 0.825.
        var aR = aX + aW;
        var bL = bX - bW;

        var tX = (aR + bL) / 2;
        var left = tX - marging/2;
        var right = tX + marging/2;

        var scale = 1f;
        if (aW > 0 && bW > 0)
        {
            scale = Mathf.Min((left - aX) / aW, -(right - bX) / bW);
        }
        else if (aW > 0)
        {
            scale = (left - aX) / aW;
        }
        else if (bW > 0)
        {
            scale = -(right - bX) / bW;
        }

        // A negative scale means the centres are closer together than marging.
        if (scale < 0)
        {
            throw new UnityException("resulting scale is less than 0");
        }
        return scale;
    }
    void FixElementSizes()
    {
        
        // A null currentRow means nothing has been added since creation or the last Clear.
        if (currentRow == null)
            return;

        var rect = rectTransform.rect;

        var fittingScale = 1f;

        var lastMaxHalfHeight = 0f;
        // These distant sentinels keep the first row, and the first item of each row, from being
        // compared against a neighbour.
        var lastCenterY = -10000f;

        for (int i = 0; i < rows.Count; i++)
        {
            var rowCenterY = rect.y + rect.height * (i+0.5f) / rows.Count;

            var maxHalfHeight = 0f;

            var row = rows[i];
            var lastWidth = 0f;
            var lastCenterX = -10000f;
            for (int j = 0; j < row.Count; j++)
            {
                var x = rect.x + rect.width * (j + 0.5f) / row.Count;
                var child = row[j];
                // This holds the full height; the row maximum is halved after the loop.
                var childHalfHeight = child.rect.height;

                if (childHalfHeight > maxHalfHeight)
                    maxHalfHeight = childHalfHeight;

                var childHalfWidth = child.rect.width / 2;
                var childLeftSide = x - child.rect.width;

                if (childLeftSide < lastCenterX + lastWidth + marging)
                    fittingScale = Mathf.Min(fittingScale, ComputeFittingScale(lastCenterX,lastWidth,x, childHalfWidth));

                lastWidth = child.rect.width/2;
                lastCenterX = x;
            }
            maxHalfHeight /= 2;

            var childTopSide = rowCenterY - maxHalfHeight;

            if (childTopSide < lastCenterY + lastMaxHalfHeight + marging)
            {
                fittingScale = Mathf.Min(fittingScale, ComputeFittingScale(lastCenterY, lastMaxHalfHeight, rowCenterY, maxHalfHeight));
            }
            lastMaxHalfHeight = maxHalfHeight;
            lastCenterY = rowCenterY;
        }
        
        
        // Because fittingScale starts at 1 on every call, children return to full size once
        // nothing is crowded.
        foreach (var row in rows)
        {
            foreach (var child in row)
            {
                child.localScale = new Vector3(fittingScale, fittingScale, fittingScale);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        Arrange();
    }
}
