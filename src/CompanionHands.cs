using UnityEngine;

/// <summary>
/// Serializable lets Unity save and inspector-edit these hand references when embedded.
/// </summary>
[System.Serializable]
public class CompanionHands
{
    public Transform leftHand;
    public Transform rightHand;
}
