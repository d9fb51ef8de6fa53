/*
 * Replaces one material slot of this object's Renderer with a material fetched from ABManager by
 * bundle and asset name.
 */
using UnityEngine;

public class LoadMaterialFromAssetBundle : MonoBehaviour
{

    public string bundleName;
    public string materialName;
    public int materialIndex;

    // Use this for initialization
    void Start()
    {
        Material materail = ABManager.GetInstance().GetAsset<Material>(bundleName, materialName);
        // materials returns an array copy, so the change applies only once the array is assigned
        // back.
        Material[] materials = GetComponent<Renderer>().materials;
        materials[materialIndex] = materail;
        GetComponent<Renderer>().materials = materials;
    }
}
