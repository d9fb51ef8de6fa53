/*
 * Runs an uppercase letter-filling activity that loads its assets through a VFS, from asset
 * bundles or from resource folders, and records a success or failure per letter. Start builds the
 * VFS, spawns six draggable elements, prepares six letters and the instruction clips, then
 * PlayIntro leads into SetNewOption. Each letter passes through PlayHelpMeFillLetter, SetLetter
 * and PlayLetter. A filled letter calls OnLetterFilled, which logs the success and advances the
 * progress bar, while Update logs a failure whenever an element is dropped in the wrong space. The
 * Next button repeats SetNewOption until the bar reports Finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PK4_LLK_DFLU : LearningActivity
{
	private List<char>[] options;
	private int level;

	public enum cards
	{
		UAC_RLU
	}

	public static char currentOption;
	public static bool readyWrong;

	//Options ES to display
	private List<char>[] optionsES = {
		new List<char> { 'A', 'B', 'C', 'D', 'E', 'F', 'G' },
		new List<char> { 'H', 'I', 'J', 'K', 'L', 'M', 'N' },
		new List<char> { 'Ñ', 'O', 'P', 'Q', 'R', 'S', 'T' },
		new List<char> { 'U', 'V', 'W', 'X', 'Y', 'Z' }
	};

	//Options EN to display
	private List<char>[] optionsEN = {
		new List<char> { 'A', 'B', 'C', 'D', 'E', 'F', 'G' },
		new List<char> { 'H', 'I', 'J', 'K', 'L', 'M', 'N' },
		new List<char> { 'O', 'P', 'Q', 'R', 'S', 'T' },
		new List<char> { 'U', 'V', 'W', 'X', 'Y', 'Z' }
	};

	[Header("DYNAMIC")]
	//The letter to fill
	public LetterToFill letterToFill;
	private FillLetterWithElementsDynamic fillLetterWithElementsDynamic;

	[Header("UI")]
	public CanvasGroup canvasGroupButtonNext;
	public CanvasGroup canvasGroupCheckmark;
	public CanvasGroup canvasGroupCheckmarkCircle;
	public AnimateScaleUpDown animCheckmark;
	public AnimateScaleUpDown animCheckmarkCircle;
	Button buttonNext;

    [Header("AUDIO")]
    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;

    [Header("World")]
	public GameObject world;
	GameObject letterToFillObj;

	public int difficult;

	public ElementsToDrag elementsToDrag;

	IEnumerator helpMeFillLetterSound;

	[Header("Elements to Fill Space")]
	public Transform[] elementsToFillSpaces;
	public Transform[] elementsShadows;
	VFS vfs;

	private List<char> optionToDisplay;

	protected override void Awake()
	{
		base.Awake();

		// In debug mode the language is replaced by the debug language, and its text file is
		// loaded before anything later reads DataManager.lang.
		if (DataManager.instance.debug)
		{
			DataManager.lang = DataManager.instance.debugLanguage;
			DataManager.instance.LoadI18NText(DataManager.NAME_FILE_I18N + DataManager.lang.ToString().ToLower());
		}

		//Set board color
		ViewManager.instance.bannerCompanion.SetBannerWhite();

		//set the UI elements
		buttonNext = canvasGroupButtonNext.GetComponent<Button>();

		//Initialize the fill letter actions:
		fillLetterWithElementsDynamic = GetComponent<FillLetterWithElementsDynamic>();
		fillLetterWithElementsDynamic.dropSpaceFullAction = () => {
			//Whrite here the information when there is a letter dropped at the space
			PlaySpaceFullSound();
		};
	}

	/// <summary>
	/// Fills the drag slots. The five materials go through DisorderOptions and the brush is
	/// appended afterwards, so it lands in the sixth slot. elementsToFillSpaces and elementsShadows
	/// need at least six entries, and vfs must already exist, which is why Start calls this after
	/// building it.
	/// </summary>
	private void CreateElementsToFillLetters()
	{
		List<string> elements = new List<string>();

		///MATERIAL SECOND WORLD USE [LLK_RLU, LLK_DFLU]
		elements.Add("letter_element_seed_1");
		elements.Add("letter_element_seed_2");
		elements.Add("letter_element_stick");
		elements.Add("letter_element_seed_3");
		elements.Add("letter_element_leaf");

		ActivityManager.DisorderOptions(elements);

		//Extra elements to drag
		elements.Add("letter_element_brush");

		for (int i = 0; i < elements.Count; i++)
		{
			// Each element is parented to its slot and zeroed in local position and rotation so it
			// sits exactly on that slot.
			GameObject elementObj = Instantiate(vfs.Get<GameObject>(elements[i]), elementsToFillSpaces[i]);
			elementObj.transform.localPosition = Vector3.zero;
			elementObj.transform.localRotation = Quaternion.identity;
			DragToFillLetter dragToFillLetter = elementObj.GetComponent<DragToFillLetter>();
			// Links each element to the shadow with the same index and to the shared fill
			// component.
			dragToFillLetter.shadow = elementsShadows[i];
			dragToFillLetter.fillLetterWithElementsDynamic = fillLetterWithElementsDynamic;

		}
	}

	protected override void Start()
	{
		base.Start();

		// The VFS must be built before CreateElementsToFillLetters, PrepareInstructions and
		// PlayIntro, which all load through it.
		vfs = new VFS();
		// With an asset bundle manager present, lookups use the language folder and the bundle
		// root. Otherwise they use this activity's resource folder, the language's instruction
		// sounds, the element prefabs, the uppercase letter prefabs and the language's letter
		// sounds.
		if (ABManager.GetInstance() != null)
		{
			/// <summary>
			/// Loading the shared resources and between languages
			/// </summary>
			vfs.useAB = true;
			vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("/");
		}
		else
		{
			vfs.AddLocation("AssetBundle/PK4_LLK_DFLU/");
			vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("AssetBundle/Elements/Prefabs/");
			vfs.AddLocation("AssetBundle/Letters/Images Filled/Upper/Prefabs/");
			vfs.AddLocation("AssetBundle/Letters/Sounds/" + DataManager.lang.ToString() + "/");
		}

		///DYNAMIC
		CreateElementsToFillLetters();

		///UI
		ActivityManager.instance.PlayTimer();
		//Set the current option value
		currentOption = '\0'; //NULL

		//prepare options to display according to the user language
		PrepareOptionToDisplay();

		//set the data at the top bar
		ActivityManager.instance.bar.SetInfo(optionToDisplay.Count, false);
		//Set Intelligence
		ActivityManager.instance.LoadInfoIntelligenceSimulate("PK4_LLK_DFLU");
		//Set attempt
		ActivityManager.instance.InitAttemps("PK4_LLK_DFLU");

		//Prepare the UI at the start of the activity
		ShowButtonAndCheckmark(false);
		ViewManager.instance.bannerCompanion.PutInTop();
		
		buttonNext.onClick.AddListener(NextOption);

		///INSTRUCTIONS
		//Prepare all the instructions for the activity
		PrepareInstructions();
		ActivityManager.instance.PrepareCongratsCompanion();
		StartCoroutine(PlayIntro());

		FillLetterWithElementsDynamic.draggedElement = false;

		//Sound - Coins
		AudioSource audioSource = Camera.main.GetComponent<AudioSource>();
		// This audioSource is a local that shadows the field. The coin sound plays on the main
		// camera's source, leaving the activity's own source free for the intro clip.
		audioSource.clip = vfs.Get<AudioClip>("Insert-Quarter");
		audioSource.Play();
	}

	/// <summary>
	/// Same hint polling as for drags, but a wrong drop is also logged as a failure on the UAC_RLU
	/// card and, once a letter is chosen, as a failed attempt. Both flags are cleared so each event
	/// counts once.
	/// </summary>
	public void Update()
	{
		if (FillLetterWithElementsDynamic.draggedElement)
		{
			handHint.HideHand();
			FillLetterWithElementsDynamic.draggedElement = false;
		}

		if (DragToFillLetter.droppedWrongSpace)
		{
			DragToFillLetter.droppedWrongSpace = false;
			handHint.EnableAgainHint();


			//#INTELLIGENCE
			ActivityManager.instance.SetOptionInCard(false, cards.UAC_RLU.ToString(), OptionSlug(), true);

			// Start sets currentOption to '\0' and SetNewOption replaces it, so no attempt is
			// recorded before the first letter. The attempt key joins the card name and the slug;
			// for example, 'A' gives "UAC_RLUA".
			if (!currentOption.Equals('\0'))
			{
				ActivityManager.instance.AddAttempt(cards.UAC_RLU.ToString() + OptionSlug(), OptionSlug(), false);
			}
		}
	}

	public void PrepareOptionToDisplay()
	{
		Debug.Log(">> PrepareOptionToDisplay()");
		switch (DataManager.lang)
		{
			case DataManager.LANGUAGE.ES:
				Debug.Log("Options lang: ES");
				options = optionsES;
				break;
			case DataManager.LANGUAGE.EN:
				Debug.Log("Options lang: EN");
				options = optionsEN;
				break;
			default:
				Debug.Log("Options lang: DEFAULT EN");
				options = optionsEN;
				break;
		}

		optionToDisplay = new List<char>();

		for (int i = 0; i < options.Length; i++)
		{
			Debug.Log(" = Lv " + (i + 1));

			ActivityManager.DisorderOptions(options[i]);

			// Per-level counts come from OPTIONS_BY_LVL, declared at the end of the class: 2, 2, 1
			// and 1, so four groups give 6 letters. That array needs at least as many entries as
			// there are groups. As a field initializer, it is already set when Start runs.
			optionToDisplay.AddRange(options[i].Take(OPTIONS_BY_LVL[i]));

			for (int j = 0; j < OPTIONS_BY_LVL[i]; j++)
			{
				Debug.Log(" - Added " + options[i][j] + " in Lv " + (i + 1));
			}
		}
	}

	/// <summary>
	/// Picks the next letter or ends the activity; indexOpt is read and then advanced. The bar only
	/// grows in OnLetterFilled, so the call after the last filled letter skips the first block and
	/// shows the finish view. The timer is started only in Start, not per letter.
	/// </summary>
	public void SetNewOption()
	{
		if (!ActivityManager.instance.bar.Finish())
		{
			if (indexOpt == 2)
			{
				elementsToDrag.Enable6thElement();
			}

			Debug.Log("Index at instance: " + indexOpt);
			currentOption = optionToDisplay[indexOpt];
			readyWrong = false;

			// Stops the previous instruction coroutine so an older one cannot go on to spawn a
			// second letter.
			if (helpMeFillLetterSound != null) StopCoroutine(helpMeFillLetterSound);
			helpMeFillLetterSound = PlayHelpMeFillLetter();
			StartCoroutine(helpMeFillLetterSound);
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

	void PrepareInstructions()
	{
		// Entries are read by position: 0 is the intro, 1 and 2 are the two instruction variants,
		// and 3 is space full. Each name is looked up in the VFS locations set up in Start.
		instructionsCompanion = new List<AudioClip>();

		// PlayIntro All count elements
		AudioClip audio_clip = vfs.Get<AudioClip>("companion_intro_help_me_create_fun_letters");
		instructionsCompanion.Add(audio_clip);

		//help_me_fill_letter_letter_A
		audio_clip = vfs.Get<AudioClip>("companion_help_me_fill_letter");
		instructionsCompanion.Add(audio_clip);

		//drag_materials_fill
		audio_clip = vfs.Get<AudioClip>("companion_drag_materials_fill");
		instructionsCompanion.Add(audio_clip);

		//space_full
		audio_clip = vfs.Get<AudioClip>("companion_space_full");
		instructionsCompanion.Add(audio_clip);
	}

	//This function is called by the animation letter_object_fill
	public void PlayCongratsSound()
	{
		Debug.Log("Playing congrats sound");
		ActivityManager.instance.PlayCongratsSound();
	}

	//This function is called by the DragToFillLetter when a letter is drop on the space
	public void PlaySpaceFullSound()
	{
		Debug.Log("Playing space full sound");
		audioSource.clip = instructionsCompanion[3];
		audioSource.Play();
	}

	IEnumerator PlayIntro()
	{
		//play intro sound
		audioSource.clip = instructionsCompanion[0];
		audioSource.Play();

		//Set board color
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage(0f);
		//wait to play indications to fill the letter
		yield return new WaitForSeconds(audioSource.clip.length);
		SetNewOption();
	}

	/// <summary>
	/// Puts the letter after the instruction text, except for AR, where it goes first, for example
	/// "A " followed by the instruction. It relies on result being set beforehand.
	/// </summary>
	public void SetTextIntruction()
	{
		string message = "";

		if (result == 1)
		{
			message += DataManager.instance.GetTextActivities("companion_drag_materials_fill") + " ";
		}
		else
		{
			message += DataManager.instance.GetTextActivities("companion_help_me_fill_letter") + " ";
		}

		//if the language is ar, allocate the option first
		if(DataManager.lang == DataManager.LANGUAGE.AR)
		{
			message = currentOption.ToString() + " " + message;
		}
		else
		{
			message += currentOption.ToString();
		}

		ViewManager.instance.bannerCompanion.SetDobleLineSize(message);
		ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 3f);
	}

	//Using ramdom for intructions
	private int result;
	/// <summary>
	/// Draws result as 0 or 1, since Random.Range excludes its int upper bound. A 1 picks the
	/// drag-materials text and clip 2; a 0 picks the fill-letter text and clip 1. The letter spawns
	/// only after that clip ends.
	/// </summary>
	IEnumerator PlayHelpMeFillLetter()
	{
		//Set the intruction text (provisional waiting for audio files)
		result = UnityEngine.Random.Range(0, 2);
		SetTextIntruction();
		Debug.Log("Result: " + result);
		if(result == 1)
		{
			audioSource.clip = instructionsCompanion[2];
		}
		else
		{
			audioSource.clip = instructionsCompanion[1];
		}
		audioSource.Play();

		// Removes the previous letter so it is gone before the next one is spawned.
		if (letterToFillObj != null) Destroy(letterToFillObj);
		yield return new WaitForSeconds(audioSource.clip.length);
		SetLetter();
		PlayLetter();
	}

	public void SetLetter()
	{
		string letter = currentOption.ToString();

		// 'Ñ' assets are stored under "NN"; PlayLetter and OptionSlug use the same mapping.
		if (currentOption.Equals('Ñ'))
		{
			letter = "NN";
		}

		GameObject questionLetter = vfs.Get<GameObject>(letter);
		letterToFillObj = Instantiate(questionLetter, questionLetter.transform.position, Quaternion.identity, world.transform);

		letterToFill = letterToFillObj.GetComponent<LetterToFill>();

		letterToFill.difficult = difficult;

		// Outline sprites 512 px wide or narrower are doubled in scale. For example, a 512 px
		// outline gets scale 2, while a 1024 px one keeps the prefab's scale.
		if (letterToFill.outline.sprite.rect.width <= 512)
		{
			letterToFill.outline.transform.localScale = Vector3.one * 2;
		}

		letterToFill.onEndFilling = () => {
			//Write here the Action when the user fill all letter
			OnLetterFilled();
		};

		fillLetterWithElementsDynamic.SetLetterToFill(letterToFill);
		fillLetterWithElementsDynamic.ResetLastElementRepetitions();

		//To show the drag instructions
		if (!handHint.showed)
		{
			StartCoroutine(handHint.ShowHandHintDrag(1));
		}
	}

	/// <summary>
	/// Key for the current letter in card and attempt records: 'Ñ' becomes "NN", matching its asset
	/// names, and any other letter is used as is.
	/// </summary>
	private string OptionSlug()
	{
		if (currentOption.Equals('Ñ'))
		{
			return "NN";
		}
		return currentOption.ToString();
	}

	/// <summary>
	/// Plays the success sound, logs a success on the card and, if a letter is set, a successful
	/// attempt, then shows the checkmarks. The bar increase is what later lets Finish return true.
	/// </summary>
	public void OnLetterFilled()
	{
		Debug.Log("Letter Filled");
		//Sucess 
		AudioManager.instance.PlaySuccessSound();

		//#INTELLIGENCE
		ActivityManager.instance.SetOptionInCard(true, cards.UAC_RLU.ToString(), OptionSlug(), true);

		if (!currentOption.Equals('\0'))
		{
			ActivityManager.instance.AddAttempt(cards.UAC_RLU.ToString() + OptionSlug(), OptionSlug(), true);
		}

		StartCoroutine(DisplayButtonAndCheckmark());
		ActivityManager.instance.bar.Increase();
	}

	public void PlayLetter()
	{
		string letter = currentOption.ToString();

		if (currentOption.Equals('Ñ'))
		{
			letter = "NN";
		}

		AudioClip clip = vfs.Get<AudioClip>(letter);
		audioSource.clip = clip;
		audioSource.Play();

	}

	public void NextOption()
	{
		ShowButtonAndCheckmark(false);
		SetNewOption();
	}

	public void ShowNextButton(bool show)
	{
		ViewManager.instance.ActiveCanvasGroup(canvasGroupButtonNext, show);
	}

	public void ShowCheckmarkCorrect(bool show)
	{
		ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmark, show);
	}

	public void ShowCheckmarkCircle(bool show)
	{
		ViewManager.instance.ActiveCanvasGroup(canvasGroupCheckmarkCircle, show);
	}

	public void ShowButtonAndCheckmark(bool show)
	{
		ShowNextButton(show);
		ShowCheckmarkCorrect(show);
		ShowCheckmarkCircle(show);
	}

	/// <summary>
	/// The letter sound and checkmark come first, then the congrats sound and circle 2 s later,
	/// then the Next button after another 1.5 s.
	/// </summary>
	IEnumerator DisplayButtonAndCheckmark()
	{
		PlayLetter();

		animCheckmark.SetAnimToTarget();
		ShowCheckmarkCorrect(true);
		yield return new WaitForSeconds(2f);

		PlayCongratsSound();

		animCheckmark.SetAnimToOrigin();
		animCheckmarkCircle.SetAnimToTarget();
		ShowCheckmarkCircle(true);
		yield return new WaitForSeconds(1.5f);

		ShowNextButton(true);
	}

	//OPTIONS_BY_LVL[i]
	int[] OPTIONS_BY_LVL = new int[] { 2, 2, 1, 1 };
}
