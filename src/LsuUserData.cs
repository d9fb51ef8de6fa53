/*
 * Chains the data steps that follow a login, each step either loading cached data or calling an
 * API. The language step leads to the intelligences step, which leads to the base items request.
 * The children result leads to downloading all intelligences, and DownloadedAllIntelligencesReady
 * then runs the subscription check outside school mode. The children and subscription steps end
 * either in GoToPlayAnim or in reopening the LsuView sign-up views at a chosen step. mainScript is
 * taken from LsuManager.instance in Start, so these methods rely on Start having run.
 */
using UnityEngine;

public class LsuUserData : MonoBehaviour
{

    LsuManager mainScript;

    void Start()
    {
        mainScript = LsuManager.instance;
    }



    /// <summary>
    /// Runs after the children request finishes. It overwrites the stored children list with the
    /// freshly parsed one, opens the child chosen before (or the first) and saves it before deciding
    /// the route, so an empty server list also clears any children cached locally.
    /// </summary>
    public void ReviewChildrenDownload()
    {
        Debug.LogWarning("<data> = ReviewChildrenDownload()");

        //Refresh Children
        DataManager.instance.openUser.parent.children = API_Child.childrenParse;
        ChildrenManager.instance.GetCurrentOpenChild();
        DataManager.instance.SaveOpenUserData();

        // With no children, the sign-up flow opens at index 2. MoveForwardView increments first,
        // so SetViewSingUpParent runs with indexView 3.
        if (DataManager.instance.openUser.parent.children.Count > 0)
        {
            Debug.Log("<data> - Account with children CONTINUE");
            DataManager.instance.DownloadAllIntelligences(DataManager.childrenIntelligencesFrom.Login);
        }
        else
        {
            Debug.Log("<data> - Account need add children - NEED ADD CHILD");

            // The current view is hidden using the old index, before indexView is overwritten.
            mainScript.lsuView.HideView(mainScript.lsuView.indexView);
            mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
            mainScript.lsuView.indexView = 2;
            mainScript.lsuView.MoveForwardView();
            mainScript.lsuUiElements.DisableInteraction(false);
        }
    }


    public void DownloadedAllIntelligencesReady()
    {
        Debug.Log("<session> = DownloadedChildrenIntelligencesReady()");

        if (DataManager.schoolMode)
        {
            mainScript.lsuView.GoToPlayAnim();
        }
        else
        {
            ReviewParentSusbcriptionDownloaded();
        }
    }

    public void ReviewParentSusbcriptionDownloaded()
    {
        Debug.Log("<subscription><data> - ReviewParentSusbcriptionDownloaded()");
        // A missing subscription object, or any type other than empty or "none", leads to
        // GoToPlayAnim. An empty type reopens sign-up at step 8 (7, then incremented). "none" goes
        // to SetViewBuySubscription, which also opens sign-up step 8.
        bool needCompleteLogin = false;

        Parent auxP = DataManager.instance.openUser.parent;
        if (auxP.subscription != null)
        {
            Debug.Log("<subscription><data> Type " + auxP.subscription.type);

            if (string.IsNullOrEmpty(auxP.subscription.type))
            {
                needCompleteLogin = true;
            }
            else
            {
                if (auxP.subscription.type.Equals("none")) // Not subscription
                {
                    mainScript.lsuView.SetViewBuySubscription();
                    return;
                }
            }
        }

        if (needCompleteLogin)
        {
            Debug.Log("<subscription><data> - Need Set Subs");

            mainScript.parent = DataManager.instance.openUser.parent;

            mainScript.lsuView.HideView(mainScript.lsuView.indexView);
            mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
            mainScript.lsuView.indexView = 7;
            mainScript.lsuView.MoveForwardView();
            mainScript.lsuUiElements.DisableInteraction(false);
        }
        else
        {
            mainScript.lsuView.GoToPlayAnim();
        }
    }

    public void ReviewInitialInfoBaseIntelligences()
    {
        // Cached data is loaded locally and the flow moves straight on to base items; otherwise
        // the API call is made instead.
        if (DataManager.instance.HaveInfoBaseIntelligences())
        {
            DataManager.instance.LoadInfoBaseIntelligencesData();
            DownloadInfoBaseItems();
        }
        else
        {
            mainScript.lsuApiIntelligences.CallInfoBaseIntelligences();
        }
    }

    public void DownloadInfoBaseItems()
    {
        Debug.LogWarning("<data><items> - DownloadInfoBaseItems()");
        mainScript.lsuApiBaseItems.CallInfoBaseItems();
    }

    public void ReviewInitialInfoBaseLanguages()
    {
        Debug.LogWarning("<login><data> - ReviewInitialInfoBaseLanguages()");

        // Cached languages are loaded and the intelligences step follows directly.
        if (DataManager.instance.HaveInfoBaseLanguages()) // Ya hemos bajado el BaseLanguage
        {
            DataManager.instance.LoadInfoBaseLanguageData();
            ReviewInitialInfoBaseIntelligences();
        }
        else // Llamamos por la api
        {
            mainScript.lsuApiLanguage.CallInfoBaseLanguages();
        }

    }

}
