using UnityEngine;
using UnityEngine.UI;


public class FillColorItem : MonoBehaviour
{
    private GameObject ar;
    private Button bo;
    
    /// <summary>
    /// Reapplies the inspector normal colour so highlighted and pressed states match it.
    /// </summary>
    void Start()
    {
        bo = GetComponent<Button>();

        SetColor(bo.colors.normalColor);
        
        ar = transform.Find("c").gameObject;
    }

    /// <summary>
    /// Looks the child up again on each call rather than using the stored reference, so it works
    /// before Start has run.
    /// </summary>
    public void highl(bool h)
    {
        transform.Find("c").gameObject.SetActive(h);
    }

    /// <summary>
    /// A fresh ColorBlock also resets fade duration and disabled colour to their defaults.
    /// </summary>
    public void SetColor(Color c)
    {
        var cg = new ColorBlock();

        cg.normalColor = c;
        cg.highlightedColor = c;
        cg.pressedColor = c;
        cg.colorMultiplier = 1;

        GetComponent<Button>().colors = cg;
    }

    public Color getColor()
    {
        return GetComponent<Button>().colors.normalColor;
    }
    
    public void OnMouseDown()
    {
        
    }
}
