/*
 * Logs every collision and, if a callback is assigned, passes it the GameObject of the other
 * body's rigidbody.
 */
using System;
using UnityEngine;

public class ActionOnCollision : MonoBehaviour
{
    public Action<GameObject> actionOnCollisionEnter;

    private void OnCollisionEnter(Collision other)
    {
        Debug.Log("Collision Enter");
        if(actionOnCollisionEnter!=null)
        {
            actionOnCollisionEnter(other.rigidbody.gameObject);
        }
    }
}
