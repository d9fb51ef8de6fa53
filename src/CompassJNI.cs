/*
 * Reads an Android rotation matrix through static Java calls each frame and turns it into a
 * quaternion. It smooths that quaternion over the last few frames and applies it as this object's
 * rotation. Start asks the Java activity to start the compass and OnDestroy asks it to end, so the
 * Java side runs only while this component lives. A mouse press or touch re-zeroes the view by
 * storing the inverse of the latest raw orientation in q0, which is applied before smoothing.
 * After each update the rotation goes through OrientationMan.Limit on the same object, so that
 * component must be present.
 */
using System;
using UnityEngine;

public class CompassJNI : MonoBehaviour
{
    /// <summary>
    /// Java class whose static methods every call here goes through; each method builds a new
    /// AndroidJavaClass from it per call.
    /// </summary>
    private static string activityStr = "com.welvelor.abcworld.WelveLorActivity";

    /// <summary>
    /// Offset multiplied in front of each sensor reading; Calib replaces it with the inverse of the
    /// current reading so that pose becomes the identity.
    /// </summary>
    Quaternion q0 = new Quaternion(0.6f, 0.3f, -0.4f, 0.7f);

    /// <summary>
    /// Sensor angles in degrees, written in Update with the Java X, Y and Z values stored crosswise
    /// into yRot, zRot and xRot.
    /// </summary>
    static float xRot;
    static float yRot;
    static float zRot;

    /// <summary>
    /// Length of the smoothing window, read once in Start to size the buffer; it must be at least
    /// 1, since Update writes past_ag[samples - 1].
    /// </summary>
    public int samples = 4;


    Quaternion q;
    public Transform ax1, ax2;

    /// <summary>
    /// Recent offset orientations, oldest first; they start as all-zero quaternions, which add
    /// nothing to the average until the window fills.
    /// </summary>
    Quaternion[] past_ag;

    private void OnDestroy()
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject major = up.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            AndroidJavaClass mainActivity = new AndroidJavaClass(activityStr);
            mainActivity.CallStatic("endCompass");
        }
    }


    // Use this for initialization
    void Start()
	{
        AndroidJNI.AttachCurrentThread();

        past_ag = new Quaternion[samples];

        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject major = up.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            AndroidJavaClass mainActivity = new AndroidJavaClass(activityStr);
            mainActivity.CallStatic("startCompass");
        }
    }

    private void Calib()
    {
        // Since Inverse(q) * q is the identity, the present device direction becomes the reference
        // from here on.
        q0 = Quaternion.Inverse(q);
        Debug.Log(q0);
    }

    public static bool supportsGyroscope() {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject major = up.GetStatic<AndroidJavaObject>("currentActivity")) {
            AndroidJavaClass mainActivity = new AndroidJavaClass(activityStr);
            return mainActivity.CallStatic<bool>("supportsGyroscope");
        }
    }
    public static bool requestWakeLook()
    {
        try {
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject major = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass mainActivity = new AndroidJavaClass(activityStr);
                return mainActivity.CallStatic<bool>("requestWakeLook");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("<requestWakeLook> " + e.Message);
            return false;
        }
    }

    public static bool requestCamera()
    {
        try {
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject major = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass mainActivity = new AndroidJavaClass(activityStr);
                return mainActivity.CallStatic<bool>("requestCamera");
            }
        }
        catch (Exception e) {
            Debug.Log("<requestCamera> " + e.Message);
            return false;
        }
    }
    /// <summary>
    /// Asks the Java side whether a compass is available; any exception, such as when not running
    /// on Android, yields false, which OrientationMan treats as no compass.
    /// </summary>
    public static bool isSupported()
    {
        try
        {
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject major = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass mainActivity = new AndroidJavaClass(activityStr);
                return mainActivity.CallStatic<bool>("supportsCompass");
            }
        }
        catch (Exception e) {
            Debug.Log("<isSupported> " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Row-major 3x3 rotation matrix, copied from Java one element per call.
    /// </summary>
    private float[] R = new float[9];
    void Update()
    {
        if(Input.GetMouseButtonDown(0)) {
            Calib();
        }

        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject major = up.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            AndroidJavaClass mainActivity = new AndroidJavaClass(activityStr);
            for (int i = 0; i < 9; i++) {
                R[i] = mainActivity.CallStatic<float>("getR", i);
            }

            // Java X, Y and Z angles go into yRot, zRot and xRot, converted from radians.
            yRot = mainActivity.CallStatic<float>("getRotX") * Mathf.Rad2Deg;
            zRot = mainActivity.CallStatic<float>("getRotY") * Mathf.Rad2Deg;
            xRot = mainActivity.CallStatic<float>("getRotZ") * Mathf.Rad2Deg;
        }

        // Indices 2, 5 and 8 form the matrix's third column, used as the look direction; 1, 4 and
        // 7 form the second column, negated as the up vector.
        Vector3 rotY = new Vector3(R[2], R[5], R[8]);
        Vector3 up_v = new Vector3(R[1], R[4], R[7]);

        q = Quaternion.LookRotation(rotY, -up_v);
        Quaternion ag = q0 * q;

        //normalize past ag
        for (int i = 0; i < samples - 1; i++) {
            past_ag[i] = past_ag[i + 1];
        }

        past_ag[samples - 1] = ag;

        // Sums the samples after flipping each into the same hemisphere as the running sum,
        // because q and -q are the same rotation and would otherwise cancel. The sum starts at
        // zero, so the first nonzero sample has dot 0 and is added negated; the overall sign does
        // not change the rotation.
        Quaternion av = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
        foreach (Quaternion q in past_ag)
        {
            if (Quaternion.Dot(q, av) > 0.0f)
            {
                av.x += q.x;
                av.y += q.y;
                av.z += q.z;
                av.w += q.w;
            }
            else
            {
                av.x += -q.x;
                av.y += -q.y;
                av.z += -q.z;
                av.w += -q.w;
            }
        }

        // Normalises the sum back to a unit quaternion; if the samples cancel to near-zero length,
        // the unsmoothed current value is used instead.
        float dist = Mathf.Sqrt(av.x * av.x + av.y * av.y + av.z * av.z + av.w * av.w);
        if (dist > 0.0001)
        {
            av.x /= dist;
            av.y /= dist;
            av.z /= dist;
            av.w /= dist;
        }
        else
            av = ag;

        transform.rotation = av;

        // Clamps the angles just applied, using the limits held by OrientationMan.
        GetComponent<OrientationMan>().Limit();
    }
}
