/*
 * Animates a clickable letter. Each fixed step eases its scale toward a target that grows while it
 * is highlighted or just clicked, and blends its rotation between rest_rot and a camera-facing
 * rotation while it is highlighted or taken. A click plays the letter's clip through the
 * NameLetterInSpace audio source, and Kill hands the letter to physics and destroys it after three
 * seconds.
 */
using UnityEngine;
using System;

public class SpaceLetter : MonoBehaviour
{
    public bool highlight;
    private float size_state;
    private float size_vel;
    public float size_increment = 1;
    public float grow_vel = 3;
    public float grow_k = 0.1f;
    public char id;
    public bool taken;
    private Vector3 base_size;
    private float mdt;
    public Quaternion rest_rot;
    public Quaternion hl_rot;
    float rot_mix;
    float rot_mix_vel;
    float rot_mix_k = 0.03f;
    public AudioClip clip;
    private AudioSource audioNameLetter;
    // Start is called before the first frame update
    void Start()
    {
        base_size = transform.localScale;
        // With this start value the factor 1 + size_state × size_increment is 0, so the letter
        // grows in from nothing.
        size_state = -1f / size_increment;
    }

    void OnMouseDown()
    {

        // Adds 0.5 to the size target in FixedUpdate for half a second as click feedback.
        mdt = 0.5f;

        audioNameLetter = GameObject.Find("NameLetterInSpace").GetComponent<AudioSource>();
        var name = this.gameObject.name[7];

        audioNameLetter.clip = clip;

        if (audioNameLetter.clip != null)
        {
            audioNameLetter.Play();
        }
    }

    public void Kill()
    {
        gameObject.AddComponent<Rigidbody>();
        Destroy(gameObject, 3);
    }

    void FixedUpdate()
    {
        float tgsz = 0;
        if (highlight)
        {
            tgsz += 1;
        }
        else
        {
            transform.localRotation = Quaternion.Lerp(transform.localRotation, rest_rot, 0.5f * Time.fixedDeltaTime);
        }
        var cam = Camera.main;
        rot_mix_vel *= 0.8f;
        // Damped spring: the velocity decays by 0.8 each step, the value moves rot_mix_k of the
        // way toward 1 or 0, and the velocity is then rederived from the change.
        float trg_rot_mix = Mathf.Clamp(rot_mix + rot_mix_vel * Time.fixedDeltaTime, 0, 1);
        if (highlight || taken)
            trg_rot_mix += (1 - trg_rot_mix) * rot_mix_k;
        else
            trg_rot_mix += (0 - trg_rot_mix) * rot_mix_k;
        rot_mix_vel = (trg_rot_mix - rot_mix) / Time.fixedDeltaTime;
        rot_mix = trg_rot_mix;
        // LookAt is used only to capture the camera-facing rotation into hl_rot; the rotation
        // actually applied is the blend two lines below.
        transform.LookAt(cam.transform.position, cam.transform.up);
        hl_rot = transform.localRotation;
        transform.localRotation = Quaternion.Lerp(rest_rot, hl_rot, rot_mix);

        if (mdt > 0)
        {
            tgsz += 0.5f;
            mdt -= Time.fixedDeltaTime;
        }
        size_vel *= 0.8f;
        var sz = size_state + size_vel * Time.fixedDeltaTime;
        // The same spring drives size. A highlighted letter during a click pulse has tgsz 1.5, so
        // its scale tends to base_size × (1 + 1.5 × size_increment).
        sz += (tgsz - sz) * grow_k;
        size_vel = (sz - size_state) / Time.fixedDeltaTime;
        size_state = sz;
        transform.localScale = base_size * (1 + size_state * size_increment);
    }

    private char getLetterChar(char c)
    {
        if (c.Equals('á'))
        {
            return 'a';
        } else if (c.Equals('é'))
        {
            return 'e';
        } else if (c.Equals('í'))
        {
            return 'i';
        } else if (c.Equals('ó'))
        {
            return 'o';
        } else if (c.Equals('ú'))
        {
            return 'u';
        }

        return c;
    }
}
