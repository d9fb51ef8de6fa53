/*
 * Persistent singleton that coordinates the world scene for the current child. Start asks
 * DataManager to load that child's world data. Update waits until the world scene is active,
 * worldCreated is set and a refresh is pending. It then rescans activity portals, story portals
 * and teleporters, marks portals the child has played, refreshes the climate, and finishes any
 * pending passport arrival. A delayed routine then picks how coins are generated, handles Easter
 * eggs and starts hints. Coin positions are saved on pause or focus loss. Passport travel either
 * lands the companion by parachute at a portal in this world or reloads the world scene and lands
 * it after the refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// Cleared while the passport travel view is shown. Set back to true on each refresh, on the
    /// same-world landing and on arrival in a new world.
    /// </summary>
    [Header("NPC COMPANIONS")]
    public bool enableVoices = true;

    [Header("WORLD STATUS")]
    public static string slugIntelligenceWorld;
    /// <summary>
    /// Not set in this class, but Update does nothing until it is true.
    /// </summary>
    public bool worldCreated;
    public bool navMeshesCreated;
    /// <summary>
    /// Set in Awake and before a cross-world reload. Update clears it on the refresh it triggers,
    /// so each request causes one refresh.
    /// </summary>
    public bool needRefreshWorld = false;

    [Header(" - World Travel Passport")]
    public bool needTravelToNewWorld = false;
    public string slugDestiny = "";
    public string slugIntelligeceDestiny = "";
    public bool activityDestiny = false;
    #region Singleton
    [Header(" - World Onboarding")]
    public CompanionWorldOnBoarding companionWorldOnBoarding;
    public static WorldManager instance;
    /// <summary>
    /// The first instance is kept across scene loads. A later duplicate destroys its own
    /// GameObject, so only one WorldManager drives the world.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        Debug.LogWarning("<worldmanager> - AWAKE");
        needRefreshWorld = true;
    }
    #endregion
    /// <summary>
    /// The child id comes from the current student in school mode, otherwise from the open child.
    /// The same choice is repeated in EnablePortals.
    /// </summary>
    void Start()
    {
        string idChild = "";
        if (DataManager.schoolMode)
        {
            idChild = ChildrenManager.instance.currentStudent.childId.ToString();
        }
        else
        {
            idChild = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }
        DataManager.instance.LoadWorldSystemData(idChild);
    }
    public WorldAssistant worldAssistant;
    public World world;

    public List<Land> landsInWorld;
    [Header("COIN SYSTEM")]
    [Tooltip("The coin prefab to use.")]
    public GameObject coin;
    [Tooltip("The audiosource with the clip of pickup coin ready assigned.")]
    public AudioSource coinSound;
    [Tooltip("The coin bar in World View (Used in TileCoin).")]
    public UICoinsIndicator coinsIndicator;

    [Header("EGG SYSTEM")]
    [Tooltip("The egg prefab, for season easter")]
    public GameObject egg;
    [Tooltip("The audiosource with the clip of pickup egg ready assigned.")]
    public AudioSource eggSound;

    /// <summary>
    /// Polled every frame because the world scene can be reloaded while this object persists. The
    /// refresh runs once per needRefreshWorld request.
    /// </summary>
    void Update()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        if(ViewManager.instance!=null && currentScene.name.Equals(ViewManager.instance.GetWorldScene()) && worldCreated && needRefreshWorld)
        {
            needRefreshWorld = false;
            enableVoices = true;
            Debug.Log("<worldmanager> - REFRESH WORLD");
            // The portal lists must be filled before EnablePortals walks them and before
            // ArrivedInPortalNewWorld looks up the destination portal, which is why the scans run
            // first.
            FindActivityPortals();
            FindStoryPortals();
            EnablePortals();
            FindCircleTeleporters();
            climateController.Refresh();

            if (needTravelToNewWorld)
            {
                ArrivedInPortalNewWorld();
            }
            // Coins, eggs and hints are left for later so the scanned objects have time to settle.
            StartCoroutine(ProcessLater());
        }

    }
    /// <summary>
    /// Resulting timeline after a refresh: coins at 2.5 s, then hints at 5 s outside Easter. At
    /// Easter, eggs follow at 4.5 s and hints at 7 s. If the world scene is not active when this
    /// routine starts, it ends without doing anything.
    /// </summary>
    IEnumerator ProcessLater()
    {
        if (SceneManager.GetActiveScene().name.Equals(ViewManager.instance.GetWorldScene()))
        {
            yield return new WaitForSeconds(2.5f);
            ReviewCoinsInWorld();
            if (DataManager.instance.specialEvents.InSeason())
            {
                if(DataManager.instance.specialEvents.IsEaster())
                {
                    yield return new WaitForSeconds(2);
                    DataManager.instance.specialEvents.ReviewEggsInWorld();
                }
                yield return new WaitForSeconds(2.5f);
                HintSystemManager.instance.Init();
            }
            else
            {
                yield return new WaitForSeconds(2.5f);
                HintSystemManager.instance.Init();
            }
        }
        else
        {
            StopCoroutine(ProcessLater());
        }
    }
    #region Child World Manager
    [Header("CHILD INFO")]
    public WorldSystemData currentWorldSystemData;
    public WorldData currentWorldData;
    [Header("WORLD CONFIGURATIONS")]
    public ClimateController climateController;
    public SeasonResources seasonResources;
    [Header("CHARACTERS")]
    public GameObject companion;
    public List<TilePortal> portals;
    public List<TileBookStory> storyPortals;
    /// <summary>
    /// FindCircleTeleporters appends to this list. GetTeleporter searches it and skips entries that
    /// are null.
    /// </summary>
    public List<TileTeleporter> tileTeleporterList = new List<TileTeleporter>();


    /// <summary>
    /// Coin layout per land plus the time generation began. ReviewCoinsInWorld inspects it after
    /// asking DataManager to load it, and PersistCurrentCoinsInWorld rebuilds it before saving.
    /// </summary>
    public CoinsInWorld coinsInWorld;
    /// <summary>
    /// Recorded by GetTimeBeginGeneration and copied into coinsInWorld by SetTimeBeginGeneration.
    /// If it was never recorded, it keeps the default year 1, and the next review sees a stamp far
    /// older than 30 minutes.
    /// </summary>
    public System.DateTime dateGenerationCoins;
    [HideInInspector]
    public bool runGenerationCoins;
    [HideInInspector]
    public bool generateCoinsByFile;
    [HideInInspector]
    public bool generateCoinsByNew;
    /// <summary>
    /// Seconds left in the 30-minute window when saved coins are reused. It is only updated on the
    /// by-file path.
    /// </summary>
    [HideInInspector]
    public int timeRest;
    /// <summary>
    /// Saved coins older than this many minutes are discarded and generated anew.
    /// </summary>
    const int REFRESH_MINUTES_WORLD = 30;

    /// <summary>
    /// On losing focus, the coin layout is persisted only while the world scene is active. User
    /// data is saved either way.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus == false)
        {
            if(SceneManager.GetActiveScene().name.Equals(ViewManager.instance.GetWorldScene()))
            {
                PersistCurrentCoinsInWorld();
                DataManager.instance.SaveOpenUserData();
            }
            DataManager.instance.SaveOpenUserData();
            
        }
    }
    /// <summary>
    /// Mirrors OnApplicationFocus for the pause event.
    /// </summary>
    private void OnApplicationPause(bool pauseState)
    {
        if (pauseState == true)
        {
            if (SceneManager.GetActiveScene().name.Equals(ViewManager.instance.GetWorldScene()))
            {
                PersistCurrentCoinsInWorld();
                DataManager.instance.SaveOpenUserData();
            }
            DataManager.instance.SaveOpenUserData();
        }
    }
    /// <summary>
    /// Replaces the list with every active TilePortal in the loaded scene.
    /// </summary>
    public void FindActivityPortals()
    {
        TilePortal[] tilePortal = FindObjectsOfType<TilePortal>();
        Debug.Log("<worldmanager> = FindActivityPortals() - Found: " + tilePortal.Length);
        portals = new List<TilePortal>(tilePortal);
    }
    public void FindStoryPortals()
    {
        TileBookStory[] tileBookStory = FindObjectsOfType<TileBookStory>();
        Debug.Log("<worldmanager> = FindStoryPortals() - Found: " + tileBookStory.Length);
        storyPortals = new List<TileBookStory>(tileBookStory);
    }
    /// <summary>
    /// Marks each portal as played or not for the current world's intelligence. A portal counts as
    /// played if any of the four languages (ES, EN, AR, PT) finds a match. Backend learning
    /// activities are checked first and need completeness above zero. Local intelligence content is
    /// checked only for a language the backend did not match, and there a name match alone is
    /// enough.
    /// </summary>
    public void EnablePortals()
    {
        Debug.Log("<worldmanager> = EnablePortals()");
        string idChild = "";
        if (DataManager.schoolMode)
        {
            idChild = ChildrenManager.instance.currentStudent.childId.ToString();
        }
        else
        {
            idChild = ChildrenManager.instance.currentOpenChild.childId.ToString();
        }
        // Looked up once per call and shared by every portal in the loop. Any of them may be null,
        // which skips that language's fallback check.
        IntelligenceData dataInteli_ES = DataManager.instance.GetIntelligenceDataByLanguage(world.worldData.intelligence, "ES", idChild);
        IntelligenceData dataInteli_EN = DataManager.instance.GetIntelligenceDataByLanguage(world.worldData.intelligence, "EN", idChild);
        IntelligenceData dataInteli_AR = DataManager.instance.GetIntelligenceDataByLanguage(world.worldData.intelligence, "AR", idChild);
        IntelligenceData dataInteli_PT = DataManager.instance.GetIntelligenceDataByLanguage(world.worldData.intelligence, "PT", idChild);
        foreach (TilePortal tp in portals)
        {
            // Destroyed Unity objects compare equal to null, so portals removed since the scan are
            // skipped.
            if (tp != null)
            {
                // Each language's flag stops at its first match. In a MUS world, a portal whose
                // siteToGo contains K5_LML_RMN matches any backend activity whose slug also
                // contains it and has completeness above zero, even if the two slugs differ.
                bool res_ES = false, res_EN = false, res_AR = false, res_PT = false;
                //Reviso del backend
                if(ChildrenManager.instance.inteES!=null && ChildrenManager.instance.inteES.learningActivities!=null)
                {
                    foreach (LearningActivityData learningD in ChildrenManager.instance.inteES.learningActivities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && learningD.slug.Contains("K5_LML_RMN") && learningD.completeness > 0)
                        {
                            res_ES = true;
                            break;
                        }
                        if (tp.tilePortals.siteToGo == learningD.slug && learningD.completeness>0)
                        {
                            res_ES = true;
                            break;
                        }
                    }
                }
                if (ChildrenManager.instance.inteEN != null && ChildrenManager.instance.inteEN.learningActivities != null)
                {
                    foreach (LearningActivityData learningD in ChildrenManager.instance.inteEN.learningActivities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && learningD.slug.Contains("K5_LML_RMN") && learningD.completeness > 0)
                        {
                            res_EN = true;
                            break;
                        }
                        // The EN loop logs every exact slug match, including those with zero
                        // completeness. Only completeness above zero sets the flag.
                        if (tp.tilePortals.siteToGo == learningD.slug)
                        {
                            Debug.Log("<intelligence><portal> " + learningD.slug + " " + learningD.completeness);
                            if (learningD.completeness > 0)
                            {
                                res_EN = true;
                                break;
                            }
                            
                        }
                    }
                }
                if (ChildrenManager.instance.inteAR != null && ChildrenManager.instance.inteAR.learningActivities != null)
                {
                    foreach (LearningActivityData learningD in ChildrenManager.instance.inteAR.learningActivities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && learningD.slug.Contains("K5_LML_RMN") && learningD.completeness > 0)
                        {
                            res_AR = true;
                            break;
                        }
                        if (tp.tilePortals.siteToGo == learningD.slug && learningD.completeness>0)
                        {
                            Debug.Log("<intelligence><portal> - Found from backend data AR:  " + learningD.slug);
                            res_AR = true;
                            break;
                        }
                    }
                }
                if (ChildrenManager.instance.intePT != null && ChildrenManager.instance.intePT.learningActivities != null)
                {
                    foreach (LearningActivityData learningD in ChildrenManager.instance.intePT.learningActivities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && learningD.slug.Contains("K5_LML_RMN") && learningD.completeness > 0)
                        {
                            res_PT = true;
                            break;
                        }
                        if (tp.tilePortals.siteToGo == learningD.slug && learningD.completeness>0)
                        {
                            Debug.Log("<intelligence><portal> - Found from backend data PT:  " + learningD.slug);
                            res_PT = true;
                            break;
                        }
                    }
                }


                //Revisón del contenido de habilidades
                if (res_ES == false && dataInteli_ES!=null)
                {
                    // Fallback on the intelligence content for this language. The same MUS family
                    // rule applies, but the comparison is against activity names.
                    foreach (ActivityData ad in dataInteli_ES.activities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && ad.name.Contains("K5_LML_RMN"))
                        {
                            res_ES = true;
                            break;
                        }
                        // No completeness test here: an exact name match alone marks the portal as
                        // played.
                        if (tp.tilePortals.siteToGo == ad.name)
                        {
                            res_ES = true;
                            break;
                        }
                    }
                }
                if (res_EN == false && dataInteli_EN != null)
                {
                    foreach (ActivityData ad in dataInteli_EN.activities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && ad.name.Contains("K5_LML_RMN"))
                        {
                            res_EN = true;
                            break;
                        }
                        if (tp.tilePortals.siteToGo == ad.name)
                        {
                            res_EN = true;
                            break;
                        }
                    }
                }
                if (res_AR == false && dataInteli_AR != null)
                {
                    foreach (ActivityData ad in dataInteli_AR.activities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && ad.name.Contains("K5_LML_RMN"))
                        {
                            res_AR = true;
                            break;
                        }
                        if (tp.tilePortals.siteToGo == ad.name)
                        {
                            res_AR = true;
                            break;
                        }
                    }
                }
                if (res_PT == false && dataInteli_PT != null)
                {
                    foreach (ActivityData ad in dataInteli_PT.activities)
                    {
                        if (world.worldData.intelligence == "MUS" && tp.tilePortals.siteToGo.Contains("K5_LML_RMN") && ad.name.Contains("K5_LML_RMN"))
                        {
                            res_PT = true;
                            break;
                        }
                        if (tp.tilePortals.siteToGo == ad.name)
                        {
                            res_PT = true;
                            break;
                        }
                    }
                }
                // Played portals show the icon and hide the question mark, unplayed ones the
                // reverse, so every refresh leaves one of the two visible.
                if (res_EN || res_ES || res_AR || res_PT)
                {
                    tp.DisplayIcon();
                    tp.HideQuestion();
                    tp.played = true;
                }
                else
                {
                    tp.DisplayQuestion();
                    tp.HideIcon();
                    tp.played = false;
                }
                tp.ReviewIDAssigned();
            }
        }
    }
    /// <summary>
    /// Collects objects tagged TileTeleporter. An object without a TileTeleporter component adds a
    /// null entry, which GetTeleporter skips.
    /// </summary>
    public void FindCircleTeleporters()
    {
        GameObject[] wp = GameObject.FindGameObjectsWithTag("TileTeleporter");
        foreach (GameObject o in wp)
        {
            TileTeleporter t = o.GetComponent<TileTeleporter>();
            tileTeleporterList.Add(t);
        }
    }
    /// <summary>
    /// Returns the first active teleporter with the given ID in list order, or null when none is
    /// active with that ID.
    /// </summary>
    public TileTeleporter GetTeleporter(int teleportID)
    {
        Debug.Log(">> tileTeleporterList " + tileTeleporterList.Count);
        foreach (TileTeleporter to in tileTeleporterList)
        {
            if (to != null) {
                Debug.Log("to.ID: " + to.ID + "==" + teleportID + " to.active: " + to.active);
                if (to.active && to.ID == teleportID)
                {
                    return to;
                }
            }
        }
        Debug.Log("TELEPORTER NOT FOUN");
        return null;
    }
    /// <summary>
    /// Never returns null while currentWorldSystemData is loaded. If no PK/LIN world exists, one is
    /// created and then looked up again.
    /// </summary>
    public WorldData GetCurrentWorldData()
    {
        Debug.LogWarning(">> GetCurrentWorldData");
        WorldData w = GetWorldData();
        if (w != null)
        {
            return w;
        }
        else
        {
            PrepareInitialWorldData("PK", "LIN");
            return GetWorldData();
        }
        

    }
    /// <summary>
    /// Only a world with key LIN and level PK is returned. currentWorldSystemData and its worlds
    /// list must already be loaded.
    /// </summary>
    public WorldData GetWorldData()
    {
        foreach (WorldData w in currentWorldSystemData.worlds)
        {
            if (w.key.Equals("LIN") & w.level.Equals("PK"))
            {
                return w;
            }
        }
        return null;
    }
    /// <summary>
    /// Builds a world with lands L0 to L8, where only L0 gets true as its second constructor
    /// argument, and appends it to the loaded system data. For example,
    /// PrepareInitialWorldData("PK", "LIN") produces the world GetWorldData looks for.
    /// </summary>
    public void PrepareInitialWorldData(string keylevel, string keyIntelligence)
    {
        WorldData l = new WorldData(keylevel, keyIntelligence);
        LandData l0 = new LandData("L0", true);
        LandData l1 = new LandData("L1", false);
        LandData l2 = new LandData("L2", false);
        LandData l3 = new LandData("L3", false);
        LandData l4 = new LandData("L4", false);
        LandData l5 = new LandData("L5", false);
        LandData l6 = new LandData("L6", false);
        LandData l7 = new LandData("L7", false);
        LandData l8 = new LandData("L8", false);
        l.lands.Add(l0);
        l.lands.Add(l1);
        l.lands.Add(l2);
        l.lands.Add(l3);
        l.lands.Add(l4);
        l.lands.Add(l5);
        l.lands.Add(l6);
        l.lands.Add(l7);
        l.lands.Add(l8);
        currentWorldSystemData.worlds.Add(l);
    }
    /// <summary>
    /// Chooses the coin generation mode. Missing data or an empty land list means generate anew. A
    /// dated layout is reused if saved less than 30 minutes ago and regenerated otherwise. A
    /// non-empty layout with year 0 matches neither branch, so the flags stay as they were.
    /// </summary>
    public void ReviewCoinsInWorld()
    {
        Debug.Log("<worldmanager><coins> = ReviewCoinsInWorld()");
        DataManager.instance.LoadCoinsPersistInWorld();
        if (coinsInWorld != null)
        {
            if (coinsInWorld.coins.Count > 0)
            {
                if (coinsInWorld.year > 0)
                {
                    // Seconds are not part of the rebuilt time, so the age is measured from the
                    // saved minute.
                    System.DateTime d = new System.DateTime(coinsInWorld.year, coinsInWorld.month, coinsInWorld.day, coinsInWorld.hour, coinsInWorld.minute, 0);
                    System.TimeSpan difference = System.DateTime.Now - d;
                    var totalSeconds = (int) difference.TotalSeconds;
                    // Example: saved at 10:00 and now 10:12:30 gives 750 s, which is under 1800,
                    // so timeRest is 1050 and the file is reused. At 10:31 the age is 1860 s, so
                    // the coins are regenerated.
                    if (totalSeconds>=(REFRESH_MINUTES_WORLD*60))
                    {
                        //Generación de monedas a partir de cero
                        GenerateCoinsByNew();
                    }else
                    {
                        timeRest = (REFRESH_MINUTES_WORLD * 60) - totalSeconds;
                        //Generación de monedas a partir de archivo
                        GenerateCoinsByFile();
                    }
                }
            }
            else
            {
                //Generación de monedas a partir de cero
                GenerateCoinsByNew();
            }
        }
        else
        {
            //Generación de monedas a partir de cero
            GenerateCoinsByNew();
        }

    }
    private void ResetBoolsCoinsGeneration()
    {
        generateCoinsByNew = false;
        generateCoinsByFile = false;
        runGenerationCoins = false;
    }
    /// <summary>
    /// Replaces the layout with an empty one before the new-generation flags are raised.
    /// </summary>
    void GenerateCoinsByNew()
    {
        coinsInWorld = new CoinsInWorld();
        generateCoinsByNew = true;
        generateCoinsByFile = false;
        runGenerationCoins = true;
    }
    /// <summary>
    /// Keeps the loaded coinsInWorld, which the by-file mode reuses.
    /// </summary>
    void GenerateCoinsByFile()
    {
        generateCoinsByFile = true;
        generateCoinsByNew = false;
        runGenerationCoins = true;
    }
    /// <summary>
    /// Despite its name, this stores the current time for SetTimeBeginGeneration to copy later.
    /// </summary>
    public void GetTimeBeginGeneration()
    {
        dateGenerationCoins = System.DateTime.Now;
    }
    /// <summary>
    /// coinsInWorld must be non-null. The stamp is dateGenerationCoins, not the time of this call.
    /// </summary>
    public void SetTimeBeginGeneration()
    {
        //Establezco el tiempo de inicio de generación
        coinsInWorld.year = dateGenerationCoins.Year;
        coinsInWorld.month = dateGenerationCoins.Month;
        coinsInWorld.day = dateGenerationCoins.Day;
        coinsInWorld.hour = dateGenerationCoins.Hour;
        coinsInWorld.minute = dateGenerationCoins.Minute;
        coinsInWorld.seconds = dateGenerationCoins.Second;
    }
    /// <summary>
    /// Rebuilds the layout from the coins still in each land, keeping the original generation time
    /// so the 30-minute window is not restarted by saving.
    /// </summary>
    public void PersistCurrentCoinsInWorld()
    {
        ResetBoolsCoinsGeneration();
        //Reinicio las monedas en el mundo actual
        coinsInWorld = new CoinsInWorld();

        //Establezco las fecha inicio
        SetTimeBeginGeneration();

        // Every land gets an entry, even one with no coins left. Once any land is listed, an empty
        // land is saved as empty rather than triggering full regeneration.
        foreach (Land l in landsInWorld)
        {
            CoinsInLand cl = new CoinsInLand(l.id);
            if(l.coinsGenerated!=null)
            {
                foreach (GameObject o in l.coinsGenerated)
                {
                    // Collected coins may already be destroyed and are skipped. Only each coin's
                    // original position is stored.
                    if (o != null)
                    {
                        TileCoin tc = o.GetComponent<TileCoin>();
                        if (tc != null)
                        {
                            cl.positions.Add(tc.originalPos);
                        }
                    }
                }
            }
            coinsInWorld.coins.Add(cl);
        }

        // Saved before the Easter eggs, which are persisted only during an Easter season.
        DataManager.instance.SaveCoinsInCurrentWorld();

        if (DataManager.instance.specialEvents.InSeason())
        {
            if (DataManager.instance.specialEvents.IsEaster())
            {
                DataManager.instance.specialEvents.PersistCurrentEggsInWorld();
            }
        }

    }
    #endregion
    /// <summary>
    /// The companion is found by name on first use and cached. It stays null and is searched again
    /// on the next call if it is not in the scene.
    /// </summary>
    public GameObject GetCompanion()
    {
        if (companion == null)
        {
            companion = GameObject.Find("CompanionForWorld");
        }
        return companion;
    }

    [Header("PASSPORT")]
    public GameObject prefabPassportTravel;
    /// <summary>
    /// Seconds the passport travel view stays on screen before travel continues.
    /// </summary>
    float TIME_DISPLAYED_VIEW_TRAVEL = 5f;
    /// <summary>
    /// The travel view instance, destroyed by the same-world coroutine.
    /// </summary>
    GameObject objView;
    /// <summary>
    /// Destination portal shared between OpenPassportPortal or ArrivedInPortalNewWorld and the
    /// parachute landing. A newer request overwrites it.
    /// </summary>
    GameObject obj;
    #region Funciones para portales del mundo - Viajes por pasaporte
    /// <summary>
    /// Linear search of the last scan for an exact siteToGo match. Returns null when nothing
    /// matches.
    /// </summary>
    public GameObject GetGameObjectActivityPortal(string slug)
    {
        Debug.LogWarning("<passport> = GetGameObjectActivityPortal() - " + slug);
        foreach (TilePortal t in portals)
        {
            if (t != null)
            {
                Debug.Log(" - " + t.tilePortals.siteToGo + " == " + slug);
                if (t.tilePortals.siteToGo == slug)
                {
                    Debug.Log("<passport> - Found activity portal in world.");
                    return t.gameObject;
                }
            }
        }
        return null;
    }
    public GameObject GetGameObjectStoryPortal(string slug)
    {
        Debug.LogWarning("<passport> = GetGameObjectStoryPortal() - " + slug);
        foreach (TileBookStory t in storyPortals)
        {
            if (t != null)
            {
                Debug.Log(" - " + t.tilePortals.siteToGo + " == " + slug);
                if (t.tilePortals.siteToGo == slug)
                {
                    Debug.Log("<passport> - Found story portal in world.");
                    return t.gameObject;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Starts passport travel to a portal. If the book's intelligence matches this world, the
    /// camera shows the portal and the companion parachutes there after the view delay. Otherwise
    /// the destination is stored, and the world scene is reloaded after the delay.
    /// </summary>
    public void OpenPassportPortal(PassportHandlerInfo infoBook, bool activity)
    {
        ViewManager.instance.HideUIMain();
        ViewManager.instance.bannerCompanion.HideMessageNow();
        ViewManager.instance.bannerNPC.HideMessageNow();
        // Voices stay off until the travel view finishes or the arrival in the new world runs.
        enableVoices = false;
        if (ViewManager.instance.uiPassportGrid != null) ViewManager.instance.uiPassportGrid.HideWindowsPassport();
        objView = Instantiate(prefabPassportTravel);
        UIPassportConsumed passportConsumed = objView.GetComponent<UIPassportConsumed>();
        if (activity)
        {
            passportConsumed.SetBookMode(infoBook, true);
            // The boolean chooses both the book mode and which portal list is searched for
            // slugAct.
            obj = GetGameObjectActivityPortal(infoBook.slugAct);
            activityDestiny = true;
        }
        else
        {
            passportConsumed.SetBookMode(infoBook, false);
            obj = GetGameObjectStoryPortal(infoBook.slugAct);
            activityDestiny = false;
        }
        
        // Compares intelligence slugs to decide whether a scene reload is needed.
        if (infoBook.slugInte == world.worldData.intelligence)
        {
            Debug.Log("<passport> - The same world");
            if (obj != null)
            {
                if (!ViewManager.instance.arWorldActive)
                {
                    CharCamera.instance.ShowPortalLocation(obj);
                }
            }
            else
            {
                Debug.LogError("<passport> - Portal not found");
            }
            StartCoroutine(RunViewPassportTravelInSameWorld());
        }
        else
        {
            Debug.Log("<passport> - Another world, we need reload to " + infoBook.slugInte);
            // These fields survive the reload because this object is kept across scene loads, and
            // the next refresh in Update reads them.
            needTravelToNewWorld = true;
            slugDestiny = infoBook.slugAct;
            slugIntelligeceDestiny = infoBook.slugInte;
            StartCoroutine(RunViewPassportTravelInOtherWorld());
        }
    }
    /// <summary>
    /// Shows only the travel view in the book mode used for activities. It does not hide UI, move
    /// the camera or travel.
    /// </summary>
    public void OpenPassportOnboarding(PassportHandlerInfo infoBook, bool activity)
    {
        objView = Instantiate(prefabPassportTravel);
        objView.GetComponent<UIPassportConsumed>().SetBookMode(infoBook, true);
    }

    /// <summary>
    /// After the view delay, lands the companion at the portal found by OpenPassportPortal.
    /// </summary>
    IEnumerator RunViewPassportTravelInSameWorld()
    {
        yield return new WaitForSeconds(TIME_DISPLAYED_VIEW_TRAVEL);
        Destroy(objView);
        ViewManager.instance.ShowUIMain();
        enableVoices = true;
        StartParachuteLanding(obj);
    }
    /// <summary>
    /// The refresh flag is raised before the reload, so Update rescans the new scene and then calls
    /// ArrivedInPortalNewWorld.
    /// </summary>
    IEnumerator RunViewPassportTravelInOtherWorld()
    {
        yield return new WaitForSeconds(TIME_DISPLAYED_VIEW_TRAVEL);
        if(WorldManager.instance != null)
        {
            WorldManager.instance.needRefreshWorld = true;            
        }
        // The world file is chosen from the destination intelligence before the world scene is
        // loaded again.
        DataManager.instance.worldToLoad = DataManager.instance.GetFileWorldByIntelligence(slugIntelligeceDestiny);
        ViewManager.instance.LoadScene(ViewManager.instance.GetWorldScene());
    }

    /// <summary>
    /// Called from the refresh after a cross-world reload, once the portal lists hold the new
    /// scene's portals.
    /// </summary>
    public void ArrivedInPortalNewWorld()
    {
        Debug.LogWarning("<passport> = ArrivedInPortalNewWorld() - " + slugDestiny);
        needTravelToNewWorld = false;
        enableVoices = true;
        // If slugDestiny is empty, obj keeps whatever portal it last held.
        if (activityDestiny)
        {
            if (!string.IsNullOrEmpty(slugDestiny))
            {
                obj = GetGameObjectActivityPortal(slugDestiny);
            }            
        }
        else
        {
            if (!string.IsNullOrEmpty(slugDestiny))
            {
                obj = GetGameObjectStoryPortal(slugDestiny);
            }
        }     
        if (obj != null)
        {
            StartParachuteLanding(obj);
            if (!ViewManager.instance.arWorldActive)
            {
                CharCamera.instance.ShowPortalLocation(obj);
            }
        }
        else
        {
            Debug.LogError("<passport> - Portal not found");
        }
        // Reset so the next passport request starts from the story default unless it chooses
        // activity.
        activityDestiny = false;
    }
    /// <summary>
    /// Drops the companion from 5 right, 15 up and 5 back of the portal to a point offset by 1 on X
    /// and Z. For example, a portal at (10, 0, 10) gives a start of (15, 15, 5) and an end of (11,
    /// 0, 11).
    /// </summary>
    void StartParachuteLanding(GameObject location)
    {
        Vector3 posInicial = location.transform.position + new Vector3(5f, 15f, -5f);
        Vector3 posFinal = location.transform.position + new Vector3(1f, 0f, 1f);
        // The navigation agent is disabled so it does not fight the tween for the companion's
        // position.
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.transform.position = posInicial;
        CompanionWorldCore.instance.LookAtAxis(posFinal);
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("parachute_on", false);
        iTween.MoveTo(CompanionWorldCore.instance.gameObject, iTween.Hash("position", posFinal, "time", 3, "easetype", "easeOutSine"));
        // The 3-second delay matches the tween time, so the landing ends when the move finishes.
        Invoke("EndParachuteLanding", 3);
    }
    void EndParachuteLanding()
    {
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("parachute_off", false);
        CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
        if (!ViewManager.instance.arWorldActive)
        {
            // In AR mode the camera is left as it is.
            CharCamera.instance.objectToFollow = CompanionWorldCore.instance.gameObject;
        }
    }
    #endregion
}
