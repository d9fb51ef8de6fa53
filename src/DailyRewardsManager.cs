/*
 * Builds, shows and pays out a seven-day reward streak for each child. On first use for a child,
 * Load draws one reward per day for days 1 to 6 and two or three for day 7 from a Resources JSON
 * table. It stores that list and the current day in PlayerPrefs, keyed by child id, and
 * CreateDailyRewardsGrid paints the cards from the stored list. DailyRewardsTimer decides when
 * canClaim turns true, and Update mirrors canClaim onto the cards and buttons every frame. Claim
 * and ContinueClaim grant the day's entries, then advance the stored day, or delete it after day 7
 * so the next Load draws a fresh week.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// GiveItems grants amount for coins, while cards display quantity. days lists the streak days
/// (1–7) an entry may be drawn for, and claimed is saved with each entry.
/// </summary>
[System.Serializable]
public class DailyReward
{
    public string id;
    public int amount, quantity;
    public int[] days;
    public bool claimed;
}

[System.Serializable]
public class DailyRewardList
{
    public DailyReward[] rewards;
}

public class DailyRewardsManager : MonoBehaviour
{

    #region Singleton
    /// <summary>
    /// Set in Awake; DailyRewardsTimer reads and writes canClaim through this reference.
    /// </summary>
    public static DailyRewardsManager instance;
    #endregion

    #region Components from DailyRewards Section
    public UICanvasDailyReward m_uICanvasDailyReward;
    
    UIMenuHouses m_uIMenuHouses;
    
    #endregion

    #region No-Serialized fields
    /// <summary>
    /// Key prefixes; child.childId is appended so each child keeps separate progress.
    /// </summary>
    private string DAILY_REWARD_CURRENT_DAY = "DAILY_REWARD_CURRENT_DAY";
    private string DAILY_REWARD_LOCAL_REWARDS_LIST = "DAILY_REWARD_LOCAL_REWARDS_LIST";
    #endregion
    #region Handler fields
    [HideInInspector]
    public int currentDay;
    
    #endregion

    #region Referencer fields
    public DailyRewardsTimer m_dailyRewardsTimer;
    #endregion
    void Awake()
    {
        instance = this;

        m_dailyRewardsTimer = GetComponent<DailyRewardsTimer>();

    }


    private List<DailyReward> itemsToGive;
    private DailyRewardList json;

    public bool ready;
    public bool canClaim;

    private DailyRewardDayCardSingle toClaimSingle;
    private DailyRewardDayCardCompound toClaimCompound;

    void Start()
    {
        LoadDailyRewards();


    }

    #region Daily Rewards
    OpenChild child;
    /// <summary>
    /// Picks the student or the open child depending on school mode. child must be set before any
    /// PlayerPrefs key is built, so this runs before Load.
    /// </summary>
    public void LoadDailyRewards()
    {
        child = new OpenChild();
        if(DataManager.schoolMode)
            child = ChildrenManager.instance.currentStudent;
        else
            child = ChildrenManager.instance.currentOpenChild;

        // LEE Y CARGA LOS PREMIOS.   
        Load();
    }

    /// <summary>
    /// Acts only after the grid is built. The day-7 card is highlighted only when currentDay is 7,
    /// because toClaimCompound is set whenever the list has day-7 entries.
    /// </summary>
    private void Update()
    {
        if (ready)
        {
            if (canClaim)
            {
                if (toClaimSingle)
                {
                    toClaimSingle.SetReadyToClaim();
                }
                if(toClaimCompound)
                    if(currentDay == 7)
                        toClaimCompound.SetReadyToClaim();


                
                
                ViewManager.instance.buttonGifDailyReward.SetClaim();
                m_uICanvasDailyReward.EnableToClaimButton();
               
            }
            else
            {
                ViewManager.instance.buttonGifDailyReward.SetNormal();
                m_uICanvasDailyReward.DisableToClaimButton();

            }

        }
        
    }

    #region New Function Daily Reward

    void Load()
    {
        ready = false;

        // In free mode ready stays false, so no grid is built and Update does nothing.
        if (DataManager.instance.InFreeMode())
            return;

        // A missing or zero day key means no week is in progress: either none was started, or the
        // key was deleted after day 7.
        if (PlayerPrefs.GetInt(DAILY_REWARD_CURRENT_DAY + child.childId) == 0)
        {
            DailyRewardList rewardListJson = JsonUtility.FromJson<DailyRewardList>(Resources.Load<TextAsset>("DailyRewards/rewards").text);


            List<DailyReward> localRewardsToClaim = new List<DailyReward>();

            // Each of days 1–6 needs at least one table entry and day 7 needs at least three, or
            // the indexing below goes out of range.
            for (int i = 1; i <= 7; i++)
            {
                List<DailyReward> rewardsPerDay = new List<DailyReward>();

                for (int j = 0; j < rewardListJson.rewards.Length; j++)
                {
                    if (rewardListJson.rewards[j].days.Contains(i))
                    {
                        rewardsPerDay.Add(rewardListJson.rewards[j]);
                    }
                }

                if(i<7)
                    localRewardsToClaim.Add(rewardsPerDay[Random.Range(0, rewardsPerDay.Count)]);
                else
                {
                    rewardsPerDay.Shuffle();

                    // Random.Range with ints excludes 100, so 51–99 (49 of 100 values) gives 2
                    // items and 0–50 gives 3. A week then stores 6 single entries plus 2 or 3
                    // day-7 entries.
                    int c = Random.Range(0, 100) > 50 ? 2 : 3;
                    for (int k = 0; k < c; k++)
                    {
                        localRewardsToClaim.Add(rewardsPerDay[k]);
                    }
                }

            }

            SaveLocalData(localRewardsToClaim);

            
        }

        CreateDailyRewardsGrid();
    }

    /// <summary>
    /// Serialises the entries one by one inside a {"rewards":[...]} wrapper and drops the final
    /// comma. It also writes day 1, so on a claim ContinueClaim must run afterwards to store the
    /// advanced day.
    /// </summary>
    void SaveLocalData(List<DailyReward> localRewardsToClaim)
    {
        string json = "{\"rewards\":[";

        foreach (var item in localRewardsToClaim)
        {
            json += JsonUtility.ToJson(item) + ",";
        }

        json = json.Remove(json.Length - 1, 1);
        json += "]}";

        PlayerPrefs.SetString(DAILY_REWARD_LOCAL_REWARDS_LIST + child.childId, json);
        PlayerPrefs.SetInt(DAILY_REWARD_CURRENT_DAY + child.childId, 1);
    }


    

    /// <summary>
    /// Entry position maps to the day: entries 1–6 fill cardsSingle[i-1], and i stops growing at 7,
    /// so every later entry joins the day-7 list. With 9 entries that gives 6 single cards and 3
    /// compound items.
    /// </summary>
    public void CreateDailyRewardsGrid()
    {

        
        currentDay = PlayerPrefs.GetInt(DAILY_REWARD_CURRENT_DAY + child.childId);
        
        Debug.Log("<daily> CURRENT DAY IS " + currentDay + " ID " + DAILY_REWARD_CURRENT_DAY+child.childId);

        DailyRewardList rewardsToClaim = GetSavedDailyRewardData();

        List<DailyCompoundItemObject> items = new List<DailyCompoundItemObject>();

        int i = 1;
        foreach (var item in rewardsToClaim.rewards)
        {
            bool today = (i == currentDay) ? true : false;

            Sprite spr = Resources.Load<Sprite>("Pets/Pet Store/Images/" + item.id);
            if (i < 7)
            {
                DailyRewardDayCardSingle card = m_uICanvasDailyReward.cardsSingle[i - 1];
                card.SetInfoDay(DataManager.instance.GetTextUI("ui_day") + " " + i, "+"+item.quantity, spr);
                card.SetNormalStatus();
                card.SetClaimedStatus(item.claimed);
                // toClaimSingle is set only for the current day's card when it is unclaimed;
                // otherwise it keeps its previous value.
                if (today)

                    if (!item.claimed)
                        toClaimSingle = card;
                i++;
            }
            else
            {

                DailyCompoundItemObject d = new DailyCompoundItemObject();
                d.spr = Resources.Load<Sprite>("Pets/Pet Store/Images/" + item.id);
                d.amount = item.quantity;
                items.Add(d);

                m_uICanvasDailyReward.cardCompound.SetNormalStatus();
                // The compound card's claimed marker is cleared on every rebuild; after day 7 the
                // day key is deleted rather than the claim being shown.
                m_uICanvasDailyReward.cardCompound.SetClaimedStatus(false);
                toClaimCompound = m_uICanvasDailyReward.cardCompound;
            }
        }

        m_uICanvasDailyReward.cardCompound.SetInfoDay(DataManager.instance.GetTextUI("ui_day") + " 7", items.ToArray());

        ready = true;
    }

    public DailyRewardList GetSavedDailyRewardData()
    {
        return JsonUtility.FromJson<DailyRewardList>(PlayerPrefs.GetString(DAILY_REWARD_LOCAL_REWARDS_LIST + child.childId));
    }

    /// <summary>
    /// canClaim (set by the timer) is checked first, then connectivity. canClaim goes false and the
    /// timer switches to infinite wait straight away, so Update and repeated taps cannot start a
    /// second claim.
    /// </summary>
    public void Claim()
    {
        
        
        if (!canClaim)
        {
            Debug.Log("<daily> Can't claim. review Timers");
            return;
        }

        if (DataManager.instance.CheckInternetFast())
        {
            canClaim = false;

            m_dailyRewardsTimer.SetInfiteWaitTime();

            itemsToGive = new List<DailyReward>();
            json = GetSavedDailyRewardData();

            // Days 1–6 are granted at once; day 7 runs the chest coroutine, which fills
            // itemsToGive later.
            if (currentDay < 7)
            {
                // currentDay is 1-based, so day 3 uses cardsSingle[2].
                m_uICanvasDailyReward.cardsSingle[currentDay - 1].SetClaimedStatus(true);
                m_uICanvasDailyReward.PlayClip2();

                List<DailyReward> localRewardsToClaim = new List<DailyReward>();

                int j = 1;
                // Rebuilds the whole list with only the entry at position currentDay flagged, then
                // saves it so the flag survives restarts.
                foreach (var item in json.rewards)
                {
                    if (j == currentDay)
                    {
                        item.claimed = true;
                        itemsToGive.Add(item);
                    }

                    localRewardsToClaim.Add(item);
                    j++;
                }

                SaveLocalData   (localRewardsToClaim);


                if (toClaimSingle)
                {
                    toClaimSingle.SetNormalStatus();
                    toClaimSingle.SetClaimedStatus(true);
                }

                ContinueClaim();
            }
            else
            {
                StartCoroutine(ClaimDay7());
            }
        }
        else
        {
            ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            m_uICanvasDailyReward.ShowLoader(false);
        }

        


    }

    /// <summary>
    /// Timing: the chest opens, the items appear after 1 s, and 4 s later the card is marked
    /// claimed and every entry from index 6 on is granted. json is loaded in Claim just before this
    /// coroutine starts.
    /// </summary>
    IEnumerator ClaimDay7()
    {
        toClaim7 = m_uICanvasDailyReward.cardCompound;

        toClaim7.SetChestOpen();
        m_uICanvasDailyReward.PlayClipChest();

        

        yield return new WaitForSeconds(1f);
        toClaim7.ShowItems();
        m_uICanvasDailyReward.PlayClip1();

        yield return new WaitForSeconds(4f);
        toClaim7.SetClaimedStatus(true);
        for (int i = 6; i < json.rewards.Length; i++)
        {
            json.rewards[i].claimed = true;
            itemsToGive.Add(json.rewards[i]);
        }

        if (toClaimCompound)
        {
            toClaimCompound.SetNormalStatus();
            toClaimCompound.SetClaimedStatus(true);
        }

        ContinueClaim();

    }

    private DailyRewardDayCardCompound toClaim7;

    /// <summary>
    /// For days 1–6 the stored day goes up by one (day 6 becomes 7). For day 7 the key is deleted,
    /// so the next Load generates a new week.
    /// </summary>
    public void ContinueClaim()
    {
        
        GiveItems(itemsToGive);


        if (currentDay < 7)
        {
            currentDay++;
            PlayerPrefs.SetInt(DAILY_REWARD_CURRENT_DAY + child.childId, currentDay);
        }
        else
        {
           PlayerPrefs.DeleteKey(DAILY_REWARD_CURRENT_DAY + child.childId);
        }
    }

    /// <summary>
    /// Coins are added directly. Any other id collects every catalog entry with a matching name,
    /// and an id with no match grants nothing. The catalog is loaded first if it is empty.
    /// </summary>
    public void GiveItems(List<DailyReward> items)
    {
        if (DataManager.instance.itemCatalogs.Count == 0)
            DataManager.instance.LoadInfoBaseItemsData();

        List<OpenItemCatalog> openItemsToGive = new List<OpenItemCatalog>();
        
        foreach (var item in items)
        {
            Debug.Log("<daily> Give Item To Player: ID " + item.id + " x " + item.amount);

            if(item.id=="coins")
            {
                ActivityManager.instance.coins.AddCoinsFromWorld(item.amount);
                m_dailyRewardsTimer.SetClaimedDone();
            }
            else
            {
                foreach (var itemCatalog in DataManager.instance.itemCatalogs)
                {

                    if (itemCatalog.name == item.id)
                    {
                        openItemsToGive.Add(itemCatalog);

                        
                    }
                }
            }
        }

        PutItems(openItemsToGive);

        StartCoroutine(HideWindow());

    }
    /// <summary>
    /// Each item is sent as a zero-price purchase request. Result code 1 records the claim with the
    /// timer, code 41 opens the expired-session window, and any other code shows the no-internet
    /// banner.
    /// </summary>
    private void PutItems(List<OpenItemCatalog> openItemsToGive)
    {
        foreach (OpenItemCatalog openItem in openItemsToGive)
        {
            openItem.price = 0;
            UnityEngine.Networking.UnityWebRequest request = DataManager.instance.apiChild.PUT_Buy_Item(child, openItem);
            DataManager.instance.apiChild.WFR(request, (int code) =>
            {
                switch (code)
                {
                    case 1:
                        Debug.Log("<daily> - Item was buyed: " + openItem.name);
                        m_dailyRewardsTimer.SetClaimedDone();
                        break;
                    case 41:
                        {
                            ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                        }
                        break;
                    default:
                        Debug.LogError("- ERROR - General");
                        ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
                        break;
                }
            });
        }
    }

   

    /// <summary>
    /// Keeps the claim button in its loading state for 2 s.
    /// </summary>
    IEnumerator HideWindow()
    {
        m_uICanvasDailyReward.ShowLoader(true);
        yield return new WaitForSeconds(2f);

        m_uICanvasDailyReward.ShowLoader(false);
    }

    #endregion





    #endregion
}
