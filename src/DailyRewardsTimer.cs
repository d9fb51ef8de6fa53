/*
 * Decides when the daily reward becomes claimable for the current child. It fetches the current
 * Unix time from a world-time web service and compares it with the last claim time stored in
 * PlayerPrefs. When enough time has passed, it counts down an extra delay in localTimer, and when
 * that reaches zero Update sets DailyRewardsManager.canClaim. Delay progress is saved in OnDisable
 * so it resumes in the next session, and SetClaimedDone stores the fetched time as the new claim
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DailyRewardsTimer : MonoBehaviour
{
    #region Default settings
    /// <summary>
    /// Fields mirror the JSON reply; only unixtime is read.
    /// </summary>
    public class ServerTime
    {
        public string abbreviation, client_ip, datetime;
        public int day_of_week, day_of_year;
        public bool dst;
        public string dst_from;
        public int dst_offset;
        public string dst_until;
        public int raw_offset;
        public string timezone;
        public int unixtime;
        public string utc_datetime, utc_offset;
        public int week_number;
    }

    /// <summary>
    /// timeWait and timeDelay are in seconds, timeDelayFirst is the first-day delay, and
    /// unixtimeOld holds this session's server time.
    /// </summary>
    int timeWait = 86400,timeDelay = 1800,timeDelayFirst,unixtimeOld;
    bool ready;
    bool delayRunning;
    float delayClaimTotal;

    [HideInInspector]
    public string DAILY_REWARD_LAST_UNIX_TIME = "DAILY_REWARD_LAST_UNIX_TIME";
    [HideInInspector]
    public string DAILY_REWARD_LAST_DELAY_TIME = "DAILY_REWARD_LAST_DELAY_TIME";
    [HideInInspector]
    public string DAILY_FIRST_UNIQUE_DAY_DELAY = "DAILY_FIRST_UNIQUE_DAY_DELAY";
    #endregion

    #region
    public float localTimer;

    #endregion
    public void Start()
    {
        LoadDailyRewardsTimes();
    }

    OpenChild child;
    public void LoadDailyRewardsTimes()
    {
        if (DataManager.instance.InFreeMode())
            return;

        child = new OpenChild();
        if (DataManager.schoolMode)
            child = ChildrenManager.instance.currentStudent;
        else
            child = ChildrenManager.instance.currentOpenChild;


        // The huge timer and ready being false keep Update from opening a claim until the server
        // time has been checked.
        SetInfiteWaitTime();
        ready = false;
        delayRunning = false;
        StartCoroutine(GetRequest("https://worldtimeapi.org/api/timezone/America/Santiago"));
    }

    void Update()
    {
        if (ready)
        {
            if (localTimer > 0)
            {
                localTimer -= Time.deltaTime;
            }
            else
            {
                
                if (!DailyRewardsManager.instance.canClaim)
                    DailyRewardsManager.instance.canClaim = true;
            }
        }
    }

    /// <summary>
    /// A stored claim time of zero means the child has never claimed, so the delay check starts at
    /// once; otherwise the elapsed value must exceed timeWait. If it does not, ready turns on with
    /// the timer still huge, so no claim opens this session.
    /// </summary>
    private void TimeCheck(string jsonString)
    {
        bool timeToClaim = false;
        Debug.Log("<daily><timer> " + jsonString);
        ServerTime jsonSr = JsonUtility.FromJson<ServerTime>(jsonString);
        unixtimeOld = jsonSr.unixtime;

        int lastUnixTimeClaim = PlayerPrefs.GetInt(DAILY_REWARD_LAST_UNIX_TIME+child.childId);

        if (lastUnixTimeClaim == 0)
            timeToClaim = true;
        else
        {
            double diff = (UnixTimeToDateTime(unixtimeOld) - UnixTimeToDateTime(lastUnixTimeClaim)).TotalSeconds*1000;
            Debug.Log("<daily><timer> Han pasado " + diff + " segundos y debes esperar " + timeWait + " segundos para poder reclamar tu premio. Se volverá a validar cuando vuelvas a entrar a esta escena o presiones el boton stop/play de Unity.");
            if (diff > timeWait)
                timeToClaim = true;
        }

        if (timeToClaim)
        {
            DelayCheck();
        }
        else
        {
            ready = true;
        }
    }

    private void DelayCheck()
    {
        int lastDelayTimeClaim =  PlayerPrefs.GetInt(DAILY_REWARD_LAST_DELAY_TIME + child.childId);

        PlayerPrefs.SetInt(DAILY_REWARD_LAST_DELAY_TIME + child.childId, Mathf.FloorToInt(lastDelayTimeClaim));
        lastDelayTimeClaim = PlayerPrefs.GetInt(DAILY_REWARD_LAST_DELAY_TIME + child.childId);

        float actualDelayClaim = timeDelay;

        // On day 1, timeDelayFirst replaces the normal delay until SetClaimedDone sets the
        // first-day flag.
        if (DailyRewardsManager.instance.currentDay == 1){
            if(  PlayerPrefs.GetInt(DAILY_FIRST_UNIQUE_DAY_DELAY + child.childId) == 0)
            {
                actualDelayClaim = timeDelayFirst;
                
            }
        }

        Debug.Log("<daily><delay> Ya esperaste el tiempo diario, ahora debes esperar un retraso de "+ actualDelayClaim + " segundos. Esta validacion se hace entiempo real.. espera...");

        // Remaining time is the delay minus saved progress, so 1800 − 600 leaves 1200 s.
        // delayClaimTotal keeps 1800 so that OnDisable can save 1800 minus the time remaining.
        localTimer = actualDelayClaim - lastDelayTimeClaim;
        delayClaimTotal = actualDelayClaim;
        delayRunning = true;

        if (lastDelayTimeClaim > timeDelay)
        {
            DailyRewardsManager.instance.canClaim = true;
        }
            

        ready = true;
    }

    /// <summary>
    /// Called after a successful grant. It blocks claims, saves this session's server time as the
    /// last claim, clears saved delay progress and freezes the countdown.
    /// </summary>
    public void SetClaimedDone()
    {
        DailyRewardsManager.instance.canClaim = false;
        PlayerPrefs.SetInt(DAILY_REWARD_LAST_UNIX_TIME + child.childId, unixtimeOld);
        delayRunning = false;
        PlayerPrefs.DeleteKey(DAILY_REWARD_LAST_DELAY_TIME + child.childId);

        SetInfiteWaitTime();

        if (DailyRewardsManager.instance.currentDay == 1)
        {
            if (PlayerPrefs.GetInt(DAILY_FIRST_UNIQUE_DAY_DELAY + child.childId) == 0)
            {
                PlayerPrefs.SetInt(DAILY_FIRST_UNIQUE_DAY_DELAY + child.childId, 1);
                
            }
        }
        
    }
    #region GET REQUEST

    /// <summary>
    /// Only a successful reply reaches TimeCheck. On any error ready stays false, so the timer
    /// never sets canClaim this session. The last path segment labels the log lines.
    /// </summary>
    IEnumerator GetRequest(string uri)
    {

        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            string[] pages = uri.Split('/');
            int page = pages.Length - 1;

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(pages[page] + ": Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(pages[page] + ": HTTP Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:
                    TimeCheck(webRequest.downloadHandler.text);
                    
                    break;
            }
        }
    }





    #endregion

    public void SetInfiteWaitTime()
    {
        localTimer = 9999999;
    }

    /// <summary>
    /// Saves the elapsed delay seconds: a total of 1800 with 1200 left stores 600, which DelayCheck
    /// reads back.
    /// </summary>
    void OnDisable()
    {
        if (delayRunning)
            PlayerPrefs.SetInt(DAILY_REWARD_LAST_DELAY_TIME + child.childId, Mathf.FloorToInt(delayClaimTotal - localTimer));
    }

    #region CONVERSOR y TIMER
    /// <summary>
    /// Adds the argument as milliseconds to the UTC epoch and returns the result in local time.
    /// </summary>
    public System.DateTime UnixTimeToDateTime(long unixtime)
    {
        System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dateTime = dateTime.AddMilliseconds(unixtime).ToLocalTime();
        return dateTime;
    }

    #endregion


}
