using System;
using UnityEngine;

/// <summary>
/// The robotic arm of the emotion sorting game. While enabled it follows the pointer sideways; pressing
/// opens its fingers' colliders, and the first emotion shape they touch is caught: correctSelection when
/// its expression is of emotionType (happy and surprised are positive, the others negative), else
/// wrongSelection.
/// </summary>
public class RoboticArmController : MonoBehaviour
{
    public Action<GameObject> correctSelection;
    public Action<GameObject> wrongSelection;
    public EmotionType emotionType;
    public float speed = 8f;

    Collider[] fingers;

    void Awake()
    {
        fingers = GetComponentsInChildren<Collider>(true);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            ActivateFingersColliders(true);
        else if (Input.GetMouseButtonUp(0))
            ActivateFingersColliders(false);

        if (Input.GetMouseButton(0))
        {
            Camera cam = Camera.main;
            Vector3 screen = cam.WorldToScreenPoint(transform.position);
            Vector3 pointer = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, screen.y, screen.z));
            Vector3 p = transform.position;
            p.x = Mathf.MoveTowards(p.x, pointer.x, speed * Time.deltaTime);
            transform.position = p;
        }
    }

    public void ActivateFingersColliders(bool active)
    {
        foreach (Collider finger in fingers)
            finger.enabled = active;
    }

    /// <summary>
    /// Trigger messages reach disabled scripts too, so the arm checks that it is playing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        EmotionShape3D shape = other.GetComponentInParent<EmotionShape3D>();
        if (!enabled || shape == null)
            return;

        ActivateFingersColliders(false);

        bool positive = shape.expression == FaceExpression.HAPPY || shape.expression == FaceExpression.SURPRISED;
        if (positive == (emotionType == EmotionType.POSITIVE))
        {
            if (correctSelection != null)
                correctSelection(shape.gameObject);
        }
        else if (wrongSelection != null)
        {
            wrongSelection(shape.gameObject);
        }
    }
}
