/*
 * Easing curves map t, normally from 0 to 1, to an eased value. Lerp picks one by LERP_TYPE;
 * LINEAR and unlisted types return t unchanged.
 */
using UnityEngine;

public class LerpUtils {

    public static float Lerp(float t, LERP_TYPE lerpType)
    {
        // Easing type
        switch (lerpType)
        {
            case LERP_TYPE.EASE_IN:
                t = EaseIn(t);
                break;
            case LERP_TYPE.EASE_OUT:
                t = EaseOut(t);
                break;
            case LERP_TYPE.EXPONENTIAL:
                t = Exponential(t);
                break;
            case LERP_TYPE.SMOOTHSTEP:
                t = Smoothstep(t);
                break;
			case LERP_TYPE.SMOOTHERSEP:
				t = Smootherstep(t);
				break;
            case LERP_TYPE.LINEAR:
            default:
                // Linear case it's not an easing  
                break;
        }

        return t;
    }

    /// <summary>
    /// At t = 0.5 this gives about 0.293, EaseOut about 0.707 and Exponential 0.25. Every curve
    /// here maps 0 to 0 and 1 to 1.
    /// </summary>
    public static float EaseIn(float t)
    {
        return 1 - Mathf.Cos(t * Mathf.PI * .5f);
    }

    public static float EaseOut(float t)
    {
        return Mathf.Sin(t * Mathf.PI * .5f);
    }

    public static float Exponential(float t)
    {
        return t * t;
    }

    public static float Smoothstep(float t)
    {
        return t * t * (3.0f - 2.0f * t);
    }

	public static float Smootherstep(float t)
	{
		return t * t * t * (t * (6.0f * t - 15.0f) + 10.0f);
	}
}
