/*
 * Deactivates this GameObject on Awake with even odds; the int Random.Range excludes its upper
 * bound, giving 0 or 1.
 */
using UnityEngine;

public class BinomialActivation : MonoBehaviour
{
     void Awake() {
        gameObject.SetActive(Random.Range(0,2) == 0);
    }
}
