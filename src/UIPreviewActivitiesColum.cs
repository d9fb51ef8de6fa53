/*
 * Builds one vertical column of preview elements under a RectTransform, stacking each new instance
 * one preview height below the previous one. PrepareParameters must run first, because it fills
 * the static width and height shared by every column. Each created element receives this column's
 * speed and main script reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPreviewActivitiesColum : MonoBehaviour
{
    [Header("UI")]
    public UIPreviewActivities mainScript;
    public RectTransform column;
    public GameObject prefabPreview;
    [Header("VALUES")]
    public int previewsToShow;
    public int previewsReady;
    public float speedColumn;
    public float difference; //%
    public float time;
    public List<UIPreviewActivitiesElement> previews;
    public static float hPreview, wColumn;
    float currentPosY;

    /// <summary>
    /// Divides the parent's width evenly among the columns; for example, width 600 over 3 columns
    /// gives wColumn 200.
    /// </summary>
    public static void PrepareParameters(RectTransform columnExample, int numColumns)
    {
        wColumn = columnExample.transform.parent.GetComponent<RectTransform>().rect.width/numColumns;
        // The height is set only while it is still zero, so later calls keep the first value; a
        // width of 200 gives a height of 340.
        if( hPreview == 0 )
            hPreview = wColumn*1.7f;
    }

    public void ResetParameters()
    {
        previews = new List<UIPreviewActivitiesElement>();             
        currentPosY = 0;
        previewsReady = 0;
    }

    public void CreatePreviewInColumns()        {
                ResetParameters();
                // The start offset is difference percent of a preview height: 20 with a height of
                // 340 starts at 68.
                currentPosY = hPreview * difference / 100;
        for(int i = 0; i < previewsToShow; i++)
        {
            GameObject go = Instantiate(prefabPreview);
            go.name = "column_preview_"+i;
            go.transform.SetParent(column.transform, false);

            UIPreviewActivitiesElement uiPA = go.GetComponent<UIPreviewActivitiesElement>();
            uiPA.mainScript = mainScript;
            uiPA.speed = speedColumn;
            previews.Add(uiPA);

            var rect = go.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(wColumn, hPreview);
            rect.anchoredPosition = new Vector2(0,currentPosY);

            // Each next preview sits one full height lower, so the previews touch without gaps.
            currentPosY -= hPreview;
        }
    }
}
