/*
 * Plays an intro zoom: sets the camera zoom to its maximum, then lowers it each frame at speed
 * units per second until it reaches ZoomMin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;

public class UIWorldViewZoomIntro : MonoBehaviour
{
    public LeanCameraZoom leanZoom;
    public float speed;
    bool goRun;
    float result;
    void Start()
    {
        leanZoom.Zoom = leanZoom.ZoomMax;
        result = leanZoom.ZoomMax;
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        yield return new WaitForSeconds(0);
        goRun = true;
    }

    private void Update()
    {
        if(goRun)
        {
            if(result > leanZoom.ZoomMin)
            {
                // For example, going from 60 to 20 at speed 10 takes 4 seconds.
                result -= Time.deltaTime * speed;
                leanZoom.Zoom = result;
            }
            else
            {
                goRun = false;
            }
        }
    }
}
