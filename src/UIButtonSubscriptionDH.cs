/*
 * One selectable subscription plan button. A tap is ignored while a purchase is in progress or
 * when this button is already chosen. Otherwise every plan button in the owning screen's list is
 * reset and this one is selected. The chosen plan goes into the static planSelected, shared by all
 * instances, and the terms text comes from whichever parent is assigned, with mainScript taking
 * priority.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonSubscriptionDH : MonoBehaviour
{
    [Header("MAIN SCRIPT")]
    public LsuManager mainScript;
    [Header("WINDOWS SUBS")]
    public UIWindowsBuySubscription uIWindowsBuySubscription;
    [Header("MODE")]
    public planMode mode;

    [Header("UI")]
    public Text textTypeSubscription;
    public Text textSave;
    public Text textNumberPrice;
    public Text textPer;
    public Text textDescription;
    public Image borderButton;
    public Color colorNormal;
    public Color colorSelected;

    public static planMode planSelected;

    bool selected;

    public void TouchButtonPlanMode()
    {
        Debug.Log("<abc><subscription> - TouchButtonPlanMode() "+ (!IAPManager.instance.m_PurchaseInProgress));
        if (!IAPManager.instance.m_PurchaseInProgress)
        {
            Debug.Log("<abc><subscription> - !selected");
            if (!selected)
            {
                if (mainScript != null)
                {
                    foreach (var item in mainScript.lsuSubscription.plansModeDH)
                    {
                        item.Disable();
                    }
                }
                else if (uIWindowsBuySubscription != null)
                {
                    foreach (var item in uIWindowsBuySubscription.plansModeDH)
                    {
                        item.Disable();
                    }
                }

                Selected();
            }
        }
    }

    /// <summary>
    /// Expects mainScript or uIWindowsBuySubscription to be assigned; mainScript is used when both
    /// are.
    /// </summary>
    public void Selected()
    {
        selected = true;
        borderButton.color = colorSelected;

        planSelected = mode;

        if(mainScript!=null)
            ViewManager.instance.SetInfoTermsConditions(mainScript.lsuSubscription.textAfterFreeTrial);
        else
            ViewManager.instance.SetInfoTermsConditions(uIWindowsBuySubscription.textAfter);
    }

    public void Disable()
    {
        selected = false;
        borderButton.color = colorNormal;
    }
}
