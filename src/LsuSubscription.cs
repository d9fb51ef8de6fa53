/*
 * Lays out and drives the subscription part of the sign-up flow: sizing its views, validating the
 * number-access step, starting the purchase and routing the user afterwards. The sizing methods
 * read dimensions that LsuUiElements.Init writes into the shared LsuManager, so they must run
 * after it. SetUISubscriptionDH must keep calling SetSizeView1SV before SetSizeView3SV, because
 * view 3 reuses the logo size that view 1 stores. Navigation state is LsuView's
 * indexViewSubscription, currentModeView and currentMoveView, which the touch handlers change
 * before showing or hiding views. Once-only analytics events are guarded by PlayerPrefs flags, and
 * the purchase path records its origin in DataManager.buyedFrom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using UnityEngine.Purchasing;
using System;
using UnityEngine.SceneManagement;

public class LsuSubscription : MonoBehaviour
{
    /// <summary>
    /// Shared layout and navigation hub, assigned in Start; any public method called before Start
    /// has run will fail on this null reference.
    /// </summary>
    LsuManager mainScript;

    public List<CanvasGroup> viewsSubscription;

    public RectTransform rectButtonSubscribePhone;
    public GameObject buttonsSelectMethod;

    public RectTransform rectButtonPlanModeMonthly;
    public RectTransform rectButtonPlanModeAnnually;
    public RectTransform rectTextSave12;
    public RectTransform rectTextTermsPrivacy;
    public RectTransform rectTextRememberAdvice;
    public RectTransform rectButtonCancelLastStepSub;
    
    [Header("MODES")]
    public List<UIButtonSubscriptionDH> plansModeDH;
    public List<UIButtonPlanMode> plansModes;
    public RectTransform contMethodActivation;
    public GameObject contMethodSubscription;
    public GameObject contMethodCode;

    [Header("LISTS RECT VIEW SUBSCRIPTION")]
    public List<RectTransform> rectTextOneLineMiniSV;
    public List<RectTransform> rectButtonRoundSV;
    public GameObject contCirclesSubscription;

    [Header("VIEW SUBSCRIPTION 1")]
    public RectTransform rectText7D;
    public RectTransform rectLogoABCV1;

    [Header("VIEW SUBSCRIPTION 2")]
    public UIButtonNumberAccessMatrix accessMatrix;
    public RectTransform rectTextHiThere;
    public RectTransform rectTextPleaseAsk;
    public RectTransform rectNumbersAccessViewer;
    public RectTransform rectNumbersAccess;

    [Header("VIEW SUBSCRIPTION 3")]
    public RectTransform rectContainerSubscription;
    public RectTransform rectTextTryFree7D;
    public RectTransform rectTextAfterFreeTrial;
    public RectTransform rectLogoABCV3;
    public Text textAfterFreeTrial;
    public Text textButtonBlue;
    public GameObject loaderButtonSubscription;

    [Header("SAVE 25")]
    public RectTransform rectSave25;
    /// <summary>
    /// Suffix appended to the plan analytics label; it is null until a discount is seen, and string
    /// concatenation treats null as empty.
    /// </summary>
    private string extra;

    [Header("SUBSCRIPTION/PROMO")]
    public Text textTitleMonthlySubs;
    public Text textDescMonthlySubs;
    public Text textTitleAnnuallySubs;
    public Text textDescAnnuallySubs;
    public Text textSave12;

    [Header("CODE")]
    public InputField inputSerial;
    public Text textAdviceCode;

    #region MyRegion
    /// <summary>
    /// Logo width and height computed in SetSizeView1SV and reused by SetSizeView3SV for the view 3
    /// logo.
    /// </summary>
    float wText7D;
    float hText7D;
    #endregion
    private void Start()
    {
        mainScript = LsuManager.instance;
    }


    /// <summary>
    /// Sizes the fixed subscription controls from LsuManager's button metrics. Example with
    /// hButtonNormal 160: the cancel button becomes 112 by 112 with font size 80.
    /// </summary>
    public void Init()
    {
        float w;
        float h;
        w = mainScript.hButtonNormal * 0.7f;
        h = mainScript.hButtonNormal * 0.7f;
        rectButtonCancelLastStepSub.sizeDelta = new Vector2(w, h);
        rectButtonCancelLastStepSub.transform.GetChild(0).GetComponent<Text>().fontSize = Mathf.RoundToInt(mainScript.hButtonNormal / 2);

        contMethodActivation.sizeDelta = new Vector2(mainScript.wButtonNormal, mainScript.wButtonPlanMode * 0.5f);

        float wButtonsSubscription;
        float hButtonsSubscription;

        wButtonsSubscription = mainScript.wButtonNormal * 1.1f;
        hButtonsSubscription = mainScript.hButtonNormal;


        // With no country known, the phone button keeps whatever active state it already has; only
        // the two listed countries show it, placed near the bottom at minus height / 2.1.
        if (DataManager.instance.HaveCountry())
        {
            if (DataManager.instance.FromIQ() || DataManager.instance.FromNO())
            {
                rectButtonSubscribePhone.sizeDelta = new Vector2(wButtonsSubscription, hButtonsSubscription);
                rectButtonSubscribePhone.gameObject.SetActive(true);

                float yLastButton;
                yLastButton = -mainScript.height / 2.1f;
                rectButtonSubscribePhone.anchoredPosition = new Vector2(0, yLastButton);
            }
            else
            {
                rectButtonSubscribePhone.gameObject.SetActive(false);
            }
        }

        rectButtonPlanModeMonthly.sizeDelta = new Vector2(mainScript.wButtonPlanMode, mainScript.hButtonPlanMode);
        rectButtonPlanModeAnnually.sizeDelta = new Vector2(mainScript.wButtonPlanMode, mainScript.hButtonPlanMode);
        rectTextSave12.sizeDelta = new Vector2(mainScript.wButtonPlanMode, (mainScript.hButtonPlanMode / 4));
        rectTextTermsPrivacy.sizeDelta = new Vector2(mainScript.wButtonPlanMode, (mainScript.hButtonPlanMode / 4));

        rectTextRememberAdvice.sizeDelta = new Vector2(mainScript.wButtonPlanMode * 1.2f, (mainScript.hButtonPlanMode / 2.3f));

        float wSave12;
        float hSave12;

        // Badge width is 20% of the annually button's width, read back after its resize above; the
        // badge keeps its current height. Example: an 864 by 192 plan button gives a 172.8 wide
        // badge at x ≈ 308.6, y 96, the upper right of that button.
        wSave12 = rectButtonPlanModeAnnually.rect.width * 20 / 100;
        hSave12 = rectSave25.rect.height;

        float x;
        float y;
        x = rectButtonPlanModeAnnually.rect.width / 2.8f;
        y = rectButtonPlanModeAnnually.rect.height / 2;

        rectSave25.sizeDelta = new Vector2(wSave12, hSave12);
        rectSave25.anchoredPosition = new Vector2(x, y);
    }

    /// <summary>
    /// Order matters: view 3 reads wText7D and hText7D, which SetSizeView1SV fills in.
    /// </summary>
    public void SetUISubscriptionDH()
    {
        SetSizeOneLineVS();
        SetSizeUINewSubscriptionView();
        SetSizeView1SV();
        SetSizeView2SV();
        SetSizeView3SV();
    }

    /// <summary>
    /// Every one-line text gets 80% of screen width and the advice height.
    /// </summary>
    public void SetSizeOneLineVS()
    {
        float w;
        w = mainScript.width * 0.8f;
        foreach (RectTransform rect in rectTextOneLineMiniSV)
        {            
            rect.sizeDelta = new Vector2(w, mainScript.hAdvice);
        }
    }

    public void SetSizeUINewSubscriptionView()
    {
        float wButtonsNewSubscriptionView;
        float hButtonsNewSubscriptionView;

        wButtonsNewSubscriptionView = mainScript.wButtonNormal * 1.1f;
        hButtonsNewSubscriptionView = mainScript.hButtonNormal;

        foreach (RectTransform rect in rectButtonRoundSV)
        {
            rect.sizeDelta = new Vector2(wButtonsNewSubscriptionView, hButtonsNewSubscriptionView);
        }
    }

    /// <summary>
    /// The logo keeps a 3:1 box, with its height reduced by 20%. Example on a 1080-wide phone: 702
    /// by 234 text box, logo 702 by 187.2; a tablet uses half the width instead.
    /// </summary>
    public void SetSizeView1SV()
    {
        if (ViewManager.instance.IsTablet())
        {
            wText7D = mainScript.width * 0.5f;
            hText7D = wText7D / 3;
            rectLogoABCV1.sizeDelta = new Vector2(wText7D, hText7D * 0.8f);
        }
        else
        {
            wText7D = mainScript.width * 0.65f;
            hText7D = wText7D / 3;
            rectLogoABCV1.sizeDelta = new Vector2(wText7D, hText7D * 0.8f);
        }

        rectText7D.sizeDelta = new Vector2(wText7D, hText7D);
    }

    /// <summary>
    /// The number-access box is 10% wider than its viewer, and its height is the viewer width /
    /// 3.5. Example on a 1080-wide phone: viewer 756 by 680.4, box 831.6 by 216.
    /// </summary>
    public void SetSizeView2SV()
    {
        float w = 0 , h = 0;
        w = mainScript.width * 0.9f;
        h = mainScript.hAdvice * 2.5f;
        rectTextHiThere.sizeDelta = new Vector2(w, h);
        rectTextPleaseAsk.sizeDelta = new Vector2(w, h);

        float wNA = 0, hNA = 0, wNAV = 0, hNAV = 0;
        if (ViewManager.instance.IsTablet())
        {
            wNAV = mainScript.width * 0.48f;
            hNAV = wNAV * 0.9f;
            wNA = wNAV * 1.1f;
            hNA = wNAV / 3.5f;
        }
        else
        {
            wNAV = mainScript.width * 0.7f;
            hNAV = wNAV * 0.9f;
            wNA = wNAV * 1.1f;
            hNA = wNAV / 3.5f;
        }
        rectNumbersAccessViewer.sizeDelta = new Vector2(wNAV, hNAV);
        rectNumbersAccess.sizeDelta = new Vector2(wNA, hNA);
    }

    /// <summary>
    /// The container is half as tall as it is wide. Example on a 1080-wide phone: 864 by 432; on a
    /// tablet, 60% of width instead of 80%.
    /// </summary>
    public void SetSizeView3SV()
    {
        float wFreeTrail = 0, hFreeTrail = 0;
    
        wFreeTrail = mainScript.width * 0.8f;
        hFreeTrail = mainScript.hAdvice * 3;

        rectTextAfterFreeTrial.sizeDelta = new Vector2(wFreeTrail, hFreeTrail);
        

        float wTextTry = 0, hTextTry = 0;

        wTextTry = mainScript.width * 0.9f;
        hTextTry = mainScript.hAdvice * 2.1f;
        rectTextTryFree7D.sizeDelta = new Vector2(wTextTry, hTextTry * 0.75f);
        textButtonBlue.text = DataManager.instance.GetTextUI("ui_join_now");

        float wContainerSV3 = 0, hContainerSV3 = 0;
        if (ViewManager.instance.IsTablet())
        {
            rectLogoABCV3.sizeDelta = new Vector2(wText7D, hText7D * 0.8f);
            wContainerSV3 = mainScript.width * 0.6f;
        }
        else
        {
            wContainerSV3 = mainScript.width * 0.8f;
            rectLogoABCV1.sizeDelta = new Vector2(wText7D, hText7D * 0.8f);
        }
        hContainerSV3 = wContainerSV3 / 2;
        rectContainerSubscription.sizeDelta = new Vector2(wContainerSV3, hContainerSV3);     
    }

    /// <summary>
    /// The date-validation event is logged only once per PlayerPrefs store, whether or not the
    /// number passes.
    /// </summary>
    public void TouchButtonContinueNumberAccess()
    {        
        if (PlayerPrefs.GetInt("DH_DATE_VALIDATION", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_DATE_VALIDATION", 1);
            DataManager.instance.DHEvent("dh_sub_button_date_validation_v2");
        }

        // On a correct number, the flow advances from view 1 to view 2 in buy mode and resets the
        // matrix colours before leaving it.
        if (accessMatrix.ReviewNumber()){

            mainScript.lsuView.indexViewSubscription ++;
            Debug.Log("<abc> TouchButtonContinueNumberAccess() " + mainScript.lsuView.indexViewSubscription);
            mainScript.lsuView.currentModeView = LsuView.modeView.BUY_SUBSCRIPTION;
            mainScript.lsuView.currentMoveView = LsuView.movingInView.FORWARD;
            mainScript.lsuView.HideView(1,true);
            accessMatrix.SetNormalAllViewer();
            mainScript.lsuView.ShowView(2,false);
            mainScript.lsuCompanion.MoveCompanionUpSubscription3();

            // The plan buttons are filled from ViewManager, and the monthly plan is then made the
            // default, with the yearly button disabled.
            ViewManager.instance.SetInfoButtonMonthlySubscription(plansModeDH[0]);
            ViewManager.instance.SetInfoButtonYearlySubscription(plansModeDH[1]);
            plansModeDH[1].Disable();
            plansModeDH[0].Selected();
        }
        else
        {
           // A wrong number marks every viewer red and keeps the user on this view.
           accessMatrix.SetRedAllViewer();
        }
    }

    /// <summary>
    /// Starts the purchase from the sign-up flow. The loader stays on until
    /// HideLoaderButtonPurchaseInProgresss or ContinueSignUpAfterPurchaseDH turns it off.
    /// </summary>
    public void TouchButtonStartYourFreeTrialSubscriptionDH()
    {
        Debug.Log("<abc><subscription> TouchButtonStartYourFreeTrialSubscriptionDH() " + mainScript.lsuView.indexViewSubscription);
        
        loaderButtonSubscription.SetActive(true);

        // The flag is set before the plan is checked, so only the plan selected on the first tap
        // is ever logged; a plan that is neither monthly nor annual logs nothing yet still sets
        // the flag.
        if (PlayerPrefs.GetInt("DH_PLAN_MODE_SUBSCRIPTION", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_PLAN_MODE_SUBSCRIPTION", 1);

            if (UIButtonSubscriptionDH.planSelected.Equals(planMode.Monthly))
            {
                Debug.Log("<abc><subscription> - Plan Mode Monthly SELECTED");
                DataManager.instance.DHEvent("dh_sub_select_monthly_v2");
            }
            else if (UIButtonSubscriptionDH.planSelected.Equals(planMode.Annually))
            {
                Debug.Log("<abc><subscription> - Plan Mode Annually SELECTED");
                DataManager.instance.DHEvent("dh_sub_select_yearly_v2");
            }
        }

        if(PlayerPrefs.GetInt("DH_START_SUBSCRIPTION", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_START_SUBSCRIPTION", 1);
            DataManager.instance.DHEvent("dh_sub_button_start_subscription_v2");
        }


        // The origin is recorded before buying, and ContinueSignUpAfterPurchaseDH later compares
        // buyedFrom against Windows to choose its route.
        DataManager.instance.buyedFrom = DataManager.subscriptionFrom.SignUp;
        ViewManager.instance.uILoginSignUp = mainScript;
        DataManager.instance.BuySubscription();
    }

    /// <summary>
    /// Ends sign-up after purchase and registration: it clears the stored product id, hides views 0
    /// and 1, leaves free mode and hands over to the companion with back and continue hidden.
    /// ContinueSignUpAfterPurchaseDH repeats this same finishing sequence in two of its branches.
    /// </summary>
    public void ContinueSignUpAfterPurchaseAndAccountRegistrationDH()
    {        
        PlayerPrefs.DeleteKey(DataManager.SUBSCRIPTION_PRODUCT_ID);

        mainScript.lsuView.HideView(0,false);
        mainScript.lsuView.HideView(1,false);
        DataManager.instance.SetFreeMode(false);
        mainScript.lsuCompanion.SetUILestStartCompanion();

        //Finish Login - Start companion
        mainScript.lsuView.DisplayButtonBack(false);
        mainScript.lsuView.buttonContinue.DisableButtonContinue();
        mainScript.lsuView.DisplayButtonContinue(false);
    }

    /// <summary>
    /// Routes the user after a purchase. MENA mode jumps to sign-up view 10. Otherwise a logged-in
    /// user either has the purchase saved to the server (code 200) or is finished. A logged-out
    /// user is finished if the purchase came from Windows, and otherwise restarts sign-up at view
    /// 0.
    /// </summary>
    public void ContinueSignUpAfterPurchaseDH()
    {
        Debug.Log("<subscription> - ContinueSignUpAfterPurchaseDH()");
        loaderButtonSubscription.SetActive(false);
        contCirclesSubscription.SetActive(false);
        mainScript.lsuView.HideView(2, true);

        // In MENA mode, the purchase advice window is not touched and the parent sign-up view is
        // set up directly.
        if (DataManager.instance.MENA_MODE)
        {
            mainScript.lsuView.indexView = 10;
            mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
            mainScript.lsuRegister.SetViewSingUpParent();
            Debug.Log("<subscription> - ContinueSignUpAfterPurchaseDH() MENA_MODE");
        }


        else
        {            
            Debug.Log("<subscription> - ContinueSignUpAfterPurchaseDH() NOT MENA_MODE");
            ViewManager.instance.ShowWindowsAdviceBuySubscription(false);

            if (DataManager.instance.UserLogged())
            {
                Debug.Log("<subscription> - ContinueSignUpAfterPurchaseDH() USER LOGGED");

                // The code number is fetched separately for the test, the log and the else-if
                // condition.
                if(DataManager.instance.HaveSubscriptionActivedCodeNumber() == 200) //SUBSCRIPTION EXPIRED
                {
                    Debug.Log("<subscription> - ContinueSignUpAfterPurchaseDH() SUB EXPIRED");
                    DataManager.instance.SavePurchaseDataToWelvelorServer();

                    Debug.Log("<subscription> <HaveSubscriptionActivedCodeNumber>" + DataManager.instance.HaveSubscriptionActivedCodeNumber());
                }
                else if (DataManager.instance.HaveSubscriptionActivedCodeNumber() != 200) //SUBSCRIPTION ACTIVE - Start companion
                {
                    Debug.Log("<subscription> - ContinueSignUpAfterPurchaseDH() SUB ACTIVE");
                    mainScript.lsuView.HideView(0,false);
                    mainScript.lsuView.HideView(1,false);
                    DataManager.instance.SetFreeMode(false);
                    mainScript.lsuCompanion.SetUILestStartCompanion();

                    //Finish Login - Start companion
                    mainScript.lsuView.DisplayButtonBack(false);
                    mainScript.lsuView.buttonContinue.DisableButtonContinue();
                    mainScript.lsuView.DisplayButtonContinue(false);
                }
                    
                
            }
            else
            {
                Debug.Log("<subscription> - ContinueSignUpAfterPurchaseDH() USER NOT LOGGED");

                if(DataManager.instance.buyedFrom == DataManager.subscriptionFrom.Windows)
                {
                    mainScript.lsuView.HideView(0,false);
                    mainScript.lsuView.HideView(1,false);
                    DataManager.instance.SetFreeMode(false);
                    mainScript.lsuCompanion.SetUILestStartCompanion();

                    //Finish Login - Start companion
                    mainScript.lsuView.DisplayButtonBack(false);
                    mainScript.lsuView.buttonContinue.DisableButtonContinue();
                    mainScript.lsuView.DisplayButtonContinue(false);
                }
                else
                {
                    // Index 0 with forward movement makes MoveForwardView run the sign-up sequence
                    // from its start.
                    mainScript.lsuView.indexView = 0;
                    mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
                    mainScript.lsuView.currentMoveView = LsuView.movingInView.FORWARD;
                    mainScript.lsuView.MoveForwardView();
                }
            }
            
        }
    }

    public void TouchButtonTermsConditions()
    {
        Debug.Log("<abc> TouchButtonTermsConditions()");
        ShowTermsAndConditions();
    }

    /// <summary>
    /// Shows the subscription panel instead of the code panel and logs the screen. Plan texts come
    /// from ViewManager: normal texts, including the save text, when there is no new-account
    /// discount, and discount texts otherwise.
    /// </summary>
    private void SetUISubscription()
    {
        Debug.Log("<view> " + DataManager.selectMethodSubscription + " suscription");
        DataManager.instance.LogScreen("sign_up_subscription_mode");
        DataManager.instance.LogEvent("sign_up_step", "sign_up_subscription_mode", "", 1);
        DataManager.instance.LogEvent("see_subscription_view", "user_see_subscription_view", "", 1);
        
        contMethodSubscription.SetActive(true);
        contMethodCode.SetActive(false);     

        if (!DataManager.instance.HaveDiscountPromotionNewAccount())
        {
            ViewManager.instance.SetTextSubscriptionNormalNew(textTitleMonthlySubs, textDescMonthlySubs, textTitleAnnuallySubs, textDescAnnuallySubs, textSave12);
        }
        else
        {
            ViewManager.instance.SetTextSubscriptionDiscount(textTitleMonthlySubs, textDescMonthlySubs, textTitleAnnuallySubs, textDescAnnuallySubs);
        }
        mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_begin_free_week);
        mainScript.lsuCompanion.companionExpressions.SetFloatingAnimation();

        // The companion is moved up only when arriving forward, so stepping back does not move it
        // again.
        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD))
        {
            mainScript.lsuCompanion.MoveCompanionUp();
        }

        mainScript.lsuView.DisplayButtonContinue(false);
    }

    /// <summary>
    /// Switching to code entry clears the serial field and shows continue disabled; ReviewSerial
    /// enables it once a serial passes the check.
    /// </summary>
    private void SetUICode()
    {
        Debug.Log("<view> " + DataManager.selectMethodSubscription + " code");
        DataManager.instance.LogScreen("sign_up_code_mode");
        DataManager.instance.LogEvent("sign_up_step", "sign_up_code_mode", "", 1);
        mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_set_code);

        contMethodSubscription.SetActive(false);
        contMethodCode.SetActive(true);

        inputSerial.text = "";
        mainScript.lsuView.buttonContinue.DisableButtonContinue();
        mainScript.lsuView.DisplayButtonContinue(true);
    }

    public void ShowTermsAndConditions()
    {
        DataManager.instance.LogEvent("parent_section", "action", "read_terms_conditions", 1);
        ViewManager.instance.ShowTermsAndConditions();
    }

    /// <summary>
    /// Logs the monthly choice. Example: with a discount, the label becomes "Monthlywith discount",
    /// since the suffix is joined without a space; without one, it is just "Monthly".
    /// </summary>
    public void TouchPlanModeMonthly()
    {
        Debug.Log("<subscription> - TouchPlanModeMonthly()");

        if (DataManager.instance.HaveDiscountPromotionNewAccount())
        {
            extra = "with discount";
        }
        DataManager.instance.LogEvent("sign_up", "subs_selected", planMode.Monthly.ToString() + extra, 1);

    }

    public void TouchPlanModeAnnually()
    {
        Debug.Log("<subscription> - TouchPlanModeAnnually()");

        // Once set, extra is never cleared in this class, so later taps keep the suffix.
        if (DataManager.instance.HaveDiscountPromotionNewAccount())
        {
            extra = "with discount";
        }
        DataManager.instance.LogEvent("sign_up", "subs_selected", planMode.Annually.ToString() +extra, 1);
    }

    public void HideLoaderButtonPurchaseInProgresss()
    {
        Debug.Log("<abc><subscription> -  HideLoaderButtonPurchaseInProgresss()");
        loaderButtonSubscription.SetActive(false);
    }

    /// <summary>
    /// Reports a failed purchase through the cloud message and the companion animation; it does not
    /// touch the loader.
    /// </summary>
    public void ShowProblemPurchaseInLogin()
    {
        Debug.Log("<subscription><error> - ShowProblemPurchaseInLogin()");

        mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
        mainScript.lsuCompanion.companionExpressions.SetCrazyEyesAnimation();
    }

    /// <summary>
    /// Restores the subscription view for indexViewSubscription. Index -1 leaves the subscription
    /// flow and returns to the login screen; indexes 0 and 1 put the companion back at its stored
    /// position.
    /// </summary>
    public void SetViewBackSubscriptionDH()
    {
        Debug.Log("<abc> SetBackViewSubscription()  [" + mainScript.lsuView.indexViewSubscription + "]");

        // When moving back, the view after the current index is hidden and the current one shown;
        // at -1 this is skipped, and the case below hides view 0 itself.
        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.BACK) && mainScript.lsuView.indexViewSubscription != -1)
        {
            mainScript.lsuView.HideView(mainScript.lsuView.indexViewSubscription + 1, true);
            mainScript.lsuView.ShowView(mainScript.lsuView.indexViewSubscription, false);
        }

        switch (mainScript.lsuView.indexViewSubscription)
        {
            // Returning to login: circles, companion, cloud and progress bar are hidden or reset,
            // and previews are shown again.
            case -1:
                mainScript.lsuView.DisplayButtonBack(false);

                mainScript.lsuView.HideView(mainScript.lsuView.indexViewSubscription + 1, false); //0
                contCirclesSubscription.SetActive(false);

                mainScript.lsuView.currentModeView = LsuView.modeView.LOGIN;

                mainScript.lsuCompanion.companion.SetActive(false);
                mainScript.lsuCompanion.cloudMessage.SetActive(false);
                mainScript.lsuBar.cgBarProgress.alpha = 0;
                mainScript.lsuBar.barProgress.SetProgress(0);

                mainScript.lsuUiElements.SetIdleCircle();

                // The companion enters only when no deep link asks for the review or login view.
                if (!DeepLinkHandler.needReview && !DeepLinkHandler.needViewLogin)
                {
                    mainScript.lsuCompanion.EnterCompanionBottomCenter();
                }
                mainScript.lsuUiElements.ShowPreviews(true);
                mainScript.lsuUiElements.uIPreviewActivities.EnableAlphaPreview(true);

                mainScript.lsuView.ShowView(0, true);
                break;
            case 0:
                accessMatrix.SetNormalAllViewer();
                mainScript.lsuCompanion.companion.transform.localPosition = mainScript.lsuCompanion.initalPosCompanion;
                break;     
            case 1:
                mainScript.lsuCompanion.companion.transform.localPosition = mainScript.lsuCompanion.lastPosCompanion;
                break;     
        }
    }

    /// <summary>
    /// The two method flags are set as a mutually exclusive pair before advancing, and the view
    /// sequence can use them to choose the next screen.
    /// </summary>
    public void TouchMethodSubscription()
    {

        ViewManager.instance.uILoginSignUp = mainScript;

        DataManager.selectMethodSubscription = true;
        DataManager.selectMethodCode = false;
        mainScript.lsuView.MoveForwardView();
    }

    public void TouchMethodCode()
    {

        ViewManager.instance.uILoginSignUp = mainScript;
        DataManager.selectMethodCode = true;
        DataManager.selectMethodSubscription = false;
        mainScript.lsuView.MoveForwardView();
    }

    /// <summary>
    /// The advice text is cleared on every edit; continue is enabled only while CheckSignalSerial
    /// accepts the current text.
    /// </summary>
    public void ReviewSerial(InputField input)
    {

        textAdviceCode.text = "";
        if (ViewManager.instance.CheckSignalSerial(input, input.text))
        {
            mainScript.lsuView.buttonContinue.EnableButtonContinue();
        }
        else
        {
            mainScript.lsuView.buttonContinue.DisableButtonContinue();
        }
    }
}
