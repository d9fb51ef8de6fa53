/*
 * Switches a coin between day and night looks. It turns a child light on and off, sets one of two
 * fixed emission colors and toggles shadow casting on its mesh renderer. It also fills the base
 * NightEmission color array with the night color before starting the base Start as a separate
 * coroutine. After one frame it applies the current time of day, and it removes its own listener
 * when destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class CoinNightEmission : NightEmission {

	private Color coinEmissionNormalColor = new Color(0.2862745f, 0.172549f, 0f, 1);
	private Color coinEmissionColor = new Color (0.6603774f, 0.4732084f, 0f, 1);
	private UnityAction timeChange;
	public GameObject coinLight;
	protected override IEnumerator Start () {

		materialsEmissionColor = new Color[1] { coinEmissionColor };

		timeChange = new UnityAction (TimeChangeHandler);

		if (WorldManager.instance != null) {				
			WorldManager.instance.climateController.timeOfTheDayChanged.AddListener (timeChange);
		}
		// Base Start runs as its own coroutine; waiting a frame gives it time to set meshRdr,
		// which TimeChangeHandler uses.
		StartCoroutine (base.Start ());
	
		yield return null;

		TimeChangeHandler ();
	
	}
	
	private void TimeChangeHandler(){
		
		if (WorldManager.instance.climateController.timeOfTheDay.Equals (TimeOfTheDay.NIGHT))
			NightValues ();
		else
			DayValues ();

	}
	
	private void DayValues(){
		coinLight.SetActive (false);
		meshRdr.material.SetColor ("_EmissionColor", coinEmissionNormalColor);
		meshRdr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
	}

	private void NightValues(){

		coinLight.SetActive (true);
		meshRdr.material.SetColor ("_EmissionColor", coinEmissionColor);
		meshRdr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
	}

	private void OnDestroy(){
		if (WorldManager.instance != null) {
			WorldManager.instance.climateController.timeOfTheDayChanged.RemoveListener (timeChange);
		}
	}
}
