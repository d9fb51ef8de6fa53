/*
 * Spins the child named cog_wheel_body about its local y axis by a fixed per-step angle chosen in
 * Awake.
 */
using UnityEngine;

public class TileCogWheel : MonoBehaviour
{
    public float minSpeed = -2.0f;
    public float maxSpeed = 2.0f;

    Transform cogWheelBody;

    float speed;

    void Awake()
    {
        if (minSpeed > maxSpeed) maxSpeed = minSpeed;

        if (minSpeed == maxSpeed) speed = minSpeed;
        else
        {
            speed = Random.Range(minSpeed, maxSpeed);
            // A random speed between -0.5 and 0.5, such as 0.3, is replaced with 1.0 so the wheel
            // turns visibly.
            speed = speed < 0.5f && speed > -0.5f ? 1.0f : speed;
        }

        foreach (Transform t in transform)
        {
            if (t.name == "cog_wheel_body") cogWheelBody = t;
        }
    }

    void FixedUpdate()
    {
        if (cogWheelBody != null) cogWheelBody.Rotate(0.0f, speed, 0.0f);
    }
}
