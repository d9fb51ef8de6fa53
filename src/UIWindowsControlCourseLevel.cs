/*
 * Drives one dialog window used to add or rename a school level or course. A SetMode method fills
 * the texts, empties the name field and records the mode and action. ReviewTextInputField enables
 * the continue button once the name is not empty, and TouchButtonAdd routes to one of four API
 * calls by mode and action. Each call builds a DTO and sends it when a connection is found. On
 * success, CallGetSchool reloads the whole school, which stores and saves it, rebuilds the parents
 * section, hides the window and refreshes the main UI. The continue button's loader goes on before
 * a call and off on each outcome that ends it.
 */
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

public class UIWindowsControlCourseLevel : MonoBehaviour
{
    // INITIAL
    public CanvasGroup canvasGroup;
    /// <summary>
    /// The window rectangle that SetSizeUI resizes.
    /// </summary>
    public RectTransform rectWindows;

    // SECTION VARIABLES
    [Header("TEXT")]
    public Text textTitle;
    public Text textDescription;
    public Text textButton;

    [Header("uiInputFieldName")]
    public UIInputField uiInputFieldName;

    public UIButtonContinue uIButtonContinue;

    // RESPONSIVE
    private float wWindowsAP;
    /// <summary>
    /// Window size that SetSizeUI computes from the device width.
    /// </summary>
    private float hWindowsAP;
    private float wInputField;
    private float hInputField;

    /// <summary>
    /// Hidden in the Inspector, so it is set by code. The edit calls read levelToEdit and
    /// courseToEdit from it, and a successful reload rebuilds it.
    /// </summary>
    [HideInInspector]
    public UIParentsSection uIParentsSection;

    //mode:
    public ModeCase mode;
    public ModeAction action;

    /// <summary>
    /// Set only by SetModeEditCourse and sent as the course's level in CallEditCourse.
    /// </summary>
    private int levelId;
    /// <summary>
    /// Set only by SetModeAddCourse; TouchButtonAdd reads its schoolLevelId when adding a course,
    /// so that mode must be set first.
    /// </summary>
    private Level levelNewCourse;

    // CHGANGE SIZE UI
    public void SetSizeUI()
    {
        // Refreshes the stored device size before width and height are read.
        ViewManager.instance.ReviewSizeDevice();

        // w and h
        float w = DataManager.instance.width;
        float h = DataManager.instance.height;

        // Width is a quarter of the screen and height 90% of that: a 1200-wide screen gives a 300
        // by 270 window.
        wWindowsAP = w * 25 / 100;
        hWindowsAP = wWindowsAP * 90 / 100;

        rectWindows.sizeDelta = new Vector2(wWindowsAP, hWindowsAP);
    }

    //SET MODE COURSE
    public void SetModeAddCourse(Level level)
    {
        CleanInputsFields();

        textTitle.text = DataManager.instance.GetTextUI("ui_school_add_course");
        // The level's slug follows the description in double quotes.
        textDescription.text = DataManager.instance.GetTextUI("ui_school_add_course_desc") + " \"" + level.slug + "\"";
        uiInputFieldName.field.placeholder.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_school_name_course");
        textButton.text = DataManager.instance.GetTextUI("ui_add");


        // Kept so TouchButtonAdd can send this level's id as the new course's parent.
        levelNewCourse = level;
        mode = ModeCase.COURSE;
        action = ModeAction.ADD;
    }
    /// <summary>
    /// Readies the window to rename a course. Only cr's slug is shown here; the course sent later
    /// comes from uIParentsSection.courseToEdit, and levelId is sent as its level.
    /// </summary>
    public void SetModeEditCourse(Course cr, int levelId)
    {
        this.levelId = levelId;
        CleanInputsFields();
        textTitle.text = DataManager.instance.GetTextUI("ui_school_edit_course");
        textDescription.text = DataManager.instance.GetTextUI("ui_school_edit_course_name") + " \"" + cr.slug + "\"";
        uiInputFieldName.field.placeholder.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_school_name_course");
        textButton.text = DataManager.instance.GetTextUI("ui_save");

        mode = ModeCase.COURSE;
        action = ModeAction.EDIT;
    }

