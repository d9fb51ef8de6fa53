/*
 * Turns the object about its vertical axis toward the companion while it is within nearRadius, and
 * eases back to its starting rotation otherwise.
 */
using UnityEngine;

public class TileGramophone : MonoBehaviour
{
    private float nearRadius = 2.5f;
    private float rotationSpeed = 2f;
    private Transform companion;
    private bool companionLookAt;
    private Quaternion initialRotation;

    void Start()
    {
        initialRotation = this.transform.rotation;
        companionLookAt = false;        
    }

    void Update()
    {
        // The companion is looked up by tag until it is found; the frame that finds it does no
        // rotation.
        if(companion == null)
        {
            companion = GameObject.FindGameObjectWithTag("COMPANION").transform;
            return;
        }

        if(companionLookAt)
        {
            Vector3 newPos = companion.position;
            // The target height is flattened to the object's own height so that only yaw changes.
            newPos.y = this.transform.position.y;
            SmoothLookAt(newPos);
        }
        else
        {
            SmoothRotateAt(initialRotation);
        }

        // Computed after rotating, so a change takes effect on the next frame.
        companionLookAt = (Vector3.Distance(this.transform.position, companion.position) < nearRadius ? true : false);
    }

    private void SmoothRotateAt(Quaternion target)
    {
        // Moves by a fraction deltaTime*rotationSpeed of the remaining angle each frame, about
        // 0.033 at 60 fps, so the turn slows as it nears the target.
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, target, Time.deltaTime * rotationSpeed);
    }

    private void SmoothLookAt(Vector3 target)
    {
        if (target == Vector3.zero) return;

        var targetRotation = Quaternion.LookRotation(target - this.transform.position);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(this.transform.position, nearRadius);        
    }
}
