/*
 * A click in idle sets "drinking". On entering the drinking state, Update clears it and plays
 * clips[1]. After that clip's length, truncated to whole seconds, there is a half chance that
 * clips[0] plays. The same chance also runs once, 0 to 3 seconds after Start.
 */
using System.Collections;
using UnityEngine;

public class Giraffe : WelveLorCharacter {

	int idle = Animator.StringToHash("Giraffe State.giraffe_idle");
	int walking = Animator.StringToHash("Giraffe State.giraffe_walking");
	int running = Animator.StringToHash("Giraffe State.giraffe_runnig");
	int drink = Animator.StringToHash("Giraffe State.giraffe_drinking");

	/// <summary>
	/// Set true by the click and false by Update, so the drinking branch runs once per click.
	/// </summary>
	bool InIdle = true;
	bool InDrinking = true;



	void Start () 
	{
		StartCoroutine(PlaySoundIdle(Random.Range(0, 4)));
	}

	void Update ()
	{
		stateInfo = anim.GetCurrentAnimatorStateInfo(0);

		if (stateInfo.fullPathHash == drink && InIdle)
		{
			anim.SetBool("drinking", false);
			InIdle = false;
			InDrinking = true;
			sounds [1].clip = clips [1];
			sounds [1].Play ();
			StartCoroutine (PlaySoundIdle ((int)sounds [1].clip.length));
		}

	}

	IEnumerator PlaySoundIdle(int s)
	{
		yield return new WaitForSeconds (s);
		DoPlayPlaySoundIdle ();
	}

	void DoPlayPlaySoundIdle()
	{
		// Integer Random.Range(0, 2) gives 0 or 1, so half of the calls play clips[0].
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
			anim.SetBool("drinking", true);
		}
	}
}
