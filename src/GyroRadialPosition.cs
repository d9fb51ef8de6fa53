using UnityEngine;

/// <summary>
/// Places the object on a circle in its local XZ plane, driven by its own yaw.
/// </summary>
public class GyroRadialPosition : MonoBehaviour
{
	/// <summary>
	/// Degrees-to-radians factor, the same as Mathf.Deg2Rad.
	/// </summary>
	private const float _radian = 0.017453292f;

	Transform t;
	public float radius;

	// Use this for initialization
	void Start ()
	{
		t = transform;	
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		float degreeAngle = t.localEulerAngles.y;

		// A yaw of 0 puts the object at z=radius; 90 degrees puts it at x=radius.
		float xPos = radius * Mathf.Sin (degreeAngle * _radian);
		float zPos = radius * Mathf.Cos (degreeAngle * _radian);

		t.localPosition = new Vector3 (xPos, t.localPosition.y , zPos);
	}
}
