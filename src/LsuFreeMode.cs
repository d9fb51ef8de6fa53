/*
 * Drives the free-mode and free-trial steps of the login and sign-up screens. It takes screen
 * sizes and sibling components from LsuManager.instance, which Start caches, so Init and the
 * handlers must run after Start. Init sizes the trial window and buttons. TouchFreeMode and
 * TouchButtonX switch DataManager into free mode and build a placeholder guest through
 * CreateParentFreeMode. Only the first free-mode entry plays a companion intro through chained
 * coroutines; later entries load the houses menu. SetViewFreeMode starts a separate chain that
 * ends in DisplayLogoAndGoToMenu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LsuFreeMode : MonoBehaviour
{
    /// <summary>
    /// Set in Start and null until then, so calling Init or a handler earlier throws a
    /// NullReferenceException.
    /// </summary>
    private LsuManager mainScript;
    public List<CanvasGroup> viewsFreeMode;
    public RectTransform rectButtonFreeMode, rectButtonStartFreeTrial;

    public CanvasGroup
        canvasGroupWindowsAdvice;
	
	public RectTransform
		rectWindowsTrialAdvice;

	void Start()
	{
		mainScript = LsuManager.instance;
    }

    public void Init()
    {
        // The window is 1.1 times the input-field width wide and 1.25 times that same width tall.
        // For example, wInputField 600 gives 660 by 750.
        rectWindowsTrialAdvice.sizeDelta = new Vector2(mainScript.wInputField * 1.1f, mainScript.wInputField * 1.25f);
		
        rectButtonStartFreeTrial.sizeDelta = new Vector2(mainScript.wButtonNormal, mainScript.hButtonNormal);
		
		// This local shadows the manager field: the free-mode button is 10% wider than a normal
		// button, with the same height.
		float wButtonNormal = mainScript.wButtonNormal * 1.1f;
        float hButtonNormal = mainScript.hButtonNormal;
        // The gap is 30% of the button height. Only the FromIQ/FromNO branch uses it, placing the
        // button one button height plus this gap lower.
        float offset = hButtonNormal * 0.30f;
        rectButtonFreeMode.sizeDelta = new Vector2(wButtonNormal, mainScript.hButtonNormal);

        // Without a country the free-mode button keeps whatever anchored position it already had.
        if (DataManager.instance.HaveCountry())
        {
            if (DataManager.instance.FromIQ() || DataManager.instance.FromNO())
            {
                // For example, with height 2100 and button height 100, the position is -1000 - 100
                // - 30 = -1130.
                float yPosButtonFreeMode = -mainScript.height / 2.1f;
                rectButtonFreeMode.anchoredPosition = new Vector2(0f, yPosButtonFreeMode - hButtonNormal - offset);
            }
            else
            {
                float yPosButtonFreeMode = -mainScript.height / 2f;
                rectButtonFreeMode.anchoredPosition = new Vector2(0f, yPosButtonFreeMode);
            }
        }
	}
	
	public void SetViewFreeMode()
	{
		Debug.Log("<freemode> SetViewFreeMode() - [" + mainScript.lsuView.indexView.ToString() + "]");

        // Views are swapped, hiding the previous index, only on a forward move; other moves leave
        // them as they are.
        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD))
        {
            mainScript.lsuView.HideView(mainScript.lsuView.indexView - 1, false);
            mainScript.lsuView.ShowView(mainScript.lsuView.indexView, true);
        }

        // The let's-start sequence runs whenever index 1 is reached, whatever the direction.
        if (mainScript.lsuView.indexView == 1)
        {
            Debug.Log("<freemode> SetViewFreeMode() - [" + mainScript.lsuView.indexView.ToString() + "]");
            SetUILestStartFreeMode();
        }
		
	}
	
	public void SetUILestStartFreeMode()
	{
		Debug.Log("<freemode> - RunBeginLestStart()");

        mainScript.lsuCompanion.companionExpressions.SetCelebrateAnimation();
        mainScript.lsuUiElements.SetAppearFromBottom();
        mainScript.lsuView.DisplayButtonBack(false);

        // The chain waits 0.8 s, shows the cloud message, waits 1 s, then fades the view and
        // starts the logo coroutine, about 1.8 s in all.
        StartCoroutine(RunBeginLestStartFreeMode());
    }

    public IEnumerator RunBeginLestStartFreeMode()
    {
        Debug.Log("<freemode> - RunBeginLestStartFreeMode()");

        yield return new WaitForSeconds(0.8f);
        mainScript.lsuCompanion.cloudMessage.SetActive(true);
        mainScript.lsuCloud.cloud.SetMsgSignUp(CloudMsgSignUp.sign_up_companion_lets_start);
        StartCoroutine(RunLestStartFreeMode());
    }

    public IEnumerator RunLestStartFreeMode()
    {
        Debug.Log("<freemode> - RunLestStartFreeMode()");

        yield return new WaitForSeconds(1f);
        // The fade is started, not awaited, so the interactable and raycast flags below are set
        // while it still runs.
        StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(mainScript.lsuRegister.viewLestStart, 0.5f));
        mainScript.lsuRegister.viewLestStart.interactable = true;
        mainScript.lsuRegister.viewLestStart.blocksRaycasts = true;

        mainScript.lsuBar.cgBarProgress.alpha = 0;
        StartCoroutine(mainScript.lsuRegister.DisplayLogoAndGoToMenu());
    }

    public void TouchButtonStartYourFreeTrial1()
    {
        // The index rises on every touch with no upper bound here. TouchButtonX later hides the
        // views at this index and the next.
        mainScript.lsuView.indexViewSubscription++;
        Debug.Log("<abc> TouchButtonStartYourFreeTrial1() " + mainScript.lsuView.indexViewSubscription.ToString());

        mainScript.lsuView.currentModeView = LsuView.modeView.BUY_SUBSCRIPTION;
        mainScript.lsuView.currentMoveView = LsuView.movingInView.FORWARD;

        // The PlayerPrefs flag lets the DHEvent call run only on the first touch on this device.
        if (PlayerPrefs.GetInt("DH_START_FREE_TRIAL", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_START_FREE_TRIAL", 1);
            DataManager.instance.DHEvent("dh_sub_button_start_free_trial_v2");
        }

        // Views 0 and 1 are fixed indices here, independent of indexViewSubscription.
        mainScript.lsuView.HideView(0, false);
        mainScript.lsuView.ShowView(1, false);

        mainScript.lsuCompanion.MoveCompanionUpSubscription2();
    }

	public void CreateParentFreeMode()
    {
        Debug.Log("<freemode> - CreateParentFreeMode()");
        // Builds a guest with no token, one parent and one child with fixed values and 100 coins.
        // It replaces any openUser DataManager already held.
        OpenUser newOpenUser = new OpenUser();
        newOpenUser.token = null;

        newOpenUser.parent = new Parent(100589, "Albert",
            "Einstein", "null");

        // Both lists are created here, so the child can be added and its pet list is empty rather
        // than null.
        newOpenUser.parent.children = new List<OpenChild>();

        OpenChild child = new OpenChild();
        child.childId = 123456;
        child.age = 8;
        child.colorAvatar = "16CC92";
        child.name = "Albert Einstein";
        child.coins = 100;
        child.pets = new List<OpenPet>();

        newOpenUser.parent.children.Add(child);
		
		DataManager.instance.openUser = newOpenUser;
		// The guest and its child take the languages in use, as DataManager.Awake gives them to a saved guest.
		DataManager.instance.SetLanguageUserAccount();
		// Saved at once, as the free-mode flag is: a start before the houses menu saves it would find no guest.
		DataManager.instance.SaveOpenUserData();
    }

    public void TouchButtonX()
    {
        // Hides the subscription view and the one after it, the pair that
        // TouchButtonStartYourFreeTrial1 advanced into.
        mainScript.lsuView.HideView(mainScript.lsuView.indexViewSubscription, false);
        mainScript.lsuView.DisplayButtonBack(false);
        mainScript.lsuView.HideView(mainScript.lsuView.indexViewSubscription + 1, false);

        mainScript.lsuSubscription.contCirclesSubscription.SetActive(false);

        // The mode is LOGIN while the login screen is restored and ends as FREE_MODE before the
        // scene loads.
        mainScript.lsuView.currentModeView = LsuView.modeView.LOGIN;

        mainScript.lsuCompanion.companion.SetActive(false);
        mainScript.lsuCompanion.cloudMessage.SetActive(false);
		
        mainScript.lsuBar.cgBarProgress.alpha = 0;
        mainScript.lsuBar.barProgress.SetProgress(0f);

        mainScript.lsuUiElements.SetIdleCircle();

        // The companion re-enters only when neither deep-link flag is set.
        if (!DeepLinkHandler.needReview && !DeepLinkHandler.needViewLogin)
        {
            mainScript.lsuCompanion.EnterCompanionBottomCenter();
        }
        mainScript.lsuUiElements.ShowPreviews(true);
        mainScript.lsuUiElements.uIPreviewActivities.EnableAlphaPreview(true);
        mainScript.lsuView.ShowView(0, true);
		
        // A new guest is created on every X touch, unlike TouchFreeMode, which creates one only on
        // the first entry.
        DataManager.instance.SetFreeMode(true);
        DataManager.schoolMode = false;
        CreateParentFreeMode();
		
        // With this flag set, a later TouchFreeMode skips the intro and loads the houses menu
        // directly.
        PlayerPrefs.SetInt(DataManager.FIRST_FREE_MODE_ACTIVED, 1);

        mainScript.lsuView.currentModeView = LsuView.modeView.FREE_MODE;

        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
    }

    public void TouchFreeMode()
    {
        Debug.Log("<freemode> - TouchFreeMode()");

        if (PlayerPrefs.GetInt("DH_PLAY_FREE", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_PLAY_FREE", 1);
            DataManager.instance.DHEvent("dh_play_free");
        }

        DataManager.instance.LogEvent("menu_initial_view", "touch_free_mode", "touch_free_mode", 1);
        DataManager.instance.SetFreeMode(true);
        DataManager.schoolMode = false;

        // On the first entry on this device the guest is created, the flag is set and the intro
        // plays. Later entries load the houses menu without creating a guest.
        if (PlayerPrefs.GetInt(DataManager.FIRST_FREE_MODE_ACTIVED, 0) == 0)
        {
            CreateParentFreeMode();
            PlayerPrefs.SetInt(DataManager.FIRST_FREE_MODE_ACTIVED, 1);
            mainScript.lsuView.currentModeView = LsuView.modeView.FREE_MODE;
            StartCoroutine(mainScript.lsuCompanion.HideCompanionCorner());

            StartCoroutine(RunEnterFreeMode());
            // The coroutine above has only reached its first wait, so its FORWARD check at the end
            // reads this value unless something changes it during the intro.
            mainScript.lsuView.currentMoveView = LsuView.movingInView.FORWARD;
            mainScript.lsuView.HideView(0, false);
            StartCoroutine(mainScript.lsuUiElements.HidePreviews());
            mainScript.lsuBar.cgBarProgress.alpha = 0;
        }
        else
        {
            ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        }
    }

    public IEnumerator RunEnterFreeMode()
    {
        mainScript.lsuCompanion.MoveCenterCompanionPos();
        mainScript.lsuCompanion.animContainerCompanion.enabled = false;

        yield return new WaitForSeconds(0.25f);
        mainScript.lsuCompanion.companion.SetActive(true);
        // A 180-degree turn around Y makes the companion face the other way as it enters.
        mainScript.lsuCompanion.containerCompanionMove.rotation = Quaternion.Euler(0f, -180f, 0f);

        mainScript.lsuCloud.MoveCloudEnterCompanion();

        yield return new WaitForSeconds(0.3f);
        mainScript.lsuCompanion.companionExpressions.SetHelloAnimation();
        mainScript.lsuUiElements.SetDisappearCirclesUp();
        yield return new WaitForSeconds(0.7f);

        StartCoroutine(mainScript.lsuCloud.PlayWelcomeABCWorld());
        mainScript.lsuCompanion.cloudMessage.SetActive(true);

        // This waits the cloud audio time plus half a second, so the intro lasts 1.75 s plus
        // timeAudioMsg.
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg + 0.5f);
        mainScript.lsuCompanion.cloudMessage.SetActive(false);

        // If the move is no longer FORWARD, the idle animation and the view advance are both
        // skipped.
        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD))
        {
            mainScript.lsuCompanion.companionExpressions.SetIdleAnimation();
            mainScript.lsuView.MoveForwardView();
        }
    }
}
