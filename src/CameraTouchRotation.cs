/*
 * Rotates this transform while the primary mouse button is held, accumulating yaw and pitch from
 * the mouse axes and applying them with zero roll.
 */
using UnityEngine;

public class CameraTouchRotation : MonoBehaviour
{
    public float speedH = 2.0f;
    public float speedV = 2.0f;
    public float MAX_VERTICAL_ROTATION;
    public float MAX_HORIZONTAL_ROTATION;

    float yaw = 0.0f;
    float pitch = 0.0f;
    Transform t;

    void Start()
    {
        t = transform;
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // A step that would reach the limit is dropped, not clamped: with limit 30, yaw 29 and
            // a step of 2, yaw stays 29.
            if (Mathf.Abs(yaw + speedH * Input.GetAxis("Mouse X")) < MAX_HORIZONTAL_ROTATION)
            {
                yaw += speedH * Input.GetAxis("Mouse X");
            }

            if (Mathf.Abs(pitch + speedV * Input.GetAxis("Mouse Y")) < MAX_VERTICAL_ROTATION)
            {
                pitch += speedV * Input.GetAxis("Mouse Y");
            }

            t.eulerAngles = new Vector3(pitch, yaw, 0.0f);
        }
    }
}
