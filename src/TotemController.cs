using System;
using UnityEngine;

/// <summary>
/// A totem that calls actionOnTriggerEnter, once, when its activator enters its trigger box. After
/// CollideWithTotem the box is solid and the activator's collision with it counts instead.
/// </summary>
public class TotemController : MonoBehaviour
{
    public GameObject activator;
    public Action actionOnTriggerEnter;

    bool activated;

    public void SetColliderValues(Vector3 size, Vector3 centerOffset)
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
            box = gameObject.AddComponent<BoxCollider>();

        box.isTrigger = true;
        box.size = size;
        box.center = centerOffset;
    }

    public void CollideWithTotem()
    {
        GetComponent<BoxCollider>().isTrigger = false;
    }

    void OnTriggerEnter(Collider other)
    {
        Touched(other.gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        Touched(collision.gameObject);
    }

    void Touched(GameObject other)
    {
        if (activated || activator == null || !other.transform.IsChildOf(activator.transform))
            return;

        activated = true;
        if (actionOnTriggerEnter != null)
            actionOnTriggerEnter();
    }
}
