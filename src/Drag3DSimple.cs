/*
 * Drags an object with the mouse, either keeping its own z or sliding on a camera-facing plane
 * through its position. It optionally scales up on press and back on release, each time stopping
 * the previous scale coroutine. On release it casts a 2D ray at the cursor and, when rayTarget is
 * set, a 3D ray along the object's forward. The hits are stored in lastHits2D and lastHits3D for
 * the callbacks. ReturnToInitialPosition eases it back to initialPosition, and a new press cancels
 * that movement.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class that allows slime dragging in 3D, with a scale on click feature
/// </summary>
public class Drag3DSimple : MonoBehaviour
{
    //Some public variables for quick edition
    public string id;
    [HideInInspector]
    public Transform t;
    Vector3 mousePos;
    public WorldPerspective worldPerspective;
    public RaycastHit2D[] lastHits2D;
    public RaycastHit[] lastHits3D;

    public System.Action<Drag3DSimple> actionOnMouseUp;
    public System.Action<Drag3DSimple> actionOnMouseDown;
    public System.Action<Drag3DSimple> actionOnMouseDrag;

    //Some state vars
    public bool scaleOnClick;

    [ConditionalHide("scaleOnClick", true)]
    public float scalePercentageOnClick = 1f;

    Vector3 initialScale;
    Vector3 clickedScale;
    Vector3 initialPosition;

    public bool perspectiveProjection;

    [HideInInspector]
    public bool customRayZPos;

    //With an empty, set the position from where the ray will be sent
    //being scaled down to its z position
    public Transform rayTarget;
    
    IEnumerator scaleAnimation;
    IEnumerator interpolatingMovement;

    // Start is called before the first frame update
    void Start()
    {
        t = transform;
        initialScale = t.localScale;
        // Computed once, so later changes to scalePercentageOnClick have no effect.
        clickedScale = initialScale * scalePercentageOnClick;
        initialPosition = t.position;
    }

    //When clicked, scale it up and notify the mouse down action
    private void OnMouseDown()
    {
        if (scaleOnClick)
        {
            if (scaleAnimation != null)
                StopCoroutine(scaleAnimation);

            scaleAnimation = AnimateScaleOnClick();
            StartCoroutine(scaleAnimation);
        }

        actionOnMouseDown?.Invoke(this);

        // Cancels any return movement so it does not fight the drag.
        if (interpolatingMovement != null) 
        { 
            StopCoroutine(interpolatingMovement);
        }
    }

    //Every frame, sets the Drag3DSimple's position to the ScreenToWorldPoint of the current mousePosition
    private void OnMouseDrag()
    {
        mousePos = Input.mousePosition;

        Vector3 pos;

        if (!perspectiveProjection)
        {
            // x and y follow the cursor, and z is then forced back to the object's own depth.
            pos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, Camera.main.transform.position.z - t.position.z));
            pos.z = t.position.z;
        }
        else
        {
            // Keeps the object's distance along the camera's view direction while following the
            // cursor.
            pos = GetWorldPositionOnPlane(mousePos, t.position);
        }

        t.position = pos;

        actionOnMouseDrag?.Invoke(this);
    }

    public void SetRayZPos(Transform rayTarget)
    {
        customRayZPos = true;
        this.rayTarget = rayTarget;
    }

    //On Mouse Up, casts a ray from where the "slime" is to the direction where it is pointing to
    private void OnMouseUp()
    {
        // Uses the cursor position stored by the last drag, not the current one.
        lastHits2D = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, Camera.main.transform.position.z - t.position.z)), Vector2.zero);
        if (rayTarget != null)
            lastHits3D = Physics.RaycastAll(GetWorldPositionOnPlane(mousePos, rayTarget.position - Camera.main.transform.forward * .25f), t.forward, 100f);

        actionOnMouseUp?.Invoke(this);

        if (scaleOnClick)
        {
            if (scaleAnimation != null)
                StopCoroutine(scaleAnimation);

            scaleAnimation = ResetScale();
            StartCoroutine(scaleAnimation);
        }
    }

    public void Trigger3DRaycast()
    {
        if (rayTarget != null)
            lastHits3D = Physics.RaycastAll(GetWorldPositionOnPlane(mousePos, rayTarget.position - Camera.main.transform.forward), t.forward, 100f);
    }

    IEnumerator AnimateScaleOnClick()
    {
        float interpolator = 0;
        float duration = 0.25f;

        while(interpolator < 1f)
        {
            // Advances by frame time over duration, so the animation ends after about 0.25
            // seconds.
            interpolator += (Time.deltaTime / duration);
            var e = LerpUtils.EaseOut(interpolator);

            t.localScale = Vector3.Lerp(initialScale, clickedScale, e);

            yield return null;
        }
    }

    IEnumerator ResetScale()
    {
        float interpolator = 0;
        float duration = 0.1f;

        while (interpolator < 1f)
        {
            interpolator += (Time.deltaTime / duration);
            var e = LerpUtils.EaseOut(interpolator);

            t.localScale = Vector3.Lerp(clickedScale, initialScale, e);

            yield return null;
        }
    }

    public void ReturnToInitialPosition()
    {
        if (interpolatingMovement != null)
        {
            StopCoroutine(interpolatingMovement);
        }
        interpolatingMovement = InterpolateToInitialPosition();
        StartCoroutine(interpolatingMovement);
    }

    IEnumerator InterpolateToInitialPosition()
    {
        float interpolator = 0;
        float duration = 0.125f;
        var currentPosition = t.position;

        while (interpolator < 1f)
        {
            interpolator += (Time.deltaTime / duration);
            var e = LerpUtils.EaseOut(interpolator);

            t.position = Vector3.Lerp(currentPosition, initialPosition, e);

            yield return null;
        }

        // Sets the exact target, since the last step can overshoot.
        t.position = initialPosition;
    }

    /// <summary>
    /// Only changes where later returns go; the object does not move.
    /// </summary>
    public void UpdateInitialPosition(Vector3 newPos)
    {
        initialPosition = newPos;
    }

    public Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, Vector3 worldPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        // The plane faces the camera through worldPos, so the hit point keeps that point's view
        // depth.
        Plane plane = new Plane(Camera.main.transform.forward, worldPos);
        float distance;
        plane.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }
}
