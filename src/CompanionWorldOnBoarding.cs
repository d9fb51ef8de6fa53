using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// First-time tutorial in the world: coins, the first activity and the passport, one step per call,
/// with progress saved in PlayerPrefs.
/// </summary>
public class CompanionWorldOnBoarding : MonoBehaviour
{
    public Transform prefabCoin;
    AudioClip[] onBoardingAudios;
    CompanionWorldCore cwc;

    /* COINS REF */
    Transform coin1;
    Transform coin2;

    /* DUMMY REF */
    GameObject dummyPortalActivity;
    GameObject dummyPrePortalGame;
    GameObject dummyPortalGame;

    public static bool canTouchPassportWinned = false;



    /* onBoarding Phases */
    void Awake()
    {
        // Depends on CompanionWorldCore's Awake having run first on the same object; otherwise cwc
        // stays null.
        cwc = CompanionWorldCore.instance;
    }

    void Start()
    {
        // The world's intelligence comes from WorldManager, with World's own data as fallback; the
        // tutorial runs only in the LIN world.
        string intel = WorldManager.slugIntelligenceWorld;
        if (string.IsNullOrEmpty(intel))
        {
            intel = World._instance.worldData.intelligence;
        }

        if (DataManager.ONBOARDING_COMPLETED_APP == 0 && intel == "LIN")
        {
            // Coins preload
            onBoardingAudios = Resources.LoadAll<AudioClip>("Companion/Sounds/Onboarding/" + DataManager.lang.ToString());

            Transform c = Instantiate(prefabCoin);
            c.position = new Vector3(-0.5f, 3f, 3.5f);
            coin1 = c;

            c = Instantiate(prefabCoin);
            c.position = new Vector3(-0.5f, 3f, 4.5f);
            coin2 = c;

            // Dummy references
            dummyPortalActivity = new GameObject("dummyPortalActivity");
            dummyPortalActivity.transform.position = new Vector3(-4.5f, 4f, 4.4f);

            dummyPortalGame = new GameObject("dummyPortalGame");
            dummyPortalGame.transform.position = new Vector3(-6f, 4f, 17f);

            dummyPrePortalGame = new GameObject("dummyPrePortalGame");
            dummyPrePortalGame.transform.position = new Vector3(-6f, 4f, 13f);

            if (WorldManager.instance != null)
            {
                WorldManager.instance.companionWorldOnBoarding = this;
            }

            // The saved phase picks the step to resume, so reopening the app skips the parts
            // already done.
            DataManager.ONBOARDING_PHASE_APP = PlayerPrefs.GetInt(DataManager.ONBOARDING_PHASE);

            StartCoroutine(LaunchStep(DataManager.ONBOARDING_PHASE_APP));
        }
    }

    /* There are 5 steps and 5 phases
     * Steps execute equals phases save.
     * STEP 0 -> Phase 0
     * STEP 1 -> Phase 1
     *      
     * STEPS/PHASES
     * SETEP 0/PHASE 0: Message welcome in 3 seconds and view to coin 1
     * STEP 1/PHASE 1: Coin 1 message and view to coin 2
     * STEP 2/PHASE 2: Coin 2 message and view to coin sorroundings at sequence to Portal Activity, finish by send Companion to portal activity.
     * STEP 3/PHASE 3: Touch on "touch the first time interaction passport", completed by activity mini game.
     *      When activity is finish by user see one star on the right forward to passport making click by user this will not hide the animal.
     *      This step awaits to user touch on passport and show the passport 3D.
     * STEP 4/PHASE 4: User touch on the passport 3D causes the change from 3D to UI window.
     * --------------------------------------------------------------------------------------------------
     *      Onboarding completed here and need to change flag at PlayerPrefs Boot Loader.
     * --------------------------------------------------------------------------------------------------
     * STEP 5/PHASE 5: Now is ready to show explain by animal to explore ...
     *      AT THIS POINT COMPANION WILL WANDER IN WORLD. ★★★★★★★★
    **/
   
