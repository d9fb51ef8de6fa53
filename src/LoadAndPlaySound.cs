/*
 * On Start, adds an AudioSource and plays a clip at the set volume. The clip loads from Resources
 * when no ABManager instance exists and from the named bundle otherwise; nothing plays if no clip
 * is found.
 */
using UnityEngine;

public class LoadAndPlaySound : MonoBehaviour {

    public string resourceClipPath;
    public string assetBundle, assetName;
    public float volume;

    void Start()
    {
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();

        AudioClip clip = null;

        if (ABManager.GetInstance() == null)
        {
            clip = Resources.Load<AudioClip>(resourceClipPath);
        }
        else
        {
            clip = ABManager.GetInstance().GetAsset<AudioClip>(assetBundle, assetName);
        }

        if (clip != null)
        {
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.Play();
        } 
    }
   
}
