/*
 * Moves a curtain transform vertically to an up or down height over three seconds. Each lift call
 * stops the coroutine stored by the previous call before starting its own, so two lifts never
 * fight over the curtain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicTheatreController : MonoBehaviour
{
    public Transform mainCurtain;
    public float liftUpMainCurtainPosition;
    public float liftDownMainCurtainPosition;
    private IEnumerator liftMainCurtain;


    public void LiftUpMainCurtain()
    {
        if (liftMainCurtain != null)
            StopCoroutine(liftMainCurtain);
        liftMainCurtain = LiftMainCurtain(liftUpMainCurtainPosition);
        StartCoroutine(liftMainCurtain);
    }

    public void LiftDownMainCurtain()
    {
        if (liftMainCurtain != null)
            StopCoroutine(liftMainCurtain);
        liftMainCurtain = LiftMainCurtain(liftDownMainCurtainPosition);
        StartCoroutine(liftMainCurtain);
    }

    /// <summary>
    /// Lerps from the position at call time to that position with y replaced. interpolator rises by
    /// deltaTime/3 and reaches 1 after 3 seconds, where Lerp clamps to the exact target and the
    /// zero-distance check ends the loop.
    /// </summary>
    private IEnumerator LiftMainCurtain(float liftPosition)
    {
        var initialPosition = mainCurtain.position;
        var toPosition = initialPosition;
        toPosition.y = liftPosition;
        var interpolator = 0f;
        var timming = 3f;
        while (!Vector3.Distance(mainCurtain.position, toPosition).Equals(0f))
        {
            interpolator += Time.deltaTime / timming;
            mainCurtain.position = Vector3.Lerp(initialPosition, toPosition, interpolator);
            yield return null;
        }
    }
}
