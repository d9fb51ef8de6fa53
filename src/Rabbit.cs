/*
 * Loads two clips without binding either at Start. Each click fires "jump_short" or "jump_long" at
 * random, independently puts clip 0 or 1 on source 0, and plays it.
 */
using UnityEngine;

public class Rabbit : WelveLorCharacter
{
	string[] anims = new string[] { "jump_short", "jump_long" };

	protected override void Start()
	{
		base.Start();
		clips = new AudioClip[2];
		clips[0] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/rabbit", "rabbit_1");
		clips[1] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/rabbit", "rabbit_2");
	}

	void OnMouseDown()
	{
		anim.SetTrigger(anims[Random.Range(0, anims.Length)]);
		sounds[0].clip = clips[Random.Range(0, clips.Length)];
		sounds[0].Play();
	}
}
