/*
 * Copies the target's world rotation onto this object in LateUpdate, after Update has moved the
 * target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ImitateRotation : MonoBehaviour
{
	public Transform target;

	Transform t;

	// Use this for initialization
	void Start () {
		t = transform;
	}

	void LateUpdate () {
		t.rotation = target.rotation;
	}
}
