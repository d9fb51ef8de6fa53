// Stand-in for the engine's scene management: loads happen at the end of the frame through the host's scene builder.
using System;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists in this stub, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.NameOf(handle);
        /// <summary>
        /// Internal in this stub, unlike Unity, where Scene.GetRootGameObjects is public; here it
        /// finds root objects by matching the stored scene handle.
        /// </summary>
        internal GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return World.objects.Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        static string activeName = "";
        static string pendingName;
        static AsyncOperation pendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static string NameOf(int handle) =>
            handle == World.activeScene ? activeName : handle == DontDestroyHandle ? "DontDestroyOnLoad" : "";

        public static Scene GetActiveScene() => new Scene(World.activeScene);

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(EngineLoop.SceneNames[sceneBuildIndex]);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingName = sceneName;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        // End of frame: a requested load replaces the scene.
        internal static void ProcessLoad()
        {
            if (pendingName == null) return;
            var name = pendingName;
            var op = pendingOp;
            pendingName = null;
            pendingOp = null;
            foreach (var go in World.objects.Where(g => g.transform.parent == null).ToArray())
            {
                if (go.dontDestroy) go.sceneHandle = DontDestroyHandle;
                else World.DestroyNow(go);
            }
            World.activeScene++;
            activeName = name;
            World.building = true;
            try { EngineLoop.SceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            foreach (var root in GetActiveScene().GetRootGameObjects()) SceneFields.Fill(root);
            World.building = false;
            World.RunDeferred();
            Time.levelLoad = Time.gameTime;
            var scene = GetActiveScene();
            try { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
            op.SetDone();
        }

        internal static void Reset()
        {
            World.activeScene++;
            activeName = "";
            pendingName = null;
            pendingOp = null;
            sceneLoaded = null;
        }
    }
}
