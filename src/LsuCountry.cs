/*
 * Handles taps on the country UI. The subscribe tap logs an event tagged with the lower-cased
 * country code, then opens an operator billing page for IQ or NO. For any other country it only
 * logs. The name tap opens the country selector window.
 */
using Firebase.Analytics;
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class LsuCountry : MonoBehaviour {

    #region METHOD
    public void TouchSubscribeCountry () {
        DataManager.instance.LogEvent("general_user", "action", "open_subscribe_number_" + DataManager.COUNTRY_APP.ToLower(), 1);
        if (DataManager.instance.FromIQ()) {
            Application.OpenURL("https://billing.example/web/operator_iq/advertising/IQ_CAMPAIGN_ID/");
        } else if (DataManager.instance.FromNO()) {
            Application.OpenURL("https://billing.example/web/operator_no/advertising/NO_CAMPAIGN_ID/");
        }
    }

    public void TouchNameCountry () {
        ViewManager.instance.ShowWindowsCountrySelector ();
    }
    #endregion
}
