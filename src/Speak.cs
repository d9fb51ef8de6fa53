/*
 * Drives one blend shape on the companion mesh from the loudness envelope of the playing VoiceSeq,
 * smoothed every LateUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class Speak : MonoBehaviour
{

    public AudioSource audioToSpeak;


    //				Smoothness/blur value to set
    public int blur = 5;
    public float mul = 1.0f;

    /// <summary>
    /// Lerp factor applied per frame: 0.5 halves the remaining gap each frame.
    /// </summary>
    public float blend = 0.5f;
    public float default_value = 20.0f;
    public SkinnedMeshRenderer rendererCompanion;
    public int blend_shape_id;
    float vv;

    VoiceSeq current_voice;

    public bool inverse;


    public void PlayVoiceSeq(VoiceSeq vs)
    {
        this.audioToSpeak.clip = vs.clip;
        this.audioToSpeak.Play();
        this.current_voice = vs;
    }

    public void PlayAudioClipDelayed(AudioClip clip,float delay)
    {
        StartCoroutine(PlayAudioClipDelayedCrt(clip, delay));


    }

    IEnumerator PlayAudioClipDelayedCrt(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayVoiceSeq(new VoiceSeq(clip));
    }

    public void StopVoiceSeq()
    {
        this.audioToSpeak.Stop();
    }

    private void LateUpdate()
    {
        float f=0.0f;
        if (current_voice != null && audioToSpeak != null)
        {
            // The envelope is 0..1, scaled to 0..100 and then by mul; inverse flips it around 100.
            f = current_voice.GetValue(audioToSpeak.time) * 100.0f * mul;
            if (inverse)
            {
                f = 100f-f;
            }
        }

        // With no clip playing, including after StopVoiceSeq or when a clip ends, the shape eases
        // toward default_value.
        if(audioToSpeak == null || !audioToSpeak.isPlaying)
        {
            f = default_value;
        }
        vv = Mathf.Lerp(vv, f, blend);
        // vv itself is not clamped, only the weight applied.
        rendererCompanion.SetBlendShapeWeight(blend_shape_id, Mathf.Clamp(vv, 0, 100));
    }
}
