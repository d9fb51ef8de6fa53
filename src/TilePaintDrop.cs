/*
 * Makes the companion leave coloured footprints after it steps on a paint drop. Awake creates a
 * private copy of the steps particle system under this object. Interaction tints that copy with
 * the drop's colour and starts it, and while interaction is set, Update moves it to the
 * CompanionWorldCore position each frame. ReEnable, invoked ten seconds later, clears interaction
 * so the drop can be triggered again.
 */
using UnityEngine;

public class TilePaintDrop : MonoBehaviour
{
    public ParticleSystem stepsParticle;

    private MeshRenderer meshRenderer;
    private float collisionRadius = 0.5f;

    private bool interaction;

    private ParticleSystem selfSteps;
    private ParticleSystemRenderer particleSystemRenderer;

    private AudioSource audioSource;
    private AudioClip audioOnTouch;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        audioSource = GetComponent<AudioSource>();
        // Each drop gets its own particle instance, so trails from several drops are independent.
        ParticleSystem par = Instantiate<ParticleSystem>(stepsParticle);
        particleSystemRenderer = par.GetComponent<ParticleSystemRenderer>();
        par.transform.SetParent(this.transform);
        selfSteps = par;

        audioOnTouch = Resources.Load<AudioClip>("World/Sounds/effect_paint_bucket");

        // If the clip fails to load, the AudioSource keeps whatever clip it already had.
        if (audioOnTouch != null)
        {
            audioSource.clip = audioOnTouch;
        }
    }

    void Update()
    {
        if (interaction)
        {
            // Footprints stop once the companion's agent is disabled.
            if (!CompanionWorldCore.instance.m_companionWorldAgent.AgentEnabled())
            {
                selfSteps.Stop();
            }

            if (selfSteps.isPlaying)
                selfSteps.transform.position = CompanionWorldCore.instance.transform.position;
            return;
        }

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, .1f);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].CompareTag("COMPANION"))
            {
                Interaction();
                break;
            }
        }

        return;
    }

    private void Interaction()
    {
        interaction = true;
        DataManager.instance.LogEvent("child", "tile_used", "tile_paint_drop", 1);

        var main = selfSteps.main;
        // Random order from 0 to 999, so overlapping footprint trails from different drops draw in
        // no fixed order.
        particleSystemRenderer.sortingOrder = Random.Range(0, 1000);

        // Reads the renderer's material, so the steps take whatever colour the drop currently
        // shows.
        main.startColor = meshRenderer.material.color;

        selfSteps.Play();
        this.audioSource.Play();

        Invoke("ReEnable", 10);
    }

    private void ReEnable()
    {
        interaction = false;
    }

    private void OnDrawGizmos()
    {
        if (meshRenderer != null)
            Gizmos.color = meshRenderer.material.color;

        Gizmos.DrawSphere(transform.position, collisionRadius);
    }
}
