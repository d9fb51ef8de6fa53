/*
 * Raises onClick with itself when this object's collider is clicked, first recording the world
 * point that a ray from the cursor hits.
 */
using UnityEngine;

public class ActionOnMouseClick: MonoBehaviour
{
    public System.Action<ActionOnMouseClick> onClick;

    [HideInInspector]
    public Vector3 lastClickedPoint;

    void OnMouseDown()
    {
        RaycastHit hit;
        // The ray reaches 100 units and is masked to this object's own layer only (layer 8 gives
        // mask 256), so the callback fires only when the ray hits something on that layer.
        if (enabled && (onClick != null) && Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 100f, (1 << gameObject.layer)))
        {
            lastClickedPoint = hit.point;
            onClick (this);
        }
    }
}
