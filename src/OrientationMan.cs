/*
 * Chooses at Start how this object is rotated and adds the matching component. With a gyroscope
 * and a compass it adds CameraGyroscope; with a gyroscope only, GyroscopeAcc; with a compass only,
 * CompassJNI plus the VR hint. Otherwise it adds NoGyro unless dontUseNoGyro is set, and marks
 * orientationSupport false. Limit clamps Euler angles to the configured ranges.
 */
using System;
using UnityEngine;

public class OrientationMan : MonoBehaviour {

	[Header("HINT VR")]
	public bool displayHintVR;
	public UIHintVR uiHintVR;

    [Header("LIMITS")]
	public Vector2 LimitAngleX = new Vector2 (1, -1);
	public Vector2 LimitAngleY = new Vector2 (1, -1);
	public Vector2 LimitAngleZ = new Vector2 (1, -1);
	public bool limitZOnNoGyroscope = true;
	public bool maintainYAngle; // no used
	public bool freeRotationMode = false;
    public Action<Transform> customLimiter;
	 
	MonoBehaviour handler;
	CameraGyroscope gyro;

	Transform t;
	public bool dontUseNoGyro = false;

	[NonSerialized]
	public bool orientationSupport;

	void Awake(){
		t = transform;
	}

	void Start () {
		Debug.Log (">> Orientation Man");

		orientationSupport = true;

		if (SystemInfo.supportsGyroscope) {
			Debug.Log ("> supportsGyroscope => Input.gyro.enabled"); 
			Input.gyro.enabled = true; 

			if (CompassJNI.isSupported ()) {
				Debug.Log ("- supportsGyroscope > using CameraGyroscope"); 
			
				gameObject.AddComponent<CameraGyroscope>();
			} else {
				Debug.Log ("- else using accelerometer correction > using GyroscopeAcc"); 
				gameObject.AddComponent<GyroscopeAcc>();
			}
		} else {
			Debug.Log ("> NOT supportsGyroscope"); 

			if (CompassJNI.isSupported ()) {
				Debug.Log ("- using compass CompassJNI"); 
				gameObject.AddComponent<CompassJNI> ();
				DisplayHintVR ();
			}else{
				if (!dontUseNoGyro)
					gameObject.AddComponent <NoGyro>();
				
				Debug.Log ("- CompassJNI NOT supported");

				orientationSupport = false;
			}
		}

        
	}

	/// <summary>
	/// First folds the angle into -180..180, so 270 becomes -90. A range whose max is above 180
	/// clamps negative angles to (-max, -min): with (10, 200), -5 becomes -10 and -90 stays -90.
	/// </summary>
	float Limit(Vector2 l, float x) {
		// -360.0 => 360
		if (x > 180) {
			x = -360 + x;
		}

		if (x < -180) {
			x = 360 + x;
		}

		if (l.x <= l.y) {
            if (l.y > 180 && x < 0) {
                return Mathf.Clamp (x, -l.y, -l.x);    
            }

            return Mathf.Clamp (x, l.x, l.y);
		}

		return x;
	}

    /// <summary>
    /// With nogyro set and limitZOnNoGyroscope on, roll is forced to zero instead of being limited.
    /// </summary>
    public void SetRot(Vector3 euler, bool nogyro = false){
        t.localEulerAngles = new Vector3 (Limit(LimitAngleX, euler.x), Limit (LimitAngleY, euler.y), (nogyro && limitZOnNoGyroscope)?0:Limit(LimitAngleZ, euler.z));    
    }

	/// <summary>
	/// A customLimiter replaces the built-in clamping, except for calls that pass true, as NoGyro
	/// does.
	/// </summary>
	public void Limit(bool nogyro = false) {
        if (customLimiter != null && nogyro == false) {
            customLimiter(transform);
            return;
        }

        SetRot(t.localEulerAngles, nogyro);
	}

    private void DisplayHintVR()
    {
		// Set before the null check, so the static flag is on even without a hint object.
		UIHintVR.enabledVR = true;
		Debug.Log ("= DisplayHintVR - " + UIHintVR.enabledVR.ToString ());

		if(uiHintVR != null)
		{
			if (displayHintVR && uiHintVR.showWhenIsSet) {
				uiHintVR.Show ();
			} else {
				Debug.Log ("- UIHintVR not assigned.");
			}
		}
    }
}
