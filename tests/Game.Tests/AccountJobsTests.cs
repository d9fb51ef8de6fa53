using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// Account jobs (J1-J10) and the start, from the Player's start through the game's own classes; the test calls
// the handler a scene's button would call.
public class AccountJobsTests
{
    static DataManager Dm => DataManager.instance;
    static LsuManager Lsu => LsuManager.instance;
    static string Scene => SceneManager.GetActiveScene().name;

    // The game's static state that outlives a scene, back to a new process's.
    static void Clean()
    {
        typeof(DataManager).GetField("firstTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        DataManager.baseI18NLoaded = false;
        DataManager.OPEN_CHILD_SET_APP = DataManager.SCHOOL_LEVEL_SET_APP = DataManager.SCHOOL_COURSE_SET_APP = null;
        VideoIntro.lastVideoId = null;
        LsuManager.currentFrom = LsuManager.GO_LS_FROM.Normal;
        DataManager.schoolMode = false;
        DataManager.selectMethodCode = DataManager.selectMethodSubscription = false;
        IAPManager.m_StoreController = null;
        TestStore.Paid = false;
        UIButtonSubscriptionDH.planSelected = planMode.Monthly;
    }

    static bool Offered() => Scene == "LoginSignUpAccount" && Lsu != null && Lsu.lsuView.currentModeView == LsuView.modeView.BUY_SUBSCRIPTION;

    // A first start, up to the login screen offering the subscription.
    static void FirstRun()
    {
        Clean();
        GameHost.StartGame();
        Reach(Offered, 3000);
    }

    static void Reach(Func<bool> done, int frames)
    {
        Assert.True(EngineLoop.RunUntil(done, frames), Scene + "\n" + string.Join("\n", EngineLoop.Errors));
    }

    // The next start of the game on the same device (same data folder).
    static void Restart()
    {
        EngineLoop.Reset();
        Clean();
        Player.Program.Start(GameHost.Server.Url);
    }

    static int Call(Func<Action<int>, IEnumerator> wfr)
    {
        int code = -1;
        Dm.StartCoroutine(wfr(c => code = c));
        Assert.True(EngineLoop.RunUntil(() => code != -1, 600));
        return code;
    }

    // An account made through the server's own endpoints by the game's API classes (credentials, then the parent).
    static void Account(string mail)
    {
        var p = Dm.apiParent;
        Assert.Equal(1, Call(done => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials(mail, "secret1"), done)));
        Assert.Equal(1, Call(done => p.WFR_GET_Languages(p.GET_Languages(), done)));
        Dm.childDTO = new ChildDTO { name = "Ana", age = 6, gender = "F", colorAvatar = "16CC92", primaryLanguage = new LanguageDTO(Dm.GetLanguageIdByIsocode("EN")), secondaryLanguage = new LanguageDTO(Dm.GetLanguageIdByIsocode("ES")), childPreferences = new System.Collections.Generic.List<ChildPreferenceDTO>() };
        var me = new Parent { email = mail, firstName = "Eva", lastName = "Silva", yearOfBirth = 1990, language = new Language("EN"), secondaryLanguage = new Language("ES") };
        Assert.Equal(1, Call(done => p.WFR_PUT_Parent_Personal(p.PUT_Parent_Personal(me), done)));
    }

    static void Subscribe(string mail, string receipt)
    {
        GameHost.Server.RegisterReceipt(receipt);
        var p = Dm.apiParent;
        var subs = new ParentSubscriptionDTO { email = mail, receiptData = receipt, source = "android", renewalType = "monthly" };
        Assert.Equal(1, Call(done => p.WFR_PUT_Parent_Signup_Subscription(p.PUT_Parent_Signup_Subscription(subs), done)));
    }

    // The login view's fields typed and Continue touched, as the scene's listeners call them.
    static void LogIn(string mail, string password)
    {
        Lsu.lsuLogin.TouchSingIn();
        Lsu.lsuLogin.inputLoginEmail.field.text = mail;
        Lsu.lsuLogin.ReviewLoginEmail();
        Lsu.lsuLogin.inputLoginPassword.field.text = password;
        Lsu.lsuLogin.ReviewLoginPassword();
        Lsu.lsuLogin.TouchButtonLoginAccount();
    }

    [Fact]
    public void J1_FirstRunPlaysTheVideosThenTheLoginScreenOffersTheSubscription()
    {
        FirstRun();
        Assert.Equal(1, PlayerPrefs.GetInt("DH_FIRST_OPEN"));
        Assert.Equal(1, PlayerPrefs.GetInt("DH_VIDEO_DISPLAYED"));
        Assert.Equal(1, PlayerPrefs.GetInt("DH_VIDEO_FINISH"));
        Assert.False(Dm.UserLogged());
        Assert.Equal(0, Lsu.lsuView.indexViewSubscription);
    }

