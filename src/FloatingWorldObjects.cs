/*
 * Bobs the object up and down on a sine wave around its starting height. With random set, speed is
 * drawn from 1 up to the inspector speed, and amplitude from 0 up to the inspector amplitude.
 */
using UnityEngine;

public class FloatingWorldObjects : MonoBehaviour
{
    private float positionY;
    public float amplitude;
    public float speed;
    public bool random;


    void Start()
    {
        positionY = transform.position.y;
        if (random)
        {
            speed = Random.Range(1, speed);
            amplitude = Random.Range(0, amplitude);
        }

    }


    void Update()
    {
        transform.position = new Vector3(transform.position.x, positionY +
            (amplitude * Mathf.Sin(speed * Time.time)),
            transform.position.z);
    }

}
