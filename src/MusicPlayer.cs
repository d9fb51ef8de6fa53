/*
 * Plays one clip on an AudioSource for a set time, then fades its volume to zero over
 * toggleVolumeInSeconds. Only one playback or fade coroutine is tracked, and starting another
 * stops the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{

    public AudioSource audioSource;

    public float toggleVolumeInSeconds = 1f;

    private float initVolume;

    IEnumerator playClip;

    public void Start()
    {
        initVolume = audioSource.volume;
    }

    public void PlayClipForSeconds(AudioClip clip, int seconds, float volume = 0f)
    {
        // A volume of 0 restores the volume read in Start.
        audioSource.volume = volume.Equals(0) ? initVolume : volume;
        audioSource.clip = clip;

        if (playClip != null) StopCoroutine(playClip);
        playClip = PlayClipRtn(seconds);
        StartCoroutine(playClip);
    }

    IEnumerator PlayClipRtn(int seconds)
    {
        audioSource.Play();

        var timming = toggleVolumeInSeconds;

        yield return new WaitForSeconds(seconds);
        
        // Volume drops by deltaTime / toggleVolumeInSeconds each frame, so with the default of 1 a
        // volume of 0.85 reaches zero in 0.85 seconds; the clip itself is not stopped.
        while(audioSource.volume > 0)
        {
            audioSource.volume -= Time.deltaTime / timming;
            yield return null;
        }
    }

    /// <summary>
    /// Fades out the current clip after delay seconds and cancels any pending playback timer.
    /// </summary>
    public void EndPlay(float delay = 0)
    {
        if (playClip != null) StopCoroutine(playClip);
        playClip = EndPlayingClip(delay);
        StartCoroutine(playClip);
    }

     IEnumerator EndPlayingClip(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        var timming = toggleVolumeInSeconds;
        
        while(audioSource.volume > 0)
        {
            audioSource.volume -= Time.deltaTime / timming;
            yield return null;
        }
    }
}