    //SET MODE LEVEL
    public void SetModeAddLevel()
    {
        CleanInputsFields();

        textTitle.text = DataManager.instance.GetTextUI("ui_school_add_level");
        textDescription.text = DataManager.instance.GetTextUI("ui_school_add_level_desc");
        uiInputFieldName.field.placeholder.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_school_name_level");
        textButton.text = DataManager.instance.GetTextUI("ui_add");


        // A new level needs only a name; the school id is taken from DataManager when the request
        // is built.
        mode = ModeCase.LEVEL;
        action = ModeAction.ADD;
    }
    /// <summary>
    /// Only lv's slug is shown; the level CallEditLevel sends comes from
    /// uIParentsSection.levelToEdit.
    /// </summary>
    public void SetModeEditLevel(Level lv)
    {
        CleanInputsFields();

        textTitle.text = DataManager.instance.GetTextUI("ui_school_edit_level");
        textDescription.text = DataManager.instance.GetTextUI("ui_school_edit_level_name") + " \"" + lv.slug + "\"";
        uiInputFieldName.field.placeholder.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_school_name_level");
        textButton.text = DataManager.instance.GetTextUI("ui_save");

        mode = ModeCase.LEVEL;
        action = ModeAction.EDIT;
    }

    // REVIEW INPUT FIELD
    public void ReviewTextInputField()
    {
        // A name of one or more characters marks the field ready and valid and enables the button;
        // an empty field is shown as incomplete and disables the button.
        InputField field = uiInputFieldName.field;

        //Name
        if (field.text.Length >= 1)
        {
            uiInputFieldName.ready = true;
            uiInputFieldName.SetValidateMode();
            uIButtonContinue.EnableButtonContinue();
        }
        else if (field.text.Length >= 0 && field.text.Length < 1)
        {
            uiInputFieldName.SetIncompletedMode();

            uiInputFieldName.ready = false;
            uIButtonContinue.DisableButtonContinue();
        }
        else
        {
            uiInputFieldName.ready = false;
            uIButtonContinue.DisableButtonContinue();
        }
    }

    //TOUCH BUTTON ADD
    public void TouchButtonAdd()
    {
        // The field text is sent as it stands. Mode and action come from the last SetMode call; a
        // pair that matches none of the four branches sends nothing.
        if (action.Equals(ModeAction.ADD))
        {
            if (mode.Equals(ModeCase.COURSE)) CallAddCourse(uiInputFieldName.field.text, levelNewCourse.schoolLevelId);
            else if (mode.Equals(ModeCase.LEVEL)) CallAddLevel(uiInputFieldName.field.text);
        }
        else if (action.Equals(ModeAction.EDIT))
        {
            if (mode.Equals(ModeCase.COURSE)) CallEditCourse(uiInputFieldName.field.text);
            else if (mode.Equals(ModeCase.LEVEL)) CallEditLevel(uiInputFieldName.field.text);
        }
    }

    // CALL EDIT LEVEL
    public void CallEditLevel(string nameLevel)
    {
        // The loader stays on until the school reload succeeds or a failure path turns it off.
        uIButtonContinue.EnableLoader(true);

        // Carries the new name with the level id from levelToEdit and the school id from
        // DataManager.
        SchoolLevelDTO3 data = new SchoolLevelDTO3();
        data.slug = nameLevel;
        data.schoolLevelId = uIParentsSection.levelToEdit.schoolLevelId;
        data.school = new SchoolDTOMinimal();
        data.school.schoolId = DataManager.instance.school.schoolId;

        // Without a connection, nothing is sent; a need-internet message shows and the loader goes
        // off. Edits use the POST calls and additions the PUT calls.
        if (DataManager.instance.CheckInternetFast())
        {
            //APICHILD POST
            DataManager.instance.apiSchool.POST_Level(data,
            (string s) => { // SUCCESS
                // The window closes only after the following school reload succeeds, not on this
                // response.
                Debug.Log("<api><school> - DONE EDIT LEVEL");
                //Call Get
                CallGetSchool();

                DataManager.instance.LogEvent("teachers_section", "action", "edit_level", 1);

            },
                (long errorCode, string msg) => { // ERROR
                    Debug.LogError("<api><school> - ERROR - General");
                    uIButtonContinue.EnableLoader(false);

                    // Code 0 shows a general error banner, 401 opens the expired-session window
                    // and 503 the maintenance window. Any other code is only logged. In every case
                    // the loader is off and the window stays open for another try.
                    if (errorCode == 0)
                    {
                        ViewManager.instance.bannerCompanion.ShowErrorMessage();
                    }
                    else if (errorCode == 401) // 401 - ERROR TOKEN EXPIRED
                    {
                        ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                    }
                    else if (errorCode == 503)
                    {
                        ViewManager.instance.ShowWindowMaintenance(true);
                    }
                    else
                    {
                        Debug.LogError("<api> - ERROR - General");
                    }
                });
        }
        else
        {
            ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            uIButtonContinue.EnableLoader(false);
        }
    }

