/*
 * A click sets "id" from GetRandomAnimation(3) and fires "go". Update plays clips 0, 1 or 2 on
 * source 1 when the leg-in-head, up or look-around state is entered. Playing a state's sound
 * clears that state's flag and rearms the other two. A state's sound can therefore play again only
 * after one of the other two states has played its own.
 */
using UnityEngine;

public class Jaguar : WelveLorCharacter {
	
	int jaguarLegInHead = Animator.StringToHash("Jaguar State.jaguar_leg_in_head");
	int jaguarUp = Animator.StringToHash("Jaguar State.jaguar_up");
	int jaguarLookAround = Animator.StringToHash("Jaguar State.jaguar_look_around");

	bool jaguarInLegInHead = true;
	bool jaguarInUp = true;
	bool jaguarInLookAround = true;


	#region Base

	void Start () 
	{
		
	}

	void Update ()
	{
		stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if(stateInfo.fullPathHash == jaguarLegInHead && jaguarInLegInHead) 
		{
			jaguarInLegInHead = false;
			jaguarInLookAround = true;
			jaguarInUp = true;
			sounds[1].clip= clips[0];
			sounds[1].Play();
		}
		else if(stateInfo.fullPathHash == jaguarUp && jaguarInUp)
		{
			jaguarInUp = false;
			jaguarInLookAround = true;
			jaguarInLegInHead = true;
			sounds[1].clip= clips[1];
			sounds[1].Play();
		}
		else if(stateInfo.fullPathHash == jaguarLookAround && jaguarInLookAround)
		{
			jaguarInLookAround = false;
			jaguarInUp = true;
			jaguarInLegInHead = true;
			sounds[1].clip= clips[2];
			sounds[1].Play();
		}
	}

	void OnMouseDown()
	{
		anim.SetInteger("id", GetRandomAnimation(3));
		anim.SetTrigger("go");
	}
		
	#endregion

}
