using UnityEngine;

/// <summary>
/// Holds a material reference set in the Inspector.
/// </summary>
public class TileObjectSaveMaterial : MonoBehaviour
{
    public Material material;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void LoadMaterial()
    {
    }
}
