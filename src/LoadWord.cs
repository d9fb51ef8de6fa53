using UnityEngine;
using static WorldConstants;

/// <summary>
/// Loads the world chosen in DataManager, or the one picked in debugLoadWorld when that is not
/// None.
/// </summary>
public class LoadWord : MonoBehaviour
{
    public WORLD debugLoadWorld = WORLD.None;
    public World world;
    void Start()
    {
        string worldToLoad  = DataManager.instance.worldToLoad ;
        if (debugLoadWorld != WORLD.None)
        {
            // The debug choice in the inspector wins over the logged-in user's world.
            worldToLoad = debugLoadWorld.ToString();
        }

        if (string.IsNullOrEmpty(worldToLoad))
        {
            Debug.LogError("<world> - DataManager worldToLoad is empty. Please select a world on \"debugLoadWorld\" or Login any user.");
            return;
        }

        // The file must be loaded before any lands are created from it.
        world.LoadWorldFile(worldToLoad);
        world.CreateLandsInWorld();
    }
}
