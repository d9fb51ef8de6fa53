using UnityEngine;

//Resize in reference to 1080x1920 resolution
public class ScaleByAspectRatio : MonoBehaviour {

	/// <summary>
	/// Reference aspect, width over height; taller screens give a ratio below 1.
	/// </summary>
	public float aspectRatioModifier = 0.5622189f;

	void Start () 
	{
		// Square root softens the change: an aspect twice the reference scales by about 1.41.
		transform.localScale = transform.localScale * Mathf.Sqrt(Camera.main.aspect/aspectRatioModifier);
	}
}
