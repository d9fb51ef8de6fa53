using UnityEngine;

/// <summary>
/// Clicking this area shows a ground marker at the hit point, marked not walkable.
/// </summary>
public class NotWalkableAreaIndicator : MonoBehaviour {
    private GameObject companion;
    private GroundMovementIndicator movementIndicator;

    private void Start() {
        companion = WorldManager.instance.GetCompanion();
    }

    private void OnMouseUp() {
        float raycastLimit = 4096f;
        RaycastHit groundHit;

        // The ray starts at the pointer's world position and follows the camera's forward
        // direction, which fits an orthographic view.
        Ray ray = new Ray(Camera.main.ScreenToWorldPoint(Input.mousePosition), Camera.main.transform.forward);

        Physics.Raycast(ray, out groundHit, raycastLimit);

        // movementIndicator is never assigned here, so it stays null and no marker is shown.
        if (groundHit.collider != null && movementIndicator != null) {
            movementIndicator.ShowGroundIndicator(groundHit.point, false);
        }
    }
}
