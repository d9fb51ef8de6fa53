/*
 * Drives the stepped login and sign-up screens. currentModeView picks which flow is shown and
 * indexView picks the step, with indexViewSubscription as a separate step counter for the
 * subscription flow. The Move methods change the index and record the direction in
 * currentMoveView, then hand off to the flow's controller on LsuManager. HideView and ShowView
 * fade the CanvasGroup at a given index in the current flow's list and switch its input on or off.
 * Other classes jump to a step by hiding the current view, setting currentModeView and indexView,
 * then calling MoveForwardView.
 */
using UnityEngine;
using System;

public class LsuView : MonoBehaviour
{

    public movingInView currentMoveView;
    public enum movingInView
    {
        FORWARD,
        BACK,
        BYINDEX,
    }

    public modeView currentModeView;
    public enum modeView
    {
        LOGIN,
        SIGN_UP,
        FREE_MODE,
        BUY_SUBSCRIPTION,
    }

    public int indexView;
    public int indexViewSubscription;


    [Header("BUTTONS")]
    public RectTransform rectButtonContinue;
    public UIButtonContinue buttonContinue;
    public GameObject buttonBack;

    /// <summary>
    /// When set, the back button leaves for the login/sign-up scene instead of stepping back. In
    /// the shown code it is only ever cleared.
    /// </summary>
    bool toBeginning;

    LsuManager mainScript;

    private void Start()
    {
        mainScript = LsuManager.instance;
        DisplayButtonBack(false);
    }


    /// <summary>
    /// Resets both step counters to 0 and gives the continue button the normal size stored on
    /// LsuManager. It uses mainScript, so Start must have run first.
    /// </summary>
    public void Init()
    {
        indexView = 0;
        indexViewSubscription = 0;

        rectButtonContinue.sizeDelta = new Vector2(mainScript.wButtonNormal, mainScript.hButtonNormal);
    }

    public void DisplayButtonBack(bool show)
    {
        buttonBack.SetActive(show);
        Debug.Log("<ui> DisplayButtonBack " + show);
    }

    public void DisplayButtonContinue(bool show)
    {
        buttonContinue.gameObject.SetActive(show);
    }

    public void TouchButtonBack()
    {
        Debug.Log("<button> - TouchButtonBack()" + toBeginning);

        if(!toBeginning)
            MoveBackView();
        else
        {
            // The flag is cleared before the scene loads, so it acts only once.
            toBeginning = false;
            ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
        }
    }


    
    public void MoveForwardView()
    {
        // The index rises before dispatch, so a caller that sets indexView to 7 lands on step 8.
        // BUY_SUBSCRIPTION has no forward handler here, so in that mode only the index and
        // direction change.
        indexView ++;

        Debug.LogWarning("<move> - MoveForwardView() to: " + indexView + " " + currentModeView);

        currentMoveView = movingInView.FORWARD;

        if (currentModeView.Equals(modeView.LOGIN))
            mainScript.lsuLogin.SetViewLogin();
        else if (currentModeView.Equals(modeView.SIGN_UP))
            mainScript.lsuRegister.SetViewSingUpParent();
        else if (currentModeView.Equals(modeView.FREE_MODE))
            mainScript.lsuFreeMode.SetViewFreeMode();
    }

    public void MoveBackView()
    {
        Debug.LogWarning("<move> - MoveBackView() to: " + indexView + " " + currentModeView);

        currentMoveView = movingInView.BACK;

        // FREE_MODE has no branch, so going back there only records the direction. The
        // subscription flow steps its own counter instead of indexView.
        if (currentModeView.Equals(modeView.LOGIN))
        {
            indexView--;
            mainScript.lsuLogin.SetViewLogin();
        }
        else if (currentModeView.Equals(modeView.SIGN_UP))
        {
            indexView--;
            mainScript.lsuRegister.SetViewSingUpParent();
        }
        else if (currentModeView.Equals(modeView.BUY_SUBSCRIPTION))
        {
            indexViewSubscription --;
            mainScript.lsuSubscription.SetViewBackSubscriptionDH();
        }
    }

    public void MoveViewByIndex(int i)
    {
        // Only LOGIN and SIGN_UP react to a direct jump; other modes just store the index.
        indexView = i;

        currentMoveView = movingInView.BYINDEX;

        if (currentModeView.Equals(modeView.LOGIN))
            mainScript.lsuLogin.SetViewLogin();
        else if (currentModeView.Equals(modeView.SIGN_UP))
            mainScript.lsuRegister.SetViewSingUpParent();
    }






