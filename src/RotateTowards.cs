/*
 * Each LateUpdate turns the object a fraction speed * deltaTime of the way toward facing target,
 * optionally keeping the look direction level. In advanced mode it then limits each local Euler
 * angle to a range. While enabled it switches off an OrientationMan on the same object, and it
 * turns it back on when disabled.
 */
using UnityEngine;

public class RotateTowards : MonoBehaviour 
{
	public Transform target;
	public float speed;

	private Transform t;
	private Vector3 direction;
	private Quaternion rotation;
	private OrientationMan gyro;
	private bool gyroDisabled;

	public bool lockXEuler;

	public bool advanced;
	[ConditionalHide("advanced", true)]
	public Vector2 xLimits;
	[ConditionalHide("advanced", true)]
	public Vector2 yLimits;
	[ConditionalHide("advanced", true)]
	public Vector2 zLimits;
	[ConditionalHide("advanced", true)]
	public bool resetToInitialOnDisable;
	private Quaternion initialLocalRotation;

	float x, y, z;
	
	void Awake()
	{
		gyro = GetComponent<OrientationMan>();
	}

	void Start () 
	{
		t = transform;
		initialLocalRotation = t.localRotation;
	}
	
	void LateUpdate () 
	{
		if (target != null) {
			direction = target.position - t.position;
			// With the vertical component zeroed, the facing converges to a level one that turns
			// only about y.
			if (lockXEuler) direction.y = 0;
			rotation = Quaternion.LookRotation(direction);
			t.rotation = Quaternion.Slerp(t.rotation, rotation, Time.deltaTime * speed);
			if (advanced)
			{
				// A lower bound above the upper bound means the allowed range wraps through 0 in
				// Unity's 0 to 360 Euler angles, and an angle in the forbidden gap snaps to the
				// nearer end. For xLimits (300, 60), an angle of 100 lies in the gap; 100 - 60 =
				// 40 is less than 300 - 100 = 200, so x becomes 60.
				if (xLimits.x>xLimits.y)
				{
					if (t.localEulerAngles.x > xLimits.y && t.localEulerAngles.x < xLimits.x)
					{
						if (t.localEulerAngles.x-xLimits.y < xLimits.x-t.localEulerAngles.x)
							x = xLimits.y;
						else
							x = xLimits.x;
					}
					else
					{
						x = t.localEulerAngles.x;
					}
				}
				else
				{
					x = Mathf.Clamp(t.localEulerAngles.x, xLimits.x, xLimits.y);
				}
				if (yLimits.x > yLimits.y)
				{
					if (t.localEulerAngles.y > yLimits.y && t.localEulerAngles.y < yLimits.x)
					{
						if (t.localEulerAngles.y-yLimits.y < yLimits.x-t.localEulerAngles.y)
							y = yLimits.y;
						else
							y = yLimits.x;
					}
					else
					{
						y = t.localEulerAngles.y;
					}
				}
				else
				{
					y = Mathf.Clamp(t.localEulerAngles.y, yLimits.x, yLimits.y);
				}
				if (zLimits.x > zLimits.y)
				{
					if (t.localEulerAngles.z > zLimits.y && t.localEulerAngles.z < zLimits.x)
					{
						if (t.localEulerAngles.z-zLimits.y < zLimits.x-t.localEulerAngles.z)
							z = zLimits.y;
						else
							z = zLimits.x;
					}
					else
					{
						z = t.localEulerAngles.z;
					}
				}
				else
				{
					z = Mathf.Clamp(t.localEulerAngles.z, zLimits.x, zLimits.y);
				}
				t.localEulerAngles = new Vector3(x, y, z);
			}
		}
	}

	void OnEnable()
	{
		if (gyro!=null)
		{
			gyro.enabled = false;
			gyroDisabled = true;
		}
	}

	void OnDisable()
	{
		if (gyroDisabled) gyro.enabled = true;
		if (advanced && resetToInitialOnDisable) t.localRotation = initialLocalRotation;
	}
}
