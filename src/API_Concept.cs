/*
 * Reports a child's learning-activity results to the server. OpenConceptAttemptDTO bundles the
 * child, the language, a success flag for each concept, the duration, coins, completion and a
 * formatted date. PUT_ConceptAttempt turns it into an unsent PUT /attempt request, and
 * WFR_PUT_ConceptAttempt sends it and reports 1, 41 or 0 to a callback. The achievement card and
 * concept classes describe progress records, and a card can refer to a parent card.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class OpenAchievementCard
{
    public OpenAchievementCard parentAchievementCard;
    public long achievementCardId;

    public bool achievementIndicator;
    public float completeness;
    public string name;
    public float performance;
    public string slug; // Identificador do achievement card
    public string status;

    public OpenAchievementCard(OpenAchievementCard parentAchievementCard, long achievementCardId, bool achievementIndicator, float completeness, string name, float performance, string slug, string status)
    {
        this.parentAchievementCard = parentAchievementCard;
        this.achievementCardId = achievementCardId;
        this.achievementIndicator = achievementIndicator;
        this.completeness = completeness;
        this.name = name;
        this.performance = performance;
        this.slug = slug;
        this.status = status;
    }
}

[System.Serializable]
public class OpenConcept
{
    public OpenAchievementCard achievementCard;
    public long conceptId;
    public string name;

    public OpenConcept(OpenAchievementCard achievementCard, long conceptId, string name)
    {
        this.achievementCard = achievementCard;
        this.conceptId = conceptId;
        this.name = name;
    }
}

[System.Serializable]
public class OpenConceptAttempt
{
    /// <summary>
    /// Each attempt names its achievement card and its concept by slug and records the result as a
    /// success flag.
    /// </summary>
    public string achievementCardSlug;
    public string conceptSlug;
    public bool success;

    public OpenConceptAttempt(string achievementCardSlug, string conceptSlug, bool success)
    {
        this.achievementCardSlug = achievementCardSlug;
        this.conceptSlug = conceptSlug;
        this.success = success;
    }
}

[System.Serializable]
public class OpenConceptAttemptDTO
{
    public OpenChild child;
    public string languageIsoCode;
    public OpenConceptAttempt[] conceptAttempts;
    public int duration;
    public string date;
    public string learningActivitySlug;
    public int coins;
    public bool completed;

    public OpenConceptAttemptDTO(OpenChild child, string activitySlug, string languageIsoCode, 
        OpenConceptAttempt[] conceptAttempts, int duration, int coins, DateTime date, bool completed)
    {
        Debug.Log($"- OpenConceptAttemptDTO: {duration}");
        this.child = child;
        this.conceptAttempts = conceptAttempts;
        this.duration = duration;
        this.learningActivitySlug = activitySlug;
        this.languageIsoCode = languageIsoCode;
        // The date is sent as text, year-month-day plus 24-hour time with seconds, because
        // JsonUtility does not serialize DateTime.
        this.date = date.ToString("yyyy-MM-dd HH:mm:ss");
        this.coins = coins;
        this.completed = completed;
    }
}

public class API_Concept : API
{
    SafeLog<OpenConceptAttemptDTO> logsAttemps;
    private bool init = false;

    public UnityWebRequest PUT_ConceptAttempt(OpenConceptAttemptDTO conceptAttempt)
    {
        UnityWebRequest request = new UnityWebRequest(urlServer + "/attempt", UnityWebRequest.kHttpVerbPUT);

        // JsonUtility writes the nested child, including its lists, together with the attempt
        // array into one body.
        string dataJson = JsonUtility.ToJson(conceptAttempt);

        if (!string.IsNullOrEmpty(dataJson))
        {
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(dataJson);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);

            Debug.LogWarning($"<api><json> - SENDING - PUT_ConceptAttempt: {dataJson}");
        }

        // These headers are set outside the block, so the token is attached even when no body was
        // assigned.
        request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        request.SetRequestHeader(AUTHORIZATION, GetToken());

        return request;
    }

    public System.Collections.IEnumerator WFR_PUT_ConceptAttempt(UnityWebRequest data, Action<int> action) // WFR = WaitForRequest
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError(("<api> - There was an error sending request: " + data.error + " " + data.responseCode.ToString()));

            // There is no 503 case here, so a 503 reports 0 like any other failure. Each yield
            // break ends the coroutine right after the callback.
            switch (data.responseCode)
            {
                case 401:
                    
                    action(41);
                    yield break;
                case 400:
                case 402:
                case 403:

                    action(0);
                    yield break;
                default:

                    action(0);
                    yield break;
            }
        }
        else
        {
            Debug.Log("<api> - SUCCESSFUL - PUT_ConceptAttempt");

            action(1);
         }
    }

    /// <summary>
    /// Creates the attempt log only once. The init flag makes repeated calls harmless, and Start
    /// calls this when the component starts.
    /// </summary>
    void EnsureInit()
    {
        if (init)
            return;
        logsAttemps = new SafeLog<OpenConceptAttemptDTO>("open_user_logs_attempts.json", SafeLogType.FMT_JSON);
        init = true;
    }
    private void Start()
    {
        EnsureInit();
    }
}
