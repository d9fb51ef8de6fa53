/*
 * Drives an on-screen stick. StartDrag records the offset between the ball and the mouse, and
 * Update moves the ball with the mouse while clamping its local position to a circle of radius
 * maxMovRadius. X and Y report that position divided by the radius.
 */
using UnityEngine;

public class Joystick : MonoBehaviour {

	public RectTransform ball;
	public float maxMovRadius = 0.1f;

	bool dragging = false;

	Vector3 refp;
	public void StartDrag() {
		dragging = true;
		refp = ball.position - Input.mousePosition;
	}
	public void EndDrag() {
		dragging = false;
		ball.localPosition = Vector3.zero;
	}

	void OnEnable() {
		dragging = false;
		ball.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Ranges from about -1 to 1; with radius 0.1 and ball x at 0.05 it returns 0.5, and it is zero
	/// whenever not dragging.
	/// </summary>
	public float X {
		get {
			if (!dragging)
				return 0;
            return ball.localPosition.x / maxMovRadius;
		}
	}

	public float Y {
		get {
			if (!dragging)
				return 0;
            return ball.localPosition.y / maxMovRadius;
		}
	}

	void Update() {
		if (dragging) {
			ball.position = refp + Input.mousePosition;
            if (ball.localPosition.magnitude > maxMovRadius) {
                ball.localPosition = ball.localPosition * (maxMovRadius / ball.localPosition.magnitude);
            }

			// Releasing the mouse ends the drag and recentres the ball, even if EndDrag is not
			// called from elsewhere.
			if (Input.GetMouseButtonUp (0)) {
				EndDrag ();
			}
		}
	}
}
