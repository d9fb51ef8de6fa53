/*
 * Shows a pointer arrow toward a target: ActivateHint aims the RotateTowards script at it with X
 * rotation locked, then reveals the arrow.
 */
using UnityEngine;

public class ArrowHintSimple : MonoBehaviour
{
    public GameObject arrow;
    public RotateTowards arrowRotationScr;

    public void ActivateHint(Transform target)
    {
        arrowRotationScr.target = target;
        arrowRotationScr.lockXEuler = true;
        arrow.SetActive(true);
    }

    public void DeativateHint()
    {
        arrow.SetActive(false);
    }
}
