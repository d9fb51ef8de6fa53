using System.Collections;
using UnityEngine;

/// <summary>
/// Fade and destroy: Kill fades the object's materials out over the given seconds, then destroys it.
/// </summary>
public class Fadstroy : MonoBehaviour
{
    public void Kill(float seconds)
    {
        StartCoroutine(KillCR(seconds));
    }

    IEnumerator KillCR(float seconds)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            foreach (Material m in r.materials)
            {
                Color clear = m.color;
                clear.a = 0;
                StartCoroutine(m.MaterialColorAnim(clear, "_Color", seconds));
            }
        }

        yield return new WaitForSeconds(seconds);
        Destroy(gameObject);
    }
}
