/*
 * Plays water splash particles and companion sounds on request. Each method does nothing while its
 * particle system is still playing, so repeated calls do not restart the effect.
 */
using UnityEngine;

public class TileWaterPool : MonoBehaviour
{
    #region VARIABLES
    public ParticleSystem waterSplash;
    public ParticleSystem waterSplashBig;
    #endregion

    #region INTERACTION
    public void Interaction()
    {
        if (!waterSplash.isPlaying)
        {
            waterSplash.Play();

            string[] arrClips = { "effect_water_move_1", "effect_water_move_2", "effect_water_move_3", "effect_water_move_4" };
            // Range with int bounds excludes the maximum, so any of the four clips, indices 0 to
            // 3, can be picked.
            CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio(arrClips[UnityEngine.Random.Range(0, arrClips.Length)]);
        }
    }

    /// <summary>
    /// The same small splash without sound or logging.
    /// </summary>
    public void InteractionAI()
    {
        if (!waterSplash.isPlaying)
        {
            waterSplash.Play();
        }
    }

    public void InteractionSplash()
    {
        if( !waterSplashBig.isPlaying)
        {
            DataManager.instance.LogEvent(
                "child",
                "tile_used",
                "tile_water_pool",
                1
            );

            waterSplashBig.Play();

            string[] arrClips = { "effect_splash_water_1", "effect_splash_water_2" };
            CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio(arrClips[UnityEngine.Random.Range(0, arrClips.Length)]);
        }
    }
    #endregion
}
