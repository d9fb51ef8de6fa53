/*
 * Lays out and controls the daily-reward panel. On Start it sizes the banner, text line, day
 * container and button from the screen width, using tablet or phone proportions. It also holds the
 * card references, claim-button colours, loader toggle and sound clips that DailyRewardsManager
 * drives.
 */
using UnityEngine;
using UnityEngine.UI;


public class UICanvasDailyReward : MonoBehaviour
{
    #region General orientation sections
    public RectTransform rectBanner, rectTextLine, rectContainerDays, rectButton;

    private float wc, hc;
    #endregion


    #region UI elements
    public DailyRewardDayCardSingle[] cardsSingle;
    public DailyRewardDayCardCompound cardCompound;
    


    public Button buttonClaim;

    public Image imgBackgroudButton;
    public GameObject textClaim;
    public GameObject loader;

    public Color green, grey;
    #endregion

    public AudioSource audioSourceDaily;
    public AudioClip prize_clip_1, prize_clip_2, chestOpened;

    void Start()
    {
        wc = DataManager.instance.width;
        hc = DataManager.instance.height;

        if (ViewManager.instance.IsTablet())
            PerfomTabletOrientationConfiguration();
        else
            PerfomCellphoneOrientationConfiguration();
    }
   
    /// <summary>
    /// Heights also derive from the width: with wc at 1000 the banner is 700 × 125 and the day
    /// container 700 × 780.
    /// </summary>
    private void PerfomTabletOrientationConfiguration()
    {
        rectBanner.sizeDelta = new Vector2(wc * 0.7f, (wc * 0.5f) / 4.0f);
        rectTextLine.sizeDelta = new Vector2(wc * 0.7f, (wc * 0.45f) / 13.0f);
        rectContainerDays.sizeDelta = new Vector2(wc * 0.7f, (wc * 0.65f) * 1.2f);
        rectButton.sizeDelta = new Vector2(wc * 0.4f, (wc * 0.6f) / 6.0f);
    }

    /// <summary>
    /// Phone proportions, with wc at 1000: banner 900 × 177.8, day container 900 × 1080.
    /// </summary>
    private void PerfomCellphoneOrientationConfiguration()
    {
        rectBanner.sizeDelta = new Vector2(wc * 0.9f, (wc * 0.8f) / 4.5f);
        rectTextLine.sizeDelta = new Vector2(wc * 0.8f, (wc * 0.8f) / 13.0f);
        rectContainerDays.sizeDelta = new Vector2(wc * 0.9f, (wc * 0.9f) * 1.2f);
        rectButton.sizeDelta = new Vector2(wc * 0.4f, (wc * 0.8f) / 6.0f);
    }

    #region OnClick callbacks
    /// <summary>
    /// Clears UIMain's opening flag as the panel hides.
    /// </summary>
    public void HideSectionDailyReward()
    {
        UIMain.isOpeningDailyReward = false;
        this.gameObject.SetActive(false);
    }

   

    /// <summary>
    /// Turning the loader on disables the claim button and hides its label; turning it off reverses
    /// both.
    /// </summary>
    public void ShowLoader(bool b)
    {
        buttonClaim.enabled = !b;
        textClaim.SetActive(!b);
        loader.SetActive(b);
    }
    #endregion

    /// <summary>
    /// Only the colour changes; whether a claim goes through is decided by
    /// DailyRewardsManager.Claim checking canClaim.
    /// </summary>
    public void EnableToClaimButton()
    {

        imgBackgroudButton.color = green;
    
    }

    public void DisableToClaimButton()
    {
        imgBackgroudButton.color = grey;

       
    }


    public void PlayClip1()
    {
        audioSourceDaily.clip = prize_clip_1;
        audioSourceDaily.Play();
    }

    public void PlayClip2()
    {
        audioSourceDaily.clip = prize_clip_2;
        audioSourceDaily.Play();
    }

    public void PlayClipChest()
    {
        audioSourceDaily.clip = chestOpened;
        audioSourceDaily.Play();
    }

}
