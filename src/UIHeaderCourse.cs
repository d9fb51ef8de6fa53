/*
 * Course row in the parents-section hierarchy, nested under its level header, levelOwner. Touching
 * it records the course in statics, selects the course and keeps its level shown, then asks the
 * parents section to reset statuses. It then rebuilds the student cards for that level and course,
 * by names or by ages depending on a static flag. The edit and delete buttons hand the course to
 * the parents section, set the static mode and open the matching window. Those buttons appear on
 * hover only for users whose access level is DIRECTOR.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeaderCourse : MonoBehaviour
{
    [Header("Name")]
    public Text textName;
    [HideInInspector]
    public Course courseInfo;

    [Header("Banner")]
    public Image banner;
    [Header("Arrow")]
    public Image arrow;
    [Header("Trash")]
    public Image trashDelete;
    [Header("Pencil")]
    public Image pencilEdit;
    [Header("Color")]
    public Color greenUnselected;
    public Color greenSelected;

    public UIHeaderLevel levelOwner;
    /// <summary>
    /// Statics shared by every course header: the course last opened for loading questions, the
    /// course shown as selected, and the course marked for deletion.
    /// </summary>
    public static string courseCurrentOpen;
    public static string courseSelected;
    public static string courseToDelete;
    [HideInInspector]
    public UIParentsSection uIParentsSection;

    public bool isToAdd;

    public void OnTouch()
    {
        courseCurrentOpen = courseInfo.courseId;//questão do curso atual acessado, para questão de qual curso mostrar na hora que busca as questões do banco de dados

        // If the owning level is not selected, any pending hide coroutine on it is cancelled so
        // its course list stays visible.
        if (!levelOwner.selected)
        {
            levelOwner.StopHide();
        }

        SetSelected();

        // Keeps the level selection in step with this course, so later readers of levelSelected,
        // such as the student card choice, see the matching level id string.
        UIHeaderLevel.levelSelected = levelOwner.levelInfo.schoolLevelId.ToString();

        uIParentsSection.ResetStatusLevels();
        uIParentsSection.ResetStatusCourses();

        

        if (UIParentsSection.buildCardsByName)
        {
            uIParentsSection.BuildByNames(levelOwner.levelInfo.schoolLevelId.ToString(), courseInfo.courseId);
        }
        else
        {
            uIParentsSection.BuildByAges(levelOwner.levelInfo.schoolLevelId.ToString(), courseInfo.courseId);
        }
    }

    public void OnTouchEditCourse()
    {
        uIParentsSection.courseToEdit = courseInfo;
        UIParentsSection.modeEdit = UIParentsSection.ModeEdit.COURSE;
        uIParentsSection.uIWindowsCCL.SetModeEditCourse(courseInfo, levelOwner.levelInfo.schoolLevelId);

        //exibir
        uIParentsSection.ShowWindowsInfoCourseLevel();
    }

    public void OnTouchDeletedCourse()
    {
        courseToDelete = courseInfo.courseId;//marca qual curso está selecionado para deletar
        uIParentsSection.courseToDelete = courseInfo;
        UIParentsSection.modeDelete = UIParentsSection.ModeDelete.COURSE;
        uIParentsSection.ShowWindowsConfirmationDelete();
    }

    public void OnOver()
    {
        if (DataManager.instance.openUser.parent.accessLevel == "DIRECTOR")
        {
            trashDelete.gameObject.SetActive(true);
            pencilEdit.gameObject.SetActive(true);
        }
    }

    public void OnExit()
    {
        if (DataManager.instance.openUser.parent.accessLevel == "DIRECTOR")
        {
            trashDelete.gameObject.SetActive(false);
            pencilEdit.gameObject.SetActive(false);
        }
    }

    public void SetSelected()
    {
        // A chained assignment writes the course id to both the section-wide courseOpened and the
        // static courseSelected.
        UIParentsSection.courseOpened = courseSelected = courseInfo.courseId;
        banner.color = greenSelected;
        textName.color = Color.white;
        // The arrow is optional, and the null check lets headers without one use this method.
        if (arrow != null)
        {
            arrow.color = greenSelected;
        }

        trashDelete.color = Color.white;
        pencilEdit.color = Color.white;
    }

    public void SetUnselected()
    {
        banner.color = greenUnselected;
        textName.color = greenSelected;

        trashDelete.color = greenSelected;
        pencilEdit.color = greenSelected;

        if (arrow != null)
        {
            arrow.color = greenUnselected;
        }
    }
}
