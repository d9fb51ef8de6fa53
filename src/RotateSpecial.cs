/*
 * Pulses the uniform scale between 0 and twice the starting x scale along a cosine advancing
 * distanceFrequency radians per second, while spinning by rotationVelocty per second.
 */
using UnityEngine;

public class RotateSpecial : MonoBehaviour 
{
	public float distanceFrequency;
	public Vector3 rotationVelocty;

	private float dis;
	private float disp;

	void Start () {
		dis = transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {
		disp = (disp + distanceFrequency*Time.deltaTime) % (Mathf.PI*2);
		float dp = dis*(Mathf.Cos(disp)+1);
		transform.localScale = Vector3.one * dp;
		transform.Rotate(rotationVelocty * Time.deltaTime);
	}
}
