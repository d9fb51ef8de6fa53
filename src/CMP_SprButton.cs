/*
 * A click calls the K5_GME_CMP method named by methodName, unless instructions mode is on.
 */
using UnityEngine;
using TMPro;

public class CMP_SprButton : MonoBehaviour
{
    public string methodName;

    void OnMouseDown()
    {
        if (K5_GME_CMP.instance.instructionsMode) { return; }
        K5_GME_CMP.instance.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
    }
}
