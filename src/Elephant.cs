/*
 * A click in idle sets "up". On entering the up state, Update clears it and plays a random clip
 * from 3 to 5. The next idle entry plays a random clip from 0 to 2 after a delay of 1 or 2
 * seconds.
 */
using UnityEngine;

public class Elephant : WelveLorCharacter
{
	int elephantIdle = Animator.StringToHash("Elephant State.elephant_idle");
	int elephantJump = Animator.StringToHash("Elephant State.elephant_up");

	bool elephantInIdle = true;
	/// <summary>
	/// Starts true, so the first idle frame after Start also queues a delayed idle sound.
	/// </summary>
	bool elephantInUp = true;


	void Start()
	{
	}

	void Update()
	{
		stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.fullPathHash == elephantJump && elephantInIdle)
		{
			anim.SetBool("up", false);
			elephantInIdle = false;
			elephantInUp = true;
			sounds[1].clip = clips[Random.Range(3, 6)];
			sounds[1].Play();
		}
		else if (stateInfo.fullPathHash == elephantIdle)
		{
			if (elephantInUp)
			{
				elephantInUp = false;
				sounds[1].clip = clips[Random.Range(0, 3)];
				sounds[1].PlayDelayed(Random.Range(1, 3));
			}
		}
	}

	void OnMouseDown()
	{
		if (stateInfo.fullPathHash == elephantIdle)
		{
			elephantInIdle = true;
			anim.SetBool("up", true);
		}
	}
}
