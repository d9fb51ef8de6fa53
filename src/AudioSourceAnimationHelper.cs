/*
 * Starts the AudioSource at the given index of audioSources; an index outside the array throws.
 */
using UnityEngine;

public class AudioSourceAnimationHelper : MonoBehaviour
{
    public AudioSource[] audioSources;

    public void Play(int index) {
        audioSources[index].Play();
    }
}
