/*
 * Serializable progress records. IntelligenceData holds ActivityData entries. WorldSystemData
 * holds worlds, which hold lands. An activity's progress comes from
 * ActivityManager.instance.generalCard, and an intelligence's progress is averaged over
 * ActivityManager's activity count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ActivityData
{
    public string name;

    public int bestTimeMinutes;

    public int bestTimeSeconds;

    public bool playedFirtsTime;

    public float progressActivity;

    public ActivityData(string nameChallenge)
    {
        name = nameChallenge;
        bestTimeMinutes = 0;
        bestTimeSeconds = 0;
        playedFirtsTime = false;
        progressActivity = 0;
    }

    /// <summary>
    /// Overwrites without comparing, so the caller decides whether the time is better.
    /// </summary>
    public void SetNewRecord(int min,int sec)
    {
        bestTimeMinutes = min;
        bestTimeSeconds = sec;
    }

    /// <summary>
    /// Resets to 0 first. If no general card is set, progress stays 0 and an error is logged.
    /// </summary>
    public void SetProgressActivityByCards()
    {
        progressActivity = 0; //Reset

        if (ActivityManager.instance.generalCard != null)
        {            
                    progressActivity += ActivityManager.instance.generalCard.achievementPercentage;

                    Debug.Log("<intelligence><ac> = SetProgressActivityByCards() - generalCard.aP; "
                        + ActivityManager.instance.generalCard.achievementPercentage.ToString()
                        + " pC "
                        + progressActivity.ToString());
            
        }
        else
        {
            Debug.LogError("<intelligence><ac> = No General Card assigned, review controller.");
        }

    }
}

[System.Serializable]
public class IntelligenceData
{
    public string name;

    /// <summary>
    /// Recomputed by SetProgressIntelligence; proIntePlataform is only zeroed by the constructor
    /// here.
    /// </summary>
    public float proInteDevice;

    public float proIntePlataform;

    public List<ActivityData> activities;
    public int timePlayed;
    public IntelligenceData(string n)
    {
        name = n;
        proInteDevice = 0;
        proIntePlataform = 0;
        activities = new List<ActivityData>();
        timePlayed = 0;
    }

    /// <summary>
    /// Leaves activities null; GetActivityData and SetProgressIntelligence both handle that.
    /// </summary>
    public IntelligenceData() { }

    /// <summary>
    /// Searches linearly for the first entry whose name equals ActivityManager.activityToPlay and
    /// returns null if none matches. A null list is replaced with an empty one first.
    /// </summary>
    public ActivityData GetActivityData()
    {
        Debug.LogWarning("<intelligence> = GetActivityData() for " + this.name);

        if(activities == null)
        {
            activities = new List<ActivityData>();
        }

        foreach (ActivityData data in activities)
        {
            Debug.Log("<intelligence> data.name: " + data.name + " == " + ActivityManager.activityToPlay);
            if (data.name == ActivityManager.activityToPlay)
            {
                Debug.LogWarning("<intelligence> = Activity Data FOUND for " + this.name);
                return data;
            }
        }

        Debug.Log("<intelligence> - Activity Data NOT FOUND");

        return null;
    }

    public void SetProgressIntelligence()
    {
        Debug.LogWarning("<intelligence> = SetProgressIntelligence()");

        proInteDevice = 0;

        if (activities != null)
        {
            foreach (ActivityData a in activities)
            {
                Debug.Log("<data><intelligence> - SetProgressIntelligence():  " + a.progressActivity.ToString() + " - " + a.name);
                proInteDevice += a.progressActivity;
            }

            // Divides by ActivityManager's total activity count, not the list length, so
            // activities without a record count as 0. For example, records of 50 and 100 with 4
            // activities give 37.5.
            proInteDevice /= ActivityManager.instance.GetNumberActivities();
            Debug.Log("<data><intelligence> - proInteDevice: " + proInteDevice.ToString());
        }
        else
        {
            Debug.LogWarning("<data><intelligence> - SetProgressIntelligence() - Activities are null");
        }

    }

    /// <summary>
    /// Adds t as given, with no bounds check.
    /// </summary>
    public void AddTimePlayed(int t)
    {
        Debug.LogWarning(" = AddTimePlayed() in " + timePlayed.ToString() + " more "+t.ToString());
        timePlayed += t;
        Debug.Log(" - " + timePlayed.ToString());
        
    }
}



[System.Serializable]
public class WorldSystemData
{
    public string id;
    public List<WorldData> worlds;
    public WorldSystemData(string id)
    {
        this.id = id;
        worlds = new List<WorldData>();
    }
    /// <summary>
    /// Leaves worlds null.
    /// </summary>
    public WorldSystemData() { }
}

[System.Serializable]
public class WorldData
{
    /// <summary>
    /// First letter should be cap like "Pkt1_en"
    /// </summary>
    public string level;
    public string key;
    public List<LandData> lands;
    public WorldData(string lv, string k)
    {
        level = lv;
        key = k;
        lands = new List<LandData>();
    }
 }


[System.Serializable]
public class LandData
{
    public string id;
    public bool enable;
    /// <summary>
    /// Lands are disabled unless b is passed.
    /// </summary>
    public LandData(string id, bool b = false)
    {
        this.id = id;
        this.enable = b;
    }
}
