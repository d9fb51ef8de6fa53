// Stand-in for the engine's AssetBundle: no bundle built for this player exists, so a bundle is a blank one that holds no assets.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object => null;
        public T[] LoadAllAssets<T>() where T : Object => new T[0];
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
