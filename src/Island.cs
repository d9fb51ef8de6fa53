/*
 * Plays clips[0] on source 0 at Start. A click in the idle state fires "go". The first frame in
 * the palm state then plays clips[1] on source 1, once per click, guarded by islandInPalm.
 */
using UnityEngine;

public class Island : WelveLorCharacter {

	int islandIdle = Animator.StringToHash("Island State.island_idle");
	int islandPalm = Animator.StringToHash("Island State.island_palm");

	/// <summary>
	/// Starts true, so reaching the palm state without a click still plays its sound once.
	/// </summary>
	bool islandInPalm = true;

	void Start () 
	{
		sounds[0].clip = clips[0];
		sounds[0].Play();
	}

	 void Update ()
	{
		stateInfo = anim.GetCurrentAnimatorStateInfo(0);

		if (stateInfo.fullPathHash == islandPalm && islandInPalm)
		{
			islandInPalm = false;
			sounds[1].clip= clips[1];
			sounds[1].Play();
		}
	}

	void OnMouseDown()
	{ 
		if(stateInfo.fullPathHash == islandIdle)
		{               
			anim.SetTrigger("go");
			islandInPalm = true;
		}
	}
}
