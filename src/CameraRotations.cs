/*
 * In play and edit mode, sets this transform's rotation at Start from the rotations entry picked
 * by cameraRotation, and resets it to rotations[0] on disable. The switch maps the ten enum values
 * in order to indexes 0 to 9; the rotation is set only in Start, so later changes to
 * cameraRotation do nothing until Start runs again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraRotations : MonoBehaviour
{
    /// <summary>
    /// The default array has five slots, so choosing CAMERA_ROTATION_6 to _10 needs it grown first
    /// or the lookup throws.
    /// </summary>
    public Vector3[] rotations = new Vector3[5];
    public CAMERA_ROTATION cameraRotation;
    Transform t;

    public enum CAMERA_ROTATION {
        CAMERA_ROTATION_1,
        CAMERA_ROTATION_2,
        CAMERA_ROTATION_3,
        CAMERA_ROTATION_4,
        CAMERA_ROTATION_5,
        CAMERA_ROTATION_6,
        CAMERA_ROTATION_7,
        CAMERA_ROTATION_8,
        CAMERA_ROTATION_9,
        CAMERA_ROTATION_10
    }

    void Start()
    {
        t = transform;
        UpdateRotation();
    }

    void UpdateRotation() {
        switch(cameraRotation) {
            case CAMERA_ROTATION.CAMERA_ROTATION_1:
                // Entries are Euler angles in degrees, applied as a world rotation.
                t.rotation = Quaternion.Euler(rotations[0]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_2:
                t.rotation = Quaternion.Euler(rotations[1]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_3:
                t.rotation = Quaternion.Euler(rotations[2]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_4:
                t.rotation = Quaternion.Euler(rotations[3]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_5:
                t.rotation = Quaternion.Euler(rotations[4]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_6:
                t.rotation = Quaternion.Euler(rotations[5]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_7:
                t.rotation = Quaternion.Euler(rotations[6]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_8:
                t.rotation = Quaternion.Euler(rotations[7]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_9:
                t.rotation = Quaternion.Euler(rotations[8]);
            break;
            case CAMERA_ROTATION.CAMERA_ROTATION_10:
                t.rotation = Quaternion.Euler(rotations[9]);
            break;
        }
    }

    void OnDisable()
    {
        // Disabling restores the first entry, not the rotation held before Start.
        t.rotation = Quaternion.Euler(rotations[0]);
    }
}
