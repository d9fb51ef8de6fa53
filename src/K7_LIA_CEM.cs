/*
 * Runs a drag-and-drop activity in which the child rebuilds a named facial expression by dropping
 * its top and bottom halves onto two slots. Start loads the prefabs and clips, builds a nine-face
 * play order and plays the intro, which calls SetNewOption. SetNewOption picks the next face and
 * starts StartGame, which clears the face slots and announces the target; the announcement then
 * builds the draggable buttons. Each correct drop runs AnimateCorrectAnswer, and after the second
 * half it advances the bar, shows the next button and may raise the level. The next button then
 * calls SetNewOption again until the bar reports finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class K7_LIA_CEM : LearningActivity {

	#region SOUND_VARIABLES
	/// <summary>
	/// Positions in instructionsCompanion; they only hold while PrepareInstructions adds the intro
	/// clip first and the question clip second.
	/// </summary>
	static int INTRO_CLIP_INDEX = 0;
	static int QUESTION_1_CLIP_INDEX = 1;

	/// <summary>
	/// Each string is used both as the audio asset name in the VFS and as the text key for
	/// DataManager.GetTextActivities.
	/// </summary>
	static string INTRO_CLIP = "companion_help_me_create_funny_faces";
	static string QUESTION_1_CLIP = "companion_help_me_create_a_face";
	#endregion

	private string INFO_INTELLIGENCE_SIMULATE = "K7_LIA_CEM";

	public bool debug;

	#region DEBUG_KEYS
	[ConditionalHide("debug")]
	public float debugTime = 1.0f;
	#endregion

	/// <summary>
	/// Starts at 0 and selects the entry of buttonsByLevel and the button container in
	/// CreateButtons; AnimateCorrectAnswer raises it after every timesToRepeatLevels completed
	/// faces.
	/// </summary>
	private int level;

	#region UI REFERENCES
	[Header("World UI")]
	public Button nextButton;
	public FadingUI nextButtonFading;

	public FadingUI dialogueCloud;
	public Text dialogueCloudText;

	public FadingUI checkmark;

	public FadingUI faceToCreateTop;
	public FadingUI faceToCreateBottom;
	public FadingUI facePartsSeparator;

	public GameObject faceAnimator;
	public RuntimeAnimatorController faceAnimatorController;
	#endregion

	#region Sounds

	[Header("Sounds")]
	private AudioSource audioSource;
	#endregion

	#region Face Expressions
	[Header("Face Expressions")]
	private GameObject happyFaceTop;
	private GameObject happyFaceBottom;

	private GameObject sadFaceTop;
	private GameObject sadFaceBottom;

	private GameObject angryFaceTop;
	private GameObject angryFaceBottom;

	private GameObject surprisedFaceTop;
	private GameObject surprisedFaceBottom;

	private GameObject disgustedFaceTop;
	private GameObject disgustedFaceBottom;

	private GameObject fearFaceTop;
	private GameObject fearFaceBottom;

	/// <summary>
	/// Play order of FaceExpressionUI references shared with allOptions, read by SetNewOption at
	/// indexOpt.
	/// </summary>
	private List<FaceExpressionUI> optionsToPlay = new List<FaceExpressionUI>();
	private List<FaceExpressionUI> allOptions;

	private FaceExpressionUI currentOption;

	/// <summary>
	/// The two pieces placed on the face slots for the current face; CleanFaceCreator destroys them
	/// when the next face starts.
	/// </summary>
	private List<GameObject> currentFaceParts = new List<GameObject>();

	#endregion

	int currentLevelRepeats;
	int timesToRepeatLevels = 3;
	int totalFacesToCreate;
	/// <summary>
	/// Buttons shown per level: two of them always carry the target's halves, the rest are
	/// distractors, so levels 0, 1 and 2 show 1, 2 and 4 distractors.
	/// </summary>
	int[] buttonsByLevel = new int[]{3, 4, 6};
	int currentFacePartsDropped;
	/// <summary>
	/// Pieces instantiated into the drag buttons, kept so CleanFaceCreator can destroy them before
	/// the next round.
	/// </summary>
	List<GameObject> complementingButtons = new List<GameObject>();
    public enum cards { UAC_CMEGF, UAC_CMEGT, UAC_CMEGTE, UAC_CMEGS, UAC_CMEGI, UAC_CMEGA}; 

    #region Prefabs
    public GameObject threeButtonsValues;
	public GameObject fourButtonsValues;
	public GameObject sixButtonsValues;
	#endregion

	private VFS vfs;

	protected override void Awake ()
	{
		base.Awake ();
		ViewManager.instance.bannerCompanion.SetBannerWhite();

		audioSource = GetComponent<AudioSource> ();
	}

	protected override void Start ()
	{
		base.Start();

		vfs = new VFS();

		// With an asset-bundle manager present, lookups go through bundles under the language
		// folder and then the root; otherwise the editor folders are searched in the listed order.
		if (ABManager.GetInstance () != null) {
			vfs.useAB = true;
			vfs.AddLocation("/" + DataManager.lang + "/");
			vfs.AddLocation("/");
		} else {
			vfs.AddLocation ("AssetBundle/K7_LIA_CEM/");
			vfs.AddLocation ("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
			vfs.AddLocation ("AssetBundle/Emotions/");
			vfs.AddLocation ("AssetBundle/UI/Emotions Face Parts/Sounds/" + DataManager.lang + "/");
		}

		#region Face Expressions init
		// HAPPY
		happyFaceTop = vfs.Get<GameObject> ("Prefabs/Happy Top");
		happyFaceBottom = vfs.Get<GameObject> ("Prefabs/Happy Bottom");

		// SAD
		sadFaceTop = vfs.Get<GameObject> ("Prefabs/Sad Top");
		sadFaceBottom = vfs.Get<GameObject> ("Prefabs/Sad Bottom");

		// FEAR
		fearFaceTop = vfs.Get<GameObject> ("Prefabs/Fear Top");
		fearFaceBottom = vfs.Get<GameObject> ("Prefabs/Fear Bottom");

		// ANGRY
		angryFaceTop = vfs.Get<GameObject> ("Prefabs/Angry Top");
		angryFaceBottom = vfs.Get<GameObject> ("Prefabs/Angry Bottom");

		// DISGUSTED
		disgustedFaceTop = vfs.Get<GameObject> ("Prefabs/Disgusted Top");
		disgustedFaceBottom = vfs.Get<GameObject> ("Prefabs/Disgusted Bottom");

		// SURPRISED
		surprisedFaceTop = vfs.Get<GameObject> ("Prefabs/Surprised Top");
		surprisedFaceBottom = vfs.Get<GameObject> ("Prefabs/Surprised Bottom");
		#endregion

		// Must run after the prefab loads above, because each FaceExpressionUI stores the prefab
		// references as they are at this point.
		PrepareOptionsToPlay();

		// totalFacesToCreate is only set by PrepareOptionsToPlay, so the bar gets 9 here rather
		// than 0.
		ActivityManager.instance.bar.SetInfo(totalFacesToCreate);

		ActivityManager.instance.LoadInfoIntelligenceSimulate (INFO_INTELLIGENCE_SIMULATE);
		ActivityManager.instance.InitAttemps (INFO_INTELLIGENCE_SIMULATE);

		PrepareInstructions();

		ActivityManager.instance.PrepareCongratsCompanion ();

		ActivityManager.instance.PlayTimer ();
		StartCoroutine (PlayIntro());

		// The button is shown only after a face is complete; pressing it starts the next face and
		// hides itself again.
		nextButton.onClick.AddListener (()=> { 
			SetNewOption();
			nextButtonFading.FadeOutGroup();
		});

		// START BACKGROUND SOUND
		audioSource.clip = vfs.Get<AudioClip> ("sounds/Background Sound/Insert-Quarter");
		audioSource.Play();
	}

	public void PrepareOptionsToPlay() 
	{
		Debug.Log (">> PrepareOptionToDisplay()");

		// Defining possible options
		allOptions = new List<FaceExpressionUI> ();
		allOptions.Add (new FaceExpressionUI (FaceExpression.HAPPY, happyFaceTop, happyFaceBottom, cards.UAC_CMEGF.ToString ()));
		allOptions.Add (new FaceExpressionUI (FaceExpression.DISGUSTED, disgustedFaceTop, disgustedFaceBottom,cards.UAC_CMEGA .ToString ()));
		allOptions.Add (new FaceExpressionUI (FaceExpression.SAD, sadFaceTop, sadFaceBottom,cards.UAC_CMEGT.ToString ()));
		allOptions.Add (new FaceExpressionUI (FaceExpression.SURPRISED, surprisedFaceTop, surprisedFaceBottom, cards.UAC_CMEGS.ToString ()));
		allOptions.Add (new FaceExpressionUI (FaceExpression.FEAR, fearFaceTop, fearFaceBottom, cards.UAC_CMEGTE.ToString ()));
		allOptions.Add (new FaceExpressionUI (FaceExpression.ANGRY, angryFaceTop, angryFaceBottom, cards.UAC_CMEGI.ToString ()));

		// Three levels times three repeats gives 9 faces to create.
		totalFacesToCreate = buttonsByLevel.Length * timesToRepeatLevels;

		ActivityManager.DisorderOptions (allOptions);
		// Copies the first shuffle so that all six expressions appear once before any repeat.
		optionsToPlay = allOptions.Take(allOptions.Count).ToList();

		Debug.Log ("options to play take: " +optionsToPlay.Count);

		ActivityManager.DisorderOptions (allOptions);
		// With 9 faces and 6 options, 3 extra faces are appended from a second shuffle of
		// allOptions.
		int differenceToAdd = totalFacesToCreate - optionsToPlay.Count;
		int j = 0;
		// If the sixth face would be followed by the same expression, the extras start at index 1,
		// so the appended entries are indices 1 to 3 instead of 0 to 2 and the same face never
		// plays twice in a row at that join.
		if (optionsToPlay[optionsToPlay.Count-1].faceID.Equals (allOptions[0].faceID)) {
			j = 1;
		}
		for (int i = 0; i < differenceToAdd; i++) {
			optionsToPlay.Add (allOptions [j++]);
		}
	}

	public void SetNewOption() 
	{
		Debug.Log ("Setting new option");
		// indexOpt picks the face for this round; it is increased only when the bar has not
		// finished, so it points to the next face for the following call.
		if(!ActivityManager.instance.bar.Finish())
		{
			currentOption = optionsToPlay [indexOpt];
			// The drag hint plays until handHint reports it has been shown.
			if (!handHint.showed) {
				StartCoroutine (handHint.ShowHandHintDrag (1));
			}
			StartGame ();
		}

		// Checked again after StartGame so that the finish view appears in the same call in which
		// the bar reports finished.
		if (ActivityManager.instance.bar.Finish()) {
			Debug.Log ("FINISH ACTIVITY");
			ActivityManager.instance.DisplayFinishView ();
		} else {
			Debug.Log ("CONTINUE");
			indexOpt++;
		}
	}

	void PrepareInstructions() 
	{
		instructionsCompanion = new List<AudioClip> ();
		AudioClip clip;

		// INSTRUCTION INTRO
		clip = vfs.Get<AudioClip>(INTRO_CLIP);
		instructionsCompanion.Add (clip);

		// QUESTION 1
		clip = vfs.Get<AudioClip>(QUESTION_1_CLIP);
		instructionsCompanion.Add (clip);
	}

	IEnumerator PlayIntro() 
	{
		// Waits one frame before using the banner, after Start has finished setting up.
		yield return null;
		ShowCompanionBanner (instructionsCompanion [INTRO_CLIP_INDEX], DataManager.instance.GetTextActivities (INTRO_CLIP));
		// The first face starts one second after the intro clip ends.
		yield return new WaitForSeconds (instructionsCompanion [INTRO_CLIP_INDEX].length + 1);
		SetNewOption ();
	}

	/// <summary>
	/// A duration of 0 is passed straight to ShowMessage; PlayNewOptionSound passes an explicit
	/// length so the banner stays up while both of its clips play.
	/// </summary>
	public void ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0)
	{
		ViewManager.instance.bannerCompanion.PutInTop();
		ViewManager.instance.bannerCompanion.SetDobleLineSize (messageId);
		ViewManager.instance.bannerCompanion.ShowMessage(duration);
		AudioManager.instance.PlayClip (clip);
	}

	IEnumerator PlayNewOptionSound() 
	{
		string final = "";

		string faceExpressionName = "";
		string texto = "";
		texto = DataManager.instance.GetTextActivities (QUESTION_1_CLIP);
		faceExpressionName = DataManager.instance.GetTextNameCharacter (currentOption.faceID.ToString().ToLower());

		// In Arabic the expression name goes before the question text; in every other language it
		// follows it.
		if (DataManager.lang == DataManager.LANGUAGE.AR) {
			final = faceExpressionName + " " + texto;
		} else {
			final = texto + " " + faceExpressionName;
		}

		// The lowercased enum name is the asset name of the clip that speaks the expression.
		AudioClip expressionNameClip = vfs.Get<AudioClip> (currentOption.faceID.ToString().ToLower());
		// The banner lasts for the question clip, then the name clip, plus 3 seconds.
		ShowCompanionBanner (instructionsCompanion [QUESTION_1_CLIP_INDEX], final, instructionsCompanion [QUESTION_1_CLIP_INDEX].length + expressionNameClip.length + 3);

		yield return new WaitForSeconds (instructionsCompanion [QUESTION_1_CLIP_INDEX].length);

		AudioManager.instance.PlayClip (expressionNameClip);

		ShowDialogueCloudText (faceExpressionName);

		// The buttons appear only after the question clip has finished, so no drop can happen
		// while it is playing.
		CreateButtons ();
	}

	public void PlayCongratsSound()
	{
		ActivityManager.instance.NextCongrat ();
		AudioManager.instance.PlayClip (ActivityManager.instance.audioCompanion.clip);
	}

	void ShowNextButton() 
	{
		nextButtonFading.FadeInGroup();
	}

	void CorrectAnswer (DragUI droppedFacePart)
	{
		handHint.HideHand();
		AudioManager.instance.PlaySuccessSound();

		Debug.Log (" = CORRECT: " + currentOption.acchievementId + " - " + currentOption.faceID.ToString());

		ActivityManager.instance.SetOptionInCard(true, currentOption.acchievementId, currentOption.faceID.ToString(), false);
		ActivityManager.instance.AddAttempt (currentOption.acchievementId, currentOption.faceID.ToString(), true);
		// Any animation still running from an earlier drop is stopped. currentFacePartsDropped is
		// increased before AnimateCorrectAnswer first yields, so a stopped run does not lose its
		// count.
		if (animatingCorrect != null) {
			StopCoroutine (animatingCorrect);
		}
		animatingCorrect = AnimateCorrectAnswer (droppedFacePart);
		StartCoroutine (animatingCorrect);
	}

	/// <summary>
	/// Looks up an achievement id by lowercased expression name and returns null when no option
	/// matches.
	/// </summary>
	string GetAC(string id) 
	{
		foreach (FaceExpressionUI option in allOptions) {
			if (id == option.faceID.ToString().ToLower()) {
				return option.acchievementId;
			}
		}

		return null;
	}

	IEnumerator animatingCorrect;
	IEnumerator AnimateCorrectAnswer (DragUI droppedFacePart)
	{
		// Hay que arreglar el angry que tiene unos bordear responsivos
		// que a veces terminan escondidos atras del resto de la figura
		if (currentOption.faceID == FaceExpression.ANGRY) {
			Debug.Log(" - Fixing angry facy top borders");
			ProceduralImageResponsiveBorder[] responsiveBorders = droppedFacePart.GetComponentsInChildren<ProceduralImageResponsiveBorder> ();
			for (int j = 0; j < responsiveBorders.Length; j++) {
				responsiveBorders [j].enabled = true;
			}
		}


		// Animo el agarre 
		StartCoroutine (AdjustDroppedFacePart (droppedFacePart));
		// The drop's gameObjectName holds the name of the slot it fits, so the half that was
		// filled is faded out.
		if (droppedFacePart.gameObjectName.Equals (faceToCreateTop.name)) {
			faceToCreateTop.FadeOut ();
			Debug.Log ("Fading Out Face Top Part");
		} else {
			faceToCreateBottom.FadeOut ();
			Debug.Log ("Fading Out Face Bottom Part");
		}

		currentFacePartsDropped++;
		// Both halves are in place: the face is complete, so the checkmark, the progress step and
		// the expression animation run once per face.
		if (currentFacePartsDropped == 2) {
			// Animo el tic y la cara
			ShowDialogueCloudCheckmark ();
			facePartsSeparator.FadeOutGroup ();

			// CHECK BAR
			ActivityManager.instance.bar.Increase ();

			StartCoroutine (SetFaceExpressionAnimation ());
			yield return new WaitForSeconds (1.0f);
			AudioClip faceCreatedClip = vfs.Get<AudioClip> (currentOption.faceID.ToString().ToLower());
			AudioManager.instance.PlayClip (faceCreatedClip);
			// The face's spoken name plays one second after the animation starts, and the sequence
			// resumes one second after the clip ends.
			yield return new WaitForSeconds (faceCreatedClip.length + 1.0f);
		}

		yield return new WaitForSeconds (1.0f);
		PlayCongratsSound ();
		yield return new WaitForSeconds (ActivityManager.instance.audioCompanion.clip.length);

		// MOSTRAR el botón de sigiente
		if (currentFacePartsDropped == 2) {
			currentFacePartsDropped = 0;

			StartCoroutine (DisableButtons());
			yield return new WaitForSeconds (1 );

			ShowNextButton();

			// LIMPIO TODO
			HideDialogueCloud();

			currentLevelRepeats++;
			// Example: after the third completed face at level 0 the counter returns to 0 and
			// level becomes 1, so the fourth face gets four buttons.
			if (currentLevelRepeats == timesToRepeatLevels) {
				level++;
				currentLevelRepeats = 0;
			}
		}
	}

	void WrongAnswer(DragUI droppedFacePart)
	{
		
		handHint.HideHand();

		Debug.Log (" = WRONG: " + currentOption.acchievementId + " - " + currentOption.faceID.ToString() );
		ActivityManager.instance.SetOptionInCard(false, currentOption.acchievementId, currentOption.faceID.ToString(), false);
		ActivityManager.instance.AddAttempt (currentOption.acchievementId, currentOption.faceID.ToString(), false);

		// Only the wrong sound plays here; the round's state is not changed.
		StartCoroutine (AnimateWrongAnswer());
	}

	IEnumerator AnimateWrongAnswer ()
	{
		AudioManager.instance.PlayWrongSound();
		yield return null;
	}

	void StartGame() 
	{
		// Both coroutines run in parallel, so the old pieces fade out while the new question
		// plays.
		StartCoroutine (CleanFaceCreator ());
		StartCoroutine (PlayNewOptionSound());
	}

	void CreateButtons() 
	{
		List<FaceExpressionUI> facesToCreate = new List<FaceExpressionUI>();
		// A copy of allOptions, so removing and trimming does not change the shared list.
		facesToCreate = allOptions.ToArray().ToList(); 
		// Removes by reference; optionsToPlay holds the same objects as allOptions.
		facesToCreate.Remove(currentOption);
		ActivityManager.DisorderOptions (facesToCreate);

		GameObject buttonsToActivate = sixButtonsValues;
		switch (level) {
		case 0:
			buttonsToActivate = threeButtonsValues;
			// Level 0 keeps 3 − 2 = 1 distractor; the two entries added below bring it to three
			// buttons.
			facesToCreate = facesToCreate.Take(buttonsByLevel[level] - 2).ToList();
			break;
		case 1:
			buttonsToActivate = fourButtonsValues;
			facesToCreate = facesToCreate.Take(buttonsByLevel[level]-2).ToList();
			break;
		case 2:
			facesToCreate = facesToCreate.Take(buttonsByLevel[level]-2).ToList();
			break;

		}

		// The target is added twice, once for its top half and once for its bottom half.
		facesToCreate.Add(currentOption);
		facesToCreate.Add(currentOption);

		ActivityManager.DisorderOptions (facesToCreate);

		// ACTIVATING BUTTONS CONTAINER
		buttonsToActivate.SetActive(true);
		buttonsToActivate.GetComponent<FadingUI> ().FadeInGroup ();

		// CREATING BUTTONS
		DragUI[] dragButtons = buttonsToActivate.GetComponentsInChildren<DragUI> ();
		// Shuffled so that the first target entry found gets the top half or the bottom half at
		// random.
		int[] faceValuesPositions = new int[]{0,1};
		int currentFaceFound = 0;
		ActivityManager.DisorderOptions (faceValuesPositions);
		// Relies on the container holding exactly one DragUI child per entry of facesToCreate (3,
		// 4 or 6).
		for (int i = 0; i < dragButtons.Length; i++)
		{
			dragButtons [i].actionDroppedOnTarget = (DragUI dragUI) => {
				CorrectAnswer (dragUI);
			};
			dragButtons [i].actionDroppedOnWrongTarget = (DragUI dragUI) => {
				WrongAnswer (dragUI);
			};

			GameObject upperPiece;
			// FaceExpressionUI does not override Equals, so only the two entries that reference
			// currentOption match.
			if (facesToCreate[i].Equals (currentOption)) {
				if (faceValuesPositions [currentFaceFound] == 0) {
					upperPiece = facesToCreate [i].faceTopGameObject;
				} else {
					upperPiece = facesToCreate [i].faceBottomGameObject;
				}
				// Matching drops are named after the slot they fit, which is what
				// AnimateCorrectAnswer and AdjustDroppedFacePart compare against.
				dragButtons [i].gameObjectName = (faceValuesPositions [currentFaceFound++] == 0) ? faceToCreateTop.name : faceToCreateBottom.name;
			} else {
				// A distractor shows a random half and is named after its own expression, which
				// matches neither slot name.
				if (UnityEngine.Random.Range(0,2) == 0) {
					upperPiece = facesToCreate [i].faceTopGameObject;
				} else {
					upperPiece = facesToCreate [i].faceBottomGameObject;
				} 

				dragButtons [i].gameObjectName = facesToCreate [i].faceID.ToString ();
			}

			GameObject insertedPiece = Instantiate (upperPiece, dragButtons [i].transform);
			RectTransform insertedPieceRect = insertedPiece.GetComponent<RectTransform> ();
			// Anchors stretched to the button's bounds with zero offsets, so the piece fills the
			// button exactly.
			insertedPieceRect.anchorMin = Vector2.zero;
			insertedPieceRect.anchorMax = Vector2.one;
			insertedPieceRect.offsetMin = insertedPieceRect.offsetMax = Vector2.zero;

			dragButtons [i].ResetPosition ();
			insertedPiece.SetActive (true);
			complementingButtons.Add(insertedPiece);
		}
	}

	IEnumerator DisableButtons() 
	{
		if (threeButtonsValues.activeSelf) {
			threeButtonsValues.GetComponent<FadingUI> ().FadeOutGroup ();
		} 
		if (fourButtonsValues.activeSelf) {
			fourButtonsValues.GetComponent<FadingUI> ().FadeOutGroup ();
		} 
		if (sixButtonsValues.activeSelf) {
			sixButtonsValues.GetComponent<FadingUI> ().FadeOutGroup ();
		} 
		// Containers are deactivated only after the one-second fade, and all three are deactivated
		// whether or not they were visible.
		yield return new WaitForSeconds (1.0f);

		threeButtonsValues.SetActive(false);
		fourButtonsValues.SetActive(false);
		sixButtonsValues.SetActive(false);
	}

	void ShowDialogueCloudText(string text) 
	{
		dialogueCloud.FadeInGroup();

		// format text, I want to capitalize the first letter
		char[] charArr = text.ToCharArray();
		charArr[0] = Char.ToUpper(charArr[0]);
		dialogueCloudText.text = new String(charArr).ToString();

		// Hides the checkmark so that only the name is visible in the cloud until the face is
		// complete.
		checkmark.AlphaZero();

		dialogueCloudText.GetComponent<FadingUI>().FadeInGroup();
	}

	void ShowDialogueCloudCheckmark() 
	{
		dialogueCloud.FadeInGroup();
		checkmark.FadeIn();
		dialogueCloudText.GetComponent<FadingUI> ().FadeOutGroup ();
	}

	void HideDialogueCloud() 
	{
		dialogueCloud.FadeOutGroup();
	}

	IEnumerator AdjustDroppedFacePart(DragUI droppedFacePart) 
	{
		// The piece's image is reparented into the matching slot and stretched to fill it,
		// starting from the offsets it had after reparenting.
		RectTransform droppedFacePartTransform = droppedFacePart.GetComponentInChildren<ProceduralImage> ().rectTransform;

		droppedFacePartTransform.SetParent (droppedFacePart.gameObjectName.Equals (faceToCreateTop.name) ? faceToCreateTop.transform : faceToCreateBottom.transform);

		currentFaceParts.Add (droppedFacePartTransform.gameObject);

		// lerp position, rotation and scale
		float interpolator = 0.0f;
		float duration = 0.125f;

		droppedFacePartTransform.anchorMin = Vector2.zero;
		droppedFacePartTransform.anchorMax = Vector2.one;

		Vector2 startOffsetMin = droppedFacePartTransform.offsetMin;
		Vector2 startOffsetMax = droppedFacePartTransform.offsetMax;

		while (interpolator < 1.0f) 
		{
			// At 60 frames per second each step adds about 0.133, so the move takes about 8
			// frames; Vector2.Lerp clamps values past 1, so the last frame lands exactly on zero.
			interpolator += Time.deltaTime / duration;

			droppedFacePartTransform.offsetMin = Vector2.Lerp (startOffsetMin, Vector2.zero, interpolator);
			droppedFacePartTransform.offsetMax = Vector2.Lerp (startOffsetMax, Vector2.zero, interpolator);

			yield return null;
		}
	}

	IEnumerator CleanFaceCreator() 
	{
		// SHOWING TOP AND BOTTOM FACE PARTS
		faceToCreateTop.FadeIn();
		faceToCreateBottom.FadeIn();

		facePartsSeparator.FadeInGroup ();

		for (int i = 0; i < complementingButtons.Count; i++) {
			Destroy (complementingButtons [i]);
		}
		complementingButtons.Clear ();

		// Nothing is faded or destroyed at the first face or when fewer than two pieces were
		// placed.
		if (currentFaceParts.Count >= 2) {
			currentFaceParts [0].GetComponent<FadingUI> ().FadeOutGroup ();
			currentFaceParts [1].GetComponent<FadingUI> ().FadeOutGroup ();

			yield return new WaitForSeconds (1.0f);
			// DESTROYING THE FACE PARTS IN THE FACE CREATOON BUTTON
			Destroy (currentFaceParts [0]);
			Destroy (currentFaceParts [1]);

			currentFaceParts.Clear ();

			// Returns the face animator to its clean state once the old pieces are gone.
			faceAnimator.GetComponent<Animator> ().SetTrigger ("clean");
		}
	}

	IEnumerator SetFaceExpressionAnimation() 
	{
		yield return new WaitForSeconds (1.0f);

		// Removing the referecen to animator in case there is alerady one
		Animator animator = faceAnimator.GetComponent<Animator> ();
		// The existing Animator is destroyed and a new one is added, so the new controller starts
		// from its default state.
		if (animator != null) {
			Destroy (animator);
		}

		// Destroy takes effect at the end of the frame, so waiting one frame removes the old
		// Animator before AddComponent runs.
		yield return null;

		animator = faceAnimator.AddComponent<Animator> ();
		animator.runtimeAnimatorController = faceAnimatorController;

		// Trigger names in faceAnimatorController must match the lowercased expression names.
		animator.SetTrigger (currentOption.faceID.ToString ().ToLower());
	}
}

/// <summary>
/// Links an expression to its top and bottom prefabs and to the achievement id that attempts are
/// recorded under.
/// </summary>
public class FaceExpressionUI 
{
	public FaceExpression faceID;
	public string acchievementId;

	public GameObject faceTopGameObject;
	public GameObject faceBottomGameObject;

	public FaceExpressionUI(FaceExpression faceID, GameObject faceTopGameObject, GameObject faceBottomGameObject, string acchievementId) 
	{
		this.faceID = faceID;
		this.faceTopGameObject = faceTopGameObject;
		this.faceBottomGameObject = faceBottomGameObject;
		this.acchievementId = acchievementId;
	}
}
