/*
 * Runs the login, password-recovery and new-password screens of the login/sign-up flow, reaching
 * every sibling component and API caller through the LsuManager singleton cached in Start. Init
 * sizes and places the buttons from the manager's measurements; the manager calls it only after a
 * one-second wait in its own Start, by which time mainScript is set. Input review handlers check a
 * field through LsuInputs, then enable or disable the matching continue button, and touch handlers
 * lock a button and hand the request to an API component. SetViewLogin reacts to each view index
 * change by swapping panels and setting the companion's message and expression, with view 3
 * running the checkmark sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LsuLogin : MonoBehaviour
{
    public List<CanvasGroup> viewsLogin;    
    public RectTransform rectButtonLogin;
    public Text textButtonContinueLogin;
    public Text textCountryName;
    public RectTransform rectButtonLogIn;
    public RectTransform rectButtonSend;
    public RectTransform rectButtonUpdatePassword;
    public UIButtonContinue buttonContinueLogIn;
    public UIButtonContinue buttonContinueSend;
    public UIButtonContinue buttonContinuePassword;
    public AnimateScaleUpDown animCheckmark;
    public AnimateScaleUpDown animCheckmarkCircle;
    public CanvasGroup canvasGroupCheckmark;
    public CanvasGroup canvasGroupCheckmarkCircle;
    /// <summary>
    /// When true, the next arrival at view 1 shows the "done, now can log in" message instead of
    /// the default one and clears the flag there, so it affects a single visit.
    /// </summary>
    public bool comeFromUpdatePassword = false;
    /// <summary>
    /// Polled every frame by LsuManager.Update; when found true it is cleared and
    /// SetViewForgetPassword runs, so setting it defers the switch to the next frame.
    /// </summary>
    public bool needUpdatePassword = false;

    [Header("INPUTS")]
    public UIInputField inputLoginEmail;
    public UIInputFieldPassword inputLoginPassword;
    public UIInputField inputLoginEmailRecover;
    public UIInputFieldPassword inputLoginNewPasswordOne;
    public UIInputFieldPassword inputLoginNewPasswordTwo;

    /// <summary>
    /// Taken from LsuManager.instance in Start, which the manager sets in Awake; every other method
    /// depends on it being assigned.
    /// </summary>
    LsuManager mainScript;

    #region Generic
    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    void Start()
    {
        mainScript = LsuManager.instance;
    }

    /// <summary>
    /// Initialization
    /// </summary>
    public void Init()
    {
        // The login button is 10% wider than a standard button, for example a wButtonNormal of 400
        // gives 440; the local height is the button height, not the screen height in
        // mainScript.height.
        float width = mainScript.wButtonNormal * 1.1f;
        float height = mainScript.hButtonNormal;
        // Gap between stacked buttons, 30% of a button height: 100 gives 30.
        float sepB = height * 0.3f;
        
        rectButtonLogin.sizeDelta = new Vector2(width, mainScript.hButtonNormal);
        
        // Without a country the anchored position keeps its scene value; only the size is set.
        if (DataManager.instance.HaveCountry())
        {
            if (DataManager.instance.FromIQ() || DataManager.instance.FromNO())
            {
                // For IQ or NO the button sits two buttons and two gaps below a point a little
                // under the middle. With screen height 2100 and button height 100: aux2 = -1000, y
                // = -1000 - 100 - 30 - 100 - 30 = -1260.
                float aux2 = -mainScript.height / 2.1f;

                rectButtonLogin.anchoredPosition = new Vector2(0, aux2 - height - sepB - height - sepB);
            }
            else
            {
                // Other countries drop one button and one gap below the exact middle: aux = -1050,
                // y = -1050 - 100 - 30 = -1180.
                float aux = -mainScript.height / 2f;
                rectButtonLogin.anchoredPosition = new Vector2(0, aux - height - sepB);
            }
        }

        rectButtonLogIn.sizeDelta = new Vector2(mainScript.wButtonNormal, mainScript.hButtonNormal); ;
        rectButtonSend.sizeDelta = new Vector2(mainScript.wButtonNormal, mainScript.hButtonNormal); ;
        rectButtonUpdatePassword.sizeDelta = new Vector2(mainScript.wButtonNormal, mainScript.hButtonNormal); ;

        // Leaves both checkmark groups hidden with their animations reset, so the view-3 sequence
        // starts from its origin state.
        ShowCheckmark(false);
    }

    #region Checkmark check
    public void ShowCheckmarkCorrect(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmark, show);
    }

    public void ShowCheckmarkCircle(bool show)
    {
        ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmarkCircle, show);
    }

    /// <summary>
    /// Toggles the checkmark and its circle together; hiding also resets both animations to origin
    /// so a later SetAnimToTarget plays from the start again.
    /// </summary>
    public void ShowCheckmark(bool show)
    {
        ShowCheckmarkCorrect(show);
        ShowCheckmarkCircle(show);

        if(!show)
        {
            animCheckmark.SetAnimToOrigin();
            animCheckmarkCircle.SetAnimToOrigin();
        }
    }

    /// <summary>
    /// Confirms the recovery email in stages: the checkmark scales in, after 1 s it returns to
    /// origin while the circle scales in, after another 0.25 s the checkmark turns white, and after
    /// 6 more seconds (7.25 s in all) the app quits or moves to the next view.
    /// </summary>
    IEnumerator DisplayCheckmarkRecoverPassword()
    {
        // The checkmark first takes the circle's colour, then turns white once the circle has
        // appeared behind it.
        animCheckmark.GetComponent<Image>().color = animCheckmarkCircle.GetComponent<Image>().color;

        animCheckmark.SetAnimToTarget();

        ShowCheckmarkCorrect(true);

        yield return new WaitForSeconds(1);
        
        animCheckmark.SetAnimToOrigin();
        animCheckmarkCircle.SetAnimToTarget();

        ShowCheckmarkCircle(true);        

        yield return new WaitForSeconds(0.25f);
        
        animCheckmark.GetComponent<Image>().color = Color.white;

        yield return new WaitForSeconds(6f);

        // When API.disconnect is false, Application.Quit is requested; when true, the flow moves
        // forward to the next view instead.
        if(!API.disconnect)
        {
            Application.Quit();
        }
        else
        {
            mainScript.lsuView.MoveForwardView();
        }

        // The label key is "ui_country_" plus COUNTRY_APP in lower case, so "XY" gives
        // "ui_country_xy"; an empty or null value only logs.
        if (string.IsNullOrEmpty(DataManager.COUNTRY_APP))
        {
            Debug.Log("<abc> NULL or empty " + DataManager.COUNTRY_APP);
        }
        else
        {
            textCountryName.text = DataManager.instance.GetTextCountryName("ui_country_" + DataManager.COUNTRY_APP.ToLower());
        }
    }
    #endregion
    #endregion
    #region Singin
    /// <summary>
    /// Touch singin
    /// </summary>
    public void TouchSingIn()
    {
        Debug.Log("<abc> TouchSingIn()");
        // Resets the free-mode preference to 0 and hides the subscription circles before entering
        // login through the subscription path.
        PlayerPrefs.SetInt(DataManager.FREE_MODE_ACTIVED, 0);
        mainScript.lsuSubscription.contCirclesSubscription.SetActive(false);
        mainScript.lsuView.HideView(0, false);
        // Passing true makes TouchButtonLogin move the view forward immediately instead of hiding
        // the companion corner.
        TouchButtonLogin(true);
    }
    #endregion
    #region Login
    #region Cloud messages and companion        
    /// <summary>
    /// Touch button login when singin
    /// </summary>
    public void TouchButtonLogin(bool fromSubscription = false)
    {        
        Debug.Log("<abc> TouchButtonLogin()");
        DataManager.instance.LogEvent("menu_initial_view", "touch_login", "touch_login", 1);
        // Switches the flow to LOGIN mode before any view move so that move and the panel swaps
        // after it follow the login sequence.
        mainScript.lsuView.currentModeView = LsuView.modeView.LOGIN;

        // From the initial view the companion corner is hidden by a coroutine; from the
        // subscription path the view moves forward right away.
        if (!fromSubscription)
        {
            StartCoroutine(mainScript.lsuCompanion.HideCompanionCorner());
        }
        else
        {
            mainScript.lsuView.MoveForwardView();
        }

        // SetViewLogin reads this direction: FORWARD hides the panel at indexView - 1 and shows
        // the one at indexView.
        mainScript.lsuView.currentMoveView = LsuView.movingInView.FORWARD;
        mainScript.lsuView.HideView(0, false);
        StartCoroutine(mainScript.lsuUiElements.HidePreviews());
    }

    /// <summary>
    /// Run awesome let's play
    /// if you pass control to the Companion
    /// </summary>
    public void DisplayAwesomeLetsPlay()
    {
        Debug.Log("- DisplayAwesomeLetsPlay()");

        // Turns off the Button component so the login button takes no further touches while the
        // message plays and the scene loads.
        buttonContinueLogIn.GetComponent<Button>().enabled = false;

        StartCoroutine(RunAwesomeLetsPlay());
    }

    /// <summary>
    /// Cloud message
    /// Awesome let's play
    /// With audio
    /// </summary>
    IEnumerator RunAwesomeLetsPlay()
    {
        mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_awesome_lets_play);

        // Waits for the message audio plus one extra second, then restarts the background sound
        // and loads the MenuHouses scene.
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg + 1f);

        ViewManager.instance.uIMain.PlaySoundBackground();

        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);        
    }
    #endregion
    #region Login account
    #region With state right - wrong
    /// <summary>
    /// Touch button login account
    /// </summary>
    public void TouchButtonLoginAccount()
    {
        DataManager.instance.LogEvent("general_user", "action", "make_log_in", 1);

        // The continue label shows the loading text while LsuApiLogin runs the login request.
        textButtonContinueLogin.text = DataManager.instance.GetTextUI("ui_loading");

        mainScript.lsuApiLogin.CallLogin();
    }
    #endregion
    #endregion
    #region Login reset password
    /// <summary>
    /// Touch forget password
    /// </summary>
    public void TouchForgetPassword()
    {
        // Clears the recovery email and both new-password fields first, so a previous attempt is
        // not shown when the recovery view opens.
        CleanInputFieldsResetPassword();
        mainScript.lsuView.MoveForwardView();
    }

    /// <summary>
    /// Set view for set new password
    /// </summary>
    public void SetViewForgetPassword()
    {
        // Jumps straight to view 2 without a move and sets indexView to 2 so later forward and
        // back moves count from the recovery view; LsuManager.Update calls it when
        // needUpdatePassword is set.
        mainScript.lsuView.HideInitialViewIntro();

        mainScript.lsuView.DisplayButtonBack(true);
        mainScript.lsuView.currentModeView = LsuView.modeView.LOGIN;
        mainScript.lsuView.ShowView(2);        

        mainScript.lsuView.indexView = 2;

        mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_write_email_account_recover);
        mainScript.lsuCompanion.companionExpressions.SetIdleAnimation();
    }

    /// <summary>
    /// Touch button login send email reset password
    /// </summary>
    public void TouchButtonLoginSendEmailRecover()
    {
        // Disables interaction on the send button before the request is made.
        mainScript.lsuUiElements.DisableInteraction(true, buttonContinueSend);

        mainScript.lsuApiPassword.CallRequestRecoverPassword();
    }
    #endregion
    #region New password
    /// <summary>
    /// Continue recover process
    /// </summary>
    public void ContinueRecoverProcess()
    {
        Debug.Log("<deeplink> - ContinueRecoverProcess()");

        // LsuManager.Update calls this once after init when DeepLinkHandler.needReview is set;
        // token validation is done by LsuApiPassword.
        mainScript.lsuApiPassword.CallValidateToken();
    }

    /// <summary>
    /// Set view for set new password
    /// </summary>
    public void ValidatedTokenRecover()
    {
        // Shows view 4 directly with no back button and a reset checkmark, then re-enables and
        // raises the companion; unlike SetViewForgetPassword it leaves indexView unchanged.
        Debug.Log(" - ValidatedTokenRecover()");

        mainScript.lsuView.HideInitialViewIntro();

        mainScript.lsuView.DisplayButtonBack(false);
        ShowCheckmark(false);

        mainScript.lsuView.currentModeView = LsuView.modeView.LOGIN;
        mainScript.lsuView.ShowView(4);        

        mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_set_up_new_password);

        mainScript.lsuCompanion.companion.SetActive(true);

        mainScript.lsuCompanion.animContainerCompanion.enabled = true;

        // Both companion moves run in this order, the subscription variant first.
        mainScript.lsuCompanion.MoveCompanionUpSubscription1();
        mainScript.lsuCompanion.MoveCompanionUp();
        mainScript.lsuCompanion.companionExpressions.SetHidingEyesAnimation();
    }

    /// <summary>
    /// Touch button login send new password
    /// </summary>
    public void TouchButtonLoginUpdatePassword()
    {
        // Disables interaction on the update-password button before the update request.
        mainScript.lsuUiElements.DisableInteraction(true, buttonContinuePassword);

        mainScript.lsuApiPassword.CallUpdatePassword();
    }
    #endregion
    #region Inputs
    #region Clean inputs
    /// <summary>
    /// Clean input fields for singin
    /// </summary>
    public void CleanLoginInputFieldEmailPassword()
    {
        mainScript.lsuInputs.CleanInputField(inputLoginEmail);
        mainScript.lsuInputs.CleanInputField(inputLoginPassword);
    }

    /// <summary>
    /// Clean input fields for reset password
    /// </summary>
    void CleanInputFieldsResetPassword()
    {
        mainScript.lsuInputs.CleanInputField(inputLoginEmailRecover);
        mainScript.lsuInputs.CleanInputField(inputLoginNewPasswordOne);
        mainScript.lsuInputs.CleanInputField(inputLoginNewPasswordTwo);        
    }
    #endregion
    #region Review
    /// <summary>
    /// Review login email
    /// </summary>
    public void ReviewLoginEmail()
    {
        mainScript.lsuInputs.ReviewFieldEmail(inputLoginEmail);

        ContinueLogin();
    }

    /// <summary>
    /// Review login password
    /// </summary>
    public void ReviewLoginPassword()
    {
        mainScript.lsuInputs.ReviewFieldPassword(inputLoginPassword);

        ContinueLogin();
    }

    /// <summary>
    /// Continue for login
    /// </summary>
    public void ContinueLogin()
    {
        // The continue button is enabled only when both fields report ready; each review handler
        // calls this right after its own check, so the button follows the latest edit.
        if (inputLoginEmail.ready && inputLoginPassword.ready)
        {
            buttonContinueLogIn.EnableButtonContinue();
        }
        else
        {
            buttonContinueLogIn.DisableButtonContinue();
        }
    }
    #endregion
    #region Review reset password
    /// <summary>
    /// Review login email password
    /// </summary>
    public void ReviewLoginEmailRecover()
    {
        mainScript.lsuInputs.ReviewFieldEmail(inputLoginEmailRecover);

        ContinueEmailRecover();
    }

    /// <summary>
    /// Continue for reset password
    /// </summary>
    public void ContinueEmailRecover()
    {
        if (inputLoginEmailRecover.ready)
        {
            buttonContinueSend.EnableButtonContinue();
        }
        else
        {
            buttonContinueSend.DisableButtonContinue();
        }
    }
    #endregion
    #region Review new password
    /// <summary>
    /// Review login first password
    /// </summary>
    public void ReviewLoginPasswordOne()
    {
        mainScript.lsuInputs.ReviewFieldPassword(inputLoginNewPasswordOne);

        ContinuePassword();
    }

    /// <summary>
    /// Review login second password
    /// </summary>
    public void ReviewLoginPasswordTwo()
    {
        mainScript.lsuInputs.ReviewFieldPassword(inputLoginNewPasswordTwo);

        ContinuePassword();
    }

    /// <summary>
    /// Continue for update password
    /// </summary>
    public void ContinuePassword()
    {
        // Both new passwords must be ready before they are compared; otherwise the continue button
        // stays disabled.
        if (inputLoginNewPasswordOne.ready && 
            inputLoginNewPasswordTwo.ready)
        {
            // Both fields are set to Standard and refreshed before the comparison, then switched
            // back below.
            inputLoginNewPasswordOne.field.contentType = InputField.ContentType.Standard;
            inputLoginNewPasswordTwo.field.contentType = InputField.ContentType.Standard;

            inputLoginNewPasswordOne.field.ForceLabelUpdate();
            inputLoginNewPasswordTwo.field.ForceLabelUpdate();

            Debug.Log("P1: [hidden] P2: [hidden]");

            // Exact, case-sensitive comparison: "abc1" against "Abc1" disables the button.
            if (inputLoginNewPasswordOne.field.text == inputLoginNewPasswordTwo.field.text)
            {
                buttonContinuePassword.EnableButtonContinue();
            }
            else
            {
                buttonContinuePassword.DisableButtonContinue();
            }

            // Each field goes back to Password only when its own visibility toggle is off, so a
            // field the user chose to show stays readable.
            if (!inputLoginNewPasswordOne.passwordVisible)
            {
                inputLoginNewPasswordOne.field.contentType = InputField.ContentType.Password;
            }

            if (!inputLoginNewPasswordTwo.passwordVisible)
            {
                inputLoginNewPasswordTwo.field.contentType = InputField.ContentType.Password;
            }

            inputLoginNewPasswordOne.field.ForceLabelUpdate();
            inputLoginNewPasswordTwo.field.ForceLabelUpdate();
        }
        else
        {
            buttonContinuePassword.DisableButtonContinue();
        }
    }
    #endregion
    #endregion
    #endregion
    #region Views
    /// <summary>
    /// Set action for each transition view
    /// </summary>
    public void SetViewLogin()
    {
        // Called for each view change; the panels are swapped by direction first, then the switch
        // sets companion, bar and message for the new index.
        Debug.Log("= SetViewLogin() - [" + mainScript.lsuView.indexView.ToString() + "] [" + comeFromUpdatePassword.ToString() + "]");

        mainScript.lsuBar.SetProgressBarLogin();

        // A forward move into view 3 hides 2 and shows 3; a back move into 1 hides 2 and shows 1;
        // with any other direction, such as BYINDEX, no panel is swapped here.
        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD))
        {
            mainScript.lsuView.HideView(mainScript.lsuView.indexView - 1);
            mainScript.lsuView.ShowView(mainScript.lsuView.indexView);
        }
        else if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.BACK))
        {
            mainScript.lsuView.HideView(mainScript.lsuView.indexView + 1);
            mainScript.lsuView.ShowView(mainScript.lsuView.indexView);
        }
        
        switch (mainScript.lsuView.indexView)
        {
            // View 0 hides the back button, companion and cloud; only a back move also resets the
            // progress bar and restores the intro.
            case 0:
                mainScript.lsuView.DisplayButtonBack(false);
                mainScript.lsuCompanion.companion.SetActive(false);
                mainScript.lsuCompanion.cloudMessage.SetActive(false);

                if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.BACK))
                {
                    mainScript.lsuBar.cgBarProgress.alpha = 0;
                    mainScript.lsuBar.barProgress.SetProgress(0);

                    //Go back to looping intro
                    mainScript.lsuUiElements.SetIdleCircle();

                    // The companion re-enters only when no deep link is pending, since a pending
                    // one is about to change the screen.
                    if (!DeepLinkHandler.needReview && !DeepLinkHandler.needViewLogin)
                    {
                        mainScript.lsuCompanion.EnterCompanionBottomCenter();
                    }                    

                    mainScript.lsuUiElements.ShowPreviews(true);
                    mainScript.lsuUiElements.uIPreviewActivities.EnableAlphaPreview(true);
                }
                break;

            // View 1 shows the full progress bar, companion, cloud and back button.
            case 1:
                mainScript.lsuCompanion.DisplayCompanionLogin();                
                mainScript.lsuBar.cgBarProgress.alpha = 1;
                mainScript.lsuBar.barProgress.SetProgress(100);
                mainScript.lsuCompanion.companion.SetActive(true);
                mainScript.lsuCompanion.cloudMessage.SetActive(true);
                mainScript.lsuView.DisplayButtonBack(true);               

                if(!comeFromUpdatePassword)
                {
                    mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_using_account_data);
                    mainScript.lsuCompanion.companionExpressions.SetIdleAnimation();
                }
                else
                {
                    // The flag is cleared here so the "done" message appears only once.
                    comeFromUpdatePassword = false;

                    mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_done_now_can_log_in);
                    mainScript.lsuCompanion.companionExpressions.SetIdleAnimation();

                    // A BYINDEX move swapped no panels above, so the new-password view 4 is hidden
                    // explicitly and the current one shown.
                    if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.BYINDEX))
                    {
                        mainScript.lsuView.HideView(4);
                        mainScript.lsuView.ShowView(mainScript.lsuView.indexView);
                    }
                }
                break;

            case 2:
                mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_write_email_account_recover);
                mainScript.lsuCompanion.companionExpressions.SetIdleAnimation();
                break;

            // View 3 follows a sent recovery email; the checkmark coroutine ends it by quitting or
            // moving forward after about 7.25 s.
            case 3:
                mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_done_review_email);
                mainScript.lsuCompanion.companionExpressions.SetStandingRightFootAnimation();

                StartCoroutine(DisplayCheckmarkRecoverPassword());
                break;

            case 4:
                mainScript.lsuCloud.cloud.SetMsgLogin(CloudMsgLogin.login_set_up_new_password);
                mainScript.lsuCompanion.companionExpressions.SetHidingEyesAnimation();
                break;
        }
    }        
    #endregion
}