    // CALL ADD LEVEL
    public void CallAddLevel(string nameLevel)
    {
        uIButtonContinue.EnableLoader(true);

        // A new level carries no level id, only its name and the school id.
        SchoolLevelDTO2 data = new SchoolLevelDTO2();
        data.slug = nameLevel;
        data.school = new SchoolDTOMinimal();
        data.school.schoolId = DataManager.instance.school.schoolId;

        if (DataManager.instance.CheckInternetFast())
        {
            //APICHILD PUT
            DataManager.instance.apiSchool.PUT_Level(data,
            (string s) => { // SUCCESS
                Debug.Log("<api><school> - DONE ADD LEVEL");
                //Call Get
                CallGetSchool();

                DataManager.instance.LogEvent("teachers_section", "action", "add_level", 1);

            },
                (long errorCode, string msg) => { // ERROR
                    // Same error handling as the level edit.
                    Debug.LogError("<api><school> - ERROR - General");
                    uIButtonContinue.EnableLoader(false);

                    if (errorCode == 0)
                    {
                        ViewManager.instance.bannerCompanion.ShowErrorMessage();
                    }
                    else if (errorCode == 401) // 401 - ERROR TOKEN EXPIRED
                    {
                        ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                    }
                    else if (errorCode == 503)
                    {
                        ViewManager.instance.ShowWindowMaintenance(true);
                    }
                    else
                    {
                        Debug.LogError("<api> - ERROR - General");
                    }
                });
        }
        else
        {
            ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            uIButtonContinue.EnableLoader(false);
        }
    }

    // CALL EDIT COURSE
    public void CallEditCourse(string nameCourse)
    {
        uIButtonContinue.EnableLoader(true);

        // Only the level id is set on the nested level, and its school stays null, unlike in
        // CallAddCourse.
        SchoolCourseDTO2 data = new SchoolCourseDTO2();

        data.schoolLevel = new SchoolLevelDTO();
        data.schoolLevel.schoolLevelId = levelId;

        // The course to rename comes from uIParentsSection.courseToEdit, while the level id is the
        // one stored by SetModeEditCourse.
        data.courseId = uIParentsSection.courseToEdit.courseId;
        data.slug = nameCourse;

        if (DataManager.instance.CheckInternetFast())
        {
            //APICHILD POST
            DataManager.instance.apiSchool.POST_Course(data,
            (string s) => { // SUCCESS
                Debug.Log("<api><school> - DONE EDIT COURSE");
                //Call Get
                CallGetSchool();

                DataManager.instance.LogEvent("teachers_section", "action", "edit_course", 1);

            },
                (long errorCode, string msg) => { // ERROR
                    // Same error handling as the level edit.
                    Debug.LogError("<api><school> - ERROR - General");
                    uIButtonContinue.EnableLoader(false);

                    if (errorCode == 0)
                    {
                        ViewManager.instance.bannerCompanion.ShowErrorMessage();
                    }
                    else if (errorCode == 401) // 401 - ERROR TOKEN EXPIRED
                    {
                        ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                    }
                    else if (errorCode == 503)
                    {
                        ViewManager.instance.ShowWindowMaintenance(true);
                    }
                    else
                    {
                        Debug.LogError("<api> - ERROR - General");
                    }
                });
        }
        else
        {
            ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            uIButtonContinue.EnableLoader(false);
        }
    }

