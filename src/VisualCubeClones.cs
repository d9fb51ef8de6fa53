/*
 * While the companion is within 1.7 units of the object's starting point, the object orbits the
 * companion about the vertical axis at a random 33 to 65 degrees per second and tints toward a
 * random colour. Otherwise it eases back to its starting position, rotation and colour.
 */
using System;
using UnityEngine;
public class VisualCubeClones : MonoBehaviour
{
    private GameObject otherObject;
    private float distance;
    private Vector3 initialPosition;
    private Quaternion initialRotation;
    private Color startColor;
    private Color endColor;
    private float velocity;

    // Use this for initialization
    void Start()
    {
        velocity = UnityEngine.Random.Range(33f, 65f);
        initialPosition = transform.position;
        initialRotation = transform.rotation;
        otherObject = GameObject.FindGameObjectWithTag("COMPANION");
        startColor = gameObject.GetComponent<Renderer>().material.color;
        endColor = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
    }

    // Update is called once per frame
    void Update()
    {
        distance = Vector3.Distance(initialPosition, otherObject.transform.position);

        if (distance <= 1.7f)
        {
            transform.RotateAround(otherObject.transform.position, Vector3.up, velocity * Time.deltaTime);
            // Both ends of this blend are fixed, so the tint depends only on frame time: velocity
            // 40 at 0.02 s gives 0.8 of the way to endColor each frame, with no build-up.
            gameObject.GetComponent<Renderer>().material.color = Color.Lerp(startColor, endColor, velocity * Time.deltaTime);
        }
        else
        {
            if (transform.position != initialPosition)
            {
                transform.position = Vector3.Lerp(transform.position, initialPosition, 5 * Time.deltaTime);
                // The colour is restored only while the position still differs from the start.
                gameObject.GetComponent<Renderer>().material.color = Color.Lerp(gameObject.GetComponent<Renderer>().material.color, startColor, 5 * Time.deltaTime);
            }
            if (transform.rotation != initialRotation)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, initialRotation, 5 * Time.deltaTime);
            }
        }
    }
}
