/*
 * Plays clips either on a given AudioSource or on pooled sources made on demand, and returns
 * durations so callers can time what follows. Sequences run in a coroutine, one clip after another
 * with a gap; StopAllSounds stops those coroutines and every pooled source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    List<AudioSource> srcPool = new List<AudioSource>();

    /// <summary>
    /// The total counts clip lengths only, not delays; two 1 s clips with delay 0.1 return 2 while
    /// the sequence lasts 2.2 s.
    /// </summary>
    public float PlaySequence(AudioSource source, AudioClip[] audios, float delay = 0.1f) {
        float totalDuration = 0;
        foreach (var audio in audios)
        {
            if(audio != null) totalDuration += audio.length;
        }

        StartCoroutine(PlaySequenceCR(source, audios, delay));

        return totalDuration;
    }

    IEnumerator PlaySequenceCR(AudioSource source, AudioClip[] audios, float delay) {
        foreach (AudioClip clip in audios)
        {
            // Null entries are skipped without any wait.
            if(clip != null) {
                source.clip = clip;
                source.Play();
                yield return new WaitForSeconds(clip.length + delay);
            }
        }
    }

    public float Play(AudioClip audio, AudioSource source) {
        if (audio == null) return 0;
        source.clip = audio;
        source.Play();

        return audio.length;
    }

    public float Play(AudioClip audio) {
        if (audio == null) return 0;
        //busca
        AudioSource firstAvailableSource = null;
        foreach (var src in srcPool) {
            // Pooled sources are keyed by clip name, so replaying a clip restarts its own source
            // while different clips play side by side.
            if(src.name == audio.name) {
                firstAvailableSource = src;
                break;
            }
        }

        //cria
        if (firstAvailableSource == null) {
            // The new source lives on its own unparented GameObject and stays in the pool for
            // reuse.
            var go = new GameObject();
            firstAvailableSource = go.AddComponent<AudioSource>();
            firstAvailableSource.name = audio.name;
            srcPool.Add(firstAvailableSource);
        }

        firstAvailableSource.clip = audio;
        firstAvailableSource.Play();

        return audio.length;
    }

    public void StopAllSounds() {
        // Stops pending sequence steps; a caller-supplied AudioSource is not in the pool, so its
        // current clip keeps playing.
        StopAllCoroutines();

        foreach(AudioSource source in srcPool) {
            source.Stop();
        }
    }
}
