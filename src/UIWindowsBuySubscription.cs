/*
 * Drives a purchase window that switches between method options, a subscription plan panel and an
 * activation code panel, and mirrors the choice in DataManager's static flags. SetInfoSubscription
 * fills the monthly and yearly plan buttons through ViewManager, then disables the yearly one and
 * selects the monthly one. ReviewSerial enables Continue only while ViewManager accepts the typed
 * code. TouchButtonContinueCode sends the code through DataManager as an activation_code purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWindowsBuySubscription : MonoBehaviour
{
    [Header("MODES")]
    public List<UIButtonSubscriptionDH> plansModeDH;

    public Text textAfter;

    public GameObject contMethodOptions;
    public GameObject contMethodSubscription;
    public GameObject contMethodCode;

    public InputField inputSerial;
    public Text textAdviceCode;

    public UIButtonContinue buttonContinue;
    public Button buttonExitApple;

    public void Start() {
    }

    public void SetInfoSubscription() {
        // plansModeDH needs at least two entries: index 0 holds the monthly plan and index 1 the
        // yearly plan.
        ViewManager.instance.SetInfoButtonMonthlySubscription(plansModeDH[0]);
        ViewManager.instance.SetInfoButtonYearlySubscription(plansModeDH[1]);
        plansModeDH[1].Disable();
        plansModeDH[0].Selected();
    }

    public void ReviewSerial(InputField input) {
        // Any earlier advice message is cleared on every check, before the code is validated
        // again.
        textAdviceCode.text = "";
        if(ViewManager.instance.CheckSignalSerial(input,input.text)) {
            buttonContinue.EnableButtonContinue();
        } else {
            buttonContinue.DisableButtonContinue();
        }
    }

    public void TouchButtonContinueCode() {
        DataManager.instance.buyedFrom = DataManager.subscriptionFrom.Windows;
        ViewManager.instance.DisableInteraction(true,buttonContinue);
        ParentSubscriptionDTO parentSubscriptionDTO = new ParentSubscriptionDTO();
        parentSubscriptionDTO.email = DataManager.instance.openUser.parent.email;
        parentSubscriptionDTO.source = "activation_code";
        // The code is upper-cased, so a lowercase entry is sent the same as its capital form.
        parentSubscriptionDTO.receiptData = inputSerial.text.ToUpper();
        DataManager.instance.CallSendInfoPurchase(parentSubscriptionDTO, null, false);
    }

    public void TouchBackToMethod() {
        // Each Touch method sets both flags and all three panels, so exactly one panel is shown
        // and at most one flag is true.
        DataManager.selectMethodSubscription = false;
        DataManager.selectMethodCode = false;
        contMethodOptions.SetActive(true);
        contMethodCode.SetActive(false);
        contMethodSubscription.SetActive(false);
    }

    public void TouchSubscription() {
        DataManager.selectMethodSubscription = true;
        DataManager.selectMethodCode = false;
        contMethodOptions.SetActive(false);
        contMethodCode.SetActive(false);
        contMethodSubscription.SetActive(true);
    }

    public void TouchCode() {
        DataManager.selectMethodSubscription = false;
        DataManager.selectMethodCode = true;
        contMethodOptions.SetActive(false);
        contMethodCode.SetActive(true);
        contMethodSubscription.SetActive(false);
    }

    public void TouchTermsConditions() {
        ViewManager.instance.ShowTermsAndConditions();
    }
}
