/*
 * Builds and runs the requests for a parent's children: list, create, update and delete a child,
 * add coins, and buy or consume items. Each builder method returns an unsent UnityWebRequest
 * carrying the JSON content type and the token from GetToken. The matching WFR coroutine sends it,
 * maps the result to an int code and, for list and single-child replies, parses the body into the
 * static childrenParse or childParse before calling back. Those statics are shared by every
 * instance and hold only the latest parse. The DTO classes above fix the JSON shape that
 * JsonUtility writes and reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class ChildPreferenceDTO
{
    public IntelligenceDTO intelligence;
}

[System.Serializable]
public class ChildDTO
{
    public int age;
    public string colorAvatar;
    public string gender;
    public string name;
    public int coins;
    public LanguageDTO primaryLanguage;
    public LanguageDTO secondaryLanguage;
    public List<ChildPreferenceDTO> childPreferences;
}

/// <summary>
/// Client-side model of a child. JsonUtility fills the public fields by name, and childId is the
/// value the coin and item requests send.
/// </summary>
[System.Serializable]
public class OpenChild
{
    public int childId;
    public int age;
    public string colorAvatar;
    public string gender;
    public string name;
    public int coins;
    public Language primaryLanguage;
    public Language secondaryLanguage;
    public List<ChildPreference> childPreferences;
    public List<OpenPet> pets;
    public List<OpenItem> items;

    public OpenChild()
    { }

    /// <summary>
    /// Copies field by field. The preference, pet and item lists are shared with the source rather
    /// than duplicated, so changing a list's contents affects both objects.
    /// </summary>
    public OpenChild(OpenChild op)
    {
        childId = op.childId;
        age = op.age;
        colorAvatar = op.colorAvatar;
        gender = op.gender;
        name = op.name;
        coins = op.coins;
        primaryLanguage = op.primaryLanguage;
        secondaryLanguage = op.secondaryLanguage;
        childPreferences = op.childPreferences;
        pets = op.pets;
        items = op.items;
    }

    /// <summary>
    /// Returns the text before the first space, so "Ana Maria" gives "Ana". A name with no space
    /// comes back whole, a leading space yields an empty string, and a null name throws.
    /// </summary>
    public string GetFirtsName()
    {
        if (name.Contains(" "))
        {
            return name.Split(' ')[0];
        }
        else
        {
            return name;
        }
    }
}

[System.Serializable]
public class ChildPreference
{
    public int childPreferenceId;
    public Intelligence intelligence;
}

[System.Serializable]
public class ChildCoinDTO
{
    public long childId;
    public long coins;
    public ChildCoinDTO()
    { }
    public ChildCoinDTO(long childId, long coins)
    {
        this.childId = childId;
        this.coins = coins;
    }
}

public class API_Child : API
{

    public static List<OpenChild> childrenParse;
    public static OpenChild childParse;

    public UnityWebRequest GET_Children()
    {
        // Only builds the request; nothing is sent until WFR_GET_Children yields on it.
        UnityWebRequest request = new UnityWebRequest(urlServer + "/child", UnityWebRequest.kHttpVerbGET);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        request.SetRequestHeader(AUTHORIZATION, GetToken());

        return request;
    }

    /// <summary>
    /// REst PUT /child/coins
    /// Adicionar moedas do usuario
    /// </summary>
    public UnityWebRequest PUT_Add_Coins(OpenChild child, int coinsToAdd)
    {
        UnityWebRequest request = new UnityWebRequest(urlServer + "/child/coins", UnityWebRequest.kHttpVerbPUT);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        request.SetRequestHeader(AUTHORIZATION, GetToken());

        // The coins field carries the amount to add, not a new balance. For example, coinsToAdd 5
        // for child 12 sends {"childId":12,"coins":5}.
        string dataJson = JsonUtility.ToJson(new ChildCoinDTO(child.childId, coinsToAdd));
        Debug.LogWarning($"JSON - SENDING: {dataJson}");

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(dataJson);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        return request;
    }
    /// <summary>
    /// Same request as the overload above, but takes a prepared DTO, so the caller sets both the id
    /// and the amount.
    /// </summary>
    public UnityWebRequest PUT_Add_Coins(ChildCoinDTO childCoinDTO)
    {
        UnityWebRequest request = new UnityWebRequest(urlServer + "/child/coins", UnityWebRequest.kHttpVerbPUT);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        request.SetRequestHeader(AUTHORIZATION, GetToken());

        string dataJson = JsonUtility.ToJson(childCoinDTO);
        Debug.LogWarning($"<api><json> - SENDING: {dataJson}");

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(dataJson);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        return request;
    }

    /// <summary>
    /// Body shared by the buy and consume requests: a child id plus an array of items. JsonUtility
    /// can write it because the class is marked Serializable.
    /// </summary>
    [Serializable]
    class ChildItemBuyDTO
    {
        public long childId;
        public OpenItem[] items;
        public ChildItemBuyDTO() { }
        public ChildItemBuyDTO(long childId, OpenItem[] items)
        {
            this.childId = childId;
            this.items = items;
        }
    }

    /// <summary>
    /// REst PUT /child/items
    /// Adicionar item na conta filho
    /// </summary>
    public UnityWebRequest PUT_Buy_Item(OpenChild child, OpenItemCatalog catalog)
    {
        UnityWebRequest request = new UnityWebRequest(urlServer + "/child/items", UnityWebRequest.kHttpVerbPUT);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        request.SetRequestHeader(AUTHORIZATION, GetToken());

        // Sends exactly one item, built from the catalog entry with the catalog's quantity and a
        // fixed -1 passed on to OpenItem.
        string dataJson = JsonUtility.ToJson(new ChildItemBuyDTO(child.childId, new OpenItem[]
        {
            new OpenItem(catalog, catalog.quantity, -1)
        }));
        Debug.LogWarning($"<api><json> - SENDING: {dataJson}");

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(dataJson);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        return request;
    }

    /// <summary>
    /// REst DELETE /child/items
    /// Deleta item do filho
    /// </summary>
    public UnityWebRequest DELETE_Consume_Item(OpenChild child, OpenItemCatalog catalog)
    {
        UnityWebRequest request = new UnityWebRequest(urlServer + "/child/items", UnityWebRequest.kHttpVerbDELETE);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        request.SetRequestHeader(AUTHORIZATION, GetToken());

        // Unlike the purchase, the quantity is fixed at 1, so each call consumes a single unit,
        // and the body travels with a DELETE verb.
        string dataJson = JsonUtility.ToJson(new ChildItemBuyDTO(child.childId, new OpenItem[]
        {
            new OpenItem(catalog, 1, -1)
        }));
        Debug.LogWarning($"<api><json> - SENDING: {dataJson}");

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(dataJson);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        return request;
    }

    public System.Collections.IEnumerator WFR_GET_Children(UnityWebRequest data, Action<int> action) // WFR = WaitForRequest
    {
        yield return data.SendWebRequest();

        // On failure the callback receives 41 for a 401, 503 for a 503 and 0 for every other
        // status. On success the list is parsed first and only then is 1 passed, so childrenParse
        // is already filled when the caller runs.
        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError(("<api><child> There was an error sending request: " + data.error + " " + data.responseCode.ToString()));

            // A network failure without an HTTP status falls to the default branch and reports 0.
            switch (data.responseCode)
            {
                case 401:
                    
                    action(41);
                    break;
                case 400:
                case 402:
                case 403: 

                    action(0);
                    break;
                case 503:

                    action(503);
                    break;
                default:

                    action(0);
                    break;
            }  
        }
        else
        {
            Debug.Log("<api><child> - SUCCESSFUL - GET_Children");
            
            DoParse_Children(data.downloadHandler.text);

            action(1);
        }
    }

    public void DoParse_Child(string textToParse)
    {
        SimpleJSON.JSON.Parse(textToParse);

        Debug.LogWarning($"<api><child><json> - DO PARSE - Child: {textToParse}");

        // JsonUtility builds a new OpenChild from the object text, which replaces the static
        // childParse.
        childParse = JsonUtility.FromJson<OpenChild>(textToParse);
    }

    public void DoParse_Children(string textToParse)
    {
        // JsonUtility cannot read a bare top-level array, so the response array is wrapped under
        // an Items key before JsonHelper turns it into OpenChild objects. For example,
        // [{...},{...}] becomes { "Items": [{...},{...}]}.
        textToParse = "{ \"Items\": " + textToParse + "}";

        SimpleJSON.JSON.Parse(textToParse);

        Debug.LogWarning($"<api><child><json> JSON - DO PARSE - Children: {textToParse}");
        
        OpenChild[] childrenAux = JsonHelper.FromJson<OpenChild>(textToParse);
        // Each call replaces the list with a new one, so references taken earlier keep the old
        // children.
        childrenParse = new List<OpenChild>();
        for (int i = 0; i < childrenAux.Length; i++)
        {
            childrenParse.Add(childrenAux[i]);
        }
        Debug.Log($"<api><child><json> - children count: {childrenParse.Count}");
    }

    /// <summary>
    /// Pulls the children array out of a parent's JSON by text search rather than full parsing.
    /// Trace: for {"parentId":5,"children":[{"childId":1}]} the substring starts at "children":,
    /// indexStart is 11 (just past the colon) and the last }] sits at 24. That makes indexEnd a
    /// length of 13, so Substring yields [{"childId":1 and the code adds }] back.
    /// </summary>
    public void DoParse_Children_From_Parent(string textToParse)
    {
        // Look for "children" of parent, start ex: '<' and end ex: '>'
        string clearJsonIndex = textToParse.Substring(textToParse.IndexOf("\"children\":", StringComparison.OrdinalIgnoreCase));
        var indexStart = clearJsonIndex.IndexOf(":", StringComparison.OrdinalIgnoreCase) + 1;
        var indexEnd = clearJsonIndex.LastIndexOf("}]", StringComparison.OrdinalIgnoreCase) - indexStart;

        // If no }] follows the key, as with an empty children array at the end, LastIndexOf gives
        // -1, indexEnd turns negative and the else branch stores an empty list. A text without the
        // "children": key makes the first Substring throw, because IndexOf returns -1.
        if (indexEnd >= 0)
        {
            clearJsonIndex = clearJsonIndex.Substring(indexStart, indexEnd) + "}]";

            textToParse = clearJsonIndex;

            textToParse = "{ \"Items\": " + textToParse + "}";

            Debug.LogWarning($"<api><json> - DO PARSE - Children from Parent: {textToParse}");

            OpenChild[] childrenAux = JsonHelper.FromJson<OpenChild>(textToParse);
            childrenParse = new List<OpenChild>();
            for (int i = 0; i < childrenAux.Length; i++)
            {
                childrenParse.Add(childrenAux[i]);
            }
            Debug.Log($"<api><children> - Children count: {childrenParse.Count}");
        }
        else
        {
            Debug.LogWarning($"JSON - DO PARSE - Children empty: {textToParse}");
            childrenParse = new List<OpenChild>();
        }
    }

    public UnityWebRequest POST_Child(OpenChild child, int parentId)
    {
        UnityWebRequest request = new UnityWebRequest(urlServer + "/child", UnityWebRequest.kHttpVerbPOST);

        string body = JsonUtility.ToJson(child);
        // JsonUtility output ends with }, so Remove drops that brace and the parent reference is
        // appended with a new closing brace. Shortened example with parentId 7: {"name":"Ana"}
        // becomes {"name":"Ana", "parent": { "parentId":7 }}.
        string firstBodyHalf = body.Remove(body.Length - 1);
        string secondBodyHalf = ", \"parent\": { \"parentId\":" + parentId.ToString() + " }}";
        string finalBody = firstBodyHalf + secondBodyHalf;

        if (!string.IsNullOrEmpty(finalBody))
        {
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(finalBody);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
            request.SetRequestHeader(AUTHORIZATION, GetToken());

            Debug.LogWarning($"<api><json> - POST_Child: {finalBody}");
        }

        return request;
    }

    /// <summary>
    /// Maps errors the same way as WFR_GET_Children, but on success it stores the server's reply in
    /// childParse through DoParse_Child before passing 1.
    /// </summary>
    public System.Collections.IEnumerator WFR_POST_Child(UnityWebRequest data, Action<int> action) // WFR = WaitForRequest
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError(("<api> There was an error sending request: " + data.error + " " + data.responseCode.ToString()));

            switch (data.responseCode)
            {
                case 401:
                    
                    action(41);
                    break;
                case 400:
                case 402:
                case 403: // Forbidden
                
                    action(0);
                    break;
                case 503:

                    action(503);
                    break;
                default:

                    action(0);
                    break;
            }  
        }
        else
        {
            Debug.Log("<api> - SUCCESSFUL - POST_Child");
            
            DoParse_Child(data.downloadHandler.text);

            action(1);
        }
    }

    public UnityWebRequest PUT_Child(OpenChild child, int parentId)
    {
        UnityWebRequest request = new UnityWebRequest(urlServer + "/child", UnityWebRequest.kHttpVerbPUT);

        string body = JsonUtility.ToJson(child);
        // The body is built the same way as in POST_Child and only the verb differs, so an update
        // also sends the parent id again.
        string firstBodyHalf = body.Remove(body.Length - 1);
        string secondBodyHalf = ", \"parent\": { \"parentId\":" + parentId.ToString() + " }}";
        string finalBody = firstBodyHalf + secondBodyHalf;

        if (!string.IsNullOrEmpty(finalBody))
        {
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(finalBody);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
            request.SetRequestHeader(AUTHORIZATION, GetToken());

            Debug.LogWarning($"<api><json> - SENDING - PUT_Child: {finalBody}");
        }

        return request;
    }

    /// <summary>
    /// On success the returned child replaces childParse and then 1 is passed. Errors map to 41,
    /// 503 or 0 as in the other coroutines.
    /// </summary>
    public System.Collections.IEnumerator WFR_PUT_Child(UnityWebRequest data, Action<int> action) // WFR = WaitForRequest
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError(("<api> There was an error sending request: " + data.error + " " + data.responseCode.ToString()));

            switch (data.responseCode)
            {
                case 401:
                    
                    action(41);
                    break;
                case 400:
                case 402:
                case 403: // Forbidden
                
                    action(0);
                    break;
                case 503:

                    action(503);
                    break;
                default:

                    action(0);
                    break;
            }  
        }
        else
        {
            Debug.Log("<api> - SUCCESSFUL - PUT_Child");
            
            DoParse_Child(data.downloadHandler.text);
            
            action(1);
        }
    }


    public UnityWebRequest DELETE_Child(string id)
    {
        // The id is appended to the path exactly as given, and no body is sent.
        string urlAux = urlServer + "/child/" + id;
        Debug.Log($"<api> = DELETE_Child - urlAux: {urlAux}");

        UnityWebRequest request = UnityWebRequest.Delete(urlAux);

        // UnityWebRequest.Delete creates no download handler, so one is attached here to make the
        // response text readable.
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader(CONTENT_TYPE, CONTENT_TYPE_JSON);
        request.SetRequestHeader(AUTHORIZATION, GetToken());

        return request;
    }

    /// <summary>
    /// Success reports 1 without parsing anything. Failures map to 41, 503 or 0 like the other
    /// coroutines.
    /// </summary>
    public System.Collections.IEnumerator WFR_DELETE_Child(UnityWebRequest data, Action<int> action) // WFR = WaitForRequest
    {
        yield return data.SendWebRequest();

        if (data.isNetworkError || data.isHttpError)
        {
            Debug.LogError(("<api> There was an error sending request: " + data.error + " " + data.responseCode.ToString()));

            switch (data.responseCode)
            {
                case 401:
                    
                    action(41);
                    break;
                case 400:
                case 402:
                case 403: // Forbidden
                
                    action(0);
                    break;
                case 503:

                    action(503);
                    break;
                default:

                    action(0);
                    break;
            }  
        }
        else
        {
            Debug.Log("<api> - SUCCESSFUL - DELETE_Child");

            action(1);
        }
    }
}
