/*
 * Display tile for an activity in the travel view. It colors the cover from ViewManager by
 * intelligence slug, sets or hides the icon and lights up to three stars. Start caches each star's
 * Shape and Shape/Filling images, and ShowUnlockedStars runs Start first if it has not run. It has
 * no touch handling and no star animation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIPassportBookActivityTravelView : MonoBehaviour
{
    [Header("COVERS")]
    public Image coverBackground;

    [Header("ICON")]
    public Image icon;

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

    public void SetIconActivity(Sprite sp)
    {
        if (sp != null)
        {
            icon.sprite = sp;
        }
        else
        {
            // A null sprite hides the icon object, and a later non-null sprite does not show it
            // again.
            icon.gameObject.SetActive(false);
        }
    }

    public void ShowUnlockedStars(int unlockedStars, string slugActivity = "")
    {
        Debug.Log("<passport> >> ShowUnlockedStars: " + unlockedStars + " " + slugActivity);

        if (!inititialized) Start();

        // Fills the first unlockedStars of three stars with opaque gold and hides the rest. Zero
        // hides all, anything above 3 shows all, and stars must hold three entries.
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
