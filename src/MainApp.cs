/*
 * Chooses the first scene after the intro videos from login state, the parent's email, network
 * reachability and subscription state. Go sends a logged user with an email to UserLoggedWithEmail
 * and everyone else to UserNotLogged. Online paths request season info first; offline paths load
 * the season file when one exists. Every not-logged path ends in the LoginSignUpAccount scene, and
 * LsuManager.currentFrom is set to WindowsInfoActivation before some of these loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainApp : MonoBehaviour
{
    public bool deletePrefs;

    [Space(10)]
    public Text textAdviceProcess;

    private void Awake()
    {
        // When the flag is set, every PlayerPrefs key is wiped on Awake, including the one-time
        // analytics flags used below.
        if (deletePrefs)
            PlayerPrefs.DeleteAll();
    }

    public void Go()
    {
        // The PlayerPrefs flag makes this event fire once unless PlayerPrefs are cleared. It fires
        // only when the last loaded video was the features one, whether that video ended or was
        // skipped.
        if (VideoIntro.lastVideoId == "abcworld_features" && PlayerPrefs.GetInt("DH_VIDEO_FINISH", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_VIDEO_FINISH", 1);
            DataManager.instance.DHEvent("dh_video_finish_v2");
        }

        bool logged = DataManager.instance.UserLogged();

        Debug.Log("<mainapp><user><logged> -  Continue() " + logged + " && " + (!string.IsNullOrEmpty(DataManager.instance.openUser.parent.email)));

        // Being logged is not enough: an empty parent email takes the not-logged path.
        if ( logged && !string.IsNullOrEmpty(DataManager.instance.openUser.parent.email))
        {
            UserLoggedWithEmail();
        }
        else
        {
            UserNotLogged();
        }
    }


    void UserLoggedWithEmail()
    {
        Debug.Log("<mainapp><user> MainApp - Logged");

        // The intro sound here depends on SOUND_BACKGROUND_APP being 1, while the not-logged path
        // always plays it.
        if (DataManager.instance.CheckInternetFast())
        {
            // Intro Sound
            if(DataManager.SOUND_BACKGROUND_APP == 1)
                ViewManager.instance.soundIntro.Play();

            // Season
            DataManager.instance.CallInfoSeason();

            if (DataManager.instance.HaveSubscriptionActived())
                UserWithSubscription();
            else
            {
                Debug.Log("<subscription><user> - Logged but Subscription NOT Actived");
                ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
            }
        }
        else
        {
            // Files our product
            if (DataManager.instance.ExistSeasonFile())
                DataManager.instance.LoadSeasonData();

            // Offline on desktop or in MENA mode, the user goes straight to MenuHouses without a
            // subscription check.
            if (ViewManager.instance.IsDesktop() || DataManager.instance.MENA_MODE)
            {
                Debug.Log("<subscription><user> - IsDesktop() || MENA_MODE");

                ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
            }
            else
                UserWithoutSubscriptionNoNetworkCheck();
        }
    }

    void UserWithSubscription()
    {
        // Pending logs are processed first, with an advice text shown. Otherwise the base items
        // synchronisation starts.
        if (DataManager.instance.HaveLogs())
        {
            Debug.Log("<mainapp><user> MainApp - Logged - Have Logs");

            textAdviceProcess.text = DataManager.instance.GetTextUI("ui_advice_synchornization_logs");
            DataManager.instance.ProcessLogs();
        }
        else
        {
            Debug.Log("<mainapp><user> MainApp - Logged - Synchronization");

            DataManager.instance.CallInfoBaseItems();
        }
    }

    void UserWithoutSubscriptionNoNetworkCheck()
    {
        // An active subscription opens MenuHouses. Otherwise the sign-up scene opens with the
        // activation origin set.
        if (DataManager.instance.HaveSubscriptionActived())
        {
            Debug.Log("<subscription><user> - Subscription Actived");
            ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        }
        else
        {
            Debug.Log("<subscription><user> - Subscription NOT Actived");
            LsuManager.currentFrom = LsuManager.GO_LS_FROM.WindowsInfoActivation;
            ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
        }
    }




    void UserNotLogged()
    {
        Debug.Log("<mainapp><user> MainApp - Not Logged");

        // if alread logged and remove account from device (not have internet) show intro sound
        DataManager.instance.SetUserLogged(false);

        // Sound only when user is not logged or when we dont show "loadingpandalistening"
        ViewManager.instance.soundIntro.Play();

        // Desktop Alert
        if (ViewManager.instance.IsDesktop() || DataManager.instance.MENA_MODE)
        {
            ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
            return;
        }
        else if (DataManager.instance.CheckInternetFast())
        {
            // Season
            DataManager.instance.CallInfoSeason();
        }
        else
        {
            // Files our product
            if (DataManager.instance.ExistSeasonFile())
                DataManager.instance.LoadSeasonData();
        }

        // Reached both online and offline. Both outcomes load the same scene and differ only in
        // whether currentFrom is set.
        if (DataManager.instance.HaveSubscriptionActived())
        {
            Debug.Log("<subscription><user> - Not Logged BUT Subscription Actived");
            ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
        }
        else
        {
            Debug.Log("<subscription><user> - Not Logged and Subscription NOT Actived");
            LsuManager.currentFrom = LsuManager.GO_LS_FROM.WindowsInfoActivation;
            ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
        }
    }
}
