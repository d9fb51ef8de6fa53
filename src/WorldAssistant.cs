/*
 * Builds a world's scene objects from loaded data. Awake caches the tile catalogs from Resources
 * and finds the WorldCreator. LoadWorldData attaches or reuses a World component and loads the
 * file named by the creator's idWorld, and CreateWorldAssigned then makes the root object and asks
 * the World to build its lands. CreateLandMapFromList turns one LandMapJSON into a container of
 * tile instances and applies per-instance extras such as portal targets, jumpers, gravity and
 * saved materials. Each finished land is parented under worldObject and counted, and when the
 * count equals numLands, WorldManager is marked as having its world created.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * WorldAssistant maintains the attributes and methods of the World that will be available to each generated Land.
 */
public class WorldAssistant : MonoBehaviour
{
    /// <summary>
    /// Found in Awake with FindObjectOfType. LoadWorldData reads its idWorld, so it must be set by
    /// then.
    /// </summary>
    [HideInInspector] public WorldCreator creator;
    /// <summary>
    /// Set by LoadWorldData to the World on this GameObject, which is added if none exists.
    /// CreateWorldAssigned needs it set first.
    /// </summary>
    [HideInInspector] public World world;
    /// <summary>
    /// Root that every land container is parented to. CreateWorldAssigned creates it. If it is
    /// still unset or destroyed when a land finishes, CreateLandMapFromList falls back to the
    /// GameObject of the first World found in the scene.
    /// </summary>
    public GameObject worldObject;
    /// <summary>
    /// Searched by exact material name when a tile has a saved-material record. The first match
    /// wins, and with no match the renderer's first slot is set to null.
    /// </summary>
    public List<Material> materials;
    public static int TILES_BY_LAND = 16;
    /// <summary>
    /// These are Resources-relative paths, so the assets must sit under a Resources folder at these
    /// paths. Resources.Load returns null when nothing of the requested type is found there.
    /// </summary>
    public static string PATH_TILES_OPTIONS = "World/TilesOptions";
    public static string PATH_TILES_OPTIONS_DECORATIONS = "World/TilesOptionsDecoration";
    [Header("WALL")]
    [Tooltip("The prefab of land walls, to not pass lands not enables")]
    public GameObject landWall;
    [Header("CLOUDS")]
    public List<GameObject> clouds;
    public Color colorCloudTransparent;
    /// <summary>
    /// AddTreeSound reads index 0 as the day clip and index 1 as the night clip. It reads them
    /// through WorldManager.instance.worldAssistant rather than this instance, so that assistant's
    /// list needs at least two entries.
    /// </summary>
    public List<AudioClip> audioClipsTree;
    /// <summary>
    /// Counts lands finished by CreateLandMapFromList. Nothing in this class resets it, so it
    /// accumulates across calls on this component.
    /// </summary>
    [HideInInspector] public int landsReady;
    /// <summary>
    /// Copied from creator.idWorld in LoadWorldData and used as the root object's name in
    /// CreateWorldAssigned.
    /// </summary>
    private string nameWorldObject;
    /// <summary>
    /// How many more tree tiles in the land being built may still get a sound.
    /// CreateLandMapFromList sets it to 3 at the start of each call and counts it down.
    /// </summary>
    private int numTree;

