/*
 * On a click, stops every AudioSource in the scene whose clip differs from the main camera's clip.
 * It then plays startClip once on this object's source. After that clip's length it sets endClip
 * as the source's clip, without playing it.
 */
using System.Collections;
using UnityEngine;

public class playOnTouch : MonoBehaviour
{
	public AudioClip startClip;
	public AudioClip endClip;
	AudioSource audioSource;
	public AudioClip bgClip;
	Camera sceneCamera;
	AudioSource CameraAudiosource;

	AudioSource[] allAudioSources;

	bool firstTimePlay = false;



	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		sceneCamera = Camera.main;
		CameraAudiosource = sceneCamera.GetComponent<AudioSource>();
		// If the camera has no AudioSource, bgClip keeps its inspector value.
		if(CameraAudiosource)
		{
			bgClip = CameraAudiosource.clip;
		}
	}

	void Update()
	{
	}

	void OnMouseDown()
	{
		StartCoroutine(playSound());

	}

	void StopAllAudio()
	{
		allAudioSources = FindObjectsOfType<AudioSource>();
		for (int i = 0; i < allAudioSources.Length; i++)
		{
			// Any source whose clip equals bgClip keeps playing, this one included if it holds
			// that clip.
			if (allAudioSources[i].clip != bgClip)
			{
				allAudioSources[i].Stop();
			}
		}
	}

	IEnumerator playSound()
	{

		StopAllAudio();
		// Assigning the clip first lets the wait below read startClip's length, because
		// PlayOneShot does not change clip.
		audioSource.clip = startClip;
		audioSource.PlayOneShot(startClip);
		yield return new WaitForSeconds(audioSource.clip.length);
		if (endClip != null)
		{
			audioSource.clip = endClip;
		}

	}



}
