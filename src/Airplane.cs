/*
 * Drives a clickable airplane that has two Animator layers. Start plays clips[0] on source 0. A
 * click in the idle flight state sets "flight" and plays clips[1]. A click while in flight sets
 * "turn" and plays clips[2]. Update clears each bool once its state is reached, so each click
 * causes one transition.
 */
using UnityEngine;

public class Airplane : WelveLorCharacter
{
	int flightIdle = Animator.StringToHash("Flight State.airplane_idle");
	int flightInSky = Animator.StringToHash("Flight State.airplane_flight");
	int airplaneTurn = Animator.StringToHash("Airplane Turn.turn");

	/// <summary>
	/// Refreshed every Update, so OnMouseDown reads the state from the latest frame.
	/// </summary>
	AnimatorStateInfo stateInfoFlightState;
	AnimatorStateInfo stateInforAirplaneTurn;

	bool firstFlightInSky;
	bool firstAirplaneTurn;


	#region Base

	void Start()
	{
		sounds[0].clip = clips[0];
		sounds[0].Play();
	}

	void Update()
	{
		stateInfoFlightState = anim.GetCurrentAnimatorStateInfo(0);
		stateInforAirplaneTurn = anim.GetCurrentAnimatorStateInfo(1);

		// The first flags make the reset happen once on entering the state, not on every frame
		// spent there.
		if (stateInfoFlightState.fullPathHash == flightInSky && firstFlightInSky)
		{
			anim.SetBool("flight", false);
			firstFlightInSky = false;
		}

		if (stateInforAirplaneTurn.fullPathHash == airplaneTurn && firstAirplaneTurn)
		{
			anim.SetBool("turn", false);
			firstAirplaneTurn = false;
		}


	}

	void OnMouseDown()
	{ 
		if (stateInfoFlightState.fullPathHash == flightIdle)
		{
			anim.SetBool("flight", true);
			sounds[1].clip = clips[1];
			sounds[1].Play();
			if(!firstFlightInSky)
			{
				firstFlightInSky = true;
			}
		}

		// Both checks read the same cached hash, so a click in idle can't also start a turn.
		if (stateInfoFlightState.fullPathHash == flightInSky)
		{
			anim.SetBool("turn", true);
			sounds[1].clip = clips[2];
			sounds[1].Play();
			firstAirplaneTurn = true;
		}
	}

	#endregion

}
