/*
 * Spawns poo objects based on real time that has passed, and keeps the count in PlayerPrefs. Awake
 * loads the saved timestamp and count, clamped to the maximum. Start saves a first timestamp if
 * none exists, then runs PooHandler. PooHandler re-creates the saved poos and adds one for each
 * four-hour block since the saved time, then charges wellness for the total. Poo objects call
 * CleanPoo when shoveled, which lowers the persisted count.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PetPoo : MonoBehaviour
{
    public static PetPoo instance;
    float pooEveryHour = 4;
    float pooRadiusSize = 5;
    int maxPoopsAtSameTime = 10;
    [HideInInspector]
    public Texture shovelIcon;

    public bool cleanPooTimers;
    Transform pooPrefab;
    string savedTimeString;
    int pooSavedAmount;
    GameObject pooContainer;

    void Awake()
    {
        // Single instance reached by Poo through PetPoo.instance; the last instance to awaken
        // wins.
        instance = this;
        shovelIcon = Resources.Load<Texture>("Pets/Pet Store/Images/pet_all_shovel");

        if (cleanPooTimers)
        {
            PlayerPrefs.DeleteKey("pet_poo_saved_time");
            PlayerPrefs.DeleteKey("pet_poo_saved_amount");
        }

        pooContainer = new GameObject("Poo Container");
        pooContainer.transform.position = Vector3.zero;

        savedTimeString = PlayerPrefs.GetString("pet_poo_saved_time");
        // The saved count is capped at maxPoopsAtSameTime (10), so a stored value of 14 loads as
        // 10.
        pooSavedAmount = PlayerPrefs.GetInt("pet_poo_saved_amount") > maxPoopsAtSameTime ? maxPoopsAtSameTime : PlayerPrefs.GetInt("pet_poo_saved_amount");

        pooPrefab = Resources.Load<Transform>("Pets/Prefabs/Other/pet_poop");
    }

    private void Start()
    {
        // A first run has no timestamp; saving now makes the elapsed time start from this session.
        if (string.IsNullOrEmpty(savedTimeString) || savedTimeString == "")
        {
            SaveTime();
        }

        PooHandler();
    }

    void PooHandler()
    {
        for (int i = 0; i < pooSavedAmount; i++)
        {
            MakePoo();
        }

        try
        {            
            DateTime currentDate = System.DateTime.Parse(savedTimeString);
            // The saved time minus now is negative for a past timestamp, which is why the hours
            // are negated below.
            TimeSpan timeSpan = currentDate.Subtract(DateTime.Now);

            double hoursSinceLastPoo = timeSpan.TotalHours;

            if ((hoursSinceLastPoo * -1) > pooEveryHour)
            {
                // Saved 9 hours ago with pooEveryHour 4: 9 > 4, so ceil(9 / 4) = 3 new poos; the
                // result is capped at 10.
                int amount = Mathf.CeilToInt((float)(hoursSinceLastPoo * -1) / pooEveryHour);
                amount = amount > maxPoopsAtSameTime ? maxPoopsAtSameTime : amount;

                for (int i = 0; i < amount; i++)
                {
                    MakePoo();
                    pooSavedAmount++;
                }
                SavePoo();
                // Resets the clock only when poos were spawned, so time below the threshold keeps
                // adding up across sessions.
                SaveTime();
            }
            else
            {
                Debug.Log("<pet> PetPoo.cs POO Spawn not required yet. " + (pooEveryHour - Math.Round(hoursSinceLastPoo * -1)).ToString() + " hours left.");
            }
        }
        catch(FormatException fEx)
        {
            Debug.LogWarning("Fecha incorrecta para los Poo : " + fEx.Message);
            // An unparseable timestamp is replaced with now, so the next run starts counting from
            // this session.
            SaveTime();
            if (cleanPooTimers)
            {
                Debug.Log("Desmarca cleanPooTimers para evitar que siga apareciendo este mensaje");
            }
        }

        ChildrenManager.instance.ConsumeWellness(pooSavedAmount);
    }

    void MakePoo()
    {
        var newObj = Instantiate(pooPrefab, pooContainer.transform);

        // Poos land in a square of ±5 units around the origin, one unit up, with random yaw and
        // scale 0.4 to 0.8.
        float randomX = UnityEngine.Random.Range(-pooRadiusSize, pooRadiusSize);
        float randomZ = UnityEngine.Random.Range(-pooRadiusSize, pooRadiusSize);

        newObj.position = new Vector3(randomX, 1, randomZ);
        newObj.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(-90, 90), 0);
        newObj.localScale = Vector3.one * UnityEngine.Random.Range(.4f, .8f);
        
        newObj.name = "Mr. Poo Poo";
    }
    public void SaveTime()
    {
        PlayerPrefs.SetString("pet_poo_saved_time", DateTime.Now.ToString());
    }

    public void SavePoo()
    {
        PlayerPrefs.SetInt("pet_poo_saved_amount", pooSavedAmount);
    }

    /// <summary>
    /// Lowers the count by one, never below zero, and removes the key when the count reaches zero.
    /// </summary>
    public void CleanPoo()
    {                
        if (pooSavedAmount > 0)
            pooSavedAmount--;
        int amount = pooSavedAmount;
        if(amount > 0)
            PlayerPrefs.SetInt("pet_poo_saved_amount", amount);
        else
            PlayerPrefs.DeleteKey("pet_poo_saved_amount");
    }

    /// <summary>
    /// Hides every spawned poo at once by disabling their shared container, and clears the saved
    /// count.
    /// </summary>
    public void CleanAllPoo()
    {
        PlayerPrefs.DeleteKey("pet_poo_saved_amount");
        pooContainer.SetActive(false);
    }
}
