/*
 * Tilts this object around its local x and z axes while the pointer is held, and eases it back to
 * level when released. Each frame, the pointer movement since the last frame becomes an angle
 * change, and both angles stay within plus or minus angleLimit. The static locked flag freezes
 * both dragging and the return.
 */
using UnityEngine;

public class MazeTouchControl : MonoBehaviour {

    public static bool locked;

    public float returnVel = 1080/27, angleLimit = 40;

    Vector3 last_p;

    // Start is called before the first frame update
    void Start() {

    }

    float speed_multiplier = 0.9f;
    // Update is called once per frame
    void Update() {
        if(locked) {
            return;
        }
        if (Input.GetMouseButtonDown(0)) {
             last_p = Input.mousePosition;
        }
        if (Input.GetMouseButton(0)) {
            Vector3 change = Input.mousePosition - last_p;
            Vector3 angl = this.transform.localEulerAngles;
            // Scaled by the shorter screen side, so a drag across it turns 90 * 0.9 = 81 degrees;
            // a horizontal drag tilts around z and a vertical drag around x.
            float m = Mathf.Min(Screen.width, Screen.height);
            angl.z += -change.x * 90 * speed_multiplier / m;

            angl.x += change.y * 90 * speed_multiplier / m;
            // localEulerAngles reads back in the range 0 to 360, so 350 becomes 350 % 360 - 360 =
            // -10 before clamping; without this, small negative tilts would clamp to +angleLimit.
            if (angl.x > 180) {
                angl.x = (angl.x % 360) - 360;
            }
            if (angl.x < -180) {
                angl.x = -(-angl.x % 360) + 360;
            }
            if (angl.z > 180) {
                angl.z = angl.z % 360 - 360;
            }
            if (angl.z < -180) {
                angl.z = -(-angl.z % 360) + 360;
            }
            angl.z = Mathf.Clamp(angl.z, -angleLimit, angleLimit);
            angl.x = Mathf.Clamp(angl.x, -angleLimit, angleLimit);
            this.transform.localEulerAngles = angl;
            last_p = Input.mousePosition;
        } else {
            Vector3 angl = this.transform.localEulerAngles;

            if (angl.x > 180) {
                angl.x = angl.x % 360 - 360;
            }
            if (angl.x < -180) {
                angl.x = -(-angl.x % 360) + 360;
            }
            if (angl.z > 180) {
                angl.z = angl.z % 360 - 360;
            }
            if (angl.z < -180) {
                angl.z = -(-angl.z % 360) + 360;
            }
            // Moves each angle toward zero by returnVel degrees per second without overshooting;
            // the default of 1080/27 = 40 brings a full 40-degree tilt back in one second.
            if(angl.x > 0) {
                angl.x = Mathf.Max(0, angl.x - returnVel * Time.deltaTime);

            } else {
                angl.x = Mathf.Min(0, angl.x + returnVel * Time.deltaTime);
            }
            if (angl.z > 0) {
                angl.z = Mathf.Max(0, angl.z - returnVel * Time.deltaTime);
            } else {
                angl.z = Mathf.Min(0, angl.z + returnVel * Time.deltaTime);
            }
            this.transform.localEulerAngles = angl;
        }
    }
}
