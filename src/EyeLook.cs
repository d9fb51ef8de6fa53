/*
 * Each LateUpdate, rotates an eye so its local direction vec turns toward a target, then pulls it
 * back if it swings more than angle degrees from its rest direction.
 */
using UnityEngine;

public class EyeLook : MonoBehaviour
{
    public enum EyePosition
    {
        LEFT_EYE,
        RIGHT_EYE,
        MIDDLE_EYE
    }

    public EyePosition eyePosition;

    public Transform target; //what to track
    public bool targetIsMainCamera;

    public Vector3 vec; //normal

    private Vector3 pvec;
    public float angle=30.0f;
    public float look_speed;
    private float init_look_speed;


    /// <summary>
    /// Wraps an angle difference into -180..180; for example, ad(350, 10) = 340, which becomes -20.
    /// </summary>
    private float ad(float a, float b)
    {
        float r= a - b;
        if (r > 180.0f)
        {
            r-= 360.0f;
        }
        if (r < -180.0f)
        {
            r += 360.0f;
        }
        return r;
    }

    private Vector3 ad3(Vector3 a, Vector3 b)
    {
        return new Vector3(ad(a.x, b.x), ad(a.y, b.y), ad(a.z, b.z));
    }


    void Awake()
    {
        // Runs before Start, so the main camera replaces any assigned target when the flag is set.
        target = targetIsMainCamera ? Camera.main.transform : target;
    }

    void Start()
    {
        this.vec = this.vec.normalized;
        // The rest direction, stored in parent space so it follows the parent but not the eye's
        // own turning.
        pvec = transform.parent.worldToLocalMatrix.MultiplyVector(transform.localToWorldMatrix.MultiplyVector(vec));
        init_look_speed = look_speed;
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            // Target direction in the eye's local space, comparable with vec.
            Vector3 tv = transform.worldToLocalMatrix.MultiplyVector(target.position - transform.position).normalized;

            //get the angle between transform.forward and target delta

            float angleRad = Mathf.Acos(Vector3.Dot(vec, tv));
            if (angleRad > 0.0f)
            {
                    Vector3 n = Vector3.Cross(vec, tv).normalized;
                // A look_speed of 0 snaps fully; otherwise each frame turns deltaTime × look_speed
                // of the remaining angle, for example 10% at speed 5 and 0.02 s.
                transform.Rotate(n, angleRad * Mathf.Rad2Deg * (look_speed == 0.0f ? 1.0f : Time.deltaTime * look_speed));
            }

            //angle test

            Vector3 n2_local =transform.worldToLocalMatrix.MultiplyVector(transform.parent.localToWorldMatrix.MultiplyVector(pvec));
            float angle_computed = Mathf.Acos(Vector3.Dot(n2_local, vec)) * Mathf.Rad2Deg;
            // Acos gives 0..180 degrees; any excess over the limit is rotated back.
            if (Mathf.Abs(angle_computed) > angle)
            {
                float angle_error = angle_computed - angle;
                Vector3 n2 = Vector3.Cross(n2_local, vec).normalized;
                transform.Rotate(n2, -angle_error);
            }
        }

    }

    /// <summary>
    /// The look_speed value captured in Start.
    /// </summary>
    public float getInitLookSpeed()
    {
        return init_look_speed;
    }

    public void setTarget(Transform new_target)
    {
        this.target = new_target;
    }
}
