using UnityEngine;

/// <summary>
/// Places an object vertically at a percentage of the screen height and can move it back to that
/// spot.
/// </summary>
public class UIPositionObject : MonoBehaviour
{
    [Header("FOR ALL CASE")]
    public float percentage;

    [Header("SPECIAL IOS")]
    public float percentageiOS;

    [Header("SPECIAL Android")]
    public float percentageAndroid;

    RectTransform rect;
    Vector2 originalPosition;

    bool move;
    Vector2 target;
    float speed;

    void Start()
    {
        ViewManager.instance.ReviewSizeDevice();
        // On iOS the iOS value, elsewhere the Android value, replaces the default when it is set.
        if (percentageiOS != 0f || percentageAndroid != 0f)
        {
#if UNITY_IOS
            if (percentageiOS != 0f)
            {
                percentage = percentageiOS;
            }
#else
            if (percentageAndroid != 0f)
            {
                percentage = percentageAndroid;
            }
#endif
        }

        rect = gameObject.GetComponent<RectTransform>();
        // Offset downward, e.g. 25 on a height of 1920 gives y = -480.
        rect.anchoredPosition = new Vector2(0f, -DataManager.instance.height * percentage / 100f);
        originalPosition = rect.anchoredPosition;
    }

    void FixedUpdate()
    {
        if (move)
        {
            // Stops when the object is at its original position; this is checked before the step,
            // so one extra step still runs.
            if (originalPosition == rect.anchoredPosition)
            {
                move = false;
            }
            float step = speed * Time.deltaTime;
            rect.anchoredPosition = Vector2.MoveTowards(rect.anchoredPosition, target, step);
        }
    }

    public void MoveToOriginalPosition(float s)
    {
        speed = s;
        target = originalPosition;
        move = true;
    }
}
