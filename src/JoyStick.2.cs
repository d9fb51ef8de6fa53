/*
 * On-screen joystick knob dragged with the mouse pointer. BeginDrag records the offset between
 * knob and pointer, and OnDrag moves the knob by that offset, clamped to a circle inside its
 * parent. EndDrag recenters the knob and clears the direction. GetVector turns the stored
 * direction into a world movement vector.
 */
using UnityEngine;

public class JoyStick : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the joystick that woke most recently is the one GetInstance returns.
    /// </summary>
    static JoyStick instance;
    public bool analogSensitivity = false;
    public bool forwardJoystick = false;
    private float offsetX;
    private float offsetY;
    private RectTransform joyRectTransform;
    private RectTransform parentRectTransform;
    private float joyRadius;
    private Vector2 newLocation;
    private Vector2 joyVector;

    public static JoyStick GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
        joyRectTransform = GetComponent<RectTransform>();
        parentRectTransform = transform.parent.GetComponent<RectTransform>();
        // Knob travel radius is the parent's half width minus the knob's; for example, widths 200
        // and 80 give 100 - 40 = 60.
        joyRadius = (parentRectTransform.sizeDelta.x / 2) - (joyRectTransform.sizeDelta.x / 2);
    }

    private void OnDisable()
    {
        EndDrag();
    }

    public void BeginDrag()
    {
        offsetX = joyRectTransform.anchoredPosition.x - GetUserInput().x;
        offsetY = joyRectTransform.anchoredPosition.y - GetUserInput().y;
    }

    public void OnDrag()
    {
        newLocation = new Vector2((offsetX) + GetUserInput().x, (offsetY) + GetUserInput().y);
        Vector2 maxLength = newLocation - Vector2.zero;
        maxLength = Vector2.ClampMagnitude(maxLength, joyRadius);
        newLocation = Vector2.zero + maxLength;
        joyRectTransform.anchoredPosition = newLocation;

        // Analog mode keeps a magnitude from 0 to 1 that grows with displacement; otherwise any
        // displacement gives a unit vector.
        joyVector = analogSensitivity ? (newLocation / joyRadius) : newLocation.normalized;
    }

    public void EndDrag()
    {
        joyRectTransform.anchoredPosition = Vector2.zero;
        joyVector = Vector2.zero;
    }

    public Vector3 GetUserInput()
    {
        return Input.mousePosition;
    }

    public Vector3 GetVector()
    {
        if (forwardJoystick)
        {
            // Forward mode moves only along the companion's facing, giving a full step when the
            // stick is pushed up past 0.5 and nothing otherwise.
            var y = joyVector.y < 0.5f ? 0 : Mathf.RoundToInt(joyVector.y);
            return CompanionWorldCore.instance.transform.forward * y;
        }

        // Screen x and y map to world -x and -z.
        return new Vector3(-joyVector.x, 0, -joyVector.y);
    }

    public Vector3 GetJoyVector()
    {
        return joyVector;
    }

}
