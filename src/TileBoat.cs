/*
 * Lets the companion board a boat, steer it by touch across water and step off again. While the
 * boat is empty, Update looks for the companion within collisionRadius of sitPos and calls
 * Interaction, which tweens the companion to the seat. Done seats it, puts the oars in its hands
 * and sets isOnBoat, after which Update steers the NavMeshAgent toward touched water. When the
 * companion's agent floor stops being Boat, Complete restores the oars and walks the companion
 * off, and EnableAgain later saves the boat's pose to PlayerPrefs so that Start can restore it
 * once on the next load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TileBoat : MonoBehaviour
{
    public Transform stick1;
    public Transform stick2;
    public Transform stickParent;

    /// <summary>
    /// Local pose of both oars, captured in Start so that Complete can put them back after they
    /// have been parented to the hands.
    /// </summary>
    private Quaternion stick1rot;
    private Quaternion stick2rot;
    private Vector3 stick1pos;
    private Vector3 stick2pos;

    private Vector3 collisionNode;

    /// <summary>
    /// Radius 1.9 around sitPos, used both for boarding detection and for the editor gizmo.
    /// </summary>
    float collisionRadius = 1.9f;

    /// <summary>
    /// isEntering stops boarding detection from Interaction until EnableAgain finishes; isOnBoat
    /// switches Update into steering mode.
    /// </summary>
    private bool isEntering;
    private bool isOnBoat;

    public Transform sitPos;

    // Ultima posicao do barco
    Vector3 lastBoatPosition;

    Animation anim1;
    Animation anim2;

    NavMeshAgent boatAgent;

    void Awake()
    {
        boatAgent = GetComponent<NavMeshAgent>();
    }

    // Use this for initialization
    void Start()
    {
        anim1 = stick1.GetComponent<Animation>();
        anim2 = stick2.GetComponent<Animation>();

        // Restores the pose saved by EnableAgain, then deletes only the flag so the restore
        // happens on a single load; the coordinate keys remain stored.
        if (PlayerPrefs.GetInt("boat_pos_saved") == 1) 
        {
            transform.position = new Vector3(PlayerPrefs.GetFloat("boat_pos_x"), PlayerPrefs.GetFloat("boat_pos_y"), PlayerPrefs.GetFloat("boat_pos_z"));
            transform.rotation = Quaternion.Euler(PlayerPrefs.GetFloat("boat_rot_x"), PlayerPrefs.GetFloat("boat_rot_y"), PlayerPrefs.GetFloat("boat_rot_z"));

            PlayerPrefs.DeleteKey("boat_pos_saved");
        }

        // stickParent is overwritten with stick1's current parent, whatever was assigned in the
        // inspector.
        stickParent = stick1.parent;

        stick1rot = stick1.localRotation;
        stick2rot = stick2.localRotation;
        stick1pos = stick1.localPosition;
        stick2pos = stick2.localPosition;

        // Enables the NavMeshAgent two seconds later; the call is made by method name, so renaming
        // EnableAgent breaks it silently.
        Invoke("EnableAgent", 2.0f);
    }

    void EnableAgent() 
    {
        boatAgent.enabled = true;
    }

    /// <summary>
    /// 0 until Done seats the companion and 1 afterwards until EnableAgain resets it; a call to
    /// Done while it is 1 only re-enables the companion's agent.
    /// </summary>
    int doneStatus;

    // Update is called once per frame
    void Update()
    {
        if (isOnBoat)
        {
            // While aboard, the double-speed celebrate animation is re-requested every frame.
            CompanionWorldCore.instance.m_companionBehavior.SetAnimationSpeed(2.0f);
            CompanionWorldCore.instance.m_companionWorldAnimation.Animate("celebrate");

            if (CompanionWorldCore.instance.m_companionWorldInput.touched)
            {
                boatAgent.SetDestination(CompanionWorldCore.instance.m_companionWorldInput.touchPositionWater);
            }

            // Leaving is driven by the companion agent's floor changing away from Boat, not by
            // anything in this class.
            if (CompanionWorldCore.instance.m_companionWorldAgent.agentFloor != CompanionWorldAgent.AGENT_FLOOR.Boat) Complete();
        }
        else 
        {
            if (isEntering) return;

            if (sitPos != null)
            {
                collisionNode = sitPos.position;

                Collider[] detections = Physics.OverlapSphere(collisionNode, collisionRadius);

                // Only the first COMPANION collider found triggers Interaction; the break prevents
                // repeat calls in the same frame.
                foreach (Collider d in detections)
                {
                    if (d.CompareTag("COMPANION"))
                    {
                        Interaction();
                        break;
                    }
                }
            }
        }
    }

    private void Interaction() 
    {
        isEntering = true;

        // Clears touchPosition; Complete later reads it as the walk-off target, so a fresh touch
        // is needed to give it a meaningful value.
        CompanionWorldCore.instance.m_companionWorldInput.touchPosition = Vector3.zero;
        CompanionWorldCore.instance.m_companionWorldTweens.MoveTo(sitPos.position, "walk", this.gameObject);

        HintSystemManager.instance.Enable(false);
    }

    private void Done()
    {
        if (doneStatus == 1) 
        {
            CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
            return;
        }

        // The companion is parented to the seat 0.2 units lower and turned -90 degrees about y.
        CompanionWorldCore.instance.SetParentOptions(sitPos, new Vector3(0.0f, -0.2f, 0.0f), Quaternion.Euler(0.0f, -90.0f, 0.0f));
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("sit");
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("row");

        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentFloor(CompanionWorldAgent.AGENT_FLOOR.Boat);

        // The oars keep their local rotation but are snapped onto the finger transforms with a
        // zero local position.
        stick1.SetParent(CompanionWorldCore.instance.m_avatarBodyParts.leftHandFinger);
        stick2.SetParent(CompanionWorldCore.instance.m_avatarBodyParts.rightHandFinger);

        stick1.localPosition = Vector3.zero;
        stick2.localPosition = Vector3.zero;

        isOnBoat = true;

        doneStatus = 1;
    }

    private void Complete()
    {
        isOnBoat = false;

        stick1.SetParent(stickParent);
        stick2.SetParent(stickParent);

        stick1.localRotation = stick1rot;
        stick2.localRotation = stick2rot;
        stick1.localPosition = stick1pos;
        stick2.localPosition = stick2pos;

        CompanionWorldCore.instance.ReleaseParent();

        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("stand");
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("unrow");

        // Keeps the touched x and z but uses the companion core's current height, so the walk does
        // not aim up or down.
        Vector3 destinationPosition = CompanionWorldCore.instance.m_companionWorldInput.touchPosition;
        destinationPosition.y = CompanionWorldCore.instance.transform.position.y;

        CompanionWorldCore.instance.m_companionWorldTweens.MoveTo(destinationPosition, "walk", this.gameObject);

        anim1.Stop();
        anim2.Stop();

        // Started by name, so the string has to match the coroutine's name.
        StartCoroutine("EnableAgain");
    }

    /// <summary>
    /// Waits 2 s, sends the boat toward the companion, waits 4 s more and only then saves the pose
    /// and clears isEntering, so the boat cannot be boarded again for about 6 s after leaving.
    /// </summary>
    IEnumerator EnableAgain()
    {
        yield return new WaitForSeconds(2.0f);
        boatAgent.SetDestination(CompanionWorldCore.instance.transform.position);
        yield return new WaitForSeconds(4.0f);

        PlayerPrefs.SetFloat("boat_pos_x", transform.position.x);
        PlayerPrefs.SetFloat("boat_pos_y", transform.position.y);
        PlayerPrefs.SetFloat("boat_pos_z", transform.position.z);

        // Rotation is stored as Euler angles, matching the Quaternion.Euler rebuild in Start.
        PlayerPrefs.SetFloat("boat_rot_x", transform.rotation.eulerAngles.x);
        PlayerPrefs.SetFloat("boat_rot_y", transform.rotation.eulerAngles.y);
        PlayerPrefs.SetFloat("boat_rot_z", transform.rotation.eulerAngles.z);
        PlayerPrefs.SetInt("boat_pos_saved", 1);

        isEntering = false;
        doneStatus = 0;

        HintSystemManager.instance.Enable(true);
    }

    void OnDrawGizmos()
    {
        if (sitPos != null)
        {
            Gizmos.DrawWireSphere(sitPos.position, collisionRadius);
        }
    }

    /// <summary>
    /// The first click on the boat sends it toward the companion; locationHelp then stays true, so
    /// later clicks do nothing.
    /// </summary>
    bool locationHelp;

    void OnMouseDown()
    {
        if (!locationHelp) 
        {
            boatAgent.SetDestination(CompanionWorldCore.instance.transform.position);
            locationHelp = true;
        }
    }
}
