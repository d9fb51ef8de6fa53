/*
 * Asks an Android plugin for a launch link each time the app gains focus and turns that link into
 * static flags for other code to read. A "recovery" link stores the token that follows "hash=" and
 * sets needReview and isChangingPassword. A "login" link sets needViewLogin. Nothing in this class
 * clears these flags.
 */
using UnityEngine;
public class DeepLinkHandler : MonoBehaviour
{
    public static bool needReview;
    public static bool needViewLogin;

    public static string tokenRecovery;
    public static bool isChangingPassword;

    public void Start()
    {
        // Runs the focus handler once at start as well, so a link that launched the app is handled
        // before any focus change.
        OnApplicationFocus(true);
    }

    public void ProcessDeepLink(string url)
    {
        if(url == null)
        {
            return;
        }

        Debug.Log("<mainapp> DeepLinkHandler - ProcessDeepLink()");
        Debug.Log("<deeplink> DeepLinkHandler - Open App from Link " + url);

        // The link's kind is its last path segment, before the query: "recovery" or "login".
        var webpage = url.Substring(url.Split('?')[0].LastIndexOf('/') + 1);

        var name = webpage.Split('=', '?');
        Debug.Log(name[0]);

        switch (name[0])
        {


            case "recovery":
                {
                    Debug.Log("<deeplink> DeepLinkHandler - Recovery");
                    // Takes the text after the first "hash=", with case ignored, up to the next
                    // '='; for "...?hash=abc" the token is "abc".
                    tokenRecovery = url.Substring(url.IndexOf("hash=", System.StringComparison.OrdinalIgnoreCase)).Split('=')[1];

                    Debug.LogFormat("<deeplink> DeepLinkHandler - [{0}]  from  '{1}'", tokenRecovery, url);
                    needReview = true;
                    isChangingPassword = true;
                }
                break;
            case "login":
                {
                    Debug.LogWarning("<deeplink> DeepLinkHandler - new view login.");
                    needViewLogin = true;
                }
                break;
            default:
                Debug.LogWarning("<deeplink> DeepLinkHandler - No mach a case.");
                break;

        }


    }

    private void OnApplicationFocus(bool focus)
    {
        if(focus)
        {
            // Where the Android Java bridge or the plugin class isn't available, the exception is
            // caught and only logged.
            try
            {
                using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    AndroidJavaClass plugin = new AndroidJavaClass("com.welvelor.abcworld.WelveLorActivity");
                    string uri = plugin.CallStatic<string>("getUrid");
                    // An empty string from the plugin means there is no pending link.
                    if (uri != "")
                    {
                        ProcessDeepLink(uri);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("<DeepLink> fix pleiqactivity: " + ex.Message);
            }
        }
    }
}
