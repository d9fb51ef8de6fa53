/*
 * Gets two clips from ABManager and binds them to sources 0 and 1. A click fires "jump" or
 * "eat_fly" with clip 0. While the idle state is current, Update restarts clip 1 with a delay of 0
 * to 3 seconds whenever it isn't playing.
 */
using UnityEngine;

public class Frog : WelveLorCharacter
{
	string[] anims = new string[] {"jump", "eat_fly"};

	protected override void Start()
	{
		base.Start();
		clips = new AudioClip[2];
		clips[0] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/frog", "frog1");
		clips[1] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/frog", "frog2");
		for (int i = 0; i < clips.Length; i++)
		{
			sounds[i].clip = clips[i];
		}
	}

	public void Update()
	{
		// The state hash is computed from the string on every frame, not cached in a field.
		if(anim.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Frog State.idle") && !sounds[1].isPlaying)
			sounds[1].PlayDelayed((float)Random.Range(0, 4));
	}

	void OnMouseDown()
	{
		anim.SetTrigger(anims[Random.Range(0, anims.Length)]);
		sounds[0].Play();
	}


}
