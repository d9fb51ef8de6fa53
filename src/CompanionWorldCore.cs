/*
 * Acts as the companion's hub: Awake publishes this component as a static instance and caches
 * sibling components, which the other companion scripts then reach through it. A Start coroutine
 * waits for the world and its nav meshes, then places the companion. It either sends it walking
 * from a saved portal position or defers to the agent's own positioning, and it re-enables the
 * agent at the end. The remaining methods show or hide the body, parent the transform, turn it
 * about the vertical axis and choose the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompanionWorldCore : MonoBehaviour
{
    /// <summary>
    /// Set in Awake without checking for an existing one, so the last companion to wake replaces
    /// it.
    /// </summary>
    public static CompanionWorldCore instance;

    /* COMPONENTS */
    [HideInInspector]
    public Rigidbody m_rigidbody;
    [HideInInspector]
    public Speak m_speak;
    [HideInInspector]
    public AvatarBodyParts m_avatarBodyParts;
    [HideInInspector]
    public AvatarProfile m_avatarProfile;

    [HideInInspector]
    public CompanionBehavior m_companionBehavior;
    [HideInInspector]
    public CompanionWorldAnimation m_companionWorldAnimation;
    [HideInInspector]
    public CompanionWorldAudio m_companionWorldAudio;
    [HideInInspector]
    public CompanionWorldAgent m_companionWorldAgent;
    [HideInInspector]
    public CompanionWorldStatuses m_companionWorldStatuses;
    [HideInInspector]
    public CompanionWorldTweens m_companionWorldTweens;
    [HideInInspector]
    public CompanionWorldInput m_companionWorldInput;
    [HideInInspector]
    public CompanionWorldEvents m_companionWorldEvents;
    [HideInInspector]
    public CompanionWorldOnBoarding m_companionWorldOnBoarding;

    [Header("Prefabs")]
    public Transform prefabParachute;

    public LoadWord m_loadWord;

    /* CAMERA */
    public Camera m_forcedCamera;
    public bool m_fallInPool;


    private bool worldLoaded;
    /// <summary>
    /// Holds the direct child named companion_container, which Show and Hide toggle; it stays null
    /// if no such child exists.
    /// </summary>
    private GameObject companionBody;

    void Awake()
    {
        instance = this;

        m_rigidbody = GetComponent<Rigidbody>();
        m_speak = GetComponent<Speak>();
        m_companionWorldAgent = GetComponent<CompanionWorldAgent>();
        m_avatarBodyParts = GetComponent<AvatarBodyParts>();
        m_avatarProfile = GetComponent<AvatarProfile>();
        m_companionBehavior = GetComponent<CompanionBehavior>();
        m_companionWorldAnimation = GetComponent<CompanionWorldAnimation>();
        m_companionWorldAudio = GetComponent<CompanionWorldAudio>();
        m_companionWorldStatuses = GetComponent<CompanionWorldStatuses>();
        m_companionWorldTweens = GetComponent<CompanionWorldTweens>();
        m_companionWorldInput = GetComponent<CompanionWorldInput>();
        m_companionWorldEvents = GetComponent<CompanionWorldEvents>();
        m_companionWorldOnBoarding = GetComponent<CompanionWorldOnBoarding>();

        prefabParachute.gameObject.SetActive(false);

        // Iterating a Transform visits only its direct children, so a deeper companion_container
        // is not found.
        foreach (Transform t in transform)
        {
            if (t.name == "companion_container")
            {
                companionBody = t.gameObject;
                break;
            }
        }
    }

    IEnumerator Start()
    {
        // Placement runs only after both WorldManager flags are true, checked in this order.
        yield return new WaitUntil(() => (WorldManager.instance.worldCreated));
        yield return new WaitUntil(() => (WorldManager.instance.navMeshesCreated));

        yield return new WaitUntil(() => !worldLoaded); // Wait until all the components are initialized

        InitializeCompanion();

        worldLoaded = true;
    }

    void InitializeCompanion()
    {
        Debug.Log("<world><companion> = Companion Initialized <<");

        // El orden de los IF, es importante.
        if (PlayerPrefs.GetInt("auto_position_companion") != 0 && DataManager.ONBOARDING_COMPLETED_APP == 1)
        {
            // This branch needs a stored auto-position flag and completed onboarding. If the flag
            // is set but onboarding is not complete, neither branch runs and only the final
            // EnableAgent applies.
            Debug.Log("<world><companion> - InitializeCompanion() Saved position");
            // If the stored world differs from this one, the flag is kept for a later load.
            if (PlayerPrefs.GetString("current_world") == DataManager.instance.keyWorld)
            {
                Debug.Log("<world><companion> - InitializeCompanion() Saved position correct world");
                PlayerPrefs.DeleteKey("auto_position_companion");

                // Actively disable agent.
                m_companionWorldAgent.DisableAgent();

                float lastX = PlayerPrefs.GetFloat("last_x_pos");
                float lastY = PlayerPrefs.GetFloat("last_y_pos");
                float lastZ = PlayerPrefs.GetFloat("last_z_pos");

                float lastPX = PlayerPrefs.GetFloat("last_portal_x_pos");
                float lastPY = PlayerPrefs.GetFloat("last_portal_y_pos");
                float lastPZ = PlayerPrefs.GetFloat("last_portal_z_pos");

                Vector3 portalPosition = new Vector3(lastPX, lastPY, lastPZ);
                // The walk target takes X and Z from the saved position and its height from the
                // portal Y minus 0.5; with the portal at Y 4 and a saved spot at (2, 9, 7), the
                // target is (2, 3.5, 7).
                Vector3 position = new Vector3(lastX, lastPY - 0.5f, lastZ);

                // The transform is moved while the agent is disabled, and the agent is then
                // enabled to walk from the portal to the target.
                transform.position = portalPosition;

                // Active agent to walk only.
                m_companionWorldAgent.EnableAgent();
                m_companionWorldAgent.SetAgentDestination(position, null, 1.5f);
            }
        }
        else if (PlayerPrefs.GetInt("auto_position_companion") == 0)
        {
            // rotate and set companion to correct current picked portal transform.

            m_companionWorldAgent.SetPositionCompanion();
        }

        // Re enable agent manager.
        m_companionWorldAgent.EnableAgent();
    }

    public void Show()
    {
        companionBody.SetActive(true);
    }

    public void Hide()
    {
        companionBody.SetActive(false);
    }

    /// <summary>
    /// SetParent keeps the world position, but the local values set next override it, so the result
    /// depends only on parent, localPos and localRot.
    /// </summary>
    public void SetParentOptions(Transform parent, Vector3 localPos, Quaternion localRot)
    {
        transform.SetParent(parent);
        transform.localPosition = localPos;
        transform.localRotation = localRot;
    }

    public void ReleaseParent()
    {
        transform.SetParent(null);
    }

    /// <summary>
    /// Levelling the target to the companion's own height turns it only about the vertical axis;
    /// from (0, 1, 0), looking at (3, 10, 0) aims at (3, 1, 0).
    /// </summary>
    public void LookAtAxis(Vector3 look)
    {
        look.y = transform.position.y;
        transform.LookAt(look);
    }


    public Camera GetCamera()
    {
        return (m_forcedCamera != null) ? m_forcedCamera : Camera.main;
    }
}
