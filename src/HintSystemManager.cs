/*
 * Runs the companion's periodic world hints. Init builds a list of HintWorld entries from tagged
 * scene objects whose names match loaded textures. Once the world exists and onboarding is done,
 * TimeCalculations picks a random category about every 30 s. ShowHint or ShowHintCoin then puts
 * the nearest unused target's image in a balloon. When ShowHintLocation is called, the hint is
 * marked used and the code shows a compass, a 3D arrow and a ground particle. CompassBehaviour
 * turns the compass toward the target each frame, and within 4 units it pays 5 coins, shows a
 * checkmark and hides everything 5 s later. The flags activeHint, acceptedHint and blockedHint,
 * plus the two timestamps, tie these steps together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HintSystemManager : MonoBehaviour
{
    public static HintSystemManager instance;

    public bool debugHintSpace = false;

    [Header("Time Settings")]
    float showHintEverySeconds = 30;
    /// <summary>
    /// How long an unaccepted balloon stays before TimeCalculations hides it. It is also added to
    /// the wait after each attempt.
    /// </summary>
    float showHintDuration = 10;
    [HideInInspector]
    public bool bannerHintDisplayed = false;
    /// <summary>
    /// Cleared by Enable(false); while false, ShowHint and ShowHintCoin show nothing.
    /// </summary>
    bool show = true;

    /// <summary>
    /// Start time of the current wait between hint attempts.
    /// </summary>
    float timeStampHint;
    /// <summary>
    /// Time the current balloon appeared; it is compared with showHintDuration.
    /// </summary>
    float timeStampHintDuration;

    [Header("Transform Settings")]

    public Texture textureCheckmark;
    public Transform arrowHint3D;
    public ParticleSystem groundHint;

    public GameObject companionBalloon;
    public MeshRenderer companionBalloonImage;
    public Transform companionCompass;
    public Transform companionCompassBG;

    List<HintWorld> hints = new List<HintWorld>();
    List<Texture> hintsImages = new List<Texture>();
    [Header("Hand Hint Settings")]
    public SpriteRenderer handHintSprite;
    public Sprite[] handSprites;
    bool worldLoaded;
    [HideInInspector]
    public bool activeHint;
    /// <summary>
    /// Set by ShowCompass once the player follows a hint. While true, the periodic timer and the
    /// auto-hide both stop.
    /// </summary>
    bool acceptedHint;
    /// <summary>
    /// While true, ShowHintLocation does nothing. HintReached sets it, and HideAll clears it.
    /// </summary>
    bool blockedHint;
    Transform target;

    Texture texturePortalGameEmpty;
    Texture texturePortalActivityEmpty;
    Texture textureCoin;

    HintWorld hintToShow;
    /// <summary>
    /// Key of the shown hint. ShowHintLocation uses it to pick the arrow height and ObtainText uses
    /// it to pick the spoken text.
    /// </summary>
    string nameStringToShowInfo = "";

    //--------------------------------------------------------------------------
    float showHintDurationInitial;

    // -------------------------------------------------------------------------
    void Awake()
    {
        // The singleton is set in Awake, so other scripts can reach it from their Start.
        instance = this;
        showHintDurationInitial = showHintDuration;

        // Places the arrow at the origin and activates it; Start deactivates it again, so the
        // arrow begins hidden.
        PutArrow3D(Vector3.zero);
    }

    // -------------------------------------------------------------------------
    private void Start()
    {
        arrowHint3D.gameObject.SetActive(false);
    }

    // -------------------------------------------------------------------------
    void Update()
    {
        if (WorldManager.instance.worldCreated && !worldLoaded)
        {
            // Runs once, on the first frame the world is created. The first hint comes 30 s after
            // that, not after level load.
            worldLoaded = true;

            timeStampHint = Time.timeSinceLevelLoad;
            HideAll();
        }

        if (!worldLoaded)
        {
            return;
        }

        // Until onboarding is complete, no hint timing runs, so no hints appear.
        if (DataManager.ONBOARDING_COMPLETED_APP == 0)
        {
            return;
        }

        TimeCalculations();
    }

    // -------------------------------------------------------------------------

    public LayerMask groundLayers;
    void LateUpdate()
    {
        if (!worldLoaded)
        {
            return;
        }

        if (DataManager.ONBOARDING_COMPLETED_APP == 0)
        {
            return;
        }

        // Runs every frame, even with no active hint, because the compass was detached and must
        // follow this object.
        CompassBehaviour();

        // Outside AR the balloon faces the character camera; in AR it faces the main camera.
        if (!ViewManager.instance.arWorldActive)
        {
            if (null != CharCamera.instance && CompanionWorldCore.instance)
            {
                this.companionBalloon.transform.LookAt(CharCamera.instance.transform.position);
            }
        }
        else
        {
            this.companionBalloon.transform.LookAt(Camera.main.transform.position);
        }
    }

    /// <summary>
    /// Fills hints once from the current scene. Call it after the world's portals and tagged tiles
    /// exist, or the list stays short.
    /// </summary>
    public void Init()
    {
        try
        {
            // hintsImages must be filled before the GetHintTexture lookups below.
            foreach (Texture item in HandlerResources.instance.textureHints)
            {
                hintsImages.Add(item);
            }

            textureCoin = GetHintTexture("hint_bubble_tile_coin");
            texturePortalGameEmpty = GetHintTexture("hint_bubble_tile_portal_minigame");
            texturePortalActivityEmpty = GetHintTexture("hint_bubble_tile_portal_activity");

            foreach (TilePortal portal in WorldManager.instance.portals)
            {
                foreach (Texture texture in HandlerResources.instance.texturePortals)
                {
                    // A null portal skips its texture loop.
                    if (portal == null)
                    {
                        break;
                    }
                    if (portal.haveActivity)
                    {
                        // When the portal's siteToGo is either of these two ids, every texture
                        // matches, so that portal gets one hint per entry in texturePortals.
                        bool any = portal.tilePortals.siteToGo == "MYACTIVITYID" || portal.tilePortals.siteToGo == "MYGAMEID";
                        if (texture.name == portal.tilePortals.siteToGo || any)
                        {
                            Texture textureObtained = texture;
                            string instanceName = "";
                            // An unplayed portal shows the generic empty game or activity image
                            // instead of its own texture, and gets a different text key.
                            if (!portal.played)
                            {
                                if (portal.isActivity)
                                {
                                    textureObtained = texturePortalActivityEmpty;
                                    instanceName = "portal_not_played_activity";
                                }
                                else
                                {
                                    textureObtained = texturePortalGameEmpty;
                                    instanceName = "portal_not_played_game";
                                }
                            }
                            else
                            {
                                instanceName = "portal_played";
                            }

                            if (portal != null)
                            {
                                HintWorld hintPortal = new HintWorld(HintWorld.CATEGORY.game_or_challenge, textureObtained, portal.transform, instanceName);
                                hints.Add(hintPortal);
                            }
                        }
                    }
                }
            }

            GameObject[] tilesBooks = GameObject.FindGameObjectsWithTag("TileBook");
            foreach (Texture texture in HandlerResources.instance.texturePortals)
            {
                // Only the first texture named tile_book_story is used. Every TileBook-tagged
                // object then gets one hint with it.
                if (texture.name == "tile_book_story")
                {
                    foreach (GameObject item in tilesBooks)
                    {
                        TilePortals tilePortals = item.GetComponent<TilePortals>();

                        HintWorld hintPortal = new HintWorld(HintWorld.CATEGORY.game_or_challenge, texture, item.transform, "tile_book_story");
                        hints.Add(hintPortal);
                    }

                    break;
                }
            }

            GameObject[] effectors = GameObject.FindGameObjectsWithTag("TileEffector");

            foreach (GameObject item in effectors)
            {
                TileEffector effector = item.GetComponent<TileEffector>();
                foreach (Texture texture in HandlerResources.instance.textureEffectors)
                {
                    // An effector gets one world_element hint per texture whose name equals its
                    // effectorName. With no matching texture it gets none.
                    if (texture.name == effector.effectorName.ToString())
                    {
                        HintWorld hintPortal = new HintWorld(HintWorld.CATEGORY.world_element, texture, item.transform, effector.effectorName.ToString());
                        hints.Add(hintPortal);

                    }
                }
            }

            // Teleporters are read through the same TileEffector component and go into the same
            // category as effectors.
            GameObject[] teleporters = GameObject.FindGameObjectsWithTag("TileTeleporter");

            foreach (GameObject item in teleporters)
            {
                TileEffector effector = item.GetComponent<TileEffector>();
                foreach (Texture texture in HandlerResources.instance.textureEffectors)
                {
                    if (texture.name == effector.effectorName.ToString())
                    {
                        HintWorld hintPortal = new HintWorld(HintWorld.CATEGORY.world_element, texture, item.transform, effector.effectorName.ToString());
                        hints.Add(hintPortal);
                    }
                }
            }

            GameObject[] specifics = GameObject.FindGameObjectsWithTag("TileWorldSpecific");

            foreach (GameObject item in specifics)
            {
                TileHint tileHint = item.GetComponent<TileHint>();

                // Objects tagged as world-specific but lacking a TileHint are skipped.
                if (tileHint == null)
                {
                    continue;
                }

                foreach (Texture texture in HandlerResources.instance.textureHints)
                {
                    if (texture.name == tileHint.hintName.ToString())
                    {
                        HintWorld hintPortal = new HintWorld(HintWorld.CATEGORY.world_specific, texture, item.transform, tileHint.hintName.ToString());
                        hints.Add(hintPortal);
                    }
                }
            }


            // Detached so the compass keeps its own world rotation; CompassBehaviour sets its
            // position every frame.
            companionCompass.SetParent(null);
            companionCompassBG.SetParent(null);

            HideAll();

        }
        catch (UnityException e)
        {
            Debug.LogWarning("Hint System Warning : " + e.Message);
        }
    }

    // -------------------------------------------------------------------------------------------
    IEnumerator ShowHandHint()
    {
        handHintSprite.gameObject.SetActive(true);

        int i = 0;
        // Swaps to the next sprite every 0.5 s and wraps to the first after the last. It ends once
        // the sprite object is deactivated, as HideAll does.
        while (handHintSprite.gameObject.activeInHierarchy)
        {
            handHintSprite.sprite = handSprites[i];

            if (i < (handSprites.Length - 1))
            {
                i++;
            }
            else
            {
                i = 0;
            }

            yield return new WaitForSeconds(.5f);
        }
    }

    // -------------------------------------------------------------------------------------------
    void HandleHint()
    {
        // Int Range excludes 3, so r picks one of the three categories with equal chance.
        int r = UnityEngine.Random.Range(0, 3);

        // With no hints at all, it falls back to pointing at the nearest coin.
        if (hints != null && hints.Count == 0)
        {
            Debug.LogError("HandleHint() No Hits Founds, fallback to Coin");
            HideAll();
            ShowHintCoin();
            return;
        }

        switch (r)
        {
            case 0:
                ShowHint(HintWorld.CATEGORY.game_or_challenge);
                break;
            case 1:
                ShowHint(HintWorld.CATEGORY.world_specific);
                break;
            case 2:
                ShowHint(HintWorld.CATEGORY.world_element);
                break;
            case 3:
                ShowHintCoin();
                break;
        }
    }

    void ShowHintCoin()
    {
        if (activeHint)
        {
            return;
        }

        if(!show)
        {
            return;
        }

        // Null when no active Coin-tagged object exists; then nothing is shown.
        Transform transformClosestCoin = GetClosestCoin();

        if (transformClosestCoin != null)
        {
            // HideAll also resets hintCurrentIndex, so text rotation starts over for each new
            // hint.
            HideAll();

            nameStringToShowInfo = "coin";
            this.companionBalloonImage.material.mainTexture = this.textureCoin;
            this.target = transformClosestCoin;

            // Starts the balloon's showHintDuration countdown in TimeCalculations.
            timeStampHintDuration = Time.timeSinceLevelLoad;

            ShowBalloon();
        }
    }

    Transform GetClosestCoin()
    {
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        Transform closestCoin = null;
        // Starting at infinity means the first active coin always becomes the candidate. On equal
        // distance the earlier coin wins.
        float distance = Mathf.Infinity;

        foreach (GameObject itemCoin in coins)
        {
            if (itemCoin.activeInHierarchy)
            {
                // Distance is measured from this component's transform, which is also where the
                // compass sits.
                float dist = Vector3.Distance(itemCoin.transform.position, transform.position);
                if (dist < distance)
                {
                    closestCoin = itemCoin.transform;
                    distance = dist;
                }
            }
        }

        return closestCoin;
    }

    /// <summary>
    /// Returns null for an empty list. The parameter shadows the hints field, so only the given
    /// subset is searched.
    /// </summary>
    HintWorld GetClosestHint(List<HintWorld> hints)
    {
        HintWorld closestHint = null;
        float distance = Mathf.Infinity;

        foreach (HintWorld item in hints)
        {
            float dist = Vector3.Distance(item.target.position, transform.position);
            if (dist < distance)
            {
                closestHint = item;
                distance = dist;
            }
        }

        return closestHint;
    }

    // -------------------------------------------------------------------------------------------
    public void ShowHint(HintWorld.CATEGORY category)
    {
        if (activeHint)
        {
            return;
        }

        if (!show)
        {
            return;
        }

        HideAll();

        List<HintWorld> hintsCategory = new List<HintWorld>();

        foreach (HintWorld item in hints)
        {
            if (item.category == category)
            {
                // Hints already marked used by ShowHintLocation are never picked again.
                if (!item.used)
                {
                    hintsCategory.Add(item);
                }
            }
        }

        hintToShow = GetClosestHint(hintsCategory);

        nameStringToShowInfo = "";

        if (hintToShow != null)
        {
            nameStringToShowInfo = hintToShow.instanceName;


            this.companionBalloonImage.material.mainTexture = hintToShow.texture;
            this.target = hintToShow.target;

            timeStampHintDuration = Time.timeSinceLevelLoad;

            ShowBalloon();
        }
        else
        {
            // When the category has no unused hint, no balloon appears and the companion's agent
            // is enabled. The timer has already moved on, so the next try is a full interval
            // later.
            CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
        }
    }

    // -------------------------------------------------------------------------------------------
    public void HideAll()
    {
        // Leaves acceptedHint unchanged; only Enable(false) and HintReached clear it.
        hintCurrentIndex = 0;
        activeHint = false;
        blockedHint = false;
        companionBalloon.SetActive(false);
        companionCompass.gameObject.SetActive(false);
        companionCompassBG.gameObject.SetActive(false);
        arrowHint3D.gameObject.SetActive(false);
        handHintSprite.gameObject.SetActive(false);
        groundHint.gameObject.SetActive(false);
    }

    public void ShowBalloon()
    {
        activeHint = true;
        companionBalloon.SetActive(true);
    }

    // -------------------------------------------------------------------------------------------
    public void ShowCompass()
    {
        // Setting this stops TimeCalculations, so no new hint or auto-hide happens until the hint
        // is reached or Enable(false) runs.
        acceptedHint = true;

        companionCompass.gameObject.SetActive(true);
        companionCompassBG.gameObject.SetActive(true);
    }

    public void ShowHintLocation()
    {
        // Blocked during the 5 s checkmark after HintReached.
        if (blockedHint)
        {
            return;
        }

        handHintSprite.gameObject.SetActive(false);
        // Restores the duration changed in TimeCalculations' scheduling, so the next balloon uses
        // the original value.
        showHintDuration = showHintDurationInitial;

        CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();

        // Marks the shown hint used by reference, so ShowHint skips it from then on.
        foreach (HintWorld item in hints)
        {
            if (item == hintToShow)
            {
                item.used = true;
                break;
            }
        }

        if (!ViewManager.instance.arWorldActive)
        {
            CharCamera.instance.ShowHintLocation(this.target.gameObject, ObtainText(nameStringToShowInfo));
        }

        ShowCompass();
        Vector3 pos = target.position;

        // Lifts the arrow above the target by an amount that depends on the hint key. For example,
        // a coin at y 0 gets the arrow at y 1.5, and unlisted keys get 2.
        switch (nameStringToShowInfo)
        {
            case "land_effector_transporter_circle":
            case "hint_visual_jumper_splash":
                pos.y += 1f;
                break;

            case "coin":
            case "land_effector_jumper":
            case "land_effector_transporter_portal":
                pos.y += 1.5f;
                break;
            case "land_effector_customizer":
            case "hint_intra_tornado":
            case "hint_visual_biped":
            case "hint_visual_atril":
            case "hint_linguistic_pergamine":
                pos.y += 2.5f;
                break;
            case "hint_inter_school":
                pos.y += 3.8f;
                break;
            default:
                pos.y += 2f;
                break;
        }

        PutArrow3D(pos);
        // The ground marker uses the target's own position; PutGroundHint drops it onto the ground
        // below.
        PutGroundHint(target.position);
    }

    // -------------------------------------------------------------------------------------------
    void TimeCalculations()
    {
        if (acceptedHint)
        {
            return;
        }


        // After a trigger the next start is now plus showHintDuration. A hint fired at 30 s
        // therefore allows the next one only after 30 + 10 + 30 = 70 s.
        if (Time.timeSinceLevelLoad > (timeStampHint + showHintEverySeconds))
        {
            timeStampHint = Time.timeSinceLevelLoad + showHintDuration;
            HandleHint();
        }

        if (activeHint)
        {
            // An unaccepted balloon hides showHintDuration seconds after it appeared, 10 s by
            // default.
            if (Time.timeSinceLevelLoad > (timeStampHintDuration + showHintDuration))
            {
                HideAll();
            }
        }
    }

    public void Enable(bool active)
    {
        // Disabling resets both timers, so a full interval passes after re-enabling. Enable(true)
        // only lets hints show again.
        if (!active)
        {
            acceptedHint = false;
            blockedHint = true;

            timeStampHint = Time.timeSinceLevelLoad;
            timeStampHintDuration = Time.timeSinceLevelLoad;

            HideAll();
        }

        show = active;
    }

    void CompassBehaviour()
    {
        Vector3 posBalloon = this.transform.position;
        // Lifted 0.02 above this object so the compass draws just above the ground.
        posBalloon.y += .02f;
        companionCompass.position = posBalloon;
        companionCompassBG.position = posBalloon;

        if (activeHint && target != null)
        {
            Vector3 relativePos = target.position - this.transform.position;
            // Flattening the direction keeps the compass level, turning it only around the
            // vertical axis.
            relativePos.y = 0f;

            Quaternion rotation = Quaternion.LookRotation(relativePos);
            // Eases toward the target heading at a rate of 2.5 times the frame time, not in one
            // jump.
            companionCompass.rotation = Quaternion.Slerp(companionCompass.rotation, rotation, Time.deltaTime * (2.5f));

            if (Vector3.Distance(this.transform.position, target.position) < 4f)
            {
                // Pays only for a hint the player accepted. HintReached clears acceptedHint, so it
                // fires once.
                if (acceptedHint)
                {
                    HintReached();
                }
            }
        }
    }

    void HintReached()
    {
        ActivityManager.instance.coins.AddCoinsFromWorld(5);
        WorldManager.instance.coinSound.Play();

        acceptedHint = false;
        blockedHint = true;

        // Started by name; blockedHint stays true until End's final HideAll.
        StartCoroutine("End");
    }

    IEnumerator End()
    {
        Debug.Log("HINT REACHED");

        // Stores a flag of 1 under a key built from "hint", the world to load and the target's
        // sibling index, joined without separators.
        PlayerPrefs.SetInt("hint" + DataManager.instance.worldToLoad + target.GetSiblingIndex().ToString(), 1);
        timeStampHint = Time.timeSinceLevelLoad;
        timeStampHintDuration = Time.timeSinceLevelLoad;

        this.companionBalloonImage.material.mainTexture = textureCheckmark;

        // Moves the arrow back to the origin but leaves it active until HideAll runs 5 s later.
        PutArrow3D(Vector3.zero);

        yield return new WaitForSeconds(5f);

        HideAll();
    }

    void PutArrow3D(Vector3 pos)
    {
        arrowHint3D.position = pos;
        // Always activates the arrow; only HideAll hides it.
        arrowHint3D.gameObject.SetActive(true);
    }

    // -------------------------------------------------------------------------
    public void PutGroundHint(Vector3 pos)
    {
        groundHint.gameObject.SetActive(true);
        groundHint.transform.position = pos;

        RaycastHit hit;
        // Casts straight down from the given position against groundLayers, so the ground has to
        // lie below that point.
        if (Physics.Raycast(groundHint.transform.position, Vector3.down, out hit, Mathf.Infinity, groundLayers))
        {
            var point = hit.point;
            // Placed 0.01 above the hit so the particle sits just on the surface.
            point.y += .01f;
            groundHint.transform.position = point;

            groundHint.Play();
        }
        else
        {
            // With no ground below, the marker stays hidden rather than floating.
            groundHint.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Linear search of hintsImages by name: first match, or null when absent or before Init.
    /// </summary>
    public Texture GetHintTexture(string name)
    {
        foreach (Texture m_texture in hintsImages)
        {
            if (m_texture.name == name)
            {
                return m_texture;
            }
        }

        return null;
    }

    /// <summary>
    /// Rotation position shared by all ids and carried across calls; HideAll resets it to 0.
    /// </summary>
    int hintCurrentIndex = 0;
    /// <summary>
    /// Maps a hint key to one of its text ids, stepping through them in turn. For coin, the first
    /// call returns companion_hint_coin_take and the next returns companion_hint_coin_take_change.
    /// An unknown key returns the string "NULL".
    /// </summary>
    public string ObtainText(string id)
    {
        string strObject = null;
        string[] stringIDs = null;

        switch (id)
        {
            case "portal_not_played_game":
                stringIDs = new string[] { "companion_hint_portal_game" };
                break;

            case "portal_not_played_activity":
                stringIDs = new string[] { "companion_hint_portal_not_covered_where"
                                                        , "companion_hint_portal_not_covered_look"};
                break;

            case "portal_played":
                stringIDs = new string[] { "companion_hint_portal_uncovered_go_learn"
                                                        , "companion_hint_portal_uncovered_go_learn_awards"  };
                break;

            case "land_effector_jumper":
                stringIDs = new string[] { "companion_hint_jumper_lets_jump"
                                                        ,"companion_hint_jumper_can_arrive_many_places"
                                                        ,"companion_hint_jumper_want_jump_jump" };
                break;

            case "land_effector_transporter_helix":
                stringIDs = new string[] { "companion_hint_spiral_yey"
                                                        ,"companion_hint_spiral_accompany_me"  };
                break;

            case "land_effector_transporter_portal":
                stringIDs = new string[] { "companion_hint_teleporter_tele_world"
                                                        ,"companion_hint_teleporter_place_portal"  };
                break;
            case "land_effector_transporter_circle":
                stringIDs = new string[] { "companion_transporter_circle_move"};
                break;

            case "coin":
                stringIDs = new string[] { "companion_hint_coin_take"
                                                        ,"companion_hint_coin_take_change"
                                                        ,"companion_hint_coin_obtain_explore" };
                break;

            case "land_effector_customizer":
                stringIDs = new string[] { "companion_hint_randomizer_believe"
                                                        ,"companion_hint_randomizer_fun" };
                break;

            case "tile_book_story":
                stringIDs = new string[] { "companion_hint_story_books"
                                                        ,"companion_hint_story_read"  };
                break;
            //INTER
            case "hint_inter_hot_air_balloon":
                stringIDs = new string[] { "companion_hint_inter_hot_air_balloon" };
                break;
            case "hint_inter_park_swing":
                stringIDs = new string[] { "companion_hint_inter_park_swing" };
                break;
            case "hint_inter_school":
                stringIDs = new string[] { "companion_hint_inter_school" };
                break;

            //INTRA
            case "hint_intra_bullet_cannon":
                stringIDs = new string[] { "companion_hint_intra_bullet_cannon" };
                break;
            case "hint_intra_roller_coaster":
                stringIDs = new string[] { "companion_hint_intra_roller_coaster" };
                break;
            case "hint_intra_tornado":
                stringIDs = new string[] { "companion_hint_intra_tornado" };
                break;

            //kinesthetic
            case "hint_kinesthetic_athletics_rings":
                stringIDs = new string[] { "companion_hint_kinesthetic_athletics_rings" };
                break;
            case "hint_kinesthetic_slide_helix":
                stringIDs = new string[] { "companion_hint_kinesthetic_slide_helix" };
                break;

            //linguistic
            case "hint_linguistic_pergamine":
                stringIDs = new string[] { "companion_hint_linguistic_pergamine" };
                break;

            //logical
            case "hint_logical_calculator":
                stringIDs = new string[] { "companion_hint_logical_calculator" };
                break;

            //music
            case "hint_music_disc_player":
                stringIDs = new string[] { "companion_hint_music_disc_player" };
                break;
            case "hint_music_piano_floor":
                stringIDs = new string[] { "companion_hint_music_piano_floor" };
                break;
            case "hint_music_speaker_dance":
                stringIDs = new string[] { "companion_hint_music_speaker_dance" };
                break;

            //naturalist
            case "hint_naturalist_canoa":
                stringIDs = new string[] { "companion_hint_naturalist_canoa" };
                break;

            //tetrislogical
            case "hint_tetrislogical_tetris_shape":
                stringIDs = new string[] { "companion_hint_tetrislogical_tetris_shape" };
                break;

            //visual
            case "hint_visual_atril":
                stringIDs = new string[] { "companion_hint_visual_atril" };
                break;
            case "hint_visual_biped":
                stringIDs = new string[] { "companion_hint_visual_biped" };
                break;
            case "hint_visual_jumper_splash":
                stringIDs = new string[] { "companion_hint_visual_jumper_splash" };
                break;
            case "hint_naturalist_leave_lagoon":
                stringIDs = new string[] { "companion_hint_naturalist_leave_lagoon" };
                break;
            case "hint_kinesthetic_pool_handles":
                stringIDs = new string[] { "companion_hint_kinesthetic_pool_handles" };
                break;
            case "hint_tile_letters_linguistic":
                stringIDs = new string[] { "companion_hint_tile_letters_linguistic" };
                break;
            case "hint_naturalist_telescope":
                stringIDs = new string[] { "companion_hint_naturalist_telescope" };
                break;
            case "hint_naturalist_eggs":
                stringIDs = new string[] { "companion_hint_naturalist_eggs" };
                break;
            case "hint_linguistic_pleiq_cubes":
                stringIDs = new string[] { "companion_hint_linguistic_pleiq_cubes" };
                break;
            default:
                break;
        }

        if(stringIDs != null)
        {
            strObject = stringIDs[hintCurrentIndex];

            // Moves to the next entry, or wraps to 0 after the last.
            if(hintCurrentIndex < (stringIDs.Length - 1) )
            {
                hintCurrentIndex++;
            }else
            {
                hintCurrentIndex = 0;
            }
        }

        if (!string.IsNullOrEmpty(strObject))
        {
            return strObject;
        }
        else
        {
            return "NULL";
        }
    }

    /// <summary>
    /// Used outside the periodic cycle: it shows the camera hint, arrow and ground marker for any
    /// object without touching activeHint or the timers.
    /// </summary>
    public void OnBoardingHint(GameObject pos, float hideTime = 0)
    {
        if (!ViewManager.instance.arWorldActive)
        {
            CharCamera.instance.ShowHintLocation2(pos);
        }

        // The arrow goes one unit above the object.
        PutArrow3D(pos.transform.position + Vector3.up);
        PutGroundHint(pos.transform.position);

        // With the default hideTime of 0 the markers stay until something else calls HideAll.
        if (hideTime > 0)
        {
            Invoke("HideAll", hideTime);
        }
    }
}

/// <summary>
/// One possible hint target. Its category is used for random selection, its texture for the
/// balloon, and instanceName for the arrow height and text. Used is set once the player is shown
/// the hint's location.
/// </summary>
public class HintWorld
{
    public string instanceName = "";

    public enum CATEGORY
    {
        game_or_challenge, world_element, world_specific
    }


    public HintWorld(CATEGORY _category, Texture _texture, Transform _target, string _instanceName = "")
    {
        category = _category;
        texture = _texture;
        target = _target;
        instanceName = _instanceName;
    }

    public CATEGORY category;
    public Texture texture;
    public Transform target;
    public bool used;
}
