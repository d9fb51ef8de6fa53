/*
 * Each frame, asks iTween to rotate this object by the set vector over the set time, with linear
 * easing and the chosen loop type.
 */
using UnityEngine;

public class RotateOrbit : MonoBehaviour
{
    public float timeAnimation = 3f;
    public iTween.LoopType loopType = iTween.LoopType.none;
    public Vector3 rotationVector = Vector3.zero;


    void Update()
    {
        iTween.RotateBy(gameObject, iTween.Hash("x", rotationVector.x, "y", rotationVector.y, "z", rotationVector.z,
            "time", timeAnimation, "easetype", "linear", "looptype", loopType));
    }
}
