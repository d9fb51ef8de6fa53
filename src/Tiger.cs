/*
 * A click in idle sets "attack". On entering the attack state, Update clears it and plays
 * clips[1]. After that clip's length, truncated to whole seconds, there is a half chance that
 * clips[0] plays. The same chance also runs 0 to 3 seconds after Start.
 */
using System.Collections;
using UnityEngine;

public class Tiger : WelveLorCharacter {

	int idle = Animator.StringToHash("Tiger State.tiger_idle");
	int walking = Animator.StringToHash("Tiger State.tiger_walking");
	int running = Animator.StringToHash("Tiger State.tiger_runnig");
	int attack = Animator.StringToHash("Tiger State.tiger_attack");

	/// <summary>
	/// Latch: a click or a return to idle sets it true, and entering attack sets it false, so the
	/// attack sound plays once per attack.
	/// </summary>
	bool InIdle = true;
	bool InAttack = true;

	void Start () 
	{
		StartCoroutine(PlaySoundIdle(Random.Range(0, 4)));
	}
		
	void Update ()
	{
		// With no controller assigned, the frame is skipped and stateInfo keeps its last value,
		// which OnMouseDown then reads.
		if (anim.runtimeAnimatorController != null) 
		{
			stateInfo = anim.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.fullPathHash == attack && InIdle)
			{
				anim.SetBool("attack", false);
				InIdle = false;

				InAttack = true;
				sounds [1].clip = clips [1];
				sounds [1].Play ();
				StartCoroutine (PlaySoundIdle ((int)sounds [1].clip.length));
			}
			if (stateInfo.fullPathHash == idle && !InIdle) 
			{
				InIdle = true;
				anim.SetBool("attack", false);
			}
		}
	}

	IEnumerator PlaySoundIdle(int s)
	{
		yield return new WaitForSeconds (s);
		DoPlayPlaySoundIdle ();
	}

	void DoPlayPlaySoundIdle()
	{
		if (Random.Range (0, 2) == 1) {
			sounds [1].clip = clips [0];
			sounds [1].Play ();
		}

	}

	void OnMouseDown()
	{
		if (stateInfo.fullPathHash == idle)
		{
			InIdle = true;
			anim.SetBool("attack", true);
		}
	}
}
