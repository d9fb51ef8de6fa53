/*
 * Moves this transform to a target position over a set time in a coroutine eased by LerpUtils;
 * each ZoomTo call stops the running move before starting a new one.
 */
using System.Collections;
using UnityEngine;

public class AnimateCamera : MonoBehaviour
{

    Transform t;
    IEnumerator zoom;

    private void Awake()
    {
        t = transform;
    }

    public void ZoomTo(Vector3 newPos, float seconds, LERP_TYPE movementType = LERP_TYPE.LINEAR)
    {
        if(zoom != null) StopCoroutine(zoom);
        zoom = ZoomToRtn(newPos, seconds, movementType);
        StartCoroutine(zoom);
    }

    IEnumerator ZoomToRtn(Vector3 newPos, float seconds, LERP_TYPE movementType)
    {
        float interpolator = 0;
        Vector3 lastPos = t.position;
        while(interpolator < 1)
        {
            // Progress grows by the frame's share of seconds, for example 0.5 per second when
            // seconds is 2, and the loop ends once it reaches 1.
            interpolator += Time.deltaTime / seconds;

            float value = LerpUtils.Lerp(interpolator, movementType);

            t.localPosition = Vector3.Lerp(lastPos, newPos, value);
            
            yield return null;
        }
    }

}
