/*
 * Profile card for one student in the parents section. A static lastCardSelected keeps one card
 * checked at a time: selecting a card unchecks the previous one if it is still active in the
 * hierarchy. Choosing a card saves the student's id and the currently selected level and course,
 * makes the student current in ChildrenManager, and refreshes the main UI. Viewing a card opens
 * the profile window and marks the student for deletion.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStudentCardProfile : MonoBehaviour
{
    [Header("TOP PART")]
    public UIAvatarProfileField avatar;
    public Text name;
    public Text age;
    public Image border;
    public Image imageCheckmark;
    public GameObject checkmark;

    [Header("- COLOR")]
    public Color colorGreen;
    public Color colorGrey;
    public Color colorBlue;

    [Header("OTHER PART")]
    public GameObject barButtons;
    public Student student;
    public UIParentsSection uIParentsSection;
    public static UIStudentCardProfile lastCardSelected;

    public void SetUnselected()
    {
        border.color = colorGrey;
        checkmark.SetActive(false);
    }

    public void SetSelected()
    {
        border.color = colorGreen;
        checkmark.SetActive(true);

        //reseta a antiga/ativa para que não fique desbloqueada
        if(lastCardSelected != null && lastCardSelected != this && lastCardSelected.gameObject.activeInHierarchy)
        {
            lastCardSelected.SetUnselected();
        }

        lastCardSelected = this;
    }

    public void OnOver()
    {
        border.color = colorBlue;
        // While hovered, a checked card's checkmark turns blue as well, and OnExit restores both
        // to green.
        if (checkmark.activeInHierarchy)
        {
            imageCheckmark.color = colorBlue;
        }
        barButtons.SetActive(true);
    }

    public void OnExit()
    {
        if (checkmark.activeInHierarchy)
        {
            border.color = imageCheckmark.color = colorGreen;

        }
        else
        {
            border.color = colorGrey;
        }

        barButtons.SetActive(false);
    }

    public void OnTouchChoose()
    {
        // Each choice is written both to PlayerPrefs, which persists it, and to the matching
        // in-memory DataManager field.
        PlayerPrefs.SetString(DataManager.OPEN_CHILD_SET, student.childId.ToString());
        DataManager.OPEN_CHILD_SET_APP = student.childId.ToString();

        //A ideia dos courseManager é abrir a última que estava aberta fechada nessa sessão. 
        //Nesse caso estamos tratando de troca de usuário. Então, resetta os cursos para cada troca de user
        PlayerPrefs.SetString(DataManager.SCHOOL_LEVEL_SET, UIHeaderLevel.levelSelected);
        DataManager.SCHOOL_LEVEL_SET_APP = UIHeaderLevel.levelSelected;
        PlayerPrefs.SetString(DataManager.SCHOOL_COURSE_SET, UIHeaderCourse.courseSelected);
        DataManager.SCHOOL_COURSE_SET_APP = UIHeaderCourse.courseSelected;

        SetSelected();
        uIParentsSection.ResetStatusLevels();
        uIParentsSection.ResetStatusCourses();

        ChildrenManager.instance.currentStudent = student;
        uIParentsSection.profileAvatarSelected.SetInfoCurrentStudent(ChildrenManager.instance.currentStudent);

        ViewManager.instance.uIMain.RefreshUIMain();
    }

    public void OnTouchSee()
    {
        uIParentsSection.OpenWindowsInfoProfileModeSHOW(student);
        uIParentsSection.studentToDelete = student;//marca qual aluno está selecionado para deletar

        UIParentsSection.modeDelete = UIParentsSection.ModeDelete.STUDENT;
    }
}
