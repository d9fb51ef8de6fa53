/*
 * Holds the body and hips RotateTowards references and returns them together in a new two-element
 * array on each call.
 */
using UnityEngine;

public class BodyRotations: MonoBehaviour
{
    public RotateTowards bodyRotation;
    public RotateTowards hipsRotation;
    public RotateTowards[] GetAll() {
        return new RotateTowards[] {bodyRotation, hipsRotation};
    }
}
