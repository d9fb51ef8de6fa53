using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

// Child side: houses menu, worlds, portals, activities, cards, rewards, seasons and the way back.
public class WorldJobsTests
{
    readonly ITestOutputHelper output;
    public WorldJobsTests(ITestOutputHelper output) { this.output = output; }

    static DataManager dm => DataManager.instance;
    static string Scene => SceneManager.GetActiveScene().name;
    static bool Reach(string scene, int frames = 1200) => EngineLoop.RunUntil(() => Scene == scene, frames);

    // The start, then the guest's way in: the subscription offer closed with X opens the houses menu in free mode.
    static void FreeModeMenu()
    {
        GameHost.StartGame();
        Assert.True(Reach("LoginSignUpAccount"));
        EngineLoop.Run(120);
        LsuManager.instance.GetComponent<LsuFreeMode>().TouchButtonX();
        Assert.True(Reach("MenuHouses"));
        EngineLoop.Run(60);
    }

    // The start, then a parent's account made through the game's API classes as the sign-up views make it
    // (credentials, languages, personal data with the first child, the item catalogue) and the houses menu opened.
    static void ParentMenu(string mail)
    {
        GameHost.StartGame();
        Assert.True(Reach("LoginSignUpAccount"));
        EngineLoop.Run(120);
        var p = dm.apiParent;
        Assert.Equal(1, GameHost.Call(done => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials(mail, "secret1"), done)));
        Assert.Equal(1, GameHost.Call(done => p.WFR_GET_Languages(p.GET_Languages(), done)));
        dm.childDTO = new ChildDTO { name = "Ana", age = 6, gender = "F", colorAvatar = "blue", primaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("EN")), secondaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("ES")), childPreferences = new List<ChildPreferenceDTO>() };
        var me = new Parent { email = mail, firstName = "Eva", lastName = "Silva", yearOfBirth = 1990, language = new Language("EN"), secondaryLanguage = new Language("ES") };
        Assert.Equal(1, GameHost.Call(done => p.WFR_PUT_Parent_Personal(p.PUT_Parent_Personal(me), done)));
        Assert.Equal(1, GameHost.Call(done => dm.apiItem.WFR_GET_ItemCatalogList(dm.apiItem.GET_ItemCatalogList(), done)));
        dm.SaveInfoBaseItemsData();
        dm.SetFreeMode(false);
        ChildrenManager.instance.SetFirstOpenChildUser();
        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        Assert.True(Reach("MenuHouses"));
        EngineLoop.Run(60);
    }

    static string ServerGet(string path)
    {
        using var http = new HttpClient();
        http.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Bearer " + dm.openUser.token.accessToken);
        return http.GetStringAsync(GameHost.Server.Url + path).Result;
    }

    // A portal tile of the world, as the world's portal prefab carries it, leading to the given activity.
    static TilePortal Portal(string site)
    {
        var portal = new GameObject("portal");
        portal.SetActive(false);
        portal.AddComponent<TilePortals>().siteToGo = site;
        portal.AddComponent<TilePortal>();
        SceneFields.Fill(portal);
        portal.GetComponent<TilePortal>().iconPortal.AddComponent<ObjectLookAtCamera>();
        portal.SetActive(true);
        return portal.GetComponent<TilePortal>();
    }

    static void EnterPortal(string site)
    {
        var portal = Portal(site);
        portal.StartCoroutine(portal.GoToSite());
    }

    static System.Text.Json.Nodes.JsonNode ServerJson(string path) => System.Text.Json.Nodes.JsonNode.Parse(ServerGet(path));

    static int ChildId => ChildrenManager.instance.currentOpenChild.childId;

    // The learning activities the server holds for the child in English, by slug.
    static System.Text.Json.Nodes.JsonNode ServerActivity(string slug) =>
        ServerJson($"/intelligence/EN/child/{ChildId}/la")["learningActivities"].AsArray().FirstOrDefault(a => (string)a["slug"] == slug);

    static int ServerCoins() =>
        (int)ServerJson("/parent/" + dm.openUser.parent.parentId)["children"].AsArray().First(c => (int)c["childId"] == ChildId)["coins"];

    static void PlayWorld()
    {
        UIMenuHousesButtonPlay.instance.Touch();
        Assert.True(Reach("World", 600));
        EngineLoop.Run(120);
    }

    // The HUD's skip button ends the first visit's onboarding and leads back to the houses menu; the world is played again.
    static void SkipOnboardingAndPlayWorld()
    {
        ViewManager.instance.SkipTutorial();
        Assert.True(Reach("MenuHouses"));
        EngineLoop.Run(60);
        PlayWorld();
    }

    // The child's tap on a tile: the mouse pressed for one frame over the tile's point on the screen of the scene's camera.
    static void Tap(GameObject tile)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(tile.transform.position);
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
    }

    // The companion has walked onto the tile.
    static bool OnTile(GameObject tile)
    {
        Vector3 to = tile.transform.position - CompanionWorldCore.instance.transform.position;
        return new Vector2(to.x, to.z).magnitude < 0.5f;
    }

    // The child walks into the activity's portal and plays it: one answer recorded per question.
    static void PlayActivity(string slug, params bool[] answers)
    {
        EnterPortal(slug);
        Assert.True(Reach(slug, 900));
        EngineLoop.Run(60);
        foreach (bool right in answers) ActivityManager.instance.AddAttempt("U1", "concept_" + slug, right);
    }

    // The world built from its file: its lands only, their tiles and portals.
    static void AssertWorldOfItsFile(string id)
    {
        Assert.Equal(id, World._instance.worldData.id);
        Assert.True(WorldManager.instance.worldCreated);
        var lands = World._instance.worldData.lands;
        Assert.Equal(lands.Select(l => l.id), UnityEngine.Object.FindObjectsOfType<Land>().Select(l => l.id));
        Assert.Equal(lands.Sum(l => l.tilesBasic.Count + l.tilesPortal.Count + l.tilesHouse.Count), UnityEngine.Object.FindObjectsOfType<TileLand>().Length);
        Assert.Equal(lands.SelectMany(l => l.tilesPortal).Select(p => p.stg).OrderBy(s => s), WorldManager.instance.portals.Select(p => p.tilePortals.siteToGo).OrderBy(s => s));
    }

    // The coins of the lands' rows that each stand on a tile of their own (a second coin on a tile goes away).
    static TileCoin[] CoinsOnTiles() => UnityEngine.Object.FindObjectsOfType<TileCoin>().Where(c => c.tileBasic && c.tileBasic.withCoin)
        .GroupBy(c => c.tileBasic).Where(g => g.Count() == 1).Select(g => g.Single()).ToArray();

    // The first visit: the world chosen in the houses menu, its onboarding walking the companion over its two coins onto the
    // first activity's portal, then (back from the activity) the passport shown and closed, after which the child's taps walk it.
    [Fact]
    public void HousesMenuPlayOpensTheChosenWorldWhoseOnboardingRunsToItsEndAndATapWalksTheCompanion()
    {
        ParentMenu("first@home.test");
        Assert.Equal("LIN", UnityEngine.Object.FindObjectOfType<UIMenuHousesSwipe>().keyHouseSwipe);
        PlayWorld();
        Assert.Equal("PK_LIN_World", dm.worldToLoad);
        Assert.Equal(UIMenuHousesSwipe.indexSwipe, PlayerPrefs.GetInt(DataManager.INDEX_WORLD_OPEN));
        // A first visit puts the companion in front of the world's start tile.
        var start = GameObject.FindGameObjectWithTag("LTBPOS").transform.position;
        Assert.True(Vector3.Distance(start + new Vector3(0f, 0f, 0.6f), CompanionWorldCore.instance.transform.position) < 0.01f);
        Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("SetPositionCompanion"));
        Assert.True(Reach("PK3_LLV_DVU", 3000));
        EngineLoop.Run(60);
        ActivityManager.instance.DisplayFinishView();
        Assert.True(Reach("NewActivityCompleted"));
        EngineLoop.Run(120);
        ActivityManager.instance.CloseActivity(ActivityManager.CLOSE_ACTIVITY.IN_FINISH_VIEW);
        Assert.True(Reach("World"));
        int back = EngineLoop.Errors.Count; // the onboarding, from here on, logs no exception
        // The hand shows the passport button, whose touch shows the passport book; the book's touch opens the passport, whose
        // back button sends the companion on to the games' portal.
        Assert.True(EngineLoop.RunUntil(() => CompanionWorldOnBoarding.canTouchPassportWinned, 1200));
        ViewManager.instance.uIMain.TouchButtonPassport();
        EngineLoop.Step();
        Assert.True(EngineLoop.RunUntil(() => CompanionWorldOnBoarding.canTouchPassportWinned, 1200));
        ViewManager.instance.uIMain.passportBookActivity.TouchBook();
        EngineLoop.Run(60);
        ViewManager.instance.contWindowsPassport.GetComponent<UIPassportGrid>().TouchBack();
        Assert.True(EngineLoop.RunUntil(() => DataManager.ONBOARDING_COMPLETED_APP == 1, 1800));
        Assert.DoesNotContain(EngineLoop.Errors.Skip(back), e => e.StartsWith("Exception"));
        EngineLoop.Run(180);
        var agent = CompanionWorldCore.instance.m_companionWorldAgent;
        var tile = GameObject.Find("basic9");
        Tap(tile);
        Assert.Equal(3f, agent.GetAgent().speed);
        Assert.True(EngineLoop.RunUntil(() => OnTile(tile), 600));
    }

    [Fact]
    public void FreeModeUnlocksOnlyTheLinguisticHouse()
    {
        FreeModeMenu();
        UnityEngine.Object.FindObjectOfType<UIMenuHousesSwipe>().SetKeyIntelligence(1);
        Assert.Equal("PK_MAT_World", dm.worldToLoad);
        UIMenuHousesButtonPlay.instance.Touch();
        EngineLoop.Run(120);
        Assert.Equal("MenuHouses", Scene);
        Assert.Equal(UIWindowsInfoActivation.INFO_FROM.BUTTON_PLAY, UIWindowsInfoActivation.currentInfoFrom);
        // The linguistic house's world: the guest taps its activity's portal and is led into the activity.
        UnityEngine.Object.FindObjectOfType<UIMenuHousesSwipe>().SetKeyIntelligence(0);
        PlayWorld();
        SkipOnboardingAndPlayWorld();
        Assert.True(EngineLoop.RunUntil(() => Time.timeSinceLevelLoad > 5f, 600));
        Tap(WorldManager.instance.portals.Single(p => p.tilePortals.siteToGo == "PK3_LLV_DVU").gameObject);
        Assert.True(Reach("PK3_LLV_DVU", 900));
    }

    [Fact]
    public void WorldCreatesTheLandsTilesAndPortalsOfItsFileAndSendsTheTouchedCoinsEveryFive()
    {
        ParentMenu("coins@home.test");
        PlayWorld();
        AssertWorldOfItsFile("PK_LIN_World");
        SkipOnboardingAndPlayWorld();
        // The lands' rows of coins stand on their tiles (a coin over the companion or a portal stands on none: a round left
        // with fewer than five on tiles is drawn again at the next visit); the child taps each coin's tile and the companion,
        // there, touches the coin (the trigger the engine's physics sends).
        for (int visit = 1; !EngineLoop.RunUntil(() => CoinsOnTiles().Length >= 5, 1800); visit++)
        {
            Assert.True(visit < 4);
            UnityEngine.Object.FindObjectOfType<UIMainButtonBack>().GoBack();
            Assert.True(Reach("MenuHouses"));
            EngineLoop.Run(60);
            PlayWorld();
        }
        var coins = CoinsOnTiles();
        var companion = CompanionWorldCore.instance.GetComponent<Collider>();
        int before = ServerCoins();
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(before, ServerCoins());
            Tap(coins[i].tileBasic.gameObject);
            Assert.True(EngineLoop.RunUntil(() => OnTile(coins[i].tileBasic.gameObject), 600));
            coins[i].SendMessage("OnTriggerEnter", companion);
            EngineLoop.Run(60);
        }
        Assert.Equal(before + 5, ServerCoins());
        // The next house's world, from the houses menu: its own lands only.
        UnityEngine.Object.FindObjectOfType<UIMainButtonBack>().GoBack();
        Assert.True(Reach("MenuHouses"));
        EngineLoop.Run(60);
        UnityEngine.Object.FindObjectOfType<UIMenuHousesSwipe>().SetKeyIntelligence(1);
        PlayWorld();
        AssertWorldOfItsFile("PK_MAT_World");
    }

    [Fact]
    public void PortalLeadsThroughLoaderAndSynchronizationToTheActivityWhoseFinishSendsTheAttempt()
    {
        ParentMenu("portal@home.test");
        PlayWorld();
        SkipOnboardingAndPlayWorld();
        // A portal with no activity yet: the companion walks to it and the "incoming" window opens; its button closes it.
        var empty = Portal("MYACTIVITYID");
        empty.DisplayQuestion();
        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(empty.transform.position, empty.gameObject);
        Assert.True(EngineLoop.RunUntil(() => UIWorldView.displayedIncoming, 300));
        UnityEngine.Object.FindObjectOfType<UIWorldView>().HideWindowsIncomingActivity();
        var passed = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => passed.Add(scene.name);
        // The portals wake five seconds into the world; the child taps the world's portal of the activity, and the companion,
        // walked onto it, is found by the portal, which leads it in.
        Assert.True(EngineLoop.RunUntil(() => Time.timeSinceLevelLoad > 5f, 600));
        Tap(WorldManager.instance.portals.Single(p => p.tilePortals.siteToGo == "PK3_LLV_DVU").gameObject);
        Assert.True(Reach("PK3_LLV_DVU", 900));
        EngineLoop.Run(60);
        foreach (bool right in new[] { true, false }) ActivityManager.instance.AddAttempt("U1", "concept_PK3_LLV_DVU", right);
        Assert.Equal(new[] { "Loader", "Synchronization", "PK3_LLV_DVU" }, passed);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PK3_LLV_DVU>());
        Assert.Equal("PK3_LLV_DVU", ActivityManager.activityToPlay);
        ActivityManager.instance.DisplayFinishView();
        Assert.True(Reach("NewActivityCompleted"));
        EngineLoop.Run(120);
        var la = ServerActivity("PK3_LLV_DVU");
        Assert.NotNull(la);
        Assert.Equal(0.5, (double)la["performance"], 3);
        Assert.Equal(ActivityManager.instance.coins.coinsTotalWon, ServerCoins()); // the attempt was sent once
        ActivityManager.instance.CloseActivity(ActivityManager.CLOSE_ACTIVITY.IN_FINISH_VIEW);
        Assert.True(Reach("World"));
        // Back within the coin round that the first land (L0) began, the world's coins come from the world saved at the portal.
        Assert.True(EngineLoop.RunUntil(() => WorldManager.instance.generateCoinsByFile, 600));
    }

    [Fact]
    public void AttemptThatFailsToSendIsQueuedAndSentLater()
    {
        ParentMenu("queue@home.test");
        PlayWorld();
        PlayActivity("PK3_LLV_DVU", true);
        Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", "http://127.0.0.1:9");
        try
        {
            ActivityManager.instance.DisplayFinishView();
            Assert.True(Reach("NewActivityCompleted"));
            Assert.True(EngineLoop.RunUntil(() => dm.logsAttemps?.Count > 0, 600));
        }
        finally { Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", GameHost.Server.Url); }
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dm.DIR_ROOT, DataManager.NAME_USER_LOGS_ATTEMPT_FILE)));
        Assert.Null(ServerActivity("PK3_LLV_DVU"));
        dm.CallLogAttempts(dm.logsAttemps[0]);
        Assert.True(EngineLoop.RunUntil(() => ServerActivity("PK3_LLV_DVU") != null, 600));
    }

    [Fact]
    public void QuittingEarlySendsTheAnswersAndGoesBackToTheWorld()
    {
        ParentMenu("quit@home.test");
        PlayWorld();
        // The coding world builds its board and puts its player on the start tile.
        PlayActivity("S1G7_MLV_PR1", true);
        Assert.True(EngineLoop.RunUntil(() => CodingManager.instance.worldCreator.playerInstance != null, 600));
        ActivityManager.instance.CloseActivity(ActivityManager.CLOSE_ACTIVITY.IN_ACTIVITY);
        Assert.True(Reach("World"));
        Assert.True(EngineLoop.RunUntil(() => ServerActivity("S1G7_MLV_PR1") != null, 600));
        Assert.Equal(0, (int)ServerActivity("S1G7_MLV_PR1")["completed"]);
    }

    // The ecosystems activity, tapped as a child taps it: in each landscape the options once read out, one wrong
    // option the first time, the animal that lives there, then Next, up to the finish view.
    [Fact]
    public void EcosystemsActivityPlaysToItsFinishAndAWrongTapReachesTheServerAsWrong()
    {
        ParentMenu("ecosystems@home.test");
        PlayWorld();
        PlayActivity("K6_LNL_AEC");
        var game = UnityEngine.Object.FindObjectOfType<K6_LNL_AEC>();
        var tap = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        for (int round = 0; Scene == "K6_LNL_AEC"; round++)
        {
            Assert.True(round < 10, "more landscapes than its ten questions");
            Assert.True(EngineLoop.RunUntil(() => game.optionsButtonsContainer.childCount > 1, 6000), string.Join("\n", EngineLoop.Errors));
            EngineLoop.Run(300); // the names are read out, then the options answer
            var options = game.optionsButtonsContainer.GetComponentsInChildren<SimpleButton>();
            if (round == 0) options.First(o => o.onWrongAnswer != null).OnPointerClick(tap);
            options.First(o => o.onCorrectAnswer != null).OnPointerClick(tap);
            Assert.True(EngineLoop.RunUntil(() => game.buttonNext.GetComponent<CanvasGroup>().blocksRaycasts, 600));
            game.buttonNext.onClick.Invoke();
            EngineLoop.Run(30);
        }
        Assert.True(Reach("NewActivityCompleted"));
        // The activity's cards hold each animal asked: one success each, the first one also its wrong answer.
        var asked = ActivityManager.instance.cardsUnique.SelectMany(c => c.questionsCard).ToList();
        Assert.Equal(9, asked.Count);
        Assert.All(asked, q => Assert.Equal(1, q.success));
        Assert.Equal(10, asked.Sum(q => q.attempts));
        EngineLoop.Run(120);
        Assert.Equal(0.9, (double)ServerActivity("K6_LNL_AEC")["performance"], 3); // nine right, one wrong
    }

    [Fact]
    public void BackButtonOrTheHouseLeavesTheWorldForTheHousesMenu()
    {
        FreeModeMenu();
        PlayWorld();
        UnityEngine.Object.FindObjectOfType<UIMainButtonBack>().GoBack();
        Assert.True(Reach("MenuHouses"));
        EngineLoop.Run(60);
        PlayWorld();
        UnityEngine.Object.FindObjectOfType<HouseGoToMenu>().SendMessage("OnMouseDown"); // the world's house, clicked
        Assert.True(Reach("MenuHouses"));
    }

    // Each story, entered from the world as its book tile enters it: its pages turn, its question and the image question
    // are answered (the options a child touches), and the answers reach the server under the story's intelligence.
    [Fact]
    public void EachStoryTurnsItsPagesAsksItsQuestionAndSendsTheAnswers()
    {
        ParentMenu("stories@home.test");
        PlayWorld();
        foreach (var (intelligence, stories) in ActivityManager.instance.storiesIndex)
            foreach (var id in stories)
            {
                Story.idStory = id;
                ActivityManager.activityToPlay = "Story";
                ViewManager.instance.CallLoaderActivity();
                Assert.True(Reach("Story"));
                EngineLoop.Run(60);
                var story = UnityEngine.Object.FindObjectOfType<Story>();
                for (int page = 0; page < 3; page++) { story.GoNextPage(); EngineLoop.Run(120); }
                var right = story.uiQuestion.GetComponentsInChildren<OptionTextual>(true).Single(o => o.correct);
                Assert.True(EngineLoop.RunUntil(() => right.GetComponent<UnityEngine.UI.Button>().enabled, 1200), id);
                right.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                var image = story.uiQuestionMultiImage;
                Assert.True(EngineLoop.RunUntil(() => image.gameObject.activeSelf, 600));
                foreach (var option in image.GetComponentsInChildren<UIOptionMultipleSelectionImage>().Where(o => o.isCorrect)) option.Touch();
                image.TouchButtonNext();
                Assert.True(EngineLoop.RunUntil(() => story.ui.endView.activeSelf, 600));
                story.GoNextPage();
                Assert.True(Reach("World"));
                Assert.True(EngineLoop.RunUntil(() => ServerActivity(id) != null, 600), id);
                Assert.Equal(intelligence, (string)ServerActivity(id)["intelligence"]["slug"]);
                Assert.Equal(1, (double)ServerActivity(id)["performance"]);
            }
    }

    [Fact]
    public void AnsweredQuestionsFillTheActivitysAchievementCardsKeptForTheNextPlay()
    {
        ParentMenu("cards@home.test");
        PlayWorld();
        PlayActivity("PK3_LLV_DVU");
        ActivityManager.instance.SetOptionInCard(true, "UAC_HRLU", "A");
        ActivityManager.instance.SetOptionInCard(false, "UAC_HRLU", "E");
        ActivityManager.instance.DisplayFinishView();
        Assert.True(Reach("NewActivityCompleted"));
        string file = System.IO.Path.Combine(dm.GetPathFolderACChild(ChildId.ToString()), $"cards_{ChildId}.json");
        Assert.True(System.IO.File.Exists(file));
        ActivityManager.instance.CloseActivity(ActivityManager.CLOSE_ACTIVITY.IN_FINISH_VIEW);
        Assert.True(Reach("World"));
        PlayActivity("PK3_LLV_DVU");
        var a = Assert.Single(ActivityManager.instance.GetUniqueAchievementCard("UAC_HRLUA").questionsCard);
        Assert.Equal((1, 1), (a.attempts, a.success));
        var e = Assert.Single(ActivityManager.instance.GetUniqueAchievementCard("UAC_HRLUE").questionsCard);
        Assert.Equal((1, 0), (e.attempts, e.success));
    }

    [Fact]
    public void PassportShowsOneRowOfGamesPerIntelligenceAndThePlayedGamesStars()
    {
        ParentMenu("passport@home.test");
        PlayWorld();
        var grid = ViewManager.instance.contWindowsPassport.GetComponent<UIPassportGrid>();
        // Played, then (the portal still leading to it) played again: each time, back in the World, the book stays played.
        for (int play = 0; play < 2; play++)
        {
            PlayActivity("PK3_LLV_DVU", true, true);
            ActivityManager.instance.DisplayFinishView();
            Assert.True(Reach("NewActivityCompleted"));
            ActivityManager.instance.CloseActivity(ActivityManager.CLOSE_ACTIVITY.IN_FINISH_VIEW);
            Assert.True(Reach("World"));
            EngineLoop.Run(120);
            // Closed with its back button, the passport is built again from the progress on the next opening.
            grid.TouchBack();
            EngineLoop.Step();
            ViewManager.instance.ShowWindowsPassport(true);
            Assert.Equal(1f, ViewManager.instance.contWindowsPassport.alpha);
            Assert.True(grid.createdActivitiesGrid);
            Assert.Equal(8, grid.contentScrollTabGames.childCount);
            var played = grid.contentScrollTabGames.GetComponentsInChildren<UIPassportBookActivity>(true).Single(b => b.generateInGrid);
            Assert.Equal("PK3_LLV_DVU", played.infoHandler.slugAct);
            Assert.Equal(3, played.stars.Count(star => star.activeSelf));
            grid.TouchBack();
        }
    }

    [Fact]
    public void DailyRewardOfTheFirstDayIsClaimedOnTheServer()
    {
        ParentMenu("daily@home.test");
        var rewards = DailyRewardsManager.instance;
        Assert.True(EngineLoop.RunUntil(() => rewards.ready && rewards.canClaim, 600));
        var today = rewards.GetSavedDailyRewardData().rewards[0];
        int coins = ServerCoins();
        rewards.Claim();
        EngineLoop.Run(120);
        Assert.False(rewards.canClaim);
        var child = ServerJson("/parent/" + dm.openUser.parent.parentId)["children"][0];
        if (today.id == "coins") Assert.True(ServerCoins() > coins);
        else Assert.Contains(today.id, child["items"].ToJsonString());
    }

    [Fact]
    public void FreeModeDrawsNoDailyRewards()
    {
        FreeModeMenu();
        EngineLoop.Run(120);
        Assert.False(DailyRewardsManager.instance.ready);
        Assert.Null(DailyRewardsManager.instance.GetSavedDailyRewardData());
    }

    [Fact]
    public void SeasonFileFromTheServerDecidesWhetherTheWorldHasEggsThatTheEasterWindowRedeems()
    {
        ParentMenu("season@home.test");
        dm.CallInfoSeason();
        Assert.True(EngineLoop.RunUntil(() => dm.specialEvents.dataSeason.Count == 2, 600));
        Assert.False(dm.specialEvents.InSeason());
        PlayWorld();
        EngineLoop.Run(600);
        Assert.False(dm.specialEvents.runGenerationEggs);
        // The server's Easter season switched on: the world draws a new round of eggs on its tiles.
        GameHost.Server.SetSeason("easter", true);
        try
        {
            dm.CallInfoSeason();
            Assert.True(EngineLoop.RunUntil(() => dm.specialEvents.IsEaster(), 600));
        }
        finally { GameHost.Server.SetSeason("easter", false); }
        UnityEngine.Object.FindObjectOfType<UIMainButtonBack>().GoBack();
        Assert.True(Reach("MenuHouses"));
        EngineLoop.Run(30);
        PlayWorld();
        // Eggs stay on their tiles past their first frames.
        TileEgg egg = null;
        Assert.True(EngineLoop.RunUntil(() => (egg = UnityEngine.Object.FindObjectsOfType<TileEgg>().FirstOrDefault(e => e.tileBasic && e.tileBasic.withEgg)) != null, 900));
        Assert.True(dm.specialEvents.generateEggsByNew);
        // The companion touches the egg (the trigger the engine's physics sends); the Easter window, opened, redeems it for 3 coins.
        egg.SendMessage("OnTriggerEnter", CompanionWorldCore.instance.GetComponent<Collider>());
        int coins = ServerCoins();
        var window = ViewManager.instance.GetComponentInChildren<UIWindowsSeasonEaster>(true);
        window.gameObject.SetActive(true);
        window.SetViewInitial();
        window.TouchRedeem();
        Assert.True(EngineLoop.RunUntil(() => !window.gameObject.activeSelf, 600));
        Assert.Equal(coins + 3, ServerCoins());
    }

    // Every scene of ViewManager.SCENE, every activity of ActivityManager.pkActivities that has a class of its name and
    // every story: loading it creates its class, and the engine runs its Awake and Start, after which an activity is still active.
    [Fact]
    public void EverySceneActivityAndStoryIsInTheSceneTable()
    {
        FreeModeMenu();
        var game = typeof(ActivityManager).Assembly;
        var scenes = Enum.GetNames(typeof(ViewManager.SCENE)).Select(s => (scene: s, story: (string)null, cls: s switch
        {
            "LoginSignUpAccount" => "LsuManager", "MenuHouses" => "UIMenuHouses", "World" or "WorldAR" or "Tutorial" => "World",
            "NewActivityCompleted" => "NewActivityLevelCompleted", _ when s.StartsWith("PetView") => "UIPetView", _ => s,
        })).ToList();
        var activities = ActivityManager.instance.pkActivities.Values.SelectMany(a => a).Where(a => game.GetType(a) != null).ToList();
        scenes.AddRange(activities.Select(a => (a, (string)null, a)));
        var stories = ActivityManager.instance.storiesIndex.Values.SelectMany(a => a).ToList();
        scenes.AddRange(stories.Select(id => ("Story", id, "Story")));
        var throwing = new List<string>();
        foreach (var (scene, story, cls) in scenes)
        {
            EngineLoop.Errors.Clear();
            Story.idStory = story;
            ActivityManager.activityToPlay = story == null ? scene : "Story";
            SceneManager.LoadScene(scene);
            EngineLoop.Step();
            var find = typeof(UnityEngine.Object).GetMethod("FindObjectOfType", Type.EmptyTypes).MakeGenericMethod(game.GetType(cls));
            Assert.True(find.Invoke(null, null) != null, scene + " has no " + cls);
            EngineLoop.Run(2);
            Assert.True(!activities.Contains(scene) || find.Invoke(null, null) != null, scene + " put itself away in its Start");
            if (EngineLoop.Errors.Any(e => e.Contains($" {cls}.Awake(") || e.Contains($" {cls}.Start(") || e.Contains($" {cls}.<Start>") || e.Contains($" {cls}.Start()+")))
                throwing.Add(story ?? scene);
        }
        output.WriteLine($"{scenes.Count} scenes ({activities.Count} activities, {stories.Count} stories); Awake/Start throw from blank scene data in {throwing.Count}: {string.Join(", ", throwing)}");
        Assert.True(activities.Count >= 40 && stories.Count == 8);
        // The rest stop where only art or inspector data would go on (models, prefabs' children, bundles).
        Assert.Equal(18, throwing.Count);
    }
}
