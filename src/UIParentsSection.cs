/*
 * Tabs are CanvasGroups switched by SetSection, which sets alpha, raycast blocking and
 * interactivity together, so a hidden tab neither shows nor takes touches. Child, parent and
 * logout calls follow one shape: an API object builds the request, and a WFR_ coroutine started
 * here sends it and hands back an int code. Any code other than ResultCode.Done goes to
 * ReviewCodeError. The school and school-logout calls take a success delegate and an error
 * delegate instead. Static fields keep the school view's state (open level and course, card order,
 * delete target) across rebuilds of the tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The parents' area behind the adult gate: the progress, profiles and account tabs. Profiles pick the
/// child who plays on the children's cards, edit the current child (age, colour, goals) or add one; in
/// school mode they list the levels, courses and students. The account tab edits the parent's profile,
/// logs out and deletes the account. Every change goes to the server through the game's API classes and
/// comes back into DataManager's data.
/// </summary>
public class UIParentsSection : MonoBehaviour
{
    public enum ModeEdit { COURSE, LEVEL }
    public enum ModeDelete { COURSE, LEVEL, STUDENT }

    public static ModeEdit modeEdit;
    /// <summary>
    /// TouchConfirmDelete reads this to choose which of courseToDelete, levelToDelete or
    /// studentToDelete goes to the server.
    /// </summary>
    public static ModeDelete modeDelete;
    /// <summary>
    /// With levelOpened, this names the course whose student cards BuildProfilesSection rebuilds.
    /// The cards are built only when both are non-empty.
    /// </summary>
    public static string courseOpened;
    public static string levelOpened;
    /// <summary>
    /// Holds the last sort BuildByNames or BuildByAges used, so a rebuild keeps the chosen order.
    /// It starts as by name.
    /// </summary>
    public static bool buildCardsByName = true;

    [Header("SECTIONS")]
    public CanvasGroup progressSection;
    public CanvasGroup profilesSection;
    public CanvasGroup accountSection;
    public CanvasGroup canvasAccountHelpInfo;

    [Header("CHILD PROFILE")]
    public bool ageChildSelected;
    public int ageChild;
    public List<UIAgeOption> ageOptions = new List<UIAgeOption>();
    public List<UIColorOption> colorOptions = new List<UIColorOption>();
    public Color colorSelected;
    public bool colorReady;
    public List<string> goalsSelected = new List<string>();
    public UIButtonContinue buttonSaveChild;
    public UIProfileAvatarSelected profileAvatarSelected;
    public List<UIChildCardProfile> childCards = new List<UIChildCardProfile>();

    [Header("ACCOUNT")]
    public List<UIAccountField> accountFields = new List<UIAccountField>();
    public API_Account apiAccount;

    [Header("SCHOOL")]
    public UIWindowsControlCourseLevel uIWindowsCCL;
    public UIWindowsConfirmationDelete uIWindowsConfirmationDelete;
    public CanvasGroup canvasWindowsConfirmationDelete;
    public RectTransform contentHierarchyLevelsCourses;
    public RectTransform contentCards;
    public UIHeaderLevel prefabHeaderLevel;
    public UIHeaderCourse prefabHeaderCourse;
    public UIStudentCardProfile prefabStudentCard;
    public Course courseToEdit;
    public Course courseToDelete;
    public Level levelToEdit;
    public Level levelToDelete;
    public Student studentToDelete;

    #region SECTIONS
    public void ShowProgressSection(bool show)
    {
        // Each Show method turns its own tab on or off and always turns the other two off, so
        // passing false hides all three.
        SetSection(progressSection, show);
        SetSection(profilesSection, false);
        SetSection(accountSection, false);
    }

    public void ShowProfilesSection(bool show)
    {
        SetSection(profilesSection, show);
        SetSection(progressSection, false);
        SetSection(accountSection, false);
        // Gets the same flag, so hiding the tab builds nothing.
        BuildProfilesSection(show);
    }

    public void ShowAccountSection(bool show)
    {
        SetSection(accountSection, show);
        SetSection(progressSection, false);
        SetSection(profilesSection, false);
        // The fields are refilled from the stored parent each time the tab opens.
        if (show)
            LoadParentFields();
    }

    void SetSection(CanvasGroup section, bool show)
    {
        section.alpha = show ? 1 : 0;
        section.blocksRaycasts = show;
        section.interactable = show;
    }

    public void HideAccountHelpInfo()
    {
        SetSection(canvasAccountHelpInfo, false);
    }

    public void SetNormalStatusFields()
    {
        foreach (UIAccountField field in accountFields)
            field.TouchReady();
    }
    #endregion

    #region CHILD PROFILE
    public void ReviewAgeChild()
    {
        ReviewChildReady();
    }

    public void ResetColorOptions(bool initial)
    {
        foreach (UIColorOption option in colorOptions)
            option.DisableCheckmark();
        // Passing initial as true also clears the colour choice. Passing false only removes the
        // checkmarks and leaves colorReady as it was.
        colorReady = !initial && colorReady;
    }

    public void ReviewColorChild()
    {
        ReviewChildReady();
    }

    public void ReviewGoalsChild()
    {
        ReviewChildReady();
    }

    /// <summary>A child can be saved once it has an age, a colour and at least one goal.</summary>
    void ReviewChildReady()
    {
        if (ageChildSelected && colorReady && goalsSelected.Count > 0)
            buttonSaveChild.EnableButtonContinue();
        else
            buttonSaveChild.DisableButtonContinue();
    }

    /// <summary>Fills the profile fields from the child being edited.</summary>
    void LoadChildFields(OpenChild child)
    {
        ageChild = child.age;
        // An age of 0 counts as not chosen, which keeps the save button disabled until an age is
        // picked.
        ageChildSelected = child.age > 0;
        // colorAvatar is kept as hex without the leading '#', which is added here for parsing.
        // SetChildFields writes it back the same way, as six RGB digits with no alpha.
        ColorUtility.TryParseHtmlString("#" + child.colorAvatar, out colorSelected);
        colorReady = !string.IsNullOrEmpty(child.colorAvatar);
        // A new list, so the goals of a child shown earlier do not carry over.
        goalsSelected = new List<string>();
        if (child.childPreferences != null)
            foreach (ChildPreference preference in child.childPreferences)
                goalsSelected.Add(preference.intelligence.slug);
    }

    /// <summary>Writes the profile fields into the child and its preferences.</summary>
    void SetChildFields(OpenChild child)
    {
        child.age = ageChild;
        child.colorAvatar = ColorUtility.ToHtmlStringRGB(colorSelected);
        child.childPreferences = new List<ChildPreference>();
        // Preferences are rebuilt from the full list of intelligences. A slug that is not in that
        // list is dropped, and the order follows that list rather than the order of selection.
        foreach (Intelligence intelligence in DataManager.instance.GetInfoBaseIntelligences())
        {
            if (goalsSelected.Contains(intelligence.slug))
            {
                ChildPreference preference = new ChildPreference();
                preference.intelligence = intelligence;
                child.childPreferences.Add(preference);
            }
        }
    }

    /// <summary>One card per child of the parent; the cards left over are hidden.</summary>
    void BuildChildCards()
    {
        List<OpenChild> children = DataManager.instance.openUser.parent.children;
        for (int i = 0; i < childCards.Count; i++)
        {
            // Cards beyond the number of children are hidden. Children beyond the number of cards
            // get no card.
            childCards[i].gameObject.SetActive(i < children.Count);
            if (i < children.Count)
                childCards[i].SetChild(children[i], this);
        }
    }

    /// <summary>The child picked on its card plays from now on with its own pet and colour, as ChildrenManager.SetFirstOpenChildUser opens the first.</summary>
    public void ChooseChild(OpenChild child)
    {
        string childId = child.childId.ToString();
        // The choice is kept both in PlayerPrefs, which persists, and in
        // DataManager.OPEN_CHILD_SET_APP for this run.
        PlayerPrefs.SetString(DataManager.OPEN_CHILD_SET, childId);
        DataManager.OPEN_CHILD_SET_APP = childId;
        ChildrenManager.instance.currentOpenChild = child;
        ChildrenManager.instance.SetOpenPetActived();
        FindObjectOfType<UIMenuHousesSwipe>().Set3DPetSelected();
        DataManager.instance.LoadPetCatalog();
        LoadChildFields(child);
        FindObjectOfType<UIMenuHouses>().avatarProfileInMenu.SetBodyColorByHexa(child.colorAvatar);
        ViewManager.instance.uIMain.RefreshUIMain();
    }

    /// <summary>Saves the edited profile of the current child (PUT /child).</summary>
    public void TouchSaveChild()
    {
        // The current child is replaced only in ChildSent, with the server's version, once the
        // code is Done.
        OpenChild child = new OpenChild(ChildrenManager.instance.currentOpenChild);
        SetChildFields(child);
        SendChild(DataManager.instance.apiChild.PUT_Child(child, DataManager.instance.openUser.parent.parentId), false);
    }

    /// <summary>Adds a new child with the profile fields (POST /child).</summary>
    public void TouchAddChild(string name)
    {
        // At LIMIT_CHILDREN the add is refused with the error banner before any request is built.
        if (DataManager.instance.openUser.parent.children.Count >= DataManager.LIMIT_CHILDREN)
        {
            ViewManager.instance.bannerCompanion.ShowErrorMessage();
            return;
        }
        OpenChild child = new OpenChild();
        child.name = name;
        child.primaryLanguage = DataManager.instance.openUser.parent.language;
        child.secondaryLanguage = DataManager.instance.openUser.parent.secondaryLanguage;
        SetChildFields(child);
        SendChild(DataManager.instance.apiChild.POST_Child(child, DataManager.instance.openUser.parent.parentId), true);
    }

    void SendChild(UnityWebRequest request, bool added)
    {
        buttonSaveChild.EnableLoader(true);
        // Both paths report to ChildSent with the same added flag, which decides whether the
        // returned child becomes the current one.
        StartCoroutine(added ? DataManager.instance.apiChild.WFR_POST_Child(request, (int code) => ChildSent(code, added))
                             : DataManager.instance.apiChild.WFR_PUT_Child(request, (int code) => ChildSent(code, added)));
    }

    void ChildSent(int code, bool added)
    {
        buttonSaveChild.EnableLoader(false);
        // The loader is already off, and on failure nothing local changes.
        if (code != ResultCode.Done)
        {
            ReviewCodeError(code);
            return;
        }
        List<OpenChild> children = DataManager.instance.openUser.parent.children;
        // The child the server returned is matched by childId. An existing entry is replaced in
        // place, otherwise it is appended, so saving the same child again adds no second entry.
        int index = children.FindIndex(c => c.childId == API_Child.childParse.childId);
        if (index >= 0)
            children[index] = API_Child.childParse;
        else
            children.Add(API_Child.childParse);
        // Only an edit makes the returned child current. An added child is listed, but the player
        // goes on as the child chosen before.
        if (!added)
        {
            ChildrenManager.instance.currentOpenChild = API_Child.childParse;
            // The child's companion, shown in the houses menu, takes the colour and keeps it in the child's avatar profile.
            FindObjectOfType<UIMenuHouses>().avatarProfileInMenu.SetBodyColorByHexa(API_Child.childParse.colorAvatar);
        }
        // Written to disk only after the server accepted the change.
        DataManager.instance.SaveOpenUserData();
        ViewManager.instance.uIMain.RefreshUIMain();
    }
    #endregion

    #region ACCOUNT
    /// <summary>The account tab's fields show the parent's names and birth year.</summary>
    void LoadParentFields()
    {
        Parent parent = DataManager.instance.openUser.parent;
        foreach (UIAccountField field in accountFields)
        {
            field.parentsSection = this;
            if (field.typeField == UIAccountField.TypeAccountField.FN)
                field.SetText(parent.firstName);
            else if (field.typeField == UIAccountField.TypeAccountField.LN)
                field.SetText(parent.lastName);
            else if (field.typeField == UIAccountField.TypeAccountField.AGE)
                field.SetText(parent.yearOfBirth.ToString());
        }
    }

    string AccountFieldText(UIAccountField.TypeAccountField type)
    {
        // Each of FN, LN and AGE needs a field in accountFields, since Find gives null when none
        // matches.
        return accountFields.Find(field => field.typeField == type).nameInitialCompleted;
    }

    /// <summary>The account tab's save button: the fields' texts, edited or not, as the parent's profile.</summary>
    public void TouchSaveParent()
    {
        SetNormalStatusFields();
        // int.Parse throws on a year that is empty or not a number, before anything is sent.
        TouchSaveParent(AccountFieldText(UIAccountField.TypeAccountField.FN), AccountFieldText(UIAccountField.TypeAccountField.LN),
            int.Parse(AccountFieldText(UIAccountField.TypeAccountField.AGE)));
    }

    /// <summary>Saves the parent's edited profile (POST /parent).</summary>
    public void TouchSaveParent(string firstName, string lastName, int yearOfBirth)
    {
        Parent parent = DataManager.instance.openUser.parent;
        // The stored parent takes the new values at once. SaveOpenUserData writes them to disk
        // only when the server answers Done.
        parent.firstName = firstName;
        parent.lastName = lastName;
        parent.yearOfBirth = yearOfBirth;
        StartCoroutine(DataManager.instance.apiParent.WFR_POST_Parent(DataManager.instance.apiParent.POST_Parent(parent), (int code) =>
        {
            if (code == ResultCode.Done)
                DataManager.instance.SaveOpenUserData();
            else
                ReviewCodeError(code);
        }));
    }

    /// <summary>Logs out on the server, then locally; the login screen follows either way.</summary>
    public void TouchLogout()
    {
        // School accounts log out through API_Account and others through the parent API. Success
        // and error alike lead to the login screen.
        if (DataManager.instance.FromSchool())
            apiAccount.POST_User_Logout((string msg) => ViewManager.instance.GoToLogin(), (long code, string msg) => ViewManager.instance.GoToLogin());
        else
            StartCoroutine(DataManager.instance.apiParent.WFR_POST_Parent_Logout(DataManager.instance.apiParent.POST_Parent_Logout(), (int code) => ViewManager.instance.GoToLogin()));
    }

    /// <summary>Deletes the parent's account (DELETE /parent); only then the game logs out.</summary>
    public void TouchDeleteAccount()
    {
        StartCoroutine(DataManager.instance.apiParent.WFR_DELETE_Parent(DataManager.instance.apiParent.DELETE_Parent(), (int code) =>
        {
            if (code == ResultCode.Done)
                ViewManager.instance.GoToLogin();
            else
                ReviewCodeError(code);
        }));
    }

    void ReviewCodeError(int code)
    {
        // ResultCode.AccessTokenExpired (41) opens the expired-session window and Maintenance
        // (503) the maintenance window. Any other code shows the companion's error banner.
        if (code == ResultCode.AccessTokenExpired)
            ViewManager.instance.ShowWindowAdviceExpiredSession(true);
        else if (code == ResultCode.Maintenance)
            ViewManager.instance.ShowWindowMaintenance(true);
        else
            ViewManager.instance.bannerCompanion.ShowErrorMessage();
    }
    #endregion

    #region SCHOOL
    public void ShowWindowsInfoCourseLevel()
    {
        uIWindowsCCL.canvasGroup.alpha = 1;
        uIWindowsCCL.canvasGroup.blocksRaycasts = true;
        uIWindowsCCL.canvasGroup.interactable = true;
    }

    public void ShowWindowsConfirmationDelete()
    {
        uIWindowsConfirmationDelete.HideLoader();
        SetSection(canvasWindowsConfirmationDelete, true);
    }

    public void HideWindowsConfirmationDelete()
    {
        SetSection(canvasWindowsConfirmationDelete, false);
    }

    /// <summary>Deletes what modeDelete names, then reloads the school.</summary>
    public void TouchConfirmDelete()
    {
        uIWindowsConfirmationDelete.ShowLoader();
        // On success the confirmation window closes and the school is requested again through
        // CallGetSchool.
        System.Action<string> done = (string msg) =>
        {
            HideWindowsConfirmationDelete();
            uIWindowsCCL.CallGetSchool();
        };
        System.Action<long, string> error = (long code, string msg) =>
        {
            uIWindowsConfirmationDelete.HideLoader();
            // An HTTP 401 from the school API is treated as an expired token. Any other status
            // goes through unchanged, so 503 shows maintenance.
            ReviewCodeError(code == 401 ? ResultCode.AccessTokenExpired : (int)code);
        };
        switch (modeDelete)
        {
            case ModeDelete.COURSE:
                DataManager.instance.apiSchool.DELETE_Course(courseToDelete, done, error);
                break;
            case ModeDelete.LEVEL:
                DataManager.instance.apiSchool.DELETE_Level(levelToDelete, done, error);
                break;
            case ModeDelete.STUDENT:
                DataManager.instance.apiSchool.DELETE_Student(studentToDelete, done, error);
                break;
        }
    }

    public void ResetStatusLevels()
    {
        foreach (UIHeaderLevel header in contentHierarchyLevelsCourses.GetComponentsInChildren<UIHeaderLevel>())
            header.selected = false;
    }

    public void ResetStatusCourses()
    {
        // Clears the static selected-course id that every course header shares.
        UIHeaderCourse.courseSelected = "";
    }

    public void ResizeContentScrollHierarchyLevelsCourses()
    {
        // The height is the sum of the active children's heights, so the scroll content fits the
        // headers now showing. For example, three active headers of 80 give 240, and the width is
        // kept.
        float height = 0;
        foreach (RectTransform child in contentHierarchyLevelsCourses)
            if (child.gameObject.activeSelf)
                height += child.rect.height;
        contentHierarchyLevelsCourses.sizeDelta = new Vector2(contentHierarchyLevelsCourses.sizeDelta.x, height);
    }

    /// <summary>
    /// Builds the profiles tab: the current child's fields, and in school mode the levels with their
    /// courses and the cards of the course opened.
    /// </summary>
    public void BuildProfilesSection(bool show)
    {
        if (!show)
            return;
        // Outside school mode only the child fields and cards are filled, and the level hierarchy
        // is left as it is.
        if (!DataManager.schoolMode)
        {
            LoadChildFields(ChildrenManager.instance.currentOpenChild);
            BuildChildCards();
            return;
        }
        // Headers are destroyed and created anew on every build, so they follow the current school
        // data.
        ViewManager.instance.DestroyChilds(contentHierarchyLevelsCourses.gameObject);
        foreach (Level level in DataManager.instance.school.levels)
        {
            UIHeaderLevel header = Instantiate(prefabHeaderLevel, contentHierarchyLevelsCourses);
            header.levelInfo = level;
            header.textName.text = level.slug;
            header.uIParentsSection = this;
            header.bannersCourses = new List<UIHeaderCourse>();
            foreach (Course course in level.courses)
            {
                // Course banners are siblings of their level header in the same content, placed
                // right after it. The header reaches them through bannersCourses.
                UIHeaderCourse banner = Instantiate(prefabHeaderCourse, contentHierarchyLevelsCourses);
                banner.courseInfo = course;
                banner.textName.text = course.slug;
                banner.levelOwner = header;
                banner.uIParentsSection = this;
                header.bannersCourses.Add(banner);
            }
        }
        ResizeContentScrollHierarchyLevelsCourses();
        // Cards are rebuilt only when a level and a course were opened before, with the sort last
        // chosen.
        if (!string.IsNullOrEmpty(levelOpened) && !string.IsNullOrEmpty(courseOpened))
        {
            if (buildCardsByName)
                BuildByNames(levelOpened, courseOpened);
            else
                BuildByAges(levelOpened, courseOpened);
        }
    }

    public void BuildByNames(string levelId, string courseId)
    {
        buildCardsByName = true;
        List<Student> students = GetStudents(levelId, courseId);
        // Compared case-insensitively in the current culture, so "ana" and "Bea" come before
        // "carlos".
        students.Sort((a, b) => string.Compare(a.name, b.name, System.StringComparison.CurrentCultureIgnoreCase));
        BuildCards(students);
    }

    public void BuildByAges(string levelId, string courseId)
    {
        buildCardsByName = false;
        List<Student> students = GetStudents(levelId, courseId);
        // Ascending by age. List.Sort is not stable, so students of the same age may come out in
        // any order.
        students.Sort((a, b) => a.age.CompareTo(b.age));
        BuildCards(students);
    }

    List<Student> GetStudents(string levelId, string courseId)
    {
        // levelId is matched against the level's schoolLevelId as text and courseId directly. The
        // first match wins, and no match gives an empty list, so no cards are built.
        foreach (Level level in DataManager.instance.school.levels)
            if (level.schoolLevelId.ToString() == levelId)
                foreach (Course course in level.courses)
                    if (course.courseId == courseId)
                        return new List<Student>(course.children);
        return new List<Student>();
    }

    void BuildCards(List<Student> students)
    {
        // Old cards are cleared first, so only the newly sorted set shows.
        ViewManager.instance.DestroyChilds(contentCards.gameObject);
        foreach (Student student in students)
        {
            UIStudentCardProfile card = Instantiate(prefabStudentCard, contentCards);
            card.student = student;
            card.uIParentsSection = this;
            card.name.text = student.name;
            card.age.text = student.age.ToString();
            card.avatar.SetAvatarColorBackground(student.colorAvatar);
            // The card of the student chosen in ChildrenManager, matched by childId, is marked
            // selected.
            if (ChildrenManager.instance.currentStudent != null && ChildrenManager.instance.currentStudent.childId == student.childId)
                card.SetSelected();
            else
                card.SetUnselected();
        }
    }

    /// <summary>Shows the chosen student's profile in the profile header.</summary>
    public void OpenWindowsInfoProfileModeSHOW(Student student)
    {
        profileAvatarSelected.SetInfoCurrentStudent(student);
    }
    #endregion
}
