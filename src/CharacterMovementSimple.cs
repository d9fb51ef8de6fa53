/*
 * Moves a character to a clicked ground point or along scripted points, and drives its Animator. A
 * click raycast against layer 17 sets targetPosition. With a NavMeshAgent the agent paths there;
 * otherwise Update turns the body toward the target and FixedUpdate pushes the Rigidbody along
 * that heading. Update ends the move when the character is within MIN_DISTANCE of the target on
 * the XZ plane, switches to idle and fires movementFinished. MoveSequence reuses the same move
 * flag to walk through transforms one after another, with click input locked meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CharacterMovementSimple : MonoBehaviour
{
    [Header("Animations")]
    public string idleAnimation;
    public string moveAnimation;
    public AnimationParameterType idleAnimationParameterType;
    public AnimationParameterType moveAnimationParameterType;

    public Animator animatr;
    public Rigidbody rb;
    public float speed;
    [HideInInspector] public Transform t;
    public GroundMovementIndicator groundMovementIndicator;
    public Vector3 rotationFix;
    [Header("Movement Limits")]
    public float MIN_DISTANCE = 0.1f;

    /// <summary>
    /// Found in Awake. When present it replaces the Rigidbody movement and disables the obstacle
    /// collision stops.
    /// </summary>
    [HideInInspector] public NavMeshAgent navMeshAgent;

    public bool listenClicks = true;

    private int layerMask;
    private Vector3 targetPosition;
    private bool move = false;
    /// <summary>
    /// onMove and onStop fire from AnimateMovement and SetIdleAnimation; onSequenceFinished fires
    /// only at the end of MoveSequence.
    /// </summary>
    public System.Action onSequenceFinished;
    public System.Action onMove;
    public System.Action onStop;

    public System.Action<CharacterMovementSimple> movementFinished;
    public System.Action terrainTouched;

    public float walkSpeed;

    /// <summary>
    /// Slerp rate for the Rigidbody path; SetSpeed changes it only when given a nonzero value.
    /// </summary>
    float rotationSpeed = 10f;
    RotateTowards rotationScr;

    Vector3 direction;

    void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        rotationScr = GetComponent<RotateTowards>();
    }

    void Start()
    {
        // Only colliders on layer 17 can be clicked as destinations.
        layerMask = 1 << 17;
        t = transform;
        currentSpeed = speed;
    }

    float currentSpeed;

    void Update()
    {
        
        if (listenClicks && Input.GetMouseButtonDown(0))
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100.0f, layerMask))
            {
                targetPosition = hit.point;
                if (navMeshAgent != null)
                {
                    if (navMeshAgent.isOnNavMesh)
                    {
                        // Warp places the agent at the transform's current position before the new
                        // path is requested.
                        navMeshAgent.Warp(t.position);
                        navMeshAgent.isStopped = false;
                        navMeshAgent.SetDestination(targetPosition);
                    }
                }
                AnimateMovement();
                // RotateTowards is switched off here and in WalkTo; nothing in this class turns it
                // back on.
                if (rotationScr != null)
                    rotationScr.enabled = false;
                if (groundMovementIndicator != null)
                {
                    groundMovementIndicator.ShowGroundIndicator(hit.point, true);
                }
            }
        }

        if (move)
        {
            if (navMeshAgent == null)
            {
                // The heading is flattened to the XZ plane. Farther than 0.25 units away the body
                // slerps toward it plus rotationFix; nearer than that, rotation is left alone.
                direction = (targetPosition - t.position);
                direction.y = 0.0f;
                direction = direction.normalized;
                if (Vector2.Distance(new Vector2(t.position.x, t.position.z), new Vector2(targetPosition.x, targetPosition.z)) > 0.25f)
                {
                    Vector3 euler = Quaternion.LookRotation(direction).eulerAngles + rotationFix;
                    t.rotation = Quaternion.Slerp(t.rotation, Quaternion.Euler(euler), Time.deltaTime * rotationSpeed);
                }
            }

            //Set character walking speed
            walkSpeed = 2.5f * currentSpeed;
            if(animatr != null)          
                animatr.SetFloat("speed", walkSpeed);

            // The Animator speed is 2.5 × currentSpeed (speed 2 gives 5). With an agent inside 1
            // unit of the goal it becomes remainingDistance × currentSpeed, plus 0.5 when that is
            // 0.5 or less: 0.6 × 2 = 1.2 stays, while 0.1 × 2 = 0.2 becomes 0.7.
            if(navMeshAgent != null)
            {
                if(navMeshAgent.remainingDistance < 1)
                {
                    float actualSpeedCalculated = (navMeshAgent.remainingDistance * currentSpeed);
                    walkSpeed = actualSpeedCalculated > 0.5f ? actualSpeedCalculated : (actualSpeedCalculated + 0.5f);
                    if(animatr != null)
                        animatr.SetFloat("speed", walkSpeed);
                }
            }
            

            // Arrival ignores height, so a raycast hit point and a path point with y = 0 compare
            // alike; the default MIN_DISTANCE of 0.1 means within 0.1 units horizontally.
            if (Vector2.Distance(new Vector2(t.position.x, t.position.z), new Vector2(targetPosition.x, targetPosition.z)) < MIN_DISTANCE)
            {
                Debug.Log("Position placed");
                SetIdleAnimation();
                move = false;
                if (movementFinished != null)
                {
                    movementFinished(this);
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (move)
        {
            if (navMeshAgent == null)
            {
                // Uses the direction computed in the latest Update; at speed 2 and a 0.02 s fixed
                // step, that is 0.04 units per physics step.
                rb.MovePosition(rb.position + direction * currentSpeed * Time.fixedDeltaTime);
            }
        }
    }

    /// <summary>
    /// Sets move, which both Update and FixedUpdate read, and plays the move parameter in the style
    /// chosen by moveAnimationParameterType; the Animator's "moving" bool is set either way.
    /// </summary>
    private void AnimateMovement()
    {
        move = true;
        ResetTriggers();
        if (animatr != null)
        {
            switch (moveAnimationParameterType)
            {
                case AnimationParameterType.Bool:
                    if (!string.IsNullOrEmpty(moveAnimation))
                        animatr.SetBool(moveAnimation, true);
                    break;
                case AnimationParameterType.Trigger:
                    if (!string.IsNullOrEmpty(moveAnimation))
                        animatr.SetTrigger(moveAnimation);
                    break;
            }

            animatr.SetBool("moving", true);
        }

        if (onMove != null)
        {
            onMove();
        }
    }

    private void SetIdleAnimation()
    {
        ResetTriggers();
        if (navMeshAgent != null) navMeshAgent.isStopped = true;
        if (animatr != null)
        {
            // The branch follows moveAnimationParameterType for the idle parameter too. In Bool
            // mode idle is set true and move false; in Trigger mode only the idle trigger fires.
            switch (moveAnimationParameterType)
            {
                case AnimationParameterType.Bool:
                    if (!string.IsNullOrEmpty(idleAnimation))
                        if (animatr != null) animatr.SetBool(idleAnimation, true);
                    if (!string.IsNullOrEmpty(moveAnimation))
                        animatr.SetBool(moveAnimation, false);
                    break;
                case AnimationParameterType.Trigger:
                    if (!string.IsNullOrEmpty(idleAnimation))
                        animatr.SetTrigger(idleAnimation);
                    break;
            }

            animatr.SetBool("moving", false);
        }

        if (onStop != null)
        {
            onStop();
        }
    }

    /// <summary>
    /// Only in Trigger mode: clears both triggers so one set earlier doesn't fire after the other.
    /// </summary>
    private void ResetTriggers()
    {

        if (animatr != null && moveAnimationParameterType.Equals(AnimationParameterType.Trigger))
        {
            animatr.ResetTrigger(moveAnimation);
            animatr.ResetTrigger(idleAnimation);
        }
    }

    /// <summary>
    /// Set a pathObject to the character walk across
    /// </summary>
    public void WalkThroughPath(Transform pathObject)
    {
        StartCoroutine(MoveSequence(new Transform[] { pathObject }));
    }

    public void WalkThroughPath(Transform[] pathObjects)
    {
        StartCoroutine(MoveSequence(pathObjects));
    }

    /// <summary>
    /// Walks to each transform in order. For each point it starts a move, then every frame re-reads
    /// the point's position, so a moving point is followed, and re-issues the agent destination.
    /// This repeats until Update or StopMovement clears move. An empty array finishes at once and
    /// still calls onSequenceFinished.
    /// </summary>
    IEnumerator MoveSequence(Transform[] pathObjects)
    {
        listenClicks = false;
        foreach (Transform t in pathObjects)
        {
            Debug.Log(t.name);
        }
        for (int i = 0; i < pathObjects.Length; i++)
        {
            Debug.Log("Animating Sequence Path");
            Debug.Log("Current path index: " + (i));
            targetPosition = pathObjects[i].position;
            targetPosition.y = 0;

            AnimateMovement();

            while (move)
            {
                targetPosition = pathObjects[i].position;
                targetPosition.y = 0;
                if (navMeshAgent != null && navMeshAgent.isOnNavMesh)
                {
                    navMeshAgent.isStopped = false;
                    navMeshAgent.SetDestination(targetPosition);
                }
                yield return null;
            }
        }
        listenClicks = true;
        if (onSequenceFinished != null)
        {
            onSequenceFinished();
        }
        Debug.Log("Sequence Finished");
    }

    /// <summary>
    /// Setting targetPosition to the current position leaves no pending target; t is fetched here
    /// in case Start hasn't run yet.
    /// </summary>
    public void StopMovement(bool setIdle = true)
    {
        move = false;
        if (setIdle)
        {
            SetIdleAnimation();
        }
        if (t == null)
        {
            t = transform;
        }
        targetPosition = t.position;
    }

    /// <summary>
    /// Obstacle contact stops only the Rigidbody path; an agent-driven character ignores it.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "OBSTACLE" && navMeshAgent == null)
        {
            StopMovement();
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.tag == "OBSTACLE" && navMeshAgent == null)
        {
            StopMovement();
        }
    }

    /// <summary>
    /// speed and currentSpeed change together and are copied to the agent; a rotationSpeed of 0
    /// keeps the present rate.
    /// </summary>
    public void SetSpeed(float speed, float rotationSpeed = 0f)
    {
        this.speed = speed;
        currentSpeed = speed;
        if (navMeshAgent != null)
        {
            navMeshAgent.speed = speed;
        }

        if (!rotationSpeed.Equals(0f))
        {
            this.rotationSpeed = rotationSpeed;
        }
    }

    public float GetCurrentSpeed()
    {
        return currentSpeed;
    }

    public bool isMoving()
    {
        return move;
    }

    /// <summary>
    /// Covers this object and all its children. EnableColliders turns every collider back on and
    /// makes every Rigidbody non-kinematic, whatever their earlier state.
    /// </summary>
    public void DisableColliders()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = false;
        }

        Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody r in rigidbodies)
        {
            r.isKinematic = true;
        }
    }

    public void EnableColliders()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = true;
        }

        Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody r in rigidbodies)
        {
            r.isKinematic = false;
        }
    }

    public void LockMovement()
    {
        listenClicks = false;
    }

    public void UnlockMovement()
    {
        listenClicks = true;
    }

    public Vector3 GetMovementTargetPosition()
    {
        return targetPosition;
    }

    /// <summary>
    /// Scripted single move: y is zeroed, and the agent is resumed if stopped on the mesh and
    /// enabled if needed before SetDestination.
    /// </summary>
    public void WalkTo(Vector3 pos)
    {
        targetPosition = pos;
        targetPosition.y = 0;
        AnimateMovement();
        if (rotationScr != null)
            rotationScr.enabled = false;
        if (navMeshAgent != null)
        {
            if (navMeshAgent.isOnNavMesh && navMeshAgent.isStopped) navMeshAgent.isStopped = false;
            if (!navMeshAgent.enabled) navMeshAgent.enabled = true;
            navMeshAgent.SetDestination(targetPosition);
        }
    }
}
