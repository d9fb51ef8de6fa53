/*
 * Controls the 3D companion on the login and sign-up screens: its entry sequences for the
 * subscription, carrier-billing and sign-up flows, its manual repositioning, and its handoff to
 * the cloud and view components. Each entry coroutine activates the companion, triggers "enter",
 * plays hello, starts the welcome cloud message and waits for its audio. It continues into its
 * flow only if lsuView.currentMoveView is still FORWARD, so a move backwards during the wait stops
 * the sequence. animContainerCompanion is disabled before each manual placement and enabled again
 * by the entry coroutines. Init records originalPosCompanion for the login and reset placements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LsuCompanion : MonoBehaviour
{
    private LsuManager mainScript;
    public Transform containerCompanionMove;

    #region COMPANION OBJECTS
    [Header("COMPANION Objects")]
    public GameObject companion;
    public GameObject cloudMessage;
    #endregion

    #region COMPANION SCRIPTS
    [Header("COMPANION Scripts")]
    public CompanionBehavior companionBehavior;
    public AvatarProfile companionAvatar;
    public CompanionLoginExpressions companionExpressions;
    #endregion

    #region ANIM COMPANION
    [Header("ANIM COMPANION")]
    public Animator animCompanionCentral;
    public Animator animContainerCompanion;
    public Animator animContainerCompanionCorner;
    public Vector3 originalPosCompanion;
    public Vector3 lastPosCompanion;
    public Vector3 initalPosCompanion;
    #endregion

    void Start() {
        mainScript = LsuManager.instance;
        cloudMessage.SetActive(false);
    }

    #region INIT
    public void Init() {
        originalPosCompanion = companion.transform.localPosition;
    }
    #endregion

    #region  METHODS
    /// <summary>
    /// Moves the companion relative to its current y: -0.5 becomes 1.0. It forces z to 4.5, tilts
    /// the container and records the result in initalPosCompanion.
    /// </summary>
    public void MoveCompanionUpSubscription1() {
        animContainerCompanion.enabled = false;
        float posY = companion.transform.localPosition.y * -2 ;
        companion.transform.localPosition = new Vector3 (companion.transform.localPosition.x, posY, 4.5f);
        containerCompanionMove.rotation = Quaternion.Euler(10,-180,0);
        initalPosCompanion = companion.transform.localPosition;
    }

    public void MoveCompanionUpSubscription2() {
        lastPosCompanion = companion.transform.localPosition;
        animContainerCompanion.enabled = false;
        // The result depends on the current y, so repeated calls compound: 1.0 → 1.4 → 1.96.
        // Subscription3 scales by 0.7 instead. Both store the previous position in
        // lastPosCompanion first.
        float posY = companion.transform.localPosition.y * 1.4f ;
        companion.transform.localPosition = new Vector3 (companion.transform.localPosition.x, posY, 4.5f);
    }

    public void MoveCompanionUpSubscription3 () {
        lastPosCompanion = companion.transform.localPosition;
        animContainerCompanion.enabled = false;
        float posY = companion.transform.localPosition.y * 0.7f;
        companion.transform.localPosition = new Vector3 (companion.transform.localPosition.x, posY, 4.5f);
    }

    // ENTER RUN SUBSCRIPTION
    public IEnumerator RunEnterCompanionSubscription() {
        yield return new WaitForSeconds (0.25f);
        companion.SetActive (true);
        animContainerCompanion.enabled = true;
        animContainerCompanion.SetTrigger ("enter");
        companionAvatar.SetIntelligenceSuit (IntelligencesSuits.VISUAL);
        yield return new WaitForSeconds (0.3f);
        mainScript.lsuUiElements.SetDisappearCirclesUp ();
        companionExpressions.SetHelloAnimation();
        yield return new WaitForSeconds (0.7f);

        StartCoroutine(mainScript.lsuCloud.PlayWelcomeABCWorld());

        cloudMessage.SetActive(true);
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg + .5f);
        // Only while the view is still moving forward does this switch to subscription mode. It
        // turns off schoolMode, resets the subscription index and shows view 0, then shows the
        // subscription circles 0.9 s later.
        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD)) {
            cloudMessage.SetActive(false);
            companionExpressions.SetIdleAnimation();
            DataManager.schoolMode = false;
            mainScript.lsuView.currentModeView = LsuView.modeView.BUY_SUBSCRIPTION;
            mainScript.lsuView.indexViewSubscription = 0;
            MoveCompanionUpSubscription1();
            mainScript.lsuView.DisplayButtonBack(false);
            mainScript.lsuView.ShowView(0, true);
            yield return new WaitForSeconds(0.9f);
            mainScript.lsuSubscription.contCirclesSubscription.SetActive(true);
        }
    }

    // ENTER RUN CARRIER BILLING
    public IEnumerator RunEnterCompanionCarrierBilling () {
        companion.SetActive(true);
        animContainerCompanion.enabled = true;
        animContainerCompanion.SetTrigger("enter");
        companionAvatar.SetIntelligenceSuit(IntelligencesSuits.VISUAL);
        yield return new WaitForSeconds(0.3f);
        mainScript.lsuUiElements.SetDisappearCirclesUp();
        companionExpressions.SetHelloAnimation();
        yield return new WaitForSeconds(0.7f);

        StartCoroutine(mainScript.lsuCloud.PlayWelcomeABCWorld());

        cloudMessage.SetActive(true);
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg + .5f);
        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD)) {
            cloudMessage.SetActive(false);
            companionExpressions.SetIdleAnimation();
            DataManager.schoolMode = false;
            mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
            MoveCompanionUpSubscription1();
            mainScript.lsuView.DisplayButtonBack(false);
            mainScript.lsuView.indexView = 0;
            mainScript.lsuView.MoveForwardView();
        }
    }

    /// <summary>
    /// Holds the enumerator started by EnterCompanionBottomCenter, so the running corner entry can
    /// be reached after it starts.
    /// </summary>
    public IEnumerator coEnterCompanionBottomCenter;
    public void EnterCompanionBottomCenter () {
        coEnterCompanionBottomCenter = RunEnterCompanionCorner();
        StartCoroutine(coEnterCompanionBottomCenter);
    }

    /// <summary>
    /// Fires the corner "enter" trigger twice, 0.3 s apart.
    /// </summary>
    public IEnumerator RunEnterCompanionCorner () {
        yield return new WaitForSeconds(0.3f);
        animContainerCompanionCorner.SetTrigger("enter");
        yield return new WaitForSeconds(0.3f);
        animContainerCompanionCorner.SetTrigger("enter");
    }

    public IEnumerator HideCompanionCorner () {
        animContainerCompanionCorner.SetTrigger ("hide");
        // Only in LOGIN mode does hiding go on to clear the circles and advance the view, one
        // second after the hide trigger. In any other mode only the trigger fires.
        if (mainScript.lsuView.currentModeView.Equals (LsuView.modeView.LOGIN)) {
            yield return new WaitForSeconds (0.5f);
            mainScript.lsuUiElements.SetDisappearCirclesUp ();
            yield return new WaitForSeconds (0.5f);
            mainScript.lsuView.MoveForwardView ();
        }
        yield return new WaitForSeconds (0f);
    }

    public void SetNormalCompanion () {
        StartCoroutine (RunSetNormalCompanion());
    }

    /// <summary>
    /// Starts the transformation animation and swaps to the INTRAPERSONAL suit 0.3 s later.
    /// </summary>
    public IEnumerator RunSetNormalCompanion () {
        companionExpressions.SetTransformationAnimation();
        yield return new WaitForSeconds(0.3f);
        companionAvatar.SetIntelligenceSuit(IntelligencesSuits.INTRAPERSONAL);
    }

    // ENTER RUN SIGN UP
    public IEnumerator RunEnterCompanionSignUp() {
        yield return new WaitForSeconds(0.25f);
        companion.SetActive(true);
        animContainerCompanion.enabled = true;
        animContainerCompanion.SetTrigger("enter");
        yield return new WaitForSeconds (0.3f);
        mainScript.lsuUiElements.SetDisappearCirclesUp ();
        companionExpressions.SetHelloAnimation();
        yield return new WaitForSeconds (0.7f);

        StartCoroutine(mainScript.lsuCloud.PlayWelcomeABCWorld());
        // Unlike the other entries, this also drops the cloud below the screen and slides it back,
        // and on a forward move it reveals the progress bar.
        mainScript.lsuCloud.MoveCloudEnterCompanion();

        cloudMessage.SetActive(true);
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg + .5f);

        if (mainScript.lsuView.currentMoveView.Equals(LsuView.movingInView.FORWARD)) {
            companionExpressions.SetIdleAnimation();
            mainScript.lsuBar.cgBarProgress.alpha = 1f;
            mainScript.lsuView.MoveForwardView();
        }
    }

    public void DisplayCompanionLogin () {
        animContainerCompanion.enabled = false;
        companion.transform.localPosition = originalPosCompanion;
        // Returns the companion to the position recorded in Init, facing y = -180.
        companion.transform.eulerAngles = new Vector3(0,-180,companion.transform.rotation.z);
    }
    #endregion

    #region MOVE COMPANION

    public void MoveCompanionUp() {
        animContainerCompanion.enabled = false;
        // Mirrors and scales the current y: -0.5 becomes 0.35. MoveCompanionMiddle uses -0.9, so
        // -0.5 becomes 0.45. Both also raise the cloud by 35% of its offset.
        float posY = companion.transform.localPosition.y * -0.7f ;
        companion.transform.localPosition = new Vector3(companion.transform.localPosition.x, posY, companion.transform.localPosition.z);
        mainScript.lsuCloud.MoveCloudUp();
    }

    public void MoveCompanionMiddle() {
        animContainerCompanion.enabled = false;
        float posY = companion.transform.localPosition.y * -0.9f ;
        companion.transform.localPosition = new Vector3(companion.transform.localPosition.x, posY, companion.transform.localPosition.z);
        mainScript.lsuCloud.MoveCloudUp();
    }

    public void MoveCompanionOriginalPos() {
        animContainerCompanion.enabled = false;
        companion.transform.localPosition = originalPosCompanion;
        mainScript.lsuCloud.MoveCloudOriginalPos();
    }

    public void MoveCenterCompanionPos () {
        animContainerCompanion.enabled = false;
        // Uses a fixed position rather than a recorded one, while the cloud returns to the
        // position LsuCloud.Init recorded.
        companion.transform.localPosition = new Vector3(0 , -0.7f, 4.3f);
        mainScript.lsuCloud.MoveCloudOriginalPos();
    }
    #endregion

    #region LETS START
    /// <summary>
    /// Marks the user as logged in and refreshes the main UI. It logs the sign-up step, then
    /// centres the companion, hides the back button and starts the register component's let's-start
    /// sequence.
    /// </summary>
    public void SetUILestStartCompanion () {
        DataManager.instance.LogScreen("sign_up_lets_start");
        DataManager.instance.LogEvent("sign_up_step", "sign_up_lets_start", "", 1);
        companionExpressions.SetCelebrateAnimation();
        DataManager.instance.SetUserLogged(true);
        ViewManager.instance.uIMain.RefreshUIMain ();
        mainScript.lsuUiElements.SetAppearFromBottom();
        MoveCenterCompanionPos();
        mainScript.lsuView.DisplayButtonBack(false);
        StartCoroutine(mainScript.lsuRegister.RunBeginLestStart());
    }

    // Hiding eyes before promise at the startup
    public IEnumerator RunHiddingAnimation() {
        // Waits for one cloud message before the eyes are hidden.
        yield return new WaitForSeconds(UICloudMessages.timeAudioMsg);
        companionExpressions.SetHidingEyesAnimation();
    }

    #endregion


}
