/*
 * Turns the object to face the companion while the companion is within nearRadius of the object's
 * current position, and otherwise eases it back to its starting rotation. The companion is found
 * by its COMPANION tag when no target is set. The public companionLookAt flag, which
 * IntraEmotionCry reads, is refreshed at the end of each Update.
 */
using UnityEngine;
public class LookAtObject : MonoBehaviour
{
    public float nearRadius = 2.5f;
    public float rotationSpeed = 2f;
    public Transform objectToLook;
    public bool lookAtCompanion = true;
    public bool lockYAxis = true;

    [HideInInspector]
    public bool companionLookAt;
    Quaternion initialRotation;

    private void Start()
    {
        initialRotation = transform.rotation;
        companionLookAt = false;
    }

    private void Update()
    {
        if (lookAtCompanion && objectToLook == null)
        {
            objectToLook = GameObject.FindGameObjectWithTag("COMPANION").transform;
            return;
        }

        if (companionLookAt)
        {
            Vector3 target = objectToLook.position;
            if (lockYAxis)
                target.y = transform.position.y;
            SmoothLookAt(target);
        }
        else
        {
            SmoothRotateAt(initialRotation);
        }

        companionLookAt = Vector3.Distance(transform.position, objectToLook.position) < nearRadius;
    }

    private void SmoothRotateAt(Quaternion target)
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, target, Time.deltaTime * rotationSpeed);
    }

    private void SmoothLookAt(Vector3 target)
    {
        if (target == Vector3.zero) return;
        Quaternion targetRotation = Quaternion.LookRotation(target - transform.position);
        // The factor is a fraction applied each frame: rotationSpeed 2 at 0.02 s per frame closes
        // 4% of the remaining angle, so the turn slows as it nears the target.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, nearRadius);
    }
}
