using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The seasons of the season file, and the Easter eggs of each world. Eggs follow the coins' cycle in
/// WorldManager: a saved set younger than a round (Land.TIME_LIFE_ROUND_EGGS) is restored with the rest of the
/// round as timeRestEggs; an older one, or none, is generated anew.
/// </summary>
public class SpecialEventsManager : MonoBehaviour
{
    public EggsInWorld eggsInWorld;
    public List<Season> dataSeason = new List<Season>();

    public bool runGenerationEggs;
    public bool generateEggsByNew;
    public bool generateEggsByFile;
    public int timeRestEggs;

    bool easter;
    bool xmas;
    System.DateTime dateGenerationEggs;

    /// <summary>Sets the season flags from the enabled seasons of dataSeason.</summary>
    public void CheckSeasonData()
    {
        easter = false;
        xmas = false;
        foreach (Season season in dataSeason)
        {
            if (!season.enabled)
                continue;
            if (season.id == "easter")
                easter = true;
            else if (season.id == "xmas")
                xmas = true;
        }
    }

    public bool InSeason()
    {
        return easter || xmas;
    }

    public bool IsEaster()
    {
        return easter;
    }

    public bool IsXmas()
    {
        return xmas;
    }

    public void ReviewEggsInWorld()
    {
        DataManager.instance.LoadEggsPersistInWorld();
        if (eggsInWorld != null && eggsInWorld.eggs.Count > 0 && eggsInWorld.year > 0)
        {
            System.DateTime d = new System.DateTime(eggsInWorld.year, eggsInWorld.month, eggsInWorld.day, eggsInWorld.hour, eggsInWorld.minute, 0);
            int totalSeconds = (int)(System.DateTime.Now - d).TotalSeconds;
            if (totalSeconds >= Land.TIME_LIFE_ROUND_EGGS)
            {
                GenerateEggsByNew();
            }
            else
            {
                timeRestEggs = Land.TIME_LIFE_ROUND_EGGS - totalSeconds;
                generateEggsByFile = true;
                generateEggsByNew = false;
                runGenerationEggs = true;
            }
        }
        else if (eggsInWorld == null || eggsInWorld.eggs.Count == 0)
        {
            GenerateEggsByNew();
        }
    }

    void GenerateEggsByNew()
    {
        eggsInWorld = new EggsInWorld();
        generateEggsByNew = true;
        generateEggsByFile = false;
        runGenerationEggs = true;
    }

    public void GetTimeBeginGeneration()
    {
        dateGenerationEggs = System.DateTime.Now;
    }

    /// <summary>
    /// Rebuilds the egg record from the eggs still present in each land, stamped with the time generation
    /// began, then saves it.
    /// </summary>
    public void PersistCurrentEggsInWorld()
    {
        generateEggsByNew = false;
        generateEggsByFile = false;
        runGenerationEggs = false;
        eggsInWorld = new EggsInWorld();
        eggsInWorld.year = dateGenerationEggs.Year;
        eggsInWorld.month = dateGenerationEggs.Month;
        eggsInWorld.day = dateGenerationEggs.Day;
        eggsInWorld.hour = dateGenerationEggs.Hour;
        eggsInWorld.minute = dateGenerationEggs.Minute;
        eggsInWorld.seconds = dateGenerationEggs.Second;

        foreach (Land l in WorldManager.instance.landsInWorld)
        {
            EggsInLand el = new EggsInLand(l.id);
            if (l.eggsGenerated != null)
            {
                foreach (GameObject o in l.eggsGenerated)
                {
                    if (o != null)
                    {
                        TileEgg te = o.GetComponent<TileEgg>();
                        if (te != null)
                            el.positions.Add(te.originalPos);
                    }
                }
            }
            eggsInWorld.eggs.Add(el);
        }

        DataManager.instance.SaveEggsInCurrentWorld();
    }

    /// <summary>Gives the egg one of the season's egg materials at random.</summary>
    public void SetMaterialEgg(GameObject egg)
    {
        List<Material> materials = WorldManager.instance.seasonResources.eggsMaterials;
        Renderer renderer = egg.GetComponentInChildren<Renderer>();
        if (materials != null && materials.Count > 0 && renderer != null)
            renderer.material = materials[Random.Range(0, materials.Count)];
    }
}
