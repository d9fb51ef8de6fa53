/*
 * Moves the col transform onto the first point of this object's LineRenderer whenever the object
 * is enabled.
 */
using UnityEngine;

public class DAR_Stroke : MonoBehaviour {

    LineRenderer line;
    public Transform col;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    void OnEnable()
    {
        col.position = line.GetPosition(0);
    }

}
