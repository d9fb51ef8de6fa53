/*
 * Moves a road chunk toward the player while the game is playing, then destroys or recycles it
 * once it is two chunk lengths behind.
 */
using UnityEngine;

public class RUN_Chunk : MonoBehaviour
{
    /// <summary>
    /// When true, the chunk is destroyed at the cutoff instead of being recycled.
    /// </summary>
    public bool destroy;

    void Update()
    {
        if (K5_GME_RUN.instance.gameStatus == K5_GME_RUN.GAME_STATUS.playing)
        {
            transform.Translate(K5_GME_RUN.instance.moveVector * K5_GME_RUN.instance.speed * Time.deltaTime);
        }
    }

    void FixedUpdate()
    {
        if (transform.position.z < -K5_GME_RUN.instance.chunkSizeZ * 2)
        {
            if (destroy)
            {
                Destroy(gameObject);
            }
            else
            {
                K5_GME_RUN.instance.DestroyChunk(this);
            }
        }
    }
}
