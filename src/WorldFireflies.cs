/*
 * Sets up a fireflies particle system. It raises particle limits for one specific world and places
 * the system at a height that depends on the active scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

public class WorldFireflies : MonoBehaviour {
	
	public ParticleSystem pSystem;
	ParticleSystem.EmissionModule emissionModule;

	IEnumerator Start () {

		emissionModule = pSystem.emission;

		// Waits for WorldManager, so the world data is available for the check below.
		yield return new WaitUntil (() => WorldManager.instance != null);

		if (WorldManager.instance != null && WorldManager.instance.world && WorldManager.instance.world.worldData.id == "PK_NAT_World") {
			pSystem.maxParticles = 4000;
			emissionModule.rate = 500;
		}

		// Scenes not listed keep height 0.
		float y = 0;
		switch (SceneManager.GetActiveScene ().name) {
			case "World":
			case "WorldAR":
				y = 5.32f;
				break;
			case "PetView":
			case "PetViewVR":
				y = 0f;
				break;
		}
		transform.position = new Vector3(0,y,0);

	}
}
