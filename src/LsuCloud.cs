/*
 * Sizes and positions the companion's speech cloud and plays its timed messages and expressions.
 * Sizes are derived from mainScript's input-field dimensions. Init records the cloud's starting
 * position for MoveCloudOriginalPos, so Init has to run after Start has set mainScript. Two
 * different things are named cloudPosition: a UIPositionObject field and the local RectTransform
 * inside each move method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class LsuCloud : MonoBehaviour
{
    private LsuManager mainScript;
    public UIPositionObject cloudPosition;
    public UICloudMessages cloud;
    public RectTransform rectCloud;
    private Vector2 originalPosCloud;
    void Start() {
        mainScript = LsuManager.instance;
    }

    #region METHODS
    public void Init() {
        mainScript.lsuCloud.SetSizeCloudNormal();
        originalPosCloud = mainScript.lsuCompanion.cloudMessage.GetComponent<RectTransform>().anchoredPosition;
    }

    public void SetSizeCloudNormal() {
        // The cloud's width is one input-field width and its height is 1.8 input-field heights.
        // The extended size makes it 10% wider.
        rectCloud.sizeDelta = new Vector2(mainScript.wInputField, mainScript.hInputField * 1.8f);
    }

    public void SetSizeCloudExtend() {
        rectCloud.sizeDelta = new Vector2(mainScript.wInputField * 1.1f, mainScript.hInputField * 1.8f);
    }
    #endregion

    #region MOVE CLOUD
    public void MoveCloudEnterCompanion() {
        RectTransform cloudPosition = mainScript.lsuCompanion.cloudMessage.GetComponent<RectTransform>();
        // Places the cloud 80% of the screen width below its anchor, so a width of 1000 gives y =
        // -800.
        float posOutUp = mainScript.width * -80 / 100 ;
        cloudPosition.anchoredPosition = new Vector2(0, posOutUp);
        StartCoroutine(MoveCloudTop());
    }

    IEnumerator MoveCloudTop() {
        yield return new WaitForSeconds(1f);
        int hMovement = 0;
        if (mainScript.isTablet) {
            hMovement = 400;
        } else {
            hMovement = 300;
        }
        // Uses the UIPositionObject field, not the RectTransform moved above, to travel back to
        // its original position over 400 units on tablets or 300 otherwise.
        cloudPosition.MoveToOriginalPosition(hMovement);
    }

    public void MoveCloudUp() {
        RectTransform cloudPosition = mainScript.lsuCompanion.cloudMessage.GetComponent<RectTransform>();
        // The offset is 35% of the current y with the sign flipped, so y = -200 moves to -130.
        // MoveCloudCenter subtracts it instead, so -200 moves to -270. The two methods do not undo
        // each other: -200 → -130 → -175.5.
        float heightCloud = cloudPosition.anchoredPosition.y * -35 / 100;
        float posY = cloudPosition.anchoredPosition.y + heightCloud;
        cloudPosition.anchoredPosition = new Vector2(0, posY);
    }

    public void MoveCloudCenter() {
        RectTransform cloudPosition = mainScript.lsuCompanion.cloudMessage.GetComponent<RectTransform>();
        float heightCloud = cloudPosition.anchoredPosition.y * -35 / 100;
        float posY = cloudPosition.anchoredPosition.y - heightCloud;
        cloudPosition.anchoredPosition = new Vector2(0, posY);
    }

    public void MoveCloudOriginalPos() {
        RectTransform cloudPosition = mainScript.lsuCompanion.cloudMessage.GetComponent<RectTransform>();
        // Restores the position recorded in Init. Before Init has run this is the default zero
        // vector.
        cloudPosition.anchoredPosition = originalPosCloud;
    }
    #endregion

    #region DISPLAYS ANIM and CLOUD MESSAGES

    public IEnumerator PlayWelcomeABCWorld () {
        cloud.SetMsgSignUp (CloudMsgSignUp.sign_up_companion_welcome);
        // Waits for the message audio plus half a second, so a caller that yields on this
        // coroutine resumes after the message.
        yield return new WaitForSeconds (UICloudMessages.timeAudioMsg + 0.5f);
    }

    public void DisplayAnimNiceName () {
        cloud.SetMsgSignUp (CloudMsgSignUp.sign_up_companion_woohoo_nice_name);
        mainScript.lsuCompanion.companionExpressions.SetStandingLeftFootAnimation();
        StartCoroutine(ToIdle());
    }

    IEnumerator ToIdle() {
        yield return new WaitForSeconds(2f);
        mainScript.lsuCompanion.companionExpressions.SetIdleAnimation();
    }


    void DisplayDataNowSave () {
        mainScript.lsuCompanion.companionExpressions.SetIdleAnimation ();
        mainScript.lsuCompanion.companionExpressions.SetStandingRightFootAnimation();
        cloud.SetMsgSignUp (CloudMsgSignUp.sign_up_companion_your_data_now_save);
    }

    /// <summary>
    /// Shows the saved-data message, waits for its audio plus one second, then re-enables the login
    /// continue button and moves to the next view.
    /// </summary>
    public IEnumerator RunDataNoSave () {
        DisplayDataNowSave();
        yield return new WaitForSeconds (UICloudMessages.timeAudioMsg + 1f);
        mainScript.lsuUiElements.DisableInteraction (false, mainScript.lsuLogin.buttonContinueLogIn);
        mainScript.lsuView.MoveForwardView ();
    }
    #endregion
}
