/*
 * Cubes that hit a water tile notify the tile, stop responding to physics, then sink until below
 * height -1 and are deactivated.
 */
using UnityEngine;

public class TileTetrisCube : MonoBehaviour
{
    private bool inWater;
    private Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "TileWater") {
            collision.transform.SendMessage("Interaction", SendMessageOptions.DontRequireReceiver);
            // Kinematic, so physics no longer moves it; Update then sinks it by hand at one unit
            // per second.
            rb.isKinematic = true;
            inWater = true;
        }
    }
    private void Update()
    {
        if (inWater) {
            transform.position += Vector3.down * Time.deltaTime;
            if (transform.position.y < -1) {
                gameObject.SetActive(false);
            }
        }
    }
}
