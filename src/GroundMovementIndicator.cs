/*
 * Shows a ground marker: it moves a particle system to a point, tints it white for a successful
 * path or red otherwise, restarts it and plays a click sound.
 */
using UnityEngine;

public class GroundMovementIndicator : MonoBehaviour
{

    private ParticleSystem pSystem;
    private AudioClip clickClip;
    private AudioSource asrc;

    private void Start()
    {
        pSystem = GetComponent<ParticleSystem>();
        clickClip = Resources.Load<AudioClip>("Sounds/Effects/water_pick");
        asrc = GetComponent<AudioSource>();
        if(asrc == null)
        {
            asrc = gameObject.AddComponent<AudioSource>();
        }
        asrc.loop = false;
        asrc.playOnAwake = false;
        asrc.clip = clickClip;
    }

    public void ShowGroundIndicator(Vector3 pos, bool successfulPath = true)
    {
        var main = pSystem.main;
        main.startColor = successfulPath ? Color.white : Color.red;
        // startColor on main affects only new particles, so in local space the live particles are
        // recoloured too.
        if (main.simulationSpace == ParticleSystemSimulationSpace.Local)
        {
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[pSystem.particleCount];
            for(int i = 0; i < pSystem.GetParticles(particles); ++i)
            {
                particles[i].startColor = successfulPath ? Color.white : Color.red;
            }
            pSystem.SetParticles(particles, particles.Length);
        }
        // Raised 0.1 above the point so the effect sits on top of the ground.
        pSystem.transform.position = new Vector3(pos.x, pos.y + 0.1f, pos.z);
        // Stopping before playing restarts the effect even if it is still running.
        pSystem.Stop();
        pSystem.Play();
        asrc.Play();
    }
}
