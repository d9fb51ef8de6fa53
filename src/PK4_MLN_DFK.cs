/*
 * Runs a kitchen counting activity in which the player drags ingredients from a ring of plates
 * onto a table until the requested number of the requested ingredient is there, and the pieces
 * then fly into a bowl. Start resolves assets through VFS, shuffles each level's options, builds
 * the kitchen and the plates, and plays two instruction clips whose coroutine then calls
 * SetNewLevel. SetNewLevel fills the plates and calls SetNewOption, which lays out shadow slots
 * and announces the option. Each drop on the table starts EvaluateIngredient, which either places
 * the piece or shakes it back to its plate. The fields indexOpt, shadowId, numIng, evaluating and
 * igc are shared by these coroutines, and LevelFinish with DisplayButtonAndCheckmark ends a level
 * by showing the next button, which leads to NextLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class PK4_MLN_DFK : LearningActivity  {
    
	// Custom Componentes
	private VFS vfs;

	public UIHintVR uiHintVR;
	public CompanionBehavior companion;
	public SpeechBubbleArrow arrow;

	// UI
	[Header("UI")]
	public RectTransform bannerMsg;
	public RectTransform bannerMsgDummy;
	public RectTransform textBannerMsg;
	public Text textMsg;
	public AnimateScaleUpDown animBannerMsg;
	public AnimateScaleUpDown animBannerMsgDummy;
	public AnimateScaleUpDown animCheckmarkBannerMsg;
	public CanvasGroup canvasGroupButtonNext;
	public CanvasGroup canvasGroupCheckmark;
	public CanvasGroup canvasGroupCheckmarkCircle;
	public AnimateScaleUpDown animCheckmark;
	public AnimateScaleUpDown animCheckmarkCircle;

	public Material trailMaterial;

	// AUDIO
	[Header("AUDIO")]
	public AudioSource audioWrong;
	public AudioSource audioRight;
	public AudioSource audioGrab;
	public AudioSource audioSource;
	public AudioSource audioTaraa;

	// MISCELLANEOUS
	[Header ("MISCELLANEOUS")]
	public ParticleSystem taraaParticles;
	public Transform numbersParent;

	// Current
	public float viewMinAngle = 30f;

	/// <summary>
	/// Plates sit evenly on a circle of this radius around circleCenter in the horizontal plane.
	/// </summary>
	public float circleRadius = 3.5f;
	/// <summary>
	/// Number of plates and of ingredient pieces per level; the option counts of each level add up
	/// to this: 3+3+2+5+1+2 = 16 and 4+2+1+1+5+3 = 16.
	/// </summary>
	private int plateCount = 16;
	public Vector3 circleCenter = new Vector3(0, 0.56f, 0);

	public float zoomFoV = 28f, zoomTime = 1f;
	private bool doneHintVR;

	public float tableGrabRange = 2;
	public float tableSize = 1.6f;
	/// <summary>
	/// Row numIng-1 holds x,z pairs in half-table units for the shadow slots. A count of 3 uses row
	/// 2: 0.5, 0 and -0.5 times tableSize/2 = 0.8 give x = 0.4, 0 and -0.4. With five rows, counts
	/// up to 5 are supported.
	/// </summary>
	float[][] tableArrangement = new float[][]
	{
		new float[]{ 0, 0 },
		new float[]{ 0.5f, 0, -0.5f, 0 },
		new float[]{ 0.5f, 0, 0, 0, -0.5f, 0 },
		new float[]{ 0.5f, -0.5f, -0.5f, -0.5f, 0.5f, 0.5f, -0.5f, 0.5f },
		new float[]{ 0.5f, -0.5f, -0.5f, -0.5f, 0, 0, 0.5f, 0.5f, -0.5f, 0.5f }
	};

	/// <summary>
	/// Required pieces for the current option; SetNewOption sets it, and the grab callback refuses
	/// new grabs once shadowId reaches it.
	/// </summary>
	private int numIng = 4;
	public float gotoDuration = 1;

	//LANGUAGES HARD CODES
	private const string I_CHEESE = "cheese";
	private const string I_TOMATO = "tmato";
	private const string I_TOMATO_PASTE = "ptmato";
	private const string I_EGG = "egg";
	private const string I_AVOCADO = "avcdo";
	private const string I_LETTUCE = "letcu";
	private const string I_OLIVE = "olive";
	private const string I_YEAST = "yeast";
	private const string I_WATER = "water";
	private const string I_FLOUR = "flour";
	private const string I_VINEGAR = "vngar";
	private const string I_OIL = "oil";
	//HIDDEN UNITS
	private const string U_CUP = "cup";
	private const string U_SPOONFUL = "spoonful";
	private const string U_GLASS = "glass";
	private const string U_PORTION = "portion";

	int level = 0;
	GameObject kitchen;
	GameObject platePrefab;
	GameObject shadowPrefab;
	GameObject ingredientNumberPrefab;
	Transform tableTarget, ingredientTarget, bowlTarget, bowlWater;
	Domain bowlDomain;
	GameObject[] plates;
	GameObject[] currentIngredients;

	private Option currentOption;
	private string rightIngredient;

	/// <summary>
	/// Two levels of six options each; Start shuffles each option array, and the plates show every
	/// option count times.
	/// </summary>
	Level[] levels = new Level[]
		{
			new Level( "level1", new Option[]
			{
				new Option( I_LETTUCE,  3, cards.UAC_RCAM),
				new Option(  I_TOMATO, 3, cards.UAC_RCAM),
				new Option( I_AVOCADO,    2, cards.UAC_RCAM),
				new Option( I_OLIVE,   5, cards.UAC_RCAM),
				new Option(    I_OIL,   1, cards.UAC_RCAM),
				new Option(  I_VINEGAR, U_SPOONFUL,  2, cards.UAC_RCAM)
			}),
			new Level( "level2", new Option[]
			{
				new Option(  I_FLOUR,    U_CUP,  4, cards.UAC_RMS),
				new Option(  I_WATER,  U_GLASS,  2, cards.UAC_RMS),
				new Option(  I_YEAST,    U_SPOONFUL,  1, cards.UAC_RMS),
				new Option(    I_EGG,   1, cards.UAC_RMS),
				new Option(I_TOMATO_PASTE,    U_SPOONFUL,  5, cards.UAC_RMS),
				new Option( I_CHEESE,  U_PORTION,  3, cards.UAC_RMS)
			})
		};

	OrientationMan gyro;

	public AudioClip oneES;

	/// <summary>
	/// Keeps the banner entry animation to the first option of a level; NextLevel clears it.
	/// </summary>
	bool displayedBarMsg = false;

	void Awake ()
	{
		// In debug mode the language is overridden and its text file is reloaded before anything
		// reads localized text.
		if (DataManager.instance.debug) {
			DataManager.lang = DataManager.instance.debugLanguage;
			DataManager.instance.LoadI18NText (DataManager.NAME_FILE_I18N + DataManager.lang.ToString().ToLower());
		}
		ViewManager.instance.bannerCompanion.SetBannerWhite ();
	}

	void Start ()
	{
		vfs = new VFS();
		// Without an asset-bundle manager, assets come from folders, with the language-specific
		// folders registered next to the shared kitchen folder; otherwise bundle mode is used with
		// the language folder and the root.
		if (ABManager.GetInstance () == null) {
			vfs.AddLocation("AssetBundle/Numbers/Sounds/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("AssetBundle/Kitchen/");
			vfs.AddLocation("AssetBundle/Companion/Instructions/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("AssetBundle/Kitchen/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
			}

		else {
			vfs.useAB = true;
			vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("/");
		}

		SetCompanionChef ();

		// Preparing data
		int numberActivities = 0;
		// Counts all options across levels (12 here); this sizes the progress bar that bar.Finish
		// later checks.
		foreach (Level l in levels)
			numberActivities += l.options.Length;

		// Shuffles the order in which each level's options are requested.
		ActivityManager.DisorderOptions<Option> (levels [0].options);
		ActivityManager.DisorderOptions<Option> (levels [1].options);

		// Load all prefab and sound files for all levels
		foreach (Level l in levels)
		{
			foreach (Option o in l.options)
			{
				// Builds asset paths per option. For a flour option with unit cup and count 4, the
				// prefab is Ingredients/Prefabs/flour_cup_of, the name clip is flour and the unit
				// clip is cup_ofs. A unitless olive option with count 5 gets the plural name clip
				// olives.
				o.clip_single = GetIngredientAudio (o.type);
				string path = o.type;
				if (o.unit != "")
					path += "_" + o.unit + "_of";
				o.prefab = vfs.Get<GameObject>("Ingredients/Prefabs/" + path);

				string pathAudio = o.type;
				if (o.unit == "" && o.count > 1)
					pathAudio += "s";

				o.clip = vfs.Get<AudioClip>("Ingredients/Sounds/" + DataManager.lang.ToString() + "/" + pathAudio);

				if (o.unit != "")
				{
					pathAudio = o.unit + "_of";
					if (o.count > 1)
						pathAudio += "s";
					o.clip_unit = vfs.Get<AudioClip>("Ingredients/Sounds/" + DataManager.lang.ToString() + "/" + pathAudio);
				}

			}
		}

		ResizeUIElements ();
 
		// Hides the next button and both checkmarks and returns their animations to origin before
		// play starts.
		ShowButtonAndCheckmark(false);
		ShowButtonAndCheckmark(false);

		// The bar counts completed options; it is increased once per filled table in
		// EvaluateIngredient.
		ActivityManager.instance.bar.SetInfo(numberActivities, false);
		ActivityManager.activityIntelligence = "MAT";
		ActivityManager.instance.LoadInfoIntelligenceSimulate ("PK4_MLN_DFK", true);
		ActivityManager.instance.InitAttemps ("PK4_MLN_DFK");
		ActivityManager.instance.PrepareCongratsCompanion();
		PrepareInstructions();

		kitchen = Instantiate(vfs.Get<GameObject>("KitchenEnv"));
		// Scene anchors are found by name inside the kitchen instance, so these names must exist
		// in the KitchenEnv prefab.
		tableTarget = SceneUtils.GetObject(kitchen.transform, "TableTarget");
		ingredientTarget = SceneUtils.GetObject(kitchen.transform, "IngredientTarget");
		bowlTarget = SceneUtils.GetObject(kitchen.transform, "BowlTarget");
		bowlWater = SceneUtils.GetObject(kitchen.transform, "BowlWater");
		bowlDomain = SceneUtils.GetObject(kitchen.transform, "BowlDomain").GetComponent<Domain>();
		taraaParticles = SceneUtils.GetObject(kitchen.transform, "BowlTaraa").GetComponent<ParticleSystem>();
		gyro = SceneUtils.GetObject(kitchen.transform, "Gyro").GetComponent<OrientationMan>();
		// The speech bubble arrow follows the gyro-driven camera rig.
		arrow.camera = gyro.transform;

		gyro.uiHintVR = uiHintVR;

		// The VR hint is shown at most once, and only when VR hints are enabled.
		if (!doneHintVR && UIHintVR.enabledVR) { uiHintVR.Show (); doneHintVR = true; }

		ingredientNumberPrefab = vfs.Get<GameObject>("IngredientNumber");
		shadowPrefab = vfs.Get<GameObject>("CircleShadow");
		platePrefab = vfs.Get<GameObject>("plate");
		plates = new GameObject[plateCount];
		for (int i = 0; i < plateCount; i++)
		{
			// Angle of plate i; for i = 4, a = 2π·4/16 = π/2, giving position (0, 0, 3.5) +
			// circleCenter = (0, 0.56, 3.5).
			float a = 2 * Mathf.PI * i / plateCount;
			GameObject plate = Instantiate(platePrefab);
			plate.transform.position = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * circleRadius + circleCenter;
			plates[i] = plate;
		}
		currentIngredients = new GameObject[plateCount];

		// The intro coroutine calls SetNewLevel after both instruction clips end, so the plates
		// are filled only then.
		PlayHelpMePrepareFood();
		ActivityManager.instance.PlayTimer ();

	}

	// Method to set a new level 
	public void SetNewLevel()
	{
		// When the bar reports all options done, the finish view replaces a new level.
		if (ActivityManager.instance.bar.Finish())
		{
			Debug.Log ("FINISH ACTIVITY SetNewLevel");
			ActivityManager.instance.DisplayFinishView();
		}
		else {

			// Enable gyro VR
			gyro.enabled = true;


			// Removes the previous level's pieces, including those already moved into the bowl,
			// since they stay in this array.
			if (currentIngredients != null)
				foreach (GameObject obj in currentIngredients)
					Destroy(obj);

			currentOption = levels[level].options[0];

			Option[] ingredientsInPlates = new Option[plateCount];
			int index = 0;
			// Writes one entry per unit of count, so a level with counts summing to 16 fills every
			// plate slot exactly once; the modulo wraps any surplus onto earlier slots.
			foreach (var opt in levels[level].options)
				for (int i = 0; i < opt.count; i++)
					ingredientsInPlates[(index++) % plateCount] = opt;
			// Mixes the plate order with 16 swaps of random index pairs; a pair with i1 equal to
			// i2 leaves the array unchanged for that step.
			for (int i = 0; i < plateCount; i++)
			{
				int i1 = UnityEngine.Random.Range(0, plateCount);
				int i2 = UnityEngine.Random.Range(0, plateCount);
				Option tmp = ingredientsInPlates[i1];
				ingredientsInPlates[i1] = ingredientsInPlates[i2];
				ingredientsInPlates[i2] = tmp;
			}
			for (int i = 0; i < plateCount; i++)
			{
				Option o = ingredientsInPlates[i];
				Debug.Log(" - " + o.type + " " + o.clip.name + " " + o.clip_single);

				GameObject ingredient = Instantiate(o.prefab);
				// Drag behaviour and the option link are added at runtime; the Ingredient
				// component remembers its home plate for a wrong drop.
				Drag2Target drag = ingredient.AddComponent<Drag2Target>();
				Ingredient ing = ingredient.AddComponent<Ingredient>();
				ing.option = o;
				ing.plate = plates[i].transform;
				// Refuses a grab while an evaluation runs or the table is full; otherwise it plays
				// the grab sound and the singular name after 0.5 s and allows the drag.
				drag.onTargetGrab = () => {
					if (evaluating)
						return false;
					if (numIng == shadowId)
						return false;

					Debug.Log("Taked - onTargetGrab");

					audioSource.clip = ing.option.clip_single;
					audioSource.PlayDelayed (0.5f);
					audioGrab.Play ();

					return true;
				};
				drag.target = tableTarget;
				// Reaching the table starts the evaluation coroutine for this piece.
				drag.onTargetReach = () => {
					Debug.Log("In Table - onTargetReach");
					StartCoroutine (EvaluateIngredient(ing));
				};
				ingredient.transform.position = plates[i].transform.position;
				// Faces the piece toward the gyro, then adds a random yaw within ±70 degrees.
				ingredient.transform.LookAt(gyro.transform);
				ingredient.transform.Rotate(0, UnityEngine.Random.Range(-70f, 70f), 0);

				currentIngredients[i] = ingredient;
			}

			// SetNewOption reads indexOpt and then advances it, so starting from 0 requests the
			// first shuffled option.
			indexOpt = 0;
			SetNewOption ();
		}
	}

	/// <summary>
	/// Disables the gyro, turns it to yaw 180 over 0.5 s, zooms the field of view to zoomFoV over
	/// zoomTime, and starts the checkmark sequence. After one second it zooms back by counting the
	/// same t down, then restores the exact starting field of view. The gyro stays off until
	/// SetNewLevel enables it.
	/// </summary>
	IEnumerator LevelFinish ()
	{
		Debug.LogWarning (">> Level Finish");

		gyro.enabled = false;
		yield return StartCoroutine(RotateObjectLocal(gyro.gameObject, Quaternion.Euler(0, 180, 0), 0.5f));
		var camera = Camera.main;
		float startFoV = camera.fieldOfView;
		float t = 0;
		while (t < zoomTime)
		{
			camera.fieldOfView = Mathf.Lerp(startFoV, zoomFoV, t / zoomTime);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		StartCoroutine (DisplayButtonAndCheckmark ());

		yield return new WaitForSeconds (1);

		while (t > 0)
		{
			camera.fieldOfView = Mathf.Lerp(startFoV, zoomFoV, t / zoomTime);
			t -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		camera.fieldOfView = startFoV;

		yield return null;

	}

	/// <summary>
	/// Banner width and height computed in ResizeUIElements; the one- and two-line text sizes are
	/// percentages of them.
	/// </summary>
	private float wB, hB;

	/// <summary>
	/// Reads the option at indexOpt, rebuilds the shadow slots, shows the prompt and advances
	/// indexOpt, so after the call indexOpt points one past the current option. EvaluateIngredient
	/// relies on this when it decides whether the level is over.
	/// </summary>
	public void SetNewOption ()
	{
		currentOption = levels [level].options [indexOpt];

		numIng = currentOption.count;
		// Previous shadows are destroyed before the new count is laid out.
		if (targets != null)
			foreach (GameObject target in targets)
				Destroy(target);
		targets = new GameObject[numIng];
		for (int i = 0; i < numIng; i++)
        {
			targets[i] = Instantiate(shadowPrefab);
			targets[i].transform.SetParent(tableTarget.transform, true);
			// For a count of 2, row 1 gives (0.5, 0) and (-0.5, 0), so the shadows sit at x = ±0.8
			// with tableSize 1.6 halved.
			targets[i].transform.localPosition = new Vector3(tableArrangement[numIng - 1][i * 2] * tableSize / 2, 0, tableArrangement[numIng - 1][i * 2 + 1] * tableSize / 2);
			targets[i].transform.localRotation = shadowPrefab.transform.localRotation;
        }
		// objectsTable stores placed pieces in drop order, and shadowId is the next free slot.
		objectsTable = new GameObject[numIng];
		shadowId = 0;

		rightIngredient = currentOption.type;

		if (!displayedBarMsg) {
			displayedBarMsg = true;
			animBannerMsg.SetAnimToTarget ();
			StartCoroutine (DisplayArrow ());
		}

		// Text Message
		if (DataManager.lang == DataManager.LANGUAGE.AR) {

			if (HaveUnit (currentOption)) {
				SetMsgBar (DataManager.instance.GetTextNameCharacter (GetFinalIDIngredient (currentOption)) + " " + DataManager.instance.GetTextActivities (GetFinalIDUnit (currentOption)) + " " + currentOption.count.ToString(), 2);
				PlayNumberUnitIngredient ();
			} else {
				SetMsgBar (DataManager.instance.GetTextNameCharacter (GetFinalIDIngredient (currentOption)) + " " + currentOption.count.ToString(), 1);
				PlayNumberIngredient ();
			}

		} else {

			if (HaveUnit (currentOption)) {
				SetMsgBar (currentOption.count.ToString()+  " " + DataManager.instance.GetTextActivities (GetFinalIDUnit (currentOption)) + " " + DataManager.instance.GetTextNameCharacter (GetFinalIDIngredient (currentOption)), 2);
				PlayNumberUnitIngredient ();
			} else {
				SetMsgBar (currentOption.count.ToString() + " " + DataManager.instance.GetTextNameCharacter (GetFinalIDIngredient (currentOption)), 1);
				PlayNumberIngredient ();
			}
		}

		// The drag hand hint starts only if it has not been shown yet.
		if(!handHint.showed)
        {
			StartCoroutine(handHint.ShowHandHintDrag(1));
		}

		// After the prompt, either the activity finishes or indexOpt advances to the next option.
		if (ActivityManager.instance.bar.Finish())
		{
		    Debug.Log ("FINISH ACTIVITY");
			ActivityManager.instance.DisplayFinishView();
		}
		else{
			Debug.Log ("CONTINUE");
			indexOpt++;
		}

	}

	private void SetCompanionChef(){
		// EnsureStart is called before WearItem so the companion's accessory setup exists when the
		// chef hat is attached.
		GameObject acPrefab = Resources.Load<GameObject>(AccessoriesPaths.accessoriesPath["cc_accessory_body_hat_chef"]);
		AvatarProfile comIdent = companion.GetComponent<AvatarProfile> ();

		comIdent.EnsureStart ();
		comIdent.avatarAccessories.WearItem (acPrefab);

	}

	/// <summary>
	/// Only unitless options with count above 1 get a plural id: olive with 5 gives olives, while
	/// flour with unit cup and count 4 stays flour because the unit carries the plural.
	/// </summary>
	private string GetFinalIDIngredient(Option opt){
		if (opt.unit == string.Empty | opt.unit == "")
			if (opt.count > 1)
				return opt.type + "s";

		return opt.type;
	}

	/// <summary>
	/// The unit id is pluralized by count: cup with 4 gives cup_ofs, with 1 gives cup_of, matching
	/// the clip names built in Start.
	/// </summary>
	private string GetFinalIDUnit(Option opt){
		if (opt.count > 1) {
			return opt.unit + "_ofs";
		}
		else {
			return opt.unit + "_of";
		}
	}

	private bool HaveUnit(Option opt){
		if (opt.unit == String.Empty || opt.unit == "") {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Linear move over gotoDuration toward a fixed point, snapping to the exact target at the end.
	/// </summary>
	private IEnumerator MoveObject(GameObject ob, Vector3 target)
	{
		var startPos = ob.transform.position;
		var t = 0f;
		while (t < gotoDuration)
		{
			ob.transform.position = Vector3.Lerp(startPos, target, t / gotoDuration);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		ob.transform.position = target;
	}

	/// <summary>
	/// Same move, but reads the target's position every frame, so a moving target is followed.
	/// </summary>
	private IEnumerator MoveObject(GameObject ob, Transform target)
	{
		var startPos = ob.transform.position;
		var t = 0f;
		while (t < gotoDuration)
		{
			ob.transform.position = Vector3.Lerp(startPos, target.position, t / gotoDuration);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		ob.transform.position = target.position;
	}

	/// <summary>
	/// Interpolates world rotation over dur; with dur 0 the loop is skipped and the rotation snaps
	/// to target.
	/// </summary>
	private IEnumerator RotateObject (GameObject ob, Quaternion target, float dur)
	{
		var startPos = ob.transform.rotation;
		var t = 0f;
		while (t < dur) {
			ob.transform.rotation = Quaternion.Lerp (startPos, target, t / dur);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		ob.transform.rotation = target;
	}

	/// <summary>
	/// Local-rotation variant, used to turn the gyro relative to its parent.
	/// </summary>
	private IEnumerator RotateObjectLocal (GameObject ob, Quaternion target, float dur)
	{
		var startPos = ob.transform.localRotation;
		var t = 0f;
		while (t < dur) {
			ob.transform.localRotation = Quaternion.Lerp (startPos, target, t / dur);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		ob.transform.localRotation = target;
	}

	/// <summary>
	/// Number of pieces still flying to the bowl; EvaluateIngredient waits for it to return to 0.
	/// </summary>
	int igc = 0;
	IEnumerator MoveIngredient2Bowl(GameObject ob)
    {
		igc++;
		// Unparenting keeps the flight in world space, independent of the table anchor.
		ob.transform.SetParent(null, true);
		TrailRenderer trail = ob.AddComponent<TrailRenderer>();
		trail.material = trailMaterial;
		trail.minVertexDistance = 0.02f;
		trail.time = 0.6f;
		trail.endColor = trail.endColor = Color.white;
		trail.startWidth = 0.3f;
		yield return StartCoroutine(MoveObject(ob, bowlTarget));
		// A Lerp factor of 1 yields the random rotation itself.
		yield return StartCoroutine(RotateObject(ob, Quaternion.Lerp(ob.transform.rotation, UnityEngine.Random.rotation, 1), gotoDuration));
		Vector3 sample = bowlDomain.Sample();
		// Offset from pivot to collider centre, so the collider centre lands on the sampled bowl
		// point.
		Vector3 offset = ob.GetComponent<Collider>().bounds.center - ob.transform.position;
		yield return StartCoroutine(MoveObject(ob, sample - offset));
		igc--;
    }

	/// <summary>
	/// evaluating stays true for the whole coroutine, including counting and bowl flights, so no
	/// other piece can be grabbed meanwhile.
	/// </summary>
	IEnumerator EvaluateIngredient(Ingredient i)
	{
		evaluating = true;
		var ob = i.gameObject;

		yield return StartCoroutine (MoveObject (ob, ingredientTarget));

		ob.transform.SetParent (ingredientTarget.transform, true);

		// Only the type is compared, so a piece from any plate holding the requested ingredient
		// counts as right.
		if (i.option.type == rightIngredient) {
			Debug.Log ("- Right ingredient selected");
			ActivityManager.instance.SetOptionInCard(true, currentOption.acID.ToString(), currentOption.type, false);
			ActivityManager.instance.AddAttempt(currentOption.acID.ToString(), currentOption.type, true);

			handHint.HideHand ();
			audioRight.Play ();
			// The right piece moves into the next shadow slot and is recorded there.
			yield return StartCoroutine(MoveObject (ob, targets [shadowId].transform));
			objectsTable [shadowId] = ob;
			shadowId++;

			// A full table starts the counting. With 3 pieces, stickers 1, 2 and 3 appear in drop
			// order, each spoken and followed by a wait of clip length plus 0.3 s.
			if (shadowId == numIng)
			{
				Debug.LogWarning("- Obtained the same ingredient of round");
				animCheckmarkBannerMsg.SetAnimToTarget ();
				ActivityManager.instance.bar.Increase ();
				int number = 0;
				GameObject[] stickers = new GameObject[numIng];
				foreach (var o in objectsTable)
				{
					CanvasSticker cs = Instantiate(ingredientNumberPrefab).GetComponent<CanvasSticker>();
					cs.transform.SetParent(numbersParent, false);
					cs.target = o.transform;
					// Sticker offset from the pivot to one collider height above the collider
					// centre; a centre at y 1 with height 0.2 gives a point at y 1.2.
					cs.offset = (o.GetComponent<Collider>().bounds.center + Vector3.up * o.GetComponent<Collider>().bounds.size.y) - o.transform.position;
					stickers[number] = cs.gameObject;
					number++;
					cs.transform.GetComponentInChildren<Text>().text = number.ToString();
					if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
						cs.transform.localScale = Vector3.one / 2;
					SetNumberAudio(number);
					companion.Say(audioSource.clip);

					yield return new WaitForSeconds(audioSource.clip.length + 0.3f);
				}

				// Waits until the gyro yaw minus 180, passed through MathUtils.FixAngle, is within
				// viewMinAngle (30 degrees), so the bowl flight happens in view.
				while (Mathf.Abs(MathUtils.FixAngle(gyro.transform.localEulerAngles.y -180)) > viewMinAngle)
					yield return null;

				foreach (var sticker in stickers)
					Destroy(sticker);

				// Launches each flight with a random 0.3–0.4 s stagger, without waiting for it to
				// finish.
				foreach (var o in objectsTable)
				{
					StartCoroutine(MoveIngredient2Bowl(o));
					yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.4f));
				}

				while (igc != 0)
					yield return null;

				// Because SetNewOption already advanced indexOpt, after the sixth of six options
				// it equals 6 and the level ends.
				if (indexOpt < levels [level].options.Length) {
					PlayCongratsSound ();
					yield return new WaitForSeconds(ActivityManager.instance.audioCompanion.clip.length + 1);
					SetNewOption ();

				} else {
					Debug.Log ("= Next Level");
					// level is advanced before LevelFinish, so NextLevel then fills the plates for
					// the new level.
					level++;
					//KEEP FLOW
					StartCoroutine(LevelFinish());
				}
			}
		} else {
			// A wrong piece returns to its plate after three 0.1 s random spins and a turn back,
			// then its drag is reset and the hint is re-enabled.
			Debug.Log ("- Wrong ingredient selected");
			ActivityManager.instance.SetOptionInCard(false, currentOption.acID.ToString(), currentOption.type, false);
			ActivityManager.instance.AddAttempt(currentOption.acID.ToString(), currentOption.type, false);


			audioWrong.Play();
			ob.transform.SetParent(i.plate, true);
			var startRot = ob.transform.rotation;
			yield return StartCoroutine (RotateObject (ob, UnityEngine.Random.rotation, 0.1f));
			yield return StartCoroutine (RotateObject (ob, UnityEngine.Random.rotation, 0.1f));
			yield return StartCoroutine (RotateObject (ob, UnityEngine.Random.rotation, 0.1f));
			yield return StartCoroutine (RotateObject (ob, startRot, 0.1f));

			yield return StartCoroutine (MoveObject (ob, i.plate.transform.position));
			ob.GetComponent<Drag2Target>().ResetDrag();
			handHint.EnableAgainHint ();
		}
		// Cleared in both branches; in the right branch, SetNewOption may already have run before
		// this.
		evaluating = false;
		yield return null;
	}

	IEnumerator DestroyObjectCR(GameObject o, float t)
    {
		yield return new WaitForSeconds(t);
		Destroy(o);
    }

	IEnumerator PlayOptionName(Option o)
	{
		audioSource.clip = o.clip;
		return null;
	}

	/// <summary>
	/// Clip order matters: index 0 is the intro and index 1 the table instruction, as read by
	/// DoPlayHelpMePrepareFood.
	/// </summary>
	void PrepareInstructions ()
	{		
		instructionsCompanion = new List<AudioClip>();
		AudioClip instruct = vfs.Get<AudioClip>("companion_intro_help_me_prepare_food");

		instructionsCompanion.Add (instruct);

		instruct = vfs.Get<AudioClip>("companion_place_ingredients_table");
		instructionsCompanion.Add (instruct);
	}

	//MISCELLANEOUS
	public void PlayHelpMePrepareFood() {
		StartCoroutine(DoPlayHelpMePrepareFood());
	}

	IEnumerator DoPlayHelpMePrepareFood() {
		companion.Say (instructionsCompanion [0]);

		// Banner text is looked up by the clip's asset name.
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(instructionsCompanion[0].name));
		ViewManager.instance.bannerCompanion.ShowMessage (0, false);
		yield return new WaitForSeconds(instructionsCompanion[0].length + 0.5f);

		companion.Say (instructionsCompanion [1]);
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(instructionsCompanion[1].name));
		ViewManager.instance.bannerCompanion.ShowMessage (instructionsCompanion[1].length, false);
		yield return new WaitForSeconds(instructionsCompanion[1].length + 0.5f);

		SetNewLevel();

	}

	/// <summary>
	/// Number clips are named by the number itself, e.g. 3.
	/// </summary>
	AudioClip GetNumberAudio() {
		return vfs.Get<AudioClip>(currentOption.count.ToString(), true);
	}

	AudioClip GetIngredientAudio(string ing) {
		return vfs.Get<AudioClip>("Ingredients/Sounds/" + DataManager.lang.ToString() + "/" + ing, true);
	}

	void SetNumberAudio(int n) {
		audioSource.clip = vfs.Get<AudioClip>(n.ToString(), true);
	}

	public void PlayNumberIngredient() {
		StartCoroutine(DoPlayNumberIngredient());
	}

	IEnumerator DoPlayNumberIngredient ()
	{ 
		Debug.LogWarning (" = DoPlayNumberIngredient");
		// In Spanish a count of 1 uses the dedicated oneES clip instead of the number clip.
		if (DataManager.lang.Equals (DataManager.LANGUAGE.ES) && currentOption.count == 1) {
			audioSource.clip = oneES;
			companion.Say (audioSource.clip);
		} else {
			SetNumberAudio(currentOption.count);
			companion.Say(audioSource.clip);
		}

		// The ingredient name follows once the number clip's length has passed.
		yield return new WaitForSeconds(audioSource.clip.length);
		companion.Say(currentOption.clip);
	}

	public void PlayNumberUnitIngredient() {
		StartCoroutine(DoPlayNumberUnitIngredient());
	}

	/// <summary>
	/// Speaks the number, the unit and the ingredient in that order, with 0.1 s gaps between clips.
	/// </summary>
	IEnumerator DoPlayNumberUnitIngredient ()
	{ 
		Debug.LogWarning ( " = DoPlayNumberUnitIngredient");
		
		SetNumberAudio(currentOption.count);
		companion.Say(audioSource.clip);
		yield return new WaitForSeconds(audioSource.clip.length + 0.1f);
		companion.Say(currentOption.clip_unit);
		yield return new WaitForSeconds(currentOption.clip_unit.length + 0.1f);
		companion.Say(currentOption.clip);
	}

	public void PlayCongratsSound ()
	{
		// NextCongrat picks the clip before it is spoken, and the banner text is keyed by that
		// clip's name.
		animCheckmarkBannerMsg.SetAnimToOrigin ();
		ActivityManager.instance.NextCongrat ();
		companion.Say(ActivityManager.instance.audioCompanion.clip);
		SetMsgBar(DataManager.instance.GetTextCompanion (ActivityManager.instance.audioCompanion.clip.name), 1);
	}

	private void ResizeUIElements(){
		Debug.Log (">> ResizeUIElements");

		ViewManager.instance.ReviewSizeDevice ();

		// Banner width is 50% of the screen width on tablets and 60% otherwise, with height
		// width/3.5; a 1000-wide phone gives 600 × about 171.4, and the top margin is 3% of the
		// height.
		if (ViewManager.instance.IsTablet()) {
			wB = DataManager.instance.width * 50f / 100f;
			hB = wB / 3.5f;

		} else {
			wB = DataManager.instance.width * 60f / 100f;
			hB = wB / 3.5f;
		}

		float margin_y = DataManager.instance.height * 3f / 100f;

		bannerMsg.sizeDelta = new Vector2(wB, hB);
		bannerMsg.anchoredPosition = new Vector2(0, -margin_y);

		bannerMsgDummy.sizeDelta = new Vector2(wB, hB);
		bannerMsgDummy.anchoredPosition = new Vector2(0, -margin_y);

		SetOneLineMsg ();
	}

	private void SetOneLineMsg() {
		
		// With a 600 × 171.4 banner, the one-line text box is 390 × 120.
		float w = wB * 65/100;
		float h = hB * 70/100;
		textBannerMsg.sizeDelta = new Vector2 (w, h);
	}

	private void SetTwoLineMsg() {
		float w = wB * 70/100;
		float h = hB * 85/100;
		textBannerMsg.sizeDelta = new Vector2 (w, h);
	}

	private void SetMsgBar(string msg, int typeLine) {

		textMsg.text = msg;

		// Values other than 1 and 2 change only the text and keep the current box size.
		switch (typeLine) {
		case 1:
			SetOneLineMsg ();
			break;
		case 2:
			SetTwoLineMsg ();
			break;
		}

	}

	public void ShowCheckmarkCorrect(bool show) {
		ViewManager.instance.ActiveCanvasGroup (canvasGroupCheckmark, show);
	}

	public void ShowCheckmarkCircle(bool show) {
		ViewManager.instance.ActiveCanvasGroup (canvasGroupCheckmarkCircle, show);
	}

	/// <summary>
	/// Hiding also returns both checkmark animations to origin so they can play again.
	/// </summary>
	public void ShowButtonAndCheckmark(bool show) {
		ShowNextButton (show);
		ShowCheckmarkCorrect (show);
		ShowCheckmarkCircle (show);
		if(!show)
		{
			animCheckmark.SetAnimToOrigin();
			animCheckmarkCircle.SetAnimToOrigin();
		}
	}

	IEnumerator DisplayArrow()
	{
		yield return new WaitForSeconds (0.3f);
		animBannerMsgDummy.SetAnimToTarget ();
	}

	public void TouchIngredientBubble()
	{
		PlayNumberIngredient();
	}

	/// <summary>
	/// Resets the banner flag and hidden UI before SetNewLevel, which may instead show the finish
	/// view.
	/// </summary>
	public void NextLevel() {
		displayedBarMsg = false;
		companion.SetIdle ();
		ShowButtonAndCheckmark (false);
		SetNewLevel ();
	}

	public void ShowNextButton(bool show) {
		ViewManager.instance.ActiveCanvasGroup (canvasGroupButtonNext, show);
	}

	/// <summary>
	/// Waits for the banner to retract, celebrates with sound and particles, and shows the
	/// checkmark. After the current audioSource clip's length plus 0.5 s it swaps to the circle
	/// with a congratulation, then shows the next button 1.5 s later.
	/// </summary>
	IEnumerator DisplayButtonAndCheckmark() {
		animBannerMsg.SetAnimToOrigin ();
		animBannerMsgDummy.SetAnimToOrigin ();

		yield return new WaitForSeconds (animBannerMsg.secondsToOrigin);

		companion.Celebrate ();

		if (audioTaraa != null)
			audioTaraa.Play ();

		if (taraaParticles != null)
			taraaParticles.Play ();
		
		animCheckmark.SetAnimToTarget ();
		ShowCheckmarkCorrect (true);
		yield return new WaitForSeconds (this.audioSource.clip.length + 0.5f);


		PlayCongratsSound();
		animCheckmark.SetAnimToOrigin ();
		animCheckmarkCircle.SetAnimToTarget ();
		ShowCheckmarkCircle (true);

		yield return new WaitForSeconds (1.5f);

		ShowNextButton (true);
	}

	GameObject[] targets;
	int shadowId = 0;
	GameObject[] objectsTable;

	/// <summary>
	/// One requested ingredient: count is both the number of plates it fills and the number needed
	/// on the table; an empty unit means none, and acID is reported with each attempt.
	/// </summary>
	public class Option
    {
        public string type;
        public int count;
        public string unit;
		public cards acID;

        public GameObject prefab;
        public AudioClip clip, clip_unit;

		/// <summary>
		/// Singular name clip, played when a piece of this ingredient is grabbed.
		/// </summary>
		internal AudioClip clip_single;

        public Option(string ty, int co, cards acID)
        {
            type = ty;
            count = co;
            unit = "";
			this.acID = acID;
		}

        public Option(string ty, string ut, int co, cards acID)
        {
            type = ty;
            count = co;
            unit = ut;
			this.acID = acID;
		}
    }

    /// <summary>
    /// A level's options, in the order they are requested after shuffling.
    /// </summary>
    class Level
    {
        public Option[] options;
        public string dish;

        public Level(string ds, Option[] ops)
        {
            dish = ds;
            options = ops;
        }
    }

	//Action Cards
	[HideInInspector]
	public enum cards
	{
		UAC_RCAM,//reconocer un ingrediente para una receta mientras que arma un plato.
		UAC_RMS//reconocer la cantidad de un ingrediente en una nueva receta.
	}

	/// <summary>
	/// Set for the duration of EvaluateIngredient; the grab callback reads it to refuse drags.
	/// </summary>
	[HideInInspector]
	private bool evaluating = false;
}
