/*
 * Defines serializable shapes for item types, catalog entries and owned items, and fetches item
 * types and the item catalog with authenticated GET requests. Each GET_ method only builds a
 * request with the JSON content type and the token from GetToken. The matching WFR_ coroutine
 * sends it, runs a private parser on success and then reports a status through its callback.
 * Parsed results go into static fields that are shared by every API_Item instance. Each successful
 * parse replaces whatever an earlier request stored, and the fields stay null until their first
 * successful parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

/// <summary>
/// Unity's JSON serialization fills nested custom classes like this one, held in
/// OpenItemCatalog.itemType, only when they are marked Serializable.
/// </summary>
[Serializable]
public class OpenItemType
{
    public string name;
    public long itemTypeId;

    public OpenItemType()
    {
    }
    public OpenItemType(string name, long itemTypeId)
    {
        this.name = name;
        this.itemTypeId = itemTypeId;
    }
}

[Serializable]
public class OpenItemCatalog
{
    public string description;
    public long itemCatalogId;
    public OpenItemType itemType;
    public int maxAgeRange;
    public int minAgeRange;
    public string name;
    public float price;
    public int quantity;
    public bool consumable;

    public OpenItemCatalog()
    {
    }
    /// <summary>
    /// Sets every field except consumable, which stays false when an entry is built through this
    /// constructor.
    /// </summary>
    public OpenItemCatalog(string description, long itemCatalogId, OpenItemType itemType, int maxAgeRange, int minAgeRange, string name, float price, int quantity)
    {
        this.description = description;
        this.itemCatalogId = itemCatalogId;
        this.itemType = itemType;
        this.maxAgeRange = maxAgeRange;
        this.minAgeRange = minAgeRange;
        this.name = name;
        this.price = price;
        this.quantity = quantity;
    }
}

[Serializable]
public class OpenItem
{
    public OpenItemCatalog itemCatalog;
    public long itemId;
    public int quantity;

    public OpenItem()
    {

    }
    /// <summary>
    /// itemId defaults to -1 when omitted, so new OpenItem(catalog, 2) holds quantity 2 and itemId
    /// -1; the catalog reference is stored, not copied.
    /// </summary>
    public OpenItem(OpenItemCatalog itemCatalog, int quantity, long itemId = -1)
    {
        this.itemCatalog = itemCatalog;
        this.itemId = itemId;
        this.quantity = quantity;
    }
}

public class API_Item : API
{
    /// <summary>
    /// Static, so it is written by whichever instance last finished DoParse_ItemTypeList and reads
    /// the same from all instances; null before that.
    /// </summary>
    public static List<OpenItemType> itemTypeListParse;
    /// <summary>
    /// Holds the first element parsed by DoParse_ItemType, or null when the parsed array was empty.
    /// </summary>
    public static OpenItemType itemTypeParse;

    public static List<OpenItemCatalog> itemCatalogListParse;

    //******************************************************
    //  --------------------  GET ITEM TYPE -------------
    //******************************************************

    public UnityWebRequest GET_ItemTypeList()
    {
        string urlAux = urlServer + "/item-type";
        Debug.Log(" - urlAux: " + urlAux);
        UnityWebRequest data = new UnityWebRequest(urlAux, "GET");
        data.downloadHandler = new DownloadHandlerBuffer();

        data.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        data.SetRequestHeader(AUTHORIZATION, GetToken());

        return data;
    }

    /// <summary>
    /// Sends the request built by GET_ItemTypeList and calls action when it finishes: 1 after
    /// itemTypeListParse is refilled, 503 for HTTP 503, and 0 for every other failure including
    /// 401. An exception from parsing stops the coroutine before action runs.
    /// </summary>
    public IEnumerator WFR_GET_ItemTypeList(UnityWebRequest data, Action<int> action)
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError("There was an error sending request: " + data.error + " " + data.responseCode);
            switch (data.responseCode)
            {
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
            Debug.Log("- SUCCESSFUL - GET_ItemType");
            DoParse_ItemTypeList(data.downloadHandler.text);
            action(1);
        }
    }

    private void DoParse_ItemTypeList(string textToParse)
    {
        // Wraps the JSON array body as the value of an Items key, e.g.
        // [{"name":"a","itemTypeId":1}] becomes { "Items": [...]}, so JsonHelper.FromJson receives
        // an object rather than a bare array.
        textToParse = "{ \"Items\": " + textToParse + "}";
        JSONNode N = JSON.Parse(textToParse);
        Debug.LogWarning("JSON - DO PARSE - ItemType: " + textToParse);
        OpenItemType[] received = JsonHelper.FromJson<OpenItemType>(textToParse);
        // A fresh list replaces the old one, so an empty array response leaves the list empty
        // while earlier references keep their old contents.
        itemTypeListParse = new List<OpenItemType>();
        for (int i = 0; i < received.Length; i++)
        {
            itemTypeListParse.Add(received[i]);
        }
    }

    //******************************************************
    //  --------------------  GET ITEM TYPE -------------
    //******************************************************

    public UnityWebRequest GET_ItemType(string id)
    {
        string urlAux = urlServer + "/item-type/" + id;
        Debug.Log(" - urlAux: " + urlAux);
        UnityWebRequest data = new UnityWebRequest(urlAux, "GET");
        data.downloadHandler = new DownloadHandlerBuffer();

        data.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        data.SetRequestHeader(AUTHORIZATION, GetToken());

        return data;
    }

    /// <summary>
    /// Same status mapping as WFR_GET_ItemTypeList, with 401 reporting 0; on success itemTypeParse
    /// is set before action(1).
    /// </summary>
    public IEnumerator WFR_GET_ItemType(UnityWebRequest data, Action<int> action)
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError("There was an error sending request: " + data.error + " " + data.responseCode);
            switch (data.responseCode)
            {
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
            Debug.Log("- SUCCESSFUL - GET_ItemType");
            DoParse_ItemType(data.downloadHandler.text);
            action(1);
        }
    }

    private void DoParse_ItemType(string textToParse)
    {
        textToParse = "{ \"Items\": " + textToParse + "}";
        JSONNode N = JSON.Parse(textToParse);
        Debug.LogWarning("JSON - DO PARSE - ItemType: " + textToParse);
        OpenItemType[] received = JsonHelper.FromJson<OpenItemType>(textToParse);
        // Keeps only the first parsed element: an array of three types stores the first one, and
        // an empty array stores null.
        itemTypeParse = received.Length > 0 ? received[0] : null;
    }

    //******************************************************
    //  --------------------  GET ITEM CATALOG --------------
    //******************************************************

    public UnityWebRequest GET_ItemCatalogList()
    {
        string urlAux = urlServer + "/item-catalog";
        Debug.Log(" - urlAux: " + urlAux);
        UnityWebRequest data = new UnityWebRequest(urlAux, "GET");
        data.downloadHandler = new DownloadHandlerBuffer();

        data.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        data.SetRequestHeader(AUTHORIZATION, GetToken());

        return data;
    }

    /// <summary>
    /// Unlike the item type coroutines, a 401 here reports 41, while 403, 500 and other failures
    /// report 0 and 503 reports 503.
    /// </summary>
    public IEnumerator WFR_GET_ItemCatalogList(UnityWebRequest data, Action<int> action)
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError("There was an error sending request: " + data.error + " " + data.responseCode);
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
            Debug.Log("- SUCCESSFUL - GET_ItemCatalog");
            // Fills itemCatalogListParse before action(1), so the callback can read the catalog
            // right away.
            DoParse_ItemCatalogList(data.downloadHandler.text);
            action(1);
        }
    }

    private void DoParse_ItemCatalogList(string textToParse)
    {
        textToParse = "{ \"Items\": " + textToParse + "}";
        JSONNode N = JSON.Parse(textToParse);
        Debug.LogWarning("JSON - DO PARSE - ItemCatalog: " + textToParse);
        OpenItemCatalog[] received = JsonHelper.FromJson<OpenItemCatalog>(textToParse);
        // Replaced rather than appended, so the static list holds only the latest successful
        // catalog response.
        itemCatalogListParse = new List<OpenItemCatalog>();
        for (int i = 0; i < received.Length; i++)
        {
            itemCatalogListParse.Add(received[i]);
        }
    }
}
