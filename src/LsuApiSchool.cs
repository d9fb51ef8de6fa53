/*
 * Fetches the school record for school-mode login through a callback-style GET_School. On success
 * it stores and saves the school, then continues to the languages review. Any error code, or being
 * offline, shows a message, re-enables the login button and resets the progress bar to 0.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;

public class LsuApiSchool : MonoBehaviour
{
    private LsuManager mainScript;
    
    void Start()
    {
        mainScript = LsuManager.instance;
    }
    
    public void CallGetSchool()
    {
        // The button is disabled before the async check so the request cannot be started twice.
        mainScript.lsuUiElements.DisableInteraction(true, mainScript.lsuLogin.buttonContinueLogIn);
        
        StartCoroutine(DataManager.CheckInternet(true, isConnected =>
        {
            if (isConnected)
            {
                DataManager.instance.apiSchool.GET_School((School data) => { 
                    Debug.Log("<api><login> - DONE GET SCHOOL");
                    
                    DataManager.instance.school = data;
                    DataManager.instance.SaveSchoolData();
                    
                    mainScript.lsuUserData.ReviewInitialInfoBaseLanguages();
                },
                (long errorCode, string msg) => { 
                    Debug.LogError("<api><login> - ERROR - General");
                    
                    mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                    mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
                    
                    mainScript.lsuBar.barProgress.SetProgress(0);
                    mainScript.lsuLogin.textButtonContinueLogin.text = DataManager.instance.GetTextUI("ui_login_one_line");
                });
                
            }
            else
            {
                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);

                mainScript.lsuBar.barProgress.SetProgress(0);
            }   
        }));
    }
}
