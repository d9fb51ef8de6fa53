/*
 * Plays companion sounds on an AudioSource that Awake adds to this object. A clip is picked by
 * name either from all clips under Resources "World/Sounds" or from an array the caller passes in.
 * With talk set, clips go through the speak component as a VoiceSeq.
 */
using UnityEngine;

public class CompanionWorldAudio : MonoBehaviour {

	private AudioClip[] audioList;
	private AudioSource audioSorceCompanion;

	public AudioClip currentAudioClip;

	void Awake(){
		audioSorceCompanion = (AudioSource)gameObject.AddComponent (typeof(AudioSource));		
		audioList =  Resources.LoadAll<AudioClip> ("World/Sounds");
	}

	public void PlayCompanionAudio(string audioName){
		foreach (AudioClip clip in audioList) {
			// Every clip with a matching name plays, so duplicate names play together.
			if (clip.name == audioName){
				audioSorceCompanion.PlayOneShot (clip);
			}
		}
	}

	public void PlaySound(AudioClip sound, bool talk = true){
		if (talk) {
			CompanionWorldCore.instance.m_speak.PlayVoiceSeq (new VoiceSeq (audioSorceCompanion.clip));
		}
		audioSorceCompanion.Stop ();
		audioSorceCompanion.PlayOneShot (sound);
	}

	public void PlaySound(string sound, AudioClip[] audios, bool talk = true){
		foreach (AudioClip i in audios) {
			// Only the first match is used; with no match, currentAudioClip is left unchanged.
			if (i.name.Equals(sound)) {
				currentAudioClip = i;
				if (talk) {
					CompanionWorldCore.instance.m_speak.PlayVoiceSeq (new VoiceSeq (i));
				} else {
					audioSorceCompanion.Stop ();
					audioSorceCompanion.PlayOneShot (i);
				}
				break;
			}
		}
		return;
	}

	public void SetSound(string sound, AudioClip[] audios){
		foreach (AudioClip i in audios) {
			if (i.name.Equals(sound)){ 
				currentAudioClip = i;
				audioSorceCompanion.clip = i;
				break;
			}
		}
		return;
	}

	public float GetAudioLength(){
		// Returns one second when no clip has been set.
		return (currentAudioClip != null) ? currentAudioClip.length : 1;
	}
}
