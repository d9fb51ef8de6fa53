// Stand-in for the engine's Application: a desktop (Linux) player whose data folder is set by GAME_DATA_DIR.
using System;
using System.IO;
using UnityEngine.Host;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Arabic = 1, English = 10, Portuguese = 28, Spanish = 34 }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Only records the URL, unlike Unity, which opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) => EngineLoop.OpenedURLs.Add(url);

        /// <summary>
        /// Only flags the quit and sends OnApplicationQuit; unlike Unity, the process keeps
        /// running.
        /// </summary>
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            foreach (var go in World.objects.ToArray())
                foreach (var mb in World.Scripts(go))
                    if (mb.awoken) Messages.Call(mb, "OnApplicationQuit");
        }
    }
}
