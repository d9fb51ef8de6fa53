/*
 * Display tile for a story in the travel view. It colors the cover and sets the intelligence icon
 * from ViewManager by slug, downloads the cover picture, and lights up to three stars. Start
 * caches each star's Shape and Shape/Filling images, and ShowUnlockedStars runs Start first if it
 * has not run yet.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIPassportBookStoryTravelView : MonoBehaviour
{

    [Header("COVERS")]
    public Image coverBackground;

    [Header("ICON")]
    public Image icon;

    [Header("TITLE")]
    public Image iconIntelligence;
    public Text nameIntelligence;

    [Header("STARS")]
    public List<GameObject> stars;

    private Image[] starsShape;
    private Image[] starsFilling;

    private Color[] activeStarColor = new Color[] { new Color(1, 0.8823529f, 0.3921569f,0),
        new Color(1,0.8823529f,0.3921569f,1)};
    private Color[] inactiveStarColor = new Color[] { new Color(0, 0, 0,0),
        new Color(0,0,0,1-0.96875f)};

    [Header("Testing Variables")]
    public bool testStars;
    [ConditionalHide("testStars", true)]
    public int _currentStars;
    [ConditionalHide("testStars", true)]
    public int _newStars;

    private bool inititialized;

    #region public methods

    void Start()
    {
        starsShape = stars.Select(star => star.transform.Find("Shape").GetComponent<Image>()).ToArray();
        starsFilling = stars.Select(star => star.transform.Find("Shape/Filling").GetComponent<Image>()).ToArray();

        inititialized = true;
    }

    public void SetColorCoverByIntelligence(string slug)
    {
        coverBackground.color = ViewManager.instance.GetColorIntelligences(slug);
    }

    public void SetIconActivity(string slugAct)
    {
        // The icon object needs a UIImageDownload component. The file name joins the slug, the
        // lowercased DataManager.lang name and _cover.png. Slug abc with a lang named EN gives
        // abc_en_cover.png, which is appended to DataManager.URL_PASSPORT_COVERS_STORIES and also
        // passed as the second argument.
        var img = icon.GetComponent<UIImageDownload>();
        var fileName = slugAct + "_" + DataManager.lang.ToString().ToLower() + "_cover" + ".png";
        img.LoadImgByUrl(DataManager.URL_PASSPORT_COVERS_STORIES + fileName, fileName);
    }


    public void SetIconIntelligence(string slug)
    {
        iconIntelligence.sprite = ViewManager.instance.GetIconIntelligencesBySlug(slug);
    }

    public void ShowUnlockedStars(int unlockedStars, string slugActivity = "")
    {
        Debug.Log("<passport> >> ShowUnlockedStars: " + unlockedStars + " " + slugActivity);

        if (!inititialized) Start();

        // Fills the first unlockedStars of three stars with opaque gold and hides the others; 3 or
        // more shows all three. stars must hold at least three entries.
        int count = 1;
        for (int istars = 0; istars < 3; istars++)
        {
            if (count <= unlockedStars)
            {
                stars[istars].SetActive(true);
                starsFilling[istars].color = activeStarColor[1];
                count++;
            }
            else
            {
                stars[istars].SetActive(false);
            }
        }
    }
    #endregion
}
