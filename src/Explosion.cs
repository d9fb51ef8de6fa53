using UnityEngine;

/// <summary>
/// Put on an explosion effect: the object destroys itself once none of its particle systems is alive.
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
            if (system.IsAlive(false))
                return;
        }

        Destroy(gameObject);
    }
}
