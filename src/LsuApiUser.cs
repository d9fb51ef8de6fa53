/*
 * Sends parent sign-up data to the backend and turns each integer result code into the next UI
 * step of the login/sign-up flow. Each Call method first checks connectivity and API.disconnect.
 * It then builds a UnityWebRequest through DataManager.instance.apiParent and runs the matching
 * WFR_ coroutine on this component, whose callback switches on the code. Code 1 means success, 0
 * is a general error, and 503 opens the maintenance window. mainScript is cached in Start, so
 * these calls need Start to have run first.
 */
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LsuApiUser : MonoBehaviour {

    private LsuManager mainScript;

    void Start () {
        mainScript = LsuManager.instance;
    }

    /// <summary>
    /// Registers the email and password typed into lsuRegister. On code 1 it saves user data, logs
    /// the sign-up event and goes on to the language review. Code 22 shows the "account already
    /// created" cloud message, and code 46 reloads the LoginSignUpAccount scene. Any other code, or
    /// a set API.disconnect flag, leaves the UI as it is.
    /// </summary>
    public void CallPutParentCredentials () {
        if (DataManager.instance.CheckInternetFast()) {
            Debug.Log ("ONLINE - Connect with plataform ");
            if (!API.disconnect) {
                UnityWebRequest _url = DataManager.instance.apiParent.PUT_Parent_Credentials (mainScript.lsuRegister.inputEmail.field.text, mainScript.lsuRegister.inputPassword.field.text);
                StartCoroutine (DataManager.instance.apiParent.WFR_PUT_Parent_Credentials (_url, (code) => {
                    switch (code) {
                        case 1:
                            DataManager.instance.SaveOpenUserData ();
                            DataManager.instance.AWAnalytics.FirebaseUserSignUp();
                            mainScript.lsuUserData.ReviewInitialInfoBaseLanguages ();
                            break;
                        case 0:
                            Debug.LogError ("<signup> - ERROR - General");
                            mainScript.lsuCloud.cloud.SetMsgGeneral (CloudMsgGeneral.general_was_a_error);
                            mainScript.lsuUiElements.DisableInteraction (false, mainScript.lsuView.buttonContinue);
                            break;
                        case 22:
                            mainScript.lsuCloud.cloud.SetMsgSignUp (CloudMsgSignUp.sign_up_companion_account_ready_created);
                            mainScript.lsuUiElements.DisableInteraction (false, mainScript.lsuView.buttonContinue);
                            break;
                        case 503:
                            ViewManager.instance.ShowWindowMaintenance (true);
                            break;
                        case 46:
                            ViewManager.instance.LoadScene (ViewManager.SCENE.LoginSignUpAccount);
                            break;
                    }
                }));
            }
        } else {
            // When offline, this shows the need-internet message and re-enables the continue
            // button so the user can retry.
            mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
            mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuView.buttonContinue);
        }

    }

    /// <summary>
    /// Sends mainScript.parent. Unlike CallPutParentCredentials, when API.disconnect is set it
    /// still moves the view forward, without sending a request.
    /// </summary>
    public void CallPutParentPersonal () {
        if (DataManager.instance.CheckInternetFast()) {
            if (!API.disconnect) {
                UnityWebRequest _url = DataManager.instance.apiParent.PUT_Parent_Personal (mainScript.parent);
                StartCoroutine (DataManager.instance.apiParent.WFR_PUT_Parent_Personal (_url, (code) => {
                    switch (code) {
                        case 1:
                            // Assigns the parsed children before SetFirstOpenChildUser and
                            // SaveOpenUserData, so the child chosen and the data saved both
                            // include the children parsed from the response.
                            DataManager.instance.openUser.parent.children = API_Child.childrenParse;
                            ChildrenManager.instance.SetFirstOpenChildUser ();
                            DataManager.instance.SaveOpenUserData ();
                            mainScript.lsuCompanion.companionAvatar.SaveCustomizations ();
                            mainScript.lsuView.MoveForwardView ();
                            mainScript.lsuUiElements.DisableInteraction (false, mainScript.lsuView.buttonContinue);
                            break;
                        case 503:
                            ViewManager.instance.ShowWindowMaintenance (true);
                            break;
                        case 0:
                            Debug.LogError ("- ERROR - General");
                            mainScript.lsuCloud.cloud.SetMsgGeneral (CloudMsgGeneral.general_was_a_error);
                            mainScript.lsuUiElements.DisableInteraction (false, mainScript.lsuView.buttonContinue);
                            break;
                    }
                }));
            } else {
                mainScript.lsuView.MoveForwardView ();
                mainScript.lsuUiElements.DisableInteraction (false, mainScript.lsuView.buttonContinue);
            }
        } else {
            mainScript.lsuCloud.cloud.SetMsgGeneral (CloudMsgGeneral.general_need_internet_to_continue);
            mainScript.lsuUiElements.DisableInteraction (false, mainScript.lsuView.buttonContinue);
        } 
    }

    /// <summary>
    /// Uploads stored campaign attribution. The local copy is deleted only on code 1, so a failure
    /// or an offline state keeps it for a later call.
    /// </summary>
    public void CallPutParentCampaignInfo (UserAppInfo campaign) {
        // if internet and connection is activate
        if (DataManager.instance.CheckInternetFast() && !API.disconnect) {
            UnityWebRequest url = DataManager.instance.apiParent.PUT_User_AppInfo(campaign);
            StartCoroutine(DataManager.instance.apiParent.WFR_PUT_User_AppInfo(url, ( code ) => {

                if (code == 1) {
                    Debug.Log("<dynamic_links><campaign info> - Success");
                    // Delete Campaign Data
                    DataManager.instance.DeleteCampaignData();
                } else {
                    Debug.LogError("<dynamic_links><campaign info> - ERROR - General");
                }
            }));
        }
    }

}
