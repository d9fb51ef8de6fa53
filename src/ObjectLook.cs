/*
 * Turns an object about its local axis to face a target, or points it toward or away from the main
 * camera. In target mode it first restores the heading it remembered in the parent's space. Once
 * the target has stayed outside the dead-zone angle for longer than delay, it eases toward the
 * target each frame by the velocity fraction until it is within 0.6 degrees. It then realigns the
 * axis, and the remaining angle drives the weight of Animator layer 0.
 */
using UnityEngine;

public class ObjectLook : MonoBehaviour
{
	public GameObject target;
	public bool simpleLookAtCamera = false;
	public bool invertSimpleLookAt = true;

	public Vector3 axis = new Vector3(0, 1, 0);
	public Vector3 vec = new Vector3(0, 0, 1);
	public float angle = 0f;
	public float delay = 0;

	bool fix = false;

	[Range(0f, 1f)]
	public float velocity = 0;
	Animator anim;
	float delayTimer=0f;
	float current_angle;
	Vector3 lax;

	void Start()
	{
		// Projects vec onto the plane perpendicular to axis and normalizes it; with the defaults
		// it stays (0,0,1).
		vec = (vec - axis * Vector3.Dot(axis, vec)).normalized;
		// lax keeps the facing direction in the parent's space, so the heading persists even when
		// the animation changes the local rotation between frames.
		lax = transform.parent.worldToLocalMatrix.MultiplyVector(transform.localToWorldMatrix.MultiplyVector(vec));
		this.anim = GetComponent<Animator>();
	}

	void alignAxis(Vector3 axis, Vector3 dst, float amount)
	{
		Vector3 src = transform.worldToLocalMatrix.MultiplyVector(dst).normalized;
		// Gives the angle in degrees between the local direction to dst and the axis; rotating by
		// its negative times amount closes it, fully when amount is 1.
		float ang = Mathf.Acos(Vector3.Dot(src, axis)) * 180.0f / Mathf.PI;
		transform.Rotate(Vector3.Cross(src, axis).normalized, -ang * amount);
	}

	void LateUpdate()
	{
		if (simpleLookAtCamera && Camera.main != null)
		{
			// Looking at the camera position mirrored through the object (2p - camera) points the
			// forward face away from the camera.
			if (invertSimpleLookAt) transform.LookAt(2 * transform.position - Camera.main.transform.position);
			else transform.LookAt(Camera.main.transform.position);
		}
		else if (target != null)
		{
			Vector3 v0 = transform.parent.localToWorldMatrix.MultiplyVector(lax);
			alignAxis(vec, v0, 1.0f);

			Vector3 d1 = transform.localToWorldMatrix.MultiplyVector(axis).normalized;

			Vector3 d2 = transform.worldToLocalMatrix.MultiplyVector(target.transform.position - transform.position);
			d2 = d2 - axis * Vector3.Dot(axis, d2);

			float mag = d2.magnitude;
			float layerWeight = 0.0f;

			// Targets within 0.2 units of the axis line are ignored, which also avoids dividing by
			// a near-zero length.
			if (mag > 0.2f)
			{
				d2 /= mag;

				float ang = Mathf.Acos(Vector3.Dot(d2, vec)) * 180.0f / Mathf.PI;

				if (fix)
				{
					if (Mathf.Abs(ang) > 0.6f)
					{
						transform.Rotate(Vector3.Cross(d2, vec).normalized, -ang * velocity);
						// For example, 15 degrees left gives a weight of 0.5, and 30 or more gives
						// 1.
						layerWeight = Mathf.Min(1, Mathf.Abs(ang) / 30.0f);
					}
					else
					{
						fix = false;
						this.delayTimer = 0f;
					}
				}
				else
				{
					if (Mathf.Abs(ang) > angle)
					{
						this.delayTimer += Time.deltaTime;
						// Tracking starts only after the target stays beyond angle for more than
						// delay seconds; coming back inside resets the timer.
						if (this.delayTimer > delay) fix = true;
					}
					else
						this.delayTimer = 0f;
				}
			}

			if (anim) anim.SetLayerWeight(0, layerWeight);

			alignAxis(axis, d1, 1.0f);

			lax = transform.parent.worldToLocalMatrix.MultiplyVector(transform.localToWorldMatrix.MultiplyVector(vec));
		}
	}
}
