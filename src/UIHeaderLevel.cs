/*
 * Level header that expands and collapses the course headers listed in bannersCourses. Its
 * selected and open flags drive OnTouch. A touch on an unopened header selects it and shows its
 * courses, and a touch on a selected, open header hides them. After every touch the parents
 * section resets level statuses. Statics track the selected level id, the level marked for
 * deletion, and a list of passed levels with the last of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHeaderLevel : MonoBehaviour
{
    [Header("Name")]
    public Text textName;
    [HideInInspector]
    public Level levelInfo;
    [Header("Banner")]
    public Image banner;
    [Header("Arrow")]
    public Image arrowOpen;
    [Header("Trash")]
    public Image trashDelete;
    [Header("Pencil")]
    public Image pencilEdit;
    [Header("Color")]
    public Color blueUnselected;
    public Color blueSelected;
    public List<UIHeaderCourse> bannersCourses;

    public static string levelSelected;
    public static string levelToDelete;

    [HideInInspector]
    public UIParentsSection uIParentsSection;
    
    public bool isToAdd;
    public bool selected;
    public bool open;
    /// <summary>
    /// Holds a scheduled hide coroutine, and StopHide only acts while it is non-null.
    /// </summary>
    IEnumerator coroutine;

    public static List<UIHeaderLevel> levelsPassed;
    public static UIHeaderLevel lastLevelPassed;


    public void OnTouch()
    {
        // The first two branches act the same. A touch on an open but unselected header matches no
        // branch, so it changes nothing except the status reset.
        if (!selected && !open)
        {
            SetSelected();
            ShowCourses();
            
        }
        else if (selected && !open)
        {
            SetSelected();
            ShowCourses();
        }
        else if (selected && open)
        {
            HideCourses();
        }

        uIParentsSection.ResetStatusLevels();
    }

    public void OnTouchEditLevel()
    {
        uIParentsSection.levelToEdit = levelInfo;
        UIParentsSection.modeEdit = UIParentsSection.ModeEdit.LEVEL;
        uIParentsSection.uIWindowsCCL.SetModeEditLevel(levelInfo);
        //exibir
        uIParentsSection.ShowWindowsInfoCourseLevel();
    }

    public void OnTouchDeletedLevel()
    {
        levelToDelete = levelInfo.schoolLevelId.ToString();//marca qual nivel está selecionado para deletar
        uIParentsSection.levelToDelete = levelInfo; //marca qual nivel está selecionado para deletar
        UIParentsSection.modeDelete = UIParentsSection.ModeDelete.LEVEL;
        uIParentsSection.ShowWindowsConfirmationDelete();//parent > exibir janela de confirmação
    }
    
    public void OnOver()
    {
        // The edit and delete icons show on hover only for DIRECTOR users, and only when this
        // level is not the selected one. Ids are compared as strings.
        if(levelSelected != levelInfo.schoolLevelId.ToString() && DataManager.instance.openUser.parent.accessLevel == "DIRECTOR")//pode apagar o mesmo se nao tiver selecionado
        {
            trashDelete.gameObject.SetActive(true);
            pencilEdit.gameObject.SetActive(true);
        }
    }
    
    public void OnExit()
    {
        if (levelSelected != levelInfo.schoolLevelId.ToString() && DataManager.instance.openUser.parent.accessLevel == "DIRECTOR")
        {
            trashDelete.gameObject.SetActive(false);
            pencilEdit.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// levelsPassed must be set. Every passed level except lastLevelPassed is deselected, has its
    /// pending hide cancelled and is collapsed.
    /// </summary>
    public void ReviewLeveUnselecetedPassed()
    {    
        foreach (var item in levelsPassed)
        {
            if (item != lastLevelPassed)//se não for o último de todos
            {
                item.SetUnselected();
                item.StopHide();//se tiver hide agendado, parar
                item.HideCourses();
            }
        }
    }

    public void StopHide()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }


    /// <summary>
    /// Waits waitTime seconds of scaled time, then collapses the courses. For example, 2f hides
    /// them two seconds after the coroutine starts.
    /// </summary>
    public IEnumerator BeginHideCourses(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);//segundos
        HideCourses();
    }

    public void SetSelected()
    {
        // A chained assignment writes the id to both the section's levelOpened and the static
        // levelSelected.
        UIParentsSection.levelOpened = 
            levelSelected = levelInfo.schoolLevelId.ToString();
        selected = true;
        banner.color = blueSelected;
        textName.color = Color.white;
        open = true;
    }


    public void SetUnselected()
    {
        selected = false;
        banner.color = blueUnselected;
        textName.color = blueSelected;
        open = false;
    }

    public void HideCourses()
    {
        foreach (UIHeaderCourse item in bannersCourses)
        {
            item.gameObject.SetActive(false);
        }
        open = false;
        // Showing or hiding changes the list height, so the scroll content is resized afterwards.
        arrowOpen.gameObject.SetActive(false);
        uIParentsSection.ResizeContentScrollHierarchyLevelsCourses();
    }

    public void ShowCourses()
    {
        foreach (UIHeaderCourse item in bannersCourses)
        {
            item.gameObject.SetActive(true);
        }
        open = true;
        arrowOpen.gameObject.SetActive(true);
        trashDelete.gameObject.SetActive(false);
        pencilEdit.gameObject.SetActive(false);
        uIParentsSection.ResizeContentScrollHierarchyLevelsCourses();
    }
}
