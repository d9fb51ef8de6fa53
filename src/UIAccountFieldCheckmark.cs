/*
 * Holds a group of circle checkmarks and a name field. CleanAll turns every circle off and
 * ActiveCheckmark turns on those whose numOption equals n, so calling both in that order gives a
 * single choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAccountFieldCheckmark : MonoBehaviour {

    public RectTransform nameField;

    public List<UICircleCheckmark> checkmarks;

    public void ResizeNameField(float w, float h)
    {
        // The field takes half the given height and sits at h/1.7; h = 100 gives height 50 at y ≈
        // 58.8.
        nameField.sizeDelta = new Vector2(w, h/2);
        nameField.anchoredPosition = new Vector2(0, (h / 1.7f));
    }

    public void CleanAll()
    {
        foreach(UICircleCheckmark check in checkmarks)
        {
            check.Disable();
        }
    }

    public void ActiveCheckmark(int n)
    {
        foreach (UICircleCheckmark check in checkmarks)
        {
            if(check.numOption == n)
            {
                check.Actived();
            }
        }
    }

}
