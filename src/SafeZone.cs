/*
 * Waits a tenth of a second, then has ViewManager fit this RectTransform to the safe area with
 * SafeAreaY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SafeZone : MonoBehaviour
{
    IEnumerator Start()
    {
        RectTransform rect = this.GetComponent<RectTransform>();
        if (rect != null)
        {
            // Unity runs an IEnumerator Start as a coroutine, so this delay does not block other
            // objects' startup.
            yield return new WaitForSeconds(.1f);

            if (ViewManager.instance != null)
            {
                ViewManager.instance.SafeAreaY(rect);
            }

        }
    }

}
