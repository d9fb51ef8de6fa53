/*
 * Moves the object toward the companion while the companion is within nearRadius of the object's
 * starting point. It turns to face the companion, stays distanceFromObject away and calls the
 * celebrate animation through CompanionWorldCore each frame. Otherwise, if stayOnPosition is set,
 * it eases back toward its starting rotation and position. Nearness is measured from the home
 * position, not the current one, and is updated at the end of Update, so each frame acts on the
 * previous frame's result.
 */
using UnityEngine;
public class IntrapersonalPhantom : MonoBehaviour
{
    public float nearRadius = 2.5f;
    public float rotationSpeed = 2f;
    public float followSpeed = 2f;
    public Transform objectToLook;
    public bool lookAtCompanion = true;
    public bool lockYAxis = true;
    public bool stayOnPosition = true;

    private bool companionLookAt;
    Quaternion initialRotation;
    Vector3 initialPosition;
    float distanceWanted = 3;
    public float distanceFromObject;

    private Vector3 posDiff;
    private Vector3 targetPositionOffset;

    private void Start()
    {
        initialRotation = transform.rotation;
        initialPosition = transform.position;
        companionLookAt = false;
    }

    private void Update()
    {
        if (lookAtCompanion && objectToLook == null)
        {
            // The frame that does the lookup returns early, so movement begins on the following
            // frame.
            objectToLook = GameObject.FindGameObjectWithTag("COMPANION").transform;
            return;
        }

        if (companionLookAt)
        {
            Vector3 target = objectToLook.position;
            if (lockYAxis)
                target.y = transform.position.y;
            SmoothLookAt(target);
            if (target != Vector3.zero)
                CompanionWorldCore.instance.m_companionWorldAnimation.Animate("celebrate", false);
            SmoothFollowAt(target);
        }
        else if(stayOnPosition)
        {
            SmoothRotateAt(initialRotation);
            SmoothFollowAt(initialPosition);
        }

        companionLookAt = Vector3.Distance(initialPosition, objectToLook.position) < nearRadius;
    }

    private void SmoothRotateAt(Quaternion target)
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, target, Time.deltaTime * rotationSpeed);
    }

    private void SmoothLookAt(Vector3 target)
    {
        if (target == Vector3.zero) return;
        Quaternion targetRotation = Quaternion.LookRotation(target - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

    }
    private void SmoothFollowAt(Vector3 target)
    {
        if (target == Vector3.zero) return;
        posDiff = transform.position - target;
        // The goal lies distanceFromObject from the target, on the line toward the current
        // position. With the object at (6,0,0), the target at (2,0,0) and a distance of 1, the
        // goal is (3,0,0); with a distance of 0 the goal is the target itself.
        targetPositionOffset = target + posDiff.normalized * distanceFromObject;
        transform.position = Vector3.Lerp(transform.position, targetPositionOffset, followSpeed * Time.deltaTime);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, nearRadius);
    }
}
