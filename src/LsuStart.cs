/*
 * Chooses how the login and sign-up screen opens: with a password change pending only the canvas
 * is shown; in MENA_MODE it goes straight to sign-up step 1; otherwise the companion enters by the
 * carrier-billing or the subscription animation.
 */
using UnityEngine;

public class LsuStart : MonoBehaviour
{
    LsuManager mainScript;

    void Start ()
    {
		// Cached singleton; StartLoginSignUpProcess depends on Start having run.
		mainScript = LsuManager.instance;
	}

    // - Controller manager to login or sign up (family or free mode)
    public void StartLoginSignUpProcess()
    {
        // The canvas is shown in every case, even during a password change.
        mainScript.lsuUiElements.mainCanvasGroup.alpha = 1f;

        // only when not changing password
        Debug.Log("<deeplink> isChangingPassword " + DeepLinkHandler.isChangingPassword);
        // While a password change is pending nothing else is set up.
        if (!DeepLinkHandler.isChangingPassword)
        {
            // locale change, always register
            if (DataManager.instance.MENA_MODE)
            {
                // Sets sign-up mode, hides the intro and enables the companion before
                // SetViewSingUpParent sets up step 1; the return skips the subscription entry.
                mainScript.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
                mainScript.lsuView.HideView(0, true);
                mainScript.lsuView.indexView = 1;
                mainScript.lsuCompanion.companion.SetActive(true);
                mainScript.lsuCompanion.animContainerCompanion.enabled = true;
                mainScript.lsuRegister.SetViewSingUpParent();

                return;
            }

            mainScript.lsuView.HideView(0, true);

            // Subscription, By sign up
            if (DataManager.instance.ExistsCarrierBillingToken())
            {
                // The token's presence picks the entry; DisplayLogoAndGoToMenu deletes it at the
                // end of sign-up.
                StartCoroutine(mainScript.lsuCompanion.RunEnterCompanionCarrierBilling());
            }
            else
            {
                StartCoroutine(mainScript.lsuCompanion.RunEnterCompanionSubscription());
                mainScript.lsuSubscription.SetUISubscriptionDH();
            }
        }
    }
}
