/*
 * Checks connectivity and fetches the language list, then passes to the intelligences review in
 * lsuUserData. When API.disconnect is set, the request is skipped and the flow passes straight on.
 * Errors show the expired-session window, the maintenance window or a cloud message.
 */
using UnityEngine;

using SimpleJSON;
using UnityEngine.Networking;

public class LsuApiLanguage : MonoBehaviour
{
    private LsuManager mainScript;
    
    void Start()
    {
        mainScript = LsuManager.instance;
    }
    
    public void CallInfoBaseLanguages()
    {
        Debug.Log("<login><data> = CallInfoBaseLanguages()");
        
        StartCoroutine(DataManager.CheckInternet(true, isConnected =>
        {
            if (isConnected)
            {
                // With API.disconnect set there is no server call, but the flow still moves on so
                // the sequence does not stall.
                if (!API.disconnect)
                {
                    UnityWebRequest dataCallGetLanguages = DataManager.instance.apiParent.GET_Languages();
                    StartCoroutine(DataManager.instance.apiParent.WFR_GET_Languages(dataCallGetLanguages,
                        code =>
                        {
                            switch (code)
                            {
                                case 1:
                                    DataManager.instance.SaveInfoBaseLanguagesData();
                                    // Languages are saved before the intelligences step begins.
                                    mainScript.lsuUserData.ReviewInitialInfoBaseIntelligences();

                                    break;
                                case 41:
                                    ViewManager.instance.ShowWindowAdviceExpiredSession();
                                
                                    mainScript.lsuUiElements.DisableInteraction(false, null);
                                    break;
                                case 503:
                                    ViewManager.instance.ShowWindowMaintenance();
                                    break;
                                case 0:
                                    mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                                    mainScript.lsuUiElements.DisableInteraction(false, null);
                                    break;
                            }
                        }));
                }
                else
                {
                    mainScript.lsuUserData.ReviewInitialInfoBaseIntelligences();
                }
            }
            else
            {
                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
                mainScript.lsuUiElements.DisableInteraction(false, null);
            }   
        }));
    } 
}
