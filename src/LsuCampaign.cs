/*
 * Uploads stored campaign data through LsuApiUser, and logs an error when none is stored.
 */
using Firebase.DynamicLinks;
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class LsuCampaign : MonoBehaviour
{
    
	public void Call() {
        UserAppInfo campaignData = DataManager.instance.GetCampaignData();
		if (campaignData != null) {
            LsuManager.instance.lsuApiUser.CallPutParentCampaignInfo(campaignData);
        } else {
            Debug.LogError("<dynamic_links><CampaignData is empty>");
        }
    }
}
