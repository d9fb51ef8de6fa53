/*
 * Drives one passport book tile for an activity: its played or unplayed cover, cover color, icon
 * and a row of up to three stars. Start caches each star's Shape and Shape/Filling images.
 * ShowUnlockedStars runs Start itself if needed, so it works before Unity has started the tile.
 * TouchBook opens the passport portal through WorldManager when the tile is in the grid and
 * onboarding is done; otherwise it can move onboarding to step 3. AnimateStars fades in newly
 * earned stars one by one, each with a higher-pitched sound.
 */
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIPassportBookActivity : MonoBehaviour
{
    [Header("INFO")]
    public PassportHandlerInfo infoHandler;
    public CanvasGroup canvasGroup;

    [Header("COVERS")]
    public Image coverBackground;
    public GameObject coverPlayed;
    public GameObject coverEmpty;

    [Header("ICON")]
    public Image icon;

    [Header("STARS")]
    public List<GameObject> stars;

    private Image[] starsShape;
    private Image[] starsFilling;

    [Header("STARTS - Sound Display")]
    public AudioClip starsSound;

    [Header("Onboarding")]
    public bool fromOnboarding;

    public bool generateInGrid;

    [Header("Animation Controls")]
    public float delay = 0.5f;

    /// <summary>
    /// Index 0 is the gold fill at zero alpha and index 1 the same gold fully opaque. The animation
    /// lerps from 0 to 1; static displays use index 1 directly.
    /// </summary>
    private Color[] activeStarColor = new Color[] { new Color(1, 0.8823529f, 0.3921569f,0),
        new Color(1,0.8823529f,0.3921569f,1)};
    /// <summary>
    /// Star outline colors: transparent black and black at alpha 1 − 0.96875 = 0.03125. The
    /// animation fades the outline from index 1 to index 0.
    /// </summary>
    private Color[] inactiveStarColor = new Color[] { new Color(0, 0, 0,0),
        new Color(0,0,0,1-0.96875f)};
    /// <summary>
    /// Seconds each newly earned star takes to fade in.
    /// </summary>
    private float durationShowingStar = 1;

    [Header("Testing Variables")]
    public bool testStars;
    [ConditionalHide("testStars", true)]
    public int _currentStars;
    [ConditionalHide("testStars", true)]
    public int _newStars;

    /// <summary>
    /// Set once Start has cached the star images; ShowUnlockedStars checks it and calls Start early
    /// if it is false.
    /// </summary>
    private bool inititialized;

    #region public methods

    void Start()
    {
        // Each star needs a child Shape with a child Filling, both carrying an Image. A missing
        // child makes Find return null and this line throws.
        starsShape = stars.Select(star => star.transform.Find("Shape").GetComponent<Image>()).ToArray();
        starsFilling = stars.Select(star => star.transform.Find("Shape/Filling").GetComponent<Image>()).ToArray();

        // With testStars ticked, the star animation plays once using _currentStars and _newStars.
        if (testStars) RunTest();

        inititialized = true;
    }

    public void TouchBook()
    {
        if (generateInGrid)
        {
            Debug.Log("<passport> - TouchBook()");
            // In the grid, a touch does nothing until onboarding is completed. After that it logs
            // open_passport with infoHandler.slugAct and opens the portal with the flag true.
            if (DataManager.OnboardingCompleted())
            {
                DataManager.instance.LogEvent("child", "open_passport", infoHandler.slugAct, 1);
                if (WorldManager.instance != null)
                {
                    WorldManager.instance.OpenPassportPortal(infoHandler, true);
                }
            }
        }
        else
        {
            Debug.Log("<onboarding><passport> >> TouchBook() not in grid");
            // Outside the grid, a touch acts only on an onboarding tile, and only while
            // CompanionWorldOnBoarding.canTouchPassportWinned is true.
            if (fromOnboarding && CompanionWorldOnBoarding.canTouchPassportWinned)
            {
                Debug.Log("<onboarding><passport> - in onboarding");
                if (WorldManager.instance != null)
                {
                    Debug.Log("<onboarding><passport> - go");
                    WorldManager.instance.companionWorldOnBoarding.SetStepOnboarding(3);
                }
            }
        }
    }

    public void EnableInteraction()
    {
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
    }

    /// <summary>
    /// Unplayed tiles are also made interactive. EnableBookPlayed swaps the covers only and leaves
    /// the CanvasGroup unchanged.
    /// </summary>
    public void EnableBookUnplayed()
    {
        coverEmpty.SetActive(true);
        coverPlayed.SetActive(false);
        EnableInteraction();
    }
    public void EnableBookPlayed()
    {
        coverEmpty.SetActive(false);
        coverPlayed.SetActive(true);
    }

    public void SetColorCoverByIntelligence(string slug)
    {
        Debug.Log("<passport> >> SetColorCoverByIntelligence: " + slug);
        coverBackground.color = ViewManager.instance.GetColorIntelligences(slug);
    }

    /// <summary>
    /// A null sprite hides the icon object. A later non-null sprite sets the image but does not
    /// reactivate the object.
    /// </summary>
    public void SetIconActivity(Sprite sp)
    {
        if (sp != null)
        {
            icon.sprite = sp;
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the first three stars, so stars must hold at least three entries.
    /// </summary>
    public void ResetAllStartsEmpty()
    {
        for (int i = 0; i < 3; i++)
        {
            stars[i].SetActive(false);
        }
    }

    /// <summary>
    /// count caps the lit stars at unlockedStars; for example, 2 fills stars 0 and 1 with opaque
    /// gold and hides star 2. Zero or less hides all three, and above 3 shows all three. Only the
    /// fill color is set.
    /// </summary>
    public void ShowUnlockedStars(int unlockedStars, string slugActivity = "")
    {
        if (!inititialized) Start();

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

    public void AnimateStars(int currentStars, int newStars)
    {
        Debug.Log("<passport> >> AnimateStars");
        StartCoroutine(ShowStars(currentStars, newStars));
    }

    #endregion

    #region private methods

    /// <summary>
    /// Shows the stars already earned at once, waits delay seconds, then fades in each star from
    /// currentStars up to newStars in turn.
    /// </summary>
    IEnumerator ShowStars(int currentStars, int newStars)
    {
        Debug.Log("<passport> >> ShowStars() " + currentStars + " " + newStars);

        var maxStars = Mathf.Max(currentStars, newStars);
        // One AudioSource per new star is added to this GameObject on every call, at pitch 1 +
        // i/2. Three new stars play at pitches 1, 1.5 and 2.
        AudioSource[] starsASrc = new AudioSource[newStars];

        if (starsSound == null)
        {
            Debug.LogError("<passport> - Clip start sound NULL");
        }

        for (int i = 0; i < newStars; i++)
        {
            starsASrc[i] = this.gameObject.AddComponent<AudioSource>();
            starsASrc[i].playOnAwake = false;
            starsASrc[i].clip = starsSound;
            starsASrc[i].volume = 0.5f;
            starsASrc[i].pitch = 1 + i / 2f;
        }

        for (int iStars = 0; iStars < stars.Count; iStars++)
        {
            // Stars at or beyond max(currentStars, newStars) are hidden. Stars below currentStars
            // get the opaque fill. Stars between the two counts stay visible with their current
            // colors until the animation reaches them.
            stars[iStars].SetActive((iStars < maxStars));

            if (iStars < currentStars)
            {
                if(starsFilling != null) {
                    if (activeStarColor != null) {
                        // If stars has more entries than the cached fill images, this logs the
                        // last valid index and the star index instead of throwing.
                        if (starsFilling.Length-1 >= iStars)
                        {
                            starsFilling[iStars].color = activeStarColor[1];
                        } else {
                            Debug.LogError("<passport> - " + (starsFilling.Length-1) + " " + iStars);
                        }
                    }
                    else {
                        Debug.Log("<passport> - activeStarColor NULL");
                    }
                }
                else {
                    Debug.Log("<passport> - starsFilling NULL");
                }
                
            }
        }

        yield return new WaitForSeconds(delay);

        // Nothing animates unless newStars exceeds currentStars. newStars must not exceed the
        // number of stars, because the loop indexes the star arrays with it.
        if (newStars > currentStars)
        {
            for (int iStars = currentStars; iStars < newStars; iStars++)
            {
                float interpolator = 0;

                starsASrc[iStars].Play();

                while (interpolator < 1)
                {
                    // With durationShowingStar at 1, a star takes about one second. The last step
                    // can pass 1, and Color.Lerp clamps it.
                    interpolator += Time.deltaTime / durationShowingStar;

                    // The faint outline fades to transparent while the fill fades from transparent
                    // gold to opaque gold.
                    starsShape[iStars].color = Color.Lerp(inactiveStarColor[1], inactiveStarColor[0], interpolator);
                    starsFilling[iStars].color = Color.Lerp(activeStarColor[0], activeStarColor[1], interpolator);

                    yield return null;
                }
            }
        }
    }
    /// <summary>
    /// Called from Start when testStars is set.
    /// </summary>
    void RunTest()
    {
        AnimateStars(_currentStars, _newStars);
    }

    #endregion
}
