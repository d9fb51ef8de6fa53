/*
 * Spins the object about its local up axis at speedRotate degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileQuestion : MonoBehaviour
{
    public float speedRotate;


    void Start()
    {

    }
    void Update()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * speedRotate);
    }
}
