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

    static int Call(Func<Action<int>, IEnumerator> wfr)
    {
        int code = -1;
        dm.StartCoroutine(wfr(c => code = c));
        Assert.True(EngineLoop.RunUntil(() => code != -1, 600));
        return code;
    }

    // The start, then a parent's account made through the game's API classes (credentials, personal data with the
    // first child) and the houses menu opened for that child.
    static void ParentMenu(string mail)
    {
        GameHost.StartGame();
        Assert.True(Reach("LoginSignUpAccount"));
        EngineLoop.Run(120);
        var p = dm.apiParent;
        Assert.Equal(1, Call(done => p.WFR_PUT_Parent_Credentials(p.PUT_Parent_Credentials(mail, "secret1"), done)));
        Assert.Equal(1, Call(done => p.WFR_GET_Languages(p.GET_Languages(), done)));
        dm.childDTO = new ChildDTO { name = "Ana", age = 6, gender = "F", colorAvatar = "blue", primaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("EN")), secondaryLanguage = new LanguageDTO(dm.GetLanguageIdByIsocode("ES")), childPreferences = new List<ChildPreferenceDTO>() };
        var me = new Parent { email = mail, firstName = "Eva", lastName = "Silva", yearOfBirth = 1990, language = new Language("EN"), secondaryLanguage = new Language("ES") };
        Assert.Equal(1, Call(done => p.WFR_PUT_Parent_Personal(p.PUT_Parent_Personal(me), done)));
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
    static void EnterPortal(string site)
    {
        var portal = new GameObject("portal");
        portal.SetActive(false);
        portal.AddComponent<TilePortals>().siteToGo = site;
        portal.AddComponent<TilePortal>();
        SceneFields.Fill(portal);
        portal.GetComponent<TilePortal>().iconPortal.AddComponent<ObjectLookAtCamera>();
        portal.SetActive(true);
        portal.GetComponent<TilePortal>().StartCoroutine(portal.GetComponent<TilePortal>().GoToSite());
    }

    [Fact]
    public void Explore()
    {
        ParentMenu("world@home.test");
        UIMenuHousesButtonPlay.instance.Touch();
        Assert.True(Reach("World", 600));
        EngineLoop.Run(120);
        EnterPortal("PK3_LLV_DVU");
        bool ok = Reach("PK3_LLV_DVU", 900);
        EngineLoop.Run(60);
        output.WriteLine("scene " + Scene); foreach (var e in EngineLoop.Errors) output.WriteLine(e);
        ActivityManager.instance.AddAttempt("card", "concept", true);
        ActivityManager.instance.DisplayFinishView();
        ok &= Reach("NewActivityCompleted", 900);
        EngineLoop.Run(300);
        foreach (var e in EngineLoop.Errors) output.WriteLine(e);
        output.WriteLine(ServerGet($"/intelligence/EN/child/{ChildrenManager.instance.currentOpenChild.childId}/la"));
        Assert.True(ok, Scene);
    }
}
