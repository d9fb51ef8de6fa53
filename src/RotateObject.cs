/*
 * Spins the GameObject continuously about one fixed local axis chosen in the Inspector. Start
 * turns the DIRECTION choice into a unit vector, and Update then rotates by that vector scaled by
 * speed and frame time, so speed is degrees per second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    /// <summary>
    /// Degrees per second. For example, speed 90 with UP turns the object a quarter turn per second
    /// about its local Y axis; a negative value reverses the spin.
    /// </summary>
    public float speed;
    public enum DIRECTION { UP = 0, RIGHT = 1, DOWN = 2, LEFT = 3, FORWARD = 4, BACK = 5}
    public DIRECTION dirObj;
    Vector3 vector;
    bool go;

    // Start is called before the first frame update
    void Start()
    {
        // LEFT, DOWN and BACK give negative unit axes, so they spin the opposite way to RIGHT, UP
        // and FORWARD.
        switch (dirObj)
        {
            case DIRECTION.UP:
                vector = Vector3.up;
                break;
            case DIRECTION.DOWN:
                vector = Vector3.down;
                break;
            case DIRECTION.LEFT:
                vector = Vector3.left;
                break;
            case DIRECTION.RIGHT:
                vector = Vector3.right;
                break;
            case DIRECTION.FORWARD:
                vector = Vector3.forward;
                break;
            case DIRECTION.BACK:
                vector = Vector3.back;
                break;
        }
        go = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Stays false until Start has chosen the axis.
        if (go)
        {
            transform.Rotate(vector * speed * Time.deltaTime);
        }
    }
}
