/*
 * Loads two clips but binds neither at Start. Each click fires "jump" and puts clip 0 or 1, chosen
 * at random, on source 0 before playing it.
 */
using UnityEngine;

public class Monkey : WelveLorCharacter
{
	string[] anims = new string[] { "jump" };

	protected override void Start()
	{
		base.Start();
		clips = new AudioClip[2];
		clips[0] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/monkey", "monkey_1");
		clips[1] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/monkey", "monkey_2");
	}

	void OnMouseDown()
	{
		anim.SetTrigger(anims[Random.Range(0, anims.Length)]);
		sounds[0].clip = clips[Random.Range(0, clips.Length)];
		sounds[0].Play();
	}
}
