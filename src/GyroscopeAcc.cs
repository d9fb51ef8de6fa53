using System;
using UnityEngine;

public class GyroscopeAcc : MonoBehaviour {
	
	private float initialYAngle = 0f;		// Offset to original camera y-angle
	private float appliedGyroYAngle = 0f;	// Rotation applied by gyro to camera around y-axis
	private float calibrationYAngle = 0f;	// Rotation around y-axis since calibration

	public float rateMultiplier = 2;

	private float accelerometer_fix_amount = 0.3f;


	void Start()
	{
		Input.compensateSensors = true;
		Application.targetFrameRate = 60;
	}


	void Update() {
		// Rotate according to gyroscope

		transform.Rotate(-Input.gyro.rotationRateUnbiased.x * rateMultiplier, -Input.gyro.rotationRateUnbiased.y  * rateMultiplier, 0);

		// Apply a little accelerometer correction to try to stop camera from drifting
		Vector3 downVector = new Vector3(0, -1, 0);
		Vector3 accelerometer = Input.acceleration;	
		
		// A zero acceleration vector cannot be normalized, so correction is skipped that frame.
		if (accelerometer.magnitude > 0)
		{
			accelerometer /= accelerometer.magnitude;
			Vector3 transformedDown = transform.localToWorldMatrix.MultiplyVector(downVector);
			
			// Acos returns 0 to 180 degrees, so a and b are never negative and the +360 branches
			// never run.
			float a = (Mathf.Acos(Vector3.Dot(transformedDown, downVector)) * 180 / (float)Math.PI);
			if (a < 0) {
				a += 360;
			}
			float b = (Mathf.Acos(Vector3.Dot(accelerometer, downVector)) * 180 / (float)Math.PI);
			if (b < 0) {
				b += 360;
			}

			Vector3 correctionAxis = Vector3.Cross(downVector, transformedDown);
			if (correctionAxis.magnitude > 0)
			{
				float correctionAngle = b - a;	// Angle between transformedDown and down measured in 360 degree space

				// Only 30% of the tilt error is removed per frame, which pulls the camera toward
				// gravity gradually instead of snapping.
				transform.Rotate(correctionAxis.normalized, correctionAngle * accelerometer_fix_amount, Space.World);
			} 
		}
	}
}
