/*
 * Builds a grid world from a space-separated route of U, D, L and R steps, drops it in as falling
 * tiles, adds coins, a player and a prize, and later tears it all down. LoadWorldDataByRoute turns
 * the route into worldMatrix and tilesInstanceSequence, which lists the grid cells in path order.
 * CreateWorld waits for that data, instantiates tiles into tilesInstances, frames the camera and
 * wires the triggers. The first sequence entry is the start tile, where the player spawns and
 * returns, and the last is the portal tile, whose trigger ends the level. levels must hold route
 * strings before CreateWorld indexes it.
 */
using System.Linq;
using System.Collections;
using UnityEngine;

public class CodingWorldCreator : MonoBehaviour
{
    /// <summary>
    /// Grid indexed [row = y][column = x]. "1" is the start, "2" the end, and "3" or "4" a path
    /// tile picked at random; null means no tile.
    /// </summary>
    private string[][] worldMatrix;
    private string level;
    /// <summary>
    /// Set only once a route attempt passes every check; CreateWorld polls it.
    /// </summary>
    private bool worldDataCreated;

    [HideInInspector]
    public GameObject playerInstance;
    private GameObject portalTile;
    private GameObject prizeInstance;

    private Camera cam;

    private const float CAMERA_MARGIN = 1f;
    private const float MIN_ORTHOGRAPHIC_SIZE = 6f;
    /// <summary>
    /// SetCameraPosition adds BASE_ASPECT / cam.aspect to the size, which adds exactly 1 when the
    /// screen has this aspect.
    /// </summary>
    private const float BASE_ASPECT = 0.5622189f;


    private GameObject worldTiles;
    /// <summary>
    /// Same shape as worldMatrix, holding the instantiated tile for each filled cell.
    /// </summary>
    private GameObject[][] tilesInstances;
    /// <summary>
    /// Prefabs indexed by tile code minus one: start, end, cube, narrow.
    /// </summary>
    private GameObject[] tiles = new GameObject[4];
    /// <summary>
    /// Grid cells (x, y) in the order the route visits them, from the start tile to the portal
    /// tile.
    /// </summary>
    private System.Collections.Generic.List<Vector2> tilesInstanceSequence = new System.Collections.Generic.List<Vector2>();

    public GameObject coinPrefab;
    /// <summary>
    /// Only path tiles, never the start or end tile, can get a coin.
    /// </summary>
    private string[] tilesTypeWithCoins = { "3", "4" };

    public ParticleSystem transporterParticles;

    [HideInInspector]
    public string[] levels;
    [HideInInspector]
    public bool destroyingTiles;

    /// <summary>
    /// Index into CodingManager.instance.players; CreatePlayer advances it and CreatePrizeForPlayer
    /// reuses it, so the prize matches the player.
    /// </summary>
    private int playerSequenceIndex;

    /// <summary>
    /// Guards ReturnPlayerToStart against overlapping runs.
    /// </summary>
    private bool transportingPlayer;