    #region DATA
    /// <summary>
    /// The tile catalogs are static on HandlerResources, so they are loaded once and later
    /// instances skip the Resources load.
    /// </summary>
    void Awake()
    {
        if (HandlerResources.tiles==null)
        {
            LoadTilesOptionsIndex();
        }
        // FindObjectOfType returns the first active WorldCreator it finds, or null if there is
        // none.
        creator = FindObjectOfType<WorldCreator>();
    }
    /// <summary>
    /// Replaces both static catalogs unconditionally, so calling it directly reloads them even when
    /// they are already cached. CreateLandMapFromList reads tiles for structural tiles and
    /// tilesDecoration for decorations.
    /// </summary>
    public void LoadTilesOptionsIndex()
    {
        HandlerResources.tiles = Resources.Load<TilesOptions>(PATH_TILES_OPTIONS);
        HandlerResources.tilesDecoration = Resources.Load<TilesOptionsDecoration>(PATH_TILES_OPTIONS_DECORATIONS);
    }
    /// <summary>
    /// Must run after Awake, because it reads creator.idWorld. It must also run before
    /// CreateWorldAssigned, which uses both world and the name stored here.
    /// </summary>
    public void LoadWorldData()
    {
        // A World component is added only if none exists. If one already exists, the world field
        // is set to it.
        world = gameObject.GetComponent<World>();
        if (!world)
        {
            world = gameObject.AddComponent<World>();
        }
        Debug.Log("<world> = LoadWorldData "+ creator.idWorld);
        nameWorldObject = creator.idWorld;
        // The world file is chosen by the creator's idWorld, the same string that later names the
        // root object.
        world.LoadWorldFile(creator.idWorld);
    }
    #endregion
    #region FUNCTION
    /// <summary>
    /// Create instance World in the scene for world submitted
    /// </summary>
    public void CreateWorldAssigned()
    {
        // new GameObject() places the root at the origin with no parent. Lands are later parented
        // with worldPositionStays false and then positioned in world space.
        worldObject = new GameObject();
        worldObject.name = nameWorldObject;
        // Runs after worldObject exists, so any CreateLandMapFromList call it leads to parents
        // lands under this object instead of searching the scene for a World.
        world.CreateLandsInWorld();
    }
    /// <summary>
    /// Gives a tree tile a WorldNightSounds component holding the day and night clips, plus a
    /// looping AudioSource that starts at once. CreateLandMapFromList calls it for at most three
    /// randomly chosen tree tiles per land.
    /// </summary>
    public void AddTreeSound(GameObject obj)
    {
        // AddComponent adds a new component on each call, so calling this twice on one object
        // stacks duplicate sound components.
        WorldNightSounds worldNightSounds=obj.AddComponent<WorldNightSounds>();
        worldNightSounds.dayClip = WorldManager.instance.worldAssistant.audioClipsTree[0];
        worldNightSounds.nightClip = WorldManager.instance.worldAssistant.audioClipsTree[1];
        worldNightSounds.playOnAwake = true;

        // spatialBlend 1 makes the sound fully 3D. With linear rolloff from 0 to 7 units, it fades
        // evenly from full volume at the tree to silence 7 units away. dopplerLevel 0 keeps its
        // pitch steady while the listener moves.
        AudioSource auS = obj.AddComponent<AudioSource>();
        auS.volume = 0.75f;
        auS.loop = true;
        auS.spread = 150;
        auS.dopplerLevel = 0;
        auS.reverbZoneMix = 0f;
        auS.spatialBlend = 1;
        auS.rolloffMode = AudioRolloffMode.Linear;
        auS.minDistance = 0;
        auS.maxDistance = 7;
        auS.playOnAwake = true;
        auS.Play();

        
    }
    /// <summary>
    /// Create map in its entirety per land submitted.
    ///  Considering the classifications in the classes
    /// </summary>
    public void CreateLandMapFromList(LandMapJSON landmap, int numLands)
    {
        // At most three tree tiles in this land get a sound.
        numTree = 3;
        bool completedListTree = false;

        // cX and cY become the container's X and Z position, and rY its Y rotation in degrees.
        // These are applied only after all tiles are placed.
        int posX = landmap.cord.cX;
        int posY = landmap.cord.cY;
        int rotY = landmap.cord.rY;
        
        // The container stays at the origin with identity rotation and no parent while tiles are
        // added. Each tile's saved world position therefore equals its position relative to the
        // land, and moving the container at the end carries all tiles along.
        GameObject container = new GameObject();
        container.name = landmap.id;
        Land land = container.AddComponent<Land>();
        land.id = landmap.id;
        // enbd is stored as an int in the data and converted by LandMapCreator.GetBooleanFromInt.
        land.enabledByDefault = LandMapCreator.GetBooleanFromInt(landmap.enbd);
        // The land is registered before any tile is created, so it stays listed even if a later
        // step throws.
        WorldManager.instance.landsInWorld.Add(land);

        // Reused by every loop. It always refers to the most recently created tile.
        GameObject newTile = null;

        //Crear los azulejos escalera ////////////
        for (int i = 0; i < landmap.tilesStaircase.Count; i++)
        {
            // Staircase entries come first. Every category below follows the same scan: the first
            // catalog id equal to jtile.type wins, and break stops the scan.
            TileStaircaseJSON jtile = landmap.tilesStaircase[i];
            for (int h = 0; h < HandlerResources.tiles.staircase.Count; h++)
            {
                if (HandlerResources.tiles.staircase[h].id == jtile.type)
                {
                    // GetPrefabTile returns null when no prefab in the list carries the catalog's
                    // namePrefab. Instantiate throws on null, which aborts the rest of this land.
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.staircase, HandlerResources.tiles.staircase[h].namePrefab));
                    // SetTileInfo runs right after Instantiate so the tile is named and parented
                    // to the container before any category-specific settings are applied.
                    SetTileInfo(newTile, jtile, container);
                    break;
                }
            }
        }
        //Crear los azulejos basicos /////////////
        for (int i = 0; i < landmap.tilesBasic.Count; i++)
        {
            TileBasicJSON jtile = landmap.tilesBasic[i];
            for (int h = 0; h < HandlerResources.tiles.basic.Count; h++)
            {
                if (HandlerResources.tiles.basic[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.basic, HandlerResources.tiles.basic[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    // The prefab behind every basic catalog entry is expected to carry TileBasic,
                    // and the coin value is copied from the entry as is.
                    newTile.GetComponent<TileBasic>().notCoinInThisTile = jtile.coin;
                    break;
                }
            }
        }
        //Crear los azulejos esquina ////////////
        for (int i = 0; i < landmap.tilesCorner.Count; i++)
        {
            // Corner tiles get only a name, a transform and a parent.
            TileCornerJSON jtile = landmap.tilesCorner[i];
            for (int h = 0; h < HandlerResources.tiles.corner.Count; h++)
            {
                if (HandlerResources.tiles.corner[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.corner, HandlerResources.tiles.corner[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    break;
                }
            }
        }
        //Crear los azulejos puente ////////////
        for (int i = 0; i < landmap.tilesBridge.Count; i++)
        {
            // Bridge tiles, like corners, get only a name, a transform and a parent.
            TileBridgeJSON jtile = landmap.tilesBridge[i];
            for (int h = 0; h < HandlerResources.tiles.bridge.Count; h++)
            {
                if (HandlerResources.tiles.bridge[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.bridge, HandlerResources.tiles.bridge[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    break;
                }
            }
        }
        //Crear los azulejos tierra ////////////
        List<GameObject> tilesForTree = new List<GameObject>();
        // listRandom holds the tilesForTree indexes that already have a sound, so no tree gets
        // two.
        List<int> listRandom = new List<int>();
        for (int i = 0; i < landmap.tilesEarth.Count; i++)
        {
            // Earth tiles are placed before the tree-sound step, which considers only the earth
            // tiles of this land.
            TileEarthJSON jtile = landmap.tilesEarth[i];
            for (int h = 0; h < HandlerResources.tiles.earth.Count; h++)
            {
                if (HandlerResources.tiles.earth[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.earth, HandlerResources.tiles.earth[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    // Only earth types with these five ids become candidates for a tree sound. The
                    // comparison is exact and case sensitive.
                    if (HandlerResources.tiles.earth[h].id == "LTBAB" || HandlerResources.tiles.earth[h].id == "LTBA" || HandlerResources.tiles.earth[h].id == "LTP" || HandlerResources.tiles.earth[h].id == "LTRBIG"|| HandlerResources.tiles.earth[h].id == "LTRTALL")
                    {
                        tilesForTree.Add(newTile);
                    }
                    break;
                }
            }
        }
       

        //Add Sound Tree
        if (tilesForTree.Count > 0)
        {            
            // Draws random indexes until three distinct trees are chosen or every candidate has
            // been used. With 2 candidates, both are chosen, numTree falls to 1 and
            // listRandom.Count equals 2, which ends the loop. With 10 candidates, it stops after 3
            // distinct picks. A draw that repeats a used index is simply retried.
            while(!completedListTree)
            {
                // The integer overload of Random.Range excludes the maximum, so index is always a
                // valid position in tilesForTree.
                int index = Random.Range(0, tilesForTree.Count);
                if (!listRandom.Contains(index))
                {
                    listRandom.Add(index);
                    AddTreeSound(tilesForTree[index]);
                    numTree--;
                    if (numTree <= 0 || listRandom.Count == tilesForTree.Count)
                    {
                        completedListTree = true;
                    }
                }
            }
        }

        //Crear los azulejos Portales ////////////
        for (int i = 0; i < landmap.tilesPortal.Count; i++)
        {
            // The portal entry's stg is copied to the TilePortals component as its siteToGo. The
            // prefab must have that component.
            TilePortalJSON jtile = landmap.tilesPortal[i];
            for (int h = 0; h < HandlerResources.tiles.portal.Count; h++)
            {
                if (HandlerResources.tiles.portal[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.portals, HandlerResources.tiles.portal[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    newTile.GetComponent<TilePortals>().siteToGo = jtile.stg;
                    break;
                }
            }
        }
        //Create Water Tiles
        for (int i = 0; i < landmap.tilesWater.Count; i++)
        {
            // play equal to 1 turns on the water tile's sound flag and enables its AudioSource if
            // the prefab has one. Any other value leaves the prefab's defaults.
            TileWaterJSON jtile = landmap.tilesWater[i];
            for (int h = 0; h < HandlerResources.tiles.water.Count; h++)
            {
                if (HandlerResources.tiles.water[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.water, HandlerResources.tiles.water[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    if (jtile.play == 1)
                    {
                        newTile.GetComponent<TileWater>().playSoundEffect = true;
                        AudioSource au = newTile.GetComponent<AudioSource>();
                        if (au)
                        {
                            au.enabled = true;
                        }
                    }
                    break;
                }
            }
        }
        //Crear los azulejos vehiculo /////////////
        for (int i = 0; i < landmap.tilesVehicle.Count; i++)
        {
            // Vehicle tiles get only a name, a transform and a parent.
            TileVehicleJSON jtile = landmap.tilesVehicle[i];
            for (int h = 0; h < HandlerResources.tiles.vehicle.Count; h++)
            {
                if (HandlerResources.tiles.vehicle[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.vehicle, HandlerResources.tiles.vehicle[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    break;
                }
            }
        }

        //Crear los azulejos casa /////////////
        for (int i = 0; i < landmap.tilesHouse.Count; i++)
        {
            // House tiles, like vehicles, take no extra data.
            TileHouseJSON jtile = landmap.tilesHouse[i];
            for (int h = 0; h < HandlerResources.tiles.house.Count; h++)
            {
                if (HandlerResources.tiles.house[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.house, HandlerResources.tiles.house[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);
                    break;
                }
            }
        }
        //Crear los azulejos Efector //////////////
        for (int i = 0; i < landmap.tilesEffector.Count; i++)
        {
            // Effector tiles then look up extra records by the tile instance id, not by its type,
            // in three separate lists. A tile may match records in more than one list and is
            // configured by each one it matches.
            TileEffectorJSON jtile = landmap.tilesEffector[i];
            for (int h = 0; h < HandlerResources.tiles.effector.Count; h++)
            {
                if (HandlerResources.tiles.effector[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.effector, HandlerResources.tiles.effector[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                   

                    //Search for Extra Info of Effector Types to Activte especial properties
                    //The Transport Circle
                    for (int tt = 0; tt < landmap.tilesTrasCircle.Count; tt++)
                    {
                        // The first transport-circle record with this id sets the destination. The
                        // prefab must have TileTransporterCircle.
                        TileTransCircleJSON jtileT = landmap.tilesTrasCircle[tt];
                        if (jtileT.id.Equals(jtile.id))
                        {
                            newTile.GetComponent<TileTransporterCircle>().destiny = jtileT.des;
                            break;
                        }
                    }
                    //The jumper
                    for (int tj = 0; tj < landmap.tilesJumpers.Count; tj++)
                    {
                        // tgt and frj set the jump target and the free-jump flag from the first
                        // matching jumper record.
                        TileJumperJSON jtileJum = landmap.tilesJumpers[tj];
                        if (jtileJum.id.Equals(jtile.id))
                        {
                            TileJumper jumper = newTile.GetComponent<TileJumper>();
                            jumper.jumpTarget = jtileJum.tgt;
                            jumper.freeJump = jtileJum.frj;
                            break;
                        }
                    }
                    //The Teleporter
                    for (int tte = 0; tte < landmap.tilesTeleporter.Count; tte++)
                    {
                        // This loop has no break, so every teleporter record with this id is
                        // applied in turn and the last one's values remain. coreTransporter is
                        // only ever set true here, never cleared.
                        TileTeleporterJSON jtileTel = landmap.tilesTeleporter[tte];
                        if (jtileTel.id.Equals(jtile.id))
                        {
                            TileTeleporter teleporter = newTile.GetComponent<TileTeleporter>();
                            teleporter.ID = jtileTel.idT;
                            teleporter.destinationID = jtileTel.des;
                            if (jtileTel.core == 1) { teleporter.coreTransporter = true; }
                        }
                    }

                    // Saved-material records link a tile instance id to a material name in the
                    // materials list. The first record with this tile's id is used. The named
                    // material, or null if no name matches, replaces the first material slot of
                    // the renderer found.
                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                // GetComponentInParent checks the tile itself before its parents,
                                // so a renderer on the tile root is preferred. The container has
                                // none, so the child search covers prefabs whose mesh sits further
                                // down.
                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    // Renderer.materials returns a copy of the array, so the
                                    // edited array must be assigned back for the change to show.
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        //Create Linguistic Tiles
        for (int i = 0; i < landmap.tilesDecoLin.Count; i++)
        {
            // The decoration categories below read their catalog from tilesDecoration instead of
            // tiles. Each category repeats the saved-material step used for effectors.
            TileJSON jtile = landmap.tilesDecoLin[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.lingustic.Count; h++)
            {
                if (HandlerResources.tilesDecoration.lingustic[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.linguistic, HandlerResources.tilesDecoration.lingustic[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    // Uses the same saved-material lookup as effectors: the first record with this
                    // instance id wins.
                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        //Create Logical Tile
        for (int i = 0; i < landmap.tilesDecoLog.Count; i++)
        {
            // Logical decorations are handled the same way: catalog lookup, transform, then an
            // optional saved material.
            TileJSON jtile = landmap.tilesDecoLog[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.logical.Count; h++)
            {
                if (HandlerResources.tilesDecoration.logical[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.logical, HandlerResources.tilesDecoration.logical[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        //Create kinesthetic Tile
        for (int i = 0; i < landmap.tilesDecoKin.Count; i++)
        {
            // Kinesthetic decorations are the only category that also reads tilesBallGravity
            // records.
            TileJSON jtile = landmap.tilesDecoKin[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.kinesthetic.Count; h++)
            {
                string idD = HandlerResources.tilesDecoration.kinesthetic[h].id;
                if (idD == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.kinesthetic, HandlerResources.tilesDecoration.kinesthetic[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    // In the land with id L8, kinesthetic types whose id contains LKB are moved to
                    // layer 0, the Default layer. Only the first child is moved with them, so
                    // deeper children keep the prefab's layer.
                    if(land.id=="L8" && idD.Contains("LKB"))
                    {
                        Debug.LogWarning("<> Hey 1");
                        newTile.layer = 0;
                        if (newTile.transform.childCount > 0)
                        {
                            newTile.transform.GetChild(0).gameObject.layer = 0;
                        }
                    }
                    //get especial info
                    for (int tt = 0; tt < landmap.tilesBallGravity.Count; tt++)
                    {
                        TileBallGravityJSON jtileBG = landmap.tilesBallGravity[tt];
                        // The first gravity record with this instance id sets
                        // TileBallGravity.gravity. If the prefab lacks that component, an error is
                        // logged and the tile is kept without it.
                        if (jtileBG.id.Equals(jtile.id))
                        {
                            TileBallGravity bG = newTile.GetComponent<TileBallGravity>();
                            if (bG)
                            {
                                bG.gravity = jtileBG.gravity;
                            }
                            else
                            {
                                Debug.LogError("Not have TileBallGravity " + jtileBG.id);
                            }
                            break;
                        }
                    }
                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        //Create Musical Tile
        for (int i = 0; i < landmap.tilesDecoMus.Count; i++)
        {
            // Musical decorations use the same catalog lookup and saved-material step as the other
            // decoration categories.
            TileJSON jtile = landmap.tilesDecoMus[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.musical.Count; h++)
            {
                if (HandlerResources.tilesDecoration.musical[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.musical, HandlerResources.tilesDecoration.musical[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        //Create Naturalist Tile
        for (int i = 0; i < landmap.tilesDecoNat.Count; i++)
        {
            // Naturalist decorations are handled the same way as the musical ones.
            TileJSON jtile = landmap.tilesDecoNat[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.naturalist.Count; h++)
            {
                if (HandlerResources.tilesDecoration.naturalist[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.naturalist,HandlerResources.tilesDecoration.naturalist[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect=null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if(r==null){ r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        //Create Visual Tile
        for (int i = 0; i < landmap.tilesDecoVis.Count; i++)
        {
            // Visual decorations are handled the same way.
            TileJSON jtile = landmap.tilesDecoVis[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.visual.Count; h++)
            {
                if (HandlerResources.tilesDecoration.visual[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.visual, HandlerResources.tilesDecoration.visual[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }
                    break;
                }
            }
        }
        //Create intrapersonal Tile
        for (int i = 0; i < landmap.tilesDecoIntra.Count; i++)
        {
            // Intrapersonal decorations follow the same pattern.
            TileJSON jtile = landmap.tilesDecoIntra[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.intrapersonal.Count; h++)
            {
                if (HandlerResources.tilesDecoration.intrapersonal[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.intrapersonal, HandlerResources.tilesDecoration.intrapersonal[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        //Create interpersonal Tile
        for (int i = 0; i < landmap.tilesDecoInter.Count; i++)
        {
            // Interpersonal decorations are the last category placed before the land is attached
            // to the root.
            TileJSON jtile = landmap.tilesDecoInter[i];
            for (int h = 0; h < HandlerResources.tilesDecoration.interpersonal.Count; h++)
            {
                if (HandlerResources.tilesDecoration.interpersonal[h].id == jtile.type)
                {
                    newTile = Instantiate(GetPrefabTile(HandlerResources.instance.interpersonal, HandlerResources.tilesDecoration.interpersonal[h].namePrefab));
                    SetTileInfo(newTile, jtile, container);

                    if (landmap.tilesObjSaveMat.Count > 0)
                    {
                        //Detecta si a existe la instancia para poner material especial
                        for (int mm = 0; mm < landmap.tilesObjSaveMat.Count; mm++)
                        {
                            TileObjectSaveMaterialJSON jObjS = landmap.tilesObjSaveMat[mm];
                            if (jObjS.id == jtile.id)
                            {
                                Material getMatSelect = null;
                                foreach (Material m in materials)
                                {
                                    if (m.name.Equals(jObjS.nmt))
                                    {
                                        getMatSelect = m;
                                        break;
                                    }
                                }

                                Renderer r = newTile.GetComponentInParent<Renderer>();
                                if (r == null) { r = newTile.GetComponentInChildren<Renderer>(); }
                                if (r != null)
                                {
                                    Material[] mms = r.materials;
                                    mms[0] = getMatSelect;
                                    r.materials = mms;
                                }
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }

        //Añadimos las lands al padre world
        if (worldObject == false)
        {
            // Unity's overloaded comparison treats a destroyed object as equal to false, just like
            // null, so a root destroyed earlier is replaced too. The fallback takes the first
            // World in the scene and renames its GameObject to the loaded worldData id.
            World w = FindObjectOfType<World>();
            worldObject = w.gameObject;
            worldObject.name=w.worldData.id;
        }
        if (worldObject != null)
        {
            // worldPositionStays false keeps the container's local values. The world position set
            // next then places the land at (cX, 0, cY); for example, cX 32 and cY 16 put it at x
            // 32, z 16.
            container.transform.SetParent(worldObject.transform,false);
            container.transform.position = new Vector3(posX, 0, posY);
            // Rotation is set only when rY is non-zero. It turns the whole land, tiles included,
            // around the container's origin.
            if(rotY!=0){ container.transform.eulerAngles = new Vector3(0, rotY, 0); }

            // landsReady counts only lands that reached a root object. The equality test fires
            // once, on the call that brings the count to numLands. If the count ever passes
            // numLands without equalling it, worldCreated is not set here.
            landsReady++;
            if (landsReady == numLands)
            {
                Debug.LogWarning("<world> - World Created -> "+ landsReady + " = " + numLands);
                WorldManager.instance.worldCreated = true;
            }

        }
        else
        {
            Debug.LogError("<world> - World Container object not create.");
        }
    }

    //------------------------------
    private void SetTileInfo(GameObject c, TileJSON tl, GameObject parent)
    {
        // Names the instance after the entry id, which the effector and saved-material lookups
        // also key on. Scale is set before parenting, and because the container has unit scale and
        // worldPositionStays is true, the value is unchanged. Position is written in world space
        // and rotation in local space; they agree because the container is still at the origin
        // with no rotation when tiles are added.
        c.name = tl.id;
        c.transform.localScale = new Vector3(tl.scale, tl.scale, tl.scale);
        c.transform.SetParent(parent.transform, true);
        c.transform.position = tl.pos;
        c.transform.localEulerAngles = tl.rot;
    }

    //------------------------------
    private GameObject GetPrefabTile(List<GameObject> prefabs, string id)
    {
        // Linear search by exact, case-sensitive prefab name. The first match wins, and null is
        // returned when none matches.
        foreach (GameObject item in prefabs)
        {
            if (id == item.name)
            {
                return item;
            }
        }
        return null;
    }

    #endregion
}
