/*
 * Once at start, multiplies the chosen axes of the world position by (camera aspect /
 * aspectRatioModifier)^0.75. An aspect equal to the modifier leaves the position unchanged, and
 * twice the modifier scales it by about 1.68.
 */
using UnityEngine;

public class PositionByAspectRatio : MonoBehaviour {

	public float aspectRatioModifier = 0.5622189f;

	public bool x, y, z;
	// Use this for initialization
	void Start () {
		Vector3 modifiers = Vector3.one;

		modifiers.x = (x)?Mathf.Pow(Camera.main.aspect/aspectRatioModifier, 0.75f):1;
        modifiers.y = (y)?Mathf.Pow(Camera.main.aspect/aspectRatioModifier, 0.75f):1;
        modifiers.z = (z)?Mathf.Pow(Camera.main.aspect/aspectRatioModifier, 0.75f):1;

		transform.position = new Vector3(transform.position.x * modifiers.x, transform.position.y * modifiers.y, transform.position.z * modifiers.z);
	}
	
}
