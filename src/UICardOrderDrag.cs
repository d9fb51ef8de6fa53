/*
 * Makes a UI element follow the pointer while it is held and ease back to where it sat on its
 * first physics step. The onDrag and onRelease callbacks fire on press and release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICardOrderDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {

	public UICardOrderSequence card;
	public Vector3 origin = Vector3.one;

	private bool dragging;
	private bool started;
	public bool took;

	public System.Action onDrag;
	public System.Action onRelease;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onDrag != null)
			onDrag();
		dragging = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (onRelease != null)
			onRelease();
		dragging = false;
	}

	private void FixedUpdate()
	{
		if (!started) {
			origin = transform.position;
			started = true;
		}

		if (!dragging) {
			// Covers 90% of the remaining gap each step; 100 units away becomes 10, then 1.
			transform.position += (origin - transform.position) * 0.9f;
		}
	}

	void Start () 
	{
		card = GetComponentInParent<UICardOrderSequence> ();
    }
	
	public void OnDrag(PointerEventData eventData)
	{
		transform.position = eventData.position;
	}
}
