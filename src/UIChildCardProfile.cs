using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card for one of the parent's children in the parents' area; touching it opens that child to play.
/// </summary>
public class UIChildCardProfile : MonoBehaviour
{
    public Text textName;
    public Text textAge;
    public OpenChild child;
    [HideInInspector]
    public UIParentsSection uIParentsSection;

    public void SetChild(OpenChild child, UIParentsSection section)
    {
        this.child = child;
        uIParentsSection = section;
        textName.text = child.name;
        textAge.text = child.age.ToString();
    }

    public void OnTouchChoose()
    {
        uIParentsSection.ChooseChild(child);
    }
}
