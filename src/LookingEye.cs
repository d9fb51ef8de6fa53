/*
 * Turns this object part of the way toward a goal on each physics step, easing its rotation. The
 * goal is a point zoffset ahead in z; while the mouse is held, the goal becomes the spot where the
 * mouse ray meets the plane through that point facing along the main camera's forward.
 */
using System;
using UnityEngine;

public class LookingEye : MonoBehaviour {
	
	public float zoffset = 1;
	public Vector2 mixFactorRange = new Vector2 (0.1f, 0.5f);

	float mixFactor;

    public GameObject debug;

	void Start () {
		mixFactor = UnityEngine.Random.Range (mixFactorRange.x, mixFactorRange.y);
	}
	
	void FixedUpdate () {

		// when looking on the scene move eye
		Vector3 goal = transform.position + new Vector3 (0, 0, zoffset);

		if (Input.GetMouseButton (0)) {
			Camera cam = Camera.main;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);

			Vector3 J=cam.transform.forward, V = transform.position;
			V.z += zoffset;
			Vector3 U=ray.direction, W0=ray.origin - V;
			// Ray-plane intersection: it moves along the ray by dot(W0, J) / dot(U, J), which
			// reaches the plane with normal J through V.
			goal = ray.origin - ray.direction * (Vector3.Dot (W0, J) / Vector3.Dot (U, J));
		}

        if(debug != null) debug.transform.position = goal;
		
		Quaternion rotBefore = transform.rotation;

		transform.LookAt (goal);

		// Blends by mixFactor, picked once in Start between the range's x and y, so separate
		// instances turn at differing speeds.
		transform.rotation = Quaternion.Lerp (rotBefore, transform.rotation, mixFactor);
	}
}
