/*
 * Forwards a mouse press on this object's collider to an optional parameterless callback, which is
 * skipped when unset.
 */
using UnityEngine;

public class ActionOnMouseEvents3D: MonoBehaviour
{
    public System.Action actionOnMouseDown;
    private void OnMouseDown()
    {
        if (actionOnMouseDown != null)
        {
            actionOnMouseDown();
        }
    }
}
