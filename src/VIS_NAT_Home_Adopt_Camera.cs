/*
 * Walks a first-person camera through a CharacterController from joystick input while canWalk is
 * set, and tweens inspection moves. Look stores the target position and start rotation that ZoomIn
 * and ZoomOut use, so the calls run Look, then ZoomIn, then ZoomOut.
 */
using UnityEngine;

public class VIS_NAT_Home_Adopt_Camera : MonoBehaviour
{
    public Joystick joystick;

    float yRotation;
    float moveSpeed = 4f;
    float rotateSpeed = 70f;
    public bool canWalk;

    CharacterController charControl;

    Vector3 targetPosition;
    Quaternion startRotation;
    Vector3 startPosition;

    private void Awake()
    {
        charControl = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Syncs yRotation with the current rotation so Update does not snap back after a tween.
    /// </summary>
    public void SetRotation()
    {
        yRotation = transform.rotation.eulerAngles.y;
    }

    private void Update()
    {
        // Falling below -0.1 puts the camera back at a height of 3 and keeps x and z.
        if (transform.position.y < -0.1f)
        {
            Vector3 temp = transform.position;
            temp.y = 3f;
            transform.position = temp;
        }

        if (canWalk)
        {
            if ((joystick.Y + joystick.X) != 0)
            {
                Challenge_VIS_NAT_Home_Adopt_1.instance.PlayWalkSound();
            }
            else
            {
                Challenge_VIS_NAT_Home_Adopt_1.instance.StopWalkSound();
            }

            charControl.SimpleMove(transform.forward * joystick.Y * moveSpeed);
            // Turning has a 0.25 dead zone on X. An X of 0.5 at 70 degrees per second turns 35
            // degrees per second.
            float absValue = joystick.X;
            if (absValue < 0) absValue *= -1;
            if (absValue > 0.25f)
            {
                yRotation += joystick.X * rotateSpeed * Time.deltaTime;
            }
            transform.rotation = Quaternion.Euler(0, yRotation, 0);
        }
    }

    public void Look(Transform target)
    {
        targetPosition = target.position;

        startRotation = transform.rotation;
        transform.LookAt(target);
        Quaternion finalRotation = transform.rotation;
        transform.rotation = startRotation;

        LeanTween.rotate(gameObject, finalRotation.eulerAngles, 1).setEaseInOutSine();
    }

    public void ZoomIn()
    {
        startPosition = transform.position;
        // The zoom stops 60% of the way from the current position to the target.
        targetPosition = Vector3.Lerp(startPosition, targetPosition, 0.6f);
        LeanTween.move(gameObject, targetPosition, 1.5f).setEaseInOutSine();
    }

    public void ZoomOut()
    {
        // Returns to the position saved by ZoomIn and the rotation saved by Look.
        LeanTween.move(gameObject, startPosition, 1).setEaseInOutSine();
        LeanTween.rotate(gameObject, startRotation.eulerAngles, 0.9f).setEaseInOutSine();
    }


}
