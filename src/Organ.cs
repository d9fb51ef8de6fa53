/*
 * Makes an organ playable at Start. Each of eight child keys, four under keys_white_top and four
 * under keys_white_bottom, gets a BoxCollider, an Organ_Key and an audio source holding its own
 * clip. That source is then passed to MusicNotes with a fixed offset.
 */
using UnityEngine;

public class Organ : WelveLorCharacter
{

	void Start ()
	{
		
		GameObject obj;
		for (int i = 1; i <= 4; i++) 
		{
			// Top children are named key_white_top_0N and bottom ones keys_white_bottom_0N. If a
			// name doesn't match, Find returns null and the chained call throws.
			obj = gameObject.transform.Find("keys_white_top").transform.Find("key_white_top_0"+i).gameObject;
			AddOrganComponents(obj);
			// Top keys use clips 0 to 3.
			AddOrganKeySound(obj, i, -1);
		}

		for (int i = 1; i <= 4; i++) 
		{
			obj = gameObject.transform.Find("keys_white_bottom").transform.Find("keys_white_bottom_0"+i).gameObject;
			AddOrganComponents(obj);
			// Bottom keys use clips 4 to 7, so clips must hold at least
			// eight.
			AddOrganKeySound(obj, i, 3);
		}
	}

	void AddOrganComponents(GameObject obj)
	{
		obj.AddComponent<BoxCollider>();
		obj.AddComponent<Organ_Key>();
	}
		

	/// <summary>
	/// num shifts i into clips: top key 1 with -1 reads clips[0], and bottom key 4 with 3 reads
	/// clips[7].
	/// </summary>
	void AddOrganKeySound(GameObject obj, int i, int num)
	{
		Organ_Key o = obj.GetComponent<Organ_Key>();
		o.AddAudioSources(obj, 1);
		// The components are read back from the key, so sounds[0] is the first AudioSource on that
		// key.
		o.sounds = o.GetComponents<AudioSource>();
		o.sounds[0].clip = clips[i + num];
		MusicNotes.addMusicNotes(gameObject, o.sounds, new Vector3(0, 1.1f, 0.4f), new Vector3(0, 0, 0));
	}
}
