/*
 * Fills a profile card from a Student, showing the name, the age followed by localized "years"
 * text, and the avatar background color.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfileAvatarSelected : MonoBehaviour
{
    public UIAvatarProfileField avatar;
    public Text              textName;
    public Text              textYear;

    public void SetInfoCurrentStudent(Student student)
    {
        textName.text = student.name;
        textYear.text = student.age + " "+ DataManager.instance.GetTextUI("ui_years");
        avatar.SetAvatarColorBackground(student.colorAvatar);
    }
}
