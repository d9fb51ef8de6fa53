using UnityEngine;

/// <summary>
/// Put on an explosion effect: the object destroys itself once none of its particle systems plays or has particles left.
/// </summary>
public class Explosion : MonoBehaviour
{
    ParticleSystem[] systems;

    void Start()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        foreach (ParticleSystem system in systems)
        {
            if (system.isPlaying || system.particleCount > 0)
                return;
        }

        Destroy(gameObject);
    }
}
