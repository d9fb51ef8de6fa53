/*
 * Builds a ring of UI particles from a template and bursts them outward on demand. Start derives
 * speed, particle size and lifetime from the root RectTransform's width. It then clones the first
 * child once per particle, turning each clone by an even angle step and giving it the next color
 * in turn. The clones are kept hidden and the template is destroyed. Play restarts every particle,
 * launches each one and fades it to transparent over the lifetime. Play only has particles to act
 * on after Start has filled the list.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ParticleSystemUI : MonoBehaviour
{

    [Tooltip("Please dont use Asset Bundle Textures. Thanks")]
    public Sprite particleSprite;

    public bool destroyOnComplete = true;

    public int amount = 20;

    [Header("Basic")]
    public bool startOnAwake = false;
    public Color[] colors;

    Transform m_particle;
    int colorIndex = 0;
    float speed, size, lifeTime;

    private List<UIParticleFX> particles = new List<UIParticleFX>();

    void Start()
    {
        RectTransform parentTransform = this.transform.root.GetComponent<RectTransform>();

        if (parentTransform != null)
        {
            // All three values scale with the root width; for example, a width of 1080 gives speed
            // 2160, size 108 and lifetime 10.8. If the root has no RectTransform, they stay zero.
            speed = parentTransform.sizeDelta.x * 2f;
            size = parentTransform.sizeDelta.x / 10f;
            lifeTime = parentTransform.sizeDelta.x / 100f;
        }

        m_particle = this.transform.GetChild(0);
        // Spreads the particles over a full circle; amount 20 gives an 18 degree step.
        float step = 360f / this.amount;
        float rotation = 0;

        for (int i = 0; i < this.amount; i++)
        {
            GameObject copy = Object.Instantiate(m_particle.gameObject, this.transform);
            Image image = copy.GetComponent<Image>();
            RectTransform rect = copy.GetComponent<RectTransform>();
            UIParticleFX pfx = copy.GetComponent<UIParticleFX>();

            // Colors are used in turn and wrap back to the first one, so the colors array must
            // hold at least one entry or this indexing throws.
            pfx.defaultColor = colors[colorIndex];

            image.sprite = this.particleSprite;
            image.color = colors[colorIndex];

            if (colorIndex < colors.Length - 1) { colorIndex++; }
            else { colorIndex = 0; }

            rect.rotation = Quaternion.Euler(0, 0, rotation);
            rect.sizeDelta = Vector2.one * size;
            rotation += step;

            // Clones stay hidden until Play activates them.
            copy.SetActive(false);

            particles.Add(pfx);
        }

        // The template is no longer needed once every clone exists, so it is removed and only the
        // clones can show.
        Object.Destroy(this.m_particle.gameObject);

        if (this.startOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        // All particles are reset before any is activated and moved, so a second Play starts each
        // one from its default state.
        foreach (UIParticleFX particle in particles)
        {
            particle.Reset();
        }

        foreach (UIParticleFX particle in particles)
        {
            particle.gameObject.SetActive(true);
            particle.Move(speed);
            // Fades each particle to fully transparent white over the same lifetime used for the
            // self-destroy delay.
            LeanTween.color(particle.rect, new Color32(255,255,255,0), lifeTime);
        }

        if (this.destroyOnComplete)
        {
            // The extra half second lets the fade finish before the whole system is removed.
            Destroy(this.gameObject, lifeTime + 0.5f);
        }
    }
}
