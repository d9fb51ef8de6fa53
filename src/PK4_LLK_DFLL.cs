/*
 * Runs a lowercase letter-filling activity. It picks letters for the current language, and for
 * each one plays a spoken instruction, spawns that letter's prefab and waits until dragged
 * elements fill it. Start builds the letter list and the instruction clips, then runs PlayIntro,
 * which calls SetNewOption; that starts PlayHelpMeFillLetter, which in turn calls SetLetter and
 * PlayLetter. When the letter reports it is filled, OnLetterFilled advances the progress bar and
 * shows the checkmarks and the Next button, whose click calls SetNewOption again until the bar
 * reports Finish. The static currentOption and readyWrong are reset for every letter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PK4_LLK_DFLL : LearningActivity
{
	/// <summary>
	/// Set by PrepareOptionToDisplay to optionsES or optionsEN; each entry is one level's group of
	/// letters.
	/// </summary>
	private List<char>[] options;
	private int level;

	public enum cards {
		UAC_RLU
	}

	public static char currentOption;
	public static bool readyWrong;

	//Options ES to display
	private List<char>[] optionsES = {
		new List<char> { 'a', 'b', 'c', 'd', 'e', 'f', 'g' },
		new List<char> { 'h', 'i', 'j', 'k', 'l', 'm', 'n' },
		new List<char> { 'ñ', 'o', 'p', 'q', 'r', 's', 't' },
		new List<char> { 'u', 'v', 'w', 'x', 'y', 'z' }
	};

	//Options EN to display
	private List<char>[] optionsEN = {
		new List<char> { 'a', 'b', 'c', 'd', 'e', 'f', 'g' },
		new List<char> { 'h', 'i', 'j', 'k', 'l', 'm', 'n' },
		new List<char> { 'o', 'p', 'q', 'r', 's', 't' },
		new List<char> { 'u', 'v', 'w', 'x', 'y', 'z' }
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

	/// <summary>
	/// Handle of the running PlayHelpMeFillLetter coroutine, kept so SetNewOption can stop it
	/// before starting another.
	/// </summary>
	IEnumerator helpMeFillLetterSound;

	private List<char> optionToDisplay;
	/// <summary>
	/// Letters taken from each level group; with four groups this yields 2 × 4 = 8 letters in
	/// optionToDisplay.
	/// </summary>
	private const int OPTIONS_BY_LVS = 2;
	/// <summary>
	/// Set to 0 or 1 in PlayHelpMeFillLetter; it chooses both the instruction text in
	/// SetTextIntruction and the matching clip.
	/// </summary>
	private int result;

	protected override void Awake()
	{
		base.Awake();

		//Set board color
		ViewManager.instance.bannerCompanion.SetBannerWhite();

		//set the UI elements
		buttonNext = canvasGroupButtonNext.GetComponent<Button>();

		//Initialize the fill letter actions:
		fillLetterWithElementsDynamic = GetComponent<FillLetterWithElementsDynamic>();
		// PlaySpaceFullSound reads instructionsCompanion[3], which PrepareInstructions only fills
		// during Start.
		fillLetterWithElementsDynamic.dropSpaceFullAction = () => {
			//Whrite here the information when there is a letter dropped at the space
			PlaySpaceFullSound();
		};
	}

	protected override void Start()
	{
		base.Start();

		//prepare options to display according to the user language
		PrepareOptionToDisplay();

		//set the data at the top bar
		ActivityManager.instance.bar.SetInfo(optionToDisplay.Count, false);
		//Set Intelligence
		ActivityManager.instance.LoadInfoIntelligenceSimulate("PK4_LLK_DFLL");

		//Prepare the UI at the start of the activity
		ShowButtonAndCheckmark(false);
		ViewManager.instance.bannerCompanion.PutInTop();
		
		// Each Next press hides the checkmarks and the button, then moves on through SetNewOption.
		buttonNext.onClick.AddListener(NextOption);

		//Prepare all the instructions for the activity
		PrepareInstructions();
		ActivityManager.instance.PrepareCongratsCompanion();
		// The first letter is chosen only when the intro clip has finished, at the end of
		// PlayIntro.
		StartCoroutine(PlayIntro());

		FillLetterWithElementsDynamic.draggedElement = false;

	}

	/// <summary>
	/// Polls static flags raised by the drag components and clears each one after acting on it, so
	/// every drag or wrong drop is handled once.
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

			// The group goes through DisorderOptions before Take reads it, so the two letters kept
			// per level depend on the order that call leaves; four levels give 8 letters, in level
			// order.
			optionToDisplay.AddRange(options[i].Take(OPTIONS_BY_LVS));

			for (int j = 0; j < OPTIONS_BY_LVS; j++)
			{
				Debug.Log(" - Added " + options[i][j] + " in Lv " + (i + 1));
			}
		}
	}

	/// <summary>
	/// Picks the next letter or ends the activity. indexOpt is read and then advanced, so each call
	/// uses one entry of optionToDisplay. The bar only grows in OnLetterFilled, so the call made
	/// after the last letter is filled skips the first block and shows the finish view.
	/// </summary>
	public void SetNewOption()
	{
		if (!ActivityManager.instance.bar.Finish())
		{
			ActivityManager.instance.PlayTimer();

			// Once indexOpt reaches 2, one more drag element is enabled from that letter on.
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
		// Clips are read by position elsewhere: 0 is the intro in PlayIntro, 1 and 2 are the
		// instructions in PlayHelpMeFillLetter, and 3 is space full in PlaySpaceFullSound.
		// Reordering or inserting entries shifts them.
		instructionsCompanion = new List<AudioClip>();

		// PlayIntro All count elements
		string path = "AssetBundle/Companion/Instructions/Sounds/";
		AudioClip audio_clip = (AudioClip)Resources.Load(path + DataManager.lang.ToString() + "/" + "companion_intro_help_me_create_fun_letters");
		instructionsCompanion.Add(audio_clip);

		//help_me_fill_letter_letter_A
		audio_clip = (AudioClip)Resources.Load(path + DataManager.lang.ToString() + "/" + "companion_help_me_fill_letter");
		instructionsCompanion.Add(audio_clip);

		//drag_materials_fill
		audio_clip = (AudioClip)Resources.Load(path + DataManager.lang.ToString() + "/" + "companion_drag_materials_fill");
		instructionsCompanion.Add(audio_clip);

		//space_full
		Debug.LogWarning(path + DataManager.lang.ToString() + "/" + "companion_space_full");
		audio_clip = (AudioClip)Resources.Load(path + DataManager.lang.ToString() + "/" + "companion_space_full");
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

	public void SetTextIntruction()
	{
		// The banner text is the instruction chosen by result, a space, then the current letter,
		// for example the fill instruction followed by "a". It therefore has to run after result
		// is set.
		string message = "";

		if (result == 1)
		{
			message += DataManager.instance.GetTextActivities("companion_drag_materials_fill") + " ";
		}
		else
		{
			message += DataManager.instance.GetTextActivities("companion_help_me_fill_letter") + " ";
		}

		message += currentOption.ToString();

		ViewManager.instance.bannerCompanion.SetDobleLineSize(message);
		ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 3f);
	}

	IEnumerator PlayHelpMeFillLetter()
	{
		//Set the intruction text (provisional waiting for audio files)
		result = UnityEngine.Random.Range(0, 2);
		SetTextIntruction();
		if(result == 1)
		{
			audioSource.clip = instructionsCompanion[2];
		}
		else
		{
			audioSource.clip = instructionsCompanion[1];
		}
		audioSource.Play();
		if (letterToFillObj != null) Destroy(letterToFillObj);
		yield return new WaitForSeconds(audioSource.clip.length);
		SetLetter();
		PlayLetter();
	}

	public void SetLetter()
	{
		string path = "AssetBundle/Letters/Images Filled/Lower/Prefabs/";
		string letter = currentOption.ToString();

		// The 'ñ' assets are named "nn" rather than by the letter itself; PlayLetter applies the
		// same mapping.
		if (currentOption.Equals('ñ'))
		{
			letter = "nn";
		}
		GameObject questionLetter = Resources.Load(path + letter) as GameObject;
		// Spawned under world at the prefab's own position, and kept in letterToFillObj so
		// PlayHelpMeFillLetter can destroy it later.
		letterToFillObj = Instantiate(questionLetter, questionLetter.transform.position, Quaternion.identity, world.transform);

		letterToFill = letterToFillObj.GetComponent<LetterToFill>();

		letterToFill.difficult = difficult;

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

	public void OnLetterFilled()
	{
		Debug.Log("Letter Filled");
		ActivityManager.instance.SetOptionInCard(true, cards.UAC_RLU.ToString(), currentOption.ToString(), true);
		StartCoroutine(DisplayButtonAndCheckmark());
		// This increase is what lets bar.Finish turn true after the last letter, which ends the
		// activity on the next SetNewOption.
		ActivityManager.instance.bar.Increase();
	}

	public void PlayLetter()
	{
		string path = "AssetBundle/Letters/Sounds/";
		string letter = currentOption.ToString();

		if (currentOption.Equals('ñ'))
		{
			letter = "nn";
		}
		AudioClip clip = (AudioClip)Resources.Load(path + DataManager.lang.ToString() + "/" + letter);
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
	/// then the Next button after another 1.5 s, 3.5 s after the letter was filled.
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
}
