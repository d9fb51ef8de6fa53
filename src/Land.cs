/*
 * Runs timed coin and egg rounds for one land of the world. Update starts each kind once, when
 * WorldManager or DataManager.specialEvents raises its run flag. A round either collects eligible
 * child tiles and spawns objects on them at random, or restores saved local positions for this
 * land's id. Each round schedules its own end, where RunRoundGenerationCoins or
 * RunRoundGenerationEggs destroys what it made and starts a fresh random round, so rounds repeat.
 * currentCoins and currentEggs cap spawning at MAX_COINS and MAX_EGGS, and MinusCoin and MinusEgg
 * lower them by one. The same component also builds, clears and recolours a cloud floor under
 * cloudContainer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Land : MonoBehaviour
{
    [Tooltip("The identifier, used to lands prelations")]
    public string id;

    [Tooltip("Indicate if the land is enable by default in first open od world.")]
    public bool enabledByDefault;

    /// <summary>
    /// Must be set before DeletedClouds or MakeTransparentClouds is called; only CreateCloudFloor
    /// handles null, by logging and returning.
    /// </summary>
    [HideInInspector] public Transform cloudContainer;

    /// <summary>
    /// Direct children that may hold an egg; rebuilt by DoPrepareTilesEnableEgg, and built lazily
    /// by CreateEggs while still null.
    /// </summary>
    public List<TileLand> tilesEnablesEggs;

    /// <summary>
    /// Eggs made in the current round, kept so DestroyEggsInLand can remove them; replaced with a
    /// new list at each round start.
    /// </summary>
    [HideInInspector] public List<GameObject> eggsGenerated;

    /// <summary>
    /// Live egg count for this land; raised by CreateEgg and CreateEggInPosition, lowered by
    /// MinusEgg, and compared against MAX_EGGS.
    /// </summary>
    float currentEggs;

    /// <summary>
    /// Gate for the one-time coin start in Update; it is never set back to true, so later coin
    /// rounds come only from RunRoundGenerationCoins.
    /// </summary>
    bool done = true;

	private void Update()
	{
        #region Coins
        if (done && WorldManager.instance.runGenerationCoins)
        {
            if (done)
            {
                done = false;

                // New generation wins when both flags are set; if neither is set, done is still
                // cleared and no coin round starts.
                if (WorldManager.instance.generateCoinsByNew)
                {
                    StartCoroutine(PrepareTilesEnableCoin());
                }
                else if (WorldManager.instance.generateCoinsByFile)
                {
                    StartCoroutine(BeginCreationByFileCoins());
                }
            }
        }
        #endregion
        #region Egg
        // Same one-time start for eggs, driven by DataManager.instance.specialEvents and gated by
        // doneEggsSeason instead of done.
        if (doneEggsSeason && DataManager.instance.specialEvents.runGenerationEggs)
        {
            if (doneEggsSeason)
            {
                doneEggsSeason = false;

                if (DataManager.instance.specialEvents.generateEggsByNew)
                {
                    StartCoroutine(PrepareTilesEnableEgg());
                }
                else if (DataManager.instance.specialEvents.generateEggsByFile)
                {
                    StartCoroutine(BeginCreationByFileEggs());
                }
            }

        }
		#endregion
	}

    //  Prepare all tiles with eggs
    IEnumerator PrepareTilesEnableEgg()
	{
        // The child scan happens 1.5 seconds after Update starts this coroutine, and the first
        // random egg round follows at once.
        yield return new WaitForSeconds(1.5f);

        DoPrepareTilesEnableEgg();

        StartCoroutine(BeginCreationByNewEggs());
    }

    /// <summary>
    /// Rebuilds the list from direct children only, so grandchildren are not scanned; eggs reuse
    /// the tile's canDisplayCoin flag as their eligibility rule.
    /// </summary>
    public void DoPrepareTilesEnableEgg()
    {
        tilesEnablesEggs = new List<TileLand>();

        foreach (Transform child in gameObject.transform)
        {
            TileLand tile = child.GetComponent<TileLand>();

            if (tile)
            {
                if (tile.canDisplayCoin)
                {
                    tilesEnablesEggs.Add(tile);
                }
            }
        }
    }

    //  Creation
    IEnumerator BeginCreationByNewEggs()
    {
        // Clearing doneCreation lets the spawn loop below run until CreateEgg reports that
        // MAX_EGGS is reached.
        doneCreation = false;
        currentEggs = 0;
        eggsGenerated = new List<GameObject>();

		// Only the land with id L0 asks specialEvents to record the round's start time, so it
		// happens once per round however many lands run.
		if (id == "L0")
		{
            DataManager.instance.specialEvents.GetTimeBeginGeneration();
        }

        yield return new WaitForSeconds(TIME_BETWEEN_CREATION_EGGS);

        // The round end is scheduled before any egg exists; when it fires, this round's eggs are
        // destroyed and a new round starts.
        StartCoroutine(RunRoundGenerationEggs(TIME_LIFE_ROUND_EGGS));

        // Every 0.1 s another CreateEggs coroutine starts, and each waits a further 0.1 s, so
        // several can be in flight; CreateEgg's own MAX_EGGS check keeps the count at five.
        while (doneCreation == false)
        {
            yield return new WaitForSeconds(TIME_BETWEEN_CREATION_EGGS);
            StartCoroutine(CreateEggs());
        }
    }

    IEnumerator CreateEggs()
    {
        yield return new WaitForSeconds(TIME_BETWEEN_CREATION_EGGS);

        if (tilesEnablesEggs == null)
        {
            DoPrepareTilesEnableEgg();
        }

        int tilesCount = tilesEnablesEggs.Count;

        if (tilesCount > 0)
        {
            // Each call places at most one egg; a tile already holding an egg is redrawn while some
            // eligible tile is still free.
            while (currentEggs < MAX_EGGS && tilesEnablesEggs.Exists(t => t != null && t.withEgg == false))
            {
                // Range with int arguments excludes the upper bound, so numTile is a valid index
                // from 0 to tilesCount - 1.
                int numTile = UnityEngine.Random.Range(0, tilesCount);
                TileLand tile = null;
                tile = tilesEnablesEggs[numTile];

                // A destroyed or missing tile ends this attempt without placing an egg.
                if (tile == null)
                {
                    break;
                }
                else
                {
                    if (tile.withEgg == false)
                    {
                        CreateEgg(tile);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Offsets kept between calls; each CreateEgg flips or keeps their sign at random, so their
    /// size stays 0.3.
    /// </summary>
    float nZ = 0.3f;
    float nX = 0.3f;
    /// <summary>
    /// Places one egg on a tile in world space unless MAX_EGGS is already reached: height is tile y
    /// + 0.65, z is the tile's z and x is shifted by nX. Reaching the cap sets doneCreation, which
    /// stops the loop in BeginCreationByNewEggs.
    /// </summary>
    public void CreateEgg(TileLand tile)
    {
        Transform tileSpace = tile.transform;

        if (currentEggs < MAX_EGGS)
        {
            //  Instantiate egg
            GameObject egg = Instantiate(WorldManager.instance.egg);

            DataManager.instance.specialEvents.SetMaterialEgg(egg);

            egg.name = "egg_" + id.ToLower() + "_" + tile.name;
            TileEgg eggScript = egg.GetComponent<TileEgg>();

            float y = tileSpace.transform.position.y + 0.65f;
            float z = tileSpace.position.z;

            int optionZ = UnityEngine.Random.Range(0, 2);
            if (optionZ == 0)
            {
                nZ *= -1;
            }
            else if (optionZ == 1)
            {
                nZ *= 1;
            }

            // A draw of 0 flips nX and a 1 keeps it; e.g. nX 0.3 and a 0 give -0.3, so the egg
            // lands at tile x - 0.3.
            int optionX = UnityEngine.Random.Range(0, 2);
            if (optionX == 0)
            {
                nX *= -1;
            }
            else if (optionX == 1)
            {
                nX *= 1;
            }

            // Tilt angles are whole degrees from -30 to 29 because the int Range excludes its
            // maximum.
            int rotYOwn = UnityEngine.Random.Range(-30, 30);
            int rotZOwn = UnityEngine.Random.Range(-30, 30);
            egg.transform.localRotation = Quaternion.identity;
            // Rotation is reset first, so localRotation.y is the identity quaternion's y
            // component, 0; the egg is tilted by rotZOwn about x and rotYOwn about z with no turn
            // about y.
            egg.transform.Rotate(new Vector3(rotZOwn, egg.transform.localRotation.y, rotYOwn));

            float x = tileSpace.position.x + nX;

            eggScript.landOrigin = this;
            egg.transform.position = new Vector3(x, y, z);
            // worldPositionStays true keeps the world position just set while making the egg a
            // child of the land.
            egg.transform.SetParent(this.transform, true);
            eggsGenerated.Add(egg);
            currentEggs += 1;

            if (currentEggs >= MAX_EGGS)
            {
                doneCreation = true;
            }
        }
    }

    /// <summary>
    /// Floors the count at zero; doneCreation stays true, so a lowered count does not restart
    /// spawning until the next round begins.
    /// </summary>
    public void MinusEgg()
    {
        if (currentEggs >= 1)
        {
            currentEggs = currentEggs - 1;
        }
    }

    /// <summary>
    /// Gate for the one-time egg start in Update; like done, it is never reset.
    /// </summary>
    bool doneEggsSeason = true;
    /// <summary>
    /// Restores the eggs saved for this land, then lets the saved remaining time run out before the
    /// usual random rounds take over.
    /// </summary>
    IEnumerator BeginCreationByFileEggs()
    {
        Debug.LogWarning("<season><egg> BeginCreationByFileEggs() " + id + "TR: " + DataManager.instance.specialEvents.timeRestEggs);
        //  Make
        currentEggs = 0;
        eggsGenerated = new List<GameObject>();

        //  Search land
        EggsInLand landObjective = new EggsInLand("");

        // Takes the first saved entry whose land equals this id; with none, landObjective stays
        // the empty placeholder, so no eggs are made but the round end is still scheduled.
        foreach (EggsInLand _land in DataManager.instance.specialEvents.eggsInWorld.eggs)
        {
            if (_land.land == id)
            {
                landObjective = _land;
                break;
            }
        }

        //  Create Eggs on objective
        foreach (Vector3 pos in landObjective.positions)
        {
            CreateEggInPosition(pos);
        }

        // timeRestEggs is the remaining seconds of the saved round; when it elapses,
        // RunRoundGenerationEggs clears these eggs and starts a random round.
        StartCoroutine(RunRoundGenerationEggs(DataManager.instance.specialEvents.timeRestEggs));

        // The zero-second wait only gives the iterator a yield; all work above runs on its first
        // step.
        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Places an egg at a position local to this land, the form the saved data uses; there is no
    /// MAX_EGGS check, so the count follows the saved list.
    /// </summary>
    public void CreateEggInPosition(Vector3 pos)
    {
        //  Instantiate egg
        GameObject egg = Instantiate(WorldManager.instance.egg);
        DataManager.instance.specialEvents.SetMaterialEgg(egg);
        // The name uses the count before it is incremented, so restored eggs are numbered 0, 1, 2
        // and so on.
        egg.name = "egg_" + currentEggs.ToString() + "_" + id;
        TileEgg eggScript = egg.GetComponent<TileEgg>();

        int rotYOwn = UnityEngine.Random.Range(-30, 30);
        int rotZOwn = UnityEngine.Random.Range(-30, 30);
        egg.transform.localRotation = Quaternion.identity;
        egg.transform.Rotate(new Vector3(rotZOwn, egg.transform.localRotation.y, rotYOwn));
        eggScript.landOrigin = this;
        // Parenting with worldPositionStays false before setting localPosition makes pos relative
        // to the land's transform.
        egg.transform.SetParent(this.transform, false);
        egg.transform.localPosition = pos;
        eggsGenerated.Add(egg);
        currentEggs += 1;
    }

    /// <summary>
    /// Ends a round after s seconds and immediately starts the next random round, which schedules
    /// its own end, so rounds chain.
    /// </summary>
    IEnumerator RunRoundGenerationEggs(int s)
    {
        yield return new WaitForSeconds(s);
        DestroyEggsInLand();

        StartCoroutine(BeginCreationByNewEggs());
    }

    /// <summary>
    /// Destroyed entries test false and are skipped; the list itself is not cleared here but
    /// replaced when the next round starts.
    /// </summary>
    public void DestroyEggsInLand()
    {
        foreach (GameObject _egg in eggsGenerated)
        {
            if (_egg)
            {
                Destroy(_egg.gameObject);
            }
        }
    }

    /// <summary>
    /// Coin counterpart of PrepareTilesEnableEgg, with the same 1.5 s delay before the scan.
    /// </summary>
    IEnumerator PrepareTilesEnableCoin()
    {
        yield return new WaitForSeconds(1.5f);

        DoPrepareTilesEnableCoin();

        StartCoroutine(BeginCreationByNewCoins());
    }

    /// <summary>
    /// Same rule as the egg list: direct children with a TileLand whose canDisplayCoin is true.
    /// </summary>
    public void DoPrepareTilesEnableCoin()
    {
        tilesEnablesCoin = new List<TileLand>();

        foreach (Transform child in gameObject.transform)
        {
            TileLand tile = child.GetComponent<TileLand>();

            if (tile)
            {
                if (tile.canDisplayCoin)
                {
                    tilesEnablesCoin.Add(tile);
                }
            }
        }
    }

    //  Creation
    IEnumerator BeginCreationByFileCoins()
    {
        // Restores saved coins from WorldManager.coinsInWorld for this id, then waits
        // WorldManager.timeRest seconds before the first random coin round; a land with no saved
        // entry gets no coins.
        currentCoins = 0;
        coinsGenerated = new List<GameObject>();

        //  Search land
        CoinsInLand landObjective = new CoinsInLand("");

        foreach (CoinsInLand _land in WorldManager.instance.coinsInWorld.coins)
        {
            if (_land.land == id)
            {
                landObjective = _land;
                break;
            }
        }

        //  Create Coins on objective
        foreach (Vector3 pos in landObjective.positions)
        {
            CreateCoinInPosition(pos);
        }

        StartCoroutine(RunRoundGenerationCoins(WorldManager.instance.timeRest));

        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Same local-position placement as CreateEggInPosition, and likewise without a MAX_COINS
    /// check.
    /// </summary>
    public void CreateCoinInPosition(Vector3 pos)
    {
        //  Instantiate coin
        GameObject coin = Instantiate(WorldManager.instance.coin);
        coin.name = "coin_" + currentCoins.ToString() + "_" + id;
        TileCoin coinScript = coin.GetComponent<TileCoin>();
        coinScript.landOrigin = this;
        coin.transform.SetParent(this.transform, false);
        coin.transform.localPosition = pos;
        coinsGenerated.Add(coin);
        currentCoins += 1;
    }

    /// <summary>
    /// 43200 seconds, so an egg round lasts 12 hours.
    /// </summary>
    public const int TIME_LIFE_ROUND_EGGS = 43200;

    bool doneCreation;
    public List<TileLand> tilesEnablesCoin;
    /// <summary>
    /// The counts are floats compared with these float caps, and every change to them is a whole
    /// step of one.
    /// </summary>
    const float MAX_COINS = 8;
    const float MAX_EGGS = 5;
    const float TIME_BETWEEN_CREATION = 0.8f;
    /// <summary>
    /// 1800 seconds, so a coin round lasts 30 minutes.
    /// </summary>
    public const int TIME_LIFE_ROUND = 1800;
    /// <summary>
    /// 0.1 s between egg attempts, against TIME_BETWEEN_CREATION of 0.8 s for coins.
    /// </summary>
    const float TIME_BETWEEN_CREATION_EGGS = 0.1f;

    float currentCoins;
    [HideInInspector] public List<GameObject> coinsGenerated;

    /// <summary>
    /// Unlike the egg loop, this one tests currentCoins directly, so a MinusCoin call while it
    /// still runs makes room for more coins in the same round; once it has exited, a lower count is
    /// not refilled until the next round.
    /// </summary>
    IEnumerator BeginCreationByNewCoins()
    {
        currentCoins = 0;
        coinsGenerated = new List<GameObject>();

        // As with eggs, only L0 records the round start, here through WorldManager.
        if (id == "L0")
        {
            WorldManager.instance.GetTimeBeginGeneration();
        }

        yield return new WaitForSeconds(TIME_BETWEEN_CREATION);

        StartCoroutine(RunRoundGenerationCoins(TIME_LIFE_ROUND));

        while (currentCoins < MAX_COINS)
        {
            yield return new WaitForSeconds(TIME_BETWEEN_CREATION);
            StartCoroutine(CreateCoins());
        }
    }

    /// <summary>
    /// Keeps drawing random tiles until a row is placed or the attempt ends. A draw of 0 tries a
    /// vertical row and ends the loop only on success; a draw of 1 tries a horizontal row and ends
    /// the loop either way, so each call stops once a 1 is drawn, even when no tile qualifies.
    /// </summary>
    IEnumerator CreateCoins()
    {
        yield return new WaitForSeconds(TIME_BETWEEN_CREATION);

        if (tilesEnablesCoin == null)
        {
            DoPrepareTilesEnableCoin();
        }

        int tilesCount = tilesEnablesCoin.Count;

        if (tilesCount > 0)
        {
            while (true)
            {
                int numTile = UnityEngine.Random.Range(0, tilesCount);
                TileLand tile = null;
                tile = tilesEnablesCoin[numTile];

                // A null entry ends the attempt without a row.
                if (tile == null)
                {
                    break;
                }

                int rCreations = UnityEngine.Random.Range(0, 2);
                if (rCreations == 0)
                {
                    if (tile.withCoin == false && tile.canRowCoinVertical)
                    {
                        //  Create row coins vertical
                        DoCreateRowCoinsVertical(tile);
                        break;
                    }
                }
                else
                {
                    if (tile.withCoin == false && tile.canRowCoinHorizontal)
                    {
                        //  Create row coins horizontal
                        DoCreateRowCoinsHorizontal(tile);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Places 2 to 4 coins (Range excludes 5) in a line along z through the tile, one unit above
    /// it, stopping once MAX_COINS is reached.
    /// </summary>
    public void DoCreateRowCoinsVertical(TileLand tile)
    {
        int y = 1;

        Transform tileSpace = tile.transform;
        int countCoins = UnityEngine.Random.Range(2, 5);

        for (int i = 0; i < countCoins; i++)
        {
            // E.g. with 7 coins already placed and countCoins 3, only the first coin of the row is
            // made.
            if (currentCoins < MAX_COINS)
            {
                GameObject coin = Instantiate(WorldManager.instance.coin);
                coin.name = "coin_" + i.ToString() + "_" + tile.name;
                TileCoin coinScript = coin.GetComponent<TileCoin>();

                float _y = tileSpace.transform.position.y + 1f;
                // With y = 1 the offset is i - 1, so three coins sit at z - 1, z and z + 1.
                float _z = tileSpace.position.z + (i - y);

                coinScript.RefreshLimits(_y);
                coinScript.landOrigin = this;
                coin.transform.position = new Vector3(tileSpace.transform.position.x, _y, _z);
                coin.transform.SetParent(this.transform, true);
                coinsGenerated.Add(coin);
                currentCoins += 1;
            }
        }
    }

    /// <summary>
    /// Places up to three coins along x at offsets -1, 0 and 1 from the tile, one unit above it,
    /// also capped by MAX_COINS.
    /// </summary>
    public void DoCreateRowCoinsHorizontal(TileLand tile)
    {
        int y = 1;

        Transform tileSpace = tile.transform;
        int countCoins = UnityEngine.Random.Range(2, 5);

        for (int i = 0; i < 3; i++)
        {
            if (currentCoins < MAX_COINS)
            {
                GameObject coin = Instantiate(WorldManager.instance.coin);
                coin.name = "coin_" + i.ToString() + "_" + tile.name;
                TileCoin coinScript = coin.GetComponent<TileCoin>();

                float _y = tileSpace.transform.position.y + 1f;
                float _x = tileSpace.position.x + (i - y);

                coinScript.RefreshLimits(_y);
                coinScript.landOrigin = this;
                // The new coin has no parent yet, so localPosition is world space here; SetParent
                // with worldPositionStays true then keeps that position under the land.
                coin.transform.localPosition = new Vector3(_x, _y, tileSpace.transform.position.z);
                coin.transform.SetParent(this.transform, true);
                coinsGenerated.Add(coin);
                currentCoins += 1;
            }
        }
    }

    IEnumerator CreateBaseCoins()
    {
        yield return new WaitForSeconds(TIME_BETWEEN_CREATION);

        int numTile = UnityEngine.Random.Range(0, tilesEnablesCoin.Count);
        CreateCoinInTile(numTile);
    }

    public void CreateCoinInTile(int numTile)
    {
        TileLand tile = tilesEnablesCoin[numTile];
        GameObject coin = Instantiate(WorldManager.instance.coin);
        TileCoin coinScript = coin.GetComponent<TileCoin>();

        float y = tile.transform.position.y + 1f;
        coinScript.RefreshLimits(y);
        coin.transform.localPosition = new Vector3(tile.transform.position.x, y, tile.transform.position.z);
    }

    /// <summary>
    /// Same chaining as the egg rounds: wait s seconds, destroy this land's coins, then start a new
    /// random round.
    /// </summary>
    IEnumerator RunRoundGenerationCoins(int s)
    {
        yield return new WaitForSeconds(s);
        DestroyCoinsInLand();

        StartCoroutine(BeginCreationByNewCoins());
    }

    /// <summary>
    /// Skips coins already destroyed; the list is replaced at the next round start rather than
    /// cleared here.
    /// </summary>
    public void DestroyCoinsInLand()
	{
        foreach (GameObject _coin in coinsGenerated)
		{
            if (_coin)
			{
                Destroy(_coin.gameObject);
			}
		}
	}

    /// <summary>
    /// Floors the count at zero; a BeginCreationByNewCoins loop that is still running then sees
    /// room for another coin.
    /// </summary>
    public void MinusCoin()
    {
        if (currentCoins >= 1)
        {
            currentCoins -= 1;
        }
    }

    /// <summary>
    /// Fills four quadrants around the container with clouds on a grid with step 3, at local height
    /// 6.
    /// </summary>
    public void CreateCloudFloor()
    {

        if (cloudContainer == null)
        {
            Debug.Log("- Cloud Container NULL");
            return;
        }

        // distance is half of WorldAssistant.TILES_BY_LAND and bounds both grid axes.
        float distance = WorldAssistant.TILES_BY_LAND / 2;

        float hor = 0.5f;
        float ver = 0.5f;

        // Each pass sets one sign pair for its quadrant, so the 0.5 starting values are always
        // overwritten.
        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    hor = -1;
                    ver = -1;
                    break;
                case 1:
                    hor = - 1;
                    ver = 1;
                    break;
                case 2:
                    hor = 1;
                    ver = - 1;
                    break;
                case 3:
                    hor = 1;
                    ver = 1;
                    break;
                default:
                    break;
            }

            // E.g. distance 8 gives x and z in 1, 4 and 7: nine clouds per quadrant, 36 in all.
            for (float x = 1; x < distance; x += 3)
            {
                for (float z = 1; z < distance; z += 3)
                {
                    // Each cloud is a random prefab from worldAssistant.clouds.
                    GameObject cloud = Instantiate(WorldManager.instance.worldAssistant.clouds[UnityEngine.Random.Range(0, WorldManager.instance.worldAssistant.clouds.Count)]);
                    // Parenting first means the localPosition set next is measured from the
                    // container.
                    cloud.transform.SetParent(cloudContainer.transform, true);
                    cloud.transform.localPosition = new Vector3(hor * x, 6f, ver * z);
                }
            }
        }
    }


    public void DeletedClouds()
    {
        // Walks child indices from last to first and destroys every child of cloudContainer.
        for (int i = cloudContainer.childCount - 1; i >= 0; i += -1)
        {
            Destroy(cloudContainer.GetChild(i).gameObject);
        }
    }

    public void MakeTransparentClouds()
    {
        // Expects every child to carry a ParticleSystem. Writing startColor through the main
        // module changes the system itself, and Clear removes particles already alive, so only new
        // ones take the transparent colour.
        foreach (Transform child in cloudContainer)
        {
            ParticleSystem part = child.gameObject.GetComponent<ParticleSystem>();
            var main = part.main;
            main.startColor = WorldManager.instance.worldAssistant.colorCloudTransparent;
            part.Clear();
        }
    }
}
