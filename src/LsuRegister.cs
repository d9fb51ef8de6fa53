/*
 * Runs the parent sign-up wizard. It validates the input fields as the user types and turns the
 * shared continue button on or off for each step. On each continue press it copies that step's
 * data into the manager's parent object or into DataManager's child DTO, then moves forward.
 * SetViewSingUpParent sets up the companion, cloud message, analytics and buttons for the step
 * index held by the view controller, and TouchButtonContinue branches on that same index. Steps 1
 * and 6 send requests instead of moving forward. The closing coroutines play the companion
 * animations, show a logo and load the houses menu scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LsuRegister : MonoBehaviour
{
    public List<CanvasGroup> viewsSignUpParent;
    /// <summary>
    /// Rows of the first view; Init sizes each one to 1.2 times the input-field width and 0.9 times
    /// its height.
    /// </summary>
    public List<RectTransform> linesInitView;
    public List<UIColorOption> colorOptions;
    /// <summary>
    /// The two rows of color options; Init sizes each to the input-field width by the color-option
    /// size.
    /// </summary>
    public RectTransform firtsLineColor;
    public RectTransform secondLineColor;
    /// <summary>
    /// Shown by ReviewDateParent while the typed year is valid or still one to three characters
    /// long, and hidden when its number text is longer than four characters.
    /// </summary>
    public GameObject textBarsDate;

    /// <summary>
    /// ageChild is copied into the child DTO on step 4; ageChildSelected must be true before step 4
    /// can continue.
    /// </summary>
    public List<UIAgeOption> ageOptions;
    [HideInInspector]
    public int ageChild;
    [HideInInspector]
    public bool ageChildSelected;
    public RectTransform rectAgeOptions;

    /// <summary>
    /// Intelligence ids picked on the goals step; ReviewGoalsChild derives goalSelected from the
    /// count, and ContinueSignUpView5 turns each id into a child preference.
    /// </summary>
    public List<int> goalsSelected;
    [HideInInspector]
    public bool goalSelected;
    public RectTransform rectContainetGoal1;
    public RectTransform rectContainetGoal2;

    /// <summary>
    /// Activated by DisplayLogoAndGoToMenu three seconds before the menu scene loads.
    /// </summary>
    public GameObject logoFinalView;
    public CanvasGroup viewLestStart;

    [Header("INPUT FIELDS - SIGN UP")]
    public UIInputField inputFirstNameParent;
    public UIInputField inputLastNameParent;
    public UIInputField inputDateParent;
    public UIInputField inputNameChild;
    public UIInputField inputDateChild;
    public UIInputField inputEmail;
    public UIInputField inputEmailConfirm;
    public UIInputFieldPassword inputPassword;
    /// <summary>
    /// Set from the system clock in Init and used as the upper bound for the parent's year of
    /// birth.
    /// </summary>
    public int currentYear;
    [HideInInspector]
    public Color colorSelected;
    public UIColorOption colorBannerChildProfile;
    public Text textBannerChildNameProfile;
    /// <summary>
    /// Manager singleton cached in Start; every other method here reads through it, so none of them
    /// can run before Start.
    /// </summary>
    LsuManager mainScript;
    /// <summary>
    /// Latch so the nice-name cloud animation plays only once per visit; step 1 resets it.
    /// </summary>
    bool lauchNiceName;
    /// <summary>
    /// Set by ReviewParentDownloaded; when true, step 2 takes email and password from the
    /// downloaded parent instead of the step 1 fields.
    /// </summary>
    bool needSetData;

    void Start()
    {   
        // Cached here rather than in Init because Init and the button handlers all depend on it.
        mainScript = LsuManager.instance;
    }

    public void Init()
    {
        rectAgeOptions.sizeDelta = new Vector2(mainScript.wInputField * 1.2f, mainScript.hInputField);

        rectContainetGoal1.sizeDelta = new Vector2(mainScript.wInputField * 1.4f, mainScript.hInputField * 1.5f);
        rectContainetGoal2.sizeDelta = new Vector2(mainScript.wInputField * 1.4f, mainScript.hInputField * 1.5f);

        foreach (RectTransform tR in linesInitView)
        {
            tR.sizeDelta = new Vector2(mainScript.wInputField * 1.2f, mainScript.hInputField * 0.9f);
        }
        firtsLineColor.sizeDelta = new Vector2(mainScript.wInputField, mainScript.sColorOption);
        secondLineColor.sizeDelta = new Vector2(mainScript.wInputField, mainScript.sColorOption);
        // Restores the default color choice each time Init runs, then records the current year for
        // the birth-year check.
        ResetColorOptions();
        currentYear = System.DateTime.Now.Year;
    }

    // - Reset Color Options
    public void ResetColorOptions(bool initial = true)
    {
        // With initial true the first option is selected and every other checkmark is cleared;
        // with false all checkmarks are cleared and nothing is selected.
        foreach (UIColorOption tColor in colorOptions)
        {
            if (initial)
            {
                if (colorOptions.IndexOf(tColor) != 0)
                {
                    tColor.DisableCheckmark();
                }
                else
                {
                    tColor.SelectColor();
                }
            }
            else
            {
                tColor.DisableCheckmark();
            }
        }
    }

    // - Wait for the cloud audio message, then launch Let's start
    public IEnumerator RunBeginLestStart()
    {
        // Waits the cloud audio length plus half a second so the message can finish before the
        // let's-start sequence begins.
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg + .5f);
        StartCoroutine(RunLestStart());
    }

    // - Launch Let's start, set messages and start UI characters animation
    public IEnumerator RunLestStart()
    {
        Debug.Log("<> RunLestStart()");
        // Shows the cloud with the let's-start message and gives it one second before the view
        // begins fading.
        mainScript.lsuCompanion.cloudMessage.SetActive(true);
        mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_lets_start);
        yield return new WaitForSeconds(1f);
        StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(viewLestStart, .5f));

        // The fade runs as its own coroutine, so these flags take effect immediately, not when the
        // fade ends.
        viewLestStart.interactable = true;
        viewLestStart.blocksRaycasts = true;

        // Hides the progress bar before the logo sequence.
        mainScript.lsuBar.cgBarProgress.alpha = 0f;
        StartCoroutine(DisplayLogoAndGoToMenu());
    }

    // - Show Welvelor logo, and when we ready, go to menu
    public IEnumerator DisplayLogoAndGoToMenu()
    {
        Debug.Log("<> DisplayLogoAndGoToMenu()");
        // Removes the carrier billing token, which LsuStart checks to choose its companion entry.
        DataManager.instance.DeleteCarrierBillingToken();
        mainScript.lsuCompanion.companionExpressions.SetTransformationAnimation();
        // Plays the transformation animation and waits for it with the audio length plus half a
        // second. From here to the scene load the delay is that length plus four seconds.
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg + .5f);

        // Hides the companion and cloud so the logo shows alone.
        mainScript.lsuCompanion.companion.SetActive(false);
        mainScript.lsuCompanion.cloudMessage.SetActive(false);

        yield return new WaitForSeconds(.5f);

        logoFinalView.SetActive(true);
        
        yield return new WaitForSeconds(3f);
        
        // Starts background sound just before the houses menu scene loads.
        ViewManager.instance.uIMain.PlaySoundBackground();
        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);        
    }

    // - Set sign up mode, then set views and animattion
    // Here when to touch button "I already have an account", in windows advice free user
    public void ComeFromWindowsInfoActivation()
    {
        // Jumps straight to index 8, which SetViewSingUpParent treats the same as the subscription
        // step 9, bypassing steps 1 to 7.
        mainScript.lsuView.indexView = 8;
        // School mode, sign-up mode and forward direction are all set before HideView is called.
        DataManager.schoolMode = false;
        mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
        StartCoroutine(mainScript.lsuCompanion.RunEnterCompanionSignUp());
        mainScript.lsuView.currentMoveView = LsuView.movingInView.FORWARD;
        mainScript.lsuView.HideView();
        StartCoroutine(mainScript.lsuUiElements.HidePreviews());
    }

    // - Display advice windows when free user
    // Here when to touch button "Create free account"
    public void TouchButtonCreateAccount()
    {
        // Only opens the advice window and logs the step; TouchButtonUnderstood continues the
        // flow.
        ViewManager.instance.ActiveCanvasGroup(mainScript.lsuFreeMode.canvasGroupWindowsAdvice);
        DataManager.instance.LogEvent("sign_up_step", "sign_up_trial_advice", "", 1);
    }

    // - Touch button understood, start sign Up Login process
    public void TouchButtonUnderstood()
    {
        // Same setup as ComeFromWindowsInfoActivation except indexView is left unchanged, so the
        // wizard moves forward from its current step, and the corner companion is hidden first.
        HideWindowsTrialAdvice();

        DataManager.schoolMode = false;
        mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
        StartCoroutine(mainScript.lsuCompanion.HideCompanionCorner());
        StartCoroutine(mainScript.lsuCompanion.RunEnterCompanionSignUp());
        mainScript.lsuView.currentMoveView = LsuView.movingInView.FORWARD;
        mainScript.lsuView.HideView();
        StartCoroutine(mainScript.lsuUiElements.HidePreviews());
    }

    // - Hide window, advide of free mode
    public void HideWindowsTrialAdvice()
    {
        ViewManager.instance.ActiveCanvasGroup(mainScript.lsuFreeMode.canvasGroupWindowsAdvice, false);
    }

    // - Review field name parent
    public void ReviewFirstNameParent()
    {
        // Validates the field, then re-evaluates step 2's continue button.
        mainScript.lsuInputs.ReviewFieldTypeName(inputFirstNameParent);
        ContinueSignUpView2();
    }

    // - Review second name parent
    public void ReviewLastNameParent()
    {
        mainScript.lsuInputs.ReviewFieldTypeName(inputLastNameParent);
        ContinueSignUpView2();
        // Only the last-name review triggers the nice-name animation, so it fires once both names
        // are ready and the last name has just been reviewed.
        ReadyNameParent();
    }

    // - Review field field date parent
    public void ReviewDateParent()
    {
        int tYear;
        // Text that does not parse as an int, including empty text, marks the field incomplete and
        // leaves the date bars as they were.
        if (int.TryParse(inputDateParent.field.text, out tYear))
        {
            // Digit count comes from the parsed number, so leading zeros drop: "0198" parses to
            // 198 and counts three digits.
            int tNumDigits = tYear.ToString().Length;
            
            // Four digits and not later than currentYear makes the year ready. A four-digit year
            // later than currentYear is marked wrong.
            if (tNumDigits == 4)
            {
                if (tYear <= currentYear)
                {
                    inputDateParent.ready = true;
                    inputDateParent.SetValidateMode();
                    textBarsDate.SetActive(true);
                }
                else
                {
                    inputDateParent.ready = false;
                    inputDateParent.SetWrongMode();
                }
            }            
            else if (tNumDigits > 0 && tNumDigits < 4)
            {
                // One to three characters counts as still typing: incomplete, with the bars shown.
                inputDateParent.ready = false;
                inputDateParent.SetIncompletedMode();
                textBarsDate.SetActive(true);
            }
            else
            {
                // Reached for numbers longer than four digits, such as 99999; the field stays
                // incomplete and the bars hide.
                inputDateParent.ready = false;
                inputDateParent.SetIncompletedMode();
                textBarsDate.SetActive(false);
            }
        }
        else
        {
            inputDateParent.ready = false;
            inputDateParent.SetIncompletedMode();
        }

        // Runs on every branch so the continue button follows the latest field state.
        ContinueSignUpView2();
        
    }

    // - When right fields, displays Cloud animation
    public void ReadyNameParent()
    {
        // Both name fields must be ready and the latch unset; the latch then blocks replays until
        // step 1 resets it.
        if (!lauchNiceName && inputFirstNameParent.ready && inputLastNameParent.ready)
        {
            lauchNiceName = true;
            mainScript.lsuCloud.DisplayAnimNiceName();
        }
    }

    // - Review ready fields and only continue when everything is ready
    public void ContinueSignUpView2()
    {
        // Step 2 can continue only when both names and the year are ready; each review method
        // calls this after updating its field.
        if (inputFirstNameParent.ready && inputLastNameParent.ready && inputDateParent.ready)
        {
            mainScript.lsuView.buttonContinue.EnableButtonContinue();
        }
        else
        {
            mainScript.lsuView.buttonContinue.DisableButtonContinue();
        }
    }

    // - Review field field name child
    public void ReviewNameChild()
    {
        mainScript.lsuInputs.ReviewFieldTypeName(inputNameChild);
        ContinueSignUpView4();
    }

    // - Review ready fields and only continue when everything is ready
    public void ContinueSignUpView4()
    {
        // Step 4 needs a valid child name and an age option chosen.
        if (inputNameChild.ready && ageChildSelected)
        {
            mainScript.lsuView.buttonContinue.EnableButtonContinue();
        }
        else
        {
            mainScript.lsuView.buttonContinue.DisableButtonContinue();
        }
    }

    // - Review goals selected in UIGoals child, when selected or deselected
    public void ReviewGoalsChild()
    {
        // goalSelected is true exactly when the list has at least one entry.
        if (goalsSelected.Count > 0)
        {
            goalSelected = true;
        }
        else
        {
            goalSelected = false;
        }

        ContinueSignUpView5();
    }

    // - Review ready fields and only continue when everything is ready
    public void ContinueSignUpView5()
    {
        Debug.Log("- ContinueSignUpView5(): " + goalSelected);
        // With goals chosen, the preference list is rebuilt from scratch on every evaluation, one
        // preference per id with only intelligenceId set. A repeated id gives a repeated
        // preference. With no goals, the previous list in the child DTO is left untouched.
        if (goalSelected)
        {
            // Save intelligence on DataManager and ContinueSignUpView
            DataManager.instance.childDTO.childPreferences = new List<ChildPreferenceDTO>();            
            foreach (int tIntelligence in goalsSelected)
            {
                ChildPreferenceDTO tPreference = new ChildPreferenceDTO();
                tPreference.intelligence = new IntelligenceDTO();
                tPreference.intelligence.intelligenceId = tIntelligence;
                DataManager.instance.childDTO.childPreferences.Add(tPreference);
            }

            mainScript.lsuView.buttonContinue.EnableButtonContinue();
        }
        else
        {
            mainScript.lsuView.buttonContinue.DisableButtonContinue();
        }
    }

    // - Review field Email
    public void ReviewEmail()
    {
        // Checks the format, then compares the pair. Both email review methods compare with the
        // other field, so editing either one updates the match result.
        mainScript.lsuInputs.ReviewFieldEmail(inputEmail);
        mainScript.lsuInputs.ReviewEmailCompare(inputEmail, inputEmailConfirm);
        ContinueSignUpView1();
    }

    // - Review field Email confirm
    public void ReviewEmailConfirm()
    {
        mainScript.lsuInputs.ReviewFieldEmail(inputEmailConfirm);
        mainScript.lsuInputs.ReviewEmailCompare(inputEmailConfirm, inputEmail);
        ContinueSignUpView1();
    }

    // - Review field Password
    public void ReviewPassword()
    {
        mainScript.lsuInputs.ReviewFieldPassword(inputPassword);
        ContinueSignUpView1();
    }

    // - Review ready fields and only continue when everything is ready
    public void ContinueSignUpView1()
    {
        // Step 1 needs both emails and the password ready.
        if (inputEmail.ready && inputEmailConfirm.ready && inputPassword.ready)
        {
            mainScript.lsuView.buttonContinue.EnableButtonContinue();
        }
        else
        {
            mainScript.lsuView.buttonContinue.DisableButtonContinue();
        }
    }

    // - Set color selected in banner customize profile child
    public void SetColorSelectedInBanner()
    {
        Debug.Log(colorBannerChildProfile);
        Debug.Log(colorBannerChildProfile.imgColor);
        Debug.Log(colorSelected);
        // Tints the banner's color option with the color picked on step 6.
        colorBannerChildProfile.imgColor.color = colorSelected;
    }

    // - Set child name in banner customize profile child
    public void SetNameChildInBanner()
    {
        string tName = inputNameChild.field.text;
        // An empty name field falls back to the first name of the currently open child, if it has
        // one.
        if (string.IsNullOrEmpty(tName) && ChildrenManager.instance.currentOpenChild.GetFirtsName() != null)
        {
            tName = ChildrenManager.instance.currentOpenChild.GetFirtsName();
        }
        textBannerChildNameProfile.text = tName;
    }

    // - Start register as adult mode
    public void TouchButtonAdultMode()
    {
        // Adult mode just advances the wizard.
        mainScript.lsuView.MoveForwardView();
    }

    // - If everything went well in request "getStudentPersonal"
    public void ReviewParentDownloaded()
    {
        Debug.Log("<data> - ReviewParentDownloaded()");

        Parent tParent = DataManager.instance.openUser.parent;
        // Reset on each download so an earlier result cannot carry over.
        needSetData = false;

        if (!DataManager.schoolMode)
        {
            // Outside school mode, a year of birth of 0 means the parent's personal info is
            // missing.
            if (tParent.yearOfBirth == 0)
            {
                needSetData = true;
            }
        }

        if (needSetData)
        {
            Debug.Log("<data> - Account need add info - NEED ADD PARENT INFO");
            // Keeps the downloaded parent on the manager and sends the user to the personal-info
            // view to complete it.
            mainScript.parent = DataManager.instance.openUser.parent;
            mainScript.lsuView.SetViewParentPersonal();
        }
        else
        {
            // Complete account: applies the user's language and goes on to review the children.
            mainScript.lsuLanguage.SetLanguageUserLogged();
            mainScript.lsuUserData.ReviewChildrenDownload();
        }
    }

    // --------------------------------------------------------------------------

    // - Control button next view in login or sign up processes
    public void TouchButtonContinue()
    {
        // Branches on the step the user is leaving; steps 1, 6 and 9 do not call MoveForwardView
        // here.
        switch (mainScript.lsuView.indexView)
        {
            // if touch continue on step email and password
            case 1:
                // Continue interaction is disabled while the credentials request runs.
                mainScript.lsuUiElements.DisableInteraction(true, mainScript.lsuView.buttonContinue);
                // * Instead call api directly we can't show register info step until receive a ok response
                mainScript.lsuApiUser.CallPutParentCredentials();
                break;

            // if touch continue on step name and age parent, and pass all process
            case 2:
                // A fresh Parent replaces any earlier one. When needSetData is set, the account
                // already exists, so email and password come from the downloaded user rather than
                // the step 1 fields.
                mainScript.parent = new Parent();
                if (!needSetData)
                {
                    mainScript.parent.email = inputEmail.field.text;
                    mainScript.parent.password = inputPassword.field.text;
                }
                else
                {
                    mainScript.parent.email = DataManager.instance.openUser.parent.email;
                    mainScript.parent.password = DataManager.instance.openUser.parent.password;
                }

                mainScript.parent.firstName = inputFirstNameParent.field.text;
                mainScript.parent.lastName = inputLastNameParent.field.text;                
                Debug.Log(int.Parse(inputDateParent.field.text).ToString() + " // " + inputDateParent.field.text);
                // Continue on step 2 is enabled only while the year is ready, which requires a
                // successful TryParse of the same text, so this parse succeeds.
                mainScript.parent.yearOfBirth = int.Parse(inputDateParent.field.text);
                mainScript.lsuView.MoveForwardView();
                break;


            // Save lang selected after set language view.
            case 3:
                Debug.Log("<signup><language> = Save Language() - [" + mainScript.lsuLanguage.primaryUserSelected + "] [" + mainScript.lsuLanguage.extraUserSelected + "]");
                // The chosen languages go into DataManager statics and PlayerPrefs as enum
                // strings, and into the parent as language objects looked up by iso code.
                DataManager.lang = mainScript.lsuLanguage.primaryUserSelected;
                DataManager.lang_base = mainScript.lsuLanguage.primaryUserSelected;
                DataManager.lang_ext = mainScript.lsuLanguage.extraUserSelected;
                PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, mainScript.lsuLanguage.primaryUserSelected.ToString());
                PlayerPrefs.SetString(DataManager.USER_LANG_EXT_SELECTED, mainScript.lsuLanguage.extraUserSelected.ToString());
                // Save in parent to send to welvelor API. primarylanguage - secondarylanguage
                mainScript.parent.language = DataManager.instance.GetLanguageByIsocode(mainScript.lsuLanguage.primaryUserSelected.ToString());
                mainScript.parent.secondaryLanguage = DataManager.instance.GetLanguageByIsocode(mainScript.lsuLanguage.extraUserSelected.ToString());
                Debug.Log("<signup><language> - Save Language " + mainScript.parent.language.isoCode + " " + mainScript.parent.secondaryLanguage.isoCode);

                // chage lang
                DataManager.instance.LoadI18NText("welvelor_" + DataManager.lang.ToString().ToLower());
                mainScript.lsuView.MoveForwardView();
                break;

            // Save child name and age selected
            case 4:
                // Child name and the age from the age options go into the shared child DTO.
                DataManager.instance.childDTO.name = inputNameChild.field.text;
                DataManager.instance.childDTO.age = ageChild;

                // Save language selected By parent
                if (DataManager.instance.languages != null)
                {
                    // When no parent was built in this session, the downloaded parent is used.
                    if (mainScript.parent == null)
                    {
                        mainScript.parent = new Parent();
                        mainScript.parent = DataManager.instance.openUser.parent;
                    }

                    // Child language ids are looked up with upper-cased iso codes, unlike step 3,
                    // which passes the enum string unchanged.
                    DataManager.instance.childDTO.primaryLanguage = new LanguageDTO(DataManager.instance.GetLanguageIdByIsocode(mainScript.lsuLanguage.primaryUserSelected.ToString().ToUpper()));
                    DataManager.instance.childDTO.secondaryLanguage = new LanguageDTO(DataManager.instance.GetLanguageIdByIsocode(mainScript.lsuLanguage.extraUserSelected.ToString().ToUpper()));
                }
                else
                {
                    // With no language list, the child gets no languages but the wizard still
                    // advances.
                    Debug.LogError("<languages> - Languages empty, no set initial base languages");
                }

                mainScript.lsuView.MoveForwardView();
                break;

            // Response step avatar color
            case 6:
                // Stores the color as six-digit hex without alpha, pure red becoming "FF0000",
                // then sends the parent personal data with continue disabled.
                DataManager.instance.childDTO.colorAvatar = ColorUtility.ToHtmlStringRGB(colorSelected);
                mainScript.lsuUiElements.DisableInteraction(true, mainScript.lsuView.buttonContinue);
                mainScript.lsuApiUser.CallPutParentPersonal();
                break;

            // if touch continue on step welcome
            case 7:
                mainScript.lsuView.MoveForwardView();
                break;

            // if touch continue on step subscription
            case 9:
                // Only the activation-code method acts here; otherwise pressing continue on step 9
                // does nothing.
                if (DataManager.selectMethodCode)
                {
                    // activation process with code
                    Debug.LogError("<code> Code entered");
                    mainScript.lsuUiElements.DisableInteraction(true, mainScript.lsuView.buttonContinue);
                    ParentSubscriptionDTO tPS = new ParentSubscriptionDTO();
                    tPS.email = DataManager.instance.openUser.parent.email;
                    tPS.source = "activation_code";
                    // The serial typed on the subscription view is sent upper-cased as the
                    // receipt, with the parent email and the activation-code source.
                    tPS.receiptData = mainScript.lsuSubscription.inputSerial.text.ToUpper();
                    DataManager.instance.CallSendInfoPurchase(tPS);
                }
                break;

            default:
                // Steps without their own case (0, 5, 8, 10) just advance.
                mainScript.lsuView.MoveForwardView();
                break;
        }
    }

    // - Manager of UI Sing Up in mode Parent
    public void SetViewSingUpParent()
    {
        Debug.Log("<view> = SetViewSingUpParent() - " + mainScript.lsuView.indexView);
        // Updates the progress bar, then hides the neighbor the user came from: index minus one
        // when moving forward, after disabling continue, and index plus one when moving back.
        mainScript.lsuBar.SetProgressBarSingUp();

        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD))
        {
            mainScript.lsuView.buttonContinue.DisableButtonContinue();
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
            // Intro view
            case 0:
                // Managment SingUp from product, when user was from Register setting
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(DataManager.SUBSCRIPTION_PRODUCT_ID)))
                {
                    // A stored product id skips the intro: index becomes 1 and this method runs
                    // again to set up step 1. The return stops the intro setup below.
                    mainScript.lsuView.indexView = 1;
                    SetViewSingUpParent();
                    return;
                }

                // Manager normal sing up
                DataManager.instance.DHEvent("dh_signup_email_password");
                // Intro: logs the screen, hides companion, cloud, buttons and the progress bar.
                DataManager.instance.LogScreen("sign_up_intro");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_intro", "", 1);
                mainScript.lsuCompanion.companion.SetActive(false);
                mainScript.lsuCompanion.cloudMessage.SetActive(false);
                mainScript.lsuView.DisplayButtonBack(false);
                mainScript.lsuView.DisplayButtonContinue(false);
                mainScript.lsuCompanion.MoveCompanionUp();
                mainScript.lsuBar.cgBarProgress.alpha = 0f;
                mainScript.lsuBar.barProgress.SetProgress(0f);

                // Coming back to the intro restores the previews. The companion re-enters only
                // when no deep-link review or login is pending.
                if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.BACK))
                {
                    mainScript.lsuUiElements.SetIdleCircle();
                    if (!DeepLinkHandler.needReview && !DeepLinkHandler.needViewLogin)
                    {
                        mainScript.lsuCompanion.EnterCompanionBottomCenter();
                    }
                    mainScript.lsuUiElements.ShowPreviews();
                    mainScript.lsuUiElements.uIPreviewActivities.EnableAlphaPreview();
                }

                // Previews stay visible and the bar stays hidden in both directions.
                mainScript.lsuUiElements.containerPreviews.alpha = 1f;
                mainScript.lsuBar.cgBarProgress.alpha = 0f;
                break;

            // Login or set Email and Password parent
            case 1:
                DataManager.instance.DHEvent("dh_signup_email_password");

                DataManager.instance.LogScreen("sign_up_email_password");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_email_password", "", 1);

                // Step 1 hides the previews and shows the bar in their place.
                mainScript.lsuUiElements.containerPreviews.alpha = 0f;
                mainScript.lsuBar.cgBarProgress.alpha = 1f;

                mainScript.lsuCompanion.cloudMessage.SetActive(true);
                mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_firts_set_email_password);
                StartCoroutine(mainScript.lsuCompanion.RunHiddingAnimation());
                mainScript.lsuView.DisplayButtonBack(false);
                mainScript.lsuView.DisplayButtonContinue(true);
                // Places the companion at fixed local coordinates before moving it up.
                mainScript.lsuCompanion.companion.transform.localPosition = new Vector3(0f, -.211f, 5.372f);
                mainScript.lsuCompanion.MoveCompanionUp();
                // Resets the latch so the nice-name animation can play again after returning here.
                lauchNiceName = false;
                // Sets continue from the current field states, so returning with valid fields
                // keeps it enabled.
                ContinueSignUpView1();
                mainScript.lsuView.ShowView(1);
                break;

            // Set identity parent, name, last-name and year of birthday
            case 2:
                DataManager.instance.DHEvent("dh_signup_name_age_parent");

                DataManager.instance.LogScreen("sign_up_set_name_age_parent");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_set_name_age_parent", "", 1);
                mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_add_name_age);
                // The companion moves up only when arriving forward; the back button stays hidden
                // on this step.
                mainScript.lsuCompanion.companionExpressions.SetAnxiousAnimation();

                if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD))
                {
                    mainScript.lsuCompanion.MoveCompanionUp();
                }

                mainScript.lsuView.DisplayButtonBack(false);
                mainScript.lsuView.DisplayButtonContinue(true);
                // Step 2's continue follows the current field states.
                ContinueSignUpView2();
                break;

            // Set language parent
            case 3:
                DataManager.instance.DHEvent("dh_signup_language");

                DataManager.instance.LogScreen("sign_up_set_lang");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_set_lang", "", 1);
                // set lang and update texts for not English systems in DB.
                LangHelper.SetSignUpLang(DataManager.lang);

                mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_set_languages);

                if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.BACK))
                {
                    mainScript.lsuCompanion.SetNormalCompanion();
                }

                // Builds the language options; continue is enabled with no check on this step.
                mainScript.lsuLanguage.InitLanguageOptions();
                mainScript.lsuView.DisplayButtonBack(true);
                mainScript.lsuView.DisplayButtonContinue(true);
                mainScript.lsuView.buttonContinue.EnableButtonContinue();
                break;

            // Configurattion profile child, first name and age
            case 4:
                DataManager.instance.DHEvent("dh_signup_name_age_child");

                DataManager.instance.LogScreen("sign_up_set_name_age_child");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_set_name_age_child", "", 1);
                mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_now_set_profile_child);

                // Continue is not re-evaluated here: arriving forward leaves it disabled until
                // ContinueSignUpView4 runs, and arriving back leaves it as it was.
                if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.BACK))
                {
                    mainScript.lsuCompanion.SetNormalCompanion();
                }

                mainScript.lsuView.DisplayButtonBack(true);
                mainScript.lsuView.DisplayButtonContinue(true);
                break;

            // Configuration profile child, Goals
            case 5:
                DataManager.instance.DHEvent("dh_signup_goals_child");

                DataManager.instance.LogScreen("sign_up_set_goals_child");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_set_goals_child", "", 1);
                // The goals step uses the extended cloud; continue waits for ReviewGoalsChild.
                mainScript.lsuCloud.SetSizeCloudExtend();
                mainScript.lsuCloud.cloud.SetNormalColor();
                mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_choose_learning_goals_child);
                mainScript.lsuView.DisplayButtonBack(true);
                mainScript.lsuView.DisplayButtonContinue(true);
                break;

            // Configuration profile child, color avatar
            case 6:
                DataManager.instance.DHEvent("dh_signup_color_avatar");

                DataManager.instance.LogScreen("sign_up_set_color_avatar_child");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_set_color_avatar_child", "", 1);
                // The color step restores the companion's original position and the normal cloud
                // size, and enables continue with no check.
                mainScript.lsuCompanion.MoveCompanionOriginalPos();

                if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD))
                {
                    mainScript.lsuCompanion.SetNormalCompanion();
                }

                mainScript.lsuCloud.SetSizeCloudNormal();
                mainScript.lsuCloud.cloud.SetNormalColor();
                mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_choose_nice_color);
                mainScript.lsuView.DisplayButtonBack(true);
                mainScript.lsuView.buttonContinue.EnableButtonContinue();
                mainScript.lsuView.DisplayButtonContinue(true);
                break;

            // Configuration profile child, Final view banner personalization
            case 7:
                DataManager.instance.DHEvent("dh_signup_done");

                DataManager.instance.LogScreen("sign_up_child_profile_confirmation");
                DataManager.instance.LogEvent("sign_up_step", "sign_up_child_profile_confirmation", "", 1);
                mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_child_profile_ready);
                mainScript.lsuCompanion.companionExpressions.SetWaitingHappyAnimation();
                // Fills the banner with the chosen color and the child name; the back button is
                // hidden on this step.
                SetColorSelectedInBanner();
                SetNameChildInBanner();
                mainScript.lsuView.DisplayButtonBack(false);
                mainScript.lsuView.buttonContinue.EnableButtonContinue();
                mainScript.lsuView.DisplayButtonContinue(true);
                break;

            // subscription, or select method activation code and input code
            case 8:
            // Steps 8 and 9 share this setup.
            case 9:
                Debug.Log("<register><subscription> step 9");

                // in MENA mode, buy subscription
                if (DataManager.instance.MENA_MODE)
                {
                    // In MENA_MODE a subscription purchase starts at once, with its origin marked
                    // as sign-up and the manager handed to ViewManager.
                    IAPManager.bypassSubscription = true;
                    DataManager.instance.buyedFrom = DataManager.subscriptionFrom.SignUp;
                    ViewManager.instance.uILoginSignUp = mainScript;
                    DataManager.instance.BuySubscription();
                }
                else // otherwise save purchase data and end sign up
                {
                    // Otherwise indexView becomes 10 and the purchase data is saved; step 10's
                    // setup does not run in this call.
                    mainScript.lsuView.indexView = 10;
                    DataManager.instance.SavePurchaseDataToWelvelorServer();
                }

                // Both branches hide view 9 and the continue button.
                mainScript.lsuView.HideView(9, true);
                mainScript.lsuView.DisplayButtonContinue(false);
                break;

            // end sing up parent mode
            case 10:
                // Clears the stored product id, so a later run of the intro step is not skipped.
                PlayerPrefs.DeleteKey(DataManager.SUBSCRIPTION_PRODUCT_ID);
                // Leaves free mode, shows the let's-start companion, and turns off both buttons.
                DataManager.instance.SetFreeMode(false);
                mainScript.lsuCompanion.SetUILestStartCompanion();
                mainScript.lsuView.DisplayButtonBack(false);
                mainScript.lsuView.buttonContinue.DisableButtonContinue();
                mainScript.lsuView.DisplayButtonContinue(false);
                break;
        }
    }
}
