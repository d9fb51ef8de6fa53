/*
 * Loads one clip from ABManager into source 0. Each click fires "jump", the only trigger in anims,
 * and plays that clip.
 */
using UnityEngine;

public class Penguin : WelveLorCharacter
{
	string[] anims = new string[] {"jump"};

	protected override void Start()
	{
		base.Start();
		clips = new AudioClip[1];
		clips[0] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/penguin", "penguin_1");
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
