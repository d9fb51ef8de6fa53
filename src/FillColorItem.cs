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
    /// Starts from the default ColorBlock, so fade duration and disabled colour keep their defaults;
    /// highlighted, pressed and selected all show the given colour.
    /// </summary>
    public void SetColor(Color c)
    {
        var cg = ColorBlock.defaultColorBlock;

        cg.normalColor = c;
        cg.highlightedColor = c;
        cg.pressedColor = c;
        cg.selectedColor = c;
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
