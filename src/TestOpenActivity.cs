/*
 * At Start, sets a fixed activity id and asks the ViewManager to load that activity.
 */
using UnityEngine;

public class TestOpenActivity : MonoBehaviour
{
    void Start()
    {

        ActivityManager.activityToPlay = "PK3_MKV_TN5";
        ViewManager.instance.CallLoaderActivity();
    }

    void Update()
    {

    }
}
