/*
 * Holds the three music obstacle prefabs and, when asked, returns a fresh clone of a random one
 * about 61% of the time, or null otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class RUN_Obstacles : MonoBehaviour
{

    List<GameObject> obstacles = new List<GameObject>();
    int obstaclePercent = 60;

    private void Awake()
    {
        GameObject music_cone = ABManager.GetInstance().GetAsset<GameObject>("scenes/game/k5_gme_run/prefabs", "music_cone");
        GameObject music_box = ABManager.GetInstance().GetAsset<GameObject>("scenes/game/k5_gme_run/prefabs", "music_box");
        GameObject music_frame = ABManager.GetInstance().GetAsset<GameObject>("scenes/game/k5_gme_run/prefabs", "music_frame");

        obstacles.Add(music_cone);
        obstacles.Add(music_box);
        obstacles.Add(music_frame);
    }

    public Transform GetObstacle()
    {
        // With no prefabs loaded there is nothing to place, so null is returned.
        if (obstacles.Count == 0)
        {
            return null;
        }
        else if (Random.Range(0, 100) <= obstaclePercent)
        {

            int obId = Random.Range(0, obstacles.Count);
            GameObject obsGo = Instantiate(obstacles[obId]);
            // Drops Unity's "(Clone)" suffix, so RUN_Notes can match the obstacle by prefab name.
            obsGo.name = obstacles[obId].name;
            return obsGo.transform;
        }
        else
        {
            return null;
        }
    }

}
