using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sounds of a pet, looked up by clip name.
/// </summary>
public class SoundsHandler : MonoBehaviour
{
    public List<AudioClip> sounds = new List<AudioClip>();

    /// <summary>
    /// The first sound with that name, or null.
    /// </summary>
    public AudioClip GetSound(string name)
    {
        return sounds.Find(clip => clip != null && clip.name == name);
    }
}
