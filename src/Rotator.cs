using UnityEngine;

/// <summary>
/// Turns continuously about a local axis at speed degrees per second.
/// </summary>
public class Rotator : MonoBehaviour {
	
	// How fast it rotates
	public Vector3 axis;
	public float speed;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(axis, Time.deltaTime*speed, Space.Self);
	}
}
