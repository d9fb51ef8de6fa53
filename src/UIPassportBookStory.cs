/*
 * Passport book tile for a story. It switches between played and unplayed covers, colors the cover
 * and sets an intelligence icon from ViewManager by slug, and lights up to three stars. Start
 * caches each star's Shape and Shape/Filling images, and ShowUnlockedStars calls Start itself if
 * it has not run. A touch acts only when the tile is in the grid and onboarding is completed; it
 * then logs open_passport and opens the passport portal with the flag false.
 */
using Firebase.Analytics;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIPassportBookStory : MonoBehaviour {
	
    [Header("INFO")]
    public PassportHandlerInfo infoHandler;

    [Header("COVERS")]
    public Image coverBackground;
    public GameObject coverPlayed;
    public GameObject coverEmpty;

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

    private bool inititialized;

    public bool generateInGrid;

    #region public methods

    void Start()
    {
        starsShape = stars.Select(star => star.transform.Find("Shape").GetComponent<Image>()).ToArray();
        starsFilling = stars.Select(star => star.transform.Find("Shape/Filling").GetComponent<Image>()).ToArray();

        inititialized = true;
    }
    public void TouchBook()
    {
        if (generateInGrid)
        {
            Debug.Log("<passport> >> TouchBook()");
            if (DataManager.OnboardingCompleted())
            {
                // infoHandler must be assigned, since its slugAct is logged and the handler is
                // passed to the portal.
                DataManager.instance.LogEvent("child", "open_passport", infoHandler.slugAct, 1);
                if (WorldManager.instance != null)
                {
                    WorldManager.instance.OpenPassportPortal(infoHandler, false);
                }
            }   
        }

    }

    /// <summary>
    /// Swaps covers only; unlike the activity tile, no CanvasGroup is touched.
    /// </summary>
    public void EnableBookUnplayed()
    {
        coverEmpty.SetActive(true);
        coverPlayed.SetActive(false);
    }
    public void EnableBookPlayed()
    {
        coverEmpty.SetActive(false);
        coverPlayed.SetActive(true);
    }

    public void SetColorCoverByIntelligence(string slug)
    {
        coverBackground.color = ViewManager.instance.GetColorIntelligences(slug);
    }

    /// <summary>
    /// Sets only the sprite; the icon keeps its existing color.
    /// </summary>
    public void SetIconIntelligence(string slug)
    {
        iconIntelligence.sprite = ViewManager.instance.GetIconIntelligencesBySlug(slug);
    }

    public void ShowUnlockedStars(int unlockedStars)
    {
        Debug.Log("<passport> >> ShowUnlockedStars: " + unlockedStars);

        if (!inititialized) Start();

        // count caps the lit stars at unlockedStars; with 1, star 0 is filled gold and stars 1 and
        // 2 are hidden.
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
