using UnityEngine;

/// <summary>
/// The parent of the draggable pieces of a fill-letter activity. Five pieces start active; the sixth child
/// waits for the later levels.
/// </summary>
public class ElementsToDrag : MonoBehaviour
{
    public void Enable6thElement()
    {
        transform.GetChild(5).gameObject.SetActive(true);
    }

    /// <summary>
    /// Reminds the child of the pieces still on offer: every active piece but the one that failed shakes.
    /// </summary>
    public void ShakeAvailableElements(RememberShake failed)
    {
        foreach (RememberShake shake in GetComponentsInChildren<RememberShake>())
        {
            if (shake != failed)
                shake.LetsShake();
        }
    }
}
