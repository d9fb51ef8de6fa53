/*
 * Runs in play and edit mode; after other updates it copies the camera's rotation and, when
 * followObject is set, sits at that object's position plus positionFix.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BubbleDialogue3D : MonoBehaviour
{
    public Transform cam;
    public Transform followObject;

    public Vector3 positionFix;

    public void LateUpdate()
    {
        transform.rotation = cam.rotation;
        if(followObject != null) {
            transform.position = followObject.position + positionFix;
        }
    }
}
