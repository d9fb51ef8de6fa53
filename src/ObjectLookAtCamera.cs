/*
 * Turns the object each frame to face away from the camera, using Camera.main if no camera is set;
 * an orthographic camera's forward direction replaces the position offset.
 */
using UnityEngine;

public class ObjectLookAtCamera : MonoBehaviour
{
    public Camera target;

    void Start()
    {
        if (target == null) target = Camera.main;
    }

    void Update()
    {
        Vector3 cam_to_obj;
        if (target.orthographic) cam_to_obj = -target.transform.forward;
        else cam_to_obj = target.transform.position - this.transform.position;

        this.transform.LookAt(this.transform.position - cam_to_obj * 20f);
    }
}
