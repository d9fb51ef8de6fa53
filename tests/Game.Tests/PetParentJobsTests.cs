/*
 * Drives the game end to end through GameHost and EngineLoop and checks the result in scene names,
 * manager state, PlayerPrefs and the server's copy of the data. It covers pet, avatar, parents'
 * area, language, link and school flows. Most tests start from Family. Static helpers such as
 * Menu, ParentsArea, PetHouse and AdoptCat then move the UI into place by calling the same touch
 * handlers that input would reach. Each wait goes through EngineLoop.RunUntil with a bound, and
 * the test asserts its result, so a state that never arrives fails at that line. Dispose resets
 * the static flags the tests change, because statics outlive each test instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using Xunit;

// Pet and parent jobs: the pet, the avatar, the parents' area, school mode, profiles, languages and links, from the Player's start.
public class PetParentJobsTests : IDisposable
{
    // The game's static state these tests change goes back to a first run's.
    public void Dispose()
    {
        // These are statics, so school mode, a stored open child or a pending time-limit gate left
        // by one test would otherwise carry into the next test run in the same process.
        DataManager.schoolMode = false;
        DataManager.OPEN_CHILD_SET_APP = "";
        UIParentsAccess.isOpeningTimeLimit = false;
        // The chained assignment sets all three flags to false in one statement.
        DeepLinkHandler.needReview = DeepLinkHandler.needViewLogin = DeepLinkHandler.isChangingPassword = false;
        DeepLinkHandler.tokenRecovery = null;
    }

    /// <summary>
    /// Both shorthands read the singleton on each use, so after GameHost.StartGame they resolve to
    /// that run's instances and not to ones captured earlier.
    /// </summary>
    static DataManager dm => DataManager.instance;
    static ChildrenManager cm => ChildrenManager.instance;

    // The game started; a parent signed up through the game's API classes with the given children; the first child open.
    static void Family(string mail, params string[] children)
    {
        // Both statics are reset before the start as well as in Dispose, so the start never reads
        // school mode or an open child id left by an earlier run.
        DataManager.schoolMode = false;
        DataManager.OPEN_CHILD_SET_APP = "";
        GameHost.StartGame();
        // The account calls below are only made once the sign-up scene is active.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "LoginSignUpAccount", 900));
        var p = dm.apiParent;
        // Each API step builds a request with the PUT, GET or POST method and hands it to its WFR_
        // partner inside GameHost.Call. The test requires a result of 1 before going on.
        Assert.Equal(1, GameHost.Call(a => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials(mail, "secret1"), a)));
        // Languages are fetched before the child's DTO is built, because that DTO looks up
        // language ids by iso code.
        Assert.Equal(1, GameHost.Call(a => p.WFR_GET_Languages(p.GET_Languages(), a)));
        // Only the first child is set here, on dm.childDTO. The other children are posted one by
        // one in the loop below.
        dm.childDTO = new ChildDTO { name = children[0], age = 6, gender = "F", colorAvatar = "16CC92", primaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("EN")), secondaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("ES")), childPreferences = new List<ChildPreferenceDTO>() };
        var me = new Parent { email = mail, firstName = "Eva", lastName = "Silva", yearOfBirth = 1990, language = new Language("EN"), secondaryLanguage = new Language("ES") };
        Assert.Equal(1, GameHost.Call(a => p.WFR_PUT_Parent_Personal(p.PUT_Parent_Personal(me), a)));
        // Starts at 1 because children[0] went into childDTO. With names "Ana" and "Bruno" it
        // posts Bruno once, and with one name it does not run.
        for (int i = 1; i < children.Length; i++)
        {
            var c = new OpenChild { name = children[i], age = 7, gender = "M", colorAvatar = "FF0000", primaryLanguage = new Language("EN"), secondaryLanguage = new Language("ES") };
            // The parent id is read from dm.openUser after the personal-data call.
            Assert.Equal(1, GameHost.Call(a => dm.apiChild.WFR_POST_Child(dm.apiChild.POST_Child(c, dm.openUser.parent.parentId), a)));
            // The parsed child from this POST is added to the local list, so the parent's children
            // match the server without a new read.
            dm.openUser.parent.children.Add(API_Child.childParse);
        }
        // The user is marked as logged in before the first child is opened. The kids test relies
        // on that child being children[0].
        dm.SetUserLogged(true);
        cm.SetFirstOpenChildUser();
        EngineLoop.Errors.Clear(); // the start's own errors are the start's tests' concern
    }

    /// <summary>
    /// Only errors whose text starts with "Exception" fail the test. On failure, every logged error
    /// is joined into the message.
    /// </summary>
    static void NoException() => Assert.True(!EngineLoop.Errors.Exists(e => e.StartsWith("Exception")), string.Join("\n", EngineLoop.Errors));

    static OpenChild ServerChild()
    {
        // Re-reads all the parent's children from the server and matches the open child by id.
        // Find returns null if the server lacks it.
        Assert.Equal(1, GameHost.Call(a => dm.apiChild.WFR_GET_Children(dm.apiChild.GET_Children(), a)));
        return API_Child.childrenParse.Find(c => c.childId == cm.currentOpenChild.childId);
    }

    [Fact]
    public void AdoptedCatIsSavedOnTheServerAndOpensThePetView()
    {
        Family("adopt@petparent.test", "Ana");
        Menu();
        var selector = AdoptCat();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "PetView", 900));
        EngineLoop.Run(300);
        // Unity's overloaded equality makes a destroyed component compare equal to null, even
        // though the reference is still held here.
        Assert.True(selector == null); // the selector went with the houses menu
        Assert.Equal("pet_cat_1", cm.currentOpenPet.petType.name);
        var pets = ServerChild().pets;
        // The server holds two pets for the child, and the test requires the cat to be the active
        // one.
        Assert.Equal(2, pets.Count);
        Assert.True(pets.Find(x => x.petType.name == "pet_cat_1").active);
        NoException();
    }

    // The family's child adopts a cat (with the item catalog the sign-up chain saves) and is in the pet view, the cat in its world.
    static UIPetView PetHome(string mail)
    {
        Family(mail, "Ana");
        // The item catalog is fetched and saved locally before the store opens, because Card
        // matches store entries by catalog name.
        Assert.Equal(1, GameHost.Call(a => dm.apiItem.WFR_GET_ItemCatalogList(dm.apiItem.GET_ItemCatalogList(), a)));
        dm.SaveInfoBaseItemsData();
        // Subscribed, through MainApp as every start goes: its synchronization reads the parent's children from the server again.
        AccountJobsTests.Subscribe(mail);
        AccountJobsTests.FromServer();
        ViewManager.instance.LoadScene(ViewManager.SCENE.MainApp);
        // The path through MainApp gets a larger bound than the other scene waits.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuHouses", 3000));
        EngineLoop.Run(60);
        AdoptCat();
        // Waits for the pet view's component, not for a scene name, so the view is ready to be
        // returned.
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIPetView>() != null, 900));
        EngineLoop.Run(60);
        Assert.Equal("PetView", SceneManager.GetActiveScene().name);
        Assert.Equal("pet_cat_1", PetsManager.instance.petActiveInWorld.name);
        return UnityEngine.Object.FindObjectOfType<UIPetView>();
    }

    /// <summary>
    /// The true argument includes inactive cards. The result is null when no card has that name.
    /// </summary>
    static UIPetItemStore Card(UIPetView view, string item) =>
        Array.Find(view.listPetItemStore.GetComponentsInChildren<UIPetItemStore>(true), c => c.itemCatalog.name == item);

    [Fact]
    public void ItemBoughtInTheStoreCostsItsPriceAndIsInTheInventory()
    {
        var view = PetHome("shop@petparent.test");
        // Five gifts of 5 coins give 25 coins. That is below the collar's 30 but enough for the
        // apple.
        for (int i = 0; i < 5; i++) ActivityManager.instance.coins.AddCoinsFromWorld(5);
        EngineLoop.Run(120);
        view.ShowPetStore();
        var collar = Card(view, "other_dog_collar"); // 30 coins: greyed out, no purchase offered
        Assert.False(collar.enableToBuy);
        collar.DisplayWindows();
        // A card that cannot be bought does not become the selected item when its window is asked
        // for.
        Assert.NotEqual("other_dog_collar", view.itemCatalogSelected.name);
        Card(view, "food_all_apple").DisplayWindows();
        view.BuyPetItem();
        // The balance goes from 25 to 15, so the apple costs 10. The same balance is then checked
        // on the server.
        Assert.True(EngineLoop.RunUntil(() => cm.currentOpenChild.coins == 15, 600));
        Assert.True(cm.HaveItemInInventory("food_all_apple"));
        var child = ServerChild();
        Assert.Equal(15, child.coins);
        // Assert.Single fails unless the server lists exactly one item.
        Assert.Equal("food_all_apple", Assert.Single(child.items).itemCatalog.name);
        NoException();
    }

    [Fact]
    public void PetGetsHungryAndTiredOverTimeAndFoodAndAPillowRestoreItOnTheServer()
    {
        var view = PetHome("feed@petparent.test");
        // After 160*60+60 = 9660 steps, hunger is expected to have dropped from full to 99, both
        // locally and on the server.
        EngineLoop.Run(160 * 60 + 60);
        Assert.Equal(99f, cm.currentOpenPet.hungry);
        Assert.Equal(99f, ServerChild().pets.Find(p => p.active).hungry);
        // Seven gifts of 5 give 35 coins, which covers the apple and the pillow bought below.
        for (int i = 0; i < 7; i++) ActivityManager.instance.coins.AddCoinsFromWorld(5);
        EngineLoop.Run(120);
        // An item bought in the store, listed by its bar's touch (0 play, 1 hunger, 2 sleep), put in the world by its option,
        // then dragged and let go for the pet.
        void BuyAndUse(string item, int bar)
        {
            view.ShowPetStore();
            Card(view, item).DisplayWindows();
            view.BuyPetItem();
            Assert.True(EngineLoop.RunUntil(() => cm.HaveItemInInventory(item), 600));
            view.CloseViewsStoreInventory();
            // The bar is touched, then its indicator, which lists the option items for that bar.
            // The chosen option puts the item in the world.
            view.optionsBar[bar].TouchOption();
            view.optionsBar[bar].GetComponent<UIPetValueIndicator>().Touch();
            Array.Find(view.listPetItemOptions.GetComponentsInChildren<UIPetItemOption>(), o => o.petItem.id == item).TouchItemOption();
            var thing = Array.Find(UnityEngine.Object.FindObjectsOfType<PetObjectItem>(), o => o.name == item);
            // SendMessage calls the three mouse handlers in press, drag, release order. Array.Find
            // would give null if the placed item is not found by name, and that would throw here.
            foreach (var touch in new[] { "OnMouseDown", "OnMouseDrag", "OnMouseUp" }) thing.SendMessage(touch);
        }
        BuyAndUse("food_all_apple", 1);
        Assert.True(EngineLoop.RunUntil(() => cm.currentOpenPet.hungry == 100f, 600));
        EngineLoop.Run(120);
        var child = ServerChild();
        Assert.Equal(100f, child.pets.Find(p => p.active).hungry);
        // The apple was the only item and it was used up, so no item may have a positive quantity.
        // An empty list also passes.
        Assert.DoesNotContain(child.items, i => i.quantity > 0);
        // With no food left, the hunger bar's touch tells so.
        view.optionsBar[1].TouchOption();
        view.optionsBar[1].GetComponent<UIPetValueIndicator>().Touch();
        EngineLoop.Run(120);
        // The sleep bar takes an energy item: the pillow rests the pet.
        Assert.Equal(99f, cm.currentOpenPet.sleep);
        BuyAndUse("energy_all_pillow", 2);
        Assert.True(EngineLoop.RunUntil(() => cm.currentOpenPet.sleep == 100f, 600));
        EngineLoop.Run(120);
        Assert.Equal(100f, ServerChild().pets.Find(p => p.active).sleep);
        // A wait of 2*160*60 = 19200 steps takes the restored hunger from 100 to 98 on the server,
        // one point per 160*60 steps in this test's numbers.
        EngineLoop.Run(2 * 160 * 60);
        Assert.Equal(98f, ServerChild().pets.Find(p => p.active).hungry);
        NoException();
    }

    // The parents' area opened from the houses menu through its gate.
    internal static UIParentsSection ParentsArea()
    {
        // Needs the houses menu to be loaded. FindObjectOfType returns null when it is not.
        var menu = UnityEngine.Object.FindObjectOfType<UIMenuHouses>();
        menu.ShowAccessParent();
        PassGate();
        return menu.parentsSection;
    }

    // The parents' gate passed: an adult's birth year on its digit buttons, then Continue.
    static void PassGate() => AccountJobsTests.Gate(ViewManager.instance.uIParentsAccess.accessMatrix, 30, ViewManager.instance.uIParentsAccess.TouchButtonContinue);

    // The break-time option on the open parents' area's account tab.
    static UIItemAccountExtended BreakTime()
    {
        var menu = UnityEngine.Object.FindObjectOfType<UIMenuHouses>();
        // The account tab is opened first. GetComponentInChildren without an argument skips
        // inactive objects, so the option must be shown to be found.
        menu.TouchTabAccount();
        return menu.parentsSection.accountSection.GetComponentInChildren<UIItemAccountExtended>();
    }

    // The pet house of the houses menu: the selector for a child without a pet, else the pet view.
    static void PetHouse()
    {
        // The swipe key is set before the play button is touched, and the button is reached
        // through its static instance.
        UnityEngine.Object.FindObjectOfType<UIMenuHousesSwipe>().SetKeyIntelligence(9);
        UIMenuHousesButtonPlay.instance.Touch();
    }

    static UIPetSelectorView Selector()
    {
        // Fails if no selector appears within 120 steps. Otherwise it returns that selector.
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIPetSelectorView>() != null, 120));
        return UnityEngine.Object.FindObjectOfType<UIPetSelectorView>();
    }

    // The pet house offers a child without a pet the selector, a copy of the HUD's prefab: the child picks the cat's avatar.
    static UIPetSelectorView AdoptCat()
    {
        PetHouse();
        var selector = Selector();
        // Picks the selector for the cat, then confirms. The selector is returned so a caller can
        // check that it was destroyed.
        selector.selectors.Find(s => s.petToRepresent == UIPetAvatarSelector.PET.pet_cat_1).Touch();
        selector.TouchButtonContinue();
        return selector;
    }

    [Fact]
    public void ChildPickedOnItsCardInTheParentsAreaPlaysWithItsOwnPetAndIsOpenedAgainById()
    {
        Family("kids@petparent.test", "Ana", "Bruno");
        var children = dm.openUser.parent.children;
        Assert.Equal(children[0].childId, cm.currentOpenChild.childId);
        Menu();
        AdoptCat(); // Ana has a cat
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "PetView", 900));
        Menu();
        // With two children only two cards are in use, so the third card is hidden.
        var cards = ParentsArea().childCards; // the area opens on the profiles tab
        Assert.False(cards[2].gameObject.activeSelf);
        Assert.Equal("Bruno", cards[1].textName.text);
        // Choosing Bruno's card makes him the open child. It stores his id under the
        // OPEN_CHILD_SET pref and in OPEN_CHILD_SET_APP, and lookups by that id return him. An
        // unknown id returns null.
        cards[1].OnTouchChoose();
        Assert.Same(children[1], cm.currentOpenChild);
        Assert.Equal(children[1].childId.ToString(), PlayerPrefs.GetString(DataManager.OPEN_CHILD_SET));
        Assert.Same(children[1], cm.GetOpenChildById(DataManager.OPEN_CHILD_SET_APP));
        Assert.Null(cm.GetOpenChildById("999999"));
        // The houses menu's companion wears Bruno's colour.
        Assert.Equal("FF0000", ColorUtility.ToHtmlStringRGB(UnityEngine.Object.FindObjectOfType<UIMenuHouses>().avatarProfileInMenu.bodyColor));
        // Bruno has no pet: the pet house offers him the selector; Ana, chosen again, finds her cat.
        UnityEngine.Object.FindObjectOfType<UIMenuHouses>().HideParentSection();
        PetHouse();
        // Leaving the selector without choosing keeps the child petless and returns to the houses
        // menu.
        Selector().TouchButtonExit();
        Assert.Equal("MenuHouses", SceneManager.GetActiveScene().name);
        // Choosing Ana's card again brings back her cat, which must be in her own pet list.
        cards[0].OnTouchChoose();
        PetHouse();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "PetView", 900));
        Assert.Equal("pet_cat_1", cm.currentOpenPet.petType.name);
        Assert.Contains(cm.currentOpenPet, children[0].pets);
        NoException();
    }

    [Fact]
    public void AvatarColourIsSavedForTheChildAndLoadedAgain()
    {
        // Uses another test class's setup, which leaves Ana's parent logged in at the houses menu.
        AccountJobsTests.LoggedIn("avatar@petparent.test"); // Ana's parent, in the houses menu
        // The parents' area gives Ana its first colour (red); her companion in the world wears it and keeps it in her profile.
        var section = ParentsArea();
        // The first colour option is picked and saved, and the test waits until the open child
        // holds "FF0000".
        section.colorOptions[0].TouchColorOption();
        section.TouchSaveChild();
        Assert.True(EngineLoop.RunUntil(() => cm.currentOpenChild.colorAvatar == "FF0000", 600));
        string id = cm.currentOpenChild.childId.ToString();
        // The world is entered twice from the menu. Both visits must show the colour and find the
        // profile file, named avatar_profile_<id>.json in the child's folder, so an id of 42 gives
        // avatar_profile_42.json.
        for (int visit = 0; visit < 2; visit++)
        {
            Menu();
            UIMenuHousesButtonPlay.instance.Touch();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "World", 900));
            EngineLoop.Run(60);
            Assert.Equal("FF0000", ColorUtility.ToHtmlStringRGB(UnityEngine.Object.FindObjectOfType<AvatarProfile>().bodyColor));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dm.GetPathFolderChild(id), "avatar_profile_" + id + ".json")));
        }
        NoException();
    }

    // The houses menu, loaded and settled.
    static void Menu()
    {
        // After the scene is active, 60 more steps let it settle before callers touch it.
        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuHouses", 900));
        EngineLoop.Run(60);
    }

    [Fact]
    public void LanguageChosenInGameLoadsItsTexts()
    {
        Family("lang@petparent.test", "Ana");
        // The HUD's language buttons.
        var buttons = UnityEngine.Object.FindObjectsOfType<UIButtonLang>();
        // Finds the HUD button for the language and calls its SetLang. A missing button gives null
        // and throws.
        void Touch(DataManager.LANGUAGE lang) => Array.Find(buttons, b => b.myLang == lang).SetLang();
        Touch(DataManager.LANGUAGE.EN);
        foreach (var lang in new[] { DataManager.LANGUAGE.ES, DataManager.LANGUAGE.PT, DataManager.LANGUAGE.AR })
        {
            Touch(lang);
            Assert.Equal(lang, DataManager.lang);
            // The pref holds the enum's name, for example "PT".
            Assert.Equal(lang.ToString(), PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE));
            Assert.True(DataManager.isTextAppReady);
        }
        // After ES, PT and AR, lang_ext is still EN. The last touch puts the language back to EN.
        Assert.Equal(DataManager.LANGUAGE.EN, DataManager.lang_ext);
        Touch(DataManager.LANGUAGE.EN);
        NoException();
    }

    [Fact]
    public void DynamicLinkKeepsTheCampaignAndPaysWithTheCarrierToken()
    {
        Family("link@petparent.test", "Ana");
        // The receipt is registered on the server first, so the token the link carries can be used
        // to pay.
        GameHost.Server.RegisterReceipt("TK123");
        // The link's source and ref values become the campaign prefs. Its link value is
        // percent-encoded, and once decoded its token parameter is TK123.
        Firebase.DynamicLinks.DynamicLinks.TestReceive(new Uri("https://app.example/?medium=mail&ref=spring&source=news&link=https%3A%2F%2Fpay.example%2F%3Ftoken%3DTK123"));
        Assert.Equal("news", PlayerPrefs.GetString(DataManager.PREF_CAMP_SOURCE));
        Assert.Equal("spring", PlayerPrefs.GetString(DataManager.PREF_CAMP_NAME));
        Assert.Equal("TK123", dm.GetCarrierBillingToken());
        dm.SavePurchaseDataToWelvelorServer();
        var p = dm.apiParent;
        // The predicate calls GET_Parent on every check, so each poll reads the subscription anew.
        // The && only tests the source after a successful read.
        Assert.True(EngineLoop.RunUntil(() => GameHost.Call(a => p.WFR_GET_Parent(p.GET_Parent(dm.openUser.parent.parentId.ToString()), a)) == 1
            && dm.openUser.parent.subscription.source == "dh_carrier_billing", 20));
    }

    [Fact]
    public void LinksOnTheDesktop_LoginOpensTheLoginView_RecoveryGivesTheTokenToChangeThePassword()
    {
        GameHost.StartGame();
        // No family is set up, so the start settles on the subscription view before any link
        // arrives.
        Assert.True(EngineLoop.RunUntil(() => LsuManager.instance != null && LsuManager.instance.lsuView.currentModeView == LsuView.modeView.BUY_SUBSCRIPTION, 3000));
        // A login link switches the sign-up view to its login mode.
        UnityEngine.Object.FindObjectOfType<BrideLor.DeepLink.DeepLinkListener>().URLOpened("app://open/login");
        EngineLoop.Run(60);
        Assert.Equal(LsuView.modeView.LOGIN, LsuManager.instance.lsuView.currentModeView);
        // A recovery link's hash value becomes the recovery token and sets needReview.
        UnityEngine.Object.FindObjectOfType<BrideLor.DeepLink.DeepLinkListener>().URLOpened("app://open/recovery?hash=abc123");
        Assert.Equal("abc123", DeepLinkHandler.tokenRecovery);
        Assert.True(DeepLinkHandler.needReview);
    }

    [Fact]
    public void TimeLimitReachedInTheHousesMenuOpensTheParentsGate()
    {
        Family("time@petparent.test", "Ana");
        // The time key is per child: USER_TIME_LIMIT followed by the child's id.
        string key = DataManager.USER_TIME_LIMIT + cm.currentOpenChild.childId;
        // 30*60-2 = 1798, two below 1800. The timer reloads it and steps once before the menu
        // loads.
        PlayerPrefs.SetInt(key, 30 * 60 - 2);
        dm.TIMER.LoadChildTimes();
        EngineLoop.Step();
        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuHouses", 900));
        ParentsArea();
        // Turning the break time on stores 1 under USER_TIME_LIMIT. The child's stored time then
        // reaches 30*60 = 1800 and the gate flag is raised while the menu stays open.
        BreakTime().TouchButton(); // on
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.USER_TIME_LIMIT));
        var advice = ViewManager.instance.uIWindowsTimeLimitAdvice;
        Assert.True(EngineLoop.RunUntil(() => UIParentsAccess.isOpeningTimeLimit, 900));
        Assert.Equal("MenuHouses", SceneManager.GetActiveScene().name);
        Assert.Equal(30 * 60, PlayerPrefs.GetInt(key));
        // The advice's Continue shows the parents' gate, with its canvas alpha at 1.
        advice.TouchButtonContinue();
        Assert.Equal(1, ViewManager.instance.uIParentsAccess.canvasWindowsAccessParent.alpha);

        // The gate passed, the parents' area opens, and the option turns the limit off.
        PassGate();
        EngineLoop.Run(120);
        // A second touch turns the limit off and stores 2. Then, after a timer reset and play, the
        // child's stored time is 0.
        BreakTime().TouchButton();
        Assert.Equal(2, PlayerPrefs.GetInt(DataManager.USER_TIME_LIMIT));
        dm.TIMER.Reset();
        dm.TIMER.Play();
        EngineLoop.Run(180);
        Assert.Equal(0, PlayerPrefs.GetInt(key));
    }

    [Fact]
    public void ParentsAreaTabsShowTheChildAndDeleteTheAccount()
    {
        Family("tabs@petparent.test", "Ana");
        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuHouses", 900));
        var section = ParentsArea(); // it opens on the profiles tab
        // Alpha 1 marks the visible tab. Switching to the account tab hides profiles and shows the
        // account tab.
        Assert.Equal(1, section.profilesSection.alpha);
        Assert.Equal(cm.currentOpenChild.age, section.ageChild);
        UnityEngine.Object.FindObjectOfType<UIMenuHouses>().TouchTabAccount();
        Assert.Equal(0, section.profilesSection.alpha);
        Assert.Equal(1, section.accountSection.alpha);
        section.TouchDeleteAccount();
        Assert.True(EngineLoop.RunUntil(() => !dm.UserLogged(), 600));
        var p = dm.apiParent;
        // After deletion, logging in with the same credentials must not give 1.
        Assert.NotEqual(1, GameHost.Call(a => p.WFR_POST_Parent_Login(p.POST_Parent_Login("tabs@petparent.test", "secret1"), a)));
    }

    [Fact]
    public void SchoolAccountLogsInToItsSchoolWhereLevelsAndCoursesAreAddedAndDeleted()
    {
        AccountJobsTests.FirstRun();
        var p = dm.apiParent;
        Assert.Equal(1, GameHost.Call(a => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials("head@petparent.test", "secret1"), a)));
        School made = null;
        // The success callback sets made, and the error callback does nothing. The wait below
        // fails if no school comes back.
        dm.apiSchool.POST_School(new School { name = "Sun School", slug = "sun", accessCode = "SUN1" }, s => made = s, (c, m) => { });
        Assert.True(EngineLoop.RunUntil(() => made != null, 600));
        // Logging in with that account enters school mode for the school just made, and then the
        // houses menu loads.
        AccountJobsTests.LogIn("head@petparent.test", "secret1"); // a new school: no students yet
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuHouses", 3000));
        Assert.True(DataManager.schoolMode);
        Assert.Equal(made.schoolId, dm.school.schoolId);
        EngineLoop.Errors.Clear(); // the login screen's own errors are the login tests' concern

        var section = ParentsArea();
        var win = section.uIWindowsCCL;
        // The window is put in add-level mode before the name is typed and added. A course is then
        // added under the new level the same way.
        win.SetModeAddLevel();
        win.uiInputFieldName.field.text = "Año 1";
        win.TouchButtonAdd();
        Assert.True(EngineLoop.RunUntil(() => dm.school.levels.Count == 1, 600));
        Assert.Equal("Año 1", dm.school.levels[0].slug); // as the server keeps it
        win.SetModeAddCourse(dm.school.levels[0]);
        win.uiInputFieldName.field.text = "Class A";
        win.TouchButtonAdd();
        Assert.True(EngineLoop.RunUntil(() => dm.school.levels[0].courses.Count == 1, 600));
        Assert.Equal("Class A", dm.school.levels[0].courses[0].slug);

        // modeDelete is static, so it is set before each confirm. The course is deleted before its
        // level.
        UIParentsSection.modeDelete = UIParentsSection.ModeDelete.COURSE;
        section.courseToDelete = dm.school.levels[0].courses[0];
        section.TouchConfirmDelete();
        Assert.True(EngineLoop.RunUntil(() => dm.school.levels[0].courses.Count == 0, 600));
        UIParentsSection.modeDelete = UIParentsSection.ModeDelete.LEVEL;
        section.levelToDelete = dm.school.levels[0];
        section.TouchConfirmDelete();
        Assert.True(EngineLoop.RunUntil(() => dm.school.levels.Count == 0, 600));
        NoException();
    }
}
