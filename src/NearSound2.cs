/*
 * Plays a random clip at a random pitch when the companion comes within mindis, and fades it out
 * at one volume unit per second when the companion leaves. A static map shared by all instances
 * holds the instance currently playing for each playGroup. A group member starts a clip only when
 * that slot is empty, and the slot is freed once the player's audio stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class NearSound2 : MonoBehaviour
{
	public Transform target;
	public float mindis;
	public float minPitch = 1;
	public float maxPitch = 1.2f;

	public float minWait = 1.0f;
	public float maxWait = 6.0f;
	
	public AudioSource audio;
	public AudioClip[] clips;
	private float next;

	public int playGroup;
	static Dictionary<int, NearSound2> playingCandidate = new Dictionary<int, NearSound2>();
	
	// Use this for initialization
	void Start ()
	{
		if(! playingCandidate.ContainsKey(playGroup))
			playingCandidate.Add(playGroup, null);
		
		if(target == null)
			target = GameObject.FindGameObjectWithTag("COMPANION").transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if((target.position - this.transform.position).sqrMagnitude < mindis*mindis)
		{
			if(!audio.isPlaying && playingCandidate[playGroup] == null && next <= 0.0f)
			{
				playingCandidate[playGroup] = this;
				
				audio.clip = clips[Random.Range(0, clips.Length)];
				audio.Play();
				audio.pitch = Random.Range(minPitch, maxPitch);
				audio.volume = 1;
				// The cooldown counts from the start of playback, so a wait shorter than the clip
				// allows a replay as soon as it finishes.
				next = Random.Range(minWait, maxWait);
			}
				
		}
		else
		{
			if(audio.isPlaying)
			{
				audio.volume = Mathf.Max(0.0f, audio.volume - Time.deltaTime);
				if(audio.volume <= 0)
					audio.Stop();
			}
		}
		
		if(playingCandidate[playGroup] == this && !audio.isPlaying)
			playingCandidate[playGroup] = null;
		
		if(next>0.0f)
			next -= Time.deltaTime;
	}
}
