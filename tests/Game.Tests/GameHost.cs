using System;
using System.Collections;
using System.IO;
using UnityEngine.Host;
using Xunit;

/// <summary>
/// What the tests share: one game server stand-in for the whole run, and a clean engine with a fresh data
/// folder for each test, the game's requests sent to that server as the Player sends them.
/// </summary>
public static class GameHost
{
    static GameServer.Server server;

    public static GameServer.Server Server
    {
        get
        {
            if (server == null)
            {
                server = new GameServer.Server();
                server.Start();
            }
            return server;
        }
    }

    public static void Fresh()
    {
        EngineLoop.Reset();
        // The chosen child and the open parents' area live in statics that a start does not set back: as at process start.
        DataManager.OPEN_CHILD_SET_APP = null;
        UIMenuHouses.parentsAreaOpened = false;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", Server.Url);
    }

    /// <summary>Runs one of the game's request coroutines (WFR_…) on the DataManager and gives the code it answers.</summary>
    public static int Call(Func<Action<int>, IEnumerator> wfr)
    {
        int code = -1;
        DataManager.instance.StartCoroutine(wfr(c => code = c));
        Assert.True(EngineLoop.RunUntil(() => code != -1, 600));
        return code;
    }

    /// <summary>Starts the game from MainApp, as the Player does.</summary>
    public static void StartGame()
    {
        Fresh();
        Player.Program.Start(Server.Url);
    }
}
