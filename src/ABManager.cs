/*
 * Fetches each listed bundle one after another in the Start coroutine, polling its web request
 * once per frame so currentBundleIteration and downloadPercents can drive a progress display, and
 * keeps the loaded bundles by name for the Get methods. The last bundle fetched also becomes the
 * default for the single-path GetAsset. Destroying the component, including after a failed
 * download, unloads everything through OnDestroy and Free and clears the static instance, which is
 * what callers test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads the asset bundles of ActivityManager.activitiesToPlay from the storage and serves their assets.
/// currentBundleIteration counts the bundles done and downloadPercents (0-100) the progress of each. When a
/// bundle cannot be had, the manager removes itself, so GetInstance() is null and the callers load from
/// Resources instead.
/// </summary>
public class ABManager : MonoBehaviour
{
    static ABManager instance;

    public int currentBundleIteration;
    public float[] downloadPercents = new float[0];

    Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
    AssetBundle currentBundle;

    public static ABManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        // Each Awake replaces the static reference, so the newest manager is the one served;
        // DontDestroyOnLoad keeps the bundles available across scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        // A null list is treated as empty: the loop then does nothing and the manager stays up
        // with no bundles.
        BundleObject[] toLoad = ActivityManager.activitiesToPlay ?? new BundleObject[0];
        downloadPercents = new float[toLoad.Length + 1];
        for (currentBundleIteration = 0; currentBundleIteration < toLoad.Length; currentBundleIteration++)
        {
            string name = toLoad[currentBundleIteration].name;
            using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(BundleConstants.GetAssetBundleURL() + "AssetBundles/" + name))
            {
                UnityWebRequestAsyncOperation operation = request.SendWebRequest();
                while (!operation.isDone)
                {
                    downloadPercents[currentBundleIteration] = request.downloadProgress * 100;
                    yield return null;
                }
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogError("<abmanager> bundle " + name + " not available: " + request.error);
                    Destroy(gameObject);
                    yield break;
                }
                // A repeated name replaces the earlier dictionary entry, and currentBundle ends as
                // the most recently fetched bundle.
                currentBundle = bundles[name] = DownloadHandlerAssetBundle.GetContent(request);
                downloadPercents[currentBundleIteration] = 100;
            }
        }
    }

    void OnDestroy()
    {
        Free();
        // The check keeps an older manager being destroyed from clearing a newer manager's
        // registration.
        if (instance == this)
            instance = null;
    }

    public T GetAsset<T>(string bundleName, string assetName) where T : Object
    {
        AssetBundle bundle;
        return bundles.TryGetValue(bundleName, out bundle) ? bundle.LoadAsset<T>(assetName) : null;
    }

    public T GetAsset<T>(string pathInCurrentBundle) where T : Object
    {
        return currentBundle != null ? currentBundle.LoadAsset<T>(pathInCurrentBundle) : null;
    }

    public Sprite GetSprite(string bundleName, string assetName)
    {
        return GetAsset<Sprite>(bundleName, assetName);
    }

    public List<T> GetList<T>(string bundleName) where T : Object
    {
        AssetBundle bundle;
        return bundles.TryGetValue(bundleName, out bundle) ? new List<T>(bundle.LoadAllAssets<T>()) : new List<T>();
    }

    /// <summary>Unloads the bundles when an activity closes.</summary>
    public void Free()
    {
        foreach (AssetBundle bundle in bundles.Values)
            bundle.Unload(false);
        bundles.Clear();
        currentBundle = null;
    }

    public void PrintBundles()
    {
        foreach (string name in bundles.Keys)
            Debug.Log("<abmanager> bundle " + name);
    }
}
