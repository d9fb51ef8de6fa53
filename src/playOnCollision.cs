/*
 * Plays soundClip once on each trigger enter, through the AudioSource on the same object.
 */
using UnityEngine;

public class playOnCollision : MonoBehaviour
{
    AudioSource source;
    public AudioClip soundClip;
    void Start()
    {
        source = GetComponent<AudioSource>();
        source.clip = soundClip;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter()
    {
        source.PlayOneShot(soundClip);
    }
}
