/*
 * Moves object o along a curve loaded from a text resource, at vel units per second. LoadCurve's
 * result is an array of point lists. The position advances segment by segment through each list,
 * wraps to the first list after the last, and is scaled by 100.
 */
using UnityEngine;

public class TestBezierPath : MonoBehaviour
{
    public float vel = 1;
    public GameObject o;

    float t = 0;
    int s = 0;
    int p = 0;
    float segl;

    Vector2[][] path;

    void Start()
    {
        path = BezierPath.LoadCurve((Resources.Load("Tests/testcurve") as TextAsset).text, 10);
        segl = (path[0][1] - path[0][0]).magnitude;
    }

    void Update()
    {
        t += vel * Time.deltaTime;
        // Any excess distance carries into the next segment. For example, with a segment length of
        // 2 and t at 2.5, the object continues 0.5 along the next segment.
        while (t > segl)
        {
            t -= segl;
            p++;
            if (p > path[s].Length - 2)
            {
                p = 0;
                s++;
                if (s >= path.Length) s = 0;
            }
            segl = (path[s][p + 1] - path[s][p]).magnitude;
        }
        o.transform.localPosition = Vector2.Lerp(path[s][p], path[s][p + 1], t / segl) * 100;
    }
}
