/*
 * Drives the game's account flows end to end. Each test starts the game, steps frames through
 * EngineLoop until a condition holds, and calls the same touch handlers the scenes' buttons call.
 * Helpers set up server state through the game's own API classes, each call wrapped in
 * GameHost.Call and expected to return 1. Clean resets static fields that would otherwise carry
 * over between tests, and every start here goes through it. EngineLoop.Reset followed by Clean and
 * a new Player.Program.Start stands for quitting and reopening on the same device.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// Account jobs and the start, from the Player's start through the game's own classes; the test calls
// the handler a scene's button would call.
public class AccountJobsTests : IDisposable
{
    // The recovery link's state would outlive the test.
    public void Dispose()
    {
        // xUnit makes a new instance for each test and disposes it afterwards, so these two are
        // cleared even when the test's assertions throw.
        DeepLinkHandler.tokenRecovery = null;
        DeepLinkHandler.isChangingPassword = false;
    }

    /// <summary>
    /// These are read again on every use, so after a restart or scene load each use gets the
    /// instance current at that moment.
    /// </summary>
    static DataManager Dm => DataManager.instance;
    static LsuManager Lsu => LsuManager.instance;
    static string Scene => SceneManager.GetActiveScene().name;

    // The game's static state that outlives a scene, back to a new process's.
    static void Clean()
    {
        // firstTime is not public, so it is set through reflection; if the name were wrong,
        // GetField would return null and SetValue would throw.
        typeof(DataManager).GetField("firstTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        DataManager.baseI18NLoaded = false;
        // A chained assignment: all three fields end up null.
        DataManager.OPEN_CHILD_SET_APP = DataManager.SCHOOL_LEVEL_SET_APP = DataManager.SCHOOL_COURSE_SET_APP = null;
        VideoIntro.lastVideoId = null;
        LsuManager.currentFrom = LsuManager.GO_LS_FROM.Normal;
        DataManager.schoolMode = false;
        DataManager.selectMethodCode = DataManager.selectMethodSubscription = false;
        IAPManager.m_StoreController = null;
        // Paid starts false, and only PaidPurchase turns it on, and only for the length of its
        // call.
        TestStore.Paid = false;
        TestStore.ReceiptIssued = null;
        // Clearing lastMsg means a Reach that waits on a message can only be satisfied by one
        // shown during this test.
        UICloudMessages.lastMsg = DeepLinkHandler.tokenRecovery = null;
        DeepLinkHandler.isChangingPassword = false;
        UIButtonSubscriptionDH.planSelected = planMode.Monthly;
    }

    /// <summary>
    /// Lsu is checked for null before lsuView because the login manager does not exist while
    /// earlier scenes, such as the intro videos, are running.
    /// </summary>
    static bool Offered() => Scene == "LoginSignUpAccount" && Lsu != null && Lsu.lsuView.currentModeView == LsuView.modeView.BUY_SUBSCRIPTION;

    // A first start, up to the login screen offering the subscription.
    internal static void FirstRun()
    {
        Clean();
        GameHost.StartGame();
        // 3000 frames is the budget for the whole first start, from the videos to the subscription
        // offer.
        Reach(Offered, 3000);
    }

    /// <summary>
    /// RunUntil returns false when done is still false after the given number of frames; the
    /// message then gives the active scene and every logged error, which shows where the run
    /// stopped.
    /// </summary>
    static void Reach(Func<bool> done, int frames) => Assert.True(EngineLoop.RunUntil(done, frames), Scene + "\n" + string.Join("\n", EngineLoop.Errors));

    // A click as the event system delivers it: an exception in the handler is logged and the screen goes on.
    static void Touch(Action handler)
    {
        // Only the sign-up test's parent-details Continue goes through this; any other handler
        // that throws fails the test directly.
        try { handler(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    // The parent as the server now holds it (GET /parent), into the game's session.
    internal static void FromServer() => Assert.Equal(1, GameHost.Call(done => Dm.apiParent.WFR_GET_Parent(Dm.apiParent.GET_Parent(Dm.openUser.parent.parentId.ToString()), done)));

    // An account made through the server's own endpoints by the game's API classes (credentials, then the parent).
    static void Account(string mail)
    {
        var p = Dm.apiParent;
        // Credentials come first; the later calls act on the parent that this call creates.
        Assert.Equal(1, GameHost.Call(done => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials(mail, "secret1"), done)));
        // The languages are fetched before GetLanguageIdByIsocode is called for the child's EN and
        // ES.
        Assert.Equal(1, GameHost.Call(done => p.WFR_GET_Languages(p.GET_Languages(), done)));
        // The child is set on DataManager rather than passed to a call. Later tests find Ana, aged
        // 6, as the parent's only child, so she reaches the server together with the personal
        // data.
        Dm.childDTO = new ChildDTO { name = "Ana", age = 6, gender = "F", colorAvatar = "16CC92", primaryLanguage = new LanguageDTO(Dm.GetLanguageIdByIsocode("EN")), secondaryLanguage = new LanguageDTO(Dm.GetLanguageIdByIsocode("ES")), childPreferences = new System.Collections.Generic.List<ChildPreferenceDTO>() };
        var me = new Parent { email = mail, firstName = "Eva", lastName = "Silva", yearOfBirth = 1990, language = new Language("EN"), secondaryLanguage = new Language("ES") };
        Assert.Equal(1, GameHost.Call(done => p.WFR_PUT_Parent_Personal(p.PUT_Parent_Personal(me), done)));
    }

    // A store receipt the server knows, sent for the parent as the game sends it.
    internal static void Subscribe(string mail)
    {
        // The same "receipt-" + mail string is registered first and then sent, so the server
        // already knows the receipt when the PUT arrives.
        GameHost.Server.RegisterReceipt("receipt-" + mail);
        var subs = new ParentSubscriptionDTO { email = mail, receiptData = "receipt-" + mail, source = "android", renewalType = "monthly" };
        Assert.Equal(1, GameHost.Call(done => Dm.apiParent.WFR_PUT_Parent_Signup_Subscription(Dm.apiParent.PUT_Parent_Signup_Subscription(subs), done)));
    }

    // A purchase with the store paid: it answers on a later frame with a receipt the game stores.
    static void PaidPurchase(Action buy)
    {
        // The finally block turns Paid off even when Reach fails, so a later purchase in the same
        // process is not paid.
        TestStore.Paid = true;
        try
        {
            buy();
            // PlayerPrefs.GetString returns "" for a missing key, so this waits up to 60 frames
            // for the store's receipt to be saved.
            Reach(() => PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RECEIPT_DATA) != "", 60);
        }
        finally { TestStore.Paid = false; }
    }

    // The login view's fields typed and Continue touched, as the scene's listeners call them.
    internal static void LogIn(string mail, string password)
    {
        var login = Lsu.lsuLogin;
        // TouchSingIn opens the login view first; each Review call then runs the check the field's
        // listener would run after typing.
        login.TouchSingIn();
        login.inputLoginEmail.field.text = mail; login.ReviewLoginEmail();
        login.inputLoginPassword.field.text = password; login.ReviewLoginPassword();
        login.TouchButtonLoginAccount();
    }

    [Fact]
    public void FirstRunPlaysTheVideosThenTheLoginScreenOffersTheSubscription()
    {
        FirstRun();
        Assert.Equal(1, PlayerPrefs.GetInt("DH_FIRST_OPEN"));
        Assert.Equal(1, PlayerPrefs.GetInt("DH_VIDEO_DISPLAYED"));
        Assert.Equal(1, PlayerPrefs.GetInt("DH_VIDEO_FINISH"));
        Assert.False(Dm.UserLogged());
        // 0 is the subscription view before the parents' gate has been passed; the gate test shows
        // it turning into 1 once the gate accepts.
        Assert.Equal(0, Lsu.lsuView.indexViewSubscription);
    }

    // A parent logged in on this device (session saved), with or without a subscription on the server, saved as subscribed
    // when asked; then the next start.
    static void LoggedParentStartsAgain(string mail, bool subscribed, bool savedSubscribed = false)
    {
        FirstRun();
        Account(mail);
        if (subscribed) Subscribe(mail);
        // FromServer loads the server's parent into the session, so the saved data holds what the
        // server has. The only exception is the "active" override on the next line, which makes
        // the device and the server disagree.
        FromServer();
        if (savedSubscribed) Dm.openUser.parent.subscription.type = "active";
        Dm.SetUserLogged(true);
        // The session is saved only after SetUserLogged(true), so the next start finds a logged
        // parent.
        Dm.SaveOpenUserData();
        // The next start on the same device (same data folder).
        EngineLoop.Reset();
        Clean();
        // PlayerPrefs and the saved user data are not cleared, so this start sees the logged
        // session written above.
        Player.Program.Start(GameHost.Server.Url);
    }

    [Fact]
    public void Start_LoggedParentWithSubscriptionOnTheServerReachesTheHousesMenu()
    {
        LoggedParentStartsAgain("subs@account.test", true);
        Reach(() => Scene == "MenuHouses", 3000);
        Assert.True(Dm.HaveSubscriptionActived());
        Assert.Equal("subs@account.test", Dm.openUser.parent.email);
    }

    [Fact]
    public void Start_LoggedParentWithoutSubscriptionIsOfferedIt()
    {
        LoggedParentStartsAgain("nosubs@account.test", false);
        Reach(Offered, 3000);
        Assert.Equal("nosubs@account.test", Dm.openUser.parent.email);
        Assert.False(Dm.HaveSubscriptionActived());
    }

    // A parents' gate: the digit buttons of the birth year of someone that old, then its Continue.
    internal static void Gate(UIButtonNumberAccessMatrix gate, int age, Action touchContinue)
    {
        // The birth year is DateTime.Now.Year - age. Each of its digits is added as an int,
        // because d - '0' turns the character '7' into 7.
        foreach (char d in (DateTime.Now.Year - age).ToString()) gate.AddNumber(d - '0');
        touchContinue();
    }

    [Fact]
    public void GatePassesAdultsOnlyThenShowsTheStorePrices()
    {
        FirstRun();
        // A 10-year-old and a 100-year-old are both refused, and the view stays at 0. The age-30
        // entry right after is accepted and moves the view to 1.
        foreach (int age in new[] { 10, 100 })
        {
            Gate(Lsu.lsuSubscription.accessMatrix, age, Lsu.lsuSubscription.TouchButtonContinueNumberAccess);
            Assert.Equal(0, Lsu.lsuView.indexViewSubscription);
        }
        Gate(Lsu.lsuSubscription.accessMatrix, 30, Lsu.lsuSubscription.TouchButtonContinueNumberAccess);
        Assert.Equal(1, Lsu.lsuView.indexViewSubscription);
        // Both prices come from the test store, in plan order: 0 is monthly, 1 is yearly.
        Assert.Equal("4.99 USD", Lsu.lsuSubscription.plansModeDH[0].textNumberPrice.text);
        Assert.Equal("39.99 USD", Lsu.lsuSubscription.plansModeDH[1].textNumberPrice.text);
    }

    [Fact]
    public void UnpaidStoreTakesTheProblemPathAndStoresNoReceipt()
    {
        FirstRun();
        // Paid is false here, so the store does not complete the purchase.
        Lsu.lsuSubscription.TouchButtonStartYourFreeTrialSubscriptionDH();
        Reach(() => !IAPManager.instance.m_PurchaseInProgress, 60);
        // Reach stops on the frame where the purchase ends; one more Step runs the following frame
        // before the receipt and the message are checked.
        EngineLoop.Step();
        Assert.Equal("", PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RECEIPT_DATA));
        // No receipt was stored, and the general error message is the last one shown.
        Assert.Equal(CloudMsgGeneral.general_was_a_error.ToString(), UICloudMessages.lastMsg);
    }

    // A parent with a subscription logged in on the login view, in the houses menu.
    internal static void LoggedIn(string mail)
    {
        FirstRun();
        Account(mail);
        Subscribe(mail);
        // The account has a registered receipt, so the login reaches the houses menu instead of
        // the subscription offer.
        LogIn(mail, "secret1");
        Reach(() => Scene == "MenuHouses", 3000);
    }

    [Fact]
    public void LogInWithAnActiveSubscriptionGoesToTheHousesMenu()
    {
        LoggedIn("login@account.test");
        Assert.True(Dm.UserLogged());
        var ana = Assert.Single(Dm.openUser.parent.children);
        Assert.Equal("Ana", ana.name);
        // Assert.Same checks that the parent's only child and the current open child are one and
        // the same object.
        Assert.Same(ana, ChildrenManager.instance.currentOpenChild);
    }

    [Fact]
    public void WrongPasswordOrUnknownMailStaysOnTheLoginView()
    {
        FirstRun();
        // Only wrong@ gets an account, and its password is secret1, so both logins below, with
        // secret2, must fail.
        Account("wrong@account.test");
        foreach (var mail in new[] { "wrong@account.test", "nobody@account.test" })
        {
            LogIn(mail, "secret2");
            Reach(() => UICloudMessages.lastMsg == CloudMsgGeneral.general_incorrect_data_try_again.ToString(), 600);
            // lastMsg is cleared so that the second mail's Reach cannot pass on the first mail's
            // message.
            UICloudMessages.lastMsg = null;
        }
        Assert.Equal("LoginSignUpAccount", Scene);
    }

    [Fact]
    public void FreeModeOpensTheHousesMenuAsAGuestWithNoServerCallAlsoAtTheNextStart()
    {
        FirstRun();
        Lsu.lsuFreeMode.TouchButtonX();
        Reach(() => Scene == "MenuHouses", 600);
        // Quit at once; the next start on the same device. From here any call of the game's API goes to an address
        // the server does not know and is logged as failed.
        EngineLoop.Reset();
        Clean();
        // The suffix points the API at an address the server does not know, so any request the
        // game sends is logged as failed.
        Player.Program.Start(GameHost.Server.Url + "/no-call-expected");
        Reach(Offered, 3000);
        Lsu.lsuFreeMode.TouchFreeMode();
        Reach(() => Scene == "MenuHouses", 600);
        // 300 more frames give any delayed request time to appear in Errors before the checks.
        EngineLoop.Run(300);
        Assert.True(Dm.InFreeMode());
        // The free-mode child's name comes from the game itself; no server is involved.
        Assert.Equal("Albert Einstein", Assert.Single(Dm.openUser.parent.children).name);
        Assert.Equal("", Dm.openUser.token.accessToken);
        Assert.DoesNotContain(EngineLoop.Errors, e => e.StartsWith("Exception") || e.Contains("DIC NULL"));
        Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("sending request") || e.Contains("<api>"));
    }

    [Fact]
    public void StoredCountryOffersTheOperatorsPhoneSubscriptionAndTheListChangesIt()
    {
        Clean();
        // GameHost.Fresh is used in place of FirstRun, so COUNTRY can be stored before the game
        // reads it at start.
        GameHost.Fresh();
        PlayerPrefs.SetString("COUNTRY", "NO");
        Player.Program.Start(GameHost.Server.Url);
        Reach(Offered, 3000);
        Assert.Equal("NO", DataManager.COUNTRY_APP);
        Assert.True(Lsu.lsuSubscription.rectButtonSubscribePhone.gameObject.activeSelf);
        Lsu.lsuCountry.TouchSubscribeCountry();
        // Exactly one URL is opened, and it contains the operator path for the stored country
        // code.
        Assert.Contains("operator_no", Assert.Single(EngineLoop.OpenedURLs));
        // The country list, the stored country chosen; the parent picks another.
        Lsu.lsuCountry.TouchNameCountry();
        var list = ViewManager.instance.uIWindowsCountrySelector;
        // The list is opened once before the loop and twice inside it. The next assert checks that
        // its options still equal listHandler, so reopening does not add the names again.
        for (int i = 0; i < 2; i++) { list.TouchContainer(); Lsu.lsuCountry.TouchNameCountry(); } // opened three times
        Assert.Equal(list.listHandler, list.dropdown.options.ConvertAll(o => o.text));
        Assert.Equal("Norway", list.dropdown.options[list.dropdown.value].text);
        // The dropdown's index comes from listHandler, which the assert above shows matches the
        // options in order. DropdownChangeIndex is then called with it, as the dropdown's change
        // listener would call it.
        list.dropdown.value = list.listHandler.IndexOf("Iraq");
        list.DropdownChangeIndex(list.dropdown.value);
        list.TouchButtonContinue();
        Assert.Equal("IQ", PlayerPrefs.GetString("COUNTRY"));
        // Continue saves the new code and leaves for MainApp within 60 frames.
        Reach(() => Scene == "MainApp", 60);
    }

    // The buy window a logged parent with an expired subscription sees after logging in.
    static UIWindowsBuySubscription ExpiredParentSeesTheBuyWindow(string mail)
    {
        FirstRun();
        Account(mail);
        // The expired state is set only in the local session, not on the server, before
        // GoToPlayAnim checks it.
        Dm.openUser.parent.subscription.type = "expired";
        Lsu.lsuView.GoToPlayAnim();
        // An alpha of 1 on the advice container means the buy window is showing.
        Assert.Equal(1f, ViewManager.instance.contWindowsAdviceBuySubscription.alpha);
        return ViewManager.instance.uIWindowsBuySubscription;
    }

    static void TypeCode(UIWindowsBuySubscription window, string code)
    {
        window.TouchCode();
        // The field is emptied first, and ReviewSerial runs after each character as the input
        // listener would. For example, "abcdefghi" typed this way ends as "ABC-DEF-GHI".
        window.inputSerial.text = "";
        foreach (char c in code)
        {
            window.inputSerial.text += c;
            window.ReviewSerial(window.inputSerial);
        }
    }

    [Fact]
    public void ActivationCodeRenewsTheSubscriptionAndTheGameStartsAgainInTheHousesMenu()
    {
        var window = ExpiredParentSeesTheBuyWindow("code@account.test");
        // The code is registered only once the window is open, but before anything is typed or
        // sent.
        GameHost.Server.RegisterActivationCode("ABC-DEF-GHI");
        TypeCode(window, "abcdefghi");
        Assert.Equal("ABC-DEF-GHI", window.inputSerial.text);
        window.TouchButtonContinueCode();
        Reach(() => Scene == "MenuHouses", 3000);
        // The subscription's source says it came from a code, not from a store.
        Assert.Equal("activation_code", Dm.openUser.parent.subscription.source);
        Assert.True(Dm.HaveSubscriptionActived());
    }

    [Fact]
    public void UnknownCodeIsRefusedAndTheParentStaysUnsubscribed()
    {
        var window = ExpiredParentSeesTheBuyWindow("nocode@account.test");
        TypeCode(window, "zzzyyyxxx");
        window.TouchButtonContinueCode();
        Reach(() => window.textAdviceCode.text != "", 600);
        Assert.Equal(Dm.GetTextUI("ui_code_not_exist"), window.textAdviceCode.text);
        Assert.Equal(200, Dm.HaveSubscriptionActivedCodeNumber());
    }

    [Fact]
    public void ParentWhoseSubscriptionEndedBuysFromTheWindowAtTheNextStartAndPlays()
    {
        // Saved on the device as subscribed, no longer so on the server: the start's synchronisation offers the window.
        LoggedParentStartsAgain("renew@account.test", false, true);
        // The window is shown in MainApp once the start's synchronisation has found the
        // subscription ended. Its price being set marks the store's products as loaded.
        Reach(() => ViewManager.instance.uIWindowsBuySubscription.plansModeDH[0].textNumberPrice.text == "4.99 USD", 3000);
        Assert.Equal("MainApp", Scene);
        // From here on, each receipt the test store issues is also registered on the server, so
        // the server accepts it when the game sends it.
        TestStore.ReceiptIssued = GameHost.Server.RegisterReceipt; // the server checks receipts with the store
        PaidPurchase(ViewManager.instance.BuyNewSubscription);
        Reach(() => Scene == "MenuHouses", 3000);
        // The session is reloaded from the server, so the checks below test what the server holds.
        FromServer();
        Assert.True(Dm.HaveSubscriptionActived());
        Assert.Equal("android", Dm.openUser.parent.subscription.source);
    }

    [Fact]
    public void NotBuyingLogsOutToTheLoginScreen()
    {
        ExpiredParentSeesTheBuyWindow("later@account.test");
        ViewManager.instance.MakeLogoutAfterNotBuy();
        // The buy window is hidden before the logout takes the game back through Loader to the
        // login screen.
        Assert.Equal(0f, ViewManager.instance.contWindowsAdviceBuySubscription.alpha);
        Assert.False(Dm.UserLogged());
        Reach(() => Scene == "Loader", 10);
        Reach(Offered, 3000);
    }

    [Fact]
    public void ParentSignsUpThroughTheViewsAndPlays()
    {
        FirstRun();
        // The store gate with the store paid, the yearly plan touched, then the monthly one: PurchaseDone keeps the receipt keys, then
        // sign-up opens at the email view.
        Gate(Lsu.lsuSubscription.accessMatrix, 30, Lsu.lsuSubscription.TouchButtonContinueNumberAccess);
        // Yearly is touched, then monthly; the last plan touched is the one bought, which the
        // asserts on the renewal type and product id confirm.
        Lsu.lsuSubscription.plansModeDH[1].TouchButtonPlanMode();
        Lsu.lsuSubscription.plansModeDH[0].TouchButtonPlanMode();
        PaidPurchase(Lsu.lsuSubscription.TouchButtonStartYourFreeTrialSubscriptionDH);
        Assert.Equal("monthly", PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RENEWAL_TYPE));
        Assert.Equal(IAPManager.productIDSubsMonthly, PlayerPrefs.GetString(DataManager.SUBSCRIPTION_PRODUCT_ID));
        Assert.Equal(LsuView.modeView.SIGN_UP, Lsu.lsuView.currentModeView);
        Assert.Equal(1, Lsu.lsuView.indexView);
        // The receipt the purchase stored is registered on the server, so the sign-up that sends
        // it is accepted.
        GameHost.Server.RegisterReceipt(PlayerPrefs.GetString(DataManager.SUBSCRIPTION_RECEIPT_DATA));
        var r = Lsu.lsuRegister;
        r.inputEmail.field.text = r.inputEmailConfirm.field.text = "new@account.test";
        r.inputPassword.field.text = "secret1";
        r.ReviewEmail(); r.ReviewEmailConfirm(); r.ReviewPassword();
        r.TouchButtonContinue();
        Reach(() => Lsu.lsuView.indexView == 2, 600);
        r.inputFirstNameParent.field.text = "Eva"; r.ReviewFirstNameParent();
        r.inputLastNameParent.field.text = "Silva"; r.ReviewLastNameParent();
        r.inputDateParent.field.text = "1990"; r.ReviewDateParent();
        Touch(r.TouchButtonContinue);
        // Index 3 of the native-language options is Portuguese, and choosing it switches
        // DataManager.lang to PT.
        Lsu.lsuLanguage.languageOptionsNative[3].TouchLanguageOption(); // Portuguese spoken: the UI changes to it
        Assert.Equal(DataManager.LANGUAGE.PT, DataManager.lang);
        r.TouchButtonContinue();
        Assert.Equal(4, Lsu.lsuView.indexView);
        r.inputNameChild.field.text = "Ana"; r.ReviewNameChild();
        // Age option 3 is the one that gives the age of 6 asserted at the end.
        r.ageOptions[3].Touch();
        r.TouchButtonContinue();
        Array.Find(UnityEngine.Object.FindObjectsOfType<UIGoalIntelligenceOption>(), g => g.slugIntelligence == SlugIntelligences.MAT).Touch();
        r.TouchButtonContinue();
        Assert.Equal(6, Lsu.lsuView.indexView);
        r.TouchButtonContinue();
        // The view moves from 6 to 7 only after a server round trip, so this waits instead of
        // asserting at once.
        Reach(() => Lsu.lsuView.indexView == 7, 600);
        r.TouchButtonContinue();
        Reach(() => Scene == "MenuHouses", 3000);
        Assert.True(Dm.UserLogged());
        Assert.Equal("Ana", Assert.Single(Dm.openUser.parent.children).name);
        FromServer();
        Assert.True(Dm.HaveSubscriptionActived());
        Assert.Equal(1990, Dm.openUser.parent.yearOfBirth);
        Assert.Equal("PT", Dm.openUser.parent.language.isoCode);
        var ana = Assert.Single(Dm.openUser.parent.children);
        Assert.Equal(6, ana.age);
        Assert.Equal("MAT", Assert.Single(ana.childPreferences).intelligence.slug);
    }

    [Fact]
    public void ExistingAccountIsNotCreatedAgain()
    {
        FirstRun();
        Account("twice@account.test");
        // The sign-up email view is reached directly by setting the mode and index and moving one
        // view forward, skipping the store gate.
        Lsu.lsuView.currentModeView = LsuView.modeView.SIGN_UP;
        Lsu.lsuView.indexView = 0;
        Lsu.lsuView.MoveForwardView();
        var r = Lsu.lsuRegister;
        r.inputEmail.field.text = r.inputEmailConfirm.field.text = "twice@account.test";
        r.inputPassword.field.text = "secret1";
        r.TouchButtonContinue();
        Reach(() => UICloudMessages.lastMsg == CloudMsgSignUp.sign_up_companion_account_ready_created.ToString(), 600);
        // The refusal leaves the view on the email step, index 1.
        Assert.Equal(1, Lsu.lsuView.indexView);
    }

    [Fact]
    public void RecoverPasswordRefusesABadLinkAndTheMailedLinkSetsTheNewPassword()
    {
        FirstRun();
        // The address contains a plus sign; it has to survive both the mail and the link.
        Account("forgot+kid@account.test");
        Subscribe("forgot+kid@account.test");
        var login = Lsu.lsuLogin;
        login.TouchSingIn();
        login.TouchForgetPassword();
        login.inputLoginEmailRecover.field.text = "forgot+kid@account.test";
        login.ReviewLoginEmailRecover();
        login.TouchButtonLoginSendEmailRecover();
        Reach(() => Lsu.lsuView.indexView == 3, 600);
        Assert.Equal(CloudMsgLogin.login_done_review_email.ToString(), UICloudMessages.lastMsg);
        // A link with a token the server never gave: no new-password view.
        var link = UnityEngine.Object.FindObjectOfType<DeepLinkHandler>();
        // The hash was never issued by the server, so the error clip plays and the new-password
        // view is not offered.
        link.ProcessDeepLink("https://app.example/recovery?hash=forged");
        Reach(() => ViewManager.instance.audioSource.clip != null && ViewManager.instance.audioSource.clip.name == "general_was_a_error", 600);
        Assert.NotEqual(CloudMsgLogin.login_set_up_new_password.ToString(), UICloudMessages.lastMsg);
        // The mailed link: the two new passwords must match, then the new one logs in.
        link.ProcessDeepLink(GameHost.Server.LastMail("forgot+kid@account.test"));
        Reach(() => UICloudMessages.lastMsg == CloudMsgLogin.login_set_up_new_password.ToString(), 600);
        login.inputLoginNewPasswordOne.field.text = "newpass99"; login.ReviewLoginPasswordOne();
        login.inputLoginNewPasswordTwo.field.text = "newpass98"; login.ReviewLoginPasswordTwo();
        // While the two new passwords differ, Continue stays disabled; it becomes enabled once
        // they match.
        Assert.False(login.buttonContinuePassword.buttonContinue.enabled);
        login.inputLoginNewPasswordTwo.field.text = "newpass99"; login.ReviewLoginPasswordTwo();
        Assert.True(login.buttonContinuePassword.buttonContinue.enabled);
        login.TouchButtonLoginUpdatePassword();
        // The change has finished once isChangingPassword is false again; only then does the login
        // try the new password.
        Reach(() => !DeepLinkHandler.isChangingPassword, 600);
        LogIn("forgot+kid@account.test", "newpass99");
        Reach(() => Scene == "MenuHouses", 3000);
    }

    [Fact]
    public void RecoveryLinkThatOpensTheGameIsCheckedOnceTheLoginScreenIsReady()
    {
        Clean();
        GameHost.StartGame();
        Reach(() => UnityEngine.Object.FindObjectOfType<DeepLinkHandler>() != null, 600);
        // The forged link arrives before the login screen exists. The next Reach waits until that
        // screen is the view manager's login and needReview is false, which shows the link has
        // been checked.
        UnityEngine.Object.FindObjectOfType<DeepLinkHandler>().ProcessDeepLink("https://app.example/recovery?hash=forged");
        Reach(() => Lsu != null && ViewManager.instance.uILoginSignUp == Lsu && !DeepLinkHandler.needReview, 3000);
        Reach(() => ViewManager.instance.audioSource.clip != null && ViewManager.instance.audioSource.clip.name == "general_was_a_error", 600);
    }

    [Fact]
    public void ParentEditsTheProfileLogsOutAndDeletesTheAccount()
    {
        LoggedIn("edit@account.test");
        var section = PetParentJobsTests.ParentsArea();
        UnityEngine.Object.FindObjectOfType<UIMenuHouses>().TouchTabAccount();
        var fields = section.accountFields; // first name, last name, birth year, ...
        // The first three account fields hold the first name, last name and birth year the account
        // was created with.
        Assert.Equal(new[] { "Eva", "Silva", "1990" }, fields.GetRange(0, 3).ConvertAll(f => f.inputField.text));
        fields[0].Touch(); fields[0].inputField.text = "Eve";
        fields[1].Touch(); fields[1].inputField.text = "Stone";
        section.TouchSaveParent();
        // 30 frames give the save request time to reach the server.
        EngineLoop.Run(30);
        // The local first name is blanked before FromServer, so the name checked next can only
        // come from the server.
        Dm.openUser.parent.firstName = "";
        FromServer();
        Assert.Equal("Eve Stone 1990", Dm.openUser.parent.firstName + " " + Dm.openUser.parent.lastName + " " + Dm.openUser.parent.yearOfBirth);
        section.TouchLogout();
        Reach(Offered, 3000);
        Assert.False(Dm.UserLogged());
        LogIn("edit@account.test", "secret1");
        Reach(() => Scene == "MenuHouses", 3000);
        UnityEngine.Object.FindObjectOfType<UIMenuHouses>().parentsSection.TouchDeleteAccount();
        Reach(Offered, 3000);
        LogIn("edit@account.test", "secret1");
        // After the deletion, the same credentials are refused like wrong data.
        Reach(() => UICloudMessages.lastMsg == CloudMsgGeneral.general_incorrect_data_try_again.ToString(), 600);
    }
}
