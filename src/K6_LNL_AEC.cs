/*
 * Runs a quiz in which the player is shown an ecosystem scene and must pick, from two to four
 * animal buttons, the one that lives there. Start builds the play order with PrepareOptionsToPlay,
 * places the first scene with SetFirstEcosystem and plays the intro. It then chains coroutines:
 * PlayNewOptionSound speaks the question, then CreateButtonOptions spawns the buttons. A correct
 * answer shows the animal and the next button. The next button runs ContinueNextOption,
 * SetNewOption and TravelToNextEcosystem, which slides the next scene in and restarts the question
 * near the end of the trip. currentOption, previousOption, indexOpt and difficult carry the
 * progress between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class K6_LNL_AEC : LearningActivity{

	public Transform cameraTransform;
	public AnimateCamera animateCamera;
	public CameraGradientUtils gradientUtils;

	public Gradient DESERT_SKY_GRADIENT;
	public Gradient JUNGLE_SKY_GRADIENT;
	public Gradient UNDERWATER_SKY_GRADIENT;
	public Gradient BEACH_SKY_GRADIENT;
	public Gradient SABANNA_SKY_GRADIENT;
	public Gradient TUNDRA_SKY_GRADIENT;

	public Animator cameraAnimator;
	public GlobalFog globalFog;
	public DepthOfField depthOfField;

	public System.Action onCorrectAnswer;
	public System.Action onWrongAnswer;

	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	private static string WIN_LANDS = "L4";

	private string INFO_INTELLIGENCE_SIMULATE = "K6_LNL_AEC";
	private string INTRO_CLIP = "companion_intro_help_me_find_ecosystem_animal";
	/// <summary>
	/// Index that the intro clip gets in instructionsCompanion; PrepareInstructions must add the
	/// clips in the same order as these two indexes.
	/// </summary>
	private static int INTRO_CLIP_INDEX = 0;
	private string QUESTION_1_CLIP = "companion_what_animal_live_this_place";
	private static int QUESTION_1_CLIP_INDEX = 1;

	/// <summary>
	/// Resting camera position; CAMERA_POS_2 is the same point raised to y 7, and the camera arcs
	/// up to it during each travel.
	/// </summary>
	private static Vector3 CAMERA_POS_1 = new Vector3(0f, 0.6599998f, 5.476575f);
	private static Vector3 CAMERA_POS_2 = new Vector3(0f, 7f, 5.476575f);

	/// <summary>
	/// Number of questions in a run; it sizes the progress bar and the length of optionsToPlay.
	/// </summary>
	private static int questionsToPlay = 9;
	/// <summary>
	/// Seconds each travel between scenes lasts; it is also the duration of the sky gradient
	/// change.
	/// </summary>
	private static float travelDuration = 4f;

	/// <summary>
	/// Each button layout is a pair of corner points in the 0..1 range, passed to SetButtonRect;
	/// e.g. the first of two buttons spans x .25–.5 and y .6–1.
	/// </summary>
	private static Vector2[][] twoButtons = { new Vector2[] { new Vector2(.25f, 0.6f), new Vector2(.5f, 1f) }, new Vector2[] { new Vector2(.5f, .1f), new Vector2(.75f, 0.5f) } };
	private static Vector2[][] threeButtons = { new Vector2[] { new Vector2(0.125f, 0.6f), new Vector2(0.375f, 1f) }, new Vector2[] { new Vector2(0.375f, 0.1f), new Vector2(0.625f, 0.5f) }, new Vector2[] { new Vector2(0.625f, 0.1f), new Vector2(0.875f, 0.5f) } };
	private static Vector2[][] fourButtons = { new Vector2[] { new Vector2(0f, 0.6f), new Vector2(.25f, 1f) }, new Vector2[] { new Vector2(.25f, 0.6f), new Vector2(.5f, 1f) }, new Vector2[] { new Vector2(.5f, .1f), new Vector2(.75f, 0.5f) }, new Vector2[] { new Vector2(.75f, .1f), new Vector2(1f, 0.5f) } };

	/// <summary>
	/// Card ids that allOptions passes to EcosystemAnimal as strings; CorrectAnswer and WrongAnswer
	/// hand them on to ActivityManager through acchievementId.
	/// </summary>
	public enum cards {
		UAC_RACDS, UAC_RACSA, UAC_RACSE, UAD_RACMA, UAC_RACPO
	};

	/// <summary>
	/// Pool of every playable animal with its ecosystem, scale, world position and rotation;
	/// CreateAnimal uses the last three to place the model. Savanna has five entries, desert three
	/// and the other ecosystems two each.
	/// </summary>
	private List<EcosystemAnimal> allOptions = new List<EcosystemAnimal>() {
		new EcosystemAnimal("lizard","lizard", "lizard", cards.UAC_RACDS.ToString(), Ecosystem.DESERT, Vector3.one, new Vector3(0, 0.01f, 3.42f), Vector3.zero),
		new EcosystemAnimal("rabbit","rabbit", "rabbit", cards.UAC_RACDS.ToString(), Ecosystem.DESERT, new Vector3(0.8f, 0.8f, 0.8f), new Vector3(0, 0, 3.03f), Vector3.zero),
		new EcosystemAnimal("wolf","wolf", "wolf", cards.UAC_RACDS.ToString(), Ecosystem.DESERT, new Vector3(0.8f, 0.8f, 0.8f), new Vector3(0, 0, 3.03f), Vector3.zero),
		new EcosystemAnimal("elephant","elephant", "elephant", cards.UAC_RACSA.ToString(), Ecosystem.SAVANNA, Vector3.one, new Vector3(0f, 0.088f, 3.28f), Vector3.zero),
		new EcosystemAnimal("lion","lion", "lion", cards.UAC_RACSA.ToString(), Ecosystem.SAVANNA, Vector3.one, new Vector3(0f, 0.080f, 3.28f), Vector3.zero),
		new EcosystemAnimal("giraffe","giraffe", "giraffe", cards.UAC_RACSA.ToString(), Ecosystem.SAVANNA, Vector3.one, new Vector3(0f, 0.081f, 3.28f), Vector3.zero),
		new EcosystemAnimal("rhino","rhino", "rhino", cards.UAC_RACSA.ToString(), Ecosystem.SAVANNA, new Vector3(1.2f, 1.2f,1.2f), new Vector3(0f, 0.080f, 3.17f), new Vector3(0, 0, 2.53f)),
		new EcosystemAnimal("zebra","zebra", "zebra", cards.UAC_RACSA.ToString(), Ecosystem.SAVANNA, new Vector3(0.8f, 0.8f, 0.8f), new Vector3(0f, 0.084f, 3.28f), Vector3.zero),
		new EcosystemAnimal("monkey","monkey", "monkey", cards.UAC_RACSE.ToString(), Ecosystem.JUNGLE, Vector3.one, new Vector3(0, 0.139f, 3.53f), Vector3.zero),
		new EcosystemAnimal("frog","frog", "frog_s", cards.UAC_RACSE.ToString(), Ecosystem.JUNGLE, new Vector3(0.8f, 0.8f, 0.8f), new Vector3(0, 0.1319999f, 3.69f), Vector3.zero),
		new EcosystemAnimal("turtle","turtle", "turtle", cards.UAD_RACMA.ToString(), Ecosystem.MARINE, Vector3.one, new Vector3(0f, -22.2f, -3f), new Vector3(0, 0, 0)),
		new EcosystemAnimal("dolphin","dolphin", "dolphin", cards.UAD_RACMA.ToString(), Ecosystem.MARINE, Vector3.one, new Vector3(0, -22.2f, -3f), new Vector3(50f, 0, 0)),
		new EcosystemAnimal("penguin","penguin", "penguin", cards.UAC_RACPO.ToString(), Ecosystem.POLAR, new Vector3(0.8f, 0.8f, 0.8f), new Vector3(-0.24f, 0f, 2f), new Vector3(0, -42.38f, 0)),
		new EcosystemAnimal("sealion","sealion", "sealion", cards.UAC_RACPO.ToString(), Ecosystem.POLAR, Vector3.one, new Vector3(-0.52f, 0f, 1.16f), new Vector3(0, -45f, 0))
	};

	/// <summary>
	/// Tip clip names for each ecosystem; SelectTipsEcosystem picks the list and PlayTipsEcosystem
	/// loads one of its clips at random.
	/// </summary>
	private List<string> tipsDeserts = new List<string> {"companion_tips_ecosystem_deserts_most_challenging",
		"companion_tips_ecosystem_deserts_good_location"};

	private List<string> tipsSavanna = new List<string> {"companion_tips_ecosystem_savannas_scarce_vegetation",
		"companion_tips_ecosystem_many_animals_migrate_out"};

	private List<string> tipsJungle = new List<string> {"companion_tips_ecosystem_rainforests_called"};

	private List<string> tipsPolar = new List<string> {"companion_tips_ecosystem_poles_susface_planet",
		"companion_tips_ecosystem_northern_polar_called_arctic",
		"companion_tips_ecosystem_polar_habitants_very_cold"};

	private List<string> tipsMarine = new List<string> { "companion_tips_ecosystem_ocenas_cover_70_earths_surface",
		"companion_tips_ecosystem_did_you_know_70_oxygen",
		"companion_tips_ecosystem_ocenas_two_thirds_our_planet" };

	// Lista de opciones a jugar siguiendo las reglas de la actividad
	private List<EcosystemAnimal> optionsToPlay = new List<EcosystemAnimal> ();
	/// <summary>
	/// Static, so these keep their values across instances; SetNewOption shifts currentOption into
	/// previousOption before it loads the next entry.
	/// </summary>
	private static EcosystemAnimal currentOption;
	private static EcosystemAnimal previousOption;
	// Lista de botones que se estan creando
	private List<SimpleButton> inGameButtons;
	// Referencia al boton que tiene la opcion correcta
	private SimpleButton correctButton;

	/// <summary>
	/// Scene of the question now shown; TravelToNextEcosystem destroys it and replaces it with
	/// nextEcosystem once the slide is over.
	/// </summary>
	private GameObject currentEcosystem;

	[Header("UI Buttons")]
	public Button buttonNext;
	private FadingUI nextButtonFading;

	// En este container se guardaran los botones de opciones
	public Transform optionsButtonsContainer;
	public GameObject[] buttons;
	// Referencia al prefab que se instanciara para cada boton
	public GameObject optionButtonReference;

	[Header("World")]
	public Transform plane;
	private GameObject birdPrefab;

	[Header("Sounds")]
	private AudioSource audioSource;
	private AudioClip travelSound;

	/// <summary>
	/// Index into optionsByDifficult; CorrectAnswer raises it by one, up to the last entry, and
	/// wrong answers leave it alone.
	/// </summary>
	private int difficult = 0;
	/// <summary>
	/// Button layout for each value of difficult: two buttons at 0–2, three at 3–5 and four at 6–8.
	/// So the fourth question after three correct answers has three buttons, and the seventh has
	/// four.
	/// </summary>
	Vector2[][][] optionsByDifficult =
	{
		twoButtons, twoButtons, twoButtons,
		threeButtons, threeButtons, threeButtons,
		fourButtons, fourButtons, fourButtons
	};

	private VFS vfs;

	/// <summary>
	/// Seconds of question clip plus ecosystem name clip; it is set by
	/// PlayInstructionAndNameEcosystem and read by PlayNewOptionSound.
	/// </summary>
	private float timeInstructionName;
	/// <summary>
	/// Seconds ContinueNextOption waits before changing scene; it is the tip clip length, or 0 when
	/// no tip plays.
	/// </summary>
	private float timeTips;
	/// <summary>
	/// Flips on each call of SelectTipsEcosystem, so tips play on every other scene change.
	/// </summary>
	private bool playTips = true;

	/// <summary>
	/// The next* fields are filled by SetNextEcosystemValues and read by InstantiateNextEcosystem,
	/// SetPlaneMaterial and the travel, so they must be set first.
	/// </summary>
	private string nextEcosystemPath = "";
	private string nextEcosystemAssetBundle = "";
	private string nextEcosystemAssetName = "";
	private float nextEcoYPos = 0;
	private Gradient nextEcoSkyGradient;
	private Material planeMaterial;
	private Transform nextEcosystemTransform;
	/// <summary>
	/// Start and end of the incoming scene's slide, z -200 to the origin.
	/// </summary>
	private Vector3 nextEcosystemInitPosition;
	private Vector3 nextEcosystemTravelPosition;
	private GameObject nextEcosystem;

	protected override void Awake() {
		base.Awake();
		ViewManager.instance.bannerCompanion.SetBannerWhite();

		// Caps the run at ten questions.
		if (questionsToPlay > 10) {
			questionsToPlay = 10;
		}

		// This AudioSource plays the looping scene ambience in PlayEcosystemSound, apart from the
		// AudioManager clips.
		audioSource = GetComponent<AudioSource>();
		nextButtonFading = buttonNext.GetComponent<FadingUI>();
	}

	protected override void Start() {
		base.Start();

		vfs = new VFS();
		// With an asset bundle manager, assets are looked up in the language folder and then the
		// root; otherwise they come from local AssetBundle folders, some of them per language.
		if (ABManager.GetInstance () != null) {
			vfs.useAB = true;
			vfs.AddLocation ("/" + DataManager.lang + "/");
			vfs.AddLocation ("/");
		} else {
			vfs.AddLocation ("AssetBundle/K6_LNL_AEC/");
			vfs.AddLocation ("AssetBundle/Experiences/Models/");
			vfs.AddLocation ("AssetBundle/Sounds/");
			vfs.AddLocation ("AssetBundle/Environment/Sounds/");
			vfs.AddLocation ("AssetBundle/Environment/");
			vfs.AddLocation ("AssetBundle/UI/Experiences/Animals/");
			vfs.AddLocation ("AssetBundle/Experiences/Sounds/" + DataManager.lang + "/");
			vfs.AddLocation ("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
		}

		birdPrefab = vfs.Get<GameObject>("bird");
		travelSound = vfs.Get<AudioClip>("Sound FX/airplane_1");

		// Must run before SetFirstEcosystem and CreateButtonOptions, which both index
		// optionsToPlay.
		PrepareOptionsToPlay ();

		ActivityManager.instance.bar.SetInfo (questionsToPlay, false);
		ViewManager.instance.bannerCompanion.PutInTop ();

		ActivityManager.instance.LoadInfoIntelligenceSimulate (INFO_INTELLIGENCE_SIMULATE, false);
		ActivityManager.instance.InitAttemps (INFO_INTELLIGENCE_SIMULATE, false);

		// Fills instructionsCompanion, which PlayIntro reads at once when it starts on the next
		// lines.
		PrepareInstructions ();
		ActivityManager.instance.PrepareCongratsCompanion ();

		ActivityManager.instance.PlayTimer ();
		// PlayIntro waits for the intro clip before it reads currentOption, so SetFirstEcosystem
		// below has set it by then.
		StartCoroutine (PlayIntro ());

		onCorrectAnswer = () => CorrectAnswer();
		onWrongAnswer = () => WrongAnswer();

		// Each click starts a scene change; ContinueNextOption disables the button so the change
		// is not started twice.
		buttonNext.onClick.AddListener(delegate() { StartCoroutine(ContinueNextOption()); });

		SetFirstEcosystem();
	}

	/// <summary>
	/// Prepara la lista de las opciones a jugar. Siempre van de 5 en 5 y en un mismo ecosistema no pueden haber dos 
	/// especies seguidas y ninguna especie puede repetirse.
	/// </summary>
	public void PrepareOptionsToPlay() {
		Debug.Log(">> PrepareOptionToDisplay()");
		optionsToPlay = new List<EcosystemAnimal>();

		while(optionsToPlay.Count < questionsToPlay)
		{
			List<EcosystemAnimal> options = new List<EcosystemAnimal>();
			List<Ecosystem> optionsEcosystems = new List<Ecosystem> ();

			// Local variable that hides the static field of the same name.
			EcosystemAnimal currentOption;

			int numOptionsPerIteration = optionsToPlay.Count == 0 ? 5 : questionsToPlay - optionsToPlay.Count;

			//Create 5 options that not match with the already choosed
			while (options.Count < numOptionsPerIteration) {
				// Draws at random and retries until a candidate passes every rule.
				currentOption = allOptions [Random.Range (0, allOptions.Count)];

				if (!options.Contains (currentOption) && !optionsEcosystems.Contains (currentOption.ecosystem) && 
					!optionsToPlay.Contains(currentOption) && (optionsToPlay.Count > 0 ? optionsToPlay[optionsToPlay.Count - 1].ecosystem != currentOption.ecosystem : true)) {
					options.Add (currentOption);
					optionsEcosystems.Add (currentOption.ecosystem);
				}
			}

			optionsToPlay.AddRange (options);
		}
	}

	/// <summary>
	/// Establece la opcion a jugar
	/// </summary>
	public void SetNewOption() {
		if (!ActivityManager.instance.bar.Finish()) {
			// Removes the previous question's buttons before the new scene arrives.
			CleanButtons();
			Debug.Log("index: " + indexOpt);
			// previousOption lets TravelToNextEcosystem undo the underwater effects when leaving a
			// marine scene.
			previousOption = currentOption;
			currentOption = optionsToPlay[indexOpt];
			buttonNext.enabled = true;
			SetEcosystem();
		}

		if (ActivityManager.instance.bar.Finish()) {
			Debug.Log ("FINISH ACTIVITY");
			ActivityManager.instance.DisplayFinishView ();
		} else {
			Debug.Log("CONTINUE");
			indexOpt++;
		}
	}

	/// <summary>
	/// Plays a tip on alternate calls and hides the next button. It waits for the tip, clears the
	/// jungle fog of the scene being left, then moves on. CleanPreviousEcosystem must run before
	/// SetNewOption replaces currentOption.
	/// </summary>
	IEnumerator ContinueNextOption()
	{
		buttonNext.enabled = false;
		SelectTipsEcosystem();
		nextButtonFading.FadeOutGroup();
		yield return new WaitForSeconds(timeTips);
		CleanPreviousEcosystem();
		SetNewOption();
	}

	/// <summary>
	/// Prepara las instrucciones que se reproducen con el companion dependiendo de las opciones a jugar
	/// </summary>
	private void PrepareInstructions()
	{
		instructionsCompanion = new List<AudioClip>();
		AudioClip clip = vfs.Get<AudioClip>(INTRO_CLIP);
		instructionsCompanion.Add(clip); // INTRO_CLIP_INDEX
		clip = vfs.Get<AudioClip>(QUESTION_1_CLIP);
		instructionsCompanion.Add(clip); // QUESTION_1_CLIP_INDEX
	}

	/// <summary>
	/// Reproduce el clip de audio que felicita al estudiante por la respuesta correcta
	/// </summary>
	public void PlayCongratsSound() {
		// Moves ActivityManager to its next congrats clip, then plays the clip it puts on
		// audioCompanion.
		ActivityManager.instance.NextCongrat();
		AudioManager.instance.PlayClip(ActivityManager.instance.audioCompanion.clip);
	}
		
	/// <summary>
	/// Reproduce el audio de introduccion. Luego comienza el primer ecosistema
	/// </summary>
	IEnumerator PlayIntro()
	{
		Debug.Log("- PlayIntro()");
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(INTRO_CLIP));
		ViewManager.instance.bannerCompanion.ShowMessage(0);
		AudioManager.instance.PlayClip(instructionsCompanion[INTRO_CLIP_INDEX]);
		// Waits one second past the intro clip before the first question.
		yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 1f);
		StartFirstEcosystem();
	}

	/// <summary>
	/// Prepara la instruccíon del ecosistema y del nombre de el
	/// </summary>
	/// <returns>The instruction and name ecosystem.</returns>
	IEnumerator PlayInstructionAndNameEcosystem()
	{
		AudioClip audioClip = vfs.Get<AudioClip>(currentOption.ecosystem.ToString().ToLower());

		if (audioClip != null) {
			// Total spoken time; without a name clip only the question counts.
			timeInstructionName = audioClip.length + instructionsCompanion[QUESTION_1_CLIP_INDEX].length;
		} else {
			timeInstructionName = instructionsCompanion[QUESTION_1_CLIP_INDEX].length;
		}

		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(QUESTION_1_CLIP));
		ViewManager.instance.bannerCompanion.ShowMessage(instructionsCompanion[QUESTION_1_CLIP_INDEX].length);
		AudioManager.instance.PlayClip(instructionsCompanion[QUESTION_1_CLIP_INDEX]);
		yield return new WaitForSeconds(instructionsCompanion[QUESTION_1_CLIP_INDEX].length);

		if (audioClip != null) {
			ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextActivities(audioClip.name));
			ViewManager.instance.bannerCompanion.ShowMessage(audioClip.length + 2);
			AudioManager.instance.PlayClip(audioClip);
		}
	}

	/// <summary>
	/// Wrapper used by PlayNewOptionSound; StartCoroutine runs the coroutine up to its first yield,
	/// which is where timeInstructionName gets set.
	/// </summary>
	public void RunInstructionAndNameEcosystem() {
		StartCoroutine(PlayInstructionAndNameEcosystem());
	}

	/// <summary>
	/// Selecciona el tipo de tips del ecosistema
	/// </summary>
	public void SelectTipsEcosystem()
	{
		Debug.Log("- PlayTipsEcosystem " + currentOption.ecosystem);
		List<string> tips = null;
		// Chooses the tip list from the ecosystem being left, since currentOption has not advanced
		// yet.
		switch (currentOption.ecosystem) {
		case Ecosystem.DESERT:
			tips = tipsDeserts;
			break;
		case Ecosystem.JUNGLE:
			tips = tipsJungle;
			break;
		case Ecosystem.MARINE:
			tips = tipsMarine;
			break;
		case Ecosystem.SAVANNA:
			tips = tipsSavanna;
			break;
		case Ecosystem.POLAR:
			tips = tipsPolar;
			break;
		}

		// playTips starts true, so the first change plays a tip, the second uses a wait of 0, the
		// third plays one again, and so on.
		if (playTips)
		{
			playTips = false;
			PlayTipsEcosystem(tips);
		}
		else
		{
			playTips = true;
			timeTips = 0f;
		}	
	}

	/// <summary>
	/// Reproduce los tips del ecosistema
	/// </summary>
	/// <param name="tips">Tips.</param>
	public void PlayTipsEcosystem(List<string> tips)
	{
		// Random.Range with int bounds excludes the maximum, so any index of the list can come
		// out.
		int tip = Random.Range(0, tips.Count);
		AudioClip audioClip = vfs.Get<AudioClip>(tips[tip]);

		if(audioClip != null)
		{
			ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioClip.name));
			ViewManager.instance.bannerCompanion.ShowMessage(audioClip.length + 2);
			AudioManager.instance.PlayClip(audioClip);
			// The banner stays 2 seconds longer than the clip, but the scene change waits only the
			// clip length.
			timeTips = audioClip.length; 
		} else {
			timeTips = 0f;
		}
	}

	/// <summary>
	/// Places the first scene at once without a travel. It sets the sky gradient directly and
	/// starts the ambience and post effects. indexOpt is advanced here, so the first SetNewOption
	/// loads the second entry.
	/// </summary>
	private void SetFirstEcosystem()
	{
		currentOption = optionsToPlay[indexOpt];
		SetNextEcosystemValues();
		InstantiateNextEcosystem();
		SetPlaneMaterial();
		currentEcosystem = nextEcosystem;
		cameraTransform.position = CAMERA_POS_1;
		currentEcosystem.transform.position = Vector3.zero;
		indexOpt++;
		gradientUtils.SetCameraGradient(nextEcoSkyGradient);
		PlayEcosystemSound();
		SetEcosystemPostEffects();
	}

	/// <summary>
	/// Comienza el juego reproduciendo el audio de la instruccion y luego mostrando los botones de opciones para escoger
	/// </summary>
	private void StartFirstEcosystem()
	{
		StartCoroutine(PlayNewOptionSound());
	}

	/// <summary>
	/// Setea el ecosistema en el juego
	/// </summary>
	private void SetEcosystem()
	{
		StartCoroutine(TravelToNextEcosystem());
	}

	/// <summary>
	/// Sets the incoming scene's asset name, plane height, sky gradient and floor material from
	/// currentOption's ecosystem. The jungle case also starts the delayed fog fade-in.
	/// </summary>
	private void SetNextEcosystemValues()
	{
		switch (currentOption.ecosystem) {
		case Ecosystem.DESERT:
			nextEcosystemPath = "AssetBundle/Environment/Desert/Model/DESERT";
			nextEcosystemAssetBundle = "prefabs/environment/desert";
			nextEcosystemAssetName = "DESERT";
			nextEcoYPos = 0f;
			nextEcoSkyGradient = DESERT_SKY_GRADIENT;
			planeMaterial = vfs.Get<Material>("Desert/Materials/naturalist_desert_sand_2");
			break;
		case Ecosystem.JUNGLE:
			nextEcosystemPath = "AssetBundle/Environment/Jungle/Model/JUNGLE";
			nextEcosystemAssetBundle = "prefabs/environment/jungle";
			nextEcosystemAssetName = "JUNGLE";
			nextEcoYPos = 0.13f;
			nextEcoSkyGradient = JUNGLE_SKY_GRADIENT;
			planeMaterial = vfs.Get<Material>("Jungle/Materials/naturalist_jungle_floor");
			ShowFog(6.5f);
			break;
		case Ecosystem.SAVANNA:
			nextEcosystemPath = "AssetBundle/Environment/Savanna/Model/SAVANNA";
			nextEcosystemAssetBundle = "prefabs/environment/savanna";
			nextEcosystemAssetName = "SAVANNA";
			nextEcoYPos = -.01f;
			nextEcoSkyGradient = SABANNA_SKY_GRADIENT;
			planeMaterial = vfs.Get<Material>("Savanna/Materials/naturalist_savanna_floor2");
			break;
		case Ecosystem.POLAR:
			nextEcosystemPath = "AssetBundle/Environment/Tundra/Model/TUNDRA";
			nextEcosystemAssetBundle = "prefabs/environment/tundra";
			nextEcosystemAssetName = "TUNDRA";
			nextEcoYPos = -.42f;
			nextEcoSkyGradient = TUNDRA_SKY_GRADIENT;
			planeMaterial = vfs.Get<Material>("Tundra/Materials/naturalist_ice");
			break;
		case Ecosystem.MARINE:
			nextEcosystemPath = "AssetBundle/Environment/Underwater/Model/BEACH_AND_UNDERWATER";
			nextEcosystemAssetBundle = "prefabs/environment/beach_and_underwater";
			nextEcosystemAssetName = "BEACH_AND_UNDERWATER";
			nextEcoYPos = -2.37f;
			nextEcoSkyGradient = BEACH_SKY_GRADIENT;
			planeMaterial = vfs.Get<Material>("Materials/context_beach_water");
			break;
		}
	}

	/// <summary>
	/// For a marine scene, triggers the underwater camera animation and moves the sky to the
	/// underwater gradient. Every scene sets preview_nature, which AnimateCorrectAnswer clears
	/// later.
	/// </summary>
	private void SetEcosystemPostEffects() {
		if (currentOption.ecosystem == Ecosystem.MARINE) {
			cameraAnimator.SetTrigger("underwater_in");
			gradientUtils.UpdateGradient(UNDERWATER_SKY_GRADIENT, 10);
		}

		cameraAnimator.SetBool("preview_nature", true);
	}

	/// <summary>
	/// Spawns the next scene at z -200, out of view, so the travel can slide it to the origin.
	/// </summary>
	private void InstantiateNextEcosystem() {
		GameObject nextEcosystemPrefab = vfs.Get<GameObject>(nextEcosystemAssetName);
		nextEcosystemInitPosition = new Vector3(0f, 0f, -200f);
		nextEcosystemTravelPosition = Vector3.zero;
		nextEcosystem = Instantiate(nextEcosystemPrefab, nextEcosystemInitPosition, Quaternion.identity);
		nextEcosystemTransform = nextEcosystem.transform;
	}

	private void SetPlaneMaterial() {
		// Changes the floor material at the start of the travel, before the scenes move.
		plane.GetComponent<Renderer>().material = planeMaterial;
	}

	private void SetSkyGradient() {
		gradientUtils.UpdateGradient(nextEcoSkyGradient, travelDuration);
	}

	public void PlayEcosystemSound() {
		// Loads the ambience by lowercase ecosystem name under Sounds, e.g. "Sounds/polar", and
		// starts it on this object's AudioSource.
		AudioClip ecoSound = vfs.Get<AudioClip>("Sounds/" + currentOption.ecosystem.ToString().ToLower());
		audioSource.clip = ecoSound;
		audioSource.Play();
	}

	private void CleanPreviousEcosystem() {
		if (currentOption.ecosystem == Ecosystem.JUNGLE) {
			RemoveFog();
		}
	}

	/// <summary>
	/// Slides the old scene from its position to z 200 while the new one moves from z -200 to the
	/// origin over travelDuration. The floor plane moves to the new height at the same time, and
	/// the camera arcs up and back down.
	/// </summary>
	IEnumerator TravelToNextEcosystem() {
		SetNextEcosystemValues();
		SetPlaneMaterial();
		// Leaving a marine scene first removes the beach context object and plays the exit
		// animation, taking one extra second.
		if (previousOption.ecosystem == Ecosystem.MARINE) {
			GameObject underwaterContext = GameObject.Find("context_beach");
			if (underwaterContext != null) {
				Destroy(underwaterContext);
			}
			cameraAnimator.SetTrigger("underwater_out");
			yield return new WaitForSeconds(1f);
		}

		InstantiateNextEcosystem();
		Transform currentEcosystemTransform = null;
		Vector3 currentEcosysInitPos = Vector3.zero;
		Vector3 currentEcosysExitPos = Vector3.zero;
		// On a travel with no current scene, only the new scene and the plane move.
		if (currentEcosystem != null) {
			currentEcosystemTransform = currentEcosystem.transform;
			currentEcosysInitPos = currentEcosystemTransform.position;
			currentEcosysExitPos = new Vector3(0f, 0f, 200f);
		}
		Vector3 currentEcoPlanePos = plane.position;
		Vector3 nextEcoPlanePos = new Vector3(0f, nextEcoYPos, plane.position.z);

		SetSkyGradient();

		float interpolator = 0;
		AudioManager.instance.PlayClip(travelSound);

		bool newOptionPlayed = false;
		// A marine destination adds birds over the scene.
		if (currentOption.ecosystem.Equals(Ecosystem.MARINE)) {
			CreateBirds();
		}

		while (interpolator < 1) {
			// Advances a 0..1 progress by frame time; e.g. at 60 fps with travelDuration 4 it
			// rises by about 0.0042 a frame. Vector3.Lerp clamps t, so an overshoot past 1 on the
			// last frame stays at the end point.
			interpolator += Time.deltaTime / travelDuration;

			if (currentEcosystemTransform != null) {
				currentEcosystemTransform.position = Vector3.Lerp(currentEcosysInitPos, currentEcosysExitPos, interpolator);
			}
			nextEcosystemTransform.position = Vector3.Lerp(nextEcosystemInitPosition, nextEcosystemTravelPosition, interpolator);
			plane.position = Vector3.Lerp(currentEcoPlanePos, nextEcoPlanePos, interpolator);

			// Starts the next question once, at 80% of the trip, so the speech begins about 0.8
			// seconds before arrival.
			if (interpolator > .8f && !newOptionPlayed) {
				newOptionPlayed = true;
				StartCoroutine(PlayNewOptionSound());
			}

			// Spends the first 20% rising from CAMERA_POS_1 to CAMERA_POS_2 and the rest coming
			// down. E.g. at 0.1 the camera is halfway up, near y 3.83; at 0.6, (0.6 - 0.2) / 0.8 =
			// 0.5 puts it halfway down.
			if (interpolator < .2f) {
				cameraTransform.position = Vector3.Lerp(CAMERA_POS_1, CAMERA_POS_2, interpolator / .2f);
			} else {
				cameraTransform.position = Vector3.Lerp(CAMERA_POS_2, CAMERA_POS_1, (interpolator - .2f) / .8f);
			}
			yield return null;
		}

		PlayEcosystemSound();
		SetEcosystemPostEffects();
		// Snaps the new scene exactly onto the origin in case the last frame fell short.
		nextEcosystemTransform.position = Vector3.zero;
		yield return new WaitForSeconds(1);
		// Destroying the old scene also destroys the animal that CreateAnimal parented to it.
		Destroy(currentEcosystem);
		currentEcosystem = nextEcosystem;
	}

	private void CreateBirds() {
		// Random.Range with int bounds excludes the maximum, so this returns 1 and one bird is
		// spawned.
		int numBirds = Random.Range(1, 2);
		for (int i = 0; i < numBirds; i++) {
			GameObject bird = Instantiate(birdPrefab, new Vector3(0f, 3f, 0f), Quaternion.identity);
		}
	}

	/// <summary>
	/// Zooms the camera up to CAMERA_POS_2 over 1 second, waits 1 second, then returns to
	/// CAMERA_POS_1 over 3 seconds.
	/// </summary>
	IEnumerator AnimateCameraTravel() {
		animateCamera.ZoomTo(CAMERA_POS_2, 1f, LERP_TYPE.LINEAR);
		float waittime = 1f;
		while(waittime > 0) {
			waittime -= Time.deltaTime;
			yield return null;
		}
		animateCamera.ZoomTo(CAMERA_POS_1, 3f, LERP_TYPE.LINEAR);
	}

	IEnumerator PlayNewOptionSound()
	{
		RunInstructionAndNameEcosystem();
		// Waits for both spoken clips plus one second, so the buttons appear after the question is
		// asked.
		yield return new WaitForSeconds(timeInstructionName + 1f);
		StartCoroutine(CreateButtonOptions());
	}

	/// <summary>
	/// Crea los botones del juego con sus respectivos nombres y les adjunta el audio correspondiente a cada boton
	/// </summary>
	/// <returns>The button options.</returns>
	IEnumerator CreateButtonOptions()
	{
		// Starts the hand hint only if it has not been shown yet.
		if (!handHint.showed) StartCoroutine(handHint.ShowHandHint(1));
		
		inGameButtons = new List<SimpleButton>();
		List<EcosystemAnimal> tempList = new List<EcosystemAnimal>();
		tempList.AddRange(optionsToPlay);
		ActivityManager.DisorderOptions(tempList);
		// The button count comes from the current difficult layout; slot 0 holds the right answer
		// until the shuffle below.
		EcosystemAnimal[] buttonOptions = new EcosystemAnimal[optionsByDifficult[difficult].Length];
		buttonOptions[0] = currentOption;
		List<Ecosystem> tempEcos = new List<Ecosystem>();
		tempEcos.Add(currentOption.ecosystem);

		// Fills the other slots with animals from optionsToPlay, picked at random, that are not
		// already used and belong to an ecosystem not yet on screen. The first batch of
		// optionsToPlay covers all five ecosystems, so up to four distinct buttons can always be
		// filled.
		for (int i = 1; i < buttonOptions.Length; i++)
		{
			// Local index that hides the static currentOption inside this loop only; the
			// comparison further down uses the static field again.
			int currentOption = 0;
			do {
				currentOption = Random.Range(0, tempList.Count);
			} while (buttonOptions.Contains(tempList[currentOption]) || tempEcos.Contains(tempList[currentOption].ecosystem));

			buttonOptions[i] = tempList[currentOption];
			tempEcos.Add(buttonOptions[i].ecosystem);
		}

		// Shuffles the chosen animals so the correct one lands on a random button.
		ActivityManager.DisorderOptions(buttonOptions);
		for (int i = 0; i < buttonOptions.Length; i++)
		{
			SimpleButton button = Instantiate(optionButtonReference, Vector2.zero, Quaternion.identity, optionsButtonsContainer).GetComponent<SimpleButton>();
			inGameButtons.Add(button);
			// Passed as an offset pair (2, 0) and (-2, 0) together with the button's two layout
			// corners.
			Vector2 buttonSize = new Vector2(2, 0);
			button.SetButtonRect(buttonSize, -buttonSize, 
				optionsByDifficult[difficult][i][0], optionsByDifficult[difficult][i][1]);
			button.ActivateButton();

			/*Audio Clip*/
			AudioClip audio = vfs.Get<AudioClip>("name_" + buttonOptions[i].i18nId);
			button.SetAudioClip(audio);
			Sprite icon = vfs.Get<Sprite>("icon_naturalist_animal_" + buttonOptions[i].iconId);
			button.SetButtonImage(icon);

			// Only the button holding the current animal gets the correct answer callback; every
			// other button gets the wrong answer one.
			if (buttonOptions[i].Equals(currentOption)) {
				button.onCorrectAnswer = onCorrectAnswer;
				correctButton = button;
			} else {
				button.onWrongAnswer = onWrongAnswer;
			}

			string textName = DataManager.instance.GetTextNameCharacter(buttonOptions[i].i18nId);
			button.SetButtonText(textName);
			ViewManager.instance.bannerCompanion.PutInTop();
			ViewManager.instance.bannerCompanion.SetOneLineExpresion(textName);
			// The banner message gets a duration only for the last name, of the clip length plus
			// one second; earlier names pass 0.
			ViewManager.instance.bannerCompanion.ShowMessage(i == buttonOptions.Length - 1 ? audio.length + 1 : 0);
			AudioManager.instance.PlayClip(audio);
			// Buttons are revealed one at a time, each after its name clip and a quarter-second
			// pause.
			yield return new WaitForSeconds(audio.length + .25f);
		}

		// Links the buttons to each other and makes them clickable only once all of them are
		// spoken.
		for (int i = 0; i < inGameButtons.Count; i++)
		{
			inGameButtons[i].SetSiblings(inGameButtons);
			inGameButtons[i].EnableRaycast();
		}

		yield return null;
	}

	/// <summary>
	/// Records a successful attempt and marks the card, then starts the reveal. It raises
	/// difficult, capped at the last layout, so the next question may have more buttons.
	/// </summary>
	private void CorrectAnswer() {
		ActivityManager.instance.AddAttempt (currentOption.acchievementId, currentOption.modelId, true);
		ActivityManager.instance.SetOptionInCard (true, currentOption.acchievementId, currentOption.modelId, false);
		handHint.HideHand();
		StartCoroutine(AnimateCorrectAnswer());
		if (difficult < optionsByDifficult.Length - 1) {
			difficult++;
		}
	}

	/// <summary>
	/// After the success sound and one more bar step, waits a second. It then ends the preview
	/// camera state, spawns the animal, shrinks the buttons, and shows the next button a second
	/// later.
	/// </summary>
	IEnumerator AnimateCorrectAnswer()
	{
		AudioManager.instance.PlaySuccessSound ();
		ActivityManager.instance.bar.Increase ();
		yield return new WaitForSeconds(1f);
		PlayCongratsSound();
		cameraAnimator.SetBool("preview_nature", false);
		CreateAnimal();
		ScaleDownButtons();
		yield return new WaitForSeconds(1f);
		ShowNextButton();
	}

	private void CreateAnimal() {
		// Loads the model from modelId + "/Models/" + modelId, e.g. "lizard/Models/lizard". It is
		// placed at the option's position and rotation, parented to the current scene so it leaves
		// with it.
		GameObject animal = Instantiate(vfs.Get<GameObject>(currentOption.modelId + "/Models/" + currentOption.modelId), currentOption.position, 
			Quaternion.Euler(currentOption.rotation), currentEcosystem.transform);
		animal.transform.localScale = currentOption.scale;
		AnimateScaleUpDown scaler = animal.AddComponent<AnimateScaleUpDown>();
		scaler.fromZero = true;
		scaler.secondsToOrigin = .5f;
		scaler.goToOrigin = true;
	}

	private void ShowNextButton() {
		// Fades in the next button; its click handler calls ContinueNextOption.
		nextButtonFading.FadeInGroup();
	}

	/// <summary>
	/// Records a failed attempt and re-arms the hand hint. The buttons stay active and difficult is
	/// unchanged, so the player can try again.
	/// </summary>
	private void WrongAnswer() {
		ActivityManager.instance.AddAttempt (currentOption.acchievementId, currentOption.modelId, false);
		ActivityManager.instance.SetOptionInCard (false, currentOption.acchievementId, currentOption.modelId, false);
		handHint.HideHand();
		handHint.EnableAgainHint();
		StartCoroutine(AnimateWrongAnswer());
	}

	IEnumerator AnimateWrongAnswer()
	{
		AudioManager.instance.PlayWrongSound();
		yield return null;
	}

	/// <summary>
	/// Limpia los botones
	/// </summary>
	private void CleanButtons()
	{
		// inGameButtons is null until the first CreateButtonOptions runs.
		if (inGameButtons != null) {
			for (int i = 0; i < inGameButtons.Count; i++) {
				Destroy(inGameButtons[i].gameObject);
			}
		}
	}

	/// <summary>
	/// Scales every button down, the correct one included, once the right answer is found.
	/// </summary>
	private void ScaleDownButtons() {
		for (int i = 0; i < inGameButtons.Count; i++) {
			inGameButtons[i].ScaleDown();
		}
	}

	private void ShowFog(float fogHeight) {
		StartCoroutine(ShowFogEffect(fogHeight));
	}

	/// <summary>
	/// Waits 3 seconds, then raises the fog height from 0 to fogHeight and the height density from
	/// 0 to 3.5 over 1.5 seconds.
	/// </summary>
	IEnumerator ShowFogEffect(float fogHeight) {
		yield return new WaitForSeconds(3f);
		float interpolator = 0f;
		float timming = 1.5f;
		while (interpolator < 1f) {
			interpolator += Time.deltaTime / timming;
			globalFog.height = Mathf.Lerp(0f, fogHeight, interpolator);
			globalFog.heightDensity = Mathf.Lerp(0f, 3.5f, interpolator);
			yield return null;
		}
	}

	private void SetDepthOfField(float aperture) {
		StartCoroutine(SetDepthOfFieldEffect(aperture));
	}

	/// <summary>
	/// Moves the aperture from its current value to the target over one second.
	/// </summary>
	IEnumerator SetDepthOfFieldEffect(float aperture) {
		float interpolator = 0f;
		float timming = 1f;
		float currentAperture = depthOfField.aperture;
		while (interpolator < 1f) {
			interpolator += Time.deltaTime / timming;
			depthOfField.aperture = Mathf.Lerp(currentAperture, aperture, interpolator);
			yield return null;
		}
	}

	private void RemoveFog() {
		StartCoroutine(RemoveFogEffect());
	}

	/// <summary>
	/// Lowers the fog height from its current value to 0 over half a second. The density always
	/// runs from 3.5 down to 0, matching the value ShowFogEffect ends on.
	/// </summary>
	IEnumerator RemoveFogEffect() {
		float interpolator = 0f;
		float timming = .5f;
		float currentFogHeight = globalFog.height;
		while (interpolator < 1f) {
			interpolator += Time.deltaTime / timming;
			globalFog.height = Mathf.Lerp(currentFogHeight, 0f, interpolator);
			globalFog.heightDensity = Mathf.Lerp(3.5f, 0f, interpolator);
			yield return null;
		}
	}
}
