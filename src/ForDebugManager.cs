/*
 * A debug launcher that lists activity bundles as buttons, or watches each bundle download in
 * turn. Awake applies any forced languages and stores them in PlayerPrefs. It then either opens
 * the finish view with random results or loads the bundle index and restores the saved scroll
 * offset. Start can clear the cache and then calls Init, which either jumps to a forced scene or
 * groups the bundles into scenes (keyed by intelligence) and games. After that it either builds
 * the grouped button list or runs TestBundles. FixedUpdate keeps saving the scroll offset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class ForDebugManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one exposed.
	/// </summary>
	public static ForDebugManager instance;

	public bool clearCache;

	/// <summary>
	/// Each name here becomes a button flagged as a story.
	/// </summary>
	private readonly string[] allStories = { "K_INTER_My_Pink_Skateboard",
		"K_INTRA_A_Day_Of_Bad_Mood",
		"K_MUS_First_Instrument",
		"K_NAT_Extinction_Dinosaurs",
		"K_VIS_Trembling_Girl",
		"PK_KIN_First_Olympics",
		"PK_LIN_First_Day_School",
		"PK_MAT_Numbers_Cookies" };

	/// <summary>
	/// An empty value means no forced scene; otherwise Init goes straight to the Loader scene with
	/// it.
	/// </summary>
	public string FORCE_DEBUG_SCENE;
	/// <summary>
	/// The _null value leaves the language unchanged and writes no forced preference.
	/// </summary>
	public DataManager.LANGUAGE FORCE_LANG_MAIN;
	public DataManager.LANGUAGE FORCE_LANG_OPT;
	public bool CongratsView;

	/// <summary>
	/// Filled only on the non-congrats path of Awake.
	/// </summary>
	private BundleObject[] allAssetBundles;

	[Header("Settings")]
	public RectTransform viewport;
	public ForDebugButton button;
	public bool addStories;
	/// <summary>
	/// With addStories also on, this hides the activity and game lists unless testBundles is set.
	/// </summary>
	[ConditionalHide("addStories", true)] public bool onlyStories;
	public bool testBundles;

	/// <summary>
	/// Built in Init from sortedScenes and ordered by intelligence; it stays null when a scene is
	/// forced.
	/// </summary>
	List<KeyValuePair<string, string>> buttonList;
	Dictionary<string, string> sortedScenes = new Dictionary<string, string>();
	/// <summary>
	/// Maps each bundle to its intelligence, or to "GME" for games.
	/// </summary>
	public Dictionary<BundleObject, string> bundleObjectList = new Dictionary<BundleObject, string>();
	Dictionary<string, string> asortedGames = new Dictionary<string, string>();
	ScrollRect _scrollRect;

	private void Awake()
	{
		instance = this;
		// Expects the first child to hold the ScrollRect.
		_scrollRect = transform.GetChild(0).GetComponent<ScrollRect>();
		_scrollRect.scrollSensitivity = 100;
		// Old keys are removed first so a language forced on an earlier run does not stay once the
		// field is back to _null.
		PlayerPrefs.DeleteKey("forced_lang_main");
		PlayerPrefs.DeleteKey("forced_lang_ext");
		if (FORCE_LANG_MAIN != DataManager.LANGUAGE._null)
		{
			DataManager.lang_base = FORCE_LANG_MAIN;
			DataManager.lang = FORCE_LANG_MAIN;
			PlayerPrefs.SetString("forced_lang_main", FORCE_LANG_MAIN.ToString());
		}
		if (FORCE_LANG_OPT != DataManager.LANGUAGE._null)
		{
			DataManager.lang_ext = FORCE_LANG_OPT;
			PlayerPrefs.SetString("forced_lang_ext", FORCE_LANG_OPT.ToString());
		}
		if (CongratsView)
		{
			// Without a forced scene, a fixed activity name is used, and the same name picks the
			// icon sprite.
			ActivityManager.activityToPlay = (FORCE_DEBUG_SCENE != "" ? FORCE_DEBUG_SCENE : "PK3_GME_SPI");
			ActivityManager.instance.activityData.progressActivity = Random.Range(50, 100);
			ChildrenManager.instance.currentOpenChild.childId = 1;
			ActivityManager.instance.spriteIconActivity = Resources.Load<Sprite>("World/Images/Portal Icons/Sprites/" + ActivityManager.activityToPlay);
			ActivityManager.instance.coins.coinsWonByPlay = Random.Range(1, 20);
			ActivityManager.instance.DisplayFinishView();
		}
		else
		{
			// Loads every BundleObject under that Resources folder and logs their names one per
			// line.
			allAssetBundles = Resources.LoadAll<BundleObject>("_AssetsBundlesIndex");

			var activitiesArray = allAssetBundles.Select(bo => bo.name).ToArray();

			Debug.Log(string.Join("\n", activitiesArray));

			// Restores the offset that FixedUpdate saves, or 0 on the first run.
			viewport.anchoredPosition = new Vector2(0, PlayerPrefs.GetFloat("debug_view_pos"));
		}
	}

	IEnumerator Start()
	{
		if (clearCache)
		{
			// The cache clear finishes before Init, so any bundle work starts after it.
			yield return Caching.ClearCache();
		}
		Init();
		if (testBundles)
		{
			StartCoroutine(TestBundles());
		}
		else
		{
			CreateButtons();
		}
	}

	private void FixedUpdate()
	{
		// Saved every physics step so the list reopens at the same place.
		PlayerPrefs.SetFloat("debug_view_pos", viewport.anchoredPosition.y);
	}

	private void Init()
	{
		// This early return leaves buttonList null, so CreateButtons adds nothing.
		if(FORCE_DEBUG_SCENE != "")
		{
			ViewManager.instance.needSynch = true;
			ActivityManager.activityToPlay = FORCE_DEBUG_SCENE;
			SceneManager.LoadScene("Loader");
			return;
		}
		foreach (var bundle in allAssetBundles)
		{
			//Collect scenes from bundles
			if (!bundle.name.Contains("GME"))
			{
				// Set to each bundle in turn just before GetIntelligencePlayed, whose result
				// becomes that bundle's group.
				ActivityManager.activityToPlay = bundle.name;
				string intel = ActivityManager.instance.GetIntelligencePlayed();
				// Add throws if two bundles share a name.
				sortedScenes.Add(bundle.name, intel);
				bundleObjectList.Add(bundle, intel);
			}
			//Collect games from bundles
			else
			{
				asortedGames.Add(bundle.name, "GAMES");
				bundleObjectList.Add(bundle, "GME");
			}
			// Rebuilt and re-sorted on every pass; the final pass holds all scenes, with ordinal
			// order on the intelligence value. Games are kept separately.
			buttonList = sortedScenes.ToList();
			buttonList.Sort((pair1, pair2) => string.Compare(pair1.Value, pair2.Value, System.StringComparison.Ordinal));
		}
	}

	void CreateButtons()
	{
		if (buttonList == null) return;
		//Add all intelligences scenes
		if (!addStories || !onlyStories || testBundles)
		{
			string inteligence = "";
			foreach (var scene in buttonList)
			{
				// The sort makes each intelligence one contiguous run, so a header is emitted at
				// each change; values A, A, B give header A, two rows, header B, one row.
				if (scene.Value != inteligence)
				{
					AddButton("____ DOWNLOAD " + scene.Value + " ACTIVITIES ____", false, scene.Value, true);
					inteligence = scene.Value;
				}
				AddButton(scene.Key);
			}
			//Add games
			AddButton("___ DOWNLOAD GAMES ____", false, "GME");
			foreach (var game in asortedGames)
			{
				AddButton(game.Key);
			}
		}
		//Add all stories
		if (addStories || testBundles)
		{
			foreach (string story in allStories)
			{
				AddButton(story, true);
			}
		}
	}

	/// <summary>
	/// Each button grows the viewport by 105 so the scroll content fits every row.
	/// </summary>
	private ForDebugButton AddButton(string t, bool _story = false, string _downloadGroup = "", bool _separatorOnly = false)
	{
		ForDebugButton go = Instantiate(button, viewport);
		go.SetText(t, _story, _downloadGroup, _separatorOnly);
		viewport.sizeDelta += new Vector2(0, 105);
		return go;
	}

	/// <summary>
	/// Gives ABManager every bundle and creates it if absent. Each frame, when its iteration index
	/// moves, the previous row turns green if full or red otherwise. Rows are then added up to the
	/// current index, and the current row's fill is updated.
	/// </summary>
	private IEnumerator TestBundles()
	{
		ActivityManager.activitiesToPlay = allAssetBundles.ToArray();

		if (ABManager.GetInstance() == null)
		{
			GameObject AssetBundle_Manager = new GameObject("ABManager", typeof(ABManager));
		}

		var currentIndex = -1;
		Transform progressTransform = null;
		Image progressImage = null;
		GameObject correctIcon = null;
		GameObject badIcon = null;

		while (ABManager.GetInstance().currentBundleIteration < ActivityManager.activitiesToPlay.Length)
		{
			if (ActivityManager.activitiesToPlay != null)
			{
				var percent = ABManager.GetInstance().downloadPercents[ABManager.GetInstance().currentBundleIteration];
				if (!Equals(ABManager.GetInstance().currentBundleIteration, currentIndex))
				{
					if (progressTransform != null)
					{
						// A fill of exactly 1 means the previous bundle reached 100 percent.
						if (progressImage.fillAmount.Equals(1))
						{
							correctIcon.SetActive(true);
						}
						else
						{
							correctIcon.SetActive(false);
							progressImage.color = Color.red;
							badIcon.SetActive(true);
						}
					}
					for (int i = currentIndex + 1; i <= ABManager.GetInstance().currentBundleIteration; i++)
					{
						currentIndex = i;
						var obj = AddButton(ActivityManager.activitiesToPlay[currentIndex].name);
						progressTransform = obj.transform.Find("Progress");
						progressTransform.gameObject.SetActive(true);
						progressImage = progressTransform.GetComponent<Image>();
						correctIcon = progressTransform.Find("Correct").gameObject;
						correctIcon.SetActive(true);
						badIcon = progressTransform.Find("Bad").gameObject;
						// Rows that the manager passed within a single frame are shown as full.
						if (!Equals(ABManager.GetInstance().currentBundleIteration, i))
						{
							correctIcon.SetActive(true);
							progressImage.fillAmount = 1;
						}
					}
				}
				if (progressImage != null)
				{
					// The manager's percent for the current bundle is divided by 100 to set the
					// fill.
					progressImage.fillAmount = ABManager.GetInstance().downloadPercents[ABManager.GetInstance().currentBundleIteration] / 100;
				}
			}
			yield return null;
		}
	}
}
