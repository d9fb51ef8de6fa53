/*
 * In play and edit mode, moves this transform at Start to the positions entry picked by
 * cameraPosition, and back to positions[0] on disable. The switch maps the ten enum values in
 * order to indexes 0 to 9; the position is set only in Start, so later changes to cameraPosition
 * do nothing until Start runs again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraPositions : MonoBehaviour
{
    /// <summary>
    /// The default array has five slots, so choosing CAMERA_POSITION_6 to _10 needs it grown first
    /// or the lookup throws.
    /// </summary>
    public Vector3[] positions = new Vector3[5];
    public CAMERA_POSITION cameraPosition;
    Transform t;

    public enum CAMERA_POSITION {
        CAMERA_POSITION_1,
        CAMERA_POSITION_2,
        CAMERA_POSITION_3,
        CAMERA_POSITION_4,
        CAMERA_POSITION_5,
        CAMERA_POSITION_6,
        CAMERA_POSITION_7,
        CAMERA_POSITION_8,
        CAMERA_POSITION_9,
        CAMERA_POSITION_10
    }

    void Start()
    {
        t = transform;
        UpdatePosition();
    }

    void UpdatePosition() {
        switch(cameraPosition) {
            case CAMERA_POSITION.CAMERA_POSITION_1:
                t.position = positions[0];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_2:
                t.position = positions[1];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_3:
                t.position = positions[2];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_4:
                t.position = positions[3];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_5:
                t.position = positions[4];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_6:
                t.position = positions[5];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_7:
                t.position = positions[6];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_8:
                t.position = positions[7];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_9:
                t.position = positions[8];
            break;
            case CAMERA_POSITION.CAMERA_POSITION_10:
                t.position = positions[9];
            break;
        }
    }

    void OnDisable()
    {
        // Disabling restores the first entry, not the position held before Start.
        t.position = positions[0];
    }
}
