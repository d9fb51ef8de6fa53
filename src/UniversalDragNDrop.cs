using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A UI label dragged with the pointer. On release it sends OnDrop to its own object (the drop handler the
/// prefab carries) and goes back to its home position.
/// </summary>
public class UniversalDragNDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Vector3 initialPosition;
    Vector3 grabOffset;

    void Start()
    {
        SetInitialPositionCurrent();
    }

    /// <summary>
    /// Takes the current position as home, e.g. once a layout has placed the label.
    /// </summary>
    public void SetInitialPositionCurrent()
    {
        initialPosition = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        grabOffset = transform.position - (Vector3)eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = (Vector3)eventData.position + grabOffset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SendMessage("OnDrop", SendMessageOptions.DontRequireReceiver);
        transform.position = initialPosition;
    }
}
