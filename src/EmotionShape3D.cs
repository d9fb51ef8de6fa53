using UnityEngine;

/// <summary>
/// A falling emotion shape; expression is the face it shows.
/// </summary>
public class EmotionShape3D : MonoBehaviour
{
    public FaceExpression expression;
}
