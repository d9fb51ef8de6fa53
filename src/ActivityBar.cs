using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Video;

/// <summary>
/// Handles the User Interface of the lateral bar for keeping the activities progress.
/// </summary>
public class ActivityBar : MonoBehaviour
{
    /// <summary>
    /// Number to specify the bar behaviour
    /// </summary>
    private float fillTime = 0.5f; 
    /// <summary>
    /// Duration used when the bar is not increasing, such as after Reset.
    /// </summary>
    private float restFillTime = 1f;  
    /// <summary>
    /// Number of needed successful attempts to win the game.
    /// </summary>
    public int toWin; 
    /// <summary>
    /// Number of current successful attempts.
    /// </summary>
    public int winned;
    
    /// <summary>
    /// UI to point times to win.
    /// </summary>
    [Header("UI")]
    /// <summary>
    /// Total size of the bar.
    /// </summary>
    public RectTransform rectBarRange;
    /// <summary>
    /// Gray rect that represents the visual impact of a success.
    /// </summary>
    public RectTransform rectBarFilled;
    float fillWidth;
    public Animator animator;    
    float widthBar, heightBar; 

    bool increase;
    /// <summary>
    /// Flag that indicates if the user lost its progress and there is a previous best to show.
    /// Use true here to say the activity does have a next time the user can do a better result.
    /// Use false to say that the user has to win the required successes in just one attempt, 
    /// this to prevent that the bar reaches a lesser number of correct answers that give the user to win.
    /// </summary>
    protected bool lostProgress;
    public GameObject ringPrefab;
    public GameObject ringsParent;
    RectTransform thisRect;
    Image rectBarFilledImage;

