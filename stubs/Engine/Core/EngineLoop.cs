// Stand-in for the engine's player loop: the host steps frames (1/60 s of game time each) and registers the scene builder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Host
{
    public static class EngineLoop
    {
        public static Action<string> SceneBuilder;
        public static bool QuitRequested { get; internal set; }
        // Every Debug.LogError/LogException message since the last Reset, for the host and tests.
        public static readonly List<string> Errors = new List<string>();
        // URLs passed to Application.OpenURL since the last Reset.
        public static readonly List<string> OpenedURLs = new List<string>();
        // Scene names by build index, for SceneManager.LoadScene(int); set by the host.
        public static string[] SceneNames = new string[0];

        public static void Step()
        {
            Time.Advance();
            AsyncOperation.Poll();
            var scripts = Scripts();
            foreach (var mb in scripts)
                if (!mb.started && mb.awoken && Live(mb)) { mb.started = true; Messages.Send(mb, "Start", null); }
            Time.inFixedStep = true;
            while (Time.fixedDeltaTime > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.gameTime + 1e-6)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Phase(scripts, "FixedUpdate");
            }
            Time.inFixedStep = false;
            Phase(scripts, "Update");
            Coroutines.Run(false);
            Invokes.Run();
            Phase(scripts, "LateUpdate");
            Coroutines.Run(true);
            SceneManager.ProcessLoad();
            World.EndOfFrameDestroy();
            Input.EndFrame();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames = 36000)
        {
            for (int i = 0; i < maxFrames && !done() && !QuitRequested; i++) Step();
            return done();
        }

        public static void Reset()
        {
            World.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            SceneManager.Reset();
            Input.Reset();
            AsyncOperation.ClearWatched();
            Debug.unityLogger.logEnabled = true;
            QuitRequested = false;
            Errors.Clear();
            OpenedURLs.Clear();
        }

        static MonoBehaviour[] Scripts() =>
            World.objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Phase(MonoBehaviour[] scripts, string message)
        {
            foreach (var mb in scripts)
                if (mb.started && Live(mb)) Messages.Call(mb, message);
        }
    }
}
