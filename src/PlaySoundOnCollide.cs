/*
 * Plays its AudioSource on collisions with the chosen tag, or with anything when set to Untagged.
 * It plays at most once per delayToRepeat seconds.
 */
using UnityEngine;

public class PlaySoundOnCollide : MonoBehaviour
{
	public string soundPath;
	public float delayToRepeat;
    public Tags collideWithTag;

	AudioClip clip;
	AudioSource audioScr;

	float delay =-1;//Put it at -1 so it can play at start

	void Start () {
		clip = Resources.Load<AudioClip>(soundPath);
		audioScr = GetComponent<AudioSource>();
		audioScr.clip = clip;
	}


	void Update(){
		// Counts down every frame. A collision can play the sound only after this drops below
		// zero.
		delay -= Time.deltaTime;
	}


	void OnCollisionEnter(Collision other){	

	    if(collideWithTag.Equals(Tags.Untagged) || other.gameObject.tag.Equals(collideWithTag.ToString()))
        { 
            if (delay < 0)
            {
                delay = delayToRepeat;
                audioScr.Play();
            }
        }
	}
}
