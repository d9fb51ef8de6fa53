/*
 * At start, stretches the SpriteRenderer's size on the chosen axes by sqrt(camera aspect /
 * aspectRatioModifier); an aspect of 0.75 gives about 1.155.
 */
using UnityEngine;

public class SpriteRendererByAspectRatio : MonoBehaviour {

	public float aspectRatioModifier = 0.5622189f;
	public bool x;
	public bool y;

	void Start()
	{
		SpriteRenderer sRend = GetComponent<SpriteRenderer>();
		Vector2 newSize = Vector2.one;
		newSize.x = x ? Mathf.Sqrt(Camera.main.aspect / aspectRatioModifier) : 1;
		newSize.y = y ? Mathf.Sqrt(Camera.main.aspect / aspectRatioModifier) : 1;
		sRend.size = sRend.size * newSize;
	}
}
