/*
 * Pairs teleport pads by ID. Each pad watches both of its faces for the companion, walks it onto
 * the pad, hides it and plays warp particles. It then moves the companion to the pad whose ID
 * matches destinationID and walks it out there. Enter starts the walk, the public Done hides the
 * companion and runs TeleporterAnimation, and that coroutine calls OutsideWalk on whichever pad
 * the companion ends on. isEntering stops detection for the whole trip, and waitAfterTeleport is a
 * timestamp another pad can set so this one ignores an arriving companion for a while.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileTeleporter : MonoBehaviour
{
    #region SCRIPTS

    #endregion

    #region VARIABLES
    [Header("Teleport Settings")]
    public bool active;
    /// <summary>
    /// Zero means unset; Awake then replaces it with this GameObject's instance ID.
    /// </summary>
    public int ID;
    public int destinationID;
    [Tooltip("Indicate if is the core transporter first in display in land.")]
    public bool coreTransporter;
    [Header("Effects Settings")]
    public Transform rotationWarp;
    public ParticleSystem particlesEnter;
    public ParticleSystem particlesWarpStart;
    public ParticleSystem particlesWarpEnd;
    //
    private float waitAfterTeleport;
    private float distanceToCompanion = 0.5f;
    private float warpRotationSpeed = 10;
    private bool fromFront;
    private bool isEntering;
    [HideInInspector]
    public string landLocation;
    #endregion

    #region CONSTRUCTOR
    void Awake()
    {
        if(ID == 0)
            ID = this.gameObject.GetInstanceID();

        // An inactive pad switches off its whole GameObject, so its FixedUpdate and detection
        // never run.
        if (!active)
            this.gameObject.SetActive(false);
    }

    void Start()
    {
        // Needs a parent transform; the pad records the name of the object it sits under.
        landLocation = this.transform.parent.name;
    }
    #endregion

    #region UPDATE
    void FixedUpdate()
    {
        if (rotationWarp != null)
            rotationWarp.Rotate(0, 0, warpRotationSpeed);

        if (isEntering)
            return;

        if (waitAfterTeleport > Time.time)
            return;

        RaycastHit hit;
        // The front ray is cast first and the back ray only when the front ray hits nothing, so
        // anything within 0.5 units in front blocks detection from behind for that step.
        if (Physics.Raycast(this.transform.position, this.transform.forward, out hit, distanceToCompanion))
        {
            if (hit.transform.CompareTag("COMPANION"))
            {
                Enter(true);
            }
        }
        else if (Physics.Raycast(this.transform.position, -this.transform.forward, out hit, distanceToCompanion))
        {
            if (hit.transform.CompareTag("COMPANION"))
            {
                Enter(false);
            }
        }

        Debug.DrawRay(this.transform.position, -this.transform.forward * distanceToCompanion, Color.red);
        Debug.DrawRay(this.transform.position, this.transform.forward * distanceToCompanion, Color.yellow);
    }

    #endregion

    #region ENTER
    private void Enter( bool _fromFront = false)
    {
        DataManager.instance.LogEvent(
            "child", 
            "tile_used", 
            "tile_teleporter", 
            1
        );

        isEntering = true;

        // Enviar effecto de teletransportador
        HandlerResources.instance.PlayEffect(EFFECT.Transporter);

        // The target is 0.5 units below the pad's pivot, the same point GetDestination gives for
        // arrivals.
        Vector3 dest = this.transform.position;
        dest.y -= 0.5f;

        fromFront = _fromFront;

        // This GameObject is passed to the agent together with the target point.
        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(dest, this.gameObject);
    }
    #endregion

    #region DESTINATION
    public Vector3 GetDestination(bool walkToOutside = false)
    {
        Vector3 pos = this.transform.position;
        pos.y -= 0.5f;
        
        return pos;
    }
    #endregion

    #region TELEPORTER ANIMATION
    IEnumerator TeleporterAnimation()
    {
        yield return new WaitForEndOfFrame();

        HandlerResources.instance.PlayEffect(EFFECT.Transporter);
        particlesEnter.Play();
        particlesWarpStart.Play();

        // Waits out the start particles' configured duration before the companion is moved.
        yield return new WaitForSeconds(particlesWarpStart.main.duration);

        TileTeleporter travelToTileTeleporter = WorldManager.instance.GetTeleporter(destinationID);
        if ( travelToTileTeleporter != null)
        {
            // set corev
            CompanionWorldCore.instance.transform.position = travelToTileTeleporter.GetDestination();

            // The arrival pad ignores the companion for its end-effect duration plus 2 seconds,
            // e.g. a 1.5 s effect gives 3.5 s, so it does not pull in the companion it just
            // received.
            float timeToLook = travelToTileTeleporter.particlesWarpEnd.main.duration + 2;

            travelToTileTeleporter.waitAfterTeleport = Time.time + timeToLook;
            travelToTileTeleporter.particlesWarpEnd.Play();

            yield return new WaitForSeconds(travelToTileTeleporter.particlesWarpEnd.main.duration);

            travelToTileTeleporter.particlesWarpEnd.Stop();
            travelToTileTeleporter.particlesEnter.Play();
        }
        else
        {
            Debug.LogError(" xxxxxxxxxxx No Teleport Found with ID "+ destinationID);
        }
        particlesEnter.Stop();
        particlesWarpStart.Stop();

        CompanionWorldCore.instance.Show();

        if (!ViewManager.instance.arWorldActive)
        {
            CharCamera.instance.FollowRestore();
        }

        // When no destination was found, the companion walks back out of this tile on the side
        // it entered from, and this tile ignores it for 2 seconds so it is not taken in again.
        if (travelToTileTeleporter != null)
            travelToTileTeleporter.OutsideWalk(fromFront);
        else
        {
            waitAfterTeleport = Time.time + 2;
            OutsideWalk(!fromFront);
        }

        // Cleared only at the end, so this pad detects nothing until the whole trip has finished.
        isEntering = false;

        yield break;
    }
    #endregion

    #region ENTER END
    public void Done()
    {
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.Hide();

        if (!ViewManager.instance.arWorldActive)
        {
            CharCamera.instance.FollowOverride(0.5f);
        }

        // The companion's agent is disabled and the companion hidden before the warp coroutine
        // runs.
        StartCoroutine("TeleporterAnimation");
        
        return;
    }

    public void OutsideWalk(bool front)
    {
        // front true aims one unit along -forward from the pad's drop point and false one unit
        // along +forward, e.g. a pad facing +Z with its drop point at (0,0,0) sends front=true to
        // (0,0,-1).
        int add = front ? -1 : 1;
        Vector3 outsidePos = GetDestination() + (this.transform.forward * add);
        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(outsidePos);
    }
    #endregion

    #region OTHERS
    public int GetCore()
    {
        // Reports the core flag as 1 or 0.
        if (coreTransporter)
            return 1;
        else
            return 0;
    }
    #endregion
}
