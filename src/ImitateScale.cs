/*
 * Each frame, sets the local scale to the starting scale times the imitated local scale per axis:
 * base (2, 1, 1) with (0.5, 3, 1) gives (1, 3, 1).
 */
using UnityEngine;

public class ImitateScale : MonoBehaviour
{
    public Transform transformToImitate;

    Transform t;

    Vector3 baseScale;

    void Start()
    {
        t = transform;

        baseScale = t.localScale;
    }

    void Update()
    {
        t.localScale = new Vector3(transformToImitate.localScale.x*baseScale.x, transformToImitate.localScale.y*baseScale.y, transformToImitate.localScale.z*baseScale.z);
    }

}
