using System.Collections;
using UnityEngine;

public class CameraGyroscope : MonoBehaviour
{
    bool oneTime = true;

    float initialYAngle = 0f;
    float appliedGyroYAngle = 0f;
    float calibrationYAngle = 0f;

    Quaternion initialRotation;

    OrientationMan orientationMan;

    Transform t;

    void Start()
    {
        Init();
    }

    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        t = transform;
        // This sets the global frame rate to 60 for the whole application.
        Application.targetFrameRate = 60;
        initialYAngle = t.eulerAngles.y;
        initialRotation = t.rotation;
    }

    void Update()
    {
        if(orientationMan == null)
        {
            orientationMan = GetComponent<OrientationMan>();
        }

        if(!orientationMan.enabled)
        {
            return;
        }

        // The order matters: the raw gyro pose first, then the yaw calibration, then the limits
        // from OrientationMan.
        ApplyGyroRotation();
        ApplyCalibration();

        if (oneTime)
        {
            oneTime = false;

            // Calibration happens only on the first active frame, so the view starts at the yaw
            // the camera had in Init.
            if (orientationMan.maintainYAngle)
            {
                CalibrateYAngle();
            }
            StartCoroutine(CheckInputGyroscopeResponse());

        }

        orientationMan.Limit();
    }

    public void CalibrateYAngle()
    {
        // This stores how far the gyro yaw differs from the starting yaw; ApplyCalibration
        // subtracts it every frame.
        calibrationYAngle = appliedGyroYAngle - initialYAngle;
    }

    void ApplyGyroRotation()
    {
        t.rotation = Input.gyro.attitude;
        t.Rotate(0f, 0f, 180f, Space.Self);       // Swap "handedness" of quaternion from gyro.
        t.Rotate(90f, 180f, 0f, Space.World);     // Rotate to make sense as a camera pointing out the back of your device.
        appliedGyroYAngle = t.eulerAngles.y;         // Save the angle around y axis for use in calibration.
    }

    void ApplyCalibration()
    {
        t.Rotate(0f, -calibrationYAngle, 0f, Space.World); // Rotates y angle back to what it was before, taking into account the calibrated angle.
    }

    /// <summary>
    /// If the y rotation rate stays unchanged through several 0.1 second checks, the gyroscope is
    /// treated as unresponsive: this component is removed and the starting rotation is restored.
    /// Any change ends the check and keeps the gyroscope.
    /// </summary>
    IEnumerator CheckInputGyroscopeResponse()
    {
        float lastValue = 0;
        int timesEqual = 3;
        do
        {
            yield return new WaitForSeconds(0.1f);
            if (lastValue != Input.gyro.rotationRateUnbiased.y)
            {
                yield break;
            }

            if (lastValue == Input.gyro.rotationRateUnbiased.y && timesEqual >= 0)
            {
                timesEqual--;
            }
        } while (timesEqual > 0);

        Destroy(GetComponent<CameraGyroscope>());
        t.rotation = initialRotation;
    }
}
