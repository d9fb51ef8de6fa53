/*
 * Runs a listening quiz in two modes chosen by musicalStudyCaseType: name a genre from a music
 * sample, or pick a disc whose tone matches a spoken low or high prompt. Start loads assets
 * through a VFS, builds the DJ table, sets mode-specific clip names, and shuffles and trims the
 * round list; PlayIntro then hands off to SetNewOption. Each round runs PlayNewOptionSound, then
 * CreateButtonOptions, which spawns draggable discs wired to onCorrectAnswer or onWrongAnswer. A
 * correct drop records the attempt, raises difficulty, celebrates and calls SetNewOption again. A
 * wrong drop only records the attempt and leaves the discs in play.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class K5_LML_DJG : LearningActivity {

	/// <summary>
	/// Names used as card ids in TONE mode through ToString(): UAC_RSAGU records high-tone answers,
	/// UAC_RSGRA low-tone ones.
	/// </summary>
	public enum cards { 
        UAC_RSGRA,
		UAC_RSAGU
    }

	private static string WIN_LANDS= "L4";

	/// <summary>
	/// Selects GENRE or TONE, and is read in Start, during option preparation, each round and when
	/// scoring, so it must be set before Start runs.
	/// </summary>
	public MusicalStudyCaseType musicalStudyCaseType;

	/// <summary>
	/// These strings stay unset until SetValuesAccordingToMusicStudyType fills them in Start;
	/// QUESTION_2_CLIP is assigned only in TONE mode.
	/// </summary>
	private string INFO_INTELLIGENCE_SIMULATE;
	private string INTRO_CLIP;
	private string QUESTION_1_CLIP;
	private string QUESTION_2_CLIP;

	/// <summary>
	/// Indices into instructionsCompanion, matching the order in which PrepareInstructions adds the
	/// intro, question 1 and question 2.
	/// </summary>
	private static int INTRO_CLIP_INDEX = 0,
					   QUESTION_1_CLIP_INDEX = 1,
					   QUESTION_2_CLIP_INDEX = 2;

	public AnimateCamera animateCamera;
	private static Vector3 CAMERA_POS_1 = new Vector3(0, 1.62f, -5.4f),
						   CAMERA_POS_2 = new Vector3(0, 1.62f, -6.17f),
						   CAMERA_POS_3 = new Vector3(0, 1.62f, -13.7f);


	/// <summary>
	/// Number of rounds; PrepareOptionsToPlay clamps it to the pool size, so 6 keeps 6 of the 8
	/// genres or 6 of the 10 tone options.
	/// </summary>
	public int musicGenresToPlay=6;
	/// <summary>
	/// Seconds of genre music played before the discs appear in GENRE mode.
	/// </summary>
	private static int MUSIC_GENRE_SAMPLE_TIME = 7;
	/// <summary>
	/// Seconds each newly spawned disc plays its preview before the next disc is created.
	/// </summary>
	private static int BUTTON_SHOW_DURATION = 3;

	/// <summary>
	/// Assigned in Start and handed to each disc; a disc gets only one of the two, depending on
	/// whether it counts as correct.
	/// </summary>
	public System.Action onCorrectAnswer,
					     onWrongAnswer;

	public Transform world;
	private Transform leftDiscPosition,
					  rightDiscPosition;

	/// <summary>
	/// Round pool for GENRE mode. Here speed scales the companion and fan animations while the
	/// genre plays, so jazz at 0.5 animates at half speed.
	/// </summary>
	List<MusicGenreOption> options = new List<MusicGenreOption> {
		new MusicGenreOption( 
		genreNameId: "electronic", 
		nameClipPath: "electronic", 
		clipPath: "electronic",
		iconPath: "icon_disc_music_genre_electronic_dj",
		achievementID: "UAC_RGEL", 
		complementsWithMusicWord: false,
		speed: 1.25f,
		MusicalTone.High),

		
		new MusicGenreOption( 
		genreNameId: "jazz", 
		nameClipPath: "jazz",
		clipPath: "jazz",
		iconPath: "icon_disc_music_genre_jazz_trumpet",
		achievementID: "UAC_RGJA", 
		complementsWithMusicWord: false,
		speed: 0.5f,
		MusicalTone.Low),


		new MusicGenreOption(
		genreNameId: "rock",
		nameClipPath: "rock",
		clipPath: "rock",
		iconPath: "icon_disc_music_genre_rock_thumbsup",
		achievementID: "UAC_RGRO", 
		complementsWithMusicWord: false,
		speed: 1f,
		MusicalTone.High),


		new MusicGenreOption(
		genreNameId: "tango",
		nameClipPath: "tango",
		clipPath: "tango",
		iconPath: "icon_disc_music_genre_tango_shoe",
		achievementID: "UAC_RGTA", 
		complementsWithMusicWord: false,
		speed: 1f,
		MusicalTone.Low),


		new MusicGenreOption( 
		genreNameId: "samba", 
		nameClipPath: "samba",
		clipPath: "samba",
		iconPath: "icon_disc_music_genre_samba_drum",
		achievementID: "UAC_RGSA", 
		complementsWithMusicWord: false,
		speed: 1.5f,
		MusicalTone.High),
		

		new MusicGenreOption(
		genreNameId: "classical",
		nameClipPath: "classical",
		clipPath: "classical",
		iconPath: "icon_disc_music_genre_classic_violin",
		achievementID: "UAC_RGCLA", 
		complementsWithMusicWord: false,
		speed: 0.8f,
		MusicalTone.Low),


		new MusicGenreOption(
		genreNameId: "pop",
		nameClipPath: "pop",
		clipPath: "pop",
		iconPath: "icon_disc_music_genre_pop_rainbow",
		achievementID: "UAC_RGPOP", 
		complementsWithMusicWord: false,
		speed: 1f,
		MusicalTone.High),


		new MusicGenreOption(
		genreNameId: "rockandroll",
		nameClipPath: "rockandroll",
		clipPath: "rockandroll",
		iconPath: "icon_disc_music_genre_rockandroll_guitar_electric",
		achievementID: "UAC_RGRAR", 
		complementsWithMusicWord: false,
		speed: 1.35f,
		MusicalTone.High),

	};
	
	/// <summary>
	/// Distractor pool for GENRE mode; none of these objects are in options, so a distractor can
	/// never be the correct disc.
	/// </summary>
	List<MusicGenreOption> fakeOptions = new List<MusicGenreOption> {
		new MusicGenreOption("joropo", "joropo", "joropo", "icon_disc_music_genre_joropo_hat", "UAC_RGJO", false, 1.5f, MusicalTone.High),

		new MusicGenreOption("hiphop", "hiphop", "hiphop", "icon_disc_music_genre_hiphop_radio", "UAC_RGHIP", false, 1f, MusicalTone.Low),
		
		new MusicGenreOption("rockmetal", "rockmetal", "rockmetal", "icon_disc_music_genre_rock_metal_lighting", "UAC_RGRCM", false, 1f, MusicalTone.High),

		new MusicGenreOption("relaxation", "relaxation", "relaxation", "icon_disc_music_genre_relaxation_leave", "UAC_RGREL", false, 0.8f, MusicalTone.Low),

		new MusicGenreOption("soul", "soul", "soul", "icon_disc_music_genre_soul_afro_lens", "UAC_RGSOU", false, 1, MusicalTone.Low),

		new MusicGenreOption("folk", "folk", "folk", "icon_disc_music_genre_folk_maracas", "UAC_FLOF", false, 1, MusicalTone.High),
	};

	/// <summary>
	/// Pool for TONE mode, which PrepareOptionsToPlay turns into both the round list and the
	/// distractor pool. Its tones are set independently of the genre list; electronic, for example,
	/// is Low here but High in options.
	/// </summary>
	List<MusicGenreOption> toneOptions = new List<MusicGenreOption> {
		new MusicGenreOption("electronic", "electronic", "electronic", "icon_disc_music_genre_electronic_dj", "UAC_RGEL", false, 1.25f, MusicalTone.Low),

		new MusicGenreOption("samba", "samba", "samba", "icon_disc_music_genre_samba_drum", "UAC_RGSA", false, 1.5f, MusicalTone.Low),

		new MusicGenreOption("pop", "pop", "pop", "icon_disc_music_genre_pop_rainbow", "UAC_RGPOP", false, 1f, MusicalTone.Low),

		new MusicGenreOption("folk", "folk", "folk", "icon_disc_music_genre_folk_maracas", "UAC_FLOF", false, 1f, MusicalTone.Low),

		new MusicGenreOption("relaxation", "relaxation", "relaxation", "icon_disc_music_genre_relaxation_leave", "UAC_RGREL", false, 0.8f, MusicalTone.Low),
		
		new MusicGenreOption("rockandroll", "rockandroll", "rockandroll", "icon_disc_music_genre_rockandroll_guitar_electric", "UAC_RGRAR", false, 1.35f, MusicalTone.High),

		new MusicGenreOption("classical", "classical", "classical", "icon_disc_music_genre_classic_violin", "UAC_RGCLA", false, 0.8f, MusicalTone.High),

		new MusicGenreOption("jazz", "jazz", "jazz", "icon_disc_music_genre_jazz_trumpet", "UAC_RGJA", false, 0.5f, MusicalTone.High),

		new MusicGenreOption("joropo", "joropo", "joropo", "icon_disc_music_genre_joropo_hat", "UAC_RGJO", false, 1.5f, MusicalTone.High),

		new MusicGenreOption("hiphop", "hiphop", "hiphop", "icon_disc_music_genre_hiphop_radio", "UAC_RGHIP", false, 1f, MusicalTone.High),
	};

	//	MUSIC VARIABLES
	public MusicGenreOption currentOption;
	
	[Header("Companion & Fans")]
	public CompanionBehavior companionBehavior;
	public CompanionFixedAnimation[] fans;
	
	[Header("AUDIO")]
	public MusicPlayer musicPlayer;

	/// <summary>
	/// Discs of the current round in spawn order; CleanEnvironment destroys them and CorrectAnswer
	/// disables their drag.
	/// </summary>
	DragDiscToDJMixer[] allButtonsOptionsDragScr;
	[Header("UI")]
	public BarMessageCompanion barMessageCompanion;

	[Header("DJ MIXER")]
	private Material[] discMaterials;
	public  DJMixerLight[] lights;
	public Transform optionsButtonsContainer;
	public GameObject optionButtonReference;
	/// <summary>
	/// Index into optionsByDifficult, raised by one per correct answer up to the last layout.
	/// </summary>
	int difficult = 0;
	/// <summary>
	/// Upward shift, in UI units, applied to both offsets of the lower-row discs in layouts with
	/// more than three buttons.
	/// </summary>
	float buttonsOffsetFix = 10;
	/// <summary>
	/// Each layout entry is an [anchorMin, anchorMax] pair in normalized container space. Two
	/// buttons sit side by side with a centred gap, three share one full-height row, and five form
	/// a top row of three above a centred row of two. optionsByDifficult orders them as 2, 2, 3, 3,
	/// 5, 5 buttons, so the disc count grows after every two correct answers.
	/// </summary>
	private static Vector2[][] twoButtons = new Vector2[][] {
		new Vector2[] { new Vector2(.15f, 0), new Vector2(.475f, 1) },

		new Vector2[] { new Vector2(.525f, 0), new Vector2(.85f, 1) },
	};

	private static Vector2[][] threeButtons = new Vector2[][] {
		new Vector2[] { new Vector2(0, 0), new Vector2(.3f , 1) },
	
		new Vector2[] { new Vector2(.35f, 0), new Vector2(.65f, 1) },
	
		new Vector2[] { new Vector2(.7f, 0), new Vector2(1, 1) },
	};

	private static Vector2[][] fiveButtons = new Vector2[][] {
		new Vector2[] { new Vector2(0, .525f), new Vector2(.3f , 1) },
	
		new Vector2[] { new Vector2(.35f, .525f), new Vector2(.65f, 1) },
	
		new Vector2[] { new Vector2(.7f, .525f), new Vector2(1, 1) },

		new Vector2[] { new Vector2(.175f, 0), new Vector2(.475f, .475f) },

		new Vector2[] { new Vector2(.525f, 0), new Vector2(.825f, .475f) },
	};

	// NOTE: Setting array levels
	// The reference to two buttons it will be duplicated
	// in order to provide more attempts to the player in every option of array level
	Vector2[][][] optionsByDifficult = new Vector2[][][] { twoButtons, twoButtons, threeButtons, threeButtons, fiveButtons, fiveButtons };

	/// <summary>
	/// Shared statics read by MusicGenreOption.GetToneNameClip; they stay null until Start loads
	/// them.
	/// </summary>
	public static AudioClip audioAgudo;
	public static AudioClip audioGrave;

	public VFS vfs;

	protected override void Awake() {
		base.Awake();

		ViewManager.instance.bannerCompanion.SetBannerWhite();
	}

	protected override void Start () {
		base.Start();

		// When an asset-bundle manager exists, assets come from bundles, with the language folder
		// added before the root. Otherwise they come from local AssetBundle folders, three of
		// which are per language.
		vfs = new VFS();
		if( ABManager.GetInstance() != null )
		{
			vfs.useAB = true;
			vfs.AddLocation("/"+DataManager.lang+"/");
			vfs.AddLocation("/");
		}else{
			vfs.AddLocation("AssetBundle/K5_LML_DJG/");
			vfs.AddLocation("AssetBundle/Models/Disc Jokey/");
			vfs.AddLocation("AssetBundle/UI/Music Genres/");
			vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/"+DataManager.lang+"/");
			vfs.AddLocation("AssetBundle/Music Genres/Tones/"+DataManager.lang+"/");
			vfs.AddLocation("AssetBundle/Music Genres/Names/"+DataManager.lang+"/");
		}

		// The table model depends on the mode. Its two disc plates are found by path and later
		// handed to every disc; Find yields null if the model lacks that path.
		string asset = musicalStudyCaseType.Equals(MusicalStudyCaseType.GENRE)? "music_dj_table" : "music_dj_table2";
		var go = GameObject.Instantiate( vfs.Get<GameObject>(asset), new Vector3(0,-0.1159782f,-1.1f),Quaternion.Euler(0,-180,0), world);
		leftDiscPosition = go.transform.Find("disc_plate/LEFT_DISC_PLATE");
		rightDiscPosition = go.transform.Find("disc_plate/RIGHT_DISC_PLATE");
		
		// Three disc looks, reshuffled each round; CreateButtonOptions picks one at random for
		// each disc.
		discMaterials = new Material[3];
		discMaterials[0] = vfs.Get<Material>("music_dj_disc_black");
		discMaterials[1] = vfs.Get<Material>("music_dj_disc_gold");
		discMaterials[2] = vfs.Get<Material>("music_dj_disc_plate");

		audioAgudo = vfs.Get<AudioClip>("acute");
		audioGrave = vfs.Get<AudioClip>("grave");

		// The order matters here. Clip names and the simulation id must be set before they are
		// loaded below, and options must be trimmed before the bar is sized from options.Count.
		SetValuesAccordingToMusicStudyType();
		PrepareOptionsToPlay();

		ActivityManager.instance.bar.SetInfo(options.Count, lost:false);

		ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE);
		ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE);

		PrepareInstructions();

		ActivityManager.instance.PrepareCongratsCompanion();

		// PlayIntro runs only up to its first wait here, so the callbacks set below exist before
		// any disc is created.
		StartCoroutine(PlayIntro());

		//METHODS TO BACK
		onCorrectAnswer = () => { CorrectAnswer(); };
		onWrongAnswer = () => { WrongAnswer(); };

		ActivityManager.instance.PlayTimer();
	}

	private void SetValuesAccordingToMusicStudyType()
	{
		switch (musicalStudyCaseType)
		{
			case MusicalStudyCaseType.GENRE:
				INFO_INTELLIGENCE_SIMULATE = "K5_LML_DJG1";
				INTRO_CLIP = "companion_intro_help_me_recognize_musical_genres";
				QUESTION_1_CLIP = "companion_what_musical_genre"; //Q
				break;

			case MusicalStudyCaseType.TONE:
				INFO_INTELLIGENCE_SIMULATE = "K5_LML_DJG2";
				INTRO_CLIP = "companion_intro_help_me_recognize_music_tone";
				QUESTION_1_CLIP = "companion_choose_grave_sound"; //Q
				QUESTION_2_CLIP = "companion_choose_acute_sound"; //Q
				break;
		}
	}

	/// <summary>
	/// Shuffles the round pool and keeps its first musicGenresToPlay entries. In TONE mode,
	/// options, fakeOptions and toneOptions first all point to one list, so the shuffle also
	/// reorders the distractor pool. Take(...).ToList() then gives options its own trimmed copy,
	/// while fakeOptions keeps the full list.
	/// </summary>
	public void PrepareOptionsToPlay()
	{
		Debug.Log(">> PrepareOptionToDisplay()");
		if (musicalStudyCaseType == MusicalStudyCaseType.TONE)
		{
			options = fakeOptions = toneOptions;
		}

		// ALEATORY
		ActivityManager.DisorderOptions(options);

		if (musicGenresToPlay > options.Count)	musicGenresToPlay = options.Count;
	    options = options.Take(musicGenresToPlay).ToList();
	}

	/// <summary>
	/// Starts the next round unless the bar reports finished, in which case it shows the finish
	/// view instead. indexOpt advances once per round shown. This runs only after the intro and
	/// after a correct answer, so a round ends only on a correct drop.
	/// </summary>
	public void SetNewOption()
	{
		if( !ActivityManager.instance.bar.Finish() )
		{
			// Destroys the previous round's discs before new ones are created.
			CleanEnvironment();
			currentOption = options[indexOpt];
			StartCoroutine(PlayNewOptionSound());
		}

		if (ActivityManager.instance.bar.Finish())
	    {
	        Debug.Log("FINISH ACTIVITY");
	        ActivityManager.instance.DisplayFinishView();
	    }
	    else
	    {
	        Debug.Log("CONTINUE");
		    indexOpt++;
	    }
	}

	/// <summary>
	/// Fills instructionsCompanion in the order the *_CLIP_INDEX constants expect.
	/// </summary>
	private void PrepareInstructions()
	{
		instructionsCompanion = new List<AudioClip>();
		var clip = vfs.Get<AudioClip>(INTRO_CLIP);
		instructionsCompanion.Add(clip);

		clip = vfs.Get<AudioClip>(QUESTION_1_CLIP);
		instructionsCompanion.Add(clip);

		clip = vfs.Get<AudioClip>(QUESTION_2_CLIP);
		instructionsCompanion.Add(clip);
	}

	/// <summary>
	/// Advances the congratulation and has the companion speak the clip that ActivityManager's
	/// audioCompanion then holds.
	/// </summary>
	public void PlayCongratsSound()
	{
		ActivityManager.instance.NextCongrat();
		companionBehavior.Say(ActivityManager.instance.audioCompanion.clip);
	}

	/// <summary>
	/// Plays the intro with its banner text and starts a camera zoom lasting the intro plus
	/// question 1 plus one second, so the move carries into the first question. The first round
	/// starts one second after the intro ends.
	/// </summary>
	IEnumerator PlayIntro()
	{
		companionBehavior.Say(instructionsCompanion[INTRO_CLIP_INDEX]);
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(INTRO_CLIP));
		ViewManager.instance.bannerCompanion.ShowMessage(0, false);
		animateCamera.ZoomTo(CAMERA_POS_2, instructionsCompanion[INTRO_CLIP_INDEX].length+instructionsCompanion[QUESTION_1_CLIP_INDEX].length + 1f);
		yield return new WaitForSeconds(instructionsCompanion[INTRO_CLIP_INDEX].length + 1f);

		SetNewOption();
	}

	/// <summary>
	/// Banner text is looked up by the clip's asset name and stays three seconds longer than the
	/// clip; the default index 1 is question 1.
	/// </summary>
	public void SetTextIntruction(int clipIndex = 1)
	{
		string msg = DataManager.instance.GetTextActivities( instructionsCompanion[clipIndex].name );
		ViewManager.instance.bannerCompanion.PutInTop();
		ViewManager.instance.bannerCompanion.SetDobleLineSize(msg);
		ViewManager.instance.bannerCompanion.ShowMessage(instructionsCompanion[clipIndex].length + 3, false);
	}

	/// <summary>
	/// In GENRE mode it asks the question, then plays MUSIC_GENRE_SAMPLE_TIME seconds of the genre.
	/// In TONE mode it asks for grave on a Low option (question 1) or acute on a High one (question
	/// 2), then waits for the clip length plus two seconds. In both modes the discs are spawned
	/// afterwards.
	/// </summary>
	IEnumerator PlayNewOptionSound()
	{
		switch (musicalStudyCaseType)
		{
			case MusicalStudyCaseType.GENRE:
				SetTextIntruction();
				companionBehavior.Say(instructionsCompanion[QUESTION_1_CLIP_INDEX]);
				yield return new WaitForSeconds(instructionsCompanion[QUESTION_1_CLIP_INDEX].length);

				PlayMusicGenreEnvironment(MUSIC_GENRE_SAMPLE_TIME);
				yield return new WaitForSeconds(MUSIC_GENRE_SAMPLE_TIME);

			break;

			case MusicalStudyCaseType.TONE:
				var clipIndex = currentOption.musicalTone.Equals(MusicalTone.Low)? QUESTION_1_CLIP_INDEX : QUESTION_2_CLIP_INDEX;
				SetTextIntruction(clipIndex);
				companionBehavior.Say(instructionsCompanion[clipIndex]);
				yield return new WaitForSeconds(instructionsCompanion[clipIndex].length + 2);

			break;
		}

		StartCoroutine(CreateButtonOptions());
	}

	/// <summary>
	/// Builds one round of discs. Slot 0 holds the correct option and the other slots distinct
	/// distractors; the set is then shuffled, laid out for the difficulty and spawned one every
	/// BUTTON_SHOW_DURATION seconds with a preview. All discs become draggable at the end.
	/// </summary>
	IEnumerator CreateButtonOptions()
	{
		// Button count comes from the layout for the current difficulty, e.g. 3 at difficult 2.
		var buttonOptions = new MusicGenreOption[optionsByDifficult[difficult].Length];

		buttonOptions[0] = currentOption;

		ActivityManager.DisorderOptions(fakeOptions);

		// RESERVAR POSICION 0 PARA LA OPCION CORRECTA
		for (int i = 1; i < buttonOptions.Length; i++)
		{
			// Redraws until the pick is not already chosen. Slot 0 is already filled, so in TONE
			// mode, where currentOption sits in the pool, it is never drawn twice. The pool must
			// hold enough other entries to fill every slot.
			MusicGenreOption fakeOption = null;
			do
			{
				fakeOption = fakeOptions[Random.Range(0, fakeOptions.Count)];
			} while(buttonOptions.Contains(fakeOption));

			buttonOptions[i] = fakeOption;
		}

		if (musicalStudyCaseType.Equals(MusicalStudyCaseType.TONE))
		{
			Debug.Log("Musical Study Case: TONE");

			Debug.Log("Current tone: " + currentOption.musicalTone);
	
			// A TONE round needs at least one disc of the other tone. If none was drawn, the last
			// slot, always a distractor because slot 0 holds the current option, is replaced with
			// an unused option of the opposite tone.
			var contrastMusicalToneOptions = buttonOptions.Where((selectedOption) => selectedOption != currentOption && !selectedOption.musicalTone.Equals(currentOption.musicalTone)).ToList();
	
			if (contrastMusicalToneOptions.Count == 0)
			{
				Debug.Log("There aren't options to contrast the current tone");
				MusicGenreOption fakeOption = null;
				do
				{
					Debug.Log("Finding an option to contrast the current tone");
					fakeOption = fakeOptions[Random.Range(0, fakeOptions.Count)];
				} while(buttonOptions.Contains(fakeOption) || fakeOption.musicalTone.Equals(currentOption.musicalTone));
	
				buttonOptions[buttonOptions.Length - 1] = fakeOption;
				Debug.Log("The contrasted tone is: " + fakeOption.genreNameId + " as "+ fakeOption.musicalTone);
				
			} else {
				Debug.Log("Constrast tone is set in the list");
			}
		}

		// Shuffles the set so the correct disc does not stay first.
		ActivityManager.DisorderOptions(buttonOptions);

		// ASIGNAR
		allButtonsOptionsDragScr = new DragDiscToDJMixer[buttonOptions.Length];

		ActivityManager.DisorderOptions<Material>(discMaterials);


		for (int i = 0; i < buttonOptions.Length; i++)
		{
			//New option
			GameObject newOption = Instantiate(optionButtonReference, Vector2.zero, Quaternion.identity, optionsButtonsContainer);
			RectTransform newOptionRectTransform = newOption.GetComponent<RectTransform>();

			newOptionRectTransform.anchorMin = optionsByDifficult[difficult][i][0];
			newOptionRectTransform.anchorMax = optionsByDifficult[difficult][i][1];

			Vector2 offsetMin, offsetMax;
			offsetMin= offsetMax = Vector2.zero;
			// Bottom-row discs of the five-button layout (indices 3 and 4) are raised by
			// buttonsOffsetFix; other layouts keep zero offsets.
			if (optionsByDifficult[difficult].Length > 3)
			{
				if (i >= 3)
				{
					offsetMin = new Vector2(0, buttonsOffsetFix);
					offsetMax = new Vector2(0, buttonsOffsetFix);
				}
			}
			newOptionRectTransform.offsetMin = offsetMin;
			newOptionRectTransform.offsetMax = offsetMax;
	
			newOption.GetComponent<Image>().sprite = vfs.Get<Sprite>(buttonOptions[i].iconPath);
			newOption.SetActive(true);

			DragDiscToDJMixer dragDiscDJ = newOption.GetComponent<DragDiscToDJMixer>();

			dragDiscDJ.musicGenreOption = buttonOptions[i];

			dragDiscDJ.mainScript = this;

			// GENRE accepts only the exact current option object, while TONE accepts any disc that
			// shares its tone, so several discs can be correct. Each disc gets only the callback
			// for its own outcome.
			switch (musicalStudyCaseType)
			{
				case MusicalStudyCaseType.GENRE:
				if(buttonOptions[i].Equals(currentOption))
				{
					dragDiscDJ.onCorrectAnswer = onCorrectAnswer;
				}
				else
				{
					dragDiscDJ.onWrongAnswer = onWrongAnswer;
				}
				break;

				case MusicalStudyCaseType.TONE:
				if(buttonOptions[i].musicalTone.Equals(currentOption.musicalTone))
				{
					dragDiscDJ.onCorrectAnswer = onCorrectAnswer;
				}
				else
				{
					dragDiscDJ.onWrongAnswer = onWrongAnswer;
				}

				break;
			}


			// ASIGNAR
			allButtonsOptionsDragScr[i] = dragDiscDJ;
			// SetButtonValues receives the array while later slots are still empty; the second
			// pass below gives every disc the completed array.
			allButtonsOptionsDragScr[i].musicStudyType = musicalStudyCaseType;
			allButtonsOptionsDragScr[i].SetButtonValues(barMessageCompanion, allButtonsOptionsDragScr);

			// ASIGNAR
			allButtonsOptionsDragScr[i].discMaterial = discMaterials[Random.Range(0, discMaterials.Length)];

			allButtonsOptionsDragScr[i].leftDiscPosition = leftDiscPosition;
			allButtonsOptionsDragScr[i].rightDiscPosition = rightDiscPosition;

			// Each disc previews its clip for BUTTON_SHOW_DURATION at volume 0.85 until the next
			// disc's preview replaces it. In GENRE mode the companion also says the genre name.
			var buttonValue = vfs.Get<AudioClip>(buttonOptions[i].clipPath);

			// ASIGNAR
			musicPlayer.PlayClipForSeconds(buttonValue, BUTTON_SHOW_DURATION, 0.85f);
			AudioClip buttonName = null;
			switch (musicalStudyCaseType)
			{
				case MusicalStudyCaseType.GENRE:
					buttonName = vfs.Get<AudioClip>(buttonOptions[i].nameClipPath);
					companionBehavior.Say(buttonName);
				break;

				case MusicalStudyCaseType.TONE: break;
			}

			yield return new WaitForSeconds(BUTTON_SHOW_DURATION);
			
		}

		// Drag is enabled only after every disc has been spawned and previewed.
		for (int j = 0; j < allButtonsOptionsDragScr.Length; j++)
		{
			allButtonsOptionsDragScr[j].SetButtonValues(barMessageCompanion, allButtonsOptionsDragScr);
			allButtonsOptionsDragScr[j].ActivateDrag();
		}

		// The drag hint is shown only if it has not been shown already.
		if(!handHint.showed) StartCoroutine(handHint.ShowHandHintDrag(1));
	}

	/// <summary>
	/// Plays the genre track from the Music folder for the given seconds at the player's starting
	/// volume, which a volume of 0 selects. It also sets the companion and every fan to the
	/// option's speed.
	/// </summary>
	public void PlayMusicGenreEnvironment(int seconds)
	{
		AudioClip genreMusic;
		genreMusic = vfs.Get<AudioClip>("Music/"+currentOption.clipPath);
		musicPlayer.PlayClipForSeconds(genreMusic, seconds, 0f);

		companionBehavior.SetAnimationsSpeed(currentOption.speed);
		for (int i = 0; i < fans.Length; i++)
		{
			fans[i].SetAnimationsSpeed(currentOption.speed);
		}
	}

	/// <summary>
	/// Raises difficulty, capped at the last layout, so the next round may have more discs, and
	/// disables every disc so no further drop counts.
	/// </summary>
	void CorrectAnswer()
	{
		StartCoroutine(AnimateCorrectAnswer());
		if (difficult < optionsByDifficult.Length - 1) difficult++;

		for (int j = 0; j < allButtonsOptionsDragScr.Length; j++)
		{
			allButtonsOptionsDragScr[j].DeactivateDrag();
		}
	}

	/// <summary>
	/// Records a success in the card and attempts, advances the bar and celebrates. After one
	/// second each for the cheer and the congratulation, it zooms out over three seconds and plays
	/// ten seconds of the genre with lights at its speed. It then restores the view and starts the
	/// next round.
	/// </summary>
	IEnumerator AnimateCorrectAnswer()
	{
		Debug.Log(" - CORRECT");

		handHint.HideHand();

		//INTELLIGENSE SIMULATORS
		switch (musicalStudyCaseType)
		{
			case MusicalStudyCaseType.GENRE:
				ActivityManager.instance.SetOptionInCard(true, currentOption.achievementID, currentOption.genreNameId, false);
				ActivityManager.instance.AddAttempt(currentOption.achievementID, currentOption.genreNameId, true);
			break;

			case MusicalStudyCaseType.TONE:
	
				// TONE mode records under the card for the tone, not under the option's own
				// achievement id.
				if(currentOption.musicalTone == MusicalTone.High)
				{
					ActivityManager.instance.SetOptionInCard(true, cards.UAC_RSAGU.ToString(), currentOption.genreNameId, false);
					ActivityManager.instance.AddAttempt(cards.UAC_RSAGU.ToString(), currentOption.genreNameId, true);
				}else{
					ActivityManager.instance.SetOptionInCard(true, cards.UAC_RSGRA.ToString(), currentOption.genreNameId, false);
					ActivityManager.instance.AddAttempt(cards.UAC_RSGRA.ToString(), currentOption.genreNameId, true);
				}

				break;
		}
		ActivityManager.instance.bar.Increase();
		
		barMessageCompanion.ShowCheckmark();

		//SOUNDSFXEFFECT
		AudioManager.instance.PlaySuccessSound();

		//CELEBRATE & SPEAK
		companionBehavior.Celebrate();
		yield return new WaitForSeconds(1f);

		PlayCongratsSound();
		yield return new WaitForSeconds(1f);
		//PLAY SAMPLE GENRE SOUND
		animateCamera.ZoomTo(CAMERA_POS_3, 3f);

		PlayMusicGenreEnvironment(10);
		TurnOnLights(currentOption.speed);

		yield return new WaitForSeconds(10);
		TurnOffLights();

		barMessageCompanion.Hide();

		animateCamera.ZoomTo(CAMERA_POS_2, 1f);

		//SPEAK NEW OPTION
		companionBehavior.SetIdle();
		// SetNewOption destroys this round's discs, including the one just dropped.
		SetNewOption();

		yield return null;
	}

	void WrongAnswer()
	{
		StartCoroutine(AnimateWrongAnswer());
	}

	/// <summary>
	/// Records a failed attempt under the same card a success would use, re-enables the hint and
	/// plays the wrong sound. The discs stay active, so the player can try again.
	/// </summary>
	IEnumerator AnimateWrongAnswer()
	{
		Debug.Log( " - WRONG" );

		//INTELLIGENSE SIMULATORS
		switch (musicalStudyCaseType)
		{
			case MusicalStudyCaseType.GENRE:
				ActivityManager.instance.SetOptionInCard(false, currentOption.achievementID, currentOption.genreNameId, false);
				ActivityManager.instance.AddAttempt(currentOption.achievementID, currentOption.genreNameId, false);
			break;

			case MusicalStudyCaseType.TONE:
	
				if(currentOption.musicalTone == MusicalTone.High)
				{
					ActivityManager.instance.SetOptionInCard(false, cards.UAC_RSAGU.ToString(), currentOption.genreNameId, false);
					ActivityManager.instance.AddAttempt(cards.UAC_RSAGU.ToString(), currentOption.genreNameId, false);
				}else{
					ActivityManager.instance.SetOptionInCard(false, cards.UAC_RSGRA.ToString(), currentOption.genreNameId, false);
					ActivityManager.instance.AddAttempt(cards.UAC_RSGRA.ToString(), currentOption.genreNameId, false);
				}

				break;
		}

		handHint.EnableAgainHint();

		AudioManager.instance.PlayWrongSound();
		yield return null;
	}

	void CleanEnvironment()
	{
		// Null before the first round.
		if(allButtonsOptionsDragScr != null)
		{
			for (int i = 0; i < allButtonsOptionsDragScr.Length; i++)
			{
				Destroy(allButtonsOptionsDragScr[i].gameObject);

			}
		}
	}

	/// <summary>
	/// Lights run at the option's speed during the celebration and are switched off after it.
	/// </summary>
	void TurnOnLights(float speed)
	{
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].TurnOnLight(speed);
		}
	}

	void TurnOffLights()
	{
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].TurnOffLight();
		}
	}
}

/// <summary>
/// Data for one disc: text id, clip and icon asset names, achievement id, animation speed and tone.
/// No Equals override is shown, so comparisons elsewhere match by reference.
/// </summary>
public class MusicGenreOption
{
	public string genreNameId, nameClipPath, clipPath, iconPath, achievementID;
	public bool complementsWithMusicWord;
	public float speed;

	public MusicalTone musicalTone;

	public MusicGenreOption(string genreNameId, string nameClipPath, string clipPath, string iconPath, string achievementID, bool complementsWithMusicWord, float speed, MusicalTone musicalTone)
	{
		this.genreNameId = genreNameId;
		this.nameClipPath = nameClipPath;
		this.clipPath = clipPath;
		this.iconPath = iconPath;
		this.achievementID = achievementID;
		this.complementsWithMusicWord = complementsWithMusicWord;
		this.speed = speed;
		this.musicalTone = musicalTone;
	}

	/// <summary>
	/// Returns the shared acute or grave clip for the tone; it is null until K5_LML_DJG.Start has
	/// loaded them.
	/// </summary>
	public AudioClip GetToneNameClip()
	{
		AudioClip clip = null;
		switch (musicalTone)
		{
			case MusicalTone.Low:
				clip = K5_LML_DJG.audioGrave;
				break;

			case MusicalTone.High:
				clip = K5_LML_DJG.audioAgudo;
			break;
		}

		return clip;
	}

	/// <summary>
	/// Returns the text key for the tone.
	/// </summary>
	public string GetToneName()
	{
		string name = "";
		switch (musicalTone)
		{
			case MusicalTone.Low:
				name = "music_tone_low";
				break;

			case MusicalTone.High:
				name = "music_tone_high";
			break;
		}

		return name;
	}
}
