/*
 * Drives password recovery in three steps: it requests a recovery email, validates the deep-link
 * token, and sets the new password. Each step checks connectivity, sends one request through
 * apiParent, and maps the result code to view moves or error messages. The token in
 * DeepLinkHandler.tokenRecovery is shared by validation and update. mainScript is cached in Start,
 * so the calls need Start to have run first.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;

public class LsuApiPassword : MonoBehaviour
{
    private LsuManager mainScript;
    
    void Start()
    {
        mainScript = LsuManager.instance;
    }
    
    public void CallRequestRecoverPassword()
    {
        // Uses the synchronous CheckInternetFast rather than the CheckInternet coroutine, so the
        // branch is chosen at once.
        if (DataManager.instance.CheckInternetFast())
        {
            UnityWebRequest dataCallResetPassword =
                DataManager.instance.apiParent.POST_Parent_ResetPassword(mainScript.lsuLogin.inputLoginEmailRecover
                    .field.text);
            StartCoroutine(DataManager.instance.apiParent.WFR_Parent_ResetPassword(dataCallResetPassword,
                code => {
                    switch (code)
                    {
                        case 1:
                            mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueSend);
                            // On success the view advances to the next recovery screen.
                            mainScript.lsuView.MoveForwardView();
                            break;
                        // 404 means the entered email is unknown to the server.
                        case 404:
                            Debug.LogError("<api> - Email Not found");

                            mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_incorrect_data_try_again);
                            mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueSend);
                            break;
                        case 503:
                            ViewManager.instance.ShowWindowMaintenance();
                            break;
                        case 0:
                            Debug.LogError("<api> - ERROR - General");
                            
                            mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                            mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueSend);
                            break;
                    }
                }));
        }
        else
        {
            mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
            mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueSend);
        }
    }
    
    public void CallValidateToken()
    {
        Debug.Log("<deeplink> - CallValidateToken()");
                
        StartCoroutine(DataManager.CheckInternet(true, isConnected =>
        {
            if (isConnected)
            {
                // When API.disconnect is set, nothing is sent and nothing else runs in the
                // connected branch.
                if(!API.disconnect)
                {
                    UnityWebRequest dataCallValidateRecoveryToken =
                        DataManager.instance.apiParent.POST_Parent_ValidateRecoveyToken(DeepLinkHandler
                            .tokenRecovery);
                    StartCoroutine(DataManager.instance.apiParent.WFR_Parent_ValidateRecoveyToken(
                        dataCallValidateRecoveryToken,
                        code =>
                        {
                            switch (code)
                            {
                                // The server accepted the token, so lsuLogin continues to the
                                // new-password input.
                                case 1:
                                    mainScript.lsuLogin.ValidatedTokenRecover();

                                    break;
                                // An invalid or expired token and a general error both show the
                                // companion banner's error message.
                                case 401:
                                    Debug.LogError("<deeplink><api> -  Unauthorized Token");
                                    ViewManager.instance.bannerCompanion.ShowErrorMessage();

                                    break;
                                case 503:
                                    ViewManager.instance.ShowWindowMaintenance();
                                    break;
                                case 0:
                                    Debug.LogError("<deeplink><api> -  ERROR - General");
                                    ViewManager.instance.bannerCompanion.ShowErrorMessage();

                                    break;
                            }
                        }));
                }
            }
            else
            {
                // When offline, interaction is re-enabled and the recovery process continues, with
                // a message asking for internet.
                mainScript.lsuUiElements.DisableInteraction(false, null);

                mainScript.lsuLogin.ContinueRecoverProcess();
                
                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
            }   
        }));
    }

    public void CallUpdatePassword()
    {
        StartCoroutine(DataManager.CheckInternet(true, isConnected =>
        {
            if (isConnected)
            {
                if(!API.disconnect)
                {
                    // Sends the deep-link token together with the first new-password field.
                    UnityWebRequest dataCallChangePassword = DataManager.instance.apiParent.POST_Parent_ChangePassword(DeepLinkHandler.tokenRecovery, mainScript.lsuLogin.inputLoginNewPasswordOne.field.text);
                    StartCoroutine(DataManager.instance.apiParent.WFR_Parent_ChangePassword(dataCallChangePassword,
                        code => {
                            switch (code)
                            {
                                case 1:
                                    // The flag tells lsuLogin the user came from a password
                                    // update. Clearing isChangingPassword ends the deep-link
                                    // change state before the view jumps to index 1.
                                    mainScript.lsuLogin.comeFromUpdatePassword = true;
                                    DeepLinkHandler.isChangingPassword = false;
                                    mainScript.lsuLogin.CleanLoginInputFieldEmailPassword();
                                    
                                    mainScript.lsuView.MoveViewByIndex(1);
                                    break;
                                case 401:
                                    Debug.LogError("<api> - ERROR - Unauthorized");

                                    mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                                    mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinuePassword);
                                    break;
                                case 503:
                                    ViewManager.instance.ShowWindowMaintenance();
                                    break;
                                case 0:
                                    Debug.LogError("<api> - ERROR - General");
                                    
                                    mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                                    mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinuePassword);
                                    break;
                            }
                        }));
                }
                else
                {
                    // Disconnected mode skips the server call but takes the same view move;
                    // isChangingPassword is not cleared on this path.
                    mainScript.lsuLogin.comeFromUpdatePassword = true;
                    mainScript.lsuLogin.CleanLoginInputFieldEmailPassword();
                    mainScript.lsuView.MoveViewByIndex(1);
                }
            }
            else
            {
                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
            }
            
            // This runs in every branch once the connectivity check answers. In the connected case
            // that is right after the request coroutine starts, not after its result arrives.
            mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinuePassword);
        }));
    }
}
