/*
 * Refreshes the world's climate controller once on start, when a WorldManager instance exists.
 */
using UnityEngine;

public class CameraClimateValues : MonoBehaviour
{
    private void Start()
    {
        if(WorldManager.instance != null)
            WorldManager.instance.climateController.Refresh();
    }
}
