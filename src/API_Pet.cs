/*
 * Holds the pet and pet-type data models, the stat changes applied to a pet, and the API class
 * that posts a child's pets and parses the server reply into static fields. The Add methods cap a
 * stat at 100, play a UIPetView effect and copy the new value into ChildrenManager's current pet.
 * POST_Pets only builds the request; WFR_POST_Pets sends it, fills petListParse through
 * DoParse_PetList, and then reports a result code. JsonHelper wraps bare JSON arrays in an "Items"
 * object, because JsonUtility only reads objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Tilemaps;

[System.Serializable]
public class OpenPetType
{
  public string name;
  public int petTypeId;

  public OpenPetType()
  {
  }

  public OpenPetType(string name, int petTypeId)
  {
    this.name = name;
    this.petTypeId = petTypeId;
  }
}

[System.Serializable]
public class OpenPet
{
  public bool active;

  public int petId;

  /// <summary>
  /// Range only shapes the Inspector slider. Values set from code or JSON are not limited by it, so
  /// the Add methods cap at 100 themselves.
  /// </summary>
  [Range(0,100)]
  public float hungry;
  
  public List<string> activeItems;

  public OpenPetType petType;
  
  [Range(0,100)]
  public float play;
  
  [Range(0,100)]
  public float sleep;

  public OpenPet() { }

  public OpenPet(bool active, int petId, OpenPetType petType, float hungry, float play, float sleep, List<string> actives)
  {
    this.active = active;
    this.hungry = hungry;
    this.petId = petId;
    this.petType = petType;
    this.play = play;
    this.sleep = sleep;
    activeItems = actives;
  }

  /// <summary>
  /// The check comes before the step, so the value only drops while it is above zero. A value of
  /// 0.5 still ends at -0.5.
  /// </summary>
  public void ConsumeFood()
  {
    if(hungry > 0)
      hungry--;
  }

  public void ConsumeEnergy()
  {
    if(sleep > 0)
      sleep--;
  }

  public void ConsumePlay()
  {
    if(play > 0)
      play--;
  }

  /// <summary>
  /// Subtracts v, then floors the result at 0. For example, play 3 with v 5 gives -2, which becomes
  /// 0. A negative v raises play with no upper cap.
  /// </summary>
  public void ConsumePlay(int v)
  {
    if(play > 0)
      play = play - v;
    if(play < 0)
      play = 0;
  }

  /// <summary>
  /// Adds q, plays the hunger effect, caps at 100, then writes the result into ChildrenManager's
  /// current pet. That keeps the two in step when this object is a different instance. For example,
  /// 95 + 10 gives 105, which becomes 100.
  /// </summary>
  public void AddFood(int q)
  {
    Debug.Log("<pet> - AddFood(): " + q.ToString() + " to " + hungry.ToString() + " total " + (hungry + q).ToString());
    hungry = hungry + q;
    UIPetView.asHungryEffect.Play();
    if(hungry > 100)
      hungry = 100;
    ChildrenManager.instance.currentOpenPet.hungry = hungry;
  }
  
  public void AddPlay(int q)
  {
    Debug.Log("<pet> - AddPlay(): " + q.ToString() + " to " + play.ToString() + " total " + (play + q).ToString());
    play = play + q;
    UIPetView.asHealthEffect.Play();
    if(play > 100)
      play = 100;
    ChildrenManager.instance.currentOpenPet.play = play;
  }
  
  public void AddEnergy(int q)
  {
    Debug.Log("<pet> - AddEnergy(): " + q.ToString() + " to " + sleep.ToString() + " total " + (sleep + q).ToString());
    sleep = sleep + q;
    UIPetView.asSleepEffect.Play();
    if(sleep > 100)
      sleep = 100;
    ChildrenManager.instance.currentOpenPet.sleep = sleep;
  }

  /// <summary>
  /// Works on ChildrenManager's current pet, not on this instance's activeItems. A null list is
  /// replaced with an empty one first. The loop runs backwards so RemoveAt never skips the element
  /// that follows, and every copy of id is removed. The refresh is then given the removed id.
  /// </summary>
  public void RemoveItemActived(string id)
  {
    Debug.Log("<pet> - RemoveItemActived: " + id);

    if(ChildrenManager.instance.currentOpenPet.activeItems == null)
      ChildrenManager.instance.currentOpenPet.activeItems = new List<string>();
    
    for (var n = ChildrenManager.instance.currentOpenPet.activeItems.Count - 1; n >= 0; n--)
    {
      if (ChildrenManager.instance.currentOpenPet.activeItems[n] == id)
        ChildrenManager.instance.currentOpenPet.activeItems.RemoveAt(n);
    }

    PetsManager.instance.RefreshItemsActived(id);
  }
  
  /// <summary>
  /// Adds id only when it is absent, so the current pet's list holds each id at most once. The
  /// refresh gets an empty string here, unlike the removal path.
  /// </summary>
  public void AddItemActived(string id)
  {
    Debug.Log("<pet> >> AddItemActived: " + id);

    if(ChildrenManager.instance.currentOpenPet.activeItems == null)
      ChildrenManager.instance.currentOpenPet.activeItems = new List<string>();
    
    if(!ChildrenManager.instance.currentOpenPet.activeItems.Contains(id))
    {
      Debug.Log("<pet> AddItemActived - Item not found, we ADD: " + id);
      ChildrenManager.instance.currentOpenPet.activeItems.Add(id);
    } else {
      Debug.Log("<pet> AddItemActived - Item found, he ready ADDED: " + id);
    }

    PetsManager.instance.RefreshItemsActived("");
  }
}

/// <summary>
/// This is the exact shape of the POST_Pets body: the child id and its full pet list.
/// </summary>
public class PetsContainer
{
  public int childId;

  public List<OpenPet> pets;
}

/// <summary>
/// The static parse fields are shared results. Each parse overwrites them, and callers read them
/// after the matching WFR method reports success.
/// </summary>
public class API_Pet : API
{
  public static List<OpenPet> petListParse;
  public static OpenPet petParse;

  public static List<OpenPetType> petTypeListParse;

  #region POST_Pets

  /// <summary>
  /// Builds the request without sending it; the caller passes it to WFR_POST_Pets. The body is the
  /// JsonUtility form of a PetsContainer, encoded as UTF-8. The authorization header comes from
  /// GetToken.
  /// </summary>
  public UnityWebRequest POST_Pets(int childId, List<OpenPet> pets)
  {
    string urlAux = API.urlServer + "/child/pets";  
    Debug.Log("<api><pet> - urlAux: " + urlAux);

    UnityWebRequest request = new UnityWebRequest(urlAux, "POST");

    PetsContainer _pet = new PetsContainer();
    _pet.childId = childId;
    _pet.pets = pets;

    string json = JsonUtility.ToJson(_pet);
    // Body and download handler are attached only for non-empty JSON. The buffer handler is what
    // lets WFR_POST_Pets read downloadHandler.text afterwards.
    if (!string.IsNullOrEmpty(json))
    {
      byte[] bodyRaw = Encoding.UTF8.GetBytes(json);
      request.uploadHandler = new UploadHandlerRaw(bodyRaw);
      request.downloadHandler = new DownloadHandlerBuffer();
      request.SetRequestHeader(API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
      Debug.LogWarning("<api><pet><json> - POST_Pets: " + json);
    }

    request.SetRequestHeader(API.CONTENT_TYPE, API.CONTENT_TYPE_JSON);
    request.SetRequestHeader(AUTHORIZATION, GetToken());

    return request;
  }

  /// <summary>
  /// Maps the outcome to callback codes: 1 on success after parsing, 41 for HTTP 401, 503 for 503,
  /// and 0 for every other HTTP or network error.
  /// </summary>
  public IEnumerator WFR_POST_Pets(UnityWebRequest data, System.Action<int> action)
  {
    yield return data.SendWebRequest();

    if (data.isNetworkError || data.isHttpError)
    {
      Debug.LogError("<api><pet> - There was an error sending request: " +
                     data.error + " " + data.responseCode);

      switch (data.responseCode)
      {
        case 401:
        {
          action.Invoke(41);
          yield break;
        }
        case 503:
        {
          action.Invoke(503);
          yield break;
        }
        default:
        {
          action.Invoke(0);
          yield break;
        }
      }
    }
    else
    {
      Debug.Log("<api><pet> - SUCCESSFUL - POST_Pet");
      // Parsing happens before the callback, so the callback already sees the updated
      // petListParse.
      DoParse_PetList(data.downloadHandler.text);
      action.Invoke(1);
    }
  }

  #endregion

  

  /// <summary>
  /// The reply is a whole student or child record, not a bare pet list. schoolMode picks the parser
  /// and the ChildrenManager refresh, and petListParse then takes the pets of that parsed record.
  /// </summary>
  void DoParse_PetList(string textToParse)
  {
    Debug.LogWarning("JSON - DO PARSE - Pet: " + textToParse);

    if (DataManager.schoolMode)
    {
      DataManager.instance.apiSchool.DoParse_Student(textToParse);

      ChildrenManager.instance.SetStudentInSchool(API_School.studentParse);
      ChildrenManager.instance.GetCurrentStudent();

      petListParse = API_School.studentParse.pets;
    }
    else
    {
      DataManager.instance.apiChild.DoParse_Child(textToParse);

      ChildrenManager.instance.GetCurrentOpenChild();
      // GetCurrentOpenChild runs before currentOpenChild is replaced with the freshly parsed
      // child.
      ChildrenManager.instance.currentOpenChild = API_Child.childParse;
      ChildrenManager.instance.RefreshDataOpenChild(API_Child.childParse);

      petListParse = API_Child.childParse.pets;
    }
  }
  
  /// <summary>
  /// The body is wrapped as {"Items": [...]} to match JsonHelper's Wrapper. petParse becomes the
  /// first element, or null when the array is empty.
  /// </summary>
  void DoParse_OpenPet(string textToParse)
  {
      textToParse = "{ \"Items\": " + textToParse 
                                    + "}";
      var J = JSON.Parse(textToParse);

      Debug.LogWarning("JSON - DO PARSE - Pet: " + textToParse);
      OpenPet[] PetsListParse = JsonHelper.FromJson<OpenPet>(textToParse);

      //actualiza el pet
      if(PetsListParse.Length > 0)
      {
        petParse = PetsListParse[0];
      } else {
        petParse = null;
      }
  }

  /// <summary>
  /// Uses the same Items wrapping. The list is rebuilt on each call, replacing whatever an earlier
  /// parse stored.
  /// </summary>
  public void DoParse_PetTypeList(string textToParse)
  {
      textToParse = "{ \"Items\": " + textToParse 
                                    + "}";
      var J = JSON.Parse(textToParse);

      Debug.LogWarning("JSON - DO PARSE - PetType: " + textToParse);
      OpenPetType[] PetsListParseAux = JsonHelper.FromJson<OpenPetType>(textToParse);

      petTypeListParse = new List<OpenPetType>();
      for(int i = 0; i < PetsListParseAux.Length; i++)
      {
        petTypeListParse.Add(PetsListParseAux[i]);
      }
  }
}

public static class JsonHelper
{
    /// <summary>
    /// The JSON must be an object whose array sits under the exact key "Items".
    /// </summary>
    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper, prettyPrint);
    }

    /// <summary>
    /// Serializable so that JsonUtility can read and write it; its public field name defines the
    /// "Items" key.
    /// </summary>
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
