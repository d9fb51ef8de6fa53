/*
 * Runs a beach recycling game in levels. Each level spawns residues on the sand and a row of
 * colored containers in front of the camera. The player taps a residue and the companion walks
 * over, grabs it and brings it back. The player then drags a 2D copy onto the container of the
 * matching type. Control passes through callbacks: Trash.OnMouseDown, OnTrashTouched,
 * OnTrashReached, OnTrashBring, OnTrashReady, OnTrashRaised, and finally the Trash2D release,
 * which calls OnCorrectContainer or OnIncorrectContainer. The nested classes share this activity's
 * state through their par reference. remainingResidues decides when SetLevel moves on to the next
 * entry of levels or the finish view appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class K5_LNK_RCL : LearningActivity
{
	/// <summary>
	/// Read by every Trash.Update: while false, residues start no new highlight pulses. It is
	/// cleared when a residue is touched and set again after a correct drop.
	/// </summary>
	public bool hl_active = true;
	public UIHintVR uiHintVR;
	/// <summary>
	/// Horizontal distance in front of the camera where SetLevel puts the companion at the start of
	/// each level.
	/// </summary>
	public float comp_dis = 4f;
	public float max_residue_distance = 10f;
	/// <summary>
	/// Minimum XZ gap that SeparateResidues keeps between residues, and between each residue and
	/// the camera. Displacer also uses it as the radius within which the camera sidesteps a
	/// residue.
	/// </summary>
	public float min_residue_distance = 1f;
	public float residue_displace_distance = 4f;
	/// <summary>
	/// Each spawned residue is scaled so its bounding sphere radius becomes this value; a prefab
	/// radius of 0.25 gives a scale of 4.
	/// </summary>
	public float residue_size = 1f;
	/// <summary>
	/// Distance passed to GoToFront when the companion brings the grabbed residue back to the
	/// camera.
	/// </summary>
	public float companion_front_dis = 1f;

	public float residue_grid_step = 1f;
	public float residue_grid_sd = 0.5f;

	private const string folderName = "RecycleAssets";

	/// <summary>
	/// Each Trash gets em_freq = 1 / delay, so a new pulse starts about 2.5 s after the previous
	/// one ends. The amount scales the peak alpha, and the time is the pulse length.
	/// </summary>
	public float residue_highlight_delay = 2.5f;
	public float residue_highlight_amount = 0.5f;
	public float residue_highlight_time = 1f;
	public Color residue_highlight_color = Color.yellow;
	/// <summary>
	/// Handed to each residue's SSSCollider as min_radius.
	/// </summary>
	public float min_residue_hl_screen = 0.3f;
	/// <summary>
	/// Distance ahead of the camera of the plane on which OnTrashTouched places the touch wave.
	/// </summary>
	public float touch_wave_distance = 1f;

	/// <summary>
	/// Multiplied by the screen aspect ratio, this gives the widest the container row may be before
	/// SetResidueTypes scales it down.
	/// </summary>
	public float max_containers_horizontal_size = 0.4f;

	/// <summary>
	/// IncorrectContainer and Trash.OnMouseDown pick one of these two ids with Random.Range(0, 2),
	/// which returns 0 or 1.
	/// </summary>
	protected string[] idSoundsProEnvironment = new string[] { "companion_recycle_lets", "companion_recycle_care_environment" };
	protected string[] idSoundIncorrectIndication = new string[] { "companion_recycle_choose_container_correct" };

	[Header("COMPANION")]
	public CompanionBehavior companionBehavior;

	public AvatarProfile avatarProfile;

	/// <summary>
	/// Filled with asset locations in Start. The nested Trash and Container classes load clips and
	/// shaders through par.vfs, so Start must have run first.
	/// </summary>
	private VFS vfs;

	[Header("Activity audiosource")]
	public AudioSource audioSource;

	/// <summary>
	/// Both values are set in OnTrashRaised and used to record the result of the next drop in the
	/// achievement card and attempt log.
	/// </summary>
	private string trashNameSelected;
	private string trashTypeIdCard;

	private GameObject env;
	public GameObject canvas;
	public GameObject main;
	private GameObject gameObjectLevel;
	private Displacer displacer;
	private GameObject recycle_container;
	private GameObject recycle_hl;
	public GameObject transparent_plane;
	public GameObject trash_up;
	public GameObject lightIsland;
	public AudioSource correct_sound;
	public AudioSource incorrect_sound;
	private GameObject touch_wave_obj;
	private GameObject link_prefab;
	private GameObject backgroundSound;
	private GameObject coconutSound;
	/// <summary>
	/// Pointer-to-plane scale computed in Start and handed to every Trash2D as mov_scale.
	/// </summary>
	private float mov_fac;
	public RecyclerCompanion comp;
	/// <summary>
	/// Static index of the current level in levels. Start resets it to 0, because a static keeps
	/// its value from an earlier run of the activity.
	/// </summary>
	private static int numLv;
	private Camera cam;
	/// <summary>
	/// Residue currently being fetched: set on touch, used to grab it, then destroyed in
	/// OnTrashRaised.
	/// </summary>
	private Trash target_trash;
	private int remainingResidues;
	private Collider ground_collider;
	public GameObject container_parent;
	/// <summary>
	/// Holder for the current level's containers. It is rebuilt by every SetResidueTypes call and
	/// scaled to fit the screen width.
	/// </summary>
	private GameObject cont_2;
	/// <summary>
	/// Camera position captured in Start. Every level resets the camera to it and scatters residues
	/// around its XZ.
	/// </summary>
	private Vector3 orig_pos;
	/// <summary>
	/// Indexed by Trash.index. A slot is set to null when its residue is touched, so Update,
	/// Displacer and the next level's cleanup skip it.
	/// </summary>
	private Trash[] residues;
	private Container[] cons;
	private Trash2D tr_2d;
	private GameObject arp;

	/// <summary>
	/// Indices into this array (0 organic, 1 glass, 2 metal, 3 plastic, 4 paper) are what the level
	/// definitions, Container.type and Trash.type use. Each ResidueDef pairs a prefab name with an
	/// audio clip name.
	/// </summary>
	ResType[] residue_types = new ResType[] {
new ResType ("organic", new ResidueDef[] {
					new ResidueDef ("recycling_organic_apple", "organic_apple"),
					new ResidueDef ("recycling_organic_banana", "organic_banana"),
					new ResidueDef ("recycling_organic_chicken", "organic_chicken"),
					new ResidueDef ("recycling_organic_sandwich", "organic_sandwich")
				}),
new ResType ("glass", new ResidueDef[] {
					new ResidueDef ("recycling_glass_bottle_big", "bottle"),
					new ResidueDef ("recycling_glass_bottle_mayo", "bottle"),
					new ResidueDef ("recycling_glass_bottle_softdrink", "bottle"),
					new ResidueDef ("recycling_glass_bottle_juice", "bottle"),
					new ResidueDef ("recycling_glass_bottle_wine", "bottle")
				}),
new ResType ("metal", new ResidueDef[] {
					new ResidueDef ("recycling_metal_can_coke_1", "metal_can"),
					new ResidueDef ("recycling_metal_can_coke_2", "metal_can"),
					new ResidueDef ("recycling_metal_can_gas", "metal_can"),
					new ResidueDef ("recycling_metal_can_tuna_1", "metal_can"),
					new ResidueDef ("recycling_metal_can_tuna_2", "metal_can")
				}),
new ResType ("plastic", new ResidueDef[] {
					new ResidueDef ("recycling_plastic_bottle_1", "bottle"),
					new ResidueDef ("recycling_plastic_bottle_2", "bottle"),
					new ResidueDef ("recycling_plastic_candy", "plastic_candies_package"),
					new ResidueDef ("recycling_plastic_cutlery", "plastic_knife"),
					new ResidueDef ("recycling_plastic_milk_pack", "plastic_milk_package")
				}),
new ResType ("paper", new ResidueDef[] {
					new ResidueDef ("recycling_paper_cardboard", "paper_cardboard"),
					new ResidueDef ("recycling_paper_news", "paper_newspaper"),
					new ResidueDef ("recycling_paper_toilet", "paper_toilet"),
					new ResidueDef ("recycling_paper_towel", "paper_towel")
				})
};

	/// <summary>
	/// Played in order: SetLevel(id) calls Gen on entry id, and CorrectContainer finishes the
	/// activity once numLv reaches the array length.
	/// </summary>
	RecycleLevel[] levels = new RecycleLevel[]{
new Level1(),
new Level2(),
new Level3(),
new Level4(),
};

	/// <summary>
	/// Half-width of the square around orig_pos in which residues are scattered: near for the first
	/// three levels, far for the last.
	/// </summary>
	public float residues_near = 4f;
	public float residues_far = 10f;
	/// <summary>
	/// Horizontal spacing between neighbouring containers, in the local units of the container
	/// holder.
	/// </summary>
	public float cont_sep = 0.1f;

	/// <summary>
	/// Upper bound on passes in SeparateResidues, so it ends even if residues keep pushing each
	/// other.
	/// </summary>
	public int max_separation_iterations = 10;
	/// <summary>
	/// Target bounding-sphere radius of the draggable 2D copy.
	/// </summary>
	public float r2d_size = 1f;

	private void TCheck(GameObject trash, bool rb)
	{
	}

	private void Awake()
	{
		ViewManager.instance.bannerCompanion.SetBannerWhite();
		// Keeps the device screen from dimming while the activity runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void Start()
	{
		vfs = new VFS();

		// Without an asset bundle manager, assets are looked up under project folders. Otherwise
		// useAB switches lookups to bundles, with the language folder added first.
		if (ABManager.GetInstance() == null)
		{
			vfs.AddLocation("AssetBundle/RecycleAssets/");
			vfs.AddLocation("AssetBundle/RecycleAssets/Prefabs/");
			vfs.AddLocation("AssetBundle/Residues/");
			vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
		}
		else
		{
			vfs.useAB = true;
			vfs.AddLocation("/" + DataManager.lang + "/");
			vfs.AddLocation("/Prefabs2/");
			vfs.AddLocation("/");
		}

		ActivityManager.instance.bar.SetInfo(14);
		ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_LNK_RCL", false);
		ActivityManager.instance.InitAttemps("K5_LNK_RCL", false);
		ActivityManager.instance.PrepareCongratsCompanion();
		avatarProfile.SetIntelligenceSuit(IntelligencesSuits.NATURALISTIC);
		DisableCompanion();
		PrepareInstructions();

		// The ground line is what Trash2D measures height against to shrink the dragged copy as it
		// nears the containers.
		container_parent.AddComponent<ContainerSet>().ground_line = SceneUtils.GetObject(main.transform, "ContLine").gameObject;
		// Resolves each type's material and every residue prefab once, so SetResidueTypes and
		// OnTrashRaised can instantiate them directly.
		foreach (ResType t in residue_types)
		{
			t.material = vfs.Get<Material>("Materials/" + t.name);
			foreach (ResidueDef rd in t.residues)
			{
				rd.prefab = vfs.Get<GameObject>(rd.name);
			}
		}
		recycle_container = vfs.Get<GameObject>("Prefabs/Container");
		recycle_hl = vfs.Get<GameObject>("Prefabs/Highlight");
		env = Instantiate(vfs.Get<GameObject>("Prefabs/Beach_Environment"));
		ground_collider = SceneUtils.GetObject(env.transform, "beach_sand").GetComponent<Collider>();
		touch_wave_obj = vfs.Get<GameObject>("Prefabs/TouchWave");
		link_prefab = vfs.Get<GameObject>("Prefabs/ResidueArrow");
		backgroundSound = Instantiate(vfs.Get<GameObject>("BackgroundSounds"));

		// The per-type counts are static and would otherwise carry over from an earlier run, so
		// container counters restart at zero.
		Container.ResetCounts();

		cam = main.GetComponent<Camera>();
		displacer = main.AddComponent<Displacer>(); // delicado este tema, pues al añadir un componente em la camara (realmente la podemos mover a traves de codigo
													// como se ve en el scrip displacer

		// mov_fac es el factor de escala que hay que aplicar para mover por la pantalla una
		// imagen o video con distancia a plano_distancia al mover el ratón por la pantalla
		// la imagen se vera representada por un plano de W_video * H_video

		// primero calculamos el aspect ratio de la pantalla
		float ar = (float)Screen.width / (float)Screen.height;
		// segundo calculamos el ancho del plano de la imagen o video en la distancia de
		// plano_distancia en unidades de mundo de unity
		float hh = 2f * (1f / trash_up.transform.localPosition.z) * (1f / (Mathf.Sin(0.5f * cam.fieldOfView * Mathf.PI / 180f) * ar)) / cam.nearClipPlane;
		mov_fac = 1f / hh;

		// Must be captured before SetLevel, which moves the camera back here and centres the
		// residue spawn area on it.
		orig_pos = main.transform.position;
		// empezar a contar cuanto tiempo tarda el niño en hacer el juego
		ActivityManager.instance.PlayTimer();
		// Plays the intro clip, which then chains into the find-waste clip.
		StartCoroutine(PlayHelpRecycle());

		SetLevel(numLv = 0);
		// Displacer.Update reads par.min_residue_distance and residues. Both are assigned here or
		// in SetLevel before its first Update runs.
		displacer.par = this;
		comp.camera_ob = main;
		// Creates a grab point under the right arm at a fixed local offset; the companion uses it
		// to hold fetched residues.
		GameObject gg = new GameObject("Grab");
		gg.transform.SetParent(armRight.transform, false);
		gg.transform.localPosition = new Vector3(0f, -0.56f, 0f);
		comp.grab_ = gg;
		uiHintVR.Show();
	}

	/// <summary>
	/// Each frame, the camera rig is told to move toward the companion at the camera's own height.
	/// The companion's nt is set to the remaining residue whose direction from the camera best
	/// matches where the camera looks.
	/// </summary>
	void Update()
	{
		Vector3 cpos = main.transform.position;
		Vector3 comp_pos = comp.transform.position;
		comp_pos.y = cpos.y;
		displacer.GoTo(comp_pos);
		comp.nt = null;

		// Starts below -1, the smallest dot product of two unit vectors, so any remaining residue
		// wins. If every slot is null, nt stays null.
		float best = -100f;
		Vector3 lk = cam.transform.forward;
		foreach (Trash tt in residues)
		{
			if (tt)
			{
				Vector3 tpos = tt.transform.position - cam.transform.position;
				tpos = tpos.normalized;
				float dot = Vector3.Dot(lk, tpos);
				if (dot > best)
				{
					best = dot;
					comp.nt = tt;
				}
			}
		}
	}
	void DisableCompanion()
	{
		// Walks a fixed child path under the companion to hide its magnifying-glass accessory
		// during this activity.
		var magnifyingGlass = this.companionBehavior.gameObject.transform.GetChild(0).transform.Find("body_controller")
		.gameObject.transform.Find("body").gameObject.transform.Find("cc_accessory_body_magnifying_glass(Clone)").gameObject;

		if (magnifyingGlass != null)
		{
			magnifyingGlass.SetActive(false);
		}
	}

	private void PrepareInstructions()
	{
		// The order matters: index 0 is the intro, 1 is find-waste and 2 is cleaned-beach, as read
		// by the three Play coroutines.
		instructionsCompanion = new List<AudioClip>();

		// intro
		AudioClip a = vfs.Get<AudioClip>("companion_intro_help_me_recycle_beach");
		instructionsCompanion.Add(a);

		a = vfs.Get<AudioClip>("companion_recycle_find_waste_container");
		instructionsCompanion.Add(a);

		a = vfs.Get<AudioClip>("companion_recycle_we_cleaned_beach");
		instructionsCompanion.Add(a);
	}

	/// <summary>
	/// The banner stays up for the clip length plus 2 s, while the coroutine ends after the clip
	/// length. CorrectContainer yields on it, so the finish view waits for the clip.
	/// </summary>
	IEnumerator PlayCleanedBeach()
	{
		audioSource.clip = instructionsCompanion[2];

		if (!audioSource.clip)
		{
			Debug.Log("NULL");
		}
		else
		{
			companionBehavior.Say(audioSource.clip);
		}

		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 2f, false);

		yield return new WaitForSeconds(audioSource.clip.length);
	}

	IEnumerator PlayHelpRecycle()
	{

		audioSource.clip = instructionsCompanion[0];

		if (!audioSource.clip)
		{
			Debug.Log("NULL");
		}
		else
		{
			companionBehavior.Say(audioSource.clip);
		}

		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 2f, false);

		yield return new WaitForSeconds(audioSource.clip.length);

		// Started only after the intro clip's length has passed, so the two instructions play back
		// to back.
		StartCoroutine(PlayFindWaste());
	}

	IEnumerator PlayFindWaste()
	{

		audioSource.clip = instructionsCompanion[1];

		if (!audioSource.clip)
		{
			Debug.Log("NULL");
		}
		else
		{
			companionBehavior.Say(audioSource.clip);
		}

		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 2f, false);

		yield return new WaitForSeconds(audioSource.clip.length);
	}

	public void PlayCongratsSound()
	{
		// NextCongrat is called before audioCompanion.clip is read. The banner then shows that
		// clip's text for its length plus one second.
		ActivityManager.instance.NextCongrat();

		companionBehavior.Say(ActivityManager.instance.audioCompanion.clip);

		ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage(ActivityManager.instance.audioCompanion.clip.length + 1f, false);
	}

	private string GetAchievementCardByTypeTrash(string type)
	{
		// Maps a ResType.name to the card id used by SetOptionInCard and AddAttempt; any unlisted
		// name gives null.
		switch (type)
		{
			case "organic":			
				return "UAC_ICRO";
			case "glass":			
				return "UAC_ICRG";
			case "metal":			
				return "UAC_ICRA";
			case "plastic":			
				return "UAC_ICRPC";
			case "paper":			
				return "UAC_ICRP";
			default:
				return null;
		}
	}

	void SetLevel(int id)
	{
		// Flattens the camera forward onto XZ. A forward of (0, 0.6, 0.8) becomes (0, 0, 0.8) /
		// 0.8 = (0, 0, 1), so the companion stands comp_dis along +Z at its own height. A straight
		// up or down view falls back to +X.
		Vector3 f = main.transform.forward;
		f.y = 0;
		float m = f.magnitude;
		if (m == 0)
		{
			f = new Vector3(1, 0, 0);
		}
		else
		{
			f /= m;
		}

		main.transform.position = orig_pos;
		Vector3 cp = orig_pos + f * comp_dis;
		cp.y = comp.transform.position.y;
		comp.transform.position = cp;
		comp.LookTo(orig_pos, null);
		// The wrong-drop streak restarts with each level.
		timesIncorrect = 0;
		levels[id].Gen(this);
	}

	/// <summary>
	/// Counts wrong drops. At 2 the companion speaks an encouragement line and the count resets to
	/// 0. Trash2D checks for the value 2 and then skips its own name clip.
	/// </summary>
	public int timesIncorrect;
	public void OnCorrectContainer()
	{
		// Kill removes the dragged copy and unlocks the gyro. The arrows and plane go away,
		// companion avoidance resumes, residue highlights restart, and scoring runs as a
		// coroutine.
		tr_2d.Kill();
		if (arp != null)
		{
			Destroy(arp.gameObject);
			arp = null;
		}
		transparent_plane.SetActive(false);
		comp.paused_avoid = false;
		hl_active = true;
		StartCoroutine(CorrectContainer());
	}

	public GameObject armRight;

	IEnumerator CorrectContainer()
	{
		ActivityManager.instance.bar.Increase();
		handHint.HideHand();
		ActivityManager.instance.SetOptionInCard(true, trashTypeIdCard, trashNameSelected, false);
		ActivityManager.instance.AddAttempt(trashTypeIdCard, trashNameSelected, true);
		// Counts down once per correct drop; reaching zero ends the level after the congratulation
		// and a 2 s pause.
		remainingResidues--;
		correct_sound.Play();
		yield return new WaitForSeconds(correct_sound.clip.length);
		PlayCongratsSound();

		yield return new WaitForSeconds(2f);
		if (remainingResidues == 0)
		{
			numLv++;
			// Sound and light are switched off at a level's end. If another level remains, they
			// are switched on again before SetLevel builds it.
			backgroundSound.SetActive(false);
			lightIsland.SetActive(false);
			if (numLv != levels.Length)
			{
				backgroundSound.SetActive(true);
				lightIsland.SetActive(true);
				SetLevel(numLv);
			}
			else
			{
				lightIsland.SetActive(true);
				// Waits for the cleaned-beach clip before the finish view is shown.
				yield return StartCoroutine(PlayCleanedBeach());
				ActivityManager.instance.DisplayFinishView();
			}
		}
	}

	public void OnIncorrectContainer()
	{
		StartCoroutine(IncorrectContainer());
	}

	IEnumerator IncorrectContainer()
	{
		ActivityManager.instance.SetOptionInCard(false, trashTypeIdCard, trashNameSelected, false);
		ActivityManager.instance.AddAttempt(trashTypeIdCard, trashNameSelected, false);
		incorrect_sound.Play();
		yield return new WaitForSeconds(incorrect_sound.clip.length);
		// Incremented only after the wrong sound has played. The companion line at 2 then runs
		// before the counter goes back to 0.
		timesIncorrect++;
		if (timesIncorrect == 2)
		{
			AudioClip ac = vfs.Get<AudioClip>(idSoundsProEnvironment[Random.Range(0, 2)]);
			ViewManager.instance.bannerCompanion.SetLinesByLeght(DataManager.instance.GetTextActivities(ac.name));
			ViewManager.instance.bannerCompanion.ShowMessage(ac.length + 1f, false);
			companionBehavior.Say(ac);
			yield return new WaitForSeconds(ac.length);
			timesIncorrect = 0;
		}
	}

	/// <summary>
	/// Shuffles in place with list.Length random swaps of two random positions. Arrays of length 0
	/// or 1 are left as they are.
	/// </summary>
	void permut<T>(T[] list)
	{
		for (int i = 0; i < list.Length; i++)
		{
			int a = Random.Range(0, list.Length);
			int b = Random.Range(0, list.Length);
			T sw = list[a];
			list[a] = list[b];
			list[b] = sw;
		}
	}

	/// <summary>
	/// Drops residue i onto the sand with a downward ray tested only against the ground collider.
	/// If the ray misses, the residue stays at P, which the level code gives a height of 100.
	/// </summary>
	void MoveRes(int i, Vector3 P)
	{
		Trash t = residues[i];
		Ray r = new Ray(P, new Vector3(0, -1, 0));
		// CAUTION: we assume that the ground is always the closest collider, as it is the only adequate allways-to-be ending result
		var hit = new RaycastHit();
		if (ground_collider.Raycast(r, out hit, 1000f))
		{
			P = hit.point;
		}
		t.transform.position = P;
	}

	/// <summary>
	/// Lifts each residue to height 100 and casts down onto the sand, so after XZ moves they rest
	/// on the terrain. It runs only right after spawning, when every slot is filled.
	/// </summary>
	void UpdateResiduesY()
	{
		for (int i = 0; i < residues.Length; ++i)
		{
			Component rc = residues[i];
			Vector3 p = rc.transform.position;
			p.y = 100f;
			Ray r = new Ray(p, new Vector3(0, -1, 0));
			var hit = new RaycastHit();
			if (ground_collider.Raycast(r, out hit, 1000f))
			{
				p = hit.point;
			}
			rc.transform.position = p;
		}
	}

	/// <summary>
	/// Repeats pairwise pushes until a whole pass moves nothing or max_separation_iterations is
	/// reached, then re-drops every residue onto the ground.
	/// </summary>
	void SeparateResidues()
	{
		bool allok = false;
		for (int rep = 0; rep < max_separation_iterations && !allok; ++rep)
		{
			allok = true;
			for (int i = 0; i < residues.Length; ++i)
			{
				Trash t1 = residues[i];
				for (int j = i + 1; j < residues.Length; ++j)
				{
					Trash t2 = residues[j];
					// enforce XZ separation
					Vector3 d = t1.transform.position - t2.transform.position;
					d.y = 0f;
					float r = d.magnitude;
					if (r < min_residue_distance)
					{
						// Pushes the pair apart along their offset so the gap becomes 1.1 times
						// the minimum. With min 1 and r 0.4, d is scaled to length 0.7 and each
						// residue moves 0.35, leaving a gap of 1.1.
						d = d * (min_residue_distance * 1.1f - r) / r;
						t1.transform.position += d * 0.5f;
						t2.transform.position += -d * 0.5f;
						allok = false;
					}
				}
				// Also moves the residue out radially from the camera, to exactly
				// min_residue_distance in XZ.
				Vector3 wd = t1.transform.position - cam.transform.position;
				wd.y = 0f;
				float r3 = wd.magnitude;
				if (r3 < min_residue_distance)
				{
					t1.transform.position = cam.transform.position + wd * min_residue_distance / r3;
					allok = false;
				}
			}
		}
		UpdateResiduesY();
	}

	/// <summary>
	/// elements lists residue_types indices, one container each in the given order. nr is the
	/// residue count, and ran is the half-width of the square around orig_pos where residues
	/// appear.
	/// </summary>
	void SetResidueTypes(int[] elements, int nr, float ran = 10f)
	{
		// Destroys the previous level's remaining residues; slots nulled by touching are skipped.
		if (residues != null)
		{
			for (int i = 0; i < residues.Length; ++i)
			{
				if (residues[i])
				{
					Destroy(residues[i].gameObject);
				}
			}
		}
		if (cont_2 != null)
		{
			Destroy(cont_2);
		}
		cont_2 = new GameObject();
		cont_2.transform.SetParent(container_parent.transform);
		cont_2.transform.localPosition = Vector3.zero;
		cont_2.transform.localRotation = Quaternion.identity;
		cont_2.transform.localScale = Vector3.one;
		cons = new Container[elements.Length];
		for (int i = 0; i < elements.Length; ++i)
		{
			GameObject cont = Instantiate(recycle_container);
			cont.GetComponent<Renderer>().material = residue_types[elements[i]].material;
			cont.transform.SetParent(cont_2.transform, false);
			// Centres the row on the holder: three containers with cont_sep 0.1 sit at x = -0.1, 0
			// and 0.1.
			cont.transform.localPosition = new Vector3((i - elements.Length * 0.5f + 0.5f) * cont_sep, 0, 0);
			Container c = cont.AddComponent<Container>();
			c.par = this;
			c.type = elements[i];
			cons[i] = c;
			cons[i].SetAudio(residue_types[elements[i]].name);
		}
		container_parent.GetComponent<ContainerSet>().containers = cons;
		// Five containers with spacing 0.1 give w = 0.5. On a 16:9 screen the limit is 0.4 × 1.78
		// ≈ 0.71, so there is no scaling. On a square screen the limit is 0.4, so f = 0.8.
		float w = elements.Length * cont_sep;
		float f = 1f;
		float ar = (float)Screen.width / (float)Screen.height;
		if (w > max_containers_horizontal_size * ar)
		{
			f = max_containers_horizontal_size * ar / w;
		}
		cont_2.transform.localScale = Vector3.one * f;
		residues = new Trash[nr];
		int ti = 0;
		// A shuffled index list per type means residues of the same type pick different models, in
		// random order.
		int[][] perms = new int[elements.Length][];
		for (int i = 0; i < elements.Length; ++i)
		{
			ResidueDef[] rd = residue_types[elements[i]].residues;
			perms[i] = new int[rd.Length];
			for (int j = 0; j < rd.Length; ++j)
			{
				perms[i][j] = j;
			}
			this.permut<int>(perms[i]);
		}
		for (int rr = 0; rr < nr; ++rr)
		{
			// The first residues take one type each, in list order; any beyond the type count get
			// a random type. Level1 ({0,3}, nr 3) gives organic, plastic, then random. Level4
			// ({1,4,2,0,3}, nr 4) gives glass, paper, metal and organic.
			int ei = rr;
			if (ei >= elements.Length)
			{
				ei = UnityEngine.Random.Range(0, elements.Length);
			}
			int ri = perms[ei][rr % perms[ei].Length];
			GameObject t = Instantiate(residue_types[elements[ei]].residues[ri].prefab);
			TCheck(t, false);
			BoundingSphere bs = ComputeBS(t);
			// ComputeBS returns the radius in the prefab's local units, so this scale maps it to
			// residue_size in the world.
			float s = residue_size / bs.radius;
			GameObject hl = Instantiate(recycle_hl);
			hl.transform.SetParent(t.transform);
			hl.transform.localPosition = Vector3.zero;
			SSSCollider ssc = t.AddComponent<SSSCollider>();
			ssc.hl = hl;
			ssc.min_radius = min_residue_hl_screen;
			Trash tt = t.AddComponent<Trash>();
			tt.type = elements[ei];
			tt.par = this;
			tt.hl_mat = hl.GetComponent<Renderer>().material;
			tt.em_freq = 1f / residue_highlight_delay;
			tt.em_amount = residue_highlight_amount;
			tt.em_time = residue_highlight_time;
			tt.em_color = residue_highlight_color;
			tt.par = this;
			// Spawned at height 100 at a random XZ in the square. Each level's Gen ends with
			// SeparateResidues, which drops them onto the sand.
			tt.transform.position = new Vector3(UnityEngine.Random.Range(-ran, ran) + orig_pos.x, 100f, UnityEngine.Random.Range(-ran, ran) + orig_pos.z);
			t.transform.localScale = new Vector3(s, s, s);
			// Trigger sphere matching the model bounds, used for taps. The highlight is centred on
			// it and sized to its diameter.
			SphereCollider sc = t.AddComponent<SphereCollider>();
			sc.center = bs.position;
			sc.radius = bs.radius;
			sc.isTrigger = true;
			hl.transform.localPosition = bs.position;
			hl.transform.localScale = Vector3.one * bs.radius * 2f;
			// ri lets OnTrashRaised find the same ResidueDef again, and index lets OnTrashTouched
			// clear this slot.
			tt.ri = ri;
			tt.index = ti;
			residues[ti] = tt;
			++ti;
		}
		displacer.residues = residues;
		remainingResidues = nr;
	}
	private void OnTrashBring()
	{
		Debug.Log("- OnTrashBring()");
		// Once the companion stands in front of the camera, it turns toward it and then calls
		// OnTrashReady.
		comp.LookTo(main.transform.position, new System.Action(OnTrashReady));
	}
	private void OnTrashReached()
	{
		Debug.Log("- OnTrashReached()");
		// Grab first, then walk back in front of the camera; arriving triggers OnTrashBring.
		comp.GrabObject(target_trash.gameObject);
		comp.GoToFront(main.transform, companion_front_dis, new System.Action(OnTrashBring));
	}
	public void OnTrashTouched(Trash p)
	{
		Debug.Log("- OnTrashTouched()");

		// Taps are ignored while the companion is busy, so only one residue is fetched at a time.
		if (comp.isBussy())
		{
			return;
		}
		hl_active = false;
		residues[p.index] = null;
		target_trash = p;
		Vector3 d;
		comp.GoTo(p.transform.position, new System.Action(OnTrashReached));
		// Places the touch wave where the segment from the residue to the camera crosses a plane
		// facing the camera forward, touch_wave_distance ahead. With the camera at the origin
		// facing +Z, distance 1 and the residue at (0,0,5): dd = -1, t = -(5 - 1) / -5 = 0.8,
		// giving (0,0,1).
		if (touch_wave_obj != null)
		{
			GameObject tow = Instantiate(touch_wave_obj);
			tow.AddComponent<TouchWave>();
			d = main.transform.forward;
			Vector3 n = d.normalized;
			float dd = -Vector3.Dot(n, main.transform.position + n * touch_wave_distance);
			Vector3 A = p.transform.position;
			Vector3 B = main.transform.position - A;
			float t = -(Vector3.Dot(n, A) + dd) / (Vector3.Dot(n, B));
			tow.transform.position = A + B * t;
			tow.transform.LookAt(main.transform);
		}
	}

	/// <summary>
	/// Takes the mean of all renderer bounds centres as the centre. The radius is the largest
	/// centre distance plus that renderer's extents length. Both are converted to local space, the
	/// radius by dividing by the x scale.
	/// </summary>
	private BoundingSphere ComputeBS(GameObject o)
	{
		BoundingSphere r = new BoundingSphere();
		Renderer[] rs = o.GetComponentsInChildren<Renderer>();
		Vector3 m = Vector3.zero;
		foreach (Renderer rr in rs)
		{
			m += rr.bounds.center;
		}
		m /= (float)rs.Length;
		float max = 0f;
		foreach (Renderer rr in rs)
		{
			float d = (rr.bounds.center - m).magnitude + rr.bounds.extents.magnitude;
			if (d > max)
			{
				max = d;
			}
		}
		r.position = o.transform.worldToLocalMatrix.MultiplyPoint(m);
		r.radius = max / o.transform.localScale.x;
		return r;
	}

	public void OnTrashRaised()
	{
		Debug.Log("- OnTrashRaised()");
		// Makes a fresh instance of the same prefab at unit scale for the draggable copy, then
		// destroys the world residue.
		ResidueDef d = residue_types[target_trash.type].residues[target_trash.ri];
		GameObject t = Instantiate(d.prefab);
		TCheck(t, true);
		t.transform.localScale = Vector3.one;

		trashTypeIdCard = GetAchievementCardByTypeTrash(residue_types[target_trash.type].name);
		trashNameSelected = d.nameTrash;		

		BoundingSphere bs = ComputeBS(t);
		AudioSource tas = t.AddComponent<AudioSource>();
		// Loads the residue's spoken name in the current language; Trash2D plays it when the copy
		// settles back home.
		tas.clip = vfs.Get<AudioClip>("Sounds/" + DataManager.lang + "/" + d.audio_name);

		tr_2d = t.AddComponent<Trash2D>();
		tr_2d.type = target_trash.type;
		Destroy(target_trash.gameObject);
		transparent_plane.SetActive(true);
		tr_2d.transform.SetParent(container_parent.transform);
		// Placed at the trash_up anchor under container_parent. Its local position is kept as
		// src_pos, the home it returns to when released.
		tr_2d.transform.position = trash_up.transform.position;
		float s = r2d_size / bs.radius;
		tr_2d.transform.localScale = new Vector3(s, s, s);
		tr_2d.src_pos = tr_2d.transform.localPosition;
		tr_2d.mov_scale = mov_fac;
		tr_2d.par = this;
		tr_2d.cam = cam;
		tr_2d.cset = container_parent.GetComponent<ContainerSet>();
		// Trigger sphere plus a kinematic rigidbody without gravity, so OnTriggerEnter and
		// OnTriggerExit fire against container colliders without physics moving the copy.
		SphereCollider sc = t.AddComponent<SphereCollider>();
		sc.center = bs.position;
		sc.radius = bs.radius;
		sc.isTrigger = true;
		Rigidbody rb = t.GetComponent<Rigidbody>();
		if (!rb) rb = t.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		rb.useGravity = false;
		if (arp != null)
		{
			Destroy(arp.gameObject);
		}
		// Arrow holder parented to the camera, with one arrow from the copy to each container's
		// arrow_target. Trash2D hides the arrows while dragging.
		arp = new GameObject();
		arp.transform.SetParent(main.transform);
		//... create the arrows
		for (int i = 0; i < cons.Length; ++i)
		{
			Container c = cons[i];
			GameObject larrow = Instantiate(link_prefab);
			Arrow25D arr = larrow.GetComponent<Arrow25D>();
			arr.SetPoints(tr_2d.transform.position, c.arrow_target.position, 0.35f);
			arr.transform.SetParent(arp.transform);
		}
		tr_2d.arrows_go = arp;
		comp.paused_avoid = true;
	}
	public void OnTrashReady()
	{
		Debug.Log("- OnTrashReady");

		// Shows the drag hint only if it has not been shown yet, then has the companion raise the
		// residue, which leads to OnTrashRaised.
		if (!handHint.showed)
		{
			StartCoroutine(handHint.ShowHandHintDrag(0));
		}

		comp.RaiseTrash(new System.Action(OnTrashRaised));
	}

	/// <summary>
	/// Shared by Trash2D: the current level's containers and the ground line that drives the copy's
	/// shrinking.
	/// </summary>
	public class ContainerSet : MonoBehaviour
	{
		public Container[] containers;
		public GameObject ground_line;

		void Start()
		{
		}

		void Update()
		{
		}
	}

	/// <summary>
	/// Draggable copy of the fetched residue. Triggers track overlapping containers; while
	/// dragging, the one nearest in x is selected, and releasing over it reports correct or wrong.
	/// </summary>
	public class Trash2D : MonoBehaviour
	{
		public Camera cam;
		public Vector3 src_pos;
		public ContainerSet cset;
		public K5_LNK_RCL par;
		private Vector3 start_scale;
		public GameObject arrows_go;
		public int type;
		private bool drag;
		private Vector3 last_p;
		private Container cur;
		private bool in_place;

		public float ret_vel = 0.8f;
		public float min_red = 0.7f;
		public Vector3 rot_vel = new Vector3(0f, 40f, 0f);
		private List<Container> currentCollisions = new List<Container>();
		public float mov_scale = 0.1f;

		void OnTriggerEnter(Collider col)
		{
			Container c = col.GetComponent<Container>();
			if (c != null)
			{
				currentCollisions.Add(c);
			}
		}

		void OnTriggerExit(Collider col)
		{
			Container c = col.GetComponent<Container>();
			if (c != null)
			{
				currentCollisions.Remove(c);
			}
		}

		void Start()
		{
			start_scale = transform.localScale;
		}

		/// <summary>
		/// Dragging locks the gyro, so removing the copy must unlock it.
		/// </summary>
		public void Kill()
		{
			Destroy(gameObject);
			NoGyro.locked = false;
		}

		/// <summary>
		/// Intersects the pointer ray with the plane through this object's position facing the
		/// camera forward, so the copy stays at its depth. The first touch, if any, overrides the
		/// mouse.
		/// </summary>
		Vector3 projectPointer(Camera c)
		{
			Vector3 sp = Input.mousePosition;
			if (Input.touchCount > 0)
			{
				sp = Input.GetTouch(0).position;
			}
			Ray ray = c.ScreenPointToRay(sp);
			Vector3 n = c.transform.localToWorldMatrix.MultiplyVector(new Vector3(0f, 0f, 1f));
			float dd = -Vector3.Dot(n, transform.position);
			float t = -(Vector3.Dot(ray.origin, n) + dd) / Vector3.Dot(ray.direction, n);
			return ray.origin + ray.direction * t;
		}

		void OnMouseDown()
		{
			// Records where the drag starts, locks the gyro so the view holds still, and hides the
			// arrows.
			last_p = projectPointer(cam);
			drag = true;
			NoGyro.locked = true;
			if (arrows_go != null)
			{
				arrows_go.SetActive(false);
			}
		}

		void OnMouseUp()
		{
			if (arrows_go != null)
			{
				arrows_go.SetActive(true);
			}
			drag = false;
			// Cleared so the name clip plays again once the copy is back home.
			in_place = false;
			NoGyro.locked = false;
			// A drop counts only if a container was selected. A matching type raises that
			// container's count; otherwise the wrong handler runs. Either way the selection is
			// cleared.
			if (cur != null)
			{
				cur.Deselect();
				if (cur.type == type)
				{
					par.OnCorrectContainer();
					cur.count++;
				}
				else
				{
					par.OnIncorrectContainer();
				}
				cur = null;
			}
		}

		void Update()
		{
			Vector3 p = projectPointer(cam);
			if (drag)
			{
				if (Input.GetMouseButton(0))
				{
					Vector3 d = p - last_p;
					transform.position += d;
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, src_pos.z);
					last_p = p;
				}
				transform.position = p;
				float best = 100000f;
				Container closest = null;
				foreach (Container c in currentCollisions)
				{
					// Compares horizontal offsets in container_parent space: the container's x
					// inside its holder times the holder scale, against the copy's local x.
					float dx = Mathf.Abs(c.transform.localPosition.x * c.transform.parent.localScale.x - transform.localPosition.x);
					if (dx < best)
					{
						best = dx;
						closest = c;
					}
				}
				// Speaks the container's type name each time the selection changes to a new
				// container.
				if (cur != closest && closest != null)
				{
					closest.PlayAudio();
				}
				if (cur != null)
				{
					cur.Deselect();
				}
				cur = closest;
				if (cur != null)
				{
					cur.Select();
				}
			}
			else
			{
				// When released, the copy spins and slides home at ret_vel units per second
				// without overshooting. From 0.4 away with ret_vel 0.8, it takes about 0.5 s. On
				// arrival its name clip plays once, unless the wrong-drop line is due.
				transform.Rotate(rot_vel * Time.deltaTime, Space.World);
				Vector3 d = src_pos - transform.localPosition;
				float m = d.magnitude;
				if (m > 1e-6)
				{
					d /= m;
					float step = Time.deltaTime * ret_vel;
					if (step > m)
					{
						step = m;
					}
					transform.localPosition += step * d;
				}
				else if (!in_place)
				{
					if (par.timesIncorrect != 2)
					{
						GetComponent<AudioSource>().Play();
					}
					in_place = true;
				}
			}
			if (cset != null)
			{
				// l is 1 at the home height and 0 at the ground line, so the scale goes from full
				// to half. Halfway down gives 0.75.
				float l = (transform.localPosition.y - cset.ground_line.transform.localPosition.y) / (src_pos.y - cset.ground_line.transform.localPosition.y);
				transform.localScale = start_scale * (l * 0.5f + 0.5f);
			}
		}
	}

	/// <summary>
	/// World-space residue: a tap may make the companion speak and asks the activity to fetch it,
	/// and its highlight pulses periodically.
	/// </summary>
	public class Trash : MonoBehaviour
	{
		public K5_LNK_RCL par;
		public int type;
		public int ri;
		public int index;
		/// <summary>
		/// Static counter shared by all residues. The first two taps speak a random line; after
		/// that a silent tap resets it, so speaking and silent taps alternate.
		/// </summary>
		private static int numAudio;
		public Color em_color;
		private float emt;
		private float emr;
		public Material hl_mat;

		public float em_freq = 2f;
		public float em_time = 0.5f;
		public float em_amount = 0.5f;

		void OnMouseDown()
		{
			if (numAudio == 2)
			{
				numAudio = 0;
			}
			else
			{
				string id = par.idSoundsProEnvironment[Random.Range(0, 2)];
				string path = "AssetBundle/Companion/Instructions/Sounds/";
				AudioClip ac = par.vfs.Get<AudioClip>(id);
				Debug.Log(" - " + path + DataManager.lang + "/" + id);
				ViewManager.instance.bannerCompanion.SetLinesByLeght(DataManager.instance.GetTextActivities(ac.name));
				ViewManager.instance.bannerCompanion.ShowMessage(ac.length + 1f, false);
				par.companionBehavior.Say(ac);
			}
			numAudio++;
			par.OnTrashTouched(this);
		}

		void Start()
		{
			hl_mat.renderQueue = 3299;
		}

		/// <summary>
		/// Two phases. While emr counts down, alpha follows sin(emr / em_time × π) × em_amount,
		/// peaking at em_amount halfway through. When emr hits 0, emt is set to 1 / em_freq and
		/// counts down only while hl_active is true, then starts the next pulse.
		/// </summary>
		void Update()
		{
			if (emr > 0f)
			{
				emr -= Time.deltaTime;
				if (emr < 0f)
				{
					emr = 0f;
				}
				float a = Mathf.Sin(emr / em_time * Mathf.PI) * em_amount;
				hl_mat.SetColor("_Color", new Color(em_color.r, em_color.g, em_color.b, em_color.a * a));
				if (emr == 0f)
				{
					emt = 1f / em_freq;
				}
			}
			else
			{
				if (!par.hl_active)
				{
					return;
				}
				emt -= Time.deltaTime;
				if (emt <= 0f)
				{
					emr = em_time;
				}
			}
		}
	}

	/// <summary>
	/// Added to the camera. It follows the target but stops near_th away, and sidesteps any residue
	/// within min_residue_distance.
	/// </summary>
	public class Displacer : MonoBehaviour
	{
		private Vector3 target;
		public Trash[] residues;
		public K5_LNK_RCL par;

		public float max_vel = 4f;
		public float near_th = 6f;
		public float sep_vel = 1f;

		void Start()
		{
			target = transform.position;
		}

		public void GoTo(Vector3 tg)
		{
			target = tg;
		}

		void Update()
		{
			Vector3 d = target - transform.position;
			float m = d.magnitude;
			if (m > near_th)
			{
				// The step is capped by speed and by the distance left to near_th. From 10 away,
				// with near_th 6, max_vel 4 and dt 0.02, the step is 0.08.
				float step = Mathf.Min(m - near_th, max_vel * Time.deltaTime);
				d = d.normalized * step;
				transform.position += d;
			}
			// Horizontal perpendicular to the heading; the camera slides along it away from
			// whichever side a close residue lies on.
			Vector3 side = new Vector3(d.z, d.y, -d.x);
			side = side.normalized;
			for (int i = 0; i < residues.Length; i++)
			{
				Trash t = residues[i];
				if (t)
				{
					Vector3 rd = t.transform.position - transform.position;
					rd.y = 0f;
					if (rd.magnitude < par.min_residue_distance)
					{
						if (Vector3.Dot(side, transform.position - t.transform.position) < 0f)
						{
							transform.position -= side * sep_vel * Time.deltaTime;
						}
						else
						{
							transform.position += side * sep_vel * Time.deltaTime;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// One recycling bin of a residue type. It plays its type name, glows when selected and shows a
	/// per-type drop count.
	/// </summary>
	public class Container : MonoBehaviour
	{
		public int type;
		public Transform arrow_target;
		private AudioSource aso;
		private TextMesh count_display;
		public K5_LNK_RCL par;
		private int _count;

		public Color em_color = new Color(0.1f, 0.1f, 0.1f, 0.1f);
		/// <summary>
		/// Static so a new container of the same type in a later level starts from the stored
		/// count; ResetCounts clears it per run.
		/// </summary>
		private static Dictionary<int, int> counts = new Dictionary<int, int>();

		public static void ResetCounts()
		{
			counts.Clear();
		}

		public int count
		{
			get
			{
				return _count;
			}
			// Writes through to the static table, then refreshes the text if the display has been
			// found.
			set
			{
				counts[type] = value;
				_count = value;
				if (count_display != null)
				{
					count_display.text = _count.ToString();
				}
			}
		}

		/// <summary>
		/// Loads this container's type-name clip for the current language into its own AudioSource.
		/// par must be set before the call; the path string is only used in the error log.
		/// </summary>
		public void SetAudio(string name)
		{
			Debug.Log("- SetAudio Container: " + name);
			string path = "AssetBundle/RecycleAssets/Sounds/" + DataManager.lang + "/" + name;
			AudioSource src = GetComponent<AudioSource>();
			src.clip = par.vfs.Get<AudioClip>("Sounds/" + DataManager.lang + "/" + name);
			if (src.clip == null)
			{
				Debug.LogError("Audio Container is NULL: " + path);
			}
		}

		void Start()
		{
			// Finds the arrow target and count display by child name, then picks up any count
			// stored for this type.
			arrow_target = transform.Find("arrow target");
			count_display = transform.Find("count_display").GetComponent<TextMesh>();
			count_display.GetComponent<Renderer>().material.shader = par.vfs.Get<Shader>("Shaders/TabText");
			if (counts.ContainsKey(type))
			{
				_count = counts[type];
			}
			aso = GetComponent<AudioSource>();
			if (count_display != null)
			{
				count_display.text = _count.ToString();
			}
		}

		void OnMouseDown()
		{
			aso.Play();
		}

		public void PlayAudio()
		{
			ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextActivities(aso.clip.name));
			ViewManager.instance.bannerCompanion.ShowMessage(aso.clip.length + 1f, false);
			aso.Play();
		}

		/// <summary>
		/// Selection is shown only through the emission color; Deselect sets it back to black.
		/// </summary>
		public void Select()
		{
			GetComponent<Renderer>().material.SetColor("_EmissionColor", em_color);
		}

		public void Deselect()
		{
			GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black);
		}
	}

	[System.Serializable]
	public class ResidueDef
	{
		public GameObject prefab;
		public string name;
		public string nameTrash;
		public string audio_name;

		/// <summary>
		/// nameTrash strips the "recycling_" prefix, so "recycling_glass_bottle_wine" becomes
		/// "glass_bottle_wine". Every name in residue_types carries that prefix.
		/// </summary>
		public ResidueDef(string name, string aname)
		{
			this.name = name;
			audio_name = aname;
			nameTrash = name.Substring("recycling_".Length);
		}
	}

	[System.Serializable]
	public class ResType
	{
		public Color color;
		public string name;
		public Material material;
		public ResidueDef[] residues;

		public ResType()
		{
		}

		public ResType(string name, ResidueDef[] residues)
		{
			this.name = name;
			this.residues = residues;
		}
	}

	/// <summary>
	/// A level builds its containers and residues through the activity's spawn helpers when
	/// SetLevel calls Gen.
	/// </summary>
	private abstract class RecycleLevel
	{
		public abstract void Gen(K5_LNK_RCL p);
	}

	private class Level1 : RecycleLevel
	{
		public override void Gen(K5_LNK_RCL p)
		{
			// Organic and plastic containers, with three residues near the camera.
			p.SetResidueTypes(new int[] { 0, 3 }, 3, p.residues_near);
			p.SeparateResidues();
		}
	}

	private class Level2 : RecycleLevel
	{
		public override void Gen(K5_LNK_RCL p)
		{
			float far = p.residues_far;
			// Metal, organic and plastic containers with three near residues. Then twice a random
			// residue is moved to distance far from the world origin in XZ; the same one can be
			// picked twice.
			p.SetResidueTypes(new int[] { 2, 0, 3 }, 3, p.residues_near);
			for (int i = 0; i < 2; i++)
			{
				float angle = Random.Range(0f, 180f);
				Vector3 P = new Vector3(far * Mathf.Sin(angle), 100f, far * Mathf.Cos(angle));
				p.MoveRes(Random.Range(0, p.residues.Length), P);
			}
			p.SeparateResidues();
		}
	}

	private class Level3 : RecycleLevel
	{
		public override void Gen(K5_LNK_RCL p)
		{
			float far = p.residues_far;
			// Paper, metal, organic and plastic, with four near residues and four random
			// relocations to the far ring.
			p.SetResidueTypes(new int[] { 4, 2, 0, 3 }, 4, p.residues_near);
			for (int i = 0; i < 4; i++)
			{
				float angle = Random.Range(0f, 180f);
				Vector3 P = new Vector3(far * Mathf.Sin(angle), 100f, far * Mathf.Cos(angle));
				p.MoveRes(Random.Range(0, p.residues.Length), P);
			}
			p.SeparateResidues();
		}
	}

	private class Level4 : RecycleLevel
	{
		public override void Gen(K5_LNK_RCL p)
		{
			// All five types, with four residues scattered over the wider residues_far square.
			p.SetResidueTypes(new int[] { 1, 4, 2, 0, 3 }, 4, p.residues_far);
			p.SeparateResidues();
		}
	}
}
