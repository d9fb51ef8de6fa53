/*
 * On every frame, counts the active children of go and sets this object's height to that count
 * times bases, keeping the width unchanged.
 */
using UnityEngine;

public class WrapItems : MonoBehaviour
{
    public GameObject go;

    private RectTransform rt;

    public float bases;
    
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        float h = 0;

        int c = 0;

        for (int i = 0; i < go.transform.childCount; i++)
        {
            RectTransform child = go.transform.GetChild(i).GetComponent<RectTransform>();
            if (child.gameObject.activeInHierarchy)
            {
                h += child.rect.height;
                c++;
            }
        }
        
        // With three active children and bases 80, the height becomes 240.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x,   (c*bases) );
    }
}
