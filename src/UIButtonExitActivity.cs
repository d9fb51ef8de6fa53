/*
 * Scales the exit button at Start according to the screen width held by DataManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonExitActivity : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Resize();
    }

    void Resize()
    {
        float scale = 0.0f;
        int width = (int)DataManager.instance.width;

        // Width is truncated to an integer: 145 or less gives 0.7, 146 to 200 gives 0.8, and wider
        // gives 1.
        if (width <= 145)
        {
            scale = 0.7f;
        }
        else if (width >= 145 && width <= 200)
        {
            scale = 0.8f;
        }
        else
        {
            scale = 1.0f;
        }

        gameObject.transform.localScale = new Vector3(scale, scale, scale);
    }
}
