/*
 * Builds and runs authenticated GET requests for intelligence data and keeps the parsed results on
 * this component. Each query has a GET_ method that only builds a UnityWebRequest with the JSON
 * content type and the token from GetToken. It also has a WFR_ coroutine that sends that request,
 * parses the body on success and then reports a status through its callback. Nothing is sent until
 * the request from a GET_ method is passed to the matching WFR_ coroutine. The general and
 * per-child list queries both overwrite intelligencesInfoBase, so whichever finishes last wins,
 * while the full per-child query fills intelligencesDataObtained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

public class API_Intelligence : API
{
    /// <summary>
    /// Filled by DoParse_All_Intelligences; public, so it shows under this heading in the
    /// Inspector.
    /// </summary>
    [Header("DATA INTELLIGENCES OBTAINED")]
    public IntelligenceDataChild intelligencesDataObtained;
    /// <summary>
    /// Replaced with a new list on each parse, not appended to, so code still holding the previous
    /// list keeps the old contents.
    /// </summary>
    [Header("INFO BASE INTELLIGENCES")]
    public List<Intelligence> intelligencesInfoBase;

    //******************************************************
    //  --------------------  GET INTELLIGENCES ------------
    //******************************************************

    public UnityWebRequest GET_Intelligences()
    {
        UnityWebRequest data = new UnityWebRequest(urlServer + "/intelligence", "GET");
        data.downloadHandler = new DownloadHandlerBuffer();

        data.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        data.SetRequestHeader(AUTHORIZATION, GetToken());

        return data;
    }

    /// <summary>
    /// Yields until the request finishes, then calls action with 1 after a successful parse, 503
    /// for HTTP 503, and 0 for every other failure, 401 included. An exception from parsing stops
    /// the coroutine before action runs.
    /// </summary>
    public IEnumerator WFR_GET_Intelligences(UnityWebRequest data, Action<int> action)
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError("<api><intelligence> - There was an error sending request: " + data.error + " " + data.responseCode);
            switch (data.responseCode)
            {
                // Unlike the two child queries, which report 41, a 401 here reports 0 like the
                // other failures.
                case (long)401:
                    action(0);
                    break;
                case (long)403:
                    action(0);
                    break;
                case (long)500:
                    action(0);
                    break;
                case (long)503:
                    action(503);
                    break;
                default:
                    action(0);
                    break;
            }
        }
        else
        {
            Debug.Log("<api><intelligence> - SUCCESSFUL - GET_Intelligences");
            // Parsing runs before action(1) so the callback can read intelligencesInfoBase already
            // filled.
            DoParse_Intelligences(data.downloadHandler.text);
            action(1);
        }
    }

    public void DoParse_Intelligences(string textToParse)
    {
        // The body is treated as a JSON array and wrapped as the value of an Items key, e.g.
        // [{...},{...}] becomes { "Items": [{...},{...}]}, so JsonHelper.FromJson receives an
        // object instead of a bare array.
        textToParse = "{ \"Items\": " + textToParse + "}";
        JSONNode N = JSON.Parse(textToParse);
        Debug.LogWarning("<api><intelligence>  JSON - DO PARSE - Intelligences: " + textToParse);
        Intelligence[] received = JsonHelper.FromJson<Intelligence>(textToParse);
        // A fresh list is built each time, so a response with an empty array leaves
        // intelligencesInfoBase empty rather than keeping the previous results.
        intelligencesInfoBase = new List<Intelligence>();
        for (int i = 0; i < received.Length; i++)
        {
            intelligencesInfoBase.Add(received[i]);
        }
    }

    //******************************************************
    //  --------------GET CHILD INTELLIGENCES ---------------
    //******************************************************

    public UnityWebRequest GET_Child_Intelligences(string id, string isocode)
    {
        Debug.LogWarning("<api><intelligence> = GET_Child_Intelligences " + isocode);
        // Both values are concatenated into the path as given; for isocode "en" and id "42" the
        // path is /intelligence/en/child/42.
        UnityWebRequest data = new UnityWebRequest(urlServer + "/intelligence/" + isocode + "/child/" + id, "GET");
        data.downloadHandler = new DownloadHandlerBuffer();

        data.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        data.SetRequestHeader(AUTHORIZATION, GetToken());

        return data;
    }

    /// <summary>
    /// Same flow as WFR_GET_Intelligences, with its result also landing in intelligencesInfoBase.
    /// Here a 401 reports 41 instead of 0, the only code that separates an authorization failure
    /// from other errors.
    /// </summary>
    public IEnumerator WFR_GET_Child_Intelligences(UnityWebRequest data, Action<int> action)
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError("<api><intelligence> There was an error sending request: " + data.error + " " + data.responseCode);
            switch (data.responseCode)
            {
                case (long)401:
                    action(41);
                    break;
                case (long)403:
                    action(0);
                    break;
                case (long)500:
                    action(0);
                    break;
                case (long)503:
                    action(503);
                    break;
                default:
                    action(0);
                    break;
            }
        }
        else
        {
            Debug.Log("<api><intelligence> - SUCCESSFUL - GET_Child_Intelligences");
            // Reuses the general parser, so this child-specific list overwrites any list loaded by
            // WFR_GET_Intelligences.
            DoParse_Intelligences(data.downloadHandler.text);
            action(1);
        }
    }

    //******************************************************
    //  --------------GET CHILD ALL INTELLIGENCES -------------
    //******************************************************

    public UnityWebRequest GET_Child_All_Intelligences(string id, string isocode)
    {
        Debug.LogWarning("<api><intelligence> = GET_Child_ALL_Intelligences " + isocode + " for " + id);
        // Appends /la to the child path, e.g. /intelligence/en/child/42/la; this response is read
        // as one object rather than an array.
        UnityWebRequest data = new UnityWebRequest(urlServer + "/intelligence/" + isocode + "/child/" + id + "/la" , "GET");
        data.downloadHandler = new DownloadHandlerBuffer();

        data.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        data.SetRequestHeader(AUTHORIZATION, GetToken());

        return data;
    }

    public IEnumerator WFR_GET_Child_All_Intelligences(UnityWebRequest data, Action<int> action)
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError("<api><intelligence> There was an error sending request: " + data.error + " " + data.responseCode);
            switch (data.responseCode)
            {
                case (long)401:
                    action(41);
                    break;
                case (long)403:
                    action(0);
                    break;
                case (long)500:
                    action(0);
                    break;
                case (long)503:
                    action(503);
                    break;
                default:
                    action(0);
                    break;
            }
        }
        else
        {
            Debug.Log("<api><intelligence> - SUCCESSFUL - GET_Child_All_Intelligences");
            // Unlike the other two queries, this parses into intelligencesDataObtained and leaves
            // intelligencesInfoBase untouched.
            DoParse_All_Intelligences(data.downloadHandler.text);
            action(1);
        }
    }

    public void DoParse_All_Intelligences(string textToParse)
    {
        Debug.LogWarning("<api><intelligence>  JSON - DO PARSE - Intelligences: " + textToParse);
        // The body is read unwrapped, so it must be a JSON object whose keys match the fields of
        // IntelligenceDataChild. JsonUtility leaves fields with no matching key at their defaults
        // and throws on malformed JSON, which ends the coroutine before action(1).
        intelligencesDataObtained = JsonUtility.FromJson<IntelligenceDataChild>(textToParse);
    }
}
