using System;
using System.Linq;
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

    [Fact]
    public void Explore()
    {
        FreeModeMenu();
        UIMenuHousesButtonPlay.instance.Touch();
        bool ok = Reach("World", 600);
        EngineLoop.Run(300);
        output.WriteLine($"lands {WorldManager.instance.landsInWorld.Count} created {WorldManager.instance.worldCreated} world {DataManager.instance.worldToLoad}");
        foreach (var e in EngineLoop.Errors) output.WriteLine(e);
        Assert.True(ok, Scene);
    }
}
