// The start: stands in for the engine host. Settings: --server URL (else the game server stand-in starts in this
// process), --data DIR (the game's data folder), --frames N (frame limit). Runs MainApp until Application.Quit or the limit.
using System;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null, data = null;
            int frames = 3600;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--server") server = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
            }
            GameServer.Server local = null;
            if (server == null)
            {
                local = new GameServer.Server();
                local.Start();
                server = local.Url;
            }
            if (data != null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            Start(server);
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene: " + scene.name);
            EngineLoop.RunUntil(() => false, frames);
            foreach (var error in EngineLoop.Errors) Console.WriteLine("error: " + error);
            Console.WriteLine(EngineLoop.QuitRequested ? "quit" : $"frame limit ({frames}) reached in scene {SceneManager.GetActiveScene().name}");
            local?.Stop();
            return 0;
        }

        /// <summary>Points the game's web requests at the server, registers the scene table and opens MainApp.</summary>
        public static void Start(string serverUrl)
        {
            Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", serverUrl);
            // The store's product list, as its console would hold it: the game's four subscriptions.
            UnityEngine.Purchasing.TestStore.Prices[IAPManager.productIDSubsMonthly] = 4.99m;
            UnityEngine.Purchasing.TestStore.Prices[IAPManager.productIDSubsAnually] = 39.99m;
            UnityEngine.Purchasing.TestStore.Prices[IAPManager.productIDSubsMonthlyProDiscount] = 2.99m;
            UnityEngine.Purchasing.TestStore.Prices[IAPManager.productIDSubsAnuallyProDiscount] = 23.99m;
            EngineLoop.SceneBuilder = Scenes.Build;
            UnityEngine.Host.SceneFields.LeaveUnset = Scenes.OwnScene;
            UnityEngine.Host.SceneFields.LeaveFieldUnset = Scenes.UnsetField;
            EngineLoop.SceneNames = new[] { "LoginSignUpAccount", "MainApp", "MenuHouses", "Tutorial", "World", "Loader", "Synchronization", "NewActivityCompleted", "PetView", "PetView_BAK", "PetViewArCore", "PetViewArFallback", "PetViewArKit", "PetViewVR", "WorldAR" };
            SceneManager.LoadScene("MainApp");
        }
    }
}
