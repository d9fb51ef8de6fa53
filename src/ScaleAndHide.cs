/*
 * Grows and fades a UI group over duration when Play is called, then deactivates it and raises
 * onEnd. ReShow puts back the scale and colours. Start captures them lazily, so either method
 * works before Unity calls Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleAndHide : MonoBehaviour
{
	public float maxScale;
	public float duration;
	float hidding;
	Vector3 initScale;
	Color[] ecolors;
	MaskableGraphic[] elms;
	bool started;
	public System.Action onEnd;

	public void Play()
	{
		Start();
		for (int i = 0; i < elms.Length; i++)
		{
			// Recaptures the current colours so the fade starts from them.
			ecolors[i] = elms[i].color;
		}
		hidding = duration;
	}

	public void ReShow()
	{
		Start();
		transform.localScale = initScale;
		gameObject.SetActive(true);
		for (int i = 0; i < elms.Length; i++)
		{
			elms[i].color = ecolors[i];
		}
	}

	// Use this for initialization
	void Start()
	{
		if (started)
			return;
		started = true;
		initScale = transform.localScale;
		elms = GetComponentsInChildren<MaskableGraphic>();
		ecolors = new Color[elms.Length];
		for (int i = 0; i < elms.Length; i++)
		{
			ecolors[i] = elms[i].color;
		}

	}

	// Update is called once per frame
	void Update()
	{
		if (hidding > 0)
		{
			hidding = Mathf.Max(0, hidding - Time.deltaTime);
			// t runs from 0 to 1; with maxScale 0.5 the group ends at 1.5 times its size with zero
			// alpha.
			float t = (duration - hidding) / duration;
			transform.localScale = initScale * (1 + maxScale * t);
			for (int i = 0; i < elms.Length; i++)
			{
				elms[i].color = new Color(ecolors[i].r, ecolors[i].g, ecolors[i].b, ecolors[i].a * (1 - t));
			}
			if (hidding == 0)
			{
				gameObject.SetActive(false);
				if (onEnd != null)
				{
					onEnd();
				}
			}
		}
	}
}
