/*
 * Runs the ant activity and exposes itself through the static instance field. Start is a coroutine
 * that loads prefabs and sounds through a VFS, either from asset bundles or from local folders. It
 * builds the environment and a pool of 50 ants, then sets up progress, timer and companion
 * messages, and calls StartGame after the intro. AntSpawner activates one idle ant per
 * antSpawnTime. Update watches the slider: when it reaches its maximum, levels 1 and 2 move on
 * through NextLevel, and level 3 shows the congratulations view. The PlayAudio overloads drop any
 * request while the source is already playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class S1G7_LIE_ANV : MonoBehaviour
{
	public enum cards { UAC_IEVP, UAC_IEVN }
	/// <summary>
	/// Assigned in Awake, so the last instance that woke is the one reachable here.
	/// </summary>
	public static S1G7_LIE_ANV instance;

	private AudioSource audioSource;
	public AudioSource BGM;
	[Header("UI")]
	public Slider antSlider;
	public Texture onGoal;
	public Texture onGoalOk;
	public Texture onGoalWrong;
	[Header("Ants")]
	public float antSpawnTime = 2.5f;
	public float antSpeed = 0.5f;
	/// <summary>
	/// Fixed pool of 50 ants filled in Start. Ants are reused by toggling them active rather than
	/// creating new ones.
	/// </summary>
	List<ANV_Ant> antPooling = new List<ANV_Ant>();
	[Header("Faces")]
	public AnimateScaleUpDown animSadFace;
	public AnimateScaleUpDown animHappyFace;

	[HideInInspector]
	public ANV_Paths anvPaths;

	AudioClip[] audioList;
	public AudioClip[] audioListGame;

	[HideInInspector]
	public Companion_System_Common anvPleIQ;

	public int currentLevel = 1;

	[Header("Sounds Effects")]
	public AudioSource correctSound;
	public AudioSource wrongSound;

	void Awake()
	{
		instance = this;
	}

	VFS vfs;
	IEnumerator Start()
	{
		vfs = new VFS();
		// Data Lang + images
		if (ABManager.GetInstance() != null)
		{
			vfs.useAB = true;
			vfs.AddLocation("/" + DataManager.lang + "/"); // get all langs files
			vfs.AddLocation("/"); // get all global files
		}
		else
		{
			vfs.AddLocation("AssetBundle/S1G7_LIE_ANV/");
			vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
			vfs.AddLocation("AssetBundle/Sounds/Value Words/" + DataManager.lang + "/");
		}
		ViewManager.instance.bannerCompanion.SetBannerWhite();
		// Parse Companion
		anvPleIQ = GetComponent<Companion_System_Common>();
		audioSource = GetComponent<AudioSource>();

		// Prepare prefabs
		GameObject[] al = new GameObject[] {
			vfs.Get<GameObject>("prefabs/animal_ant_animation"),
			vfs.Get<GameObject>("prefabs/ant_environment")
		};
		audioList = new AudioClip[] {
			vfs.Get<AudioClip>("Shared Sounds/lose"),
			vfs.Get<AudioClip>("Shared Sounds/success")
		};
		audioListGame = new AudioClip[] {
			vfs.Get<AudioClip>("sounds/ant_move"),
			vfs.Get<AudioClip>("sounds/ant_stand")
		};
		// Sound BG
		BGM.clip = vfs.Get<AudioClip>("sounds/Background Sound/POL-chubby-cat-short");

		foreach (var anim in al)
		{
			// Dispatch depends on the loaded prefab names matching these cases exactly.
			switch (anim.name)
			{
				case "ant_environment":
					GameObject antManager = Instantiate(anim, Vector3.zero, Quaternion.identity);
					anvPaths = antManager.GetComponent<ANV_Paths>();
					break;
				case "animal_ant_animation":
					// AddPool Ants
					for (int i = 0; i < 50; i++)
					{
						GameObject clone = Instantiate(anim, new Vector3(0, 10, 0), Quaternion.identity);
						clone.name = "little_ant";
						clone.SetActive(false);
						ANV_Ant ant = clone.GetComponent<ANV_Ant>();
						antPooling.Add(ant);
					}
					break;
			}
		}

		// Runs only after the loop, once all ants exist and anvPaths has been set by the
		// environment prefab.
		foreach (var item in antPooling)
		{
			item.Init();
		}

		BGM.Play();

		// Manager IQ
		ActivityManager.instance.bar.SetInfo(3);
		ActivityManager.instance.LoadInfoIntelligenceSimulate("S1G7_LIE_ANV");
		ActivityManager.instance.InitAttemps("S1G7_LIE_ANV");

		ViewManager.instance.bannerCompanion.PutInTop();

		// Congrats Screen
		ActivityManager.instance.PrepareCongratsCompanion();

		// Messages
		string[] list = new string[] {
			"companion_intro_ants_community",
			"companion_instructions_ants",
			"companion_wrong_pick_ants",
		};
		anvPleIQ.PrepareInstructions(list, "scenes/activity/s1g7_lie_anv/sounds", vfs);

		ActivityManager.instance.PlayTimer();

		// Introduction
		yield return new WaitForSeconds(1.0f);
		anvPleIQ.Message("companion_intro_ants_community", 3);
		yield return new WaitForSeconds(5f);

		StartGame();
	}

	bool phaseCompleted = false;

	void Update()
	{
		// Sliders and animation running
		if (phaseCompleted)
			return;

		// Exact equality, so the phase ends only when the slider sits exactly at maxValue.
		if (antSlider.value == antSlider.maxValue)
		{
			// Set before branching. After the final level it stays true, so Update does nothing
			// more.
			phaseCompleted = true;

			if (currentLevel < 3)
			{
				Debug.Log("CONTINUE");
				ActivityManager.instance.bar.Increase();
				NextLevel();
				return;
			}

			Debug.Log("FINISH ACTIVITY");
			anvPleIQ.ShowCongratsView();
		}
	}

	public void StartGame()
	{
		anvPleIQ.Message("companion_instructions_ants", 3);
		StartCoroutine(AntSpawner());
	}

	IEnumerator AntSpawner()
	{
		while (true)
		{
			foreach (var item in antPooling)
			{
				// Activates the first idle ant only. If all 50 are active, no ant spawns this
				// tick.
				if (!item.gameObject.activeInHierarchy)
				{
					item.gameObject.SetActive(true);
					item.Walk();
					break;
				}
			}
			yield return new WaitForSeconds(antSpawnTime);
		}
	}

	public void NextLevel() {
		// Stops the spawner, and also any face animation coroutine still running.
		StopAllCoroutines();
		currentLevel++;
		// Level 2 gives a maximum of 10 starting at 5, with antSpeed 0.8. Level 3 gives 15
		// starting at 7.5, with antSpeed 1.2.
		antSlider.maxValue = 5 * currentLevel;
		antSlider.value = antSlider.maxValue / 2f;
		antSpeed = 0.4f * currentLevel;

		foreach (var item in antPooling)
		{
			item.gameObject.SetActive(false);
			item.Init();
		}
		phaseCompleted = false;
		anvPleIQ.Message("companion_instructions_ants", 3);
		StartCoroutine(AntSpawner());
	}

	public void PlayAudio(string audio)
	{		
		if (audioSource.isPlaying)
			return;
		// Looks for a clip among the cached lose and success sounds by name first, then falls back
		// to loading it through the VFS.
		foreach (var item in audioList)
		{
			if (item.name == audio)
			{
				audioSource.PlayOneShot(item);
				return;
			}
		}
		AudioClip player = vfs.Get<AudioClip>(audio);
		if (player != null)
		{
			audioSource.PlayOneShot(player);
		}
	}

	public void PlayAudio(AudioClip audio)
	{		
		if (audioSource.isPlaying)
			return;
		audioSource.PlayOneShot(audio);
	}

	public void DoFaceSad()
	{
		StartCoroutine(AnimFaceSad());
	}
	/// <summary>
	/// Drives the face to its target scale, waits its configured time, then returns it to the
	/// origin.
	/// </summary>
	IEnumerator AnimFaceSad()
	{
		animSadFace.SetAnimToTarget();
		yield return new WaitForSeconds(animSadFace.secondsToTarget);
		animSadFace.SetAnimToOrigin();
	}
		
	public void DoFaceHappy()
	{
		StartCoroutine(AnimFaceHappy());
	}
	IEnumerator AnimFaceHappy()
	{
		animHappyFace.SetAnimToTarget();
		yield return new WaitForSeconds(animHappyFace.secondsToTarget);
		animHappyFace.SetAnimToOrigin();
	}
}
