using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A search path over assets. Locations are tried in the order they were added: with useAB false each is a
/// Resources sub-path ("AssetBundle/K7_LIA_CEM/"); with useAB true each is a path inside the current activity
/// bundle ("/ES/"), served by ABManager. A miss gives defaultAsset, or null.
/// </summary>
public class VFS
{
    public bool useAB;
    public Object defaultAsset;

    List<string> locations = new List<string>();

    public VFS()
    {
    }

    public VFS(string[] locations)
    {
        this.locations.AddRange(locations);
    }

    public void AddLocation(string path)
    {
        locations.Add(path);
    }

    public T Get<T>(string name, bool throwException = false) where T : Object
    {
        foreach (string location in locations)
        {
            T asset = useAB ? ABManager.GetInstance().GetAsset<T>((location + name).TrimStart('/')) : Resources.Load<T>(location + name);
            if (asset != null)
                return asset;
        }
        if (throwException)
            throw new UnityException("VFS: asset not found: " + name);
        return defaultAsset as T;
    }
}
