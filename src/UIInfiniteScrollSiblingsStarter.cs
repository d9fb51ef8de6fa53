/*
 * Prepares a horizontal scroll list for wrap-around scrolling. It moves the last few children to
 * the front and offsets the content so the item that started first is placed toward the middle of
 * the canvas. Init runs in Awake unless initByUser is set, in which case the caller must run it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UIInfiniteScrollSiblingsStarter : MonoBehaviour
{
    private ScrollRect scrollRect;
    public RectTransform canvas;
    public int minimalChildCount = 5;
    public int reorderLastChildren = 3;
    public bool initByUser;

    private void Awake()
    {
        if (!initByUser){
            Init ();    
        }
    }

    void ScrollPositionChanged(Vector2 scrollRectPos)
    {
    }

    /// <summary>
    /// Nothing changes unless the content has more than minimalChildCount children. Each pass moves
    /// the current last child to the front, so reorderLastChildren passes bring that many items
    /// ahead of the original first item.
    /// </summary>
    public void Init(){
        scrollRect = GetComponent<ScrollRect>();
        int total = scrollRect.content.childCount;
        if (total > minimalChildCount)
        {
            for (int i = 0; i < reorderLastChildren; i++) //Default = 3
            {
                scrollRect.content.GetChild(total - 1).SetAsFirstSibling();
            }
        
            float width = scrollRect.content.GetChild(0).GetComponent<RectTransform>().rect.width;
            var hlg = scrollRect.GetComponentInChildren<HorizontalLayoutGroup>();
            // The width of child 0 is used for every item. The offset is item width times (n +
            // 0.5) plus n spacings, minus half the canvas width; with width 200, n 3, spacing 10
            // and canvas 1080 that gives x = -190.
            scrollRect.content.anchoredPosition = new Vector2(-width * (reorderLastChildren + 0.5f) - hlg.spacing * reorderLastChildren + canvas.rect.width / 2, 0);
            scrollRect.onValueChanged.AddListener(ScrollPositionChanged);
        }
    }
}
