/*
 * Runs the parent login: it disables the continue button, checks connectivity, sends the typed
 * email and password, and branches on the result code. On success it records the user, saves the
 * open user, and continues either to the school fetch or to pending logs or the languages review.
 * On failure it shows a cloud message, re-enables the button and restores its label.
 */
using UnityEngine;
using SimpleJSON;

public class LsuApiLogin : MonoBehaviour
{
    private LsuManager mainScript;
    
    void Start()
    {
        mainScript = LsuManager.instance;
    }

    public void CallLogin()
    {
        Debug.Log("<login> = CallLogin()");

        // The button is disabled before any async work, so a second tap cannot start a parallel
        // login.
        mainScript.lsuUiElements.DisableInteraction(true, mainScript.lsuLogin.buttonContinueLogIn);
        
        StartCoroutine(DataManager.CheckInternet(true, isConnected =>
        {
            if (isConnected)
            {
                // A visible password field is switched back to hidden before the request is sent.
                if (mainScript.lsuLogin.inputLoginPassword.passwordVisible)
                {
                    mainScript.lsuLogin.inputLoginPassword.SetPasswordHide();
                }

                UnityEngine.Networking.UnityWebRequest dataCallLoginLS =
                    DataManager.instance.apiParent.POST_Parent_Login(mainScript.lsuLogin.inputLoginEmail.field.text,
                        mainScript.lsuLogin.inputLoginPassword.field.text);
                
                StartCoroutine(DataManager.instance.apiParent.WFR_POST_Parent_Login(dataCallLoginLS,
                    code =>
                    {
                        switch (code)
                        {
                            case 1:
                                Debug.Log("<login> - DONE LOGIN");
                                
                                // Login turns free mode off before the user data is processed.
                                DataManager.instance.SetFreeMode(false);
                                
                                API_Parent.newUsernameLogged = mainScript.lsuLogin.inputLoginEmail.field.text;
                                DataManager.instance.apiParent.ProcessUserLogged();
                                
                                DataManager.instance.AWAnalytics.FirebaseUserLogin();
                                
                                // schoolMode is checked only after FromSchool has run, so this
                                // call must come before both checks below.
                                DataManager.instance.FromSchool();
                                
                                // In parent mode the children parsed from the login reply are
                                // copied into the open user before the save, so the saved data
                                // includes them.
                                if(!DataManager.schoolMode)
                                    DataManager.instance.openUser.parent.children = API_Child.childrenParse;

                                DataManager.instance.SaveOpenUserData();
                                
                                if (DataManager.schoolMode)
                                    mainScript.lsuApiSchool.CallGetSchool();
                                else
                                {
                                    // Pending logs are processed instead of starting the languages
                                    // review when DataManager reports that it has any.
                                    if (DataManager.instance.HaveLogs())
                                        DataManager.instance.ProcessLogs();
                                    else
                                        mainScript.lsuUserData.ReviewInitialInfoBaseLanguages();
                                }
                                
                                break;
                            // Both 401 and 404 mean wrong credentials and get identical handling.
                            // The label reset undoes any text the button showed while working.
                            case 401:
                                Debug.Log("<login> - INCORRECTA DATA 401");
                                
                                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_incorrect_data_try_again);
                                               
                                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
                                
                                mainScript.lsuLogin.textButtonContinueLogin.text = DataManager.instance.GetTextUI("ui_login_one_line");
                                
                                break;
                            case 404:
                                Debug.Log("<login> - INCORRECTA DATA 404");
                                
                                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_incorrect_data_try_again);
                                               
                                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
                                
                                mainScript.lsuLogin.textButtonContinueLogin.text = DataManager.instance.GetTextUI("ui_login_one_line");
                                
                                break;
                            case 503:
                                ViewManager.instance.ShowWindowMaintenance();
                                break;
                            case 0:
                                Debug.LogError("<login> - ERROR - General");
                                
                                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                                                
                                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
                                
                                mainScript.lsuLogin.textButtonContinueLogin.text = DataManager.instance.GetTextUI("ui_login_one_line");
                                
                                break;
                        }
                    }));
            }
            else
            {
                Debug.LogError("<login> - NEED INTERNET");
                
                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
            }   
        }));
    }   
}