    [Fact]
    public void Start_LoggedParentWithSubscriptionOnTheServerReachesTheHousesMenu()
    {
        FirstRun();
        Account("subs@home.test");
        Subscribe("subs@home.test", "receipt-start-1");
        Assert.Equal(1, Call(done => Dm.apiParent.WFR_GET_Parent(Dm.apiParent.GET_Parent(Dm.openUser.parent.parentId.ToString()), done)));
        Dm.SetUserLogged(true);
        Dm.SaveOpenUserData();
        Restart();
        Reach(() => Scene == "MenuHouses", 3000);
        Assert.True(Dm.HaveSubscriptionActived());
        Assert.Equal("subs@home.test", Dm.openUser.parent.email);
    }

    [Fact]
    public void Start_LoggedParentWithoutSubscriptionIsOfferedIt()
    {
        FirstRun();
        Account("nosubs@home.test");
        Dm.SetUserLogged(true);
        Dm.SaveOpenUserData();
        Restart();
        Reach(Offered, 3000);
        Assert.Equal("nosubs@home.test", Dm.openUser.parent.email);
        Assert.False(Dm.HaveSubscriptionActived());
    }

    [Fact]
    public void J3_GatePassesAdultsOnlyThenShowsTheStorePrices()
    {
        FirstRun();
        var gate = Lsu.lsuSubscription.accessMatrix;
        SceneFields.FillLists(gate.gameObject, 4);
        int year = DateTime.Now.Year;
        foreach (int bad in new[] { year - 10, year - 100 })
        {
            foreach (char d in bad.ToString()) gate.AddNumber(d - '0');
            Lsu.lsuSubscription.TouchButtonContinueNumberAccess();
            Assert.Equal(0, Lsu.lsuView.indexViewSubscription);
        }
        foreach (char d in (year - 30).ToString()) gate.AddNumber(d - '0');
        Lsu.lsuSubscription.TouchButtonContinueNumberAccess();
        Assert.Equal(1, Lsu.lsuView.indexViewSubscription);
        Assert.Equal("4.99 USD", Lsu.lsuSubscription.plansModeDH[0].textNumberPrice.text);
        Assert.Equal("39.99 USD", Lsu.lsuSubscription.plansModeDH[1].textNumberPrice.text);
    }

    [Fact]
    public void J3_UnpaidStoreTakesTheProblemPathAndStoresNoReceipt()
    {
        FirstRun();
        Lsu.lsuSubscription.TouchButtonStartYourFreeTrialSubscriptionDH();
        Assert.True(EngineLoop.RunUntil(() => !IAPManager.instance.m_PurchaseInProgress, 60));
        EngineLoop.Step();
        Assert.Equal("", PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RECEIPT_DATA));
        Assert.Equal(CloudMsgGeneral.general_was_a_error.ToString(), UICloudMessages.lastMsg);
    }

    [Fact]
    public void J3_PaidPurchaseStoresTheReceiptAndGoesOnToSignUp()
    {
        FirstRun();
        TestStore.Paid = true;
        try
        {
            UIButtonSubscriptionDH.planSelected = planMode.Annually;
            Lsu.lsuSubscription.TouchButtonStartYourFreeTrialSubscriptionDH();
            Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RECEIPT_DATA) != "", 60));
        }
        finally { TestStore.Paid = false; }
        Assert.Contains("TransactionID", PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RECEIPT_DATA));
        Assert.Equal("annually", PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RENEWAL_TYPE));
        Assert.Equal(IAPManager.productIDSubsAnually, PlayerPrefs.GetString(DataManager.SUBSCRIPTION_PRODUCT_ID));
        Assert.Equal(LsuView.modeView.SIGN_UP, Lsu.lsuView.currentModeView);
        Assert.Equal(1, Lsu.lsuView.indexView);
    }

    [Fact]
    public void J6_LogInWithAnActiveSubscriptionGoesToTheHousesMenu()
    {
        FirstRun();
        Account("login@home.test");
        Subscribe("login@home.test", "receipt-login-1");
        LogIn("login@home.test", "secret1");
        Reach(() => Scene == "MenuHouses", 3000);
        Assert.True(Dm.UserLogged());
        Assert.Equal("Ana", Assert.Single(Dm.openUser.parent.children).name);
    }

    [Fact]
    public void J6_WrongPasswordOrUnknownMailStaysOnTheLoginView()
    {
        FirstRun();
        Account("wrong@home.test");
        foreach (var mail in new[] { "wrong@home.test", "nobody@home.test" })
        {
            LogIn(mail, "secret2");
            Assert.True(EngineLoop.RunUntil(() => UICloudMessages.lastMsg == CloudMsgGeneral.general_incorrect_data_try_again.ToString(), 600));
            UICloudMessages.lastMsg = null;
        }
        Assert.Equal("LoginSignUpAccount", Scene);
    }

    [Fact]
    public void J8_FreeModeOpensTheHousesMenuAsAGuest()
    {
        FirstRun();
        Lsu.lsuFreeMode.TouchButtonX();
        Assert.True(EngineLoop.RunUntil(() => Scene == "MenuHouses", 600));
        EngineLoop.Run(120);
        Assert.True(Dm.InFreeMode());
        Assert.Equal("Albert Einstein", Assert.Single(Dm.openUser.parent.children).name);
        Assert.Null(Dm.openUser.token);
    }
}
