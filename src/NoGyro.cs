/*
 * Rotates this object by mouse drag, scaling each frame's pointer movement by 0.25 degrees per
 * pixel and clamping the result through OrientationMan.Limit(true). It does nothing while the
 * static locked flag is set or while OrientationMan is disabled.
 */
using UnityEngine;

public class NoGyro : MonoBehaviour {

	public static bool locked = false;

	float speed_multiplier = 0.25f;

	Vector3 last_p;

	OrientationMan orientationScr;

	void Start () {
		orientationScr = GetComponent<OrientationMan>();
	}
	
	void Update () {
		if (locked)
			return;

		if (!orientationScr.enabled)
			return;

		if (Input.GetMouseButtonDown (0)) {
			last_p = Input.mousePosition;
		}

		// last_p is set on press and refreshed after each move, so delta is the movement since the
		// previous frame.
		if (Input.GetMouseButton (0)) {
			Vector3 delta = Input.mousePosition - last_p;

			// Free mode turns about the object's own right and up axes; otherwise Euler angles are
			// edited directly, leaving roll unchanged.
			if (orientationScr.freeRotationMode) {
				transform.rotation = Quaternion.AngleAxis (-delta.y * speed_multiplier, transform.right) * Quaternion.AngleAxis (delta.x * speed_multiplier, transform.up) * transform.rotation;
			}else{
				Vector3 euler = transform.localEulerAngles;
				euler.y += delta.x * speed_multiplier;
				euler.x += -delta.y * speed_multiplier;
				transform.localEulerAngles = euler;
			}

			orientationScr.Limit(true);

			last_p = Input.mousePosition;
		}
	}
}
