/*
 * Turns a received Firebase Dynamic Link into campaign attribution and a carrier-billing token,
 * then passes each one that has a value to DataManager for saving. OnDynamicLink is an event
 * handler. It splits the link's query on '&', splits each parameter into a key and a value, and
 * copies the known keys onto a UserAppInfo and a ParentPhoneInfo.
 */
using Firebase.DynamicLinks;
using System;
using UnityEngine;

public class DynamicLink : MonoBehaviour {

    public void OnDynamicLink (object sender, EventArgs args) {
        ReceivedDynamicLinkEventArgs dynamicLinkArgs = args as ReceivedDynamicLinkEventArgs;
        Debug.Log ("<dynamic_links> OnDynamicLink " + dynamicLinkArgs.ReceivedDynamicLink.Url.GetLeftPart (UriPartial.Path));
        string query = dynamicLinkArgs.ReceivedDynamicLink.Url.Query;
        // Removes every '?', so the leading "?" that Url.Query returns does not become part of the
        // first key.
        query = query.Replace ("?", "");
        string[] parameters = query.Split ('&');
        Debug.Log ("<dynamic_links> Parameters Count : " + parameters.Length.ToString ());

        UserAppInfo campaign = new UserAppInfo ();
        ParentPhoneInfo phoneInfo = new ParentPhoneInfo ();

        foreach (string parameter in parameters) {
            string[] pair = parameter.Split ('=');
            // Falls back to a percent-encoded separator, so "token%3Dabc" still splits into
            // "token" and "abc".
            if (pair.Length < 2) {
                pair = parameter.Split (new string[] { "%3D" }, StringSplitOptions.None);
            }

            // A parameter with no separator, or with more than one (for example "a=b=c" gives
            // three parts), is logged and skipped.
            if (pair.Length == 2) {
                Debug.Log ("<dynamic_links> Found Data: " + pair[0]);
                string value = pair[1];
                switch (pair[0]) {
                    case "medium":
                        campaign.campaignMedium = value;
                        break;
                    case "ref":
                    // "ref" and "name" both write campaignName, so when both are present the later
                    // one in the query wins.
                    case "name":
                        campaign.campaignName = value;
                        break;
                    case "source":
                        campaign.campaignSource = value;
                        break;
                    case "token":
                        phoneInfo.token = value;
                        break;
                    case "link":
                        // The value holds another, nested link, and the token is the text after
                        // "token%3D" or "token=". For example "...%3Ftoken%3Dabc" gives "abc". If
                        // the marker appears twice, the split has three parts and an error is
                        // logged instead.
                        if (value.Contains ("token%3D") || value.Contains ("token=")) {
                            string[] tokenParts = value.Split (new string[] { "token%3D" }, StringSplitOptions.None);
                            if (tokenParts.Length != 2) {
                                tokenParts = value.Split (new string[] { "token=" }, StringSplitOptions.None);
                            }
                            if (tokenParts.Length == 2) {
                                phoneInfo.token = tokenParts[1];
                            } else {
                                Debug.LogError ("<dynamic_links> token found could not retrieve value.");
                            }
                        }
                        break;
                }
            } else {
                Debug.Log ("<dynamic_links> Could Not Split String: " + parameter);
            }
        }

        // Campaign data is saved only when a source is present, so a link that carries only a
        // medium or a name saves nothing.
        if (!string.IsNullOrEmpty (campaign.campaignSource)) {
            DataManager.instance.SaveCampaignData (campaign);
        }

        if (!string.IsNullOrEmpty (phoneInfo.token)) {
            DataManager.instance.SaveCarrierBillingToken (phoneInfo.token);
        }
    }
}
