/*
 * Runs a scripted plant life-cycle activity. Companion messages play in order, and at some steps
 * the player must pick the right resource (soil, seed, water or sun) from an options bar, after
 * which a drag or sky animation plays. Start builds the scene: a generated stem with a bud and
 * alternating leaves, a branching root system, a soil mesh, a clock and hidden sun and moon. Start
 * then plays an intro that calls NextStep. Each step moves on by calling NextStep again, from a
 * message callback, from ToolCR, or from the sun and moon coroutines. Night steps raise the
 * plant's and roots' growTime toward targets stored in growAmounts, used in order through gi.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class K5_LNL_CVP : LearningActivity
{
	/// <summary>
	/// One entry of the script. action is an option id from 1 to 4 or one of the STAGE, RESULT or
	/// WAIT codes. messageId selects both the banner text and the voice clip. The card and concept
	/// ids are only used to record attempts on option steps.
	/// </summary>
	class Step
	{
		public int action;
		public string messageId;
		public bool displayBanner;
		public string achievementCardID;
		public string conceptID;

		public Step(int a, string sT = "", bool dB = false, string acID = "", string ctID = "")
		{
			action = a;
			messageId = sT;
			displayBanner = dB;
			achievementCardID = acID;
			conceptID = ctID;
		}
	}

	/// <summary>
	/// STAGE and RESULT are negative and WAIT is 5, so none of them falls in the option range 1 to
	/// 4. WATER to SUN are the ids SelectOption receives, and optionsClips stores each one at index
	/// id - 1.
	/// </summary>
	const int RESULT = -2,
		STAGE = -1,
		WATER = 1,
		SOIL = 2,
		SEED = 3,
		SUN = 4,
		WAIT = 5;

	/// <summary>
	/// NextStep plays these in order. There are three WAIT steps, matching the three entries Start
	/// puts in growAmounts, because each WAIT uses one. A WAIT with an empty message goes straight
	/// to the night animation.
	/// </summary>
	Step[] steps = new Step[] {
		new Step(STAGE,"companion_sprouting_stage"),
		new Step(SOIL,"companion_cyle_plant_1_need_soil_grow",true, cards.UAC_IECVPT.ToString(),"SOIL"),
		new Step(SEED,"companion_cyle_plant_2_seed_into_soil",true, cards.UAC_IECVPS.ToString(),"SEED"),
		new Step(WATER,"companion_cyle_plant_3_need_water_to_grow",true, cards.UAC_IECVPA.ToString(),"WATER"),
		new Step(SUN,"companion_cyle_plant_4_need_litter_hot",true, cards.UAC_IECVSO.ToString(),"SUN"),
		new Step(WAIT,"companion_cyle_plant_5_wait_and_see_what_happens"),
		new Step(RESULT,"companion_cyle_plant_6_look_your_plant_has_sprouted"),
		new Step(STAGE,"companion_seedling_stage"),
		new Step(WATER,"companion_cyle_plant_1_need_more_water_to_grow",true, cards.UAC_IECVPA.ToString(),"WATER"),
		new Step(RESULT,"companion_tips_cyle_plant_root_help_absorb"),
		new Step(SUN,"companion_cyle_plant_2_plant_needs_solar_energy",true, cards.UAC_IECVSO.ToString(),"SUN"),
		new Step(WAIT,""),
		new Step(RESULT,"companion_cyle_plant_4_look_your_plant_left_first_leaves"),
		new Step(STAGE,"companion_adult_plant_stage"),
		new Step(WATER,"companion_cyle_plant_1_need_more_water_to_grow",true, cards.UAC_IECVPA.ToString(),"WATER"),
		new Step(SUN,"companion_cyle_plant_2_plant_needs_solar_energy",true, cards.UAC_IECVSO.ToString(),"SUN"),
		new Step(RESULT,"companion_tips_cyle_plant_leaves_sunlight_photosynthesis"),
		new Step(WAIT,""),
		new Step(RESULT,"companion_cyle_plant_1_look_your_plant_has_already_bloomed"),
		new Step(STAGE,"companion_seed_stage_cycle_closure"),
		new Step(RESULT,"companion_cyle_plant_1_your_plant_will_generate_seeds"),
	};

	public Camera bgCam;
	private VFS audioLoader;
	public AudioSource companionAudio;
	public float tipDuration = 3f;

	public float tallSiz = 0.06f;
	public float leavesTSize = 0.03f;
	public float maxOverGrow = 1f;
	public float stepHeight = 1f;
	public int growSteps = 5;
	public float tallRandom = 0.6f;
	public float leaveRandom = 0.3f;
	public float minLeavesPos = 1f;
	public float maxLeavesPos = 3f;
	public int minLeaves = 3, maxLeaves = 4;
	public float leaveStep = 0.4f;
	public float leaveSub = 3f;
	public float maxTallDeviation = 0.3f;
	public float sunCurvature = 1f;
	public float soilGrowRate = 14f;
	public Transform[] tallStartMarkers;
	public Transform plantBase;
	[Header("OPTIONS BANNER")]
	public GameObject optionsBar;
	public CanvasGroup cgOptionsBar;
	private GameObject bud;
	private Plant plant, roots;
	public float clockSpeed;
	private Transform toolOrigin, toolTarget, seedTarget;
	private GameObject seedPrefab, shovelPrefab, waterDropperPrefab, clock;
	public AudioSource audioWrong, audioRight, audioEffect, audioEffect2;
	public Color daySkyColor = Color.blue, nightSkyColor = Color.black;
	public float dnSpeed = 1f;
	public float nightDuration = 2f;
	public float rootSpread = 0.7f;
	public float rootStep = 0.3f;
	public int rootLevels = 3;
	public int rootsSub = 2;
	public float rootRandSub = 0.5f;
	public float shovelRelaseWaitTime = 1f;

	private Transform sun, moon;
	public float sunDuration = 2f;
	private ParticleSystem sunParticles;
	private Vector3 sunStartPos;
	private Vector3 moonStartPos;
	[Header("Companion Messages")]
	public float messageWaitTime = 1.3f;

	private GameObject bg;
	/// <summary>
	/// Targets for plant.growTime at the end of each night, filled in Start. gi is the index of the
	/// next target to use.
	/// </summary>
	List<float> growAmounts = new List<float>();
	int gi = 0;

	void Awake()
	{
		ViewManager.instance.bannerCompanion.SetBannerWhite();
	}
	// MOON AND SUN HERE!
	private float PlayMessage(string id, bool stay)
	{
		// Shows the localized text for id in the companion banner and plays the voice clip with
		// the same id. The returned clip length, or 1 second when no clip loads, is how long
		// PlayBlockingMessageCR waits.
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(id));
		ViewManager.instance.bannerCompanion.ShowMessage(stay ? 0f : tipDuration, false);
		AudioClip clip = audioLoader.Get<AudioClip>(id, true);
		if (clip != null)
		{
			companionAudio.clip = clip;
			companionAudio.Play();
			return clip.length;
		}
		Debug.LogError(" - Clip not found");
		return 1f;
	}

	private IEnumerator SunCR()
	{
		// Converts the recorded start position into a polar angle and radius in the XY plane. The
		// sun then travels on that circle about the world origin and keeps its start z.
		float sa = Mathf.Atan2(sunStartPos.y, sunStartPos.x);
		float sr = Mathf.Sqrt(sunStartPos.y * sunStartPos.y + sunStartPos.x * sunStartPos.x);

		float t = 0;
		while (t < 1f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Min(1f, t + Time.deltaTime);

			// ca goes from sa + π at t = 0 to sa at t = 1, so the sun moves from the point
			// opposite its start to its start. For example, a start of (3, 4) gives sr = 5 and a
			// path from (-3, -4) to (3, 4). This phase lasts one second because deltaTime is not
			// scaled.
			float ca = sa + (1f - t) * 3.1415927f;

			sun.position = new Vector3(Mathf.Cos(ca) * sr, Mathf.Sin(ca) * sr, sunStartPos.z);
		}
		// At the end of the first arc, the sun effect and particles run for sunDuration seconds.
		audioEffect.clip = sunClip;
		audioEffect.Play();
		sunParticles.Play();
		yield return new WaitForSeconds(sunDuration);
		audioEffect.Stop();
		sunParticles.Stop();
		// t carries on from 1 to 2, taking ca from sa to sa - π. The sun keeps moving the same way
		// along the circle, ends at the opposite point, and then the step finishes.
		while (t < 2f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Min(2f, t + Time.deltaTime);
			float ca = sa + (1f - t) * 3.1415927f;
			sun.position = new Vector3(Mathf.Cos(ca) * sr, Mathf.Sin(ca) * sr, sunStartPos.z);
		}
		FinishStep();
	}

	public void ShowSun()
	{
		ViewManager.instance.bannerCompanion.HideMessageNow();
		StartCoroutine(SunCR());
	}

	private IEnumerator MoonCR(float growAmount)
	{
		Camera cam = bgCam;
		// Animator state 2 is used during the night and state 0 afterwards. The clock and growing
		// sounds start one second in.
		bg.GetComponent<Animator>().SetInteger("state", 2);
		audioEffect.clip = clockClip;
		audioEffect.PlayDelayed(1f);
		audioEffect2.clip = growClip;
		audioEffect2.PlayDelayed(1f);

		float sa = Mathf.Atan2(moonStartPos.y, moonStartPos.x);
		float sr = Mathf.Sqrt(moonStartPos.y * moonStartPos.y + moonStartPos.x * moonStartPos.x);

		float t = 0;
		while (t < 1f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Min(1f, t + Time.deltaTime * dnSpeed);

			// The moon follows the same kind of half-circle as the sun but at dnSpeed. The sky
			// colour blends from day to night over the same t.
			float ca = sa + (1f - t) * 3.1415927f;
			moon.position = new Vector3(Mathf.Cos(ca) * sr, Mathf.Sin(ca) * sr, moonStartPos.z);
			cam.backgroundColor = Color.Lerp(daySkyColor, nightSkyColor, t);
		}

		float q = 0;
		// Growth is added to the values captured here. After nightDuration seconds, plant and
		// roots have each gained exactly growAmount, rising linearly with elapsed time and clamped
		// at the end.
		float ts = plant.growTime, tr = roots.growTime;
		while (q < nightDuration)
		{
			yield return new WaitForEndOfFrame();
			q += Time.deltaTime;
			plant.growTime = ts + Mathf.Min(1f, q / nightDuration) * growAmount;
			roots.growTime = tr + Mathf.Min(1f, q / nightDuration) * growAmount;
		}


		bg.GetComponent<Animator>().SetInteger("state", 0);
		while (t > 0f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Max(0f, t - Time.deltaTime * dnSpeed);
			cam.backgroundColor = Color.Lerp(daySkyColor, nightSkyColor, t);

			// As t falls from 1 to 0, ca goes from sa + 2π (the same point as sa) to sa + π. The
			// moon keeps moving the same way and ends opposite its start while the sky returns to
			// day.
			float ca = sa + (t + 1f) * 3.1415927f;
			moon.position = new Vector3(Mathf.Cos(ca) * sr, Mathf.Sin(ca) * sr, moonStartPos.z);
		}
		audioEffect.Stop();
		audioEffect2.Stop();
		FinishStep();
	}

	private void FinishStep()
	{
		NextStep();
	}

	/// <summary>
	/// stepid is the index of the next step to run. expectedOption holds the action of the current
	/// option step, and freeOption decides whether SelectOption reacts.
	/// </summary>
	int stepid = 0;
	Step currentStep;
	bool freeOption = false;
	int expectedOption = 0;
	/// <summary>
	/// Takes steps[stepid], resets freeOption so taps are ignored until the options bar is offered
	/// again, and dispatches on action. Once every step has run, it opens the finish view instead.
	/// </summary>
	private void NextStep()
	{
		if (stepid == steps.Length)
		{
			ActivityManager.instance.DisplayFinishView();
			return;
		}
		currentStep = steps[stepid++];
		freeOption = false;

		if (currentStep.action == STAGE)
		{
			PlayBlockingMessage(currentStep.messageId,
			delegate ()
			{
				NextStep();
			});
		}
		else if (currentStep.action == RESULT)
		{
			PlayBlockingMessage(currentStep.messageId, new Action(NextStep));
		}
		else if (currentStep.action == WAIT)
		{
			PlayBlockingMessage(currentStep.messageId,
			delegate ()
			{
				// The night grows the plant by the gap between the next target and its current
				// growTime. That way growTime ends exactly on the target, however far it had got
				// before.
				ShowMoon(growAmounts[gi++] - plant.growTime);
			});
		}
		else
		{
			// On an option step the message stays visible, because hide is false when
			// displayBanner is true. Only after the message ends is the options bar faded in and
			// freeOption set, so taps made during the message are ignored.
			expectedOption = currentStep.action;
			if (currentStep.displayBanner)
			{
				PlayBlockingMessage(currentStep.messageId,
				delegate ()
				{
					if (currentStep.displayBanner)
					{
						StartCoroutine(ViewManager.instance.FadeInCanvasGroup(cgOptionsBar, 0.5f));
						cgOptionsBar.interactable = true;
						cgOptionsBar.blocksRaycasts = true;
						if (!handHint.showed)
							StartCoroutine(handHint.ShowHandHint());
						
						freeOption = true;
					}
				},!currentStep.displayBanner);
			}
			else
			{
				PlayBlockingMessage(currentStep.messageId,delegate(){});
			}
		}
	}


	AudioClip[] optionsClips;
	Soil soil;
	public UIHandMove handHintDrag;

	/// <summary>
	/// Receives an option id from 1 to 4. The hand hint is hidden on every call, even ignored ones.
	/// Ids outside 1 to optionsClips.Length do nothing further.
	/// </summary>
	public void SelectOption(int id)
	{
		handHint.HideHand();
		if (!freeOption)
		{
			return;
		}

		if (id > 0 && id <= optionsClips.Length)
		{
			companionAudio.clip = optionsClips[id - 1];
			companionAudio.PlayDelayed(0.35f);

			// A wrong pick leaves freeOption true so the player can try again, and records a
			// failed attempt against the current step's card and concept.
			if (id != expectedOption)
			{
				audioWrong.Play();
				handHint.EnableAgainHint();
				handHintDrag.EnableAgainHint();
				ActivityManager.instance.SetOptionInCard(false, currentStep.achievementCardID, currentStep.conceptID, false);
				ActivityManager.instance.AddAttempt(currentStep.achievementCardID,currentStep.conceptID,false);
			}
			else
			{
				// A right pick clears freeOption first, so taps are ignored while the tool or sun
				// animation runs; that animation calls FinishStep when done. The bar is hidden
				// only through alpha, and NextStep fades it back in for the next option step.
				freeOption = false;
				audioRight.Play();
				cgOptionsBar.alpha = 0f;

				switch (id)
				{
					case SOIL:
						DisplayDragnHandHint();
						ShowShovel();
						break;
					case SEED:
						DisplayDragnHandHint();
						ShowSeed();
						break;
					case WATER:
						DisplayDragnHandHint();
						ShowWaterDropper();
						break;
					case SUN:
						ShowSun();
						break;
				}
				ActivityManager.instance.bar.Increase();
				ActivityManager.instance.SetOptionInCard(true, currentStep.achievementCardID, currentStep.conceptID, false);
				ActivityManager.instance.AddAttempt(currentStep.achievementCardID,currentStep.conceptID,true);
			}
		}
	}

	private void DisplayDragnHandHint()
	{
		if(handHintDrag.showed==false)
			StartCoroutine(handHintDrag.ShowHandHintDrag());
	}

	public void ShowMoon(float ga)
	{
		ViewManager.instance.bannerCompanion.HideMessageNow();
		StartCoroutine(MoonCR(ga));
	}

	private void AddRoots(Plant.TallSpec t, Vector3 vec, int level)
	{
		// Fills t with a root segment from the origin to vec. The rootsSub - 1 inner points are
		// spaced evenly along vec, each pushed along (-vec.z, vec.x, 0) by up to rootRandSub; for
		// the first, straight-down call that push is zero. Children start at the parent's length
		// (their time) with 0.6 of its size.
		t.controlPoints.Add(Vector3.zero);
		for (int i = 1; i < rootsSub; i++)
		{
			t.controlPoints.Add(vec * i / rootsSub + new Vector3(-vec.z, vec.x, 0f) * UnityEngine.Random.Range(-1f, 1f) * rootRandSub);
		}
		t.controlPoints.Add(vec);
		float targetTime = t.ComputeLength();
		if (level > 0)
		{
			// Random.Range with ints excludes the upper bound, so each segment gets 2 or 3
			// children. The sideways factor 0.5 + i - next/2 is -0.5 and 0.5 for two children, or
			// -1, 0 and 1 for three. With rootLevels 3 the tree has at most 1 + 3 + 9 + 27 = 40
			// segments.
			int next = UnityEngine.Random.Range(2, 4);
			for (int i = 0; i < next; i++)
			{
				Plant.TallSpec n = new Plant.TallSpec();
				n.time = targetTime;
				n.size = t.size * 0.6f;

				AddRoots(n, (Vector3.down + Vector3.right * (0.5f + i - next / 2f) * rootSpread * UnityEngine.Random.Range(0.3f, 1.1f)) * UnityEngine.Random.Range(0.9f, 1f) * rootStep, level - 1);
				t.childrem.Add(n);
			}
		}
	}

	void Start()
	{
		// The asset source depends on whether an ABManager instance exists. If it does, asset
		// bundle paths with a language folder are used. Otherwise Resources paths are used, with
		// one folder per stage and a language subfolder in each.
		audioLoader = new VFS(new string[0] { });
		if (ABManager.GetInstance() != null)
		{
			audioLoader.useAB = true;
			audioLoader.AddLocation("/" + DataManager.lang.ToString() + "/");
			seedImage.sprite = ABManager.GetInstance().GetSprite("scenes/activity/k5_lnl_cvp/sprites", "seed");
			soilImage.sprite = ABManager.GetInstance().GetSprite("scenes/activity/k5_lnl_cvp/sprites", "shovel");
			waterImage.sprite = ABManager.GetInstance().GetSprite("scenes/activity/k5_lnl_cvp/sprites", "waterDrop");
			sunImage.sprite = ABManager.GetInstance().GetSprite("scenes/activity/k5_lnl_cvp/sprites", "sun");
		}
		else
		{
			seedImage.sprite = Resources.Load<Sprite>("AssetBundle/K5_LNL_CVP/Plant Cycle/Images/seed");
			soilImage.sprite = Resources.Load<Sprite>("AssetBundle/K5_LNL_CVP/Plant Cycle/Images/shovel");
			waterImage.sprite = Resources.Load<Sprite>("AssetBundle/K5_LNL_CVP/Plant Cycle/Images/waterDrop");
			sunImage.sprite = Resources.Load<Sprite>("AssetBundle/K5_LNL_CVP/Plant Cycle/Images/sun");

			audioLoader.AddLocation("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/1. Sprouted/" + DataManager.lang.ToString() + "/");
			audioLoader.AddLocation("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/2. Seedling/" + DataManager.lang.ToString() + "/");
			audioLoader.AddLocation("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/3. Adult Plant/" + DataManager.lang.ToString() + "/");
			audioLoader.AddLocation("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/4. Seed/" + DataManager.lang.ToString() + "/");
			audioLoader.AddLocation("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/Elements/" + DataManager.lang.ToString() + "/");
			audioLoader.AddLocation("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/Stage Names/" + DataManager.lang.ToString() + "/");
			audioLoader.AddLocation("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/Tips/" + DataManager.lang.ToString() + "/");
			audioLoader.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
		}
		// Indexed by option id - 1, so a length of SUN (4) covers ids 1 to 4.
		optionsClips = new AudioClip[SUN];



		optionsClips[SOIL - 1] = audioLoader.Get<AudioClip>("soil", true);
		optionsClips[SEED - 1] = audioLoader.Get<AudioClip>("seed", true);
		optionsClips[WATER - 1] = audioLoader.Get<AudioClip>("water", true);
		optionsClips[SUN - 1] = audioLoader.Get<AudioClip>("solar_light", true);
		ViewManager.instance.bannerCompanion.PutInTop();
		ViewManager.instance.ReviewSizeDevice();

		// Counts only steps whose action is 1 to 4, the real choices, so the progress bar fills
		// once per correct pick.
		int resourcesCount = 0;
		foreach (Step s in steps)
			if (s.action > 0 && s.action < WAIT)
				resourcesCount++;
		ActivityManager.instance.bar.SetInfo(resourcesCount);

		ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_LNL_CVP",false);
		ActivityManager.instance.InitAttemps("K5_LNL_CVP",false);
		ActivityManager.instance.PrepareCongratsCompanion();

		GameObject tallPrefab, leavePrefab;
		if (ABManager.GetInstance() == null)
		{
			shovelClip = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/soil_effect") as AudioClip;
			waterClip = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/water_effect") as AudioClip;
			clockClip = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/time_night_effect") as AudioClip;
			sunClip = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/sun_effect") as AudioClip;
			growClip = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/growing_plant_effect") as AudioClip;
			seedClip = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/seed_effect") as AudioClip;
			shovelClip = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Sounds/dust_effect") as AudioClip;


			seedPrefab = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/seed") as GameObject;
			shovelPrefab = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/shovel") as GameObject;
			waterDropperPrefab = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/water_dropper") as GameObject;
			tallPrefab = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/bud") as GameObject;
			leavePrefab = Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/leave") as GameObject;
		}
		else
		{
			shovelClip = ABManager.GetInstance().GetAsset<AudioClip>("scenes/activity/k5_lnl_cvp/sounds", "soil_effect");
			waterClip = ABManager.GetInstance().GetAsset<AudioClip>("scenes/activity/k5_lnl_cvp/sounds", "water_effect");
			clockClip = ABManager.GetInstance().GetAsset<AudioClip>("scenes/activity/k5_lnl_cvp/sounds", "time_night_effect");
			sunClip = ABManager.GetInstance().GetAsset<AudioClip>("scenes/activity/k5_lnl_cvp/sounds", "sun_effect");
			growClip = ABManager.GetInstance().GetAsset<AudioClip>("scenes/activity/k5_lnl_cvp/sounds", "growing_plant_effect");
			seedClip = ABManager.GetInstance().GetAsset<AudioClip>("scenes/activity/k5_lnl_cvp/sounds", "seed_effect");


			seedPrefab = ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs", "seed");
			shovelPrefab = ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs", "shovel");
			waterDropperPrefab = ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs", "water_dropper");
			tallPrefab = ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs", "bud");
			leavePrefab = ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs", "leave");
		}

		bg = Instantiate(ABManager.GetInstance() != null ?
		ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs", "BG") :
        Resources.Load<GameObject>("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/BG"));

        // Soil reads soilGrowRate through parent.
        soil = (SceneUtils.GetObject(bg.transform, "plant_soil").gameObject.AddComponent<Soil>());
		soil.parent = this;
		toolOrigin = SceneUtils.GetObject(bg.transform, "toolOrigin");
		toolTarget = SceneUtils.GetObject(bg.transform, "toolTarget");
		seedTarget = SceneUtils.GetObject(bg.transform, "seedTarget");
		plantBase = SceneUtils.GetObject(bg.transform, "tallbase");
		// The roots are a second Plant under plantBase, and each night grows them by the same
		// amount as the stem.
		GameObject roots = new GameObject();
		roots.transform.SetParent(plantBase.transform, false);
		roots.transform.localPosition = Vector3.zero;

		this.roots = roots.AddComponent<Plant>();
		this.roots.mainTallSpec = new Plant.TallSpec();
		this.roots.tallPrefab =ABManager.GetInstance() != null ?
		ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs","roots").GetComponent<Tall>() :
		(Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/roots") as GameObject).GetComponent<Tall>();

		this.roots.mainTallSpec.controlPoints.Add(Vector3.zero);
		this.roots.maxOverGrow = maxOverGrow;
		this.roots.mainTallSpec.size = tallSiz;
		AddRoots(this.roots.mainTallSpec, Vector3.down * rootStep, rootLevels);

		plant = plantBase.gameObject.AddComponent<Plant>();
		plant.mainTallSpec = new Plant.TallSpec();
		plant.tallPrefab =ABManager.GetInstance() != null ?
		ABManager.GetInstance().GetAsset<GameObject>("scenes/activity/k5_lnl_cvp/prefabs","tall").GetComponent<Tall>() :
         (Resources.Load("AssetBundle/K5_LNL_CVP/Plant Cycle/Prefabs/tall") as GameObject).GetComponent<Tall>();
		plant.mainTallSpec.controlPoints.Add(Vector3.zero);


		plant.maxOverGrow = maxOverGrow;


		// A random tilt away from vertical, of at most maxTallDeviation in X and Z before
		// normalising. It sets the direction of the stem above the scene markers.
		Vector3 up = (Vector3.up + (Vector3.left * UnityEngine.Random.Range(-1f, 1f) + Vector3.forward * UnityEngine.Random.Range(-1f, 1f)) * maxTallDeviation).normalized;

		clock = SceneUtils.GetObject(bg.transform, "plant_clock").gameObject;

		Rotator indicatorHour = SceneUtils.GetObject(bg.transform, "indicator_hours").gameObject.AddComponent<Rotator>();
		indicatorHour.axis = Vector3.forward;
		indicatorHour.speed = clockSpeed;
		Rotator indicatorMin = SceneUtils.GetObject(bg.transform, "indicator_minutes").gameObject.AddComponent<Rotator>();
		indicatorMin.axis = Vector3.forward;
		indicatorMin.speed = clockSpeed * 60f;


		for (int i = 0; i < 5; i++)
		{
			// After the origin, the first stem points are the five tallh markers from the
			// background, converted into plantBase's local space.
			plant.mainTallSpec.controlPoints.Add(plantBase.worldToLocalMatrix.MultiplyPoint(SceneUtils.GetObject(bg.transform, "tallh" + i).position));
		}

		Vector3 earlyFinal = plant.mainTallSpec.controlPoints[plant.mainTallSpec.controlPoints.Count - 1];

		for (int i = 0; i < growSteps; i++)
		{
			// Each extra point sits (i + 1) * stepHeight along up from the last marker, plus up to
			// tallRandom of sideways jitter.
			plant.mainTallSpec.controlPoints.Add(earlyFinal + up * ((i + 1) * stepHeight) + (Vector3.left * UnityEngine.Random.Range(-1f, 1f) + Vector3.forward * UnityEngine.Random.Range(-1f, 1f)) * tallRandom);
		}

		Vector3 endTall = plant.mainTallSpec.controlPoints[plant.mainTallSpec.controlPoints.Count - 1];
		// The final point's z is reset to stepHeight * 0.9 beyond the previous point's z.
		endTall.z = plant.mainTallSpec.controlPoints[plant.mainTallSpec.controlPoints.Count - 2].z + stepHeight * 0.9f;
		plant.mainTallSpec.controlPoints[plant.mainTallSpec.controlPoints.Count - 1] = endTall;

		plant.mainTallSpec.size = tallSiz;
        
		// The stem's full length. growAmounts and the leaf times are both derived from it.
		float targetTime = plant.mainTallSpec.ComputeLength();

		// Int Random.Range excludes the upper bound, hence maxLeaves + 1.
		int leaveAmount = UnityEngine.Random.Range(minLeaves, maxLeaves + 1);

		bud = Instantiate(tallPrefab);
		plant.mainTallSpec.leave = bud.transform;
		Vector3 otherdir = Vector3.left;
		float b = UnityEngine.Random.Range(0, 360);

		// The first night stops at the first leaf's time, the second at the full length, and the
		// third leaveGrowSpeed beyond it. For example, targetTime 10 and maxLeavesPos 3 give
		// targets of 7, 10 and 10 + leaveGrowSpeed.
		growAmounts.Add(targetTime - maxLeavesPos);
		growAmounts.Add(targetTime);
		growAmounts.Add(targetTime + plant.leaveGrowSpeed);
		float d = 1f;
		for (int i = 0; i < leaveAmount; i++)
		{
			// Leaf times lie between targetTime - maxLeavesPos and targetTime - minLeavesPos. The
			// first leaf is pinned to the lowest time, which equals growAmounts[0].
			float targetE = targetTime - UnityEngine.Random.Range(minLeavesPos, maxLeavesPos);
			if (i == 0) targetE = targetTime - maxLeavesPos;
			Plant.TallSpec leaveSpec;
			Vector3 point, tangent, dir;

			plant.mainTallSpec.Eval(targetE, out point, out tangent);
			tangent = tangent.normalized;

			// d flips sign on each leaf (-1, 1, -1 and so on), so leaves alternate sides, each
			// turned by up to 36 degrees about Y.
			dir = Quaternion.Euler(0, UnityEngine.Random.Range(-1f, 1f) * 36f, 0) * otherdir * (d = -d);
			b += UnityEngine.Random.Range(70, 100);
			// dir2 is perpendicular to both the leaf direction and the stem tangent. The leaf
			// jitter uses it together with the tangent.
			Vector3 dir2 = Vector3.Cross(dir, tangent);
			leaveSpec = new Plant.TallSpec();
			leaveSpec.time = targetE;
			leaveSpec.controlPoints.Add(Vector3.zero);
			leaveSpec.size = leavesTSize;
			// leaveSub is a float; at 3 the loop adds points for j = 0, 1 and 2.
			for (int j = 0; j < leaveSub; j++)
			{
				leaveSpec.controlPoints.Add(dir * j * leaveStep + (tangent * UnityEngine.Random.Range(-1f, 1f) + dir2 * UnityEngine.Random.Range(-1f, 1f)) * leaveRandom);
			}


			GameObject tall = Instantiate(leavePrefab);
			leaveSpec.leave = tall.transform;
			plant.mainTallSpec.childrem.Add(leaveSpec);
		}



		sunParticles = SceneUtils.GetObject(bg.transform, "sun_particles").GetComponent<ParticleSystem>();
		sun = (SceneUtils.GetObject(bg.transform, "plant_sun"));
		// Start positions are recorded before sun and moon are moved 100 units down out of view.
		// SunCR and MoonCR place them on their arcs from these recorded positions.
		sunStartPos = sun.transform.position;
		moon = (SceneUtils.GetObject(bg.transform, "plant_moon"));
		moonStartPos = moon.transform.position;
		sun.transform.position += Vector3.down * 100f;
		moon.transform.position += Vector3.down * 100f;
		bgCam.backgroundColor = daySkyColor;
		// The intro message hands off to NextStep, which starts the script.
		PlayBlockingMessage("companion_intro_help_me_shape_cycle_plant", new Action(NextStep));
		ActivityManager.instance.PlayTimer();

	}

	private void Update()
	{
		// Turns the bud toward the main camera every frame.
		if (bud != null)
			bud.transform.LookAt(Camera.main.transform);
	}

	public void ShowSeed()
	{
		GameObject seed = Instantiate(seedPrefab);
		seed.transform.position = toolOrigin.position;
		// The seed is kept after the drop (ddest is false), and its sound does not loop.
		StartCoroutine(ToolCR(seed, seedTarget.position, shovelRelaseWaitTime, seedClip, false, null, false));
	}

	public void ShowShovel()
	{
		GameObject shovel = Instantiate(shovelPrefab);
		shovel.transform.position = toolOrigin.position;
		// When the shovel finishes, soil.Fill raises the soil completely before the next step
		// starts.
		StartCoroutine(ToolCR(shovel, toolTarget.position, shovelRelaseWaitTime, shovelClip, true, delegate
		{
			soil.Fill();
		}, true));
	}

	public void ShowWaterDropper()
	{
		GameObject dropper = Instantiate(waterDropperPrefab);
		// ToolCR places the dropper at toolOrigin before dragging begins.
		StartCoroutine(ToolCR(dropper, toolTarget.position, waterRelaseWaitTime, waterClip, true, null, true));
	}

	AudioClip shovelClip, waterClip,clockClip,sunClip,growClip,seedClip;
	public float waterRelaseWaitTime = 1f;

	/// <summary>
	/// Lets the player drag obj from toolOrigin. Once its x passes dst.x, dragging stops and it
	/// slides to dst in 0.5 s. The clip plays after 0.5 s, the animator's release flag is held for
	/// duration seconds, and after another 1.3 s the object is destroyed, or only loses its
	/// collider when ddest is false. cb runs before FinishStep, so its effect is in place before
	/// the script moves on.
	/// </summary>
	private IEnumerator ToolCR(GameObject obj, Vector3 dst, float duration = 1f, AudioClip clip = null, bool ddest = true, Action cb = null, bool loop = true)
	{
		Debug.Log(toolOrigin.position);
		obj.transform.position = toolOrigin.position;
		SimpleDrag d2t = obj.AddComponent<SimpleDrag>();
		d2t.limit = 5f;
		do
		{
			yield return new WaitForEndOfFrame();
		} while (obj.transform.position.x <= dst.x);
		Destroy(d2t);
		yield return SceneUtils.MoveObject(obj, dst, 0.5f);


		if (clip != null)
		{
			audioEffect.clip = clip;
			audioEffect.loop = loop;
			audioEffect.PlayDelayed(0.5f);
		}
		Animator anim = obj.GetComponent<Animator>();
		if (anim != null)
		{
			obj.GetComponent<Animator>().SetBool("release", true);
		}
		yield return new WaitForSeconds(duration);
		if (anim != null)
		{
			obj.GetComponent<Animator>().SetBool("release", false);
		}
		yield return new WaitForSeconds(1.3f);
		if (ddest)
		{
			Destroy(obj);
		}
		else
		{
			obj.GetComponent<Collider>().enabled = false;
		}
		audioEffect.Stop();

		if (cb != null)
		{
			cb();
		}
		FinishStep();
		handHintDrag.HideHand();
	}

	private void PlayBlockingMessage(string id, Action callback = null, bool hide = true)
	{
		// An empty id skips the banner and calls the callback at once, so the callback must not be
		// null in that case.
		if (id == "")
		{
			callback();
		}
		else
		{
			StartCoroutine(PlayBlockingMessageCR(id, callback, hide));
		}
	}

	private IEnumerator PlayBlockingMessageCR(string id, Action callback = null, bool hide = true)
	{
		// Waits for the clip length plus messageWaitTime. When hide is false the banner stays up,
		// which is how the options bar is offered with its prompt still visible.
		float al = PlayMessage(id, true);

		yield return new WaitForSeconds(al + messageWaitTime);
		if (hide)
		{
			ViewManager.instance.bannerCompanion.HideMessageNow();
		}

		if (callback != null)
			callback();
	}


	enum cards { UAC_IECVPT, UAC_IECVPS, UAC_IECVPA, UAC_IECVSO }
	[Header("UI")]
	public Image seedImage;
	public Image waterImage;
	public Image soilImage;
	public Image sunImage;

	/// <summary>
	/// Add lowers blend shape 0 by v, floored at 0. It sets blend shape 1 to 100 when shape 0 is 50
	/// and to 0 when shape 0 is 0 or 100. It also raises the child named plane to 0.83 times the
	/// fraction of shape 0 removed. For example, from 100, one hit at the default rate of 14 gives
	/// 86, shape 1 at 28, and plane y of about 0.116.
	/// </summary>
	class Soil : MonoBehaviour
	{
		public K5_LNL_CVP parent;
		SkinnedMeshRenderer ren;
		Transform planeCache;
		void Start()
		{
			ren = GetComponent<SkinnedMeshRenderer>();
		}

		private void Add(float v)
		{
			ren.SetBlendShapeWeight(0, Mathf.Max(0f, ren.GetBlendShapeWeight(0) - v));
			ren.SetBlendShapeWeight(1, 100f - Mathf.Abs(ren.GetBlendShapeWeight(0) - 50f) * 2f);
			if (planeCache == null)
				planeCache = transform.Find("plane");
			planeCache.localPosition = new Vector3(0, 0.83f * (100f - ren.GetBlendShapeWeight(0)) / 100f, 0);
		}

		private void OnCollisionEnter(Collision collision)
		{
			// Any object that hits the soil is destroyed and adds soilGrowRate. Starting from 100,
			// the eighth hit at 14 reaches the floor of 0.
			Debug.Log("collision!");
			Destroy(collision.gameObject);

			Add(parent.soilGrowRate);
		}

		internal void Fill()
		{
			// Add(100) takes shape 0 to 0 from any value, so shape 1 goes to 0 and plane sits at
			// 0.83.
			Add(100f);
		}
	}
}
