/*
 * Cleans a pet by dragging. While active and dirt remains, a drag that moves more than 0.5 screen
 * units per frame starts the wipe sound if it is idle. Each new play lowers petDirtPercent by one
 * and plays bubbles, so the starting 10 takes ten plays to reach 0. Holding still stops a sound
 * that has run longer than 0.5 s.
 */
using UnityEngine;

public class PetRealisticBath : MonoBehaviour
{
    private PetRealistic m_petRealistic;
    private Vector2 lastTouchPos;
    private AudioSource m_audioSource;

    public bool active;
    public int petDirtPercent;

    /// <summary>
    /// Done in Awake so that Start can set the clip; PetRealistic must be on the same object.
    /// </summary>
    void Awake()
    {
        m_petRealistic = this.GetComponent<PetRealistic>();
        m_audioSource = this.gameObject.AddComponent<AudioSource>();
    }

    void Start()
    {
        this.petDirtPercent = 10;
        this.m_audioSource.clip = Resources.Load<AudioClip>("Prefabs/Particle Effects/Sounds/effect_glass_wip");
    }

    void OnMouseDrag()
    {
        if (!this.active)
        {
            return;
        }

        // Also pulls a negative value, set from outside, back to 0.
        if (this.petDirtPercent <= 0)
        {          
            this.petDirtPercent = 0;
            return;
        }

        if (Vector2.Distance(this.lastTouchPos, Input.mousePosition) > 0.5f)
        {
            if (!this.m_audioSource.isPlaying)
            {
                this.petDirtPercent--;
                this.m_audioSource.Play();
                this.m_petRealistic.PlayEffect(PetRealistic.PetEffect.Bubbles, false, true);
            }
        }
        else
        {
            if (this.m_audioSource.isPlaying && this.m_audioSource.time > 0.5f)
            {
                this.m_audioSource.Stop();
            }
        }
        // Updated on every drag frame, so movement is measured from one frame to the next; the
        // first frame compares against the zero default.
        this.lastTouchPos = Input.mousePosition;
    }
}
