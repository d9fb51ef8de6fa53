/*
 * Tracks one tower's segments: Awake collects the renderers under tower_segments and their
 * colours, and their count becomes towerNumber, the number of rings needed to fill the tower. Each
 * entry by a HIT-tagged collider reports a ring to PK3_GME_RIN, fades the current segment to the
 * complete colour and moves to the next one. The last segment disables the collider and enlarges
 * the number, which Restore undoes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RIN_Tower : MonoBehaviour
{
	List<MeshRenderer> segments = new List<MeshRenderer>();
	
	List<Color> originalSegmentColors = new List<Color>();
	
	[HideInInspector]
	public int towerNumber;

	BoxCollider boxCollider;

	int currentSegment;

	[HideInInspector]
	public Transform numberTransform;

	int segmentToShine;

	void Awake()
	{
		boxCollider = GetComponent<BoxCollider>();

		foreach(var c in transform)
		{
			var tr = (Transform)c;

			if(tr.name == "tower_segments")
			{
				foreach (Transform ch in tr)
				{
					Debug.Log(ch.name);

					var _mr = ch.GetComponent<MeshRenderer>();
					segments.Add(_mr);
					originalSegmentColors.Add(_mr.material.color);
				}

				towerNumber = tr.childCount;
			}

			if(tr.name == "number")
			{
				numberTransform = tr;
			}
		}
	}

    public void Start()
    {
        PK3_GME_RIN.instance.handHint.HideHand();
    }

    public void Restore()
	{
		numberTransform.localScale = Vector3.one;
		currentSegment = 0;

		boxCollider.enabled = true;
		// Cogemos los colores originales de los segmentos.
		for(int i = 0; i < segments.Count; i++)
		{
			segments[i].material.color = originalSegmentColors[i];
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("HIT"))
		{
			Hit();
		}
	}

	private void Hit()
	{
		PK3_GME_RIN.instance.AddRing();

		segmentToShine = currentSegment;
		StopCoroutine("Shine");
		StartCoroutine("Shine");

		// With 3 segments, hits 1 and 2 move currentSegment to 1 and then 2; hit 3 shines segment
		// 2 and closes the tower, so a fourth ring does not count.
		if(currentSegment >= segments.Count-1)
		{
			boxCollider.enabled = false;
			numberTransform.localScale = Vector3.one * 1.5f;
		}
		else
		{
			currentSegment ++;			
		}
	}

	IEnumerator Shine()
	{
		float t = 0;

		while(t < 1)
		{
			Color col = Color.Lerp(Color.white, PK3_GME_RIN.instance.towerSegmentCompleteColor, t);

			segments[segmentToShine].material.color = col;

			// t grows by twice the frame time, so a fade lasts about 0.5 s.
			t += Time.deltaTime* 2;
			yield return null;
		}
	}
}
