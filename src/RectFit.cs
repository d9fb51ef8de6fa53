/*
 * Each frame scales this RectTransform uniformly so its rect fits inside the parent's, never above
 * 1: a 200 by 100 child in a 100 by 100 parent gets 0.5.
 */
using UnityEngine;

public class RectFit : MonoBehaviour 
{
	private RectTransform rt;
	private RectTransform parentRT;

	void Start () 
	{
		rt = GetComponent<RectTransform>();
		parentRT = rt.parent.GetComponent<RectTransform>();
	}
	
	void Update () 
	{
		float parentWidth = parentRT.rect.width;
		float parentHeight = parentRT.rect.height;

		float childWidth = rt.rect.width;
		float childHeight = rt.rect.height;

		float newScale = 1;
		newScale = Mathf.Min(newScale, parentWidth/childWidth);
		newScale = Mathf.Min(newScale, parentHeight/childHeight);
		
		rt.localScale = Vector3.one * newScale;
	}
}
