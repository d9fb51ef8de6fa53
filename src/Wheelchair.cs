/*
 * Rolls the object forward when move is set and turns each wheel by the distance covered along its
 * forward direction. It also sets the animator's moving and worried flags from the direction of
 * travel.
 */
using UnityEngine;

public class Wheelchair : MonoBehaviour
{
    [System.Serializable]
    public class Wheel
    {
        public GameObject o;
        public float rad;
        public Vector3 axis = new Vector3(1, 0, 0);
    };

    public Wheel[] wheels;
    Animator a;
    public bool move = false;
    public float mov_vel = 1.0f;
    public float mov;
    Vector3 last_p;

    void Start()
    {
        a = GetComponent<Animator>();
    }

    void Update()
    {
        if (move)
            transform.position += (transform.forward * mov_vel);

        Vector3 p = transform.position;
        Vector3 d = transform.forward;
        // Signed distance along forward since last frame, whether this script moved the object or
        // something else did.
        this.mov = Vector3.Dot(p - last_p, d);

        for (int i = 0; i < wheels.Length; ++i)
        {
            Wheel w = wheels[i];
            // 0.1 units of travel with rad 0.5 turns a wheel 0.1 * 180 / 0.5 = 36 degrees.
            w.o.transform.Rotate(w.axis, mov * 180 / w.rad);
        }

        last_p = p;

        if (mov == 0)
        {
            a.SetBool("moving", false);
            a.SetBool("worried", false);
        }
        else if (mov > 0)
        {
            a.SetBool("moving", true);
            a.SetBool("worried", false);
        }
        else
        {
            // Moving backward sets worried and leaves moving as it was.
            a.SetBool("worried", true);
        }
    }
}
