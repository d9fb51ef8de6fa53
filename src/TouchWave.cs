using UnityEngine;

/// <summary>
/// Touch feedback: the wave grows to growth times its size while it fades out, then destroys itself.
/// </summary>
public class TouchWave : MonoBehaviour
{
    public float duration = 0.6f;
    public float growth = 3f;

    void Start()
    {
        StartCoroutine(transform.ScaleAnim(transform.localScale * growth, duration, LERP_TYPE.EASE_OUT));
        gameObject.AddComponent<Fadstroy>().Kill(duration);
    }
}
