/*
 * Each frame, in edit mode too, copies another RectTransform's world position and size delta onto
 * this one.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ImitateUIRect : MonoBehaviour
{
	RectTransform t;

	public RectTransform rectToImitate;

	void Start()
	{
		t = GetComponent<RectTransform>();
	}

	void Update()
	{
		if (rectToImitate != null)
		{
			t.position = rectToImitate.position;
			t.sizeDelta = rectToImitate.sizeDelta;
		}
	}
}
