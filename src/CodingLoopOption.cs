/*
 * A coding option with a loop-count label and a loop editor panel. When the inherited isAction
 * flag is set, Start shows the count label and moves the loop icon into a narrower horizontal span
 * of its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CodingLoopOption : CodingActionOption
{
    [Header("Loop Variables")]
    public Text loopQtty;
    public FadingUI loopEditorFade;
    public RectTransform loopIconRect;

    protected override void Start()
    {
        base.Start();

        if (isAction)
        {
            SetAsActionInSequence();
        }
    }

    private void SetAsActionInSequence()
    {
        loopQtty.gameObject.SetActive(true);
        // The anchors span 50% to 90% of the parent's width while the vertical anchors are kept,
        // and zeroing anchoredPosition centres the icon in that span.
        loopIconRect.anchorMin = new Vector2(0.5f, loopIconRect.anchorMin.y);
        loopIconRect.anchorMax = new Vector2(0.9f, loopIconRect.anchorMax.y);
        loopIconRect.anchoredPosition = Vector2.zero;
    }

    public void ToggleLoopEditor()
    {
        // Moving the editor under the parent of the inherited _t and resetting its rotation leaves
        // the editor unrotated in world space. Fade then receives whether removeBtn is active.
        loopEditorFade.transform.SetParent(_t.parent);
        loopEditorFade.transform.rotation = Quaternion.identity;
        loopEditorFade.Fade(removeBtn.gameObject.activeSelf);
    }
}
