/*
 * Each frame, makes this object's camera copy the field of view, position and rotation of the
 * assigned AR camera.
 */
using UnityEngine;

public class CopyCameraAR : MonoBehaviour
{
    public Camera arCam;
    public Camera thisCamera;

    private void Awake()
    {
        thisCamera = GetComponent<Camera>();
    }

    void Update()
    {
        thisCamera.fieldOfView = arCam.fieldOfView;

        transform.position = arCam.transform.position;
        transform.rotation = arCam.transform.rotation;
    }
}
