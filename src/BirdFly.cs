/*
 * Flies the object along a random diagonal and destroys it once it has flown twice its set
 * duration; x and y signs are chosen once in Start, while z is always forward.
 */
using UnityEngine;

public class BirdFly : MonoBehaviour
{

    public Vector3 maxAbsDistance;
    public float duration;

    Transform t;
    Vector3 direction;
    float flightTime;

    void Start()
    {
        t = transform;
        float dirX = (Random.Range(0f, 1f) > 0.5f)? maxAbsDistance.x : - maxAbsDistance.x;
        float dirY = (Random.Range(0f, 1f) > 0.5f) ? maxAbsDistance.y : -maxAbsDistance.y;
        direction = new Vector3(dirX, dirY, maxAbsDistance.z);
    }

    void Update()
    {
        t.Translate(direction * Time.deltaTime / duration);
        flightTime += Time.deltaTime;
        // Example: maxAbsDistance (2,1,4) and duration 3 give about (±4,±2,8) of local travel
        // before removal after 6 seconds.
        if (flightTime > duration*2)
        {
            Destroy(this.gameObject);
        }
    }

}
