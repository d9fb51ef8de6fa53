/*
 * Runs a counting game: a grid of 3D objects shows a number, and the child taps the card carrying
 * that number. Start sets asset locations, picks eight rounds, and loads the instruction and
 * number clips; PlayIntro then calls SetNewOption for the first round. Each round builds the card
 * grid, has MatrixObject show the objects, and asks the question. Taps go through TouchCard, and a
 * correct answer leads to SetNewOption again until the progress bar reports finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Linq;

public class PK3_MLN_SN10 : LearningActivity
{
	/// <summary>
	/// Rows and columns of the card grid for one level.
	/// </summary>
	public class Matrix{
		public int nr, nc;
		public Matrix(int nr, int nc) {
			this.nr = nr;
			this.nc = nc;
		}
	}

	public class Opt{
		public int value;//This is a number
		public int lv;//This is a level

		public Opt(int v, int l) {
			this.value = v;
			this.lv = l;
		}
	}

	enum cards {
		UAC_RNC = 0
	}

	/// <summary>
	/// One list per level. Each Opt's lv equals its list index and selects the levelsMatrix entry.
	/// Every list needs at least OPTIONS_BY_LVS entries, or PrepareOptionToDisplay never finishes.
	/// </summary>
	List<Opt>[] options = new List<Opt>[]{
		new List<Opt>{
			new Opt(1, 0),
			new Opt(2, 0),
			new Opt(3, 0),
			new Opt(4, 0)
		},
		new List<Opt>{
			new Opt(4,1),
			new Opt(5,1),
			new Opt(6,1),
			new Opt(7,1)
		},
		new List<Opt>{
			new Opt(8,2),
			new Opt(9,2),
			new Opt(10,2),
		},
		new List<Opt>{
			new Opt(1,3),
			new Opt(2,3),
			new Opt(3,3),
			new Opt(4,3),
			new Opt(5,3),
			new Opt(6,3),
			new Opt(7,3),
			new Opt(8,3),
			new Opt(9,3),
			new Opt(10,3),
		}
	};

	/// <summary>
	/// One id per round, taken in list order, so the list must hold at least as many entries as
	/// there are rounds.
	/// </summary>
	List<string> objects = new List<string>{ //object ids
		"elephant",
		"jaguar",
		"unicorn",
		"zeppelin",
		"bbask",
		"bfoot",
		"bamfo",
		"crab",
		"wolf",
		"chicken"
	};

	/// <summary>
	/// Indexed by lv. A three by three grid needs eight distractors from the nine numbers other
	/// than the answer.
	/// </summary>
	Matrix[] levelsMatrix = new Matrix[] {//Options for number
		new Matrix(1, 2),
		new Matrix(2, 2),
		new Matrix(3, 3),
		new Matrix(3, 3),
	};

	[HideInInspector]
	public int level;
	int currentOption;
	[HideInInspector]
	public string currentObject;
	int indexObject;
	int numColumns, numRows;
	public MatrixObject matrixObjects;
	GameObject[,] matrixOptions;
	static float imgSize = 0;

	[Header("SOUNDS")]
	public AudioSource audioSource;
	public AudioSource wrongSound;
	public AudioSource correctSound;
	[Header("COUNTDOWN")]
	public GameObject circularCheck;

	/// <summary>
	/// Count of boxes tapped this round. MatrixObjectCount uses it to pick clips, and SetNewOption
	/// resets it.
	/// </summary>
	public static int countChildren = 0;
	static List<Texture> textureColorsSourcesList = new List<Texture>();

	int timesIncorrect = 0;
	public Transform uiSpecialContainer;
	VFS vfs;

	List<Opt> optionToDisplay;
	const int OPTIONS_BY_LVS = 2;
	public static GameObject cardTouched;


	void Awake()
	{
		ViewManager.instance.bannerCompanion.SetBannerBlue();
	}

	// Use this for initialization
	void Start ()
	{
		// The asset bundle manager decides which set of folders is searched.
		vfs = new VFS ();
		if ((bool)ABManager.GetInstance()) {
			vfs.useAB = true;
			vfs.AddLocation("/"+DataManager.lang.ToString()+"/");
			vfs.AddLocation("/");
			vfs.AddLocation("AssetBundle/Experiences/Models/");
		} else {
			vfs.AddLocation("AssetBundle/PK3_MLN_SN10/");
			vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("AssetBundle/Numbers/Sounds/" + DataManager.lang.ToString() + "/");
			vfs.AddLocation("AssetBundle/Experiences/Models/");
		}

		createdGame = false;//Clean this variable for reuse in other activity

		// Must come before SetInfo, which takes the number of chosen rounds.
		PrepareOptionToDisplay ();
		ActivityManager.instance.bar.SetInfo (optionToDisplay.Count);
  
		ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_MLN_SN10");
  		ActivityManager.instance.InitAttemps("PK3_MLN_SN10");

		// Loaded before PlayIntro needs the intro and before any card needs a number clip.
		PrepareInstructions ();
		LoadClipsNumbers ();
		ActivityManager.instance.PrepareCongratsCompanion ();

		ViewManager.instance.SetColorsNumbersCards ();
		ViewManager.instance.bannerCompanion.PutInTop ();
		ViewManager.instance.bannerCompanion.SetBannerBlue ();
		// Kept because SetNewOption enables it and a correct answer disables it.
		canvasRaycaster = gameObject.GetComponent<GraphicRaycaster> ();
		ActivityManager.instance.DisorderStringOptions (objects);
		ActivityManager.instance.PlayTimer ();

		StartCoroutine (PlayIntro ());
	}

	/// <summary>
	/// Sums the level list sizes, 21 for the table above.
	/// </summary>
	int CountTotalOptions ()
	{
		int total = 0;

		foreach (List<Opt> l in options)
			total += l.Count;
		return total;
	}

	/// <summary>
	/// Draws distinct random indices per level until OPTIONS_BY_LVS are found, so rounds run level
	/// by level, two per level in random order.
	/// </summary>
	public void PrepareOptionToDisplay ()
	{
		Debug.Log (">> PrepareOptionToDisplay()");
		optionToDisplay = new List<Opt> ();

		for (int i = 0; i < options.Length; i++) {
  
			Debug.Log (" = Lv " + (i + 1));
			var listRandInt = new List<int> ();
			List<Opt> l = options [i];
  
			while (listRandInt.Count < OPTIONS_BY_LVS) {
				int rand = UnityEngine.Random.Range (0, l.Count);
				if (listRandInt.Contains (rand))
					continue;
				listRandInt.Add (rand);
			}

			foreach (int n in listRandInt) {
				Debug.Log (" - Added pos: " + n + " in Lv " + (i + 1) + " Value: " + l [n].value);
				optionToDisplay.Add (l [n]);
  
			}
		}
	}

	/// <summary>
	/// The previous cards and the object grid, found by its name Matrix, are destroyed first. The
	/// correct card is placed before FillCardsInMatrix runs, so distractors only go into empty
	/// cells.
	/// </summary>
	public void SetNewOption ()
	{
		Debug.LogWarning (">> SetNewOption()");

		if (!ActivityManager.instance.bar.Finish()) {
			if (container && container.transform.childCount > 0) {
				Destroy(matrixObjects.gameObject.transform.Find("Matrix").gameObject);
				DestroyChilds (container);
			}
			canvasRaycaster.enabled = true;
			countChildren = 0;
			timesIncorrect = 0;
			currentOption = optionToDisplay[indexOpt].value;
			currentObject = objects [indexObject];
			int lv = optionToDisplay [indexOpt].lv;
			Debug.LogWarning (" = N: "+currentOption+" Obj: "+currentObject+" Lv: "+lv+" indexOpt: "+indexOpt);
			//Prepare matrix dimension
			numRows = levelsMatrix [lv].nr;
			numColumns = levelsMatrix [lv].nc;

			matrixOptions = new GameObject[numRows, numColumns];

			PutCorrectOptionInCards ();
			FillCardsInMatrix ();
			//Put the options in a container
			PutOptionsInContainer (lv);

			StartCoroutine (PutObjects ());
			StartCoroutine (PlayHowManyObject ());
  
			// Shows the hint hand only on the first level, and only if it has not been shown yet.
			if(!handHint.showed && lv==0)
				StartCoroutine(handHint.ShowHandHint(1));

		}
		//If finish activity

		if (ActivityManager.instance.bar.Finish ()) {  
			Debug.Log ("FINISH ACTIVITY");
			ActivityManager.instance.DisplayFinishView ();
		} else {
			//if continue showing other options
			Debug.Log ("CONTINUE");
			indexOpt++;
			indexObject++;
		}
	}

	public void CardOptionTouched ()
	{
		StartCoroutine (TouchCard ());
	}

	IEnumerator TouchCard ()
	{
		CardNumberObject card = PK3_MLN_SN10.cardTouched.GetComponent<CardNumberObject> ();

		// AddInfoToCard names each card by its number, so this compares the answer.
		if (PK3_MLN_SN10.cardTouched.name == currentOption.ToString ()) {

			ActivityManager.instance.SetOptionInCard (true, cards.UAC_RNC.ToString (), currentOption.ToString (), true);
			ActivityManager.instance.AddAttempt(cards.UAC_RNC.ToString () + currentOption.ToString (),currentOption.ToString (), true);

			handHint.HideHand();
			// Blocks further taps until SetNewOption enables the raycaster again.
			canvasRaycaster.enabled = false;
			card.DisplayCheckmark ();
			ActivityManager.instance.bar.Increase ();
			card.SetIsCorrect (true);
			card.PlayAnimationCardTouched ();
			correctSound.Play ();
    
			// Each sound waits for the previous clip's length, and the congratulation adds two
			// seconds before the next round.
			yield return new WaitForSeconds (correctSound.clip.length);
			card.PlayNumberCard();
			yield return new WaitForSeconds (card.audioNumber.clip.length);
			PlayCongratsSound ();
			yield return new WaitForSeconds (ActivityManager.instance.audioCompanion.clip.length + 2f);
			SetNewOption ();
		} else {

			ActivityManager.instance.SetOptionInCard (false, cards.UAC_RNC.ToString (), currentOption.ToString (), true);
			ActivityManager.instance.AddAttempt(cards.UAC_RNC.ToString () + currentOption.ToString (),currentOption.ToString (), false);

			handHint.EnableAgainHint();//When they fail the first question I must enable the hint again

			card.SetIsCorrect (false);
			card.PlayAnimationCardTouched ();
			wrongSound.Play ();    
			yield return new WaitForSeconds (wrongSound.clip.length);
			card.PlayNumberCard();
			yield return new WaitForSeconds (card.audioNumber.clip.length);
			timesIncorrect++;
    
			// Every second wrong tap resets the counter and replays the question.
			if (timesIncorrect == 2) {
				timesIncorrect = 0;
				StartCoroutine(PlayHowManyObject ());//Play the instruction
			}
		}
	}

	public GameObject GetCard ()
	{
		GameObject card = Instantiate (Resources.Load ("Prefabs/Cards 2D/NumberCard") as GameObject);
		card.AddComponent<CardNumberObject> ();
		return card;
	}

	/// <summary>
	/// Static, so values outlive this instance; Start clears createdGame so the first layout builds
	/// a new container.
	/// </summary>
	static GameObject container;
	static RectTransform conRectTransform;
	const int PERCENT_BORDER_INS = 2;
	static float borderSizeIns;
	static bool createdGame = false;

	void SetContainer ()
	{
		container = new GameObject ();
		container.name = "ImagesOptions";
		container.transform.SetParent (transform);
		container.AddComponent<RectTransform> ();
		conRectTransform = container.GetComponent<RectTransform> ();
		conRectTransform.sizeDelta = new Vector2 (DataManager.instance.height / 2f, DataManager.instance.height / 2f);
		conRectTransform.anchoredPosition = new Vector2 (0, -(DataManager.instance.height / 6.5f));
		conRectTransform.localScale = new Vector2 (1, 1);
  
		// Re-parenting puts it after the new container among this object's children, so it draws
		// above the cards.
		uiSpecialContainer.SetParent (null);
		uiSpecialContainer.SetParent (transform);
		uiSpecialContainer.localPosition = Vector3.zero;
	}

	void PutOptionsInContainer (int lv)
	{
		// 1-based level: levels 1 and 2 have two columns, and levels 3 and 4 have three.
		lv++;//real lv
		Debug.LogWarning (">> PutOptionsInContainer() "+lv);

		if (!createdGame) {
			SetContainer ();
			SetBorderSize ();
			createdGame = true;
		}

		SetImagesSize (numColumns);

		float x1, x2, x3;		
		// Three columns sit at minus one card plus border, zero, and the mirror of the first. With
		// a card of 172.8 and a border of 10.8, x is -183.6, 0 and 183.6.
		if (lv < 3) {
			x1 = -(imgSize / 2f) - (borderSizeIns / 2);
			x2 = (borderSizeIns / 2f) + (imgSize / 2);
			x3 = imgSize + borderSizeIns * 2f;
		} else {
			x1 = -(imgSize) - (borderSizeIns / 1.0f);
			x2 = 0;
			x3 = x1 * -1;
		}

		// The top row starts high enough that the rows straddle zero, and each later row steps
		// down one card plus border.
		float y;
		if (numRows == 1)
			y = 0;
		else if (numRows == 2)
			y = imgSize / 1.9f;
		else
			y = imgSize + borderSizeIns;
  
		for (int r = 0; r < numRows; r++) {
			for (int c = 0; c < numColumns; c++) {
				GameObject card = matrixOptions [r, c].gameObject;
				card.transform.SetParent (container.transform);
				if (c == 0)//First Col
					SetInPositionNumberCard (card.gameObject, x1, y);
				if (c == 1)//Second Col
					SetInPositionNumberCard (card.gameObject, x2, y);
				if (c == 2)//Third Col
					SetInPositionNumberCard (card.gameObject, x3, y);
			} //each card
			y -= imgSize + borderSizeIns;
		}
	}

	void SetBorderSize ()
	{
		// Two percent of the width, e.g. 10.8 for 540.
		borderSizeIns = (conRectTransform.rect.width * PERCENT_BORDER_INS) / 100f;
	}

	void SetImagesSize (int numColumns)
	{
		if (conRectTransform == null) {
			Debug.LogError ("Container null");
		}
  
		// Card side is the height left after borders divided by the columns. For 3 by 3 with
		// height 540: (540 - 21.6) / 3 = 172.8. For one row of 2: (540 - 10.8) / 2 = 264.6.
		if (numRows == 1) {
			float totalBorderWidth = borderSizeIns;
			imgSize = (conRectTransform.rect.height - totalBorderWidth) / (float)numColumns;
		} else {

			float totalBorderHeigt = borderSizeIns * (numRows - 1);
 
			if (numColumns == 3) {
				imgSize = (conRectTransform.rect.height - totalBorderHeigt) / numColumns;
  
			} else {
				imgSize = (conRectTransform.rect.height - totalBorderHeigt) / numColumns;
			}
		}
	}

	void SetInPositionNumberCard (GameObject obj, float x, float y)
	{
		RectTransform tran = obj.GetComponent<RectTransform> ();
		RectTransform iTran = obj.transform.Find ("ColorImageCard").GetComponent<RectTransform> ();
		iTran.sizeDelta = new Vector2 (imgSize, imgSize);
		tran.sizeDelta = new Vector2 (imgSize, imgSize);
		tran.localScale = new Vector2 (1, 1);
		tran.anchoredPosition = new Vector2 (x, y);
	}

	void PutCorrectOptionInCards ()
	{
		GameObject card = GetCard ();
		AddInfoToCard(card, currentOption);
		AddEventTriggerToCard(card);
		// The other cells stay null for FillCardsInMatrix.
		matrixOptions [UnityEngine.Random.Range (0, numRows), UnityEngine.Random.Range (0, numColumns)] = card;
	}

	void AddInfoToCard (GameObject card, int n)
	{
		GameObject imageCard = card.transform.Find ("ColorImageCard").gameObject;
		imageCard.GetComponent<RawImage> ().texture = ViewManager.instance.textureColorsCards [ViewManager.instance.GetColorNumber (""+n)];
		card.name = n.ToString();
		imageCard.transform.GetChild (0).GetComponent<Text> ().text = n.ToString ();

		//Add the audio clip to card
		CardNumberObject cardObject = card.GetComponent<CardNumberObject>();
		cardObject.audioNumber = cardObject.gameObject.GetComponent<AudioSource> ();
		if (cardObject.audioNumber) {
			// clipsNumbers[n-1] holds the clip for n only if LoadClipsNumbers found all ten,
			// because missing clips are skipped, not left as gaps.
			cardObject.audioNumber.clip = clipsNumbers [n-1];
		}else {
			Debug.LogError("Card not have audioSource");
		}

		//Add the checkmark for correct option
		cardObject.checkmark = imageCard.transform.Find("Checkmark").gameObject;
		cardObject.HideCheckmark();

		//Clean the reference
		imageCard = null;
	}

	void FillCardsInMatrix ()
	{
		List<int> listIncludes = new List<int> ();
		listIncludes.Add (currentOption);
		// Draws from 1 to 10 for each empty cell, rejecting numbers already used, so every card in
		// a round differs.
		for (int r = 0; r < numRows; r++) {
			for (int c = 0; c < numColumns; c++) {
				if (matrixOptions [r, c] == null) {
					GameObject card = GetCard ();
					int RandomNumber;
					do {
						RandomNumber = UnityEngine.Random.Range (1, 11);
					} while(listIncludes.Contains (RandomNumber));

					listIncludes.Add (RandomNumber);
					AddInfoToCard (card, RandomNumber);
					AddEventTriggerToCard (card);
					matrixOptions [r, c] = card;
				}
			}
		}
	}

	void AddEventTriggerToCard (GameObject card)
	{
		EventTrigger etTrigger = card.GetComponent<EventTrigger> ();

		// Two PointerDown entries in this order: SetCardTouched runs before CardOptionTouched
		// starts TouchCard, which reads cardTouched.
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback.AddListener ((PointerEventData) => {
			
			card.GetComponent<CardNumberObject> ().SetCardTouched ();
  
		});
		etTrigger.triggers.Add (entry);

		entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback.AddListener ((PointerEventData) => {
			CardOptionTouched ();
		});
		etTrigger.triggers.Add (entry);
	}

	public GameObject GetObject (string idObj)
	{
		// Leaves taps to the box's BoxCollider, which carries the tap handler.
		GameObject obj = Instantiate(vfs.Get<GameObject> (idObj + "/Models/" + idObj));
		Collider col = obj.GetComponent<Collider> ();
		if (col)
			col.enabled = false;
		return obj;
	}

	IEnumerator PutObjects ()
	{ 
		// Must be set before GetBoxes reads it.
		matrixObjects.number = currentOption;
		matrixObjects.GetBoxes ();
		yield return new WaitForSeconds (0);
	}

	void PrepareInstructions ()
	{
		// Index 0 is the intro and index 1 the question; PlayIntro and PlayHowManyObject depend on
		// this order.
		instructionsCompanion = new List<AudioClip> ();
		AudioClip clip = vfs.Get<AudioClip>("companion_intro_help_me_how_many_objects");
		instructionsCompanion.Add (clip);
		clip = vfs.Get<AudioClip>("companion_how_many_objects_are_there");
		instructionsCompanion.Add (clip);
	}

	IEnumerator PlayIntro ()
	{
		audioSource.clip = instructionsCompanion [0];
		audioSource.Play ();
		if (!audioSource.clip)
			Debug.LogError ("NULL Intro");
		ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage (0);
		yield return new WaitForSeconds (audioSource.clip.length + .5f);
		SetNewOption ();
	}

	IEnumerator PlayHowManyObject ()
	{
		SetTextIntruction();
		audioSource.clip = instructionsCompanion [1];
		audioSource.Play ();
		yield return new WaitForSeconds (audioSource.clip.length);
	}

	public void SetTextIntruction(){
		Debug.Log (">> SetTextIntruction");
		string s = "";
		s += DataManager.instance.GetTextActivities(instructionsCompanion [1].name);
		ViewManager.instance.bannerCompanion.SetOneLine(s);
		ViewManager.instance.bannerCompanion.ShowMessage (2);
	}

	public void PlayCongratsSound ()
	{
		ActivityManager.instance.NextCongrat ();
		ActivityManager.instance.audioCompanion.Play ();
		ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name));
		ViewManager.instance.bannerCompanion.ShowMessage (0);
	}

	public List<AudioClip> clipsNumbers;
	void LoadClipsNumbers(){
		Debug.LogWarning(">> LoadClipsNumbers()");
		clipsNumbers = new List<AudioClip>();
		// Clips are named 1 to 10 and loaded in order; missing ones are skipped.
		for(int i = 1; i <= 10; i++) {
			AudioClip clip = vfs.Get<AudioClip> (i.ToString ());
			if (clip)
				clipsNumbers.Add (clip);
		}
		Debug.Log(" - Done "+clipsNumbers.Count);
	}
}
