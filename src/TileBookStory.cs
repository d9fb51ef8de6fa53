/*
 * Turns a book tile into a portal to a story activity. Five seconds after Awake, LateUpdate starts
 * checking a 0.8-unit sphere for the companion; when it finds one, it opens the book, records a
 * return point behind the companion and sends the companion's agent to the book. Done plays
 * particles and runs GoToSite, which locks the agent and input, zooms and fades the camera outside
 * AR, saves the return and portal positions and the world key, sets the story id from TilePortals
 * and loads the activity. LateUpdate also clears the open and close animator bools once their
 * states are reached, so each one acts as a one-shot trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileBookStory : MonoBehaviour
{
    public Animator anim;

    /// <summary>
    /// Full-path hashes that are compared with the current state on animator layer 0.
    /// </summary>
    int bookIdle = Animator.StringToHash("Book State.book_stories_idle");
    int bookOpen = Animator.StringToHash("Book State.book_stories_open");
    int bookClose = Animator.StringToHash("Book State.book_stories_close");

    AnimatorStateInfo stateInfo;

    /// <summary>
    /// Each flag marks an animator bool that was set and is waiting to be cleared once its state is
    /// entered.
    /// </summary>
    bool firtsOpen;
    bool firtsClose;

    float collisionRadius = 0.8f;

    public ParticleSystem particlesEnter;

    bool isEntering;

    [HideInInspector]
    public TilePortals tilePortals;

    Vector3 playerPositionReturn;
    Vector3 collisionNode;

    float delayInit = 5.0f;

    public AudioSource audioOpen;
    public AudioSource audioEffect;
    public AudioSource audionEnv;
    public List<AudioClip> clipsEnv;

    void Awake()
    {
        tilePortals = GetComponent<TilePortals>();
        // Turns the delay into an absolute level time; for example, an Awake at 1.2 s gives 6.2 s.
        delayInit = Time.timeSinceLevelLoad + delayInit;
    }

    void Start()
    {
        // The integer Random.Range excludes its upper bound, so it picks clip 0, 1 or 2, and the
        // list needs at least three entries.
        audionEnv.clip = clipsEnv[Random.Range(0, 3)];
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (Time.timeSinceLevelLoad < delayInit) return;

        stateInfo = anim.GetCurrentAnimatorStateInfo(0);

        if (stateInfo.fullPathHash == bookOpen && firtsOpen)
        {
            anim.SetBool("open", false);
            firtsOpen = false;
        }

        if (stateInfo.fullPathHash == bookClose && firtsClose)
        {
            anim.SetBool("close", false);
            firtsClose = false;
        }

        if (isEntering) return;

        collisionNode = transform.position;

        Collider[] detections = Physics.OverlapSphere(collisionNode, collisionRadius);

        for (int i = 0; i < detections.Length; i++)
        {
            // A portal whose siteToGo is "MYSTORYID" never opens; every matching companion
            // collider in the array repeats this block.
            if (detections[i].CompareTag("COMPANION") && tilePortals.siteToGo != "MYSTORYID")
            {
                OpenBook();
                // The return point is 0.8 units behind the companion's collider centre, measured
                // along the companion core's forward.
                playerPositionReturn = detections[i].bounds.center - CompanionWorldCore.instance.transform.forward * 0.8f;
                HintSystemManager.instance.HideAll();
                CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(collisionNode, this.gameObject);
                isEntering = true;
            }
        }
    }

    public void OpenBook()
    {
        // Opens only from the idle state, judged by the stateInfo read in the last LateUpdate.
        if (stateInfo.fullPathHash == bookIdle) 
        {
            audioOpen.Play();
            anim.SetBool("open", true);
            firtsOpen = true;
        }
    }

    public void CloseBook()
    {
        anim.SetBool("close", true);
        firtsClose = true;
    }

    public void Done()
    {
        particlesEnter.Play();
        StartCoroutine(GoToSite());
    }

    public IEnumerator GoToSite()
    {
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.m_companionWorldInput.DisableInput();

        if (!ViewManager.instance.arWorldActive)
        {
            CharCamera.instance.ZoomIn();
        }

        audioEffect.Play();

        yield return new WaitForSeconds(1.0f);

        if (!ViewManager.instance.arWorldActive)
        {
            CharCamera.instance.FadeOut();
        }

        yield return new WaitForSeconds(2.0f);

        // Stores the return point, portal position and current world so they survive the scene
        // change into the activity.
        PlayerPrefs.SetInt("auto_position_companion", 1);
        PlayerPrefs.SetFloat("last_x_pos", playerPositionReturn.x);
        PlayerPrefs.SetFloat("last_y_pos", playerPositionReturn.y);
        PlayerPrefs.SetFloat("last_z_pos", playerPositionReturn.z);

        PlayerPrefs.SetFloat("last_portal_x_pos", transform.position.x);
        PlayerPrefs.SetFloat("last_portal_y_pos", transform.position.y);
        PlayerPrefs.SetFloat("last_portal_z_pos", transform.position.z);

        PlayerPrefs.SetString("current_world", DataManager.instance.keyWorld);

        WorldManager.instance.PersistCurrentCoinsInWorld();

        Story.idStory = tilePortals.siteToGo;

        ActivityManager.activityToPlay = "Story";

        // An event is logged only when a story id is set.
        if (!string.IsNullOrEmpty(Story.idStory)) DataManager.instance.LogEvent("child", "story_played", Story.idStory, 1);

        ViewManager.instance.HideUIMain();
        ViewManager.instance.uIMain.StopSoundBackground();
        ViewManager.instance.CallLoaderActivity();
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(collisionNode, collisionRadius);
    }
}
