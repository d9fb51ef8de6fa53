/*
 * Pulses the renderer's material colour between fully transparent and color, after delayDuration
 * seconds and again after each fade back out. The interpolator moves by speed per second, is eased
 * with LerpUtils.EaseOut, and reverses above 1 or below 0. The render queue is reapplied every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Highlight3DObject : MonoBehaviour
{
	Material material;

	public Color color;

	public float speed;

	private float direction = 1f;

	private float maxAlpha = .5f;

	public int delayDuration = 5;

	Color materialTransparent;

	public int renderQueue = 3299;


	// Use this for initialization
	void Awake ()
	{
		material = GetComponent<Renderer> ().material;
		material.renderQueue = renderQueue;

		materialTransparent = color;
		materialTransparent.a = 0f;
		material.SetColor ("_Color", materialTransparent);

		StartCoroutine (ToggleHighlight ());
	}

	void Update()
	{
		material.renderQueue = renderQueue;
	}


	IEnumerator ToggleHighlight()
	{
		float interpolator = 0f;

		yield return new WaitForSeconds ((float)delayDuration);

		while (true)
		{
			if (direction > 0f)
			{

				interpolator += Time.deltaTime * speed;
			}
			else
			{
				interpolator -= Time.deltaTime * speed;
			}

			// Interpolation
			float finalLerp = LerpUtils.EaseOut (interpolator);

			// At the peak finalLerp is near 1, so the colour stops about halfway between
			// transparent and color; an opaque color reaches about 0.5 alpha.
			material.SetColor ("_Color", Color.Lerp (materialTransparent, color, finalLerp * maxAlpha));

			// Direction change
			if (interpolator > 1f)
			{
				direction = -1f;
			}
			else if (interpolator < 0f)
			{
				direction = 1f;

				yield return new WaitForSeconds ((float)delayDuration);
			}

			yield return null;
		}
	}
}
