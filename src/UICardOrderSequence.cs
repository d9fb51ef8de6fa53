/*
 * Draggable card for an ordering activity. While enableDrag is true it follows the pointer and
 * fires onDrag/onRelease. When not held, it eases toward its parent's origin. The background shows
 * state, and SetNormal and SetCorrect both use green.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICardOrderSequence : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	[Header("Background")]
	public Image background;

	[Header("Colours")]
	public Color green;
	public Color red;

	[Header("Data")]
	public Text text;
	public int numOrderSequence;
	[HideInInspector] public bool enableDrag = true;
	public UIOptionOrderSequence option;
	public RectTransform referenceSlot;

	private bool dragging;
	private bool started;
	public bool took;

	public System.Action onDrag;
	public System.Action onRelease;
	
	public AudioSource audioSource;

	public void SetNormal()
	{
		background.color = green;
	}

	public void SetCorrect()
	{
		background.color = green;
	}

	public void SetIncorrect()
	{
		background.color = red;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// With drag disabled, press, release and drag are all ignored and dragging keeps its
		// value.
		if (!enableDrag) return;
		if (onDrag != null)
			onDrag();
		dragging = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!enableDrag) return;
		if (onRelease != null)
			onRelease();
		dragging = false;
	}

	private void FixedUpdate()
	{
		if (!started)
		{
			started = true;
		}

		if (!dragging)
		{
			// Scales the local offset by 0.9 each physics step, so x = 200 becomes 180 and then
			// 162, heading to the parent's pivot.
			transform.localPosition *= 0.9f;
		}
	}

	void Start()
	{
		// Falls back to the parent's RectTransform when none is assigned.
		if (!referenceSlot) referenceSlot = transform.parent.GetComponent<RectTransform>();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!enableDrag) return;
		Debug.Log("dragging");
		transform.position = eventData.position;
	}
}
