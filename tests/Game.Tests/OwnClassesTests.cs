/*
 * Tests the game's own classes through the code that uses them, from single drawers and helpers up
 * to the started game talking to the test server. Simple tests start from GameHost.Fresh and wire
 * objects by hand, with SceneFields.Fill supplying the fields a scene would. Game-level tests call
 * Started, which runs MainApp's start. Helpers such as LogIn, Screen and LandOfTiles then add the
 * account, screens and lands later steps need. Objects meant to survive scene loads are marked
 * DontDestroyOnLoad, because the started game may change scenes while a test runs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game's own classes written for the build, each through the game code that uses it.
public class OwnClassesTests
{
    // A 100x100 drawing area on screen from (0,0); the template's opaque part is the band of rows 50-59.
    static T Area<T>() where T : MonoBehaviour
    {
        GameHost.Fresh();
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        var root = new GameObject("Drawing");
        // The root stays inactive until the image and the scene fields are set, so the drawer's
        // start-up sees them.
        root.SetActive(false);
        var drawer = root.AddComponent<T>();
        var rect = new GameObject("image", typeof(RectTransform), typeof(RawImage)).GetComponent<RectTransform>();
        // The field is set by reflection because T is only known to be a MonoBehaviour; both
        // drawer types used here have a field named image.
        typeof(T).GetField("image").SetValue(drawer, rect.GetComponent<RawImage>());
        SceneFields.Fill(root);
        // 100x100 centred at (50,50) covers screen pixels 0 to 100 on both axes, so a screen point
        // maps straight onto the area.
        rect.sizeDelta = new Vector2(100, 100);
        rect.position = new Vector3(50, 50, 0);
        root.SetActive(true);
        return drawer;
    }

    static Texture2D Band()
    {
        var t = new Texture2D(10, 10);
        var px = new Color32[100];
        // SetPixels32 fills row by row from the bottom, so indices 50 to 59 are the whole row y =
        // 5. On the 100-pixel area that row spans y 50 to 60, and 54.5 is its middle.
        for (int i = 50; i < 60; i++) px[i] = new Color32(0, 0, 0, 255);
        t.SetPixels32(px);
        return t;
    }

    /// <summary>
    /// Presses at (2, y0), moves in 20 equal per-frame steps to (x1, y1), then releases: 22 frames
    /// in all, each giving the drawer one cursor position.
    /// </summary>
    static void Drag(float y0, float x1, float y1)
    {
        Input.mousePosition = new Vector3(2, y0, 0);
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
        for (int i = 1; i <= 20; i++)
        {
            Input.mousePosition = Vector3.Lerp(new Vector3(2, y0, 0), new Vector3(x1, y1, 0), i / 20f);
            EngineLoop.Step();
        }
        Input.SetMouseButton(0, false);
        EngineLoop.Step();
    }

    [Fact]
    public void DrawerFlagsAStrokeLeavingItsTemplateAndCompletesOneCoveringIt()
    {
        var drawer = Area<Drawer>();
        int done = 0, errors = 0;
        drawer.onDrawingComplete = () => done++;
        drawer.onError = () => errors++;
        EngineLoop.Step();
        drawer.StartDrawing(Band(), new Texture2D(10, 10));
        // Starting in the band and moving up to y = 95 leaves the opaque row, so there must be one
        // error and no completion.
        Drag(54.5f, 50, 95);
        Assert.Equal(1, errors);
        Assert.Equal(0, done);
        // A drag along the band's middle to x = 98 covers it nearly end to end. It must complete
        // the drawing without a new error.
        Drag(54.5f, 98, 54.5f);
        Assert.Equal(1, errors);
        Assert.Equal(1, done);
    }

    [Fact]
    public void PaintActivityUndoRestoresTheCanvasBeforeTheStroke()
    {
        var drawer = Area<BrushDrawer>();
        EngineLoop.Step();
        var go = new GameObject("K5_GME_PMC");
        go.SetActive(false);
        // The activity is added inactive, so Undo and Redo act only through the drawer reference.
        var activity = go.AddComponent<K5_GME_PMC>();
        activity.drawer = drawer;
        Input.mousePosition = new Vector3(20, 20, 0);
        // The pointer-down starts a stroke at (20,20), and the drag then paints to (80,80).
        drawer.OnPointerDown(null);
        Drag(20, 80, 80);
        Assert.True(drawer.progress > 0f);
        // Undo must bring progress back to zero, and Redo must restore it.
        activity.Undo();
        Assert.Equal(0f, drawer.progress);
        activity.Redo();
        Assert.True(drawer.progress > 0f);
    }

    [Fact]
    public void RecyclerCompanionIsBusyWhileACommandRunsAndIdleAfter()
    {
        GameHost.Fresh();
        var go = new GameObject("companion", typeof(Animator));
        var companion = go.AddComponent<RecyclerCompanion>();
        // With a 0.5 s raise, the companion must be busy from the call until the callback, which
        // comes within 60 frames.
        companion.time_raise = 0.5f;
        EngineLoop.Step();
        Assert.False(companion.isBussy());
        bool raised = false;
        companion.RaiseTrash(() => raised = true);
        Assert.True(companion.isBussy());
        Assert.True(EngineLoop.RunUntil(() => raised, 60));
        Assert.False(companion.isBussy());
    }

    [Fact]
    public void LocalizedTextShapesAndReversesArabicOnly()
    {
        GameHost.Fresh();
        // lang is static and outlives Fresh, so the test sets it back to EN at the end.
        DataManager.lang = DataManager.LANGUAGE.AR;
        string shaped = LocalizedText.Prepare("سلام");
        Assert.NotEqual("سلام", shaped);
        // PrepareReversed must equal reversing Prepare's shaped result.
        Assert.Equal(LocalizedText.ReverseString(shaped), LocalizedText.PrepareReversed("سلام"));
        DataManager.lang = DataManager.LANGUAGE.EN;
        Assert.Equal("hello", LocalizedText.PrepareReversed("hello"));
    }

    // The game started from MainApp; the general canvas is screen-sized, as the scene's Canvas is.
    static void Started()
    {
        // StartGame resets the host and runs MainApp's start against the test server; one frame
        // lets it begin.
        GameHost.StartGame();
        EngineLoop.Step();
        var canvas = new GameObject("CanvasGeneralElementsApp").AddComponent<RectTransform>();
        // 1600x900 gives a landscape screen.
        canvas.sizeDelta = new Vector2(1600, 900);
        ViewManager.instance.canvasGeneralElementsApp = canvas.gameObject;
    }

    [Fact]
    public void LoadSceneGoesThroughTheLoaderToTheScene()
    {
        Started();
        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        // The Loader scene must appear within 5 frames, and the target scene within 60.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Loader", 5));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuHouses", 60));
    }

    [Fact]
    public void CallLoaderActivityEndsInTheActivityWhoseArtFallsBackToPlaceholders()
    {
        Started();
        // This static names the activity the loader must end in.
        ActivityManager.activityToPlay = "PK3_LKV_TVL";
        // The passport window the MainApp scene gives ViewManager, already sized and built.
        var passport = ViewManager.instance.contWindowsPassport.gameObject;
        // createdActivitiesGrid is set before the window's other fields are filled.
        passport.AddComponent<UIPassportGrid>().createdActivitiesGrid = true;
        SceneFields.Fill(passport);
        ViewManager.instance.wWP = 1;
        // The game must reach Synchronization within 10 frames, then the activity object within
        // 600.
        ViewManager.instance.CallLoaderActivity();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Synchronization", 10));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PK3_LKV_TVL>() != null, 600));
        EngineLoop.Step();
        // vfs is private, so it is read by reflection. The texture returned for the key must carry
        // the key as its name.
        var vfs = (VFS)typeof(PK3_LKV_TVL).GetField("vfs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Object.FindObjectOfType<PK3_LKV_TVL>());
        Assert.Equal("activity_kin_template_letter_lowercase_a", vfs.Get<Texture2D>("activity_kin_template_letter_lowercase_a").name);
    }

    [Fact]
    public void DataManagerLoadsTheTextsOfEachLanguage()
    {
        Started();
        var data = DataManager.instance;
        // Each setter switches language. Texts must be ready right after it, and none of the
        // listed keys may come back containing NF.
        foreach (System.Action set in new System.Action[] { data.SetES, data.SetEN, data.SetAR, data.SetPT })
        {
            set();
            Assert.True(DataManager.isTextAppReady);
            foreach (string key in new[] { "ui_join_now", "ui_login_one_line", "ui_loading" }) // the start screens' texts
                Assert.DoesNotContain("NF", data.GetTextUI(key));
        }
    }

    [Fact]
    public void DataManagerSavesTheUserFileEncryptedAndReadsItBack()
    {
        Started();
        var data = DataManager.instance;
        data.openUser.token = new TokenDTO { accessToken = "secret-token-1" };
        data.SaveOpenUserData();
        string file = Path.Combine(data.DIR_ROOT, "open_user_data.json");
        // The raw file must not hold the token in plain text, yet loading after openUser is
        // cleared must give it back.
        Assert.DoesNotContain("secret-token-1", File.ReadAllText(file));
        data.openUser = null;
        data.LoadOpenUserData();
        Assert.Equal("secret-token-1", data.openUser.token.accessToken);
    }

    [Fact]
    public void WorldFileLoadsIntoTheWorldWithItsLands()
    {
        Started();
        var world = new GameObject("World").AddComponent<World>();
        // The LIN world file must load with that slug and at least one land with basic tiles.
        world.LoadWorldFile(DataManager.instance.GetFileWorldByIntelligence("LIN"));
        Assert.Equal("LIN", world.worldData.intelligence);
        Assert.NotEmpty(world.worldData.lands);
        Assert.NotEmpty(world.worldData.lands[0].tilesBasic);
    }

    // Runs one of the game's API calls as its screens do and gives its result code.
    static void LogIn(string email)
    {
        var api = DataManager.instance.apiParent;
        // The credentials call's result is ignored, while the login and the intelligences fetch
        // must each answer 1.
        GameHost.Call(a => api.WFR_PUT_Parent_Credentials(api.PUT_Parent_Credentials(email, "pass-1234"), a));
        Assert.Equal(1, GameHost.Call(a => api.WFR_POST_Parent_Login(api.POST_Parent_Login(email, "pass-1234"), a)));
        var inte = DataManager.instance.apiInte;
        Assert.Equal(1, GameHost.Call(a => inte.WFR_GET_Intelligences(inte.GET_Intelligences(), a)));
        // The fetched intelligences are saved and the user is marked logged in before the test
        // goes on.
        DataManager.instance.SaveInfoBasentelligencesData();
        DataManager.instance.SetUserLogged(true);
    }

    // A screen of the game; kept across scene loads, as MainApp's own start may move on meanwhile.
    static T Screen<T>() where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        // The screen is kept across scene loads and built inactive, so Fill supplies its fields
        // before start-up.
        Object.DontDestroyOnLoad(go);
        go.SetActive(false);
        var screen = go.AddComponent<T>();
        SceneFields.Fill(go);
        go.SetActive(true);
        return screen;
    }

    [Fact]
    public void ParentsGateRefusesAChildsBirthYearAndOpensForAnAdults()
    {
        Started();
        var menu = Screen<UIMenuHouses>();
        var access = ViewManager.instance.uIParentsAccess;
        EngineLoop.Step();
        // One birth year ten years back and one forty years back; only the older one may open the
        // parents' area.
        foreach (int year in new[] { System.DateTime.Now.Year - 10, System.DateTime.Now.Year - 40 })
        {
            menu.ShowAccessParent();
            // Each digit is typed into the access matrix one at a time.
            foreach (char d in year.ToString())
                access.accessMatrix.AddNumber(d - '0');
            access.TouchButtonContinue();
            // The expected result uses a 20-year line: the year forty back opens the area, and the
            // year ten back does not.
            Assert.Equal(year < System.DateTime.Now.Year - 20, UIMenuHouses.parentsAreaOpened);
        }
    }

    [Fact]
    public void ChildAddedAndEditedInTheParentsAreaComesBackFromTheServer()
    {
        AccountJobsTests.LoggedIn("ana@example.org"); // Ana's parent, in the houses menu
        var section = PetParentJobsTests.ParentsArea();
        // A new child of 5 with the first colour (red) and the linguistic goal, on the area's options and goal button.
        section.ageOptions[2].Touch();
        section.colorOptions[0].TouchColorOption();
        // The goal button is found among all goal options by its slug.
        System.Array.Find(Object.FindObjectsOfType<UIGoalIntelligenceOption>(), g => g.slugIntelligence == SlugIntelligences.LIN).Touch();
        section.TouchAddChild("Bo");
        var parent = DataManager.instance.openUser.parent;
        // The new child must appear in the parent's list once the server answers, within 600
        // frames.
        Assert.True(EngineLoop.RunUntil(() => parent.children.Exists(c => c.name == "Bo"), 600));

        // Ana, the child in play, is now 7.
        section.ageOptions[4].Touch();
        section.TouchSaveChild();
        Assert.True(EngineLoop.RunUntil(() => ChildrenManager.instance.currentOpenChild.age == 7, 600));

        // Reloaded from the server, the new child must carry age 5, colour FF0000 and a single LIN
        // preference, and the edited child age 7.
        AccountJobsTests.FromServer();
        var children = DataManager.instance.openUser.parent.children;
        var bo = children.Find(c => c.name == "Bo");
        Assert.Equal(5, bo.age);
        Assert.Equal("FF0000", bo.colorAvatar);
        Assert.Equal("LIN", Assert.Single(bo.childPreferences).intelligence.slug);
        Assert.Equal(7, children.Find(c => c.name == "Ana").age);
    }

    [Fact]
    public void LoggingOutInTheParentsAreaLeavesTheGameLoggedOut()
    {
        Started();
        // Logging out from the parents' section must clear the logged-in flag and move the game to
        // LoginSignUpAccount.
        LogIn("leo@example.org");
        Screen<UIParentsSection>().TouchLogout();
        Assert.True(EngineLoop.RunUntil(() => !DataManager.instance.UserLogged(), 600));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "LoginSignUpAccount", 600));
    }

    // A land "L0" of three tiles on the floor, in the current world, as the world scene builds it.
    static Land LandOfTiles()
    {
        // The land is kept across loads, since the started game may switch scenes.
        var land = new GameObject("L0").AddComponent<Land>();
        Object.DontDestroyOnLoad(land.gameObject);
        land.id = "L0";
        for (int i = 0; i < 3; i++)
        {
            // Each tile has a collider and may show a coin; the tiles sit 2 units apart at x = 0,
            // 2 and 4.
            var tile = new GameObject("tile" + i, typeof(BoxCollider)).AddComponent<TileLand>();
            tile.canDisplayCoin = true;
            tile.transform.SetParent(land.transform, false);
            tile.transform.localPosition = new Vector3(i * 2, 0, 0);
        }
        // The land becomes the current world's only land.
        WorldManager.instance.landsInWorld = new System.Collections.Generic.List<Land> { land };
        return land;
    }

    [Fact]
    public void EggsGeneratedInAWorldAreSavedAndFoundAgainAfterAReload()
    {
        Started();
        var events = DataManager.instance.specialEvents;
        DataManager.instance.GetFileWorldByIntelligence("LIN");
        // A current child is set before eggs are generated.
        ChildrenManager.instance.currentOpenChild = new OpenChild { childId = 42 };
        var egg = new GameObject("egg", typeof(SphereCollider)).AddComponent<TileEgg>();
        egg.colliderEgg = egg.GetComponent<Collider>();
        // The egg template is disabled so its own Start never runs on it, and it is kept across
        // loads.
        egg.enabled = false;
        Object.DontDestroyOnLoad(egg.gameObject);
        WorldManager.instance.egg = egg.gameObject;
        var land = LandOfTiles();

        // The review must generate five eggs on the land within 600 frames.
        events.ReviewEggsInWorld();
        Assert.True(EngineLoop.RunUntil(() => land.eggsGenerated != null && land.eggsGenerated.Count == 5, 600));
        foreach (var e in land.eggsGenerated) // what TileEgg.Start records; the stand-in's physics has no floor to keep eggs alive
            e.GetComponent<TileEgg>().originalPos = e.transform.localPosition;
        events.PersistCurrentEggsInWorld();
        // Local positions are recorded after persisting, to compare with the reload.
        var saved = land.eggsGenerated.ConvertAll(e => e.transform.localPosition);
        // The land is destroyed and a frame is run so it is gone before the second review.
        Object.Destroy(land.gameObject);
        EngineLoop.Step();

        // With eggsInWorld cleared, the next review must come from the saved file, which
        // generateEggsByFile reports.
        events.eggsInWorld = null;
        events.ReviewEggsInWorld();
        Assert.True(events.generateEggsByFile);
        land = LandOfTiles();
        Assert.True(EngineLoop.RunUntil(() => land.eggsGenerated != null && land.eggsGenerated.Count == 5, 60));
        // The rebuilt land must get the same five local positions in the same order.
        Assert.Equal(saved, land.eggsGenerated.ConvertAll(e => e.transform.localPosition));
    }

    static AvatarProfile Avatar()
    {
        var go = new GameObject("Avatar");
        Object.DontDestroyOnLoad(go);
        go.SetActive(false);
        // Body parts are added before the profile; the object is filled while inactive, and a
        // frame then runs its start.
        go.AddComponent<AvatarBodyParts>();
        var avatar = go.AddComponent<AvatarProfile>();
        SceneFields.Fill(go);
        go.SetActive(true);
        EngineLoop.Step();
        return avatar;
    }

    [Fact]
    public void AvatarColourSurvivesTheProfilesSaveAndLoad()
    {
        Started();
        LogIn("avatar@example.org");
        // The child's stored colour 00FF00 must load as Color.green.
        ChildrenManager.instance.currentOpenChild = new OpenChild { childId = 7, colorAvatar = "00FF00" };
        var first = Avatar();
        Assert.Equal(Color.green, first.bodyColor);
        // After blue is set with the flag true and the first avatar is destroyed, a new avatar
        // must load blue.
        first.SetBodyColor(Color.blue, true);
        Object.Destroy(first.gameObject);
        Assert.Equal(Color.blue, Avatar().bodyColor);
    }

    static void Run(CodingManager manager, params string[] moves)
    {
        foreach (string move in moves)
        {
            // Builds one action option per move, named and identified by it, under the sequence's
            // actions container.
            var option = new GameObject(move, typeof(RectTransform), typeof(Animator));
            option.SetActive(false);
            option.AddComponent<CodingActionOption>().id = move;
            SceneFields.Fill(option);
            option.transform.SetParent(manager.sequenceControl.actions.transform, false);
            option.SetActive(true);
        }
        EngineLoop.Step();
        // Pressing play runs the assembled sequence.
        manager.sequenceControl.playButton.onClick.Invoke();
    }

    [Fact]
    public void CodingLevelRunToThePortalGoesOnToTheNextLevelAndAWrongRunCountsAnError()
    {
        Started();
        foreach (var name in new[] { "CodingStartTile", "CodingEndTile", "CodingCubeTile", "CodingNarrowTile" })
        {
            // The tile prefabs from Resources get CodingTile and ActionOnTrigger before any level
            // is built from them.
            var tile = Resources.Load<GameObject>("Coding/Tiles/" + name);
            tile.AddComponent<CodingTile>();
            tile.AddComponent<ActionOnTrigger>();
        }
        var go = new GameObject("Coding", typeof(CanvasGroup));
        Object.DontDestroyOnLoad(go);
        go.SetActive(false);
        var manager = go.AddComponent<CodingManager>();
        manager.worldCreator = go.AddComponent<CodingWorldCreator>();
        manager.worldCreator.coinPrefab = new GameObject("coin", typeof(ActionOnTrigger));
        go.AddComponent<CodingSequenceControl>();
        var player = new GameObject("player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(UnityEngine.AI.NavMeshAgent), typeof(Animator));
        var walk = player.AddComponent<CharacterMovementSimple>();
        // With listenClicks off, only the coding sequence moves the player.
        walk.listenClicks = false;
        walk.animatr = player.GetComponent<Animator>();
        manager.players = new[] { new CodingPlayer { player = player, prize = new GameObject("prize") } };
        foreach (var prefab in new[] { player, manager.players[0].prize, manager.worldCreator.coinPrefab })
            Object.DontDestroyOnLoad(prefab);
        SceneFields.Fill(go);
        go.SetActive(true);
        // Two levels with the same layout, so currentLevel 1 later means the second level.
        manager.worldCreator.SetLevels(new[] { "U U", "U U" });
        int wrong = 0, right = 0;
        manager.wrongSequenceEvent = () => wrong++;
        manager.successSequenceEvent = () => right++;
        EngineLoop.Step();
        manager.StartGame(0);
        Assert.True(EngineLoop.RunUntil(() => manager.worldCreator.playerInstance != null, 600));
        // 120 more frames (2 s) pass before the first run.
        EngineLoop.Run(120);

        Run(manager, "MOVE_UP");
        // The first single-move run must be counted wrong, raising lvlRunningErrors to 1; 300
        // frames (5 s) follow.
        Assert.True(EngineLoop.RunUntil(() => wrong == 1, 600));
        Assert.Equal(1, manager.lvlRunningErrors);
        EngineLoop.Run(300);

        Run(manager, "MOVE_UP");
        // The physics stand-in sends no trigger messages: the portal tile gets the one the engine sends as the player walks in.
        var walker = manager.worldCreator.playerInstance.transform;
        // The portal is the tile of type "2".
        var portal = System.Array.Find(Object.FindObjectsOfType<CodingTile>(), t => t.type == "2").transform;
        // The test waits until the player is within 0.5 of the portal on the ground plane,
        // ignoring height.
        Assert.True(EngineLoop.RunUntil(() => new Vector2(walker.position.x - portal.position.x, walker.position.z - portal.position.z).magnitude < 0.5f, 600));
        portal.SendMessage("OnTriggerEnter", walker.GetComponent<Collider>());
        // Success must follow, then the move to level 1 with the error count back at 0.
        Assert.True(EngineLoop.RunUntil(() => right == 1, 600));
        Assert.True(EngineLoop.RunUntil(() => manager.currentLevel == 1, 600));
        Assert.Equal(0, manager.lvlRunningErrors);
    }
}
