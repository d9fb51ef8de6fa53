/*
 * Pulls each coin toward the player while the game is playing and a power-up is active. Once the
 * coin is within 12 units, it moves up to 0.3 units per frame, not per second, toward a point 0.3
 * above and ahead of the player.
 */
using UnityEngine;

public class KIN_VIS_Runner_Coin : MonoBehaviour
{
    private Challenge_KIN_VIS_Runner_Pets_1 mainScript;
    
    private void Awake()
    {
        mainScript = Challenge_KIN_VIS_Runner_Pets_1.instance;   
    }

    void Update()
    {
        if (mainScript.gameStatus == Challenge_KIN_VIS_Runner_Pets_1.gamestatus.Playing)
        {
            if (mainScript.powerUpActive)
            {
                if (mainScript.IsNearPlayer(transform))
                {
                    Vector3 targetP = mainScript.player.transform.position;
                    targetP.z += 0.3f;
                    targetP.y += 0.3f;

                    transform.position = Vector3.MoveTowards(transform.position, targetP, 0.3f);
                }
            }
        }
    }
}