    public void HideView(int n = 0, bool hideFast = false)
    {
        Debug.Log("<view><move> - HideView: " + n + " in " + currentModeView);

        CanvasGroup cg = null;

        // LOGIN, SIGN_UP and FREE_MODE index their lists directly. The subscription list is
        // range-checked: with three views, n from 0 to 2 is hidden and 3 only logs OUT.
        if (currentModeView.Equals(modeView.LOGIN))
            cg = mainScript.lsuLogin.viewsLogin[n];
        else if (currentModeView.Equals(modeView.SIGN_UP))
            cg = mainScript.lsuRegister.viewsSignUpParent[n];
        else if (currentModeView.Equals(modeView.FREE_MODE))
            cg = mainScript.lsuFreeMode.viewsFreeMode[n];
        else if (currentModeView.Equals(modeView.BUY_SUBSCRIPTION))
        {
            // Si hay una view de este modo y Index del Free Mode le mostramos
            if (n <= mainScript.lsuSubscription.viewsSubscription.Count - 1)
                cg = mainScript.lsuSubscription.viewsSubscription[n];
            else
                Debug.Log("<abc><view><move> = OUT");
        }


        // Input is turned off at once while the fade still runs, so a view on its way out takes no
        // clicks. hideFast skips the 0.5 s fade.
        if (cg != null)
        {
            if (hideFast)
                cg.alpha = 0;
            else
                StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(cg, 0.5f));

            cg.interactable = false;
            cg.blocksRaycasts = false;
        }
    }

    public void ShowView(int n, bool fadeEffect = true)
    {
        try
        {
            CanvasGroup cg = null;

            // FREE_MODE is not handled here, so showing a view in that mode always ends in the
            // null-view log.
            if (currentModeView.Equals(modeView.LOGIN))
                cg = mainScript.lsuLogin.viewsLogin[n];

            else if (currentModeView.Equals(modeView.SIGN_UP))
            {
                // In MENA mode, sign-up step 8 is left empty, so only the null-view log appears
                // there.
                if (DataManager.instance.MENA_MODE && n == 8) // NO view CODE if MENA_MODE
                    cg = null;
                else
                    cg = mainScript.lsuRegister.viewsSignUpParent[n];
            }
            else if (currentModeView.Equals(modeView.BUY_SUBSCRIPTION))
            {
                // Si hay una view de este modo y Index del Free Mode le mostramos
                if (n <= mainScript.lsuSubscription.viewsSubscription.Count - 1)
                {
                    // Showing the first subscription step also shows the back button.
                    if (n == 0)
                        DisplayButtonBack(true);
                    
                    cg = mainScript.lsuSubscription.viewsSubscription[n];
                }
                else
                    Debug.Log("<abc><view><move> = OUT");
            }
            
            

            if (cg != null)
            {
                Debug.Log("<view><move> = ShowView: " + n + " - " + cg.gameObject.name);
                if (fadeEffect)
                    StartCoroutine(ViewManager.instance.FadeInCanvasGroup(cg, 1));
                else
                    cg.alpha = 1;

                cg.interactable = true;
                cg.blocksRaycasts = true;
            }
            else
                Debug.Log("<view><move> = ShowView: NULL view");
        }
        catch (NullReferenceException e)
        {
            // A null reference anywhere above, such as a controller missing on LsuManager, is
            // logged instead of thrown.
            Debug.Log("<view><Exception> = ShowView: " + e.Message);
        }

    }

    /// <summary>
    /// Leaves the intro: hides step 0 and the previews, then shows the companion with its cloud
    /// message while hiding its corner version.
    /// </summary>
    public void HideInitialViewIntro()
    {
        currentMoveView = movingInView.FORWARD;
        HideView(0);
        StartCoroutine(mainScript.lsuUiElements.HidePreviews());
        mainScript.lsuUiElements.SetDisappearCirclesUp();

        //Show Companion
        mainScript.lsuCompanion.DisplayCompanionLogin();
        mainScript.lsuCompanion.animContainerCompanionCorner.gameObject.SetActive(false);
        mainScript.lsuCompanion.companion.SetActive(true);
        mainScript.lsuCompanion.cloudMessage.SetActive(true);
    }

    public void SetViewLoginUser()
    {
        Debug.Log("<view> - SetViewLogin()");

        currentModeView = modeView.LOGIN;

        // Hide Corner Companion
        StartCoroutine(mainScript.lsuCompanion.HideCompanionCorner());

        currentMoveView = movingInView.FORWARD;
        HideView(0);
        StartCoroutine(mainScript.lsuUiElements.HidePreviews());
    }

    /// <summary>
    /// Opens sign-up at step 2, since MoveForwardView raises 1 to 2.
    /// </summary>
    public void SetViewParentPersonal()
    {
        HideView(indexView);
        currentModeView = modeView.SIGN_UP;
        indexView = 1;
        MoveForwardView();
        mainScript.lsuUiElements.DisableInteraction(false);
    }
    /// <summary>
    /// Opens step 8 (7, raised by MoveForwardView) in SIGN_UP mode, not BUY_SUBSCRIPTION, after
    /// clearing toBeginning.
    /// </summary>
    public void SetViewBuySubscription()
    {
        toBeginning = false;
        HideView(indexView);
        currentModeView = modeView.SIGN_UP;
        indexView = 7;
        MoveForwardView();
        mainScript.lsuUiElements.DisableInteraction(false);
    }













    public void GoToPlayAnim()
    {
        Debug.Log("<login> = GoToPlayAnim()");

        // Logged
        DataManager.instance.SetUserLogged(true);

        // The user is marked logged before branching, so even the buy-subscription advice path
        // leaves them logged. School mode skips the subscription check.
        if (DataManager.schoolMode)
        {
            ViewManager.instance.uIMain.RefreshUIMain();
            mainScript.lsuCompanion.companionExpressions.SetCelebrateAnimation();
            mainScript.lsuLogin.DisplayAwesomeLetsPlay();
        }
        else
        {
            if (DataManager.instance.HaveSubscriptionActived())
            {
                // Refresh UI MAIN
                ViewManager.instance.uIMain.RefreshUIMain();
                mainScript.lsuCompanion.companionExpressions.SetCelebrateAnimation();
                mainScript.lsuLogin.DisplayAwesomeLetsPlay();
            }
            else
            {
                ViewManager.instance.ShowWindowsAdviceBuySubscription(true);
            }
        }
    }
}
