/*
 * Expands or shrinks the object's layout flexible width and height between 0 and 1 over ad seconds
 * for Show and Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextButton : MonoBehaviour
{
    public float ad = 1f;

    float at = 0;

    LayoutElement le;

    bool st;

    void Start()
    {
        le = GetComponent<LayoutElement>();
    }

    public void Action()
    {
        
    }

    public void Hide()
    {
        st = false;
    }

    public void Show()
    {
        st = true;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (st)
        {
            if (at < 1.0f)
            {
                // With ad 1, the value rises by the frame time, reaching 1 after about one second;
                // a larger ad slows it.
                at += Time.deltaTime / ad;
                if (at>1.0f) at = 1;
                le.flexibleHeight = at;
                le.flexibleWidth = at;
            }
        }
        else
        {
            if (at > 0.0f)
            {
                at -= Time.deltaTime / ad;
                if (at < 0.0f)
                {
                    at = 0;
                    // The object is deactivated only once shrinking reaches 0, so Hide animates
                    // out before the object disappears.
                    gameObject.SetActive(false);
                }

                le.flexibleHeight = at;
                le.flexibleWidth = at;
            }
        }
    }
}
