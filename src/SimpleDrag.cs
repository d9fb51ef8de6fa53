using UnityEngine;

/// <summary>
/// Lets the user drag this object with the pointer across the plane facing the camera; it follows the
/// pointer at no more than limit units per second.
/// </summary>
public class SimpleDrag : MonoBehaviour
{
    public float limit = 5f;

    Vector3 offset;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            offset = transform.position - PointerOnPlane();

        if (Input.GetMouseButton(0))
            transform.position = Vector3.MoveTowards(transform.position, PointerOnPlane() + offset, limit * Time.deltaTime);
    }

    Vector3 PointerOnPlane()
    {
        Camera cam = Camera.main;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        float distance;
        new Plane(cam.transform.forward, transform.position).Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }
}
