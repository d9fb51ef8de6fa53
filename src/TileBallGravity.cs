/*
 * When gravity is off, the ball is frozen and made non-colliding at start.
 */
using UnityEngine;

public class TileBallGravity : MonoBehaviour
{
    public bool gravity;
    public Rigidbody rigidbodyBall;
    void Start()
    {
        if(!gravity)
        {
            rigidbodyBall.isKinematic = true;
            rigidbodyBall.detectCollisions = false;
        }
    }
}
