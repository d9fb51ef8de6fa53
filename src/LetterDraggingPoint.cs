/*
 * Marks a drag point as taken; LetterToFill.GetPointsColliders returns only points whose inUse is
 * false.
 */
using UnityEngine;

public class LetterDraggingPoint : MonoBehaviour
{
    public bool inUse;
}
