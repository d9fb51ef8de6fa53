/*
 * When a mouse click is released over this object, casts a ray and shows the companion's ground
 * marker at the point the ray hits.
 */
using UnityEngine;

public class NotWalkableAreaIndicator : MonoBehaviour {
    private GameObject companion;
    private GroundMovementIndicator movementIndicator;

    /// <summary>
    /// The companion and its movement script are looked up once in Start. If either is absent,
    /// clicks show nothing.
    /// </summary>
    private void Start() {
        companion = WorldManager.instance.GetCompanion();
        if (companion != null) {
            CharacterMovementSimple companionMvmt = companion.GetComponent<CharacterMovementSimple>();
            if (companionMvmt != null) {
                movementIndicator = companionMvmt.groundMovementIndicator;
            }
        }
    }

    private void OnMouseUp() {
        float raycastLimit = 4096f;
        RaycastHit groundHit;

        // The ray starts at the mouse position turned into world space and runs along the camera's
        // forward direction, not through the cursor.
        Ray ray = new Ray(Camera.main.ScreenToWorldPoint(Input.mousePosition), Camera.main.transform.forward);

        // Reaches at most 4096 units. On a miss, groundHit keeps a null collider, which the check
        // below catches.
        Physics.Raycast(ray, out groundHit, raycastLimit);

        // movementIndicator comes from the companion; without it no marker is shown.
        if (groundHit.collider != null && movementIndicator != null) {
            movementIndicator.ShowGroundIndicator(groundHit.point, false);
        }
    }
}