    void Awake()
    {
        thisRect = GetComponent<RectTransform>();

        rectBarFilledImage = rectBarFilled.GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Bar width is 70% of screen width on tablet with height 4% of that, else 80% with height 6%;
    /// e.g. width 1000 gives 800 by 48.
    /// </summary>
    void SetBarUI()
    {
        Debug.Log(">> SetBarUI");
        ViewManager.instance.ReviewSizeDevice();

        if (ViewManager.instance.IsTablet())
        {
            widthBar = DataManager.instance.width * 70 / 100;
            heightBar = widthBar * 4 / 100;
        }
        else
        {
            widthBar = DataManager.instance.width * 80 / 100;
            heightBar = widthBar * 6 / 100;
        }

        rectBarRange.sizeDelta = new Vector2(widthBar, heightBar);

        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
        {
            float margin = 6F;
            float buttonSize = 38F;
            float mensajeSize = 22F;

            // In portrait the bar moves down by two buttons plus half a message minus this rect's
            // height and margin, then is drawn at half scale.
            float comp = (
				(buttonSize * 2) + (mensajeSize / 2) - 
				(thisRect.sizeDelta.y + margin)
			);

            rectBarRange.anchoredPosition3D = new Vector3(0, -comp, 0);

            transform.localScale = Vector3.one / 2;
        }
        else
        {

            transform.localScale = Vector3.one;
        }

        Show();
    }
    /// <summary>
    /// Method to set the bar at its maximun initial state.
    /// </summary>
    /// <param name="timesToWin">The different success answers to win the game.</param> 
    /// <param name="lost">Increase the winned value by one.</param>
    public void SetInfo(int timesToWin, bool lost = false)
    {
        SetBarUI();
        Reset();
        ActivityManager.instance.ShowButtonExit(true);
        ActivityManager.instance.ShowCanvasActivityManager(true);
        toWin = timesToWin;
        lostProgress = lost;
    }

    /// <summary>
    /// Adjusts the fill by the difference between old and new widths; e.g. width 800, 2 wins, toWin
    /// 4 to 5 gives 400 to 320, a change of -80.
    /// </summary>
    public void UpdateInfo(int newTimesToWin)
    {
        float oldFillWidth = widthBar / toWin * winned;
        toWin = newTimesToWin;
        float newFillWidth = widthBar / toWin * winned;
        fillWidth = -(oldFillWidth - newFillWidth);
        increase = true;
        Debug.Log("New To Win: " + toWin.ToString());
        SetProgress();
        StartCoroutine(DisplayRings());
    }
    /// <summary>
    /// Increases the bar a full correct answer and if it is complete sets the win flag to true.
    /// </summary>
    public void Increase()
    {
        // Each success adds widthBar divided by toWin; a toWin of 0 here would give an infinite
        // width.
        if (winned < toWin)
        {
            fillWidth = widthBar / toWin;

            increase = true;

            winned++;
            SetProgress();
            StartCoroutine(DisplayRings());
        }
    }

    public void Decrease()
    {
        // Never steps below one win.
        if (winned > 1)
        {
            fillWidth = -(widthBar / toWin);

            increase = true;

            winned--;
            SetProgress();
            StartCoroutine(DisplayRings());
        }
    }
    /// <summary>
    /// Resets the bar to its initial state.
    /// </summary>
    public void Reset()
    {
        fillWidth = 0f;
        // The height argument is anchorMin.y, not a pixel height.
        rectBarFilled.sizeDelta = new Vector2(fillWidth, rectBarFilled.anchorMin.y);

        increase = false;
        SetProgress();
    }

    public void ResetAll()
    {
        winned = 0;
        toWin = 0;
        fillWidth = 0f;
        rectBarFilled.sizeDelta = new Vector2(fillWidth, rectBarFilled.anchorMin.y);

        increase = false;
        SetProgress();
    }

    /// <summary>
    /// Method to check the state of the bar.
    /// </summary>
    /// <returns>True if there is no more things to win, false otherwise.</returns>
    public bool Finish()
    {
        Debug.Log("<activitybar> - To win:" + toWin.ToString() + " Won:" + winned.ToString());
        return winned >= toWin;
    }

    /// <summary>
    /// Obviously, shows the bar with an animation.
    /// </summary>
    public void Show()
    {
        animator.ResetTrigger("down");
        animator.SetTrigger("up");
    }

    /// <summary>
    /// Just hides the bar. 
    /// </summary>
    public void Hide()
    {
        animator.ResetTrigger("up");
        animator.SetTrigger("down");
    }

    public void HideInmediatily()
    {
        animator.ResetTrigger("up");
        animator.SetTrigger("down_fast");
    }

    /// <summary>
    /// Several RefreshProgress coroutines can overlap, each adding fillWidth to the width it read
    /// when it began.
    /// </summary>
    public void SetProgress()
    {
        StartCoroutine(RefreshProgress());
    }

    /// <summary>
    /// Set the progress made firing a correct answer.
    /// </summary>
    IEnumerator RefreshProgress()
    {
        float t = 0;
        float last_width = 0;
        float timeFinal = 0;
        last_width = rectBarFilled.rect.width;
        if (increase)
        {
            timeFinal = fillTime;
        }
        else
        {
            timeFinal = restFillTime;
        }

        Color32 color = new Color32(76, 145, 255, 255);
        rectBarFilledImage.color = color;

        while (t < timeFinal)
        {
            t += Time.deltaTime;
            // Grows from the starting width by fillWidth over timeFinal seconds, then snaps to the
            // exact end.
            rectBarFilled.sizeDelta = new Vector2(last_width + (fillWidth * Mathf.Clamp(t / timeFinal, 0f, 1f)), rectBarFilled.anchorMin.y);
            yield return null;
        }
        rectBarFilled.sizeDelta = new Vector2(last_width + fillWidth, rectBarFilled.anchorMin.y);

    }

    void AddRing()
    {
        GameObject obj = Instantiate(ringPrefab);
        RectTransform rt = obj.GetComponent<RectTransform>();

        // Rings are half the bar height.
        float size = heightBar * 50 / 100;
        rt.sizeDelta = new Vector2(size, size);

        obj.transform.SetParent(ringsParent.transform, false);
    }

    IEnumerator DisplayRings()
    {
        // Rings wait for the fill animation to finish.
        yield return new WaitForSeconds(fillTime);

        StartCoroutine(LauchRings());
    }

    IEnumerator LauchRings()
    {
        // Two rings half a second apart.
        for (int i = 0; i < 2; i++)
        {
            AddRing();
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Keeps the current alpha and changes only the colour.
    /// </summary>
    public void SetWhiteBar()
    {
        Image image = rectBarRange.GetComponent<Image>();
        Color color = new Vector4(1, 1, 1, image.color.a);
        rectBarRange.GetComponent<Image>().color = color;
    }

    public void SetBlackBar()
    {
        Image image = rectBarRange.GetComponent<Image>();
        Color color = new Vector4(0, 0, 0, image.color.a);
        rectBarRange.GetComponent<Image>().color = color;
    }

}
