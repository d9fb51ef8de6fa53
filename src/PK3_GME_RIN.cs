/*
 * Runs a ring-toss game: Start loads assets through a VFS, builds nine hidden towers, the floor,
 * the swinging companion base and the ring, then shows the play button and waits for RunGame.
 * While Playing, FixedUpdate swings the companion, Update throws the ring on a click, and RIN_Ring
 * and RIN_Tower report back through the static instance, with AddRing counting rings toward
 * ringGoal. Completing a round advances phase and then level; ResetGameDelayed slides the old
 * towers out and PutRingTowers slides the next ones in. After level 3, phase 3, the rings won are
 * handed to ActivityManager as coins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class PK3_GME_RIN : LearningActivity
{
	public enum GAME_STATUS
	{
		Loading,
		Playing,
		Pause,
		GameOver
	}

	/// <summary>
	/// Gates input, the companion swing and ring flight; RIN_Ring restores itself on every physics
	/// step while this is not Playing.
	/// </summary>
	public GAME_STATUS gameStatus;

	[Header("UI Settings")]
	public Button buttonPlay;
	
	[Header("Game Settings")]
	public Transform arrowIndicator;
	public ParticleSystem particleRingOk;

	/// <summary>
	/// level and phase each run from 1 to 3; at level 1, PutRingTowers indexes
	/// ringTowersList[phase-1], so phase must never be 0.
	/// </summary>
	[Range(1,3)]
	public int level = 1,
			   phase = 1;

	[Header("Tower Settings")]
	public int maxTowerSumTotal = 10;

	public Color towerSegmentCompleteColor;

	public ParticleSystem particleTowerNumber;

	/// <summary>
	/// PutRingTowers reads zones 0 to 2 (level 3 uses all three), and levels 2 and 3 read child
	/// indices 0 to 2 of each, so each zone needs at least three children.
	/// </summary>
	public List<Transform> ringTowerZones = new List<Transform>();

	public LayerMask towerLayer;

	[HideInInspector]
	public Transform ringFit;

	/// <summary>
	/// ringCurrent counts the rings landed in the current round; ringGoal is the total segment
	/// count of the towers PutRingTowers placed.
	/// </summary>
	private int ringCurrent,
				ringGoal;

	/// <summary>
	/// Base angular frequency (rad/s) and amplitude (degrees) of the companion swing in
	/// FixedUpdate.
	/// </summary>
	private float rotationSpeed = .5f;

	private int maxRotation = 25;

	private List<RIN_Tower> ringTowersList = new List<RIN_Tower>();

	/// <summary>
	/// Cleared by the first reset, after which PrepareGame starts play itself instead of waiting
	/// for RunGame.
	/// </summary>
	private bool firstTime = true;

	private Transform companionTransform,
					  ring;

	private RIN_Ring rinRing;

	/// <summary>
	/// RIN_Ring raises timesIncorrect on each missed throw and AddRing clears it; ringsObtain
	/// counts good throws and becomes the coins won in Finished.
	/// </summary>
	[HideInInspector]
	public int timesIncorrect,
			   ringsObtain;

	[Header ("AUDIO")]
	public AudioSource audioSource;

	public AudioSource audioLaunchRing,
					   audioClingRing,
					   audioSuccess,
					   audioWrong,
					   audioSong;

	/// <summary>
	/// The ToString names of these enum values identify the card and option sent to ActivityManager
	/// for every throw.
	/// </summary>
	[HideInInspector]
	public enum cards
	{
		UAC_SRIN
	}

	[HideInInspector]
	public enum nameOptions
	{
		TROW
	}

	public static PK3_GME_RIN instance;

	private CompanionBehavior companionBehavior;

	VFS vfs;

	private void Awake() 
	{
		// Set first, because RIN_Ring and RIN_Tower reach the game only through instance.
		instance = this;
		
		ViewManager.instance.bannerCompanion.SetBannerWhite();
	}

	void Start()
	{
		vfs = new VFS();

		// With an asset-bundle manager present, assets are looked up in the language folder and
		// then the root; otherwise they come from the local AssetBundle folders.
		if(ABManager.GetInstance() != null)
		{
			vfs.useAB = true;
			vfs.AddLocation($"/{DataManager.lang}/");
			vfs.AddLocation($"/");
		}
		else
		{
			vfs.AddLocation("AssetBundle/PK3_GME_RIN/");
			vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
		}

		var clip = vfs.Get<AudioClip>("background_music_game_cartoon_1", true);
		audioSong.clip = clip;
		audioSong.Play();

		// Cargamos las torres y les asignamos sus características.
		GameObject[] towers = 
		{
			vfs.Get<GameObject>("ring_tower_01", true),
			vfs.Get<GameObject>("ring_tower_02", true),
			vfs.Get<GameObject>("ring_tower_03", true),
			vfs.Get<GameObject>("ring_tower_04", true),
			vfs.Get<GameObject>("ring_tower_05", true),
			vfs.Get<GameObject>("ring_tower_06", true),
			vfs.Get<GameObject>("ring_tower_07", true),
			vfs.Get<GameObject>("ring_tower_08", true),
			vfs.Get<GameObject>("ring_tower_09", true)
		};

		// Each tower is built once at a third of its size, turned 180 degrees and hidden; the list
		// keeps the order ring_tower_01 to 09, so index 0 is ring_tower_01.
		foreach(GameObject t in towers)
		{
			var ind = Instantiate(t, Vector3.zero, Quaternion.identity);
			ind.transform.localScale = Vector3.one / 3;

			ind.transform.Rotate(0,180,0);
			ind.SetActive(false);

			var rt = ind.GetComponent<RIN_Tower>();
			
			// The number particle is parented under numberTransform, which RIN_Tower.Awake filled
			// in during Instantiate.
			var tn = Instantiate(particleTowerNumber);
			tn.transform.SetParent(rt.numberTransform);
			tn.transform.localScale = Vector3.one;
			tn.transform.localPosition = new Vector3(0, 0.3f, 0);

			ringTowersList.Add(rt);

		}

		// Creamos el piso.
		var obj = vfs.Get<GameObject>("floor", true);
		var floor = Instantiate(obj);
		floor.transform.position = Vector3.zero;
		
		// Creamos los anillos de mantenimiento.
		GameObject companionContainer = new GameObject("companionContainer");
		companionContainer.transform.position = Vector3.zero;

		obj = vfs.Get<GameObject>("companion_base_rings", true);
		GameObject ringBaseComp = Instantiate(obj, Vector3.zero, Quaternion.identity);
		ringBaseComp.transform.SetParent(companionContainer.transform);

		companionTransform = ringBaseComp.transform;
		companionBehavior = companionTransform.GetComponent<CompanionBehavior>();


		// Creamos el anillo.
		obj = vfs.Get<GameObject>("ring_trow", true);
		GameObject ringtg = Instantiate(obj, Vector3.zero, Quaternion.identity);
		ringtg.transform.localScale = Vector3.one / 4;
		ring = ringtg.transform;
		
		rinRing = ring.GetComponent<RIN_Ring>();	

		// Init reads companionTransform, so the companion base must exist before the ring is set
		// up.
		rinRing.Init(companionTransform);

		// Obtenemos el prefab del anillo.
		obj = vfs.Get<GameObject>("ring_fit", true);
		// Only the prefab's transform is kept here; RIN_Ring.TargetReach instantiates a copy each
		// time a ring lands.
		ringFit = obj.transform;
		
		// Inicializamos el juego.
		ActivityManager.isGame = true;
		ActivityManager.addCoinsDirectly = true;
		ActivityManager.instance.DisplayButtonExitFirst();
		ActivityManager.instance.InitAttemps("PK3_GME_RIN");
		
		ActivityManager.activityIntelligence = "MAT";

		ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_GME_RIN");

		ViewManager.instance.bannerCompanion.PutInTop();
		ActivityManager.instance.PrepareCongratsCompanion();

		// Instructions are loaded before anything plays them; with firstTime still true,
		// PrepareGame only lays out the towers and play begins when RunGame is called.
		PrepareInstructions();
		PrepareGame();
		
		buttonPlay.gameObject.SetActive(true);

		ringsObtain = 0;
    }
 
    private void FixedUpdate() 
	{
		if(gameStatus == GAME_STATUS.Playing)
		{
			// Swings ±maxRotation degrees, faster at higher levels: at level 1 the frequency is
			// 0.5 + 0.1 = 0.6 rad/s, about one full swing every 10.5 s, and at level 3 it is 0.8
			// rad/s. RIN_Ring aims along the companion's forward, so the arrow copies this
			// rotation.
			var angulo = maxRotation * Mathf.Sin(Time.time * (rotationSpeed + (level * 0.1f)));
			companionTransform.rotation = Quaternion.Euler(0, angulo, 0);
			arrowIndicator.rotation = companionTransform.rotation;
		}
    }

    void Update()
    {
		if(gameStatus == GAME_STATUS.Playing)
		{	
			// On mobile the first touch is tested against UI, and with no touch the flag stays
			// false; elsewhere the mouse pointer is tested, so a click on a button does not throw.
			bool _isOverUI = false;

			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(Input.touchCount > 0)
					_isOverUI = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
			}
			else
			{
				_isOverUI = EventSystem.current.IsPointerOverGameObject();
			}

			// A new throw is allowed only when the ring is at rest; RIN_Ring.Trow checks
			// gameStatus again.
			if(!rinRing.isFlying && !_isOverUI && Input.GetMouseButtonDown(0))
			{
				PlayLaunchRing();
				rinRing.Trow();
			}
		}
    }

    private void ResetGame()
    {
		StartCoroutine("ResetGameDelayed");

		StartCoroutine("ResetGameDelayed");
    }

    /// <summary>
    /// Waits 1 s, slides each visible tower 4 units left, and waits 2.5 s for the slide. It then
    /// lays out the next round, which PrepareGame starts at once because firstTime is now false.
    /// </summary>
    IEnumerator ResetGameDelayed()
    {		
		yield return new WaitForSeconds(1);

		foreach(var ringtower in ringTowersList)
		{
			if(ringtower.gameObject.activeInHierarchy)
			{
				var _pos = ringtower.transform.position;
        		_pos.x -= 4;

				iTween.MoveTo(ringtower.gameObject, iTween.Hash("position", _pos, 
															    "speed", 2,
															    "easetype", "easeInOutSine"));
			}
		}

		yield return new WaitForSeconds(2.5f);

		gameStatus = GAME_STATUS.Loading;

		firstTime = false;

		PrepareGame();
    }

    private void PrepareGame()
    {		
		// Limpiamos posibles strings anteriores.
		var obs = GameObject.FindGameObjectsWithTag("Disposable");
        foreach (var ob in obs)
        {
            Destroy(ob);
        }
		
		// Situamos las torres asociadas a este nivel/fase.
		PutRingTowers();

		if(!firstTime)
		{
			StartGame();
		}

    }

	public void RunGame()
	{		
		StartCoroutine(DoRunGame());
	}

	/// <summary>
	/// Hides the play button and sets the progress bar to nine steps, one Increase per completed
	/// round (three phases in each of three levels). Play starts only after the intro clip ends,
	/// since PlayIntro has just put that clip on audioSource.
	/// </summary>
	IEnumerator DoRunGame()
	{
		PlayIntro();

		buttonPlay.gameObject.SetActive(false);
  		
  		ActivityManager.instance.bar.SetInfo(9, false);
  		
  		yield return new WaitForSeconds(audioSource.clip.length);

		StartGame();
	}

	public void StartGame()
	{
        Debug.Log(">> StartGame");

		gameStatus = GAME_STATUS.Playing;

		// Iniciamos el juego y le indicamos al actividity manager que empieze a guardar el tiempo.
        ActivityManager.instance.PlayTimer();

		// The hand hint is started only while its showed flag is false.
		if(!handHint.showed)
			StartCoroutine(handHint.ShowHandHint(1));
	}

	IEnumerator Finished()
	{
		// The number of good throws becomes the coins won, and the finish view opens 3 s later.
		ActivityManager.instance.coins.coinsWonByPlay = ringsObtain;

		yield return new WaitForSeconds(3);

		ActivityManager.instance.DisplayFinishView();
	}

	private void PutRingTowers()
	{
		// ringGoal is rebuilt as the sum of the segment counts of the towers shown. Every tower is
		// first restored, hidden and has its tweens stopped, so a slide-out still running from
		// ResetGameDelayed does not move it.
		ringGoal = 0;

		// Reiniciamos los estados de las torres.
		foreach(var rt in ringTowersList)
		{
			rt.Restore();
			rt.gameObject.SetActive(false);
			iTween.Stop(rt.gameObject);
		}

		Transform possibleZone = null,
				  towerZone = null;

		List<int> possiblesTowersId = new List<int>();
		int electedZone = 0;

		switch(level)
		{
			// 1 torre (x5 vueltas)
			case 1:
				possibleZone = ringTowerZones[0];
				towerZone = possibleZone.GetChild(Random.Range(0, possibleZone.childCount));

				// At level 1 the phase picks the tower directly: phases 1, 2 and 3 show
				// ring_tower_01, 02 and 03, each in a random child slot of zone 0.
				ringTowersList[phase-1].transform.position = towerZone.position;
				ringTowersList[phase-1].gameObject.SetActive(true);

				ringGoal = ringTowersList[phase-1].towerNumber;
			break;
			// 2 torres (x5 vueltas, x5 vueltas)
			case 2:
				// Draws two distinct tower indices from 0 to 4; GetRandomNumbers lowers them until
				// their tower numbers (index + 1) sum to at most maxTowerSumTotal. For example, 3
				// and 4 sum to 4 + 5 = 9 and stay as drawn.
				possiblesTowersId = GetRandomNumbers(0, 5, 2);
				
				// Each zone takes a child index that no earlier zone used, drawn from 0, 1 and 2.
				List<int> towerZonesIds = new List<int>() { 0, 1, 2};

				for(int i = 0; i < 2; i++)
				{
					possibleZone = ringTowerZones[i];

					electedZone = Random.Range(0, towerZonesIds.Count);
					towerZone = possibleZone.GetChild(towerZonesIds[electedZone]);
					towerZonesIds.RemoveAt(electedZone);
					
					ringTowersList[possiblesTowersId[i]].transform.position = towerZone.position;
					ringTowersList[possiblesTowersId[i]].gameObject.SetActive(true);
					
					ringGoal += ringTowersList[possiblesTowersId[i]].towerNumber;
				}

			break;
			// 3 torres (x5 vueltas, x5 vueltas, x5 vueltas)
			case 3:
				// Draws three distinct indices from 0 to 8 under the same sum limit, one per zone.
				possiblesTowersId = GetRandomNumbers(0, 9, 3);

				towerZonesIds = new List<int>() { 0, 1, 2};

				for(int i = 0; i < 3; i++)
				{
					possibleZone = ringTowerZones[i];
				
					electedZone = Random.Range(0, towerZonesIds.Count);
					towerZone = possibleZone.GetChild(towerZonesIds[electedZone]);
					towerZonesIds.RemoveAt(electedZone);
					
					ringTowersList[possiblesTowersId[i]].transform.position = towerZone.position;
					ringTowersList[possiblesTowersId[i]].gameObject.SetActive(true);
					
					ringGoal += ringTowersList[possiblesTowersId[i]].towerNumber;
				}
			break;
		}

		foreach(var rt in ringTowersList)
		{			
			if(rt.gameObject.activeInHierarchy)
			{
				// MoveFrom starts each shown tower at x = 4 and slides it back, at speed 2, to the
				// position just set.
				var _pos = rt.transform.position;
        		_pos.x = 4;
				iTween.MoveFrom(rt.gameObject, iTween.Hash("position", _pos, 
														   "speed", 2,
														   "easetype", "easeInOutSine"));
			}
		}
	}

	public void AddRing()
	{
		// Called by RIN_Tower for each ring that enters a tower. Random.Range(0, 100) > 70 holds
		// for 71 to 99, so about 29% of rings get a congratulation.
		ringCurrent++;

		if(UnityEngine.Random.Range(0, 100) > 70)
			PlayCongratsSound();
		
		Debug.Log(">> AddRing " + level + " " + phase);

		// Si el anillo es recibido correctamente reiniciamos los incorrectos.
		timesIncorrect = 0;

		// Reaching ringGoal ends the round: phase goes from 1 to 3, then level advances with phase
		// back at 1, so level 1, phase 3 leads to level 2, phase 1. After level 3, phase 3 the
		// game is over, nine rounds in all.
		if(ringCurrent >= ringGoal)
		{			
			companionBehavior.Celebrate();
			// Returns the companion to idle 4 s after the celebration.
			StartCoroutine(SetIdleAnimation());

			audioSuccess.Play();

			timesIncorrect = 0;
			
			// Completada la torre aumentamos los anillos de mantenimiento.
			Debug.Log(" - Tower Completed");
			
			ringCurrent = 0;

			ActivityManager.instance.bar.Increase();

			if(phase < 3)
			{
				phase ++;

				ResetGame();
			}
			else
			{
				// No nos quedan más torres en este nivel.
				phase = 1;

				Debug.Log(" - Finish level " + level);

				if(level < 3)
				{
					Debug.Log("CONTINUE");
					level ++;

					ResetGame();
				}
				else
				{
					companionBehavior.Celebrate();
					// Hemos finalizado el juego!		
					Debug.Log("FINISH GAME");

					gameStatus = GAME_STATUS.GameOver;

					StartCoroutine(Finished());
				}
			}
		}
	}

	IEnumerator SetIdleAnimation()
	{
		yield return new WaitForSeconds(4);
		companionBehavior.SetIdle();
	}

	/// <summary>
	/// Draws quantity distinct values from from to to-1, removing each pick from the pool. _total
	/// sums them as tower numbers (value + 1), and quantity is capped at the pool size.
	/// </summary>
	List<int> GetRandomNumbers(int from, int to, int quantity)
	{
		int _total = 0;

		// Inicializamos las posibles opciones.
		List<int> _options = new List<int>();

		for(int i = from; i < to; i++)
		{
			_options.Add(i);
		}

		// Nos cercioramos de que se nos ha proporcionado menos o la
		// misma cantidad de opciones de la que queremos.
		if(quantity > _options.Count)
			quantity = _options.Count;

		// Inicializamos la lista de elegidos.
		List<int> _chosen = new List<int>();

		// Ids de los numeros elegidos.
		for(int i = 0; i < quantity; i++)
		{
			// Buscamos un id y añadimos el valor de este a la lista.
			int _id = Random.Range(0, _options.Count);
			int _number = _options[_id];

			// Lo sumamos al total y lo guardamos.
			_total += _number + 1;

			// Eliminamos este id de entre los posibles para que no se repita.
			_options.RemoveAt(_id);

			// Añadimos el valor a la lista de elegidos.
			_chosen.Add(_number);

			Debug.Log(" +++ " + _number);
		}

		Debug.Log(" === " + _total);

		// Each pass lowers every value by 1 (not below 0, and only if the lower value is not
		// already chosen) and the total by 1 for each lowered value; e.g. 8,6
		// gives 16, then 15 and 13 after one pass... so 7,5 gives 14, then 6,4 gives 12, then 5,3
		// gives 10 and stops. Values stay distinct.
		while(_total > maxTowerSumTotal)
		{
			for(int i = 0; i < _chosen.Count; i++)
			{
				if(_chosen[i] > 0 && !_chosen.Contains(_chosen[i]-1))
				{
					_chosen[i] = _chosen[i]-1;
					_total --;
				}
			}
		}
		
		return _chosen;
	}

	private void PrepareInstructions()
	{
		// Later code picks these clips by index: 0 is the intro, 1 is try again, 2 is was close.
		instructionsCompanion = new List<AudioClip>();

		AudioClip clip = vfs.Get<AudioClip>("companion_intro_help_me_fit_rings", true);
		instructionsCompanion.Add(clip);
		
		clip = vfs.Get<AudioClip>("companion_try_again", true);
		instructionsCompanion.Add(clip);

		clip = vfs.Get<AudioClip>("companion_oh_was_close", true);
		instructionsCompanion.Add(clip);
	}

	public void PlayIntro()
	{		
		audioSource.clip = instructionsCompanion[0];
		audioSource.Play();
		
		// The banner text uses the same key as the intro clip and stays up for the clip's length.
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities("companion_intro_help_me_fit_rings"));
		ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length, false);
	}

	public void PlayOhWasClose()
	{
		audioSource.clip = instructionsCompanion[2];
		audioSource.Play();
	}

	public void PlayTryAgain()
	{
		audioSource.clip = instructionsCompanion[1];
		audioSource.Play();
	}

	public void PlayLaunchRing()
	{
		audioLaunchRing.Play();
	}

	public void PlayClingRing()
	{
		audioClingRing.Play();
	}

	public void PlayCongratsSound()
	{
		// After NextCongrat, the clip on audioCompanion is played, its name is used as the text
		// key, and the banner stays up for its length.
		ActivityManager.instance.NextCongrat();

		ActivityManager.instance.audioCompanion.Play();
		
		ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage(ActivityManager.instance.audioCompanion.clip.length, false);
	}
}