    // CALL ADD COURSE
    public void CallAddCourse(string nameCourse, int levelId)
    {
        uIButtonContinue.EnableLoader(true);

        // Nests the school id inside the level, so the new course names both its level and its
        // school.
        SchoolCourseDTO data = new SchoolCourseDTO();
        data.slug = nameCourse;

        data.schoolLevel = new SchoolLevelDTO();
        // Here levelId is the parameter, passed from levelNewCourse, not the field that
        // SetModeEditCourse sets.
        data.schoolLevel.schoolLevelId = levelId;
        data.schoolLevel.school = new SchoolDTOMinimal();
        data.schoolLevel.school.schoolId = DataManager.instance.school.schoolId;

        if (DataManager.instance.CheckInternetFast())
        {
            //APICHILD PUT
            DataManager.instance.apiSchool.PUT_Course(data,
            (string s) => { // SUCCESS
                Debug.Log("<api><school> - DONE ADD COURSE");
                //Call Get
                CallGetSchool();

                DataManager.instance.LogEvent("teachers_section", "action", "add_course", 1);

            },
                (long errorCode, string msg) => { // ERROR
                    // Same error handling as the level edit.
                    Debug.LogError("<api><school> - ERROR - General");
                    uIButtonContinue.EnableLoader(false);

                    if (errorCode == 0)
                    {
                        ViewManager.instance.bannerCompanion.ShowErrorMessage();
                    }
                    else if (errorCode == 401) // 401 - ERROR TOKEN EXPIRED
                    {
                        ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                    }
                    else if (errorCode == 503)
                    {
                        ViewManager.instance.ShowWindowMaintenance(true);
                    }
                    else
                    {
                        Debug.LogError("<api> - ERROR - General");
                    }
                });
        }
        else
        {
            ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            uIButtonContinue.EnableLoader(false);
        }
    }

    // CALL GET SCHOOL
    public void CallGetSchool()
    {
        // Reloads the full school after any add or edit so the local copy matches the server.
        if (DataManager.instance.CheckInternetFast())
        {
            DataManager.instance.apiSchool.GET_School((School data) =>
            { // SUCCESS
                Debug.Log("<api> - DONE GET SCHOOL");
                // Stored and saved before the rebuild, so the rebuilt section shows the change.
                DataManager.instance.school = data;
                DataManager.instance.SaveSchoolData();
                // Rebuild, hide, clear, loader off and main refresh all happen only on success.
                uIParentsSection.BuildProfilesSection(true);
                HideWindow();
                CleanInputsFields();
                uIButtonContinue.EnableLoader(false);
                ViewManager.instance.uIMain.RefreshUIMain();
            },
            (long errorCode, string msg) =>
            { // ERROR
                uIButtonContinue.EnableLoader(false);

                // Unlike the four add and edit calls, a 503 here is only logged.
                if (errorCode == 0)
                {
                    ViewManager.instance.bannerCompanion.ShowErrorMessage();
                }
                else if (errorCode == 401) // 401 - ERROR TOKEN EXPIRED
                {
                    ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                }
                else
                {
                    Debug.LogError("<api> - ERROR - General");
                }
            });
        }
        else
        {
            ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            uIButtonContinue.EnableLoader(false);
        }
    }

    //CleanInputsFields
    private void CleanInputsFields()
    {
        uiInputFieldName.field.text = "";
    }

    //HIDE WINDOW
    private void HideWindow()
    {
        // The fade takes half a second, but clicks and interaction are blocked at once so the
        // window can't be tapped while it fades.
        StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(canvasGroup, .5f));
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
    }


    /// <summary>
    /// Whether the window creates a new entry or renames an existing one.
    /// </summary>
    public enum ModeAction
    {
        EDIT = 0,
        ADD = 1
    }

    /// <summary>
    /// Whether the entry is a course or a level.
    /// </summary>
    public enum ModeCase
    {
        COURSE = 0,
        LEVEL = 1
    }
}
