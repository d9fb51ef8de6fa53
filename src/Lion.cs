/*
 * Loads a roar clip into source 0. Each click fires "roar" or "sit" at random.
 */
using UnityEngine;

public class Lion : WelveLorCharacter
{
	string[] anims = new string[] { "roar", "sit" };

	protected override void Start()
	{
		base.Start();
		clips = new AudioClip[1];
		clips[0] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/lion", "lion_roar_1");
		for (int i = 0; i < clips.Length; i++)
		{
			sounds[i].clip = clips[i];
		}
	}

	void OnMouseDown()
	{
		int animIndex = Random.Range(0, anims.Length);
		anim.SetTrigger(anims[animIndex]);
		// Index 0 is "roar", so the clip plays only with that animation.
		if(animIndex == 0)
			sounds[0].Play();
	}
}
