/*
 * Adds sound to a chicken Animator. A click in idle sets "jump". When the jump state is entered,
 * Update clears the bool, plays clips[3] and schedules a possible idle sound for after it. A
 * coroutine started at Start schedules the first such chance 0 to 3 seconds in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chicken : WelveLorCharacter {

	int idle = Animator.StringToHash("Chicken State.chicken_idle");
	int walking = Animator.StringToHash("Chicken State.chicken_walking");
	int running = Animator.StringToHash("Chicken State.chicken_runnig");
	int jump = Animator.StringToHash("Chicken State.chicken_jump");

	/// <summary>
	/// Latch that is false from the jump until idle is seen again, so the jump sound plays once per
	/// jump.
	/// </summary>
	bool InIdle = true;

	void Start () 
	{
		StartCoroutine(PlaySoundIdle(Random.Range(0, 4)));
	}

	void Update ()
	{
		stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.fullPathHash == jump && InIdle)
		{
			anim.SetBool("jump", false);
			InIdle = false;

			sounds [1].clip = clips [3];
			sounds [1].Play ();
			// The cast truncates the clip length, so a 2.7 s clip waits 2 s.
			StartCoroutine (PlaySoundIdle ((int)sounds [1].clip.length));
		}
		if (stateInfo.fullPathHash == idle && !InIdle) 
		{
			InIdle = true;
			anim.SetBool("jump", false);
		}
	}

	IEnumerator PlaySoundIdle(int s)
	{
		yield return new WaitForSeconds (s);
		DoPlayPlaySoundIdle ();
	}

	void DoPlayPlaySoundIdle()
	{
		// Integer Random.Range(0, 2) returns 0 or 1, giving a half chance; aux picks one of clips
		// 0 to 2.
		if (Random.Range (0, 2) == 1) {
			int aux = Random.Range (0, 3);
			sounds [1].clip = clips [aux];
			sounds [1].Play ();
		}

	}




	void OnMouseDown()
	{
		if (stateInfo.fullPathHash == idle)
		{
			anim.SetBool("jump", true);
		}
	}
}
