/*
 * Moves this object on a linear, endlessly looping iTween lap of 7 seconds along the path points,
 * facing its direction of travel.
 */
using UnityEngine;

public class LoadingDogRun : MonoBehaviour
{
    public Transform[] path;

    private float lapTime = 7f;

    private void Awake()
    {
        // Starts at the first point so the lap begins there; the path needs at least one point.
        transform.position = path[0].position;
    }
    void Start()
    {
        iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", lapTime, "orienttopath", true, "looktime", 0.7, "easetype", "linear",
            "loopType", "loop"));
    }

    void OnDrawGizmos()
    {
        iTween.DrawPath(path);
    }

}
