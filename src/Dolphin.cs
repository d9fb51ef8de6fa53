/*
 * A click in idle sets "jump" with a random "type" of 1 or 2, since the integer maximum is
 * excluded. Once either jump state is reached, Update resets both parameters and rearms
 * dolphinInIdle. The next idle entry then plays one random clip from 0 to 3 after a delay of 1 or
 * 2 seconds.
 */
using UnityEngine;

public class Dolphin : WelveLorCharacter
{

	int dolphinIdle = Animator.StringToHash("Dolphin State.dolphin_idle");
	int dolphinJumpFront = Animator.StringToHash("Dolphin State.dolphin_jump_front");
	int dolphinJumpSide = Animator.StringToHash("Dolphin State.dolphin_jump_side");

	bool dolphinInIdle = true;

	void Start()
	{
	}

  	void Update()
	{
		stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.fullPathHash == dolphinJumpFront || stateInfo.fullPathHash == dolphinJumpSide)
		{
			anim.SetBool("jump", false);
			anim.SetInteger("type", 0);
			dolphinInIdle = true;
		}
		else if (stateInfo.fullPathHash == dolphinIdle)
		{
            if (dolphinInIdle)
            {
                sounds[1].clip = clips[Random.Range(0, 4)];
                sounds[1].PlayDelayed(Random.Range(1, 3));
                dolphinInIdle = false;
            }
		}
	} 

	void OnMouseDown()
	{
		if (stateInfo.fullPathHash == dolphinIdle)
		{
			anim.SetBool("jump", true);
			anim.SetInteger("type", Random.Range(1, 3));
			// Clearing the flag keeps the idle branch from queuing a sound during the frames
			// before the jump state starts.
			dolphinInIdle = false;
		}
	}
}
