/*
 * Marks one item of a snapping scroll list: it finds its neighbours among its parent's children,
 * exposes activation callbacks and a canvas sorting order, and on click asks its ScrollRectSnap to
 * move to it. Init must be called before any click, because the click uses the stored
 * ScrollRectSnap and index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnapItem : MonoBehaviour, IPointerClickHandler
{
	public Transform t;

	Canvas cv;
	public ScrollRectSnapItem leftSibling, rightSibling;

	int siblingIndex;
	
	[HideInInspector]
	public int scrollItemIndex;

	public System.Action onActivate, onDeactivate;

	ScrollRectSnap scrollRectSnap;

	public void Init(ScrollRectSnap scrollRectSnap, int scrollItemIndex)
	{
		this.scrollRectSnap = scrollRectSnap;
		this.scrollItemIndex = scrollItemIndex;
	}

	void Start ()
	{
		t = transform;
		siblingIndex = t.GetSiblingIndex();
		
		// Neighbours wrap around: with three children, index 0 gets left 2 and right 1, and index
		// 2 gets right 0.
		int leftSiblingIndex = siblingIndex - 1;
		if(leftSiblingIndex < 0) leftSiblingIndex = t.parent.childCount - 1;
		
		int rightSiblingIndex = siblingIndex + 1;
		if(rightSiblingIndex >= t.parent.childCount) rightSiblingIndex = 0;

		leftSibling = t.parent.GetChild(leftSiblingIndex).GetComponent<ScrollRectSnapItem>();
		rightSibling = t.parent.GetChild(rightSiblingIndex).GetComponent<ScrollRectSnapItem>();
	}

	public void SetSortingOrder (int sortingOrder)
	{
		if(cv == null) cv = GetComponent<Canvas>();

		cv.sortingOrder = sortingOrder;
	}

	public void ActivatedCard ()
	{
		if(onActivate != null) onActivate();
	}

	public void DeactivatedCard ()
	{
		if(onDeactivate != null) onDeactivate();
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		Debug.Log("Clicked item");
		scrollRectSnap.MoveToChildAtIndex(scrollItemIndex);
	} 
}