    IEnumerator LaunchStep(int step)
    {
        // Every step checks completion again, because SetStepOnboarding can fire after onboarding
        // has finished.
        if (DataManager.ONBOARDING_COMPLETED_APP == 0)
        {
            Debug.LogWarning("<onboarding> = LaunchStep() " + step + " ONBOARDING_COMPLETED_APP " + DataManager.ONBOARDING_COMPLETED_APP);

            ViewManager.instance.bannerCompanion.SetBannerWhite();
            ViewManager.instance.bannerCompanion.PutInBottom();

            switch (step)
            {
                case 0:
                    // STEP 1, Welcome 
                    yield return new WaitForSeconds(2f);

                    Debug.Log("<onboarding> - Welcome");
                    LookChild("salute");
                    yield return new WaitForSeconds(ActionTalk("companion_onboarding_hello"));

                    Debug.Log("<onboarding> - Coins");
                    yield return new WaitForSeconds(ActionTalkAndShow("companion_onboarding_pick_coins", coin1.gameObject));

                    // Walking the companion onto each coin is what shows the player how coins are
                    // picked up.
                    cwc.m_companionWorldAgent.SetAgentDestination(coin1.position, null, 0.0f);
                    yield return new WaitForSeconds(2f);

                    LookChild("celebrate");
                    ViewManager.instance.focusEffectCoins.SetActive(true);


                    yield return new WaitForSeconds(ActionTalk("companion_onboarding_coin_buy"));

                    cwc.m_companionWorldAgent.SetAgentDestination(coin2.position, null, 0.0f);
                    yield return new WaitForSeconds(2f);

                    LookChild("celebrate");
                    yield return new WaitForSeconds(ActionTalk("companion_onboarding_we_have_coins"));
                    ViewManager.instance.focusEffectCoins.SetActive(false);

                    Debug.Log("<onboarding> - Enter in portal activity");
                    yield return new WaitForSeconds(ActionTalkAndShow("companion_onboarding_portal_activity", dummyPortalActivity.gameObject));

                    cwc.m_companionWorldAgent.SetAgentDestination(dummyPortalActivity.transform.position, null, 0.0f);

                    // Save player step here...
                    DataManager.ONBOARDING_PHASE_APP = 1;
                    PlayerPrefs.SetInt(DataManager.ONBOARDING_PHASE, 1);

                    break;
                case 1:
                    // STEP 2, Celebrate first activity

                    Debug.Log("<onboarding> - Celebrate firts activity");
                    transform.position = dummyPortalActivity.transform.position;
                    yield return new WaitForSeconds(1.5f); // animating random
                    // Subtracting Vector3.left moves the target 2 units along +X from the portal,
                    // so the companion steps away from it.
                    cwc.m_companionWorldAgent.SetAgentDestination(dummyPortalActivity.transform.position - Vector3.left * 2f, null, 1.5f);

                    yield return new WaitForSeconds(3.5f); // animating celebrate
                    // The time is read before the wait so the hand hint on the passport button
                    // lasts as long as the line.
                    float awaitTime = ActionTalk("companion_onboarding_first_completed");
                    LookChild("celebrate");

                    // Display hand on passport .............
                    ViewManager.instance.focusEffectPassport.SetActive(true);

                    // Flag to can allow use passport for first time.
                    canTouchPassportWinned = true;
                    StartCoroutine(ViewManager.instance.uIMain.uIHandTouchPassportButton.ShowHandHint((int)awaitTime));

                    yield return new WaitForSeconds(awaitTime);
                    break;
                case 2:
                    // STEP3, When user touch first passport
                    Debug.Log("<onboarding> - Passport button touched, display passport 3D");

                    ViewManager.instance.uIMain.uIHandTouchPassportButton.HideHand();
                    ViewManager.instance.focusEffectPassport.SetActive(false);

                	string activitySlug = "PK3_LLV_DVU";
                    string inteSlug = "LIN";

                    // First time the passport is showed, we have to load all data, games, colors covers,
                    // starts earned and point of views for first 3D view passport.
                    UIPassportBookActivity info = ViewManager.instance.uIMain.passportBookActivity;

                    // All empty, lets finish activity flow
                    info.ResetAllStartsEmpty();

                    info.SetIconActivity(ActivityManager.instance.GetIconInActivityManager(activitySlug));
                    info.SetColorCoverByIntelligence(inteSlug);

                    ViewManager.instance.uIMain.DisplayPassportOnboarding(true);

                    yield return new WaitForSeconds(0.3f);

                    info.AnimateStars(0, ActivityManager.instance.GetStartsByPercentage(
                       ActivityManager.instance.GetPercentageOfActivity(activitySlug, inteSlug, DataManager.lang.ToString())
                   ));

                    // The flag is off while the companion explains the passport, so touches cannot
                    // skip ahead of the speech.
                    canTouchPassportWinned = false;

                    // While in 3D passport book and companion allow to write now.
                    ViewManager.instance.bannerCompanion.SetLinesByLeght(DataManager.instance.GetTextCompanion("companion_onboarding_passport"));

                    yield return new WaitForSeconds(ActionTalk("companion_onboarding_passport"));
                    yield return new WaitForSeconds(0.5f);
                    yield return new WaitForSeconds(ActionTalk("companion_onboarding_passport_use_1"));
                    yield return new WaitForSeconds(0.5f);
                    yield return new WaitForSeconds(ActionTalk("companion_onboarding_passport_use_2"));

                    // Again passport now is awakable.
                    canTouchPassportWinned = true;
                    StartCoroutine(ViewManager.instance.uIMain.uIHandTouchPassport.ShowHandHint());
                    break;
                case 3:
                    // STEP4, User touch second on the same passport 3D to convert it into UI passport and display soft colors.
                    Debug.Log("<onboarding> - Passport 3D touch, hide passport 3D and display grid");
                    canTouchPassportWinned = false;

                    ViewManager.instance.uIMain.uIHandTouchPassport.HideHand();

                    ViewManager.instance.uIMain.DisplayPassportOnboarding(false);
                    ViewManager.instance.SetColorsIntelligences();
                    ViewManager.instance.ShowWindowsPassport(true);

                    // Next step we now finish activity in this activity ..
                    StartCoroutine(ViewManager.instance.uIMain.uIHandMovePassportGridClose.ShowHandHint());
                    break;
                case 4:
                    Debug.Log("<onboarding> - Need close Grid");
                    // STEP5, User must touch on close passport outside the book to continue to portal world.
                    ViewManager.instance.uIMain.uIHandMovePassportGridClose.HideHand();

                    ViewManager.instance.ShowWindowsPassport(false);

                    yield return new WaitForSeconds(1f);

                    yield return new WaitForSeconds(ActionTalk("companion_onboarding_explore"));

                    cwc.m_companionWorldAgent.SetAgentDestination(dummyPrePortalGame.transform.position, null, 0.0f);

                    yield return new WaitForSeconds(6f);

                    // We can execute this step later, by voice or not needed.
                    cwc.m_companionWorldAgent.DisableAgent();
                    yield return new WaitForSeconds(ActionTalkAndShow("companion_onboarding_portal_game", dummyPortalGame.gameObject));
                    cwc.m_companionWorldAgent.SetAgentDestination(dummyPortalGame.transform.position, null, 0);

                    // Onboarding completed
                    DataManager.ONBOARDING_COMPLETED_APP = 1;
                    PlayerPrefs.SetInt(DataManager.ONBOARDING_COMPLETED, 1);

                    yield return new WaitForSeconds(2f);

                    // The phase goes back to 1 and the hub hint flags are set to 1 together with
                    // completion.
                    DataManager.ONBOARDING_PHASE_APP = 1;
                    PlayerPrefs.SetInt(DataManager.ONBOARDING_PHASE, 1);

                    DataManager.HINT_TOUCH_HUB_APP = 1;
                    PlayerPrefs.SetInt(DataManager.HINT_TOUCH_HUB, 1);

                    DataManager.HINT_DRAG_HUB_APP = 1;
                    PlayerPrefs.SetInt(DataManager.HINT_DRAG_HUB, 1);

                    // Remove skip onboarding if button is shown still...
                    ViewManager.instance.uIMain.btSkipTutorial.SetActive(false);
                    break;
            }
        }
        else
        {
            Debug.LogWarning("<onboarding> = Onboarding is ready completed");
            cwc.m_companionWorldAgent.EnableAgent();
            if (WorldManager.instance != null)
            {
                WorldManager.instance.enableVoices = true;
            }
        }
    }

