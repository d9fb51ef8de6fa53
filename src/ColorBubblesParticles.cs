/*
 * Gives each live particle a random start size and a color from particleColors, then writes the
 * particles back every frame. Start sizes the particle buffer to the system's maximum particle
 * count and sets startSizeBase to the midpoint of the size range. Update restyles only particles
 * whose start size has not been recorded yet. EnableEmission, DisableEmission and Emit switch
 * emission and this component's Update on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorBubblesParticles : MonoBehaviour
{
    private float startSizeBase;

    public ParticleSystem particleSys;
    public Color[] particleColors;

    private ParticleSystem.Particle[] newParticles;

    private int numParticlesAlive;

    public float startSizeMin = 0.5f;
    public float startSizeMax = 1.5f;

    private List<float> particleSizesUsed = new List<float>();

    void Start()
    {
        if (particleSys == null)
        {
            particleSys = GetComponent<ParticleSystem>();
        }
        newParticles = new ParticleSystem.Particle[particleSys.main.maxParticles];
        startSizeBase = (startSizeMax + startSizeMin) / 2f;
    }

    void Update()
    {
        numParticlesAlive = particleSys.GetParticles(newParticles);

        for (int i = 0; i < numParticlesAlive; i++)
        {
            // A particle is restyled only if its start size is not yet in particleSizesUsed.
            // Recording the new size means the same particle is skipped on later frames.
            if (!particleSizesUsed.Contains(newParticles[i].startSize))
            {
                newParticles[i] = SetParticleSize(newParticles[i]);
                particleSizesUsed.Add(newParticles[i].startSize);
            }
        }

        particleSys.SetParticles(newParticles, numParticlesAlive);
    }

    ParticleSystem.Particle SetParticleSize(ParticleSystem.Particle particle)
    {
        // The size is the midpoint times a random factor. With the defaults 0.5 and 1.5 the
        // midpoint is 1, so sizes fall between 0.5 and 1.5.
        particle.startSize = startSizeBase * UnityEngine.Random.Range(startSizeMin, startSizeMax);
        particle.startColor = particleColors[Random.Range(0, particleColors.Length)];
        return particle;
    }

    public void EnableEmission()
    {
        ParticleSystem.EmissionModule em = particleSys.emission;
        em.enabled = true;
        this.enabled = true;
    }
    public void DisableEmission()
    {
        ParticleSystem.EmissionModule em = particleSys.emission;
        em.enabled = false;
        this.enabled = false;
    }
    public void Emit(int quantity)
    {
        particleSys.Emit(quantity);
        this.enabled = true;
    }
}
