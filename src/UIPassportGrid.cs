/*
 * Builds and lays out the two tabs of the passport screen. The games tab holds one horizontally
 * scrolling row of activity books per intelligence, and the stories tab holds two story books per
 * row. SetUIParameterPassport sizes the banner, tabs, rows and books from ViewManager's screen
 * values, and it must run before either build because the builders read those fields. The banner
 * and row heights are computed once, guarded by zero checks, and then kept. Each book's
 * completeness comes from the open user's primary and secondary language percentages and decides
 * its stars and PassportHandlerInfo. The created flags let tabs build each grid only once, until
 * HideWindowsPassport destroys the content and clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPassportGrid : MonoBehaviour
{
    #region GRID

    public RectTransform rectTopBanner;
    public List<UIPassportTab> tabs;
    #endregion
    #region PREFAB ROW
    [Header("PREFAB ROW")]
    public GameObject passportRowActivity;
    public GameObject passportRowStory;
    #endregion
    #region PREFABS BOOKS
    [Header("PREFABS BOOKS")]
    public GameObject passportBanner;
    [Header("PREFABS BOOKS")]
    public GameObject passportBookActivity;
    public GameObject passportBookStory;
    #endregion

    #region Scroll Tab Games
    [Header("SCROLL TAB GAMES")]
    public CanvasGroup canvasGroupGames;
    public RectTransform rectScrollTabGame;
    public RectTransform contentScrollTabGames;
    #endregion
    #region Scroll Tab Stories
    [Header("SCROLL TAB STORIES")]
    public CanvasGroup canvasGroupStories;
    public RectTransform rectScrollTabStories;
    public RectTransform contentScrollTabStories;
    #endregion

    #region VARIABLES
    /// <summary>
    /// Set by each builder when it finishes and cleared by HideWindowsPassport; UIPassportTab
    /// checks them to avoid rebuilding.
    /// </summary>
    [HideInInspector]
    public bool createdActivitiesGrid;
    [HideInInspector]
    public bool createdStoriesGrid;
    [HideInInspector]
    public UIPassportTab lastTabOpen;

    //TopBanner
    float wTB;
    float hTB;
    //TAB    
    float wTab;
    float hTab;
    float xP;
    float sTab;
    //ROW ACTIVITY
    float wRA;
    float hRA;
    float pRAY;

    /// <summary>
    /// Scratch reference reused for every instantiated row, banner and book.
    /// </summary>
    RectTransform rect;

    //BOOK ACTIVITY
    float pBookXActivity;
    float sizeBookActivity;
    float spaceBook;

    //BANNER
    float wBanner;
    float hBanner;
    float pBannerX;


    //BOOK STORY

    float pBookXStory;
    float sizeBookStory;

    //ROW STORY
    float wRS;
    float hRS;
    float pX;

    string currentSlugInte;

    float dataPrimaryLanguage;
    float dataSecondaryLanguage;

    UIPassportBookActivity passportActivity;
    UIPassportBannerTitle passportBannerTitle;
    /// <summary>
    /// Working value shared by both builders. BuildGridGames resets it for each book, and
    /// BuildGridStories sets it in every branch.
    /// </summary>
    float completeness;
    int indexStory;
    /// <summary>
    /// Filled by BuildGridStories before layout, so books are placed two per row across
    /// intelligence boundaries.
    /// </summary>
    List<PassportHandlerInfo> storiesToBuild;
    #endregion

    #region START    

    void Start()
    {
        createdActivitiesGrid = false;
        createdStoriesGrid = false;
    }


    #endregion

    #region FUNCTIONS  

    public void ShowTabView(CanvasGroup canvas, bool show)
    {
        if (show)
        {
            canvas.alpha = 1;
        }
        else
        {
            canvas.alpha = 0;
        }
        // Hidden tabs stay in place at alpha 0, so turning off raycasts and interaction stops them
        // catching touches meant for the visible tab.
        canvas.blocksRaycasts = show;
        canvas.interactable = show;
    }

    public void TouchBack()
    {
        HideWindowsPassport();
        if (!DataManager.OnboardingCompleted() && WorldManager.instance != null)
        {
            WorldManager.instance.companionWorldOnBoarding.SetStepOnboarding(4);
        }
    }

    public void HideWindowsPassport()
    {
        // Destroying the rows and clearing both flags makes the next tab touch rebuild from
        // current data.
        ViewManager.instance.ShowWindowsPassport(false);
        ViewManager.instance.DestroyChilds(contentScrollTabGames.gameObject);
        ViewManager.instance.DestroyChilds(contentScrollTabStories.gameObject);
        createdActivitiesGrid = false;
        createdStoriesGrid = false;
    }

    void SetSizeTopBanner()
    {
        // Runs only the first time; later calls keep the stored banner size even if the screen
        // values change.
        if (wTB == 0)
        {
            wTB = ViewManager.instance.wWP;
            if (ViewManager.instance.IsTablet())
            {
                // Tablet banners are flatter: a 1200-wide tablet gives 100 via 12, and a 650-wide
                // phone gives 100 via 6.5.
                hTB = wTB / 12;
            }
            else
            {
                hTB = wTB / 6.5f;
            }

            rectTopBanner.sizeDelta = new Vector2(wTB, hTB);

            // Both scroll areas fill the height left below the banner.
            float hScrollTab = ViewManager.instance.hHP - hTB;
            rectScrollTabGame.sizeDelta = new Vector2(wTB, hScrollTab);
            rectScrollTabGame.anchoredPosition = new Vector2(0, 0);

            rectScrollTabStories.sizeDelta = new Vector2(wTB, hScrollTab);
            rectScrollTabStories.anchoredPosition = new Vector2(0, 0);
        }
    }

    void SetSizeTabsInBanner()
    {
        if (ViewManager.instance.IsTablet())
        {
            wTab = hTB * 2.3f;
        }
        else
        {
            wTab = hTB * 2.3f;
        }

        // With hTB 100, tabs are 230 by 85 and the first sits at x 119. The gap is 23.8, which
        // puts the second tab at 372.8.
        hTab = hTB * 85 / 100;
        xP = hTab * 1.4f;
        // The gap comes from the starting xP, before the loop moves it.
        sTab = xP / 5;
        // xP restarts from hTab on every call, so re-running the layout gives the same positions.
        foreach (UIPassportTab tab in tabs)
        {
            RectTransform rTab = tab.GetComponent<RectTransform>();
            rTab.sizeDelta = new Vector2(wTab, hTab);
            rTab.anchoredPosition = new Vector2(xP, 0);
            xP += (wTab + sTab);
        }
    }

    public void SetUIParameterPassport()
    {
        SetSizeTopBanner();
        SetSizeTabsInBanner();
        SetSizeRowActivity();
    }

    public void SetSizeRowActivity()
    {
        // Computed once; the first assignment below is overwritten by whichever branch applies.
        if (hRA == 0)
        {
            wRA = ViewManager.instance.wWP;
            hRA = wRA / 1.8f;
            if (ViewManager.instance.IsTablet())
            {
                hRA = wRA / 2.5f;
            }
            else
            {
                hRA = wRA / 1.8f;
            }
        }

        // Everything else scales from hRA. With hRA 500, books are 275 with spacing 233.75, the
        // banner is 450 by 75 at offset 60, and story rows are 330 high.
        sizeBookActivity = hRA * 55 / 100;
        spaceBook = sizeBookActivity * 85 / 100;

        wBanner = hRA * 90 / 100;
        hBanner = wBanner / 6;
        pBannerX = hBanner * 80 / 100;

        sizeBookStory = hRA * 55 / 100;

        // Story row size is also fixed after the first call.
        if (hRS == 0)
        {
            wRS = ViewManager.instance.wWP;
            hRS = sizeBookStory * 1.2f;
        }
    }

    public void BuildGridGames()
    {
        Debug.LogWarning("<passport> = BuildGridGames()");

        // The scroll goes back to the top on each build.
        contentScrollTabGames.anchoredPosition = new Vector2(0, 0);

        // Rows stack downward: each row is placed at pRAY, and then pRAY drops by hRA.
        pRAY = 0;

        //ROW INTE
        createdActivitiesGrid = false;
        List<string> keysInte = ActivityManager.instance.keyInteString;
        for (int i = 0; i < keysInte.Count; i++)
        {

            currentSlugInte = keysInte[i];

            //ROW ACTIVITY INTELENGENCE BY WORD
            pBookXActivity = sizeBookActivity / 1.6f;
            GameObject rowActivity = Instantiate(passportRowActivity);
            rowActivity.name = "row_" + i;
            rowActivity.transform.SetParent(contentScrollTabGames.transform, false);
            rect = rowActivity.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(wRA, hRA);
            rect.anchoredPosition = new Vector2(0, pRAY);

            // A row shows as many books as the intelligence's activity count minus its story
            // count, and its content width is that count times the book size.
            int numBooksByParams = ActivityManager.instance.GetNumberActivitiesBySlug(currentSlugInte) - ActivityManager.instance.GetNumberStoryBySlug(currentSlugInte);

            UIPassportRowActivities uiPassport = rowActivity.GetComponent<UIPassportRowActivities>();
            uiPassport.contentScrollBooks.sizeDelta = new Vector2(sizeBookActivity * numBooksByParams, uiPassport.rectScrollBooks.rect.height);
            uiPassport.contentScrollBooks.anchoredPosition = new Vector2(0, 0);
            pRAY -= hRA;

            // TITLE BANNER                   
            GameObject book = Instantiate(passportBanner);
            book.transform.SetParent(rowActivity.transform, false);
            passportBannerTitle = book.GetComponent<UIPassportBannerTitle>();
            passportBannerTitle.name.text = DataManager.instance.GetTextUI("ui_name_intelligence_world_" + currentSlugInte.ToLower());
            passportBannerTitle.SetIconIntelligence(currentSlugInte);
            rect = book.GetComponent<RectTransform>();

            rect.sizeDelta = new Vector2(wBanner, hBanner);
            rect.localPosition = new Vector2(pBannerX, -pBannerX);

            // In free mode, intelligence data for "LIN" and the open child is loaded on every row,
            // before the books read percentages.
            if (DataManager.instance.InFreeMode())
            {
                DataManager.instance.LoadIntelligenceData("LIN", ChildrenManager.instance.currentOpenChild.childId.ToString());
            }

            for (int j = 0; j < numBooksByParams; j++)
            {
                // Takes the activity slug at position j of that intelligence's list, so only the
                // first numBooksByParams entries are shown.
                string slugAct = ActivityManager.instance.pkActivities[currentSlugInte][j];
                //BOOK ACTIVITY    
                GameObject bookActivity = Instantiate(passportBookActivity);
                bookActivity.transform.SetParent(uiPassport.contentScrollBooks.transform, false);

                //IN GRID ACTIVITY
                passportActivity = bookActivity.GetComponent<UIPassportBookActivity>();
                completeness = 0;

                // Only completed activities are scored. Others, and completed ones that score 0 in
                // both languages, show as unplayed.
                if (ActivityManager.instance.CompletedLearningActivity(slugAct))
                {
                    dataPrimaryLanguage = ActivityManager.instance.GetPercentageOfActivity(slugAct, currentSlugInte, DataManager.instance.openUser.parent.language.isoCode);
                    dataSecondaryLanguage = ActivityManager.instance.GetPercentageOfActivity(slugAct, currentSlugInte, DataManager.instance.openUser.parent.secondaryLanguage.isoCode);
                    // Averages both languages when both have progress, otherwise uses whichever
                    // has it: 0.8 and 0.6 give 0.7, while 0 and 0.6 give 0.6.
                    if (dataPrimaryLanguage > 0 && dataSecondaryLanguage > 0)
                    {
                        completeness = (dataPrimaryLanguage + dataSecondaryLanguage) / 2;
                        Debug.Log("<passport> - BOTH completeness: " + completeness + " // " + slugAct);
                    }
                    else if (dataPrimaryLanguage > 0)
                    {
                        completeness = dataPrimaryLanguage;
                        Debug.Log("<passport> - Only Primary Language completeness: " + completeness + " // " + slugAct);
                    }
                    else if (dataSecondaryLanguage > 0)
                    {
                        completeness = dataSecondaryLanguage;
                        Debug.Log("<passport> - Only Secondary Language completeness: " + completeness + " // " + slugAct);
                    }

                    if (completeness > 0)
                    {
                        int numStars = ActivityManager.instance.GetStartsByPercentage(completeness);

                        passportActivity.generateInGrid = true;
                        passportActivity.EnableInteraction();
                        passportActivity.SetIconActivity(ActivityManager.instance.GetIconInActivityManager(slugAct));
                        passportActivity.SetColorCoverByIntelligence(currentSlugInte);
                        passportActivity.ShowUnlockedStars(numStars, slugAct);
                        // Stars are computed once and used both for the display and for the
                        // handler stored on the book.
                        PassportHandlerInfo passportHandlerInfo = new PassportHandlerInfo(currentSlugInte, slugAct, completeness);
                        passportHandlerInfo.numStars = numStars;
                        passportActivity.ShowUnlockedStars(passportHandlerInfo.numStars, slugAct);
                        passportActivity.infoHandler = passportHandlerInfo;

                        completeness = 0;
                    }
                    else
                    {
                        passportActivity.EnableBookUnplayed();
                    }
                }
                else
                {
                    passportActivity.EnableBookUnplayed();
                }
                //RECT IN ROW
                rect = bookActivity.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(sizeBookActivity, sizeBookActivity);
                rect.localPosition = new Vector2(pBookXActivity, 0);
                // By operator precedence this adds j + spaceBook. With book size 275 (start
                // 171.875) and spacing 233.75, the next x values are 405.625 and 640.375.
                pBookXActivity += j - 1f * -spaceBook;
            }
        }
        // Content height is fixed at eight row heights, whatever the number of intelligences
        // built.
        contentScrollTabGames.sizeDelta = new Vector2(ViewManager.instance.wWP, hRA * 8);
        createdActivitiesGrid = true;
    }

    public void BuildGridStories()
    {
        Debug.LogWarning("<passport><story> = BuildGridStories()");

        // Stories reuse pRAY, so their rows start again from the top.
        pRAY = 0;

        indexStory = 0;

        List<string> keysInte = ActivityManager.instance.keyInteString;

        storiesToBuild = new List<PassportHandlerInfo>();

        for (int i = 0; i < keysInte.Count; i++)
        {
            currentSlugInte = keysInte[i];

            // Takes the first numRow slugs of the intelligence's story index.
            int numRow = ActivityManager.instance.GetNumberStoryBySlug(currentSlugInte);

            string[] storiesIntelligence = ActivityManager.instance.storiesIndex[currentSlugInte];

            for (int j = 0; j < numRow; j++)
            {
                string currentSlugStory = storiesIntelligence[j];


                Debug.Log("<passport><story> - Story: " + currentSlugStory);
                dataPrimaryLanguage = ActivityManager.instance.GetPercentageOfActivity(currentSlugStory, currentSlugInte, DataManager.instance.openUser.parent.language.isoCode);
                dataSecondaryLanguage = ActivityManager.instance.GetPercentageOfActivity(currentSlugStory, currentSlugInte, DataManager.instance.openUser.parent.secondaryLanguage.isoCode);

                // Same language rule as the games grid, but every story is scored here, and
                // stories with no progress get 0.
                if (dataPrimaryLanguage > 0 && dataSecondaryLanguage > 0)
                {
                    completeness = (dataPrimaryLanguage + dataSecondaryLanguage) / 2;
                }
                else if (dataPrimaryLanguage > 0)
                {
                    completeness = dataPrimaryLanguage;
                }
                else if (dataSecondaryLanguage > 0)
                {
                    completeness = dataSecondaryLanguage;
                }
                else
                {
                    completeness = 0;
                }

                Debug.Log("<passport><story> - " + currentSlugInte + " " + currentSlugStory + " " + completeness + " " + dataPrimaryLanguage + " " + dataSecondaryLanguage);

                storiesToBuild.Add(new PassportHandlerInfo(currentSlugInte, currentSlugStory, completeness));
            }
        }

        int totalStories = storiesToBuild.Count;

        // Two books per row, rounded up: 5 stories give 3 rows, and the last row holds one book in
        // the left slot.
        int rowsToCreate = (int)Mathf.Ceil(totalStories / 2f);
        Debug.LogWarning("<passport><story> = totalStories " + totalStories + " rowsToCreate " + rowsToCreate);
        for (int i = 0; i < rowsToCreate; i++)
        {
            //ROW STORY INTELENGENCE BY WORD
            GameObject rowStory = Instantiate(passportRowStory);
            rowStory.name = "row_" + i;
            rowStory.transform.SetParent(contentScrollTabStories.transform, false);
            rect = rowStory.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(wRS, hRS);
            rect.anchoredPosition = new Vector2(0, pRAY);
            pRAY -= hRS;

            for (int j = 0; j < 2; j++)
            {
                // Skips the second slot of the last row when the total is odd.
                if (indexStory < totalStories)
                {
                    PassportHandlerInfo infoHandler = storiesToBuild[indexStory];

                    //BOOK ACTIVITY    
                    GameObject bookStory = Instantiate(this.passportBookStory);
                    bookStory.transform.SetParent(rowStory.transform, false);

                    rect = bookStory.GetComponent<RectTransform>();

                    rect.sizeDelta = new Vector2(sizeBookStory, sizeBookStory);
                    if (j == 0)
                    {
                        // Left and right slots sit at ±wRS/4.5 from the row centre, which is ±200
                        // for a 900-wide row.
                        pBookXStory = (-wRS) / 4.5f;
                    }
                    else
                    {
                        pBookXStory = (wRS) / 4.5f;
                    }

                    rect.anchoredPosition = new Vector2(pBookXStory, 0);

                    UIPassportBookStory passportBookStory = bookStory.GetComponent<UIPassportBookStory>();

                    if (infoHandler.percentage > 0)
                    {
                        passportBookStory.generateInGrid = true;
                        passportBookStory.nameIntelligence.text = ViewManager.instance.GetNameIntelligence(infoHandler.slugInte);
                        passportBookStory.SetColorCoverByIntelligence(infoHandler.slugInte);
                        passportBookStory.SetIconIntelligence(infoHandler.slugInte);

                        // Stars are written back into the handler taken from storiesToBuild before
                        // it is stored on the book.
                        infoHandler.numStars = ActivityManager.instance.GetStartsByPercentage(infoHandler.percentage);
                        passportBookStory.ShowUnlockedStars(infoHandler.numStars);

                        UIImageDownload uIImageDownload = passportBookStory.icon.GetComponent<UIImageDownload>();
                        // The cover file name is slug_language_cover.png; it is appended to the
                        // covers URL and also passed as the image's name.
                        string nameImage = infoHandler.slugAct + "_" + DataManager.lang.ToString().ToLower() + "_cover" + ".png";
                        uIImageDownload.LoadImgByUrl(DataManager.URL_PASSPORT_COVERS_STORIES + nameImage, nameImage);

                        passportBookStory.infoHandler = infoHandler;
                    }
                    else
                    {
                        passportBookStory.EnableBookUnplayed();
                    }
                    indexStory++;
                }
            }
        }
        // Height covers exactly the rows created; width uses the activity row width wRA.
        contentScrollTabStories.sizeDelta = new Vector2(wRA, hRS * rowsToCreate);
        createdStoriesGrid = true;
    }

    #endregion
}
