/*
 * Runs an endless three-lane runner. Start picks a cat or a dog player at random and loads its
 * assets through two VFS lookups, then sizes the UI from the canvas width and builds a pool of 40
 * road segments before running ClearGame and the StartGame countdown. While the status is Playing,
 * Update raises the speed and the distance score. The player component calls NewRoad to recycle
 * passed roads and reports coins, crashes and power-ups back through the public methods here.
 * Coin, obstacle and power-up placement for each recycled road comes from shared gap and timer
 * fields. PlayAgain repeats the ClearGame then StartGame pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Talteto;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Pairs an obstacle prefab with the game speed it needs. PickObstacle offers it only once
/// gameSpeed is strictly above minSpeedToSpawn, so the default of 0 makes it available at any
/// positive speed.
/// </summary>
public class ObstacleRunner
{
	public GameObject go;
	public float minSpeedToSpawn;

	public ObstacleRunner(GameObject g, float speedReq = 0)
	{
		go = g;
		minSpeedToSpawn = speedReq;
	}
}

public class Challenge_KIN_VIS_Runner_Pets_1 : MonoBehaviour
{
	string UNAME_AC = "";
	string FINISH_OPTION = "FINISH_OPTION";

	/// <summary>
	/// Set in Awake and read in the Awake of the coin and player components, so it has to be
	/// assigned before those components wake.
	/// </summary>
	public static Challenge_KIN_VIS_Runner_Pets_1 instance;

	public enum challenges { KIN_VIS_Runner_Pets_1 }
	[Header("====GAME===")]
	public challenges slug;
	public string activitySlug;

	public RectTransform uiRectBtnPlayAgain;
	public Text uiTextCountdown, uiTextPlayAgain;
	private GameObject powerUpSphere;
	public Color32 nightShade,nightSky;

	[Header("====Settings===")] 
	public float gameSpeed = 1f;
	public float cameraSmoothSpeed = 0.125f;
	public Transform uiHandA,uiHandB;

	private int totalCoins;
	public bool powerUpActive;
	private int totalDistance;
	private int distanceTimer;
	/// <summary>
	/// Length of one road segment along z. The 40 initial segments sit at z 0 to 117, and the first
	/// recycled one goes at 120.
	/// </summary>
	private int roadSize = 3;
	public GameObject player;
	private GameObject prefabPowerUp;

	private int powerUpTimer;
	
	public LayerMask layerMaskRoad;
	public MeshRenderer background;
	public CanvasGroup m_canvasGroup;
	
	/// <summary>
	/// Fixed pool built in Start; NewRoad reuses its inactive entries instead of instantiating new
	/// roads.
	/// </summary>
	private List<KIN_VIS_Runner_Road> roadsPool = new List<KIN_VIS_Runner_Road>();
	public List<ObstacleRunner> obstacles = new List<ObstacleRunner>();

	[Header("====Camera Settings===")] 
	public Transform cameraTransform;
	
	public bool lookAt;
	public Vector3 lookAtOffset;
	public Vector3 cameraOffset;

	private GradientSkyCamera gradientSkyCamera;

	[Header("====UI===")] 
	public RectTransform scoreContainer;
	public RectTransform[] scoreIcons,scoreTexts;
	public Text uiTextCoins,uiTextDistance;
	
	/// <summary>
	/// z position where the next recycled road is placed; it grows by roadSize each time a road is
	/// reused.
	/// </summary>
	private float zLastRoadPos;
	private GameObject coinPrefab;

	/// <summary>
	/// Number of coin-free roads before a coin run starts. It starts at 10 and is redrawn by
	/// ShouldSpawnCoins after each run.
	/// </summary>
	private int minGapRoads = 10;
	/// <summary>
	/// The player component indexes this array, so its length bounds the lanes that GoLeft and
	/// GoRight can reach.
	/// </summary>
	public float[] xPositions;
	/// <summary>
	/// Pitch of the coin pickup sound. It is raised for each coin and reset on a crash.
	/// </summary>
	private float sfxCoinPitch = 1f;
	
	public gamestatus gameStatus;
	
	private VFS vfs;
	private VFS soundsVfs;
	private float blockSize;
	private SoundsHandler m_soundsHandler;
	private AudioClip runningSounds;
	private float widthCanvas;

	public enum gamestatus
	{
		Init,
		Playing,
		Pause,
		GameOver
	}

	private AudioPlayer m_audioPlayer;
	public AudioSource aEnv;
	/// <summary>
	/// Index 0 plays coin pickups, index 1 plays the running loop and the jump, move and impact
	/// effects, and index 2 plays the looping background music.
	/// </summary>
	public AudioSource[] sounds;
	
	private void Awake()
	{
		instance = this;
		m_audioPlayer = GetComponent<AudioPlayer>();
	}

	// Start is called before the first frame update
	private void Start()
	{
		activitySlug = slug.ToString();
		vfs = new VFS();
		soundsVfs = new VFS();

		// With asset bundles, locations are relative to the language folder and the root. Without
		// them, they point at local AssetBundle folders.
		if (ABManager.GetInstance() != null)
		{
			vfs.useAB = true;
			soundsVfs.useAB = true;

			vfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/");
			vfs.AddLocation("/");

			soundsVfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/Sounds/");
			soundsVfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/Sounds/Instructions/");
			soundsVfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/");
			soundsVfs.AddLocation("/Sounds/");
		}
		else
		{
			vfs.AddLocation("AssetBundle/Realistic/");
			vfs.AddLocation("AssetBundle/Realistic/cat_realistic/Assets/");
			vfs.AddLocation("AssetBundle/KIN_VIS_Runner_Pets_1/");
			vfs.AddLocation("AssetBundle/KIN_VIS_Runner_Pets_1/" + DataManager.lang.ToString().ToUpper() + "/");
			
			soundsVfs.AddLocation("AssetBundle/KIN_VIS_Runner_Pets_1/" + DataManager.lang.ToString().ToUpper() + "/Sounds/");
			soundsVfs.AddLocation("AssetBundle/KIN_VIS_Runner_Pets_1/" + DataManager.lang.ToString().ToUpper() + "/Sounds/Instructions/");
			soundsVfs.AddLocation("AssetBundle/KIN_VIS_Runner_Pets_1/Sounds/");
			soundsVfs.AddLocation("AssetBundle/Numbers/Sounds/" + DataManager.lang.ToString().ToUpper() + "/");
			soundsVfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString().ToUpper() + "/");
			soundsVfs.AddLocation("AssetBundle/Sounds/Background Sound/");
		}
		ViewManager.instance.ReviewSizeDevice();
		widthCanvas = DataManager.instance.width;
		
		if (activitySlug == "")
		{
			activitySlug = "KIN_VIS_Runner_Pets_1";
		}

		xPositions = new[] { -0.8f, 0f, 0.8f };
		
		GameObject _goPlayer = null;
		string _ctrPlayer = "";

		UNAME_AC = "UAC_RUNP";

		// The int overload of Random.Range excludes 100, so values 51 to 99 pick the cat (49 of
		// 100) and values 0 to 50 pick the dog.
		if (Random.Range(0, 100) > 50)
		{
			_goPlayer = vfs.Get<GameObject>("cat_tabby_orange");
			_ctrPlayer = "catController";
			prefabPowerUp = vfs.Get<GameObject>("prefabs/Powerup_cat");
		}
		else
		{
			_goPlayer = vfs.Get<GameObject>("dog_labrador");
			_ctrPlayer = "dogController";
			prefabPowerUp = vfs.Get<GameObject>("prefabs/Powerup_dog");
		}	
		
		background.material.mainTexture = vfs.Get<Texture>("textures/bg");

		runningSounds = soundsVfs.Get<AudioClip>("running");

		// Every UI size below is a fraction of this value. A 1200-wide canvas gives a blockSize of
		// 200, a countdown font of 200, a play-again font of 50 and a 400 by 100 button.
		blockSize = widthCanvas / 6;
		
		//UI
		uiTextCountdown.fontSize = Mathf.RoundToInt(blockSize);
		uiTextPlayAgain.fontSize = Mathf.RoundToInt(blockSize/4);

		uiRectBtnPlayAgain.sizeDelta = new Vector2(blockSize*2, blockSize);

		scoreContainer.anchoredPosition = new Vector2(blockSize/6,blockSize/6) * -1;
		var scoreIconSize = blockSize / 4;
		scoreContainer.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(Mathf.RoundToInt(scoreIconSize / 2),0,0,0);

		foreach (RectTransform scoreIcon in scoreIcons)
		{
			scoreIcon.sizeDelta = new Vector2(scoreIconSize, scoreIconSize);
		}
		
		foreach (RectTransform scoreTextIcon in scoreTexts)
		{
			scoreTextIcon.anchoredPosition = new Vector2(scoreIconSize+5, 0);
			scoreTextIcon.sizeDelta = new Vector2(scoreIconSize*1.5f, scoreIconSize);
			scoreTextIcon.GetComponent<Text>().fontSize = Mathf.RoundToInt(blockSize/5);
		}
		
		player = Instantiate(_goPlayer);
		player.GetComponent<Animator>().runtimeAnimatorController = vfs.Get<RuntimeAnimatorController>(_ctrPlayer);
		player.AddComponent<KIN_VIS_Runner_Player>();
		// A kinematic Rigidbody lets the player's colliders raise OnTriggerEnter while its
		// position is set directly by code.
		player.AddComponent<Rigidbody>().isKinematic = true;
		player.transform.position = new Vector3(0, 0.1f, 3);
		player.name = "player";
		
		// The sphere is parented to the player and is visible only while powerUpActive, which
		// Update copies onto it every frame.
		powerUpSphere = Instantiate(vfs.Get<GameObject>("prefabs/PowerUpSphere"));
		powerUpSphere.transform.SetParent(player.transform);
		powerUpSphere.transform.localPosition = new Vector3(0,.45f,-.5f);
		powerUpSphere.transform.localScale = Vector3.one;
		LeanTween.rotateLocal(powerUpSphere, Vector3.one *180, 1f).setLoopClamp();

		m_soundsHandler = player.GetComponent<SoundsHandler>();

		// Entries without a speed argument stay eligible at every speed. The others join the pick
		// once gameSpeed passes 10, 11, 12 or 13.
		obstacles.Add(new ObstacleRunner(vfs.Get<GameObject>("prefabs/obstacles/rock_1")));
		obstacles.Add(new ObstacleRunner(vfs.Get<GameObject>("prefabs/obstacles/bike"),13f));
		obstacles.Add(new ObstacleRunner(vfs.Get<GameObject>("prefabs/obstacles/bin"),10f));
		obstacles.Add(new ObstacleRunner(vfs.Get<GameObject>("prefabs/obstacles/fence")));
		obstacles.Add(new ObstacleRunner(vfs.Get<GameObject>("prefabs/obstacles/logs"),11f));
		obstacles.Add(new ObstacleRunner(vfs.Get<GameObject>("prefabs/obstacles/fence-broken"),12f));
		
		coinPrefab = vfs.Get<GameObject>("prefabs/Coin");

		background.transform.position = new Vector3(-2,background.transform.position.y,background.transform.position.z);
		LeanTween.moveX(background.gameObject, 2, 10).setLoopPingPong();

		var initialSpawnSegments = 40;
		
		var world = new GameObject("world");
		for (var i = 0; i < initialSpawnSegments; i++)
		{
			GameObject instance;
			instance = Instantiate(vfs.Get<GameObject>("prefabs/Road"),
				world.transform);
			instance.transform.position = new Vector3(0, 0, i * roadSize);

			var script = instance.GetComponent<KIN_VIS_Runner_Road>();

			script.CreateRoad();
			script.CreateCoins(coinPrefab);

			// Only segments 21 to 39 get coins or obstacles, so the road near the player's start
			// at z 3 is clear. Their coin checks still advance the ShouldSpawnCoins state.
			if (i > initialSpawnSegments / 2)
			{
				if (ShouldSpawnCoins())
				{
					script.ShowCoins(xPosCoin);
				}

				if (ShouldSpawnObstacles())
				{
					// GetEmptySpace keeps each obstacle out of the lane used by the current coin
					// run.
					script.AddObstacles(GetEmptySpace(xPosCoin));
				}
			}
			
			roadsPool.Add(script);
		}

		// Forty segments of 3 units end at 120, which is where the first recycled road will go.
		zLastRoadPos = initialSpawnSegments * roadSize;
		
		PlayBGM();
		
		// setup activity
		ActivityManager.instance.PlayTimer();
		ActivityManager.instance.LoadInfoIntelligenceSimulate(slug.ToString(),false);
		ActivityManager.instance.InitAttemps(slug.ToString(),false);
		ViewManager.instance.bannerCompanion.PutInTop();
		ActivityManager.instance.PrepareCongratsCompanion();

		ClearGame();
		StartCoroutine(StartGame());
	}

	/// <summary>
	/// Resets the run to Init. It draws a start speed of 10 to 14 (the int overload excludes 15),
	/// hides the end panel and makes it non-interactive, clears the roads, zeroes the scores and
	/// schedules a power-up 30 seconds from now.
	/// </summary>
	private void ClearGame()
	{
		gameStatus = gamestatus.Init;
		
		gameSpeed = Random.Range(10, 15);
		uiTextCountdown.text = "";
		m_canvasGroup.interactable = false;
		m_canvasGroup.alpha = 0;
		
		foreach (KIN_VIS_Runner_Road road in roadsPool)
		{
			road.Clear();
		}

		totalDistance = 0;
		totalCoins = 0;
		distanceTimer = 0;
		powerUpTimer = Mathf.RoundToInt(Time.time+30f);
	}

	/// <summary>
	/// Shows and speaks the dodge instruction, then counts down with sounds and a bounce-in, and
	/// only then sets Playing. Until then the distance score stays fixed and the player does not
	/// move.
	/// </summary>
	IEnumerator StartGame(float startDelay = 0.5f)
	{
		yield return new WaitForSeconds(startDelay);

		var instruction = DataManager.instance.GetTextActivities("companion_control_player_dodge_obstacles");
		ViewManager.instance.bannerCompanion.SetDobleLineSize(instruction);
		ViewManager.instance.bannerCompanion.ShowMessage();
		// Waits one second longer than the value PlaySequence returns for the instruction clip.
		yield return new WaitForSeconds(1 + m_audioPlayer.PlaySequence(aEnv, new[] { soundsVfs.Get<AudioClip>("companion_control_player_dodge_obstacles") }));

		ViewManager.instance.bannerCompanion.HideMessageNow();
		
		Color[] colors = { Color.green, Color.yellow, Color.red};
		// i runs from 3 down to 0. colors[i - 1] makes 3 red, 2 yellow and 1 green, and each
		// number is held for one second. At 0 only the go sound plays, with no wait.
		for (int i = 3; i > -1; i--)
		{
			if (i > 0)
			{
				aEnv.PlayOneShot(soundsVfs.Get<AudioClip>(i.ToString()));
				// Set color
				uiTextCountdown.color = colors[i - 1];
				uiTextCountdown.text = i.ToString();

				// Move text in
				uiTextCountdown.transform.localScale = Vector3.zero;
				LeanTween.scale(uiTextCountdown.gameObject, Vector3.one, 0.5f).setEaseOutBounce();
				yield return new WaitForSeconds(1f);
			}
			else
			{
				aEnv.PlayOneShot(soundsVfs.Get<AudioClip>("companion_expression_lets_go"));
			}
		}

		uiTextCountdown.text = "";
		gameStatus = gamestatus.Playing;
	}

	public void PlayAgain()
	{
		ClearGame();
		StartCoroutine(StartGame());
	}

	/// <summary>
	/// While playing, speed rises by 0.1 per second, so a run that starts at 12 reaches 18 after
	/// one minute.
	/// </summary>
	private void Update()
	{
		if (gameStatus == gamestatus.Playing)
		{
			gameSpeed += 0.1f * Time.deltaTime;

			// The timer is rounded to a whole second: at Time.time 10.2 it becomes 11, and at
			// 11.01 it becomes 12. Distance therefore grows about one meter per second, whatever
			// the speed.
			if (distanceTimer < Time.time)
			{
				totalDistance++;
				distanceTimer = Mathf.RoundToInt(Time.time + 0.5f);
			}
		}

		uiTextDistance.text = totalDistance + "m";
		uiTextCoins.text = totalCoins.ToString();

		// The width grows with the text length. With a blockSize of 200 and the texts "12m" and
		// "5" (4 characters), it is 200 × (1.6 + 4 / 66.7), about 332, with a height of 100.
		scoreContainer.sizeDelta = new Vector2(blockSize * (1.6f+(uiTextDistance.text.Length + uiTextCoins.text.Length) / (blockSize/3f)), blockSize / 2);

		powerUpSphere.SetActive(powerUpActive);
	}

	/// <summary>
	/// Calls HideRoad on the road passed in. Then each pooled road whose object is inactive is
	/// moved to zLastRoadPos and rebuilt, filled with coins or else possibly a power-up, maybe
	/// given an obstacle off the coin lane, and activated.
	/// </summary>
	public void NewRoad(KIN_VIS_Runner_Road oldRoad)
	{
		oldRoad.HideRoad();

		foreach (KIN_VIS_Runner_Road road in roadsPool)
		{
			if (!road.instance.activeInHierarchy)
			{
				road.instance.transform.position = new Vector3(0, 0, zLastRoadPos);
				zLastRoadPos += roadSize;
				road.CreateRoad();

				if (ShouldSpawnCoins())
				{
					road.ShowCoins(xPosCoin);
				}
				else if (ShouldSpawnPowerUp())
				{
					// A power-up is considered only on roads without coins, and ShouldSpawnPowerUp
					// spaces power-ups 60 seconds apart.
					road.ShowPowerUp(prefabPowerUp);
				}
				
				if (ShouldSpawnObstacles())
				{
					road.AddObstacles(GetEmptySpace(xPosCoin));
				}
				
				road.instance.SetActive(true);
			}
		}
	}

	private int currentGap;
	private int coinsPerSegment;
	private float xPosCoin;
	private int coinCount;
	/// <summary>
	/// A three-phase counter shared by every road spawn. First, minGapRoads calls return false,
	/// each redrawing coinsPerSegment from 3 up to minGapRoads - 2. Next, coinsPerSegment calls
	/// return true. Then one call returns false while picking a new gap of 3 to 9 and a new coin
	/// lane. For example, with a gap of 10 and a last draw of 5, ten empty roads are followed by
	/// five coin roads and one empty road. xPosCoin is 0, the middle lane, until the first reset.
	/// </summary>
	bool ShouldSpawnCoins()
	{
		if (currentGap < minGapRoads)
		{
			coinsPerSegment = Random.Range(3, minGapRoads-1);
			
			currentGap++;
			return false;
		}
		
		if (coinCount < coinsPerSegment)
		{
			coinCount++;
			return true;
		}
		
		minGapRoads = Random.Range(3, 10);
		xPosCoin = xPositions[Random.Range(0, xPositions.Length)];
		coinCount = 0;
		currentGap = 0;
		
		return false;
	}

	public void RestoreCoinCombo()
	{
		sfxCoinPitch = 1f;
	}

	/// <summary>
	/// Each coin raises the pickup pitch by 0.01, capped at 3, so a streak of 200 coins from 1.0
	/// reaches the cap.
	/// </summary>
	public void AddCoin()
	{
		totalCoins++;
		sfxCoinPitch += 0.01f;
		if (sfxCoinPitch > 3f)
		{
			sfxCoinPitch = 3f;	
		}

		sounds[0].pitch = sfxCoinPitch;
		sounds[0].PlayOneShot(soundsVfs.Get<AudioClip>("coin_pickup_sound"));
	}

	/// <summary>
	/// Returns true for draws of 91 to 99, which is 9 values out of 100.
	/// </summary>
	private bool ShouldSpawnObstacles()
	{
		if (Random.Range(0, 100) > 90)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shuffles the lanes with random sort keys and returns the first one that differs from notIn.
	/// With lanes -0.8, 0 and 0.8 and notIn 0.8, the result is -0.8 or 0. The 0 fallback is reached
	/// only if every lane equals notIn.
	/// </summary>
	private float GetEmptySpace(float notIn)
	{
		var rnd = new System.Random();
		foreach (var x in xPositions.OrderBy(x => rnd.Next()).ToArray())
		{
			if (x != notIn)
			{
				return x;
			}
		}
		
		return 0f;
	}
	
	/// <summary>
	/// Picks uniformly among obstacles whose speed requirement is below gameSpeed; at 11.5 those
	/// are rock, bin, fence and logs. Rock and fence require 0, so the selection is never empty
	/// while gameSpeed is positive.
	/// </summary>
	public ObstacleRunner PickObstacle()
	{
		List<ObstacleRunner> selection = new List<ObstacleRunner>();

		foreach (ObstacleRunner ins in obstacles)
		{
			if (ins.minSpeedToSpawn < gameSpeed)
			{
				selection.Add(ins);
			}
		}

		return selection[Random.Range(0, selection.Count)];
	}

	private bool ShouldSpawnPowerUp()
	{
		// The first power-up is due 30 seconds after ClearGame, and each one granted pushes the
		// next to 60 seconds later.
		if (powerUpTimer < Time.time / 1f)
		{
			powerUpTimer = Mathf.RoundToInt(Time.time + 60f);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Switches to the power-up music and starts DeactivatePower, which restores the normal music
	/// and clears the flag after 15 seconds.
	/// </summary>
	public void ActivatePower()
	{
		PlayBGMPowerUp();
		powerUpActive = true;
		StartCoroutine(DeactivatePower());
	}

	IEnumerator DeactivatePower()
	{
		yield return new WaitForSeconds(15f);
		PlayBGM();
		powerUpActive = false;
	}

	public void PlayRunningSound()
	{
		// Returns early while the running loop is already playing, so the player can call this on
		// every grounded frame without restarting it.
		if (sounds[1].isPlaying && sounds[1].clip == runningSounds)
		{
			return;
		}

		sounds[1].clip = runningSounds;
		sounds[1].loop = true;
		sounds[1].Play();
	}

	public void PlayJumpSound()
	{
		// Stopping the running loop here lets the next grounded frame restart it through
		// PlayRunningSound.
		sounds[1].Stop();
		sounds[1].PlayOneShot(soundsVfs.Get<AudioClip>("jumping"));
	}
	
	public void PlayMoveSound()
	{
		sounds[1].PlayOneShot(soundsVfs.Get<AudioClip>("moving"));
	}

	public void PlayCrashSound()
	{
		// Stops every coroutine this behaviour has started before the new shake begins.
		StopAllCoroutines();
	
		sounds[1].Stop();
		sounds[1].PlayOneShot(soundsVfs.Get<AudioClip>("impact"));
		
		// Resets the coin pitch and applies it to the coin source right away.
		RestoreCoinCombo();
		sounds[0].pitch = sfxCoinPitch;

		StartCoroutine(ShakeCamera());
	}
	
	private void PlayBGM()
	{
		string bgmTheme = "POL-chubby-cat-short";
		sounds[2].clip = soundsVfs.Get<AudioClip>(bgmTheme);
		sounds[2].loop = true;
		sounds[2].Play();
	}

	private void PlayBGMPowerUp()
	{
		sounds[2].clip = sounds[2].clip = soundsVfs.Get<AudioClip>("POL-magical-sun-short");
		sounds[2].loop = true;
		sounds[2].Play();
	}

	/// <summary>
	/// Offsets the camera from its captured position by up to 0.1 in x and y for 20 steps about
	/// 0.01 seconds apart. It then fades in the end panel over one second and makes it clickable
	/// half a second into the fade.
	/// </summary>
	IEnumerator ShakeCamera()
	{
		Vector3 camPos = cameraTransform.position;

		float shakeAmount = 0.1f;

		for (int i = 0; i < 20; i++)
		{
			cameraTransform.position = camPos +
			                           new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount),
				                           UnityEngine.Random.Range(-shakeAmount, shakeAmount), 0);
			yield return new WaitForSeconds(.01f);
		}

		LeanTween.alphaCanvas(m_canvasGroup, 1, 1);
		
		yield return new WaitForSeconds(0.5f);

		m_canvasGroup.interactable = true;
	}

	/// <summary>
	/// True when the target is under 12 world units from the player. Coins use this to decide when
	/// to fly toward the player.
	/// </summary>
	public bool IsNearPlayer(Transform target)
	{
		if (Vector3.Distance(player.transform.position, target.transform.position) < 12)
		{
			return true;
		}

		return false;
	}
}
