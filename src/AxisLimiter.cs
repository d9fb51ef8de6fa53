/*
 * Limits the angle between a transform's local targetAxis, taken into world space, and
 * referenceAxis to minAngle..maxAngle. It does this through Limit, which Start registers as the
 * sibling OrientationMan's customLimiter. Limit stores the measured angle in currentAngle.
 */
using UnityEngine;

[RequireComponent(typeof(OrientationMan))]

public class AxisLimiter : MonoBehaviour
{
    public Vector3 targetAxis;
    public Vector3 referenceAxis;
    public float minAngle, maxAngle;

    public float currentAngle;
    public float currentAngle2;

    void Limit(Transform t)
    {
        Vector3 ta = t.localToWorldMatrix.MultiplyVector(targetAxis).normalized;
        float d = Vector3.Dot(referenceAxis, ta);
        float a = Mathf.Acos(d) * Mathf.Rad2Deg;

        currentAngle = a;

        Vector3 ra = t.localToWorldMatrix.MultiplyVector(referenceAxis).normalized;
        float d2 = 0;
        float a2 = Mathf.Atan2(d2, d) * Mathf.Rad2Deg;

        currentAngle2 = a2;

        if (a < minAngle || a > maxAngle || a2 < 0)
        {
            // da is the signed step to the nearest bound. For a range of 10 to 60 and a = 75, da =
            // 60 - 75 = -15, and the transform turns 15 degrees in world space about the axis
            // perpendicular to both vectors.
            float da = Mathf.Clamp(a, minAngle, maxAngle) - a;
            if (a2 < -0.01f)
            {
                if (a > 90)
                {
                    da = (180 - a) * 2 - da;
                }
                else
                {
                    da = -a * 2 - da;
                }
            }

            Vector3 cross = Vector3.Cross(referenceAxis, ta).normalized;
            t.Rotate(cross, da, Space.World);
        }
    }

    void Start()
    {
        GetComponent<OrientationMan>().customLimiter = Limit;
    }

    void Update()
    {

    }
}
