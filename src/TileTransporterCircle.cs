/*
 * Runs a platform back and forth between its starting local position and destiny, pausing three
 * seconds at each end, and carries the companion. FixedUpdate picks up the companion when it
 * reaches a sphere just above the platform: Interaction walks it on and Done parents it there.
 * Update moves the platform and freezes it while the companion stands in a small sphere one unit
 * below. During a stop, a touch releases the companion and walks it to the touched point.
 * GoToOrigin and GoToDestiny start each leg after the pause and clear isTraveling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileTransporterCircle : MonoBehaviour
{

    #region VARIABLES
    public bool enableCarve;
    public Vector3 carvePos;
    public GameObject carve;

    [Tooltip("The final destiny of each cicle.")]
    public Vector3 destiny;

    /// <summary>
    /// Local position at Start; legs move in the parent's space, so destiny is local too.
    /// </summary>
    private Vector3 origin;
    private Vector3 currentDestiny;

    // Travel condictions
    private float speed = 1f;
    private bool inOrigin;
    private bool inDestiny;
    private bool goToOrigin;
    private bool goToDestiny;
    private float step;
    /// <summary>
    /// True while parked at an end; it starts true, so nothing moves during the first three-second
    /// wait.
    /// </summary>
    private bool arrived = true;

    // collisions
    private bool touchingCompanionBelow;
    private float sphereBelowRadius = 0.2f;
    private Vector3 sphereBelowPosition;

    private float collisionRadius = 0.4f;
    private Vector3 collisionNode;
    private bool isTraveling;
    /// <summary>
    /// Time.time after which pick-up detection may run again; set two seconds ahead on release.
    /// </summary>
    private float timeBeforeRenable;
    #endregion

    #region START
    void Start()
    {
        origin = this.transform.localPosition;
        currentDestiny = destiny;

        // set carve position
        if ( enableCarve )
        {
            carve.transform.localPosition = carvePos;
        }

        // Execute the action to go
        StartCoroutine(GoToDestiny());
    }
    #endregion

    #region UPDATE

    void Update()
    {
        // A companion under the platform stops all movement and release handling for this frame.
        if (touchingCompanionBelow)
            return;

        if (!arrived)
        {
            // Arrival needs exact equality, which is reached because MoveTowards returns the
            // target itself once the remaining distance fits in one step.
            if (goToOrigin && this.transform.localPosition == origin)
            {
                arrived = true;

                StartCoroutine(GoToDestiny());
            }

            if (goToDestiny && this.transform.localPosition == destiny)
            {
                arrived = true;

                StartCoroutine(GoToOrigin());
            }
        }

        if (!arrived)
        {
            // At speed 1 and 60 frames per second, each frame moves about 0.017 units.
            step = speed * Time.deltaTime;
            this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, currentDestiny, step);
        }
        else
        {
            // Release happens only while the platform is parked at an end.
            if (CompanionWorldCore.instance.m_companionWorldInput.touched
                &&
                 isTraveling
                )
            {
                isTraveling = false;
                timeBeforeRenable = Time.time + 2;
                // free dome from parent
                CompanionWorldCore.instance.ReleaseParent();

                CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(CompanionWorldCore.instance.m_companionWorldInput.touchPosition);
            }
        }
    }
    #endregion

    #region FIXEDUPDATE / COLLISIONS
    void FixedUpdate()
    {
        touchingCompanionBelow = false;
        // Checks a 0.2-radius sphere one unit below the platform's world position.
        sphereBelowPosition = this.transform.position;
        sphereBelowPosition.y -= 1f;
        Collider[] sphereBelowColliders = Physics.OverlapSphere(sphereBelowPosition, sphereBelowRadius);
        foreach (Collider hitCollider in sphereBelowColliders)
        {
            if (hitCollider.CompareTag("COMPANION"))
            {
                touchingCompanionBelow = true;
                break;
            }
        }

        // move towards
        collisionNode = this.transform.position + (Vector3.up * 0.4f);

        if (!isTraveling && timeBeforeRenable < Time.time)
        {
            Collider[] hitColliders = Physics.OverlapSphere(collisionNode, collisionRadius);
            int i = 0;
            while (i < hitColliders.Length)
            {
                if (hitColliders[i].CompareTag("COMPANION"))
                {
                    Interaction();
                    return;
                }
                i++;
            }
            return;
        }
    }

    void OnDrawGizmos()
    {
        // Forecast point
        Gizmos.DrawSphere(sphereBelowPosition, sphereBelowRadius);
        Gizmos.DrawSphere(collisionNode, collisionRadius);
    }
    #endregion

    #region TRAVEL
    /// <summary>
    /// Each leg starts after a 3-second pause; clearing isTraveling reopens pick-up detection in
    /// FixedUpdate.
    /// </summary>
    IEnumerator GoToOrigin()
    {
        yield return new WaitForSeconds(3f);
        currentDestiny = origin;
        goToOrigin = true;
        goToDestiny = false;
        arrived = false;
        isTraveling = false;
    }

    IEnumerator GoToDestiny()
    {
        yield return new WaitForSeconds(3f);
        currentDestiny = destiny;
        goToDestiny = true;
        goToOrigin = false;
        arrived = false;
        isTraveling = false;
    }

    void Interaction()
    {
        isTraveling = true;
        Vector3 dest = this.transform.position;
        dest.y -= 0.5f;

        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();

        CompanionWorldCore.instance.m_companionWorldTweens.MoveTo(dest, "walk", this.gameObject);
    }

    void Done()
    {
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("idle");
        // Hands SetParentOptions the platform transform, an offset half a unit down and the
        // companion's current rotation; ReleaseParent in Update is the matching call on release.
        CompanionWorldCore.instance.SetParentOptions(this.transform, -Vector3.up * 0.5f, CompanionWorldCore.instance.transform.rotation);
    }
    #endregion

}
