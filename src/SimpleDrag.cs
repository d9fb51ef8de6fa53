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
            offset = transform.position - SceneUtils.PointerOnPlane(transform.position);

        if (Input.GetMouseButton(0))
            transform.position = Vector3.MoveTowards(transform.position, SceneUtils.PointerOnPlane(transform.position) + offset, limit * Time.deltaTime);
    }
}
