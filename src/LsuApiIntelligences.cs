/*
 * Checks connectivity, fetches the intelligences list, saves it, and on success hands off to
 * lsuUserData's DownloadInfoBaseItems. Errors and offline state show a cloud message and re-enable
 * interaction with no specific button. Code 41 has no branch here.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;

public class LsuApiIntelligences : MonoBehaviour
{
    private LsuManager mainScript;
    
    /// <summary>
    /// Caches the manager; CallInfoBaseIntelligences depends on this having run.
    /// </summary>
    void Start()
    {
        mainScript = LsuManager.instance;
    }
    
    public void CallInfoBaseIntelligences()
    {
        StartCoroutine(DataManager.CheckInternet(true, isConnected =>
        {
            if (isConnected)
            {
                UnityWebRequest dataCallGetIntelligences = DataManager.instance.apiInte.GET_Intelligences();
                StartCoroutine(DataManager.instance.apiInte.WFR_GET_Intelligences(dataCallGetIntelligences,
                    code =>
                    {
                        switch (code)
                        {
                            case 1:
                                DataManager.instance.SaveInfoBasentelligencesData();
                                // Items are downloaded only after intelligences are saved, so this
                                // order chains the two steps.
                                mainScript.lsuUserData.DownloadInfoBaseItems();

                                break;
                            case 503:
                                ViewManager.instance.ShowWindowMaintenance();
                                break;
                            case 0:
                                Debug.LogError("- ERROR - General");
                                
                                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_was_a_error);
                                mainScript.lsuUiElements.DisableInteraction(false, null);
                                
                                break;
                        }
                    }));   
            }
            else
            {
                mainScript.lsuCloud.cloud.SetMsgGeneral(CloudMsgGeneral.general_need_internet_to_continue);
                mainScript.lsuUiElements.DisableInteraction(false, null);
            }   
        }));
    }
}
