/*
 * At Start it parents the 3D companion under the character and the character under the 3D camera.
 * It then sets a fixed offset and tilt in front of the camera, with a scale taken from the
 * viewport width.
 */
using UnityEngine;

public class CompanionInLevelCompleted : MonoBehaviour
{
    [Header("Companion In Level Completed")]
    public Camera camera3D;
    public GameObject character;
    public GameObject companion3D;

    void Start()
    {
        FixCompanionPositionInCamera();
    }

    void FixCompanionPositionInCamera()
	{
        companion3D.transform.SetParent(character.transform, false);
        character.transform.SetParent(camera3D.transform, false);

        // rect is the camera's normalized viewport, so a full-width camera (width 1) gives a scale
        // of 2.5.
        float fix = camera3D.rect.width * 2.5f;
        character.transform.localScale = new Vector3(fix, fix, fix);
        character.transform.localPosition = new Vector3(0f, -4.1f, 7f);
        character.transform.eulerAngles = new Vector3(8f, 0f, 0f);
    }
}
