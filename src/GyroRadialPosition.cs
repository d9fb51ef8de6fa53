using UnityEngine;

/// <summary>
/// Places the object on a circle in its local XZ plane, driven by its own yaw.
/// </summary>
public class GyroRadialPosition : MonoBehaviour
{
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
		float xPos = radius * Mathf.Sin (degreeAngle * Mathf.Deg2Rad);
		float zPos = radius * Mathf.Cos (degreeAngle * Mathf.Deg2Rad);

		t.localPosition = new Vector3 (xPos, t.localPosition.y , zPos);
	}
}
