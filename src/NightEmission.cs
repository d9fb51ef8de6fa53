/*
 * Gives a renderer's materials an emissive night look and restores them by day. In a valid scene
 * and on an object whose name is not blacklisted, Init fetches the renderer chosen by
 * rendererType, takes a snapshot of each material's shader keywords and emission color, and
 * applies night values if it is already night. One frame later it subscribes to the climate
 * controller's time-of-day event, which switches between the night values and the snapshot.
 * materialsEmissionColor must be filled before Start runs, by a subclass or by
 * GenericNightEmission.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Linq;

public class NightEmission : MonoBehaviour {

	protected MeshRenderer meshRdr;
	protected SkinnedMeshRenderer skinnedRdr;

	/// <summary>
	/// One emission color per material index; SetMaterialsEmissions loops over this array, not over
	/// the materials.
	/// </summary>
	public Color[] materialsEmissionColor;

	public RendererType rendererType;

	private UnityAction onTimeChangeHandler;

	private string[] blacklist = new[] { "dog_eyes", "cat_eyes", "eye_right_body", "eye_left_body" };

	/// <summary>
	/// Stored only for materials that had at least one shader keyword; other entries stay at their
	/// defaults.
	/// </summary>
	private string[][] initialShaderKeywords;
	private Color[] initialEmissionColor;

	protected virtual IEnumerator Start(){

		if (!ClimateController.VALID_SCENES.Contains (SceneManager.GetActiveScene ().name))
			Destroy (this);
		else {
			foreach(string blacklistedName in blacklist){

				if (transform.name == blacklistedName) {
					Destroy (this);
				}

			}

			Init ();

			yield return null;

			onTimeChangeHandler = new UnityAction (TimeChangeHandler);

			if (WorldManager.instance != null) {				
				WorldManager.instance.climateController.timeOfTheDayChanged.AddListener (onTimeChangeHandler);
			}
		}
	
	}

	private void Init(){

		if (WorldManager.instance != null) {

			switch (rendererType) {
			case RendererType.MeshRenderer:
				meshRdr = GetComponent<MeshRenderer> ();
				// The snapshot must come before any night values are applied, or the day restore
				// would bring back the night settings.
				GetInitialMaterialsValues (meshRdr.materials);
				break;
			case RendererType.SkinnedMeshRenderer:
				skinnedRdr = GetComponent<SkinnedMeshRenderer>();
				GetInitialMaterialsValues (skinnedRdr.materials);
				break;
			}

			if (WorldManager.instance.climateController.IsNight ())
				SetNightValues ();

		}

	}

	private void GetInitialMaterialsValues(Material[] materials){
	
		initialShaderKeywords = new string[materials.Length][];
		initialEmissionColor = new Color[materials.Length];

		for (int i = 0; i < materials.Length; i++) {

			if (materials [i].shaderKeywords.Length > 0) {

				initialShaderKeywords [i] = materials [i].shaderKeywords;
				initialEmissionColor [i] = materials [i].GetColor ("_EmissionColor");

			}

		}

	}

	private void TimeChangeHandler(){
		
		if (WorldManager.instance.climateController.timeOfTheDay.Equals (TimeOfTheDay.NIGHT))
			SetNightValues ();
		else
			UnsetNightValues ();

	}

	private void SetNightValues(){

		switch (rendererType) {
		case RendererType.MeshRenderer:
			SetMaterialsEmissions (meshRdr.materials);
			break;
		case RendererType.SkinnedMeshRenderer:
			SetMaterialsEmissions (skinnedRdr.materials);
			break;
		}

	}

	private void UnsetNightValues(){

		switch (rendererType) {
		case RendererType.MeshRenderer:
			UnsetMaterialsEmissions (meshRdr.materials);
			break;
		case RendererType.SkinnedMeshRenderer:
			UnsetMaterialsEmissions (skinnedRdr.materials);
			break;
		}

	}

	private void SetMaterialsEmissions(Material[] materials){

		for (int i = 0; i < materialsEmissionColor.Length; i++) {

			// Replaces all existing keywords with only _EMISSION; the originals survive only in
			// the snapshot.
			materials [i].shaderKeywords = new string[1] { "_EMISSION" };
			materials [i].SetColor ("_EmissionColor", materialsEmissionColor [i]);

		}

	}

	private void UnsetMaterialsEmissions(Material[] materials){

		// Restores every material from the snapshot by index, so the material count must match the
		// count recorded in Init.
		for (int i = 0; i < materials.Length; i++) {

			materials [i].shaderKeywords = initialShaderKeywords [i];
			materials [i].SetColor ("_EmissionColor", initialEmissionColor [i]);

		}

	}
	
	private void OnDestroy () {

		// Restores the day materials only if Init actually fetched a renderer.
		if (meshRdr != null || skinnedRdr != null)
			UnsetNightValues ();

		if (WorldManager.instance != null && onTimeChangeHandler != null) {
			WorldManager.instance.climateController.timeOfTheDayChanged.RemoveListener (onTimeChangeHandler);
		}
	}
}
