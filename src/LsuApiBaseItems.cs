/*
 * Checks connectivity, fetches the item catalog, saves it, and then continues the sign-up or login
 * flow depending on the current view mode. Errors and offline state show a cloud message and
 * re-enable the login continue button. mainScript is cached in Start, so CallInfoBaseItems needs
 * Start to have run first.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;

public class LsuApiBaseItems : MonoBehaviour
{
    private LsuManager mainScript;

    private bool doneES = false;
    private bool doneEN = false;
    
    void Start()
    {
        mainScript = LsuManager.instance;
    }
    
    public void CallInfoBaseItems()
    {
        StartCoroutine(DataManager.CheckInternet(true, isConnected =>
        {
            if (isConnected)
            {
                UnityWebRequest dataCallGetItemCatalogList = DataManager.instance.apiItem.GET_ItemCatalogList();
                StartCoroutine(DataManager.instance.apiItem.WFR_GET_ItemCatalogList(dataCallGetItemCatalogList,
                    code =>
                    {
                        // Only codes 1, 41, 503 and 0 have a branch. Any other code changes
                        // nothing.
                        switch (code)
                        {
                            case 1:
                                DataManager.instance.SaveInfoBaseItemsData();
                                
                                // Sign-up continues with lsuCloud's RunDataNoSave coroutine. Login
                                // resets the download flags and points ViewManager at this manager
                                // before the next downloads.
                                if(mainScript.lsuView.currentModeView.Equals(LsuView.modeView.SIGN_UP))
                                {
                                    StartCoroutine(mainScript.lsuCloud.RunDataNoSave());
                                }
                                else if(mainScript.lsuView.currentModeView.Equals(LsuView.modeView.LOGIN))
                                {
                                    doneEN = false;
                                    doneES = false;
                                    ViewManager.instance.uILoginSignUp = mainScript;

                                    // School mode downloads intelligences tagged as coming from
                                    // login; parent mode reviews the downloaded parent instead.
                                    if (DataManager.schoolMode)
                                        DataManager.instance.DownloadAllIntelligences(DataManager.childrenIntelligencesFrom.Login);
                                    else
                                        mainScript.lsuRegister.ReviewParentDownloaded();
                                }
                                
                                break;
                            case 41:
                                // Code 41 is the expired-session result; the continue button is
                                // re-enabled so the user can act again.
                                ViewManager.instance.ShowWindowAdviceExpiredSession();
                                
                                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
                                break;
                            case 503:
                                ViewManager.instance.ShowWindowMaintenance();
                                break;
                            case 0:
                                Debug.LogError("- ERROR - General");
                                
                                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
                                
                                break;
                        }
                    }));   
            }
            else
            {
                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
                mainScript.lsuUiElements.DisableInteraction(false, mainScript.lsuLogin.buttonContinueLogIn);
            }   
        }));
    }
}
