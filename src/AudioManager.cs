/*
 * Plays game sounds through a pool of AudioSource components found on this object and its
 * children, giving each new clip to the first idle source. Speech clips go to a companion object
 * instead, and some clips go to one separate source. Awake fills the pool and sets the static
 * instance, so other scripts should call in only after it has run.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recently awakened manager, so a second manager would overwrite
    /// it.
    /// </summary>
    public static AudioManager instance;

    [HideInInspector]
    public AudioSource[] audioSources;

    public AudioClip successClip;
    public AudioClip wrongClip;

    public CompanionBehavior companionBehavior;

    public AudioSource discreteAudioSource;

    void Awake()
    {
        instance = this;
        // The object's own AudioSource, which RequireComponent guarantees, is included, so the
        // pool has at least one entry.
        audioSources = GetComponentsInChildren<AudioSource>();
    }

    public void PlayClip(AudioClip clip)
    {
        var clipStarted = false;
        // If every source is busy, the clip is dropped without notice.
        foreach (var source in audioSources)
        {
            if (clipStarted)
                break;
            if (source.isPlaying)
                continue;
            source.clip = clip;
            source.Play();
            clipStarted = true;
        }
    }

    public bool isPlaying()
    {
        var isPlayingSound = false;
        foreach (var source in audioSources)
        {
            if (!source.isPlaying) continue;
            isPlayingSound = true;
            break;
        }

        return isPlayingSound;
    }

    public float GetClipLength(AudioClip clip)
    {
        var clipLength = 0f;
        foreach (var source in audioSources)
        {
            if (source.isPlaying)
                continue;
            // The clip is set on the first idle source without being played. The method returns 0
            // when all sources are busy.
            source.clip = clip;
            clipLength = source.clip.length;
            break;
        }
        return clipLength;
    }

    /// <summary>
    /// Returns the clip length in seconds, or 0 when no source was free, so a caller can wait that
    /// long.
    /// </summary>
    public float PlaySuccessSound()
    {
        var clipLength = 0f;
        foreach (var source in audioSources)
        {
            if (source.isPlaying)
                continue;
            source.clip = successClip;
            source.Play();
            clipLength = source.clip.length;
            break;
        }
        return clipLength;
    }

    public float PlayWrongSound()
    {
        var clipLength = 0f;
        foreach (var source in audioSources)
        {
            if (source.isPlaying)
                continue;
            source.clip = wrongClip;
            source.Play();
            clipLength = source.clip.length;
            break;
        }
        return clipLength;
    }

    public void PlayClipOnCompanion(AudioClip clip)
    {
        companionBehavior.Say(clip);
    }

    /// <summary>
    /// Returns true only if the companion was idle and was told to speak.
    /// </summary>
    public bool PlayClipOnCompanionIfNotSpeaking(AudioClip clip)
    {
        var clipStartedPlaying = false;
        if (!companionBehavior.IsSpeaking())
        {
            companionBehavior.Say(clip);
            clipStartedPlaying = true;
        }

        return clipStartedPlaying;
    }

    public void PlayDiscreteClip(AudioClip clip)
    {
        // A clip still playing on this source is cut off and replaced.
        discreteAudioSource.clip = clip;
        discreteAudioSource.Play();
    }
}