    public void SetStepOnboarding(int n)
    {
        Debug.LogWarning("<onboarding> = SetStepOnboarding() " + n);
        StartCoroutine(LaunchStep(n));
    }

    /// <summary>
    /// Shows the banner text and plays the clip, returning the clip length plus one second so
    /// callers can wait for the line to finish.
    /// </summary>
    private float ActionTalk(string msg)
    {
        ViewManager.instance.bannerCompanion.SetLinesByLeght(DataManager.instance.GetTextCompanion(msg));

        cwc.m_companionWorldAudio.PlaySound(msg, onBoardingAudios);

        float audioL = cwc.m_companionWorldAudio.GetAudioLength();
        ViewManager.instance.bannerCompanion.ShowMessage(audioL, false);

        return audioL + 1f;
    }

    private float ActionTalkAndShow(string msg, GameObject obj)
    {
        float awaitTime = ActionTalk(msg);
        HintSystemManager.instance.OnBoardingHint(obj, awaitTime);

        return awaitTime;
    }

    /// <summary>
    /// The agent is stopped so it cannot turn the companion away while it faces the camera; a later
    /// destination must turn it back on.
    /// </summary>
    private void LookChild(string anim = "idle")
    {
        Camera cam = CompanionWorldCore.instance.GetCamera();
        cwc.m_companionWorldAgent.DisableAgent();
        cwc.LookAtAxis(cam.transform.position);
        cwc.m_companionBehavior.LookTo(cam.transform);
        cwc.m_companionWorldAnimation.Animate(anim);
    }
}
