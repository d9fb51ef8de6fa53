using System;
using UnityEngine;

/// <summary>
/// Drags a 3D object across the plane facing the camera toward target. onTargetGrab may refuse the grab by
/// returning false; reaching target ends the drag and calls onTargetReach, and a release before that sends
/// the object back where it was grabbed. ResetDrag makes it draggable again from where it now is.
/// </summary>
public class Drag2Target : MonoBehaviour
{
    public Func<bool> onTargetGrab;
    public Transform target;
    public Action onTargetReach;
    public float reachDistance = 1f;

    bool dragging;
    bool reached;
    Vector3 home;
    Vector3 lastPointer;

    void Start()
    {
        home = transform.position;
    }

    void OnMouseDown()
    {
        if (reached || (onTargetGrab != null && !onTargetGrab()))
            return;

        dragging = true;
        lastPointer = SceneUtils.PointerOnPlane(transform.position);
    }

    void Update()
    {
        if (!dragging)
            return;

        Vector3 pointer = SceneUtils.PointerOnPlane(transform.position);
        transform.position += pointer - lastPointer;
        lastPointer = pointer;

        if (Vector3.Distance(transform.position, target.position) <= reachDistance)
        {
            dragging = false;
            reached = true;
            if (onTargetReach != null)
                onTargetReach();
        }
    }

    void OnMouseUp()
    {
        if (dragging)
        {
            dragging = false;
            transform.position = home;
        }
    }

    public void ResetDrag()
    {
        dragging = false;
        reached = false;
        home = transform.position;
    }
}
