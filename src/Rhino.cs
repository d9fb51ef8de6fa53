/*
 * Loads a chewing clip into source 0. Each click fires "eat", the only trigger in anims, and plays
 * it.
 */
using UnityEngine;

public class Rhino : WelveLorCharacter
{
	string[] anims = new string[] {"eat"};

	protected override void Start()
	{
		base.Start();
		clips = new AudioClip[1];
		clips[0] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/rhino", "rhino_chew");
		for (int i = 0; i < clips.Length; i++)
		{
			sounds[i].clip = clips[i];
		}
	}

	void OnMouseDown()
	{
		anim.SetTrigger(anims[Random.Range(0, anims.Length)]);
		sounds[0].Play();
	}
}
