/*
 * Beeps at a random pitch and pulses its emission yellow for three seconds whenever the companion
 * comes within 0.3 units.
 */
using UnityEngine;

public class TileMusicSoundSquare : MonoBehaviour
{
    public LayerMask layerCompanion;

    private AudioClip beep;

    private bool interaction = false;

    private AudioSource audioSource;
    private Renderer rend;
    private Color initialEmissionColor;
    private float timestamp;


    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        // Get Cube Element
        rend = transform.GetChild(0).GetComponent<Renderer>();
        // Stored so the glow can be restored when the three seconds end.
        initialEmissionColor = rend.material.GetColor("_EmissionColor");

        this.audioSource.volume = 0.5f;
    }

    private void Start()
    {
        beep = Resources.Load<AudioClip>("World/Sounds/effect_beep");

        // Set Random Color
        var listOfColors = ViewManager.instance.GetStrongColors();

        Color colorRand = listOfColors[Random.Range(0, (listOfColors.Count))];
        rend.material.SetColor("_Color", colorRand);
        rend.material.EnableKeyword("_EMISSION");
    }

    void Update()
    {
        if (interaction)
        {
            // PingPong goes from 0 to 1 and back every two seconds, which drives the yellow
            // intensity.
            float lerpValue = Mathf.PingPong(Time.time, 1.0f);
            var color = Color.yellow * Mathf.LinearToGammaSpace(lerpValue);
            rend.material.SetColor("_EmissionColor", color);
            
            if (Time.time > timestamp)
            {
                interaction = false;
                rend.material.SetColor("_EmissionColor", initialEmissionColor);
            }
            return;
        }

        // There is no break, so every COMPANION collider in the sphere restarts the timer and
        // plays its own beep in the same frame.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, .3f);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].CompareTag("COMPANION"))
            {
                interaction = true;
                // If the companion is still inside after three seconds, the next frame triggers
                // again.
                timestamp = Time.time + 3;

                audioSource.pitch = Random.Range(1f, 3f);
                audioSource.PlayOneShot(beep);
            }
        }
    }
}
