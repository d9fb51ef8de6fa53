/*
 * Preloads every particle prefab under Resources/World/Particles as stopped instances and plays
 * them by name at the companion. Stun disables the agent and plays the stun sound, idle animation
 * and effect, then schedules Recovery to re-enable the agent.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompanionWorldStatuses : MonoBehaviour
{
    List<ParticleSystem> statusesVisualEffects = new List<ParticleSystem>();

    void Awake()
    {
        // Load all visualFX from folder and preload for it
        ParticleSystem[] vfxs = Resources.LoadAll<ParticleSystem>("World/Particles");

        foreach (ParticleSystem pm in vfxs)
        {
            ParticleSystem e = Instantiate(pm);
            // Instantiate appends "(Clone)" to the name, so it is reset here for the exact-name
            // match in ShowVisualEffect.
            e.name = pm.name;
            e.Stop();

            statusesVisualEffects.Add(e);
        }
    }

    /// <summary>
    /// Each call schedules its own Recovery, so with overlapping stuns the agent is re-enabled when
    /// the earliest timer fires.
    /// </summary>
    public void Stun(float time)
    {
        // Character Controller Disable.
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();

        // Play Hit Sound Character.
        CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio("effect_stunned");

        // Animate for test get stunned.
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("idle");

        // Show related visualFXs
        ShowVisualEffect("effect_stunned");

        // Invoke for recovery
        Invoke("Recovery", time);
    }

    public void Recovery()
    {
        // Enable agent again
        CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
    }

    /// <summary>
    /// An unknown name plays nothing; with onWorld set, the effect plays wherever it last stood.
    /// </summary>
    public void ShowVisualEffect(string effectName, bool onWorld = false)
    {
        foreach (var e in statusesVisualEffects)
        {
            if (e.name.Equals(effectName))
            {
                if (!onWorld)
                {
                    e.transform.position = CompanionWorldCore.instance.transform.position;
                }

                e.Play();
                break;
            }
        }
    }
}
