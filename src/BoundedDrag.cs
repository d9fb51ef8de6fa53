using UnityEngine;

/// <summary>
/// Drags a piece with the pointer across the plane facing the camera, kept inside the box limit (its
/// position plus or minus its size on each axis).
/// </summary>
public class BoundedDrag : MonoBehaviour
{
    public BoxDomain limit;

    bool dragging;
    Vector3 offset;

    void OnMouseDown()
    {
        dragging = true;
        offset = transform.position - SceneUtils.PointerOnPlane(transform.position);
    }

    void OnMouseUp()
    {
        dragging = false;
    }

    void Update()
    {
        if (!dragging)
            return;

        Vector3 p = SceneUtils.PointerOnPlane(transform.position) + offset;
        Vector3 c = limit.transform.position;
        Vector3 s = limit.size;
        transform.position = new Vector3(Mathf.Clamp(p.x, c.x - s.x, c.x + s.x), Mathf.Clamp(p.y, c.y - s.y, c.y + s.y), Mathf.Clamp(p.z, c.z - s.z, c.z + s.z));
    }
}
