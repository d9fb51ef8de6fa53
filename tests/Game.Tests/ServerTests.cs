using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

// The game's own API classes, as DataManager holds them, against the server stand-in run in process.
public class ServerTests
{
    /// <summary>
    /// Every test reaches the game through this singleton, so the DataManager that Game last
    /// created is the one asserted on.
    /// </summary>
    static DataManager dm => DataManager.instance;

    // MainApp's DataManager object with its API components; the scene fills their references.
    static void Game()
    {
        GameHost.Fresh();
        // All API components sit on the one DataManager object, and the tests reach them through
        // DataManager fields such as dm.apiParent and dm.apiChild.
        var go = new GameObject("DataManager", typeof(DataManager), typeof(API_School), typeof(API_Parent), typeof(API_Child),
            typeof(API_Intelligence), typeof(API_Concept), typeof(API_Pet), typeof(API_Item));
        new GameObject("ViewManager", typeof(ViewManager));
        SceneFields.Fill(go);
    }

    // Starts one WFR_* coroutine and runs frames until it calls back; returns the game's code.
    // Sign-up as the register view sends it: credentials, the languages, then the personal data with the first child.
    static void SignUp(string mail, string child = "Ana Silva")
    {
        Game();
        var p = dm.apiParent;
        // Credentials come first: their answer gives dm.openUser the token whose tokenType and
        // accessToken the first test checks.
        Assert.Equal(1, GameHost.Call(done => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials(mail, "secret1"), done)));
        // The languages must be loaded before the next line, which turns the iso codes EN and ES
        // into language ids with GetLanguageIdByIsocode.
        Assert.Equal(1, GameHost.Call(done => p.WFR_GET_Languages(p.GET_Languages(), done)));
        // The first child travels in dm.childDTO rather than as an argument; the personal-data
        // call picks it up, since the child named here comes back in parent.children.
        dm.childDTO = new ChildDTO { name = child, age = 6, gender = "F", colorAvatar = "blue", primaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("EN")), secondaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("ES")), childPreferences = new List<ChildPreferenceDTO>() };
        var me = new Parent { email = mail, firstName = "Eva", lastName = "Silva", yearOfBirth = 1990, language = new Language("EN"), secondaryLanguage = new Language("ES") };
        Assert.Equal(1, GameHost.Call(done => p.WFR_PUT_Parent_Personal(p.PUT_Parent_Personal(me), done)));
    }

    [Fact]
    public void SignUpStoresTheTokenAndTheParentWithItsFirstChild()
    {
        SignUp("eva@home.test");
        Assert.Equal("Bearer", dm.openUser.token.tokenType);
        Assert.False(string.IsNullOrEmpty(dm.openUser.token.accessToken));
        Assert.Equal("Eva", dm.openUser.parent.firstName);
        Assert.Equal("EN", dm.openUser.parent.language.isoCode);
        var child = Assert.Single(dm.openUser.parent.children);
        Assert.Equal("Ana Silva", child.name);
        Assert.Equal("ES", child.secondaryLanguage.isoCode);
        // A fresh account has no subscription until an activation code is redeemed, as the
        // subscription test shows.
        Assert.False(dm.HaveSubscriptionActived());
    }

    [Fact]
    public void LogInGivesANewTokenAndTheParentWithItsChildren()
    {
        SignUp("leo@home.test", "Leo");
        string first = dm.openUser.token.accessToken;
        // Emptying openUser ensures the token and parent checked below come from the login answer,
        // not from the sign-up.
        dm.openUser = new OpenUser();
        var p = dm.apiParent;
        Assert.Equal(1, GameHost.Call(done => p.WFR_POST_Parent_Login(p.POST_Parent_Login("leo@home.test", "secret1"), done)));
        Assert.NotEqual(first, dm.openUser.token.accessToken);
        Assert.Equal("Eva", dm.openUser.parent.firstName);
        // Login leaves the children in the static API_Child.childrenParse as well.
        Assert.Equal("Leo", Assert.Single(API_Child.childrenParse).name);
    }

    [Fact]
    public void GetParentReturnsTheStoredParentWithItsChildren()
    {
        SignUp("gp@home.test", "Tom");
        int id = dm.openUser.parent.parentId;
        // Cleared so the assertions below can only pass if GET_Parent refills it from the server.
        dm.openUser.parent = new Parent();
        var p = dm.apiParent;
        Assert.Equal(1, GameHost.Call(done => p.WFR_GET_Parent(p.GET_Parent(id.ToString()), done)));
        Assert.Equal(id, dm.openUser.parent.parentId);
        Assert.Equal("gp@home.test", dm.openUser.parent.email);
        Assert.Equal("Tom", Assert.Single(dm.openUser.parent.children).name);
    }

    [Fact]
    public void AddedChildGetsAnIdAndIsListedWithTheFirst()
    {
        SignUp("add@home.test");
        var c = dm.apiChild;
        var sent = new OpenChild { name = "Bruno", age = 8, gender = "M", primaryLanguage = new Language("PT"), secondaryLanguage = new Language("EN") };
        Assert.Equal(1, GameHost.Call(done => c.WFR_POST_Child(c.POST_Child(sent, dm.openUser.parent.parentId), done)));
        Assert.Equal("Bruno", API_Child.childParse.name);
        Assert.Equal("PT", API_Child.childParse.primaryLanguage.isoCode);
        // The server assigns a new id, so the added child must not share the first child's id.
        Assert.NotEqual(dm.openUser.parent.children[0].childId, API_Child.childParse.childId);
        Assert.Equal(1, GameHost.Call(done => c.WFR_GET_Children(c.GET_Children(), done)));
        // Order matters: the sign-up child comes first, the added one after it.
        Assert.Equal(new[] { "Ana Silva", "Bruno" }, API_Child.childrenParse.ConvertAll(x => x.name));
    }

    [Fact]
    public void AdoptedPetComesBackOnTheChild()
    {
        SignUp("pet@home.test");
        new GameObject("ChildrenManager", typeof(ChildrenManager));
        // One frame lets the new ChildrenManager run its startup before the pet call.
        EngineLoop.Step();
        int child = dm.openUser.parent.children[0].childId;
        var pets = new List<OpenPet> { new OpenPet(true, 0, new OpenPetType("pet_cat_1", 2), 40, 50, 60, new List<string>()) };
        Assert.Equal(1, GameHost.Call(done => dm.apiPet.WFR_POST_Pets(dm.apiPet.POST_Pets(child, pets), done)));
        var pet = Assert.Single(API_Pet.petListParse);
        Assert.Equal("pet_cat_1", pet.petType.name);
        Assert.True(pet.petId > 0);
        Assert.Equal(40f, pet.hungry);
        // The pet call also leaves the owning child in API_Child.childParse.
        Assert.Equal(child, API_Child.childParse.childId);
    }

    [Fact]
    public void BoughtItemCostsItsPriceInCoins()
    {
        SignUp("buy@home.test");
        var c = dm.apiChild;
        var child = dm.openUser.parent.children[0];
        Assert.Equal(1, GameHost.Call(done => dm.apiItem.WFR_GET_ItemCatalogList(dm.apiItem.GET_ItemCatalogList(), done)));
        var apple = API_Item.itemCatalogListParse.Find(x => x.name == "food_all_apple");
        // API.WFRC waits on requests that have no WFR_ method of their own; the 25 coins are
        // granted first so the purchase can be paid.
        Assert.Equal(1, GameHost.Call(done => API.WFRC(c.PUT_Add_Coins(child, 25), done)));
        Assert.Equal(1, GameHost.Call(done => API.WFRC(c.PUT_Buy_Item(child, apple), done)));
        Assert.Equal(1, GameHost.Call(done => c.WFR_GET_Children(c.GET_Children(), done)));
        var bought = API_Child.childrenParse[0];
        // The balance is the grant minus the catalogue price: with a price of 5 the child keeps 25
        // - 5 = 20 coins.
        Assert.Equal(25 - (int)apple.price, bought.coins);
        Assert.Equal("food_all_apple", Assert.Single(bought.items).itemCatalog.name);
    }

    [Fact]
    public void AttemptAddsUpToTheChildsProgress()
    {
        SignUp("try@home.test");
        var child = dm.openUser.parent.children[0];
        // Three answers with two right give the performance of 2/3 asserted below; the 45 seconds
        // come back unchanged as timePlayed.
        var answers = new[] { new OpenConceptAttempt("card", "a", true), new OpenConceptAttempt("card", "b", false), new OpenConceptAttempt("card", "a", true) };
        var attempt = new OpenConceptAttemptDTO(child, "PK_LIN_letters", "EN", answers, 45, 3, DateTime.Now, true);
        Assert.Equal(1, GameHost.Call(done => dm.apiConcept.WFR_PUT_ConceptAttempt(dm.apiConcept.PUT_ConceptAttempt(attempt), done)));
        var i = dm.apiInte;
        Assert.Equal(1, GameHost.Call(done => i.WFR_GET_Child_All_Intelligences(i.GET_Child_All_Intelligences(child.childId.ToString(), "EN"), done)));
        var la = Assert.Single(i.intelligencesDataObtained.learningActivities);
        Assert.Equal("PK_LIN_letters", la.slug);
        Assert.Equal(2f / 3f, la.performance, 4);
        Assert.Equal(0.5f, la.completeness, 4);
        Assert.Equal(45, la.timePlayed);
        var lin = i.intelligencesDataObtained.intelligences.Find(x => x.slug == "LIN");
        Assert.Equal(0.5f, lin.completeness, 4);
        Assert.Equal(1, lin.learningActivityCount);
    }

    [Fact]
    public void MissingOrWrongTokenIsMappedTo41()
    {
        SignUp("tok@home.test");
        int child = dm.openUser.parent.children[0].childId;
        // Two cases: a TokenDTO left empty and a well-formed Bearer token the server never issued;
        // both must give 41 on each of the four endpoints below.
        foreach (var token in new[] { new TokenDTO(), new TokenDTO { tokenType = "Bearer", accessToken = "not-a-token" } })
        {
            dm.openUser.token = token;
            Assert.Equal(41, GameHost.Call(done => dm.apiChild.WFR_GET_Children(dm.apiChild.GET_Children(), done)));
            Assert.Equal(41, GameHost.Call(done => dm.apiPet.WFR_POST_Pets(dm.apiPet.POST_Pets(child, new List<OpenPet>()), done)));
            Assert.Equal(41, GameHost.Call(done => dm.apiInte.WFR_GET_Child_All_Intelligences(dm.apiInte.GET_Child_All_Intelligences(child.ToString(), "EN"), done)));
            Assert.Equal(41, GameHost.Call(done => dm.apiParent.WFR_POST_Parent(dm.apiParent.POST_Parent(dm.openUser.parent), done)));
        }
    }

    [Fact]
    public void LoginAndSignUpErrorsKeepTheirCodes()
    {
        SignUp("twice@home.test");
        var p = dm.apiParent;
        // Each failure keeps its own code: 404 for an unknown mail, 401 for a wrong password, 22
        // for a second credentials call with a mail already registered.
        Assert.Equal(404, GameHost.Call(done => p.WFR_POST_Parent_Login(p.POST_Parent_Login("nobody@home.test", "secret1"), done)));
        Assert.Equal(401, GameHost.Call(done => p.WFR_POST_Parent_Login(p.POST_Parent_Login("twice@home.test", "wrong"), done)));
        Assert.Equal(22, GameHost.Call(done => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials("twice@home.test", "other1"), done)));
    }

    [Fact]
    public void SubscriptionIsActiveOnlyWithACodeOrReceiptTheServerRegistered()
    {
        SignUp("code@home.test");
        var p = dm.apiParent;
        int Send(string receipt, string source) => GameHost.Call(done => p.WFR_PUT_Parent_Signup_Subscription(p.PUT_Parent_Signup_Subscription(
            new ParentSubscriptionDTO { email = "code@home.test", receiptData = receipt, source = source, renewalType = "monthly" }), done));
        // Active fetches the parent again first, so the subscription state checked is the one the
        // server returns.
        bool Active() => GameHost.Call(done => p.WFR_GET_Parent(p.GET_Parent(dm.openUser.parent.parentId.ToString()), done)) == 1 && dm.HaveSubscriptionActived();

        // selectMethodCode picks the payment route: false sends a store receipt, which gives 0
        // here, and true sends an activation code.
        DataManager.selectMethodCode = false;
        Assert.Equal(0, Send("store-receipt-1", "android"));
        DataManager.selectMethodCode = true;
        // A code the server never registered gives 11 and leaves the subscription inactive.
        Assert.Equal(11, Send("UNKNOWN-1", DataManager.ACTIVATION_CODE));
        Assert.False(Active());

        GameHost.Server.RegisterActivationCode("SRV-TEST-7");
        Assert.Equal(1, Send("SRV-TEST-7", DataManager.ACTIVATION_CODE));
        Assert.True(Active());
        // A code already redeemed gives 10 the second time.
        Assert.Equal(10, Send("SRV-TEST-7", DataManager.ACTIVATION_CODE));
        // The flag is static and outlives this test, so it is set back to false for the tests that
        // follow.
        DataManager.selectMethodCode = false;
    }
}
