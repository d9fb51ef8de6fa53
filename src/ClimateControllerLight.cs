/*
 * At start, registers this object's required Light as the climate controller's world light, if a
 * WorldManager exists.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class ClimateControllerLight : MonoBehaviour {

	void Start () {
		if (WorldManager.instance != null) {
			WorldManager.instance.climateController.worldLight = GetComponent<Light> ();
		}

	}

}
