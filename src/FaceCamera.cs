using UnityEngine;

/// <summary>
/// Billboard: keeps the object turned the way the main camera looks, so it always faces the viewer.
/// </summary>
public class FaceCamera : MonoBehaviour
{
    void LateUpdate()
    {
        transform.rotation = Camera.main.transform.rotation;
    }
}
