/*
 * One of a set of subscription plan buttons that behave as a radio group. A touch is ignored while
 * a purchase is in progress or when this button is already selected. Otherwise it deselects the
 * other buttons and selects this one, which records its mode in the static planSelected shared by
 * all instances. At start the monthly button selects itself, and every other button deselects
 * itself and places its optional save-price badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonPlanMode : MonoBehaviour
{
    [Header("MAIN SCRIPT")]
    public LsuManager mainScript;

    [Header("MODE")]
    public planMode mode;

    [Header("UI")]
    public Image border;
    public Color normalBorder;
    public Color selectedBorder;

    [Header(" - Checkmark")]
    public Image backgroundCircle;
    public Image checkmark;

    [Header(" - TEXT")]
    public Text textTitle;
    public Text textDescription;

    [Header("FROM")]
    public bool fromWindows;

    [Header("OTHER PLAN")]
    public UIButtonPlanMode otherPlan;
    /// <summary>
    /// Static, so the last Selected call on any instance decides the plan, and it can be read
    /// without a reference to any button.
    /// </summary>
    public static planMode planSelected;

    private bool selected;

    [Header("OPTIONAL")]
    public RectTransform rectSavePrice;
    public float sizeSavePrice;

    void Start()
    {
        if (mode.Equals(planMode.Monthly))
        {
            Selected();
        }
        else
        {
            Disable();
            SetPositionRectSavePrice();
        }
    }

    public void TouchButtonPlanMode()
    {
        if (!IAPManager.instance.m_PurchaseInProgress)
            if (!selected)
            {
                // The windows variant clears only its paired button; otherwise every plan button
                // listed by the subscription screen is cleared, including this one, which Selected
                // then sets again.
                if (fromWindows)
                {
                    otherPlan.Disable();
                }
                else
                {
                    foreach (UIButtonPlanMode b in mainScript.lsuSubscription.plansModes)
                    {
                        b.Disable();
                    }
                }
                Selected();
            }
    }

    public void Disable()
    {
        selected = false;
        checkmark.enabled = false;
        backgroundCircle.enabled = false;
        border.color = normalBorder;
    }

    public void Selected()
    {
        selected = true;
        checkmark.enabled = true;
        backgroundCircle.enabled = true;
        border.color = selectedBorder;
        planSelected = mode;

        if (planSelected.Equals(planMode.Monthly))
        {
            Debug.Log("<subscription> - Plan Mode Monthly SELECTED");
        }
        else if (planSelected.Equals(planMode.Annually))
        {
            Debug.Log("<subscription> - Plan Mode Annually SELECTED");
        }
    }

    void SetPositionRectSavePrice()
    {
        if (rectSavePrice != null)
        {
            RectTransform rt = GetComponent<RectTransform>();
            // E.g. a button 280 wide and 100 high puts the badge at (100, 50) and, with
            // sizeSavePrice 40, makes it 112 wide.
            float x = rt.rect.width / 2.8f;
            float y = rt.rect.height / 2f;
            rectSavePrice.sizeDelta = new Vector2((rt.rect.width * sizeSavePrice / 100f), rectSavePrice.rect.height);
            rectSavePrice.anchoredPosition = new Vector2(x, y);
        }
    }
}
