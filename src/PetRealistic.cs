/*
 * Drives a pet model's animation, voice, particle effects and movement. FixedUpdate moves the pet
 * from joystick input, or eases it toward followObject. When neither is present it returns to
 * random idle. Update then writes a random "rnd" value to the Animator while randomize is on.
 * Touch, Animate and PlayEffect are the outside entry points. PlayEffect reuses instantiated
 * particle systems kept in psPool, and can swap the skinned mesh material for a dirt variant. A
 * later effect call can then restore the original material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(SoundsHandler))]
[RequireComponent(typeof(BoxCollider))]
public class PetRealistic : MonoBehaviour
{
    public enum PetAnimations
    {
        None        = 0,
        Sit         = 1,
        Sleep       = 2,
        Eat         = 3,
        Jump        = 4,
        Fear        = 5,
        Lick        = 6
    }
    public enum PetType
    {
        cat         = 0,
        dog         = 1
    }
    public enum PetEffect
    {
        None        = 0,
        Happy       = 1,
        Love        = 2,
        Sad         = 3,
        Dirt        = 4,
        Tick        = 5,
        Food        = 6,
        Bubbles     = 7
    }
    public PetType petType;
    public int maxRnd = 5;

    private Animator m_animator;
    public AnimatorOverrideController m_animatorOC;
    private SoundsHandler m_soundsHandler;
    private AudioSource m_audioSourceVoice;
    private AudioSource m_audioSourceEffects;
    private SkinnedMeshRenderer m_skinnedMeshRenderer;
    private Texture m_originalTexture;
    private Material m_originalMaterial;

    private bool generateRnd = true;
    private bool randomize;

    private Joystick joystick;
    public Transform followObject;

    private float isWalkingDelay;
    private bool walking;

    public bool canTouch = true;
    private float touchDelay;
    private int touchCount;

    private List<ParticleSystem> psPool = new List<ParticleSystem>();

    private PetAnimations lastAnimation;

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
        m_soundsHandler = GetComponent<SoundsHandler>();
        m_audioSourceVoice = GetComponent<AudioSource>();
        // A second source is added so effect sounds do not cut off voice clips on the required
        // AudioSource.
        m_audioSourceEffects = gameObject.AddComponent<AudioSource>();

        if (m_animatorOC != null)
        {
            m_animator.runtimeAnimatorController = m_animatorOC;
        }

        // Only the first direct child with a SkinnedMeshRenderer is used; its material and texture
        // are kept so effects can restore them.
        foreach (Transform child in transform)
        {
            m_skinnedMeshRenderer = child.GetComponent<SkinnedMeshRenderer>();
            if (m_skinnedMeshRenderer != null)
            {
                m_originalTexture = m_skinnedMeshRenderer.material.mainTexture;
                m_originalMaterial = m_skinnedMeshRenderer.material;
                break;
            }
        }
    }

    void Start()
    {
        // Each pet gets an animator speed between 1 and 1.5, so several pets drift out of sync.
        m_animator.speed = 1 + Random.Range(0f, 0.5f);
    }

    void Update()
    {
        if (!randomize)
            return;

        if (walking)
            return;

        // Rounding Time.time % 2 gives 0 only during roughly the first half second of each
        // two-second cycle. Inside that window the generateRnd toggle lets a new value through
        // every other frame.
        if (Mathf.RoundToInt(Time.time % 2f) == 0 && generateRnd)
        {            
            // The integer Random.Range excludes maxRnd, so maxRnd 5 yields 0 to 4.
            m_animator.SetInteger("rnd", Mathf.RoundToInt(Random.Range(0, maxRnd)));
            generateRnd = false;
        }
        else
        {
            generateRnd = true;
        }
    }

    void FixedUpdate()
    {

        if (joystick != null)
        {
            Vector3 m_JoystickDirection = new Vector3(joystick.X, 0, joystick.Y);
            // Looks one step along the joystick direction, then moves at 25.5 units per second
            // scaled by stick deflection.
            Vector3 target = m_JoystickDirection + transform.position;
            transform.LookAt(target);

            transform.position += m_JoystickDirection * Time.deltaTime * 25.5f;
            walking = joystick.X + joystick.Y == 0 ? false : true;

            // Strength is |X| + |Y|, so a diagonal full stick can reach 2 and play the walk
            // animation at double speed.
            float strength = ((joystick.X < 0 ? joystick.X * -1 : joystick.X) + (joystick.Y < 0 ? joystick.Y * -1 : joystick.Y));
            m_animator.SetBool("walk", walking);

            if (walking)
            {
                SetRandomAnimationsStatus(false);                
                m_animator.speed = strength;
                isWalkingDelay += Time.deltaTime;
                // "is_walking" is set only after 0.1 s of continuous input, so brief stick taps
                // trigger "walk" without the full walking state.
                if (isWalkingDelay > 0.1f)
                    m_animator.SetBool("is_walking", walking);
            }
            else
            {
                m_animator.speed = 1;
                isWalkingDelay = 0;
                m_animator.SetBool("is_walking", false);
                if (!randomize)
                    Animate_Random();
            }
        }
        else if (followObject != null)
        {
            SetRandomAnimationsStatus(false);

            var target = followObject.position;
            target.y = transform.position.y;

            transform.LookAt(target);

            // Covers 0.5 × deltaTime of the remaining distance each step, so the pet slows as it
            // nears the target; height is kept fixed.
            var lerp = Vector3.Lerp(transform.position, followObject.position, Time.deltaTime * .5f);
            lerp.y = transform.position.y;
            transform.position = lerp;

            isWalkingDelay += Time.deltaTime;            

            if (isWalkingDelay > .1f)            
                m_animator.SetBool("walk", true);

            if (isWalkingDelay > .3f)
                m_animator.SetBool("is_walking", true);
        }
        else if (isWalkingDelay > 0)
        {
            // Runs once after following stops, because isWalkingDelay is zeroed here; it clears
            // the walk flags and resumes random idle.
            m_animator.SetBool("walk", false);
            m_animator.SetBool("is_walking", false);
            isWalkingDelay = 0;
            if (walking)
                m_animator.speed = 1;
            walking = false;
            Animate_Random();
        }
    }
    public void OnMouseDown()
    {
        // Limits mouse touches to one per second; calling Touch directly skips this limit.
        if (touchDelay < Time.time)
        {
            Touch();
        }
    }

    public void Touch()
    {
        if (!canTouch)
            return;

        // Touches are counted only while the original material is shown, so a dirty pet never
        // reacts with hearts.
        if (m_skinnedMeshRenderer.material == m_originalMaterial)
        {
            touchCount++;
            if (touchCount > 3)
            {
                // Every fourth counted touch plays an effect: Random.Range(0, 100) > 50 gives Love
                // for 51 to 99, otherwise Happy.
                if (Random.Range(0, 100) > 50)
                    PlayEffect(PetEffect.Love);
                else
                    PlayEffect(PetEffect.Happy);

                touchCount = 0;
            }
        }

        touchDelay = Time.time + 1;
        PlayVoice();
    }

    public void PlayVoice(float volume = 1f, bool onlySound = false)
    {
        m_audioSourceVoice.volume = 1;

        // Shuffles the clips and plays the first one whose name does not start with "pet_info",
        // with pitch varied by ±10%.
        AudioClip[] clips = m_soundsHandler.sounds.ToArray();
        MathUtils.Shuffle<AudioClip>(clips);
        foreach (AudioClip ac in clips)
        {
            if (!ac.name.StartsWith("pet_info"))
            {
                if(!onlySound)
                    m_animator.SetTrigger("action_bark");

                m_audioSourceVoice.pitch = Random.Range(.9f, 1.1f);
                m_audioSourceVoice.volume = volume;
                m_audioSourceVoice.PlayOneShot(ac);
                break;
            }
        }
    }

    public void PlayVoiceRandomTime(float volume = 1f)
    {
        StartCoroutine(RunPlayVoiceRandomTime(volume));        
    }
    private IEnumerator RunPlayVoiceRandomTime(float volume = 1f)
    {
        yield return new WaitForSeconds(Random.Range(0, 4));
        PlayVoice(volume);
    }

    public AudioClip GetSound(string soundName)
    {
        return m_soundsHandler.GetSound(soundName);
    }

    public void PlayEffect()
    {
        var effects = (PetEffect[])System.Enum.GetValues(typeof(PetEffect));
        // The integer range excludes Length - 1, so the last enum value is never picked, and
        // picking None plays nothing.
        PlayEffect(effects[Random.Range(0, effects.Length - 1)]);
    }
    public void PlayEffect(PetEffect fx, bool cleanMaterial = true, bool playSfx = true)
    {
        if (fx == PetEffect.None)
            return;

        // Any non-original material, such as dirt, is reset before a new effect unless
        // cleanMaterial is false.
        if((m_skinnedMeshRenderer.material != m_originalMaterial) & cleanMaterial)
        {
            m_skinnedMeshRenderer.material = m_originalMaterial;
            m_skinnedMeshRenderer.material.mainTexture = m_originalTexture;
        }

        var name = fx.ToString().ToLower();
        ParticleSystem ps = null;
        
        foreach (var p in psPool)
        {
            // If any pooled effect is still playing, the call ends here, so effects never overlap.
            if (p.isPlaying)
                return;                        

            if (p.name == name && !p.gameObject.activeInHierarchy)
            {
                p.gameObject.SetActive(true);
                p.Stop();
                ps = p;
                break;
            }
        }

        // Dirt swaps in a blended material that layers the pet-type dirt texture over the
        // original, then plays the tick particles.
        if (fx == PetEffect.Dirt)
        {
            m_skinnedMeshRenderer.material = Resources.Load<Material>("Materials/effect_dirt");
            m_skinnedMeshRenderer.material.SetTexture("_MainTex", m_originalTexture);
            m_skinnedMeshRenderer.material.SetTexture("_MainTex2", Resources.Load<Texture>("Images/dirty_" + this.petType.ToString()));

            fx = PetEffect.Tick;
            name = fx.ToString().ToLower();
        }

        // A new particle system is created from Resources and pooled only when no idle one with
        // this name exists.
        if (ps == null)
        {
            var fxPrefab = Resources.Load<GameObject>("Prefabs/Particle Effects/effect_" + name);
            ps = Instantiate(fxPrefab, transform).GetComponent<ParticleSystem>();
            psPool.Add(ps);
        }
        
        ps.transform.name = name;
        
        // Food particles sit further forward for dogs (0.4) than for cats (0.2), near the mouth.
        if(fx == PetEffect.Food)
        {
            if(petType == PetType.dog)
                ps.transform.localPosition = new Vector3(0, .05f, .4f);
            else
                ps.transform.localPosition = new Vector3(0, .05f, .2f);

        }else if( fx == PetEffect.Tick)
        {
            ps.transform.localPosition = new Vector3(0, -.05f, 0);

        }else
        {
            ps.transform.localPosition = Vector3.zero;
        }
        ps.transform.localRotation = Quaternion.identity;
        
        ps.Play();


        // The effect's sound is optional; when no clip exists under the effect name, only
        // particles play.
        var sfx = Resources.Load<AudioClip>("Prefabs/Particle Effects/Sounds/effect_" + name);
        if (sfx != null & playSfx)
        {
            m_audioSourceEffects.volume = .4f;            
            m_audioSourceEffects.clip = sfx;
            m_audioSourceEffects.Play();
        }
    }
    public void SetRandomAnimationsStatus(bool status)
    {
        randomize = status;

        // The Animator is fetched again here, so this works even if called before Awake.
        m_animator = GetComponent<Animator>();
        m_animator.SetBool("randomize", status);
    }

    public void Animate_Random()
    {
        SetRandomAnimationsStatus(true);
    }

    public void Animate(PetAnimations anim, bool playVoice = true)
    {
        // Repeating the last animation is ignored; the same animation can play again only after a
        // different one has run.
        if (lastAnimation == anim)
            return;

        lastAnimation = anim;

        SetRandomAnimationsStatus(false);
                
        if (playVoice)
            PlayVoice();

        m_animator.SetTrigger("action_" + anim.ToString().ToLower());

        // Eating also shows food particles at the mouth.
        if(anim == PetAnimations.Eat)
        {
            PlayEffect(PetEffect.Food);
            m_animator.SetTrigger("action_eat");
        }
    }

    public void SetJoystick(Joystick joy)
    {
        joystick = joy;
    }

    public void SetColliderEnabled(bool enabled = true)
    {
        transform.GetComponent<BoxCollider>().enabled = enabled;
    }

}