    void Awake()
    {
        cam = Camera.main;
    }
    void Start()
    {
        InitResourses();
    }
    private void InitResourses()
    {
        tiles[0] = Resources.Load<GameObject>("Coding/Tiles/CodingStartTile");
        tiles[1] = Resources.Load<GameObject>("Coding/Tiles/CodingEndTile");
        tiles[2] = Resources.Load<GameObject>("Coding/Tiles/CodingCubeTile");
        tiles[3] = Resources.Load<GameObject>("Coding/Tiles/CodingNarrowTile");
    }
    /// <summary>
    /// Keeps passing the directions to ActivityManager.DisorderOptions and testing the resulting
    /// order until it forms a path that neither reverses, crosses nor runs beside itself, within
    /// about 10000 tries; otherwise it logs errors, waits one second and starts over with the same
    /// route.
    /// </summary>
    IEnumerator LoadWorldDataByRoute(string route)
    {
        worldDataCreated = false;
        // Tokens are matched case-sensitively as single letters, so a doubled space yields an
        // empty token that fails the pair check, except in the last position, which that check
        // never reads as directions[i].
        string[] directions = route.Split(' ');
        bool valid;
        int tries = 10000;
        do
        {
            valid = true;
            ActivityManager.DisorderOptions(directions);
            // Cleared each try because AddMatrixTileValue appends to it and a failed walk can
            // leave a partial sequence.
            tilesInstanceSequence.Clear();
            // Rejects any step followed directly by its opposite, such as "U D", since that would
            // return to the previous cell.
            for (int i = 0; i < directions.Length - 1; i++)
            {
                switch (directions[i])
                {
                    case "U":
                        if (directions[i + 1] == "D") valid = false;
                        break;
                    case "D":
                        if (directions[i + 1] == "U") valid = false;
                        break;
                    case "L":
                        if (directions[i + 1] == "R") valid = false;
                        break;
                    case "R":
                        if (directions[i + 1] == "L") valid = false;
                        break;
                    default:
                        valid = false;
                        break;
                }
            }
            if (valid)
            {
                // First pass walks the route from (0, 0) to find its bounding box; because the
                // origin counts, min stays at or below zero and max at or above.
                Vector2 min = Vector2.zero;
                Vector2 max = Vector2.zero;
                int x = 0;
                int y = 0;
                for (int i = 0; i < directions.Length; i++)
                {
                    switch (directions[i].ToUpper())
                    {
                        case "U":
                            y++;
                            break;
                        case "D":
                            y--;
                            break;
                        case "R":
                            x++;
                            break;
                        case "L":
                            x--;
                            break;
                    }

                    if (x < min.x)
                    {
                        min.x = x;
                    }
                    if (x > max.x)
                    {
                        max.x = x;
                    }
                    if (y < min.y)
                    {
                        min.y = y;
                    }
                    if (y > max.y)
                    {
                        max.y = y;
                    }
                }
                // Since min ≤ 0 ≤ max, this is max minus min plus one; for "R R U" x spans 0..2
                // and y spans 0..1, giving 2 rows and 3 columns.
                int rows = (int)(Mathf.Abs(max.y) + Mathf.Abs(min.y)) + 1;
                int columns = (int)(Mathf.Abs(max.x) + Mathf.Abs(min.x)) + 1;
                worldMatrix = new string[rows][];
                tilesInstances = new GameObject[rows][];
                for (int i = 0; i < worldMatrix.Length; i++)
                {
                    worldMatrix[i] = new string[columns];
                    tilesInstances[i] = new GameObject[columns];
                }
                // Shifting by the negated minimum puts the origin inside the grid; for "L U" min.x
                // is -1, so the start cell is column 1.
                x = (int)Mathf.Abs(min.x);
                y = (int)Mathf.Abs(min.y);
                AddMatrixTileValue(y, x, "1");
                for (int i = 0; i < directions.Length; i++)
                {
                    switch (directions[i].ToUpper())
                    {
                        case "U":
                            y++;
                            break;
                        case "D":
                            y--;
                            break;
                        case "R":
                            x++;
                            break;
                        case "L":
                            x--;
                            break;
                    }
                    // A filled cell means the path crosses itself.
                    if (!string.IsNullOrEmpty(worldMatrix[y][x]))
                    {
                        valid = false;
                        break;
                    }

                    // The previous cell is always one filled neighbour; a second means the new
                    // tile sits beside an earlier tile that is not its predecessor.
                    int count = 0;
                    if (worldMatrix.Length > y + 1 && !string.IsNullOrEmpty(worldMatrix[y + 1][x]))
                    {
                        count++;
                    }
                    if (y - 1 >= 0 && !string.IsNullOrEmpty(worldMatrix[y - 1][x]))
                    {
                        count++;
                    }
                    if (worldMatrix[y].Length > x + 1 && !string.IsNullOrEmpty(worldMatrix[y][x + 1]))
                    {
                        count++;
                    }
                    if (x - 1 >= 0 && !string.IsNullOrEmpty(worldMatrix[y][x - 1]))
                    {
                        count++;
                    }

                    if (count > 1)
                    {
                        valid = false;
                        break;
                    }

                    // The final step becomes the end tile; every other step gets a coin-capable
                    // path type, chosen 50/50.
                    if (i == (directions.Length - 1))
                    {
                        AddMatrixTileValue(y, x, "2");
                    }
                    else
                    {
                        AddMatrixTileValue(y, x, Random.Range(0, 2) == 0 ? "3" : "4");
                    }
                }
            }
            // An invalid try with tries left loops again; a valid try exits because worldMatrix
            // has been assigned; an invalid try with none left drives tries below zero and exits
            // too.
            tries--;
            if (!valid && tries > 0)
            {
                continue;
            }
            tries--;
            if (!(tries > 0 && valid) || worldMatrix != null)
            {
                break;
            }

        } while (true);
        // tries below zero marks exhaustion; the retry is a new coroutine, so CreateWorld keeps
        // waiting on worldDataCreated meanwhile.
        if (tries < 0)
        {
            Debug.LogError("Route generation failed");
            Debug.LogError("Please review the directions");
            Debug.LogError("Trying to create world data again");
            yield return new WaitForSeconds(1f);
            Debug.LogError("Creating World Data");
            StartCoroutine(LoadWorldDataByRoute(route));
        }
        else
        {
            worldDataCreated = true;
            Debug.Log("World Data Created");
        }
    }
    /// <summary>
    /// Every cell written to the grid is also appended to the sequence, keeping the sequence in
    /// walk order.
    /// </summary>
    void AddMatrixTileValue(int y, int x, string value)
    {
        worldMatrix[y][x] = value;
        tilesInstanceSequence.Add(new Vector2(x, y));
    }
    /// <summary>
    /// Builds level lvlIndex in stages with one-second pauses: tiles and camera, then coins, then
    /// player, then portal trigger and prize.
    /// </summary>
    public IEnumerator CreateWorld(int lvlIndex)
    {
        // StartCoroutine runs the loader synchronously up to its first yield, so on success the
        // flag below is already true; on failure this waits for the retry.
        StartCoroutine(LoadWorldDataByRoute(levels[lvlIndex]));
        Debug.Log(levels[lvlIndex]);
        yield return new WaitUntil(() => { return worldDataCreated; });
        // min starts at the row count on each axis and max at zero; the loop records tiles with a
        // smaller or larger x + y, the grid's diagonal extremes, to frame the camera. Because of
        // the else-if, a tile that lowers min cannot also raise max.
        Vector3 min = Vector3.one * worldMatrix.Length;
        Vector3 max = Vector3.zero;
        worldTiles = new GameObject("Tiles");
        worldTiles.transform.SetParent(transform);
        for (int y = 0; y < worldMatrix.Length; y++)
        {
            for (int x = 0; x < worldMatrix[y].Length; x++)
            {
                GameObject tileToCreate = null;
                switch (worldMatrix[y][x])
                {
                    case "1":
                        tileToCreate = tiles[0];
                        break;
                    case "2":
                        tileToCreate = tiles[1];
                        break;
                    case "3":
                        tileToCreate = tiles[2];
                        break;
                    case "4":
                        tileToCreate = tiles[3];
                        break;
                }

                if (tileToCreate != null)
                {
                    if ((x + y) < (min.x + min.z))
                    {
                        min = new Vector3(x, 0, y);
                    }
                    else if ((x + y) > (max.x + max.z))
                    {
                        max = new Vector3(x, 0, y);
                    }
                    // Tiles sit at world (x, 15, y), so route steps R and U become +x and +z.
                    CreateTile(x, y, tileToCreate, worldMatrix[y][x]);
                }

            }
        }
        SetCameraPosition(min, max);
        yield return new WaitForSeconds(1f);
        CreateCoins();
        yield return new WaitForSeconds(1f);
        CreatePlayer();
        // The last sequence entry is the end tile, which serves as the portal.
        portalTile = tilesInstances[(int)tilesInstanceSequence[tilesInstanceSequence.Count - 1].y][(int)tilesInstanceSequence[tilesInstanceSequence.Count - 1].x];
        // This assignment replaces the SuccessAction that CreateTile set. Entering the portal
        // makes the player's movementFinished callback start the celebration, opens the portal and
        // shrinks the prize away.
        portalTile.GetComponent<ActionOnTrigger>().actionOnTriggerEnter = (GameObject player) =>
        {
            CharacterMovementSimple playerMvmtScr = player.GetComponent<CharacterMovementSimple>();
            playerMvmtScr.movementFinished = (CharacterMovementSimple a) =>
            {
                StartCoroutine(AnimatePlayerCelebration(playerMvmtScr));
            };
            portalTile.GetComponentInChildren<CodingPortal>().ActivatePortal();
            StartCoroutine(prizeInstance.transform.ScaleAnim(Vector3.zero, 0.4f, LERP_TYPE.EASE_IN));

        };
        // Created after the trigger is wired; the lambda reads prizeInstance only when it fires,
        // by which time it is set.
        CreatePrizeForPlayer();
    }
    /// <summary>
    /// Plays the success feedback at the player's position and waits two seconds for the celebrate
    /// animation, then shrinks the player and reports PortalReached.
    /// </summary>
    IEnumerator AnimatePlayerCelebration(CharacterMovementSimple playerMvmtScr)
    {
        transporterParticles.transform.position = playerInstance.transform.position;
        transporterParticles.Play();
        CodingManager.instance.sequenceControl.SuccessAction(null);
        playerMvmtScr.animatr.SetTrigger("celebrate");
        yield return new WaitForSeconds(2f);
        StartCoroutine(playerInstance.transform.ScaleAnim(Vector3.zero, 0.25f, LERP_TYPE.EASE_IN));
        CodingManager.instance.PortalReached();
    }
    // adjust camera to contain entire world
    void SetCameraPosition(Vector3 min, Vector3 max)
    {
        // Centres between the two diagonal extremes and backs off 10 units along the view
        // direction.
        cam.transform.position = (max + min) / 2;
        cam.transform.position -= cam.transform.forward * 10;

        // Example: extremes (0,0,0) and (3,0,4) are 5 apart, so with cam.aspect equal to
        // BASE_ASPECT the size is 6; any smaller result is raised to MIN_ORTHOGRAPHIC_SIZE.
        cam.orthographicSize = Vector3.Distance(min, max) + BASE_ASPECT / cam.aspect;
        if (cam.orthographicSize < MIN_ORTHOGRAPHIC_SIZE)
        {
            cam.orthographicSize = MIN_ORTHOGRAPHIC_SIZE;
        }
    }
    /// <summary>
    /// Spawns the tile 15 units above its cell, records it in tilesInstances and gives its
    /// CodingTile the code as both id and type. Tiles with an ActionOnTrigger report success to the
    /// sequence control when entered, and AnimateObjectCreation drops the tile into place.
    /// </summary>
    void CreateTile(int x, int y, GameObject model, string type)
    {
        GameObject tileInstance = Instantiate(model, new Vector3(x, 15, y), Quaternion.identity, worldTiles.transform);
        tilesInstances[y][x] = tileInstance;
        CodingTile tileInstanceScr = tileInstance.GetComponent<CodingTile>();
        tileInstanceScr.id = tileInstanceScr.type = type;

        ActionOnTrigger tileInstanceTrigger = tileInstance.GetComponent<ActionOnTrigger>();
        if (tileInstanceTrigger != null)
        {
            tileInstanceTrigger.actionOnTriggerEnter = CodingManager.instance.sequenceControl.SuccessAction;
        }
        StartCoroutine(AnimateObjectCreation(tileInstance.transform));
    }
    /// <summary>
    /// A random delay of up to half a second staggers the drops; tiles land at height 0 and coins
    /// at height 1, over a 1-second move.
    /// </summary>
    IEnumerator AnimateObjectCreation(Transform objT, bool isCoin = false)
    {
        yield return new WaitForSeconds(Random.Range(0, 0.5f));
        Vector3 destPos = objT.position;
        destPos.y = isCoin? 1 : 0;
        StartCoroutine(objT.WorldPositionAnim(destPos, 1, LERP_TYPE.EASE_OUT));
    }
    /// <summary>
    /// Sinks a tile to y -20 after the same random stagger, so with the 1-second move every sink
    /// ends within 1.5 seconds.
    /// </summary>
    IEnumerator AnimateTileDestruction(Transform tileT)
    {
        yield return new WaitForSeconds(Random.Range(0, 0.5f));
        Vector3 destPos = tileT.position;
        destPos.y = -20;
        StartCoroutine(tileT.WorldPositionAnim(destPos, 1, LERP_TYPE.EASE_IN));
    }
    /// <summary>
    /// Waits 1.5 seconds, enough for the longest stagger plus the fall, before destroying the
    /// tiles; coins go with them as their children. destroyingTiles lets callers such as RunTest
    /// wait for the teardown.
    /// </summary>
    public IEnumerator DestroyWorld()
    {
        destroyingTiles = true;
        for (int i = 0; i < tilesInstances.Length; i++)
        {
            for (int j = 0; j < tilesInstances[i].Length; j++)
            {
                if (tilesInstances[i][j] != null)
                {
                    StartCoroutine(AnimateTileDestruction(tilesInstances[i][j].transform));
                }
            }
        }
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < tilesInstances.Length; i++)
        {
            for (int j = 0; j < tilesInstances[i].Length; j++)
            {
                Destroy(tilesInstances[i][j]);
            }
        }
        destroyingTiles = false;
        Destroy(worldTiles);
        Destroy(playerInstance);
        Destroy(prizeInstance);
    }
    /// <summary>
    /// Needs at least two sequence entries, that is one route step, to turn the player from the
    /// start tile toward the next tile.
    /// </summary>
    void CreatePlayer()
    {
        GameObject startTileInstance = tilesInstances[(int)tilesInstanceSequence[0].y][(int)tilesInstanceSequence[0].x];
        Quaternion rotation = Quaternion.LookRotation(tilesInstances[(int)tilesInstanceSequence[1].y][(int)tilesInstanceSequence[1].x].transform.position - startTileInstance.transform.position);


        // Cycles the index; with 3 players it goes 0 → 1 → 2 → 0, so the first call, from the
        // initial 0, picks player 1.
        playerSequenceIndex = playerSequenceIndex + 1 >= CodingManager.instance.players.Length ? 0 : playerSequenceIndex + 1;
        playerInstance = Instantiate(CodingManager.instance.players[playerSequenceIndex].player, startTileInstance.transform.position + new Vector3(0, 2, 0), rotation, transform);
        ShowTransportationEffect(playerInstance.transform.position);
    }
    /// <summary>
    /// Grows the prize from zero scale 1.5 units above the portal; the portal trigger later shrinks
    /// it back.
    /// </summary>
    void CreatePrizeForPlayer()
    {
        prizeInstance = Instantiate(CodingManager.instance.players[playerSequenceIndex].prize, portalTile.transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity, transform);
        prizeInstance.transform.localScale = Vector3.zero;
        StartCoroutine(prizeInstance.transform.ScaleAnim(Vector3.one, 0.4f, LERP_TYPE.EASE_OUT));
    }
    /// <summary>
    /// Each path tile gets a coin with a 50 percent chance. The coin spawns 15 units up as the
    /// tile's child and drops to height 1, and touching it starts CodingManager.CoinPicked.
    /// </summary>
    void CreateCoins()
    {
        for (int i = 0; i < tilesInstances.Length; i++)
        {
            for (int j = 0; j < tilesInstances[i].Length; j++)
            {
                if (tilesInstances[i][j] != null)
                {
                    string tileType = tilesInstances[i][j].GetComponent<CodingTile>().type;
                    if (Enumerable.Contains(tilesTypeWithCoins, tileType) && Random.Range(0, 2) == 0)
                    {
                        Vector3 coinPos = tilesInstances[i][j].transform.position;
                        coinPos.y = 15;
                        GameObject coin = Instantiate(coinPrefab, coinPos, Quaternion.identity, tilesInstances[i][j].transform);
                        coin.GetComponent<ActionOnTrigger>().actionOnTriggerEnter = (player) =>
                        {
                            StartCoroutine(CodingManager.instance.CoinPicked(coin));
                        };
                        StartCoroutine(AnimateObjectCreation(coin.transform, true));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds and tears down level 2 eleven times (i runs 0 to 10), giving each world 10 seconds.
    /// </summary>
    IEnumerator RunTest()
    {
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i <= 10; i++)
        {
            StartCoroutine(CreateWorld(2));
            yield return new WaitForSeconds(10.0f);
            StartCoroutine(DestroyWorld());
            yield return new WaitWhile(() => { return destroyingTiles; });
        }
    }
    /// <summary>
    /// The same point CreatePlayer spawns at, two units above the start tile.
    /// </summary>
    Vector3 GetPlayerStartPoint()
    {
        return tilesInstances[(int)tilesInstanceSequence[0].y][(int)tilesInstanceSequence[0].x].transform.position + new Vector3(0, 2, 0);
    }
    /// <summary>
    /// Returns at once while a transport is already running. Otherwise it freezes physics through
    /// isKinematic while the player shrinks, waits one second and moves the player to the start. It
    /// then grows the player back to the saved scale over 0.4 seconds and restores the collider
    /// values captured before the shrink.
    /// </summary>
    public IEnumerator ReturnPlayerToStart(float delay = 0)
    {
        if (!transportingPlayer)
        {
            transportingPlayer = true;
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            Vector3 playerScale = playerInstance.transform.localScale;
            ShowTransportationEffect(playerInstance.transform.position);
            playerInstance.GetComponent<Rigidbody>().isKinematic = true;
            var playerCollider = playerInstance.GetComponent<CapsuleCollider>();
            var colliderCenter = playerCollider.center;
            var colliderRadius = playerCollider.radius;
            var colliderHeight = playerCollider.height;
            StartCoroutine(playerInstance.transform.ScaleAnim(Vector3.zero, 0.25f, LERP_TYPE.EASE_IN));
            yield return new WaitForSeconds(1f);
            playerInstance.GetComponent<CharacterMovementSimple>().StopMovement(true);
            playerInstance.transform.position = GetPlayerStartPoint();
            playerInstance.GetComponent<Rigidbody>().isKinematic = false;
            ShowTransportationEffect(playerInstance.transform.position);
            StartCoroutine(playerInstance.transform.ScaleAnim(playerScale, 0.4f, LERP_TYPE.EASE_OUT));
            playerInstance.GetComponent<CapsuleCollider>().enabled = true;
            yield return new WaitForSeconds(0.4f);
            transportingPlayer = false;
            playerCollider.center = colliderCenter;
            playerCollider.radius = colliderRadius;
            playerCollider.height = colliderHeight;
        }
    }
    /// <summary>
    /// Also plays the teleporter clip; used both when the player spawns and when it returns.
    /// </summary>
    void ShowTransportationEffect(Vector3 pos)
    {
        transporterParticles.transform.position = pos;
        transporterParticles.Play();

        AudioManager.instance.PlayClip(CodingManager.instance.teleporter);
    }
    /// <summary>
    /// Calls Reset on every tile's ActionOnTrigger, the portal's included.
    /// </summary>
    public void ResetTilesTriggers()
    {
        for (int i = 0; i < tilesInstances.Length; i++)
        {
            for (int j = 0; j < tilesInstances[i].Length; j++)
            {
                if (tilesInstances[i][j] != null)
                {
                    ActionOnTrigger actionOnTrig = tilesInstances[i][j].GetComponent<ActionOnTrigger>();
                    if (actionOnTrig != null)
                    {
                        actionOnTrig.Reset();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Gives the distinct direction letters of a level; "R R U" gives "R" and "U".
    /// </summary>
    public string[] GetLevelDirections(int level)
    {
        return levels[level].Split(' ').ToList().Select(x => x).ToList().Distinct().ToArray();
    }
    /// <summary>
    /// Replaces the route list that CreateWorld and GetLevelDirections index.
    /// </summary>
    public void SetLevels(string[] levels)
    {
        this.levels = levels;
    }
}
