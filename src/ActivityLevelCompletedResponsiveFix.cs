/*
 * Writes preset anchors and offsets onto listed RectTransforms every frame, in the editor as well,
 * because of ExecuteInEditMode. When neither debug nor isIphoneX is set, the component disables
 * itself. The loop still finishes in that frame, so the values are applied once.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ActivityLevelCompletedResponsiveFix : MonoBehaviour
{

    [System.Serializable]
    public class RectTransformResponsiveFix
    {
        public bool anchorPointsAdjust;

        [ConditionalHideAttribute("anchorPointsAdjust", true)]
        public Vector2 anchorMin;

        [ConditionalHideAttribute("anchorPointsAdjust", true)]
        public Vector2 anchorMax;

        public bool offsetAdjust;

        [ConditionalHideAttribute("offsetAdjust", true)]
        public Vector2 offsetMin;

        [ConditionalHideAttribute("offsetAdjust", true)]
        public Vector2 offsetMax;

        public RectTransform rectTransform;
    }

    public RectTransformResponsiveFix[] rectsToAdjust;

    public bool debug;
    public bool isIphoneX;

    // Update is called once per frame
    void Update()
    {
        if (!debug && !isIphoneX)
        {
            this.enabled = false;
        }

        for (int i = 0; i < rectsToAdjust.Length; i++)
        {
            
            // Each flag is checked on its own, so an entry can set anchors, offsets, both or
            // neither.
            if (rectsToAdjust[i].anchorPointsAdjust)
            {
                rectsToAdjust[i].rectTransform.anchorMin    = rectsToAdjust[i].anchorMin;
                rectsToAdjust[i].rectTransform.anchorMax    = rectsToAdjust[i].anchorMax;
            }

            if (rectsToAdjust[i].offsetAdjust)
            {
                rectsToAdjust[i].rectTransform.offsetMin = rectsToAdjust[i].offsetMin;
                // offsetMax is negated, so positive inspector values inset from the top-right. For
                // example, (0,40) becomes (0,-40) and lowers the top edge by 40 units.
                rectsToAdjust[i].rectTransform.offsetMax = -rectsToAdjust[i].offsetMax;

            }

        }
    }
}
