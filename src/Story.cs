/*
 * Runs a narrated, illustrated story with comprehension questions between chapters. LoadStory
 * reads the JSON script for the current language, groups each chapter's questions into sets and
 * calls LoadPage. LoadPage wraps keywords in TextMeshPro link/mark/color tags and starts the page
 * narration; Update then reveals characters in step with the audio, and LateUpdate turns clicks on
 * keyword links into ClickWord calls. NextPageCR and PrevPageCR move pageIndex and chapterIndex.
 * After a chapter's last page, LaunchQuestion asks one random question from each set in turn, and
 * RightAnswerSelected moves through the sets and then into the next chapter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using TMPro;
using ArabicSupport;

public class Story : MonoBehaviour {
	public UIStory ui;
	public UIStoryQuestion uiQuestion;
	public UIStoryQuestionMulti uiQuestionMulti;
	public UIStoryQuestionMulti uiQuestionMultiImage;
	public UIStoryQuestionOrdering uiQuestionOrdering;
	public GameObject pageView;
	public GameObject titleView;
	public bool debugMode;
	public bool skipQuestions;
	/// <summary>
	/// Used only in debug mode, as an index into the chapter's questions list in place of a random
	/// pick; it is advanced after each right answer.
	/// </summary>
	int debugQuestionId;

	/// <summary>
	/// When true, LoadStory appends a random image question to the second-to-last chapter.
	/// </summary>
	bool addImageQuestion = true;
	/// <summary>
	/// Set once narration time passes zero, so Update can tell a clip that has finished from one
	/// that has not started yet.
	/// </summary>
	bool audioStarted = false;

	[Header("TEXT")]
	public TMP_Text pageText;
	public TMP_Text titleText;
	public TMP_FontAsset arabicFont;
	public float markScale = 1.3f;
	public Canvas canvas;
	public RectTransform quadsContainer;

	[Header("AUDIO")]
	public AudioSource bubbleSound;
	public AudioSource passPageSound;
	public AudioSource audioSource;
	public AudioSource keywordAudioSource;

	[Header("IMG COVER")]
	public Image titleImage;

	private VFS soundsVfs;
	private VFS imagesVfs;

	/// <summary>
	/// Distractor ids for random image questions; an entry is skipped when its prefix, all but the
	/// last two characters, appears in the upper-cased idStory.
	/// </summary>
	private string[] randomImages = new string[] {
		"INTER_1","VIS_1","INTRA_1","KIN_1","MUS_1","LIN_1","NAT_1","MAT_1",
		"INTER_2","VIS_2","INTRA_2","KIN_2","MUS_2","LIN_2","NAT_2","MAT_2"
	};

	/// <summary>
	/// Set in Start to "UAC_" + idStory and used as the activity key for every recorded attempt.
	/// </summary>
	string acSlug = "";
	const bool USE_NEW_FORM = true;

	[System.Serializable]
	public class Page {
		public bool title = false;
		public string text;
		public string id;
		public string image;
	}

	[System.Serializable]
	public class Word {
		public string word;
		public string id;
		public string image;
		public bool descriptive;     // descriptive or not (for image questions)
		public List<int> parts;
	}
	/// <summary>
	/// Parsed from a JSON object whose keys are keyword ids and whose values are the displayed
	/// words.
	/// </summary>
	public class WordList : List<Word>, NotSoSimpleJSON.IParseable {
		/// <summary>
		/// Makes Count random swaps, then moves any entry with the id "with_all_the_previous_ones"
		/// to the last position.
		/// </summary>
		public void Shuffle() {
			for(int i=0; i<Count; i++) {
				int r1 = Random.Range(0,Count);
				int r2 = Random.Range(0,Count);
				Word tmp = this[r1];
				this[r1] = this[r2];
				this[r2] = tmp;
			}
			for(int i=0; i<Count; i++) {
				if(this[i].id == "with_all_the_previous_ones") {
					Word tmp = this[i];
					this[i] = this[Count - 1];
					this[Count - 1] = tmp;
				}
			}
		}

		public void Parse(JSONNode json) {
			foreach(KeyValuePair<string,JSONNode> pair in json.AsObject) {
				Word word = new Word();
				word.id = pair.Key;
				word.word = pair.Value.Value;
				// A leading '*' on the key marks a non-descriptive word; the star is stripped from
				// the stored id.
				if(word.id[0] == '*') {
					word.id = word.id.Substring(1);
					word.descriptive = false;
				} else {
					word.descriptive = true;
				}
				Add(word);
			}
		}
	}
	
	/// <summary>
	/// Orders keywords longest first, e.g. "big dinosaur" (12 chars) before "dinosaur" (8);
	/// LoadPage relies on this order for nested matches.
	/// </summary>
	private class KeywordLengthCompare : IComparer<Word> {
		public int Compare(Word x, Word y)
		{
			return -x.word.Length.CompareTo(y.word.Length);
		}
	}
	
	/// <summary>
	/// A keyword match in page text covering [start, end); wordid is the keyword's index in the
	/// sorted current.keywords list.
	/// </summary>
	private struct KRange : System.IComparable<KRange>
	{
		public int wordid;
		public int start;
		public int end;
		/// <summary>
		/// Sorts by start ascending, and on equal start the longer span first: (5,17) comes before
		/// (5,13), and LoadPage then drops (5,13) because it starts before the previous end.
		/// </summary>
		public int CompareTo(KRange o) {
			if (o.start == start) {
				return -end.CompareTo(o.end);
			} else {
				return start.CompareTo(o.start);
			}
		}
	}

	/// <summary>
	/// One question as read from the script; setid groups interchangeable questions, and index is a
	/// story-wide number that LoadStory assigns for attempt logging.
	/// </summary>
	public class Question2 : NotSoSimpleJSON.IParseable {
		public int setid;
		public string type;
		public object data;
		public int index;
		public void Parse(JSONNode json) {
            var j = json.AsObject;
			setid = j["setid"].AsInt;
			type = j["type"].Value;
			// A question without a type is read as the legacy layout: the option whose key equals
			// "answer" is marked correct, and the result becomes a "simple" text question.
			if(type == "") { // old format
				Debug.LogWarning("<story> - Question uses a deprecated format");
				TextQuestion q = new TextQuestion();
				q.audioId = j["id"].Value;
				var ops = j["options"].AsObject;
				var ans = j["answer"].Value;
				q.options = new TextQuestion.Option[ops.Count];
				int i = 0;
				foreach(var op in ops) {
					q.options[i] = new TextQuestion.Option();
					q.options[i].audioId = op.Key;
					q.options[i].text = op.Value.Value;
					q.options[i].correct = (q.options[i].audioId == ans);
					i++;
				}
				q.text = j["text"].Value;
				type = "simple";
				data = q;
				Debug.Log(JsonUtility.ToJson(q));
			} else {
				switch(type) {
				case "text":
					data = NotSoSimpleJSON.Parse<TextQuestion>(j["data"]);
					// A text question with exactly one correct option becomes "simple"; any other
					// count, zero included, becomes "multi".
					int total = 0;
					foreach(var option in ((TextQuestion)data).options)
						if(option.correct)
							total++;
					if(total == 1)
						type = "simple";
					else
						type = "multi";
				break;
				case "image":
					data = NotSoSimpleJSON.Parse<ImageQuestion>(j["data"]);
				break;
				case "ordering":
					data = NotSoSimpleJSON.Parse<OrderingQuestion>(j["data"]);
				break;
				default:
					// An unknown type aborts parsing of the whole script.
					throw new UnityException("error parsing file, type unsuported: " + type);
				}
			}
		}
	}
	public class OptionBase {
		public string audioId;

	}
	[System.Serializable]
	public class TextQuestion {
		public string text;
		public string audioId;
		public Option[] options;

		[System.Serializable]
		public class Option : OptionBase {
			public string text;
			public bool correct;
		}
	}
	[System.Serializable]
	public class ImageQuestion {
		public bool random;
		public Option[] options;

		[System.Serializable]
		public class Option : OptionBase {
			public string imageId;
			public bool correct;
		}
	}
	[System.Serializable]
	public class OrderingQuestion {
		public Option[] options;

		[System.Serializable]
		public class Option : OptionBase {
			public string text;
		}
	}
	[System.Serializable]
	public class Question {
		public string text;
		public string id;
		public int setid;
		public WordList options;
		public string answer;
		public int index;
	}
	
	[System.Serializable]
	public class Chapter {
		public Page[] pages = new Page[0];
		public Question[] questions2 = new Question[0];
		public List<Question2> questions = new List<Question2>();
		public List<List<Question2>> questionSets;
	}
	
	[System.Serializable]
	public class Script
	{
		public Chapter[] chapters;
		public WordList keywords;
	}

	/// <summary>
	/// Static story id used in resource paths; Start takes its second underscore-separated field as
	/// the activity intelligence.
	/// </summary>
	public static string idStory = "K_NAT_Extinction_Dinosaurs";
		
	

	/// <summary>
	/// Parsed script; stays null until LoadStory runs, and most methods here dereference it.
	/// </summary>
	Script current;

	/// <summary>
	/// Points at titleText or pageText depending on the current page; Update and LateUpdate read
	/// whichever is active.
	/// </summary>
	TMP_Text text;

	WordClick clicker;

	public Color wordColor;
	public Color markColor;
	public RectTransform quadPrefab;

	string colorStartTag;
	string colorEndTag;

	/// <summary>
	/// Shuffles in place, so the question's own options array keeps the new order for later
	/// launches; the "with_all_the_previous_ones" option is kept last.
	/// </summary>
	void ShuffleOptions(OptionBase[] options) {
		MathUtils.Shuffle(options);
		for(int i=0; i<options.Length; i++) {
			if(options[i].audioId == "with_all_the_previous_ones") {
				OptionBase tmp = options[i];
				options[i] = options[options.Length - 1];
				options[options.Length - 1] = tmp;
			}
		}
	}

	/// <summary>
	/// Disables the back button (LoadPage re-enables it) and waits out the page-turn sound before
	/// moving. Stepping back from page 0 lands on the last page of the previous chapter without
	/// replaying its questions.
	/// </summary>
	IEnumerator PrevPageCR() {
		ui.buttonBack.GetComponent<Button>().interactable = false;
		passPageSound.Play();
		audioSource.Stop();
		yield return new WaitForSeconds((passPageSound.clip.length));
		Debug.Log("goprev " + pageIndex + " " + chapterIndex);
		if(pageIndex == 0) {
			if(chapterIndex > 0) {
				chapterIndex--;
				pageIndex = current.chapters[chapterIndex].pages.Length-1;
			} else
				yield break;
		} else
			pageIndex--;
		ui.DecreaseBar();
		LoadPage();
	}

	public void GoPrevPage() {
		StartCoroutine(PrevPageCR());
	}

	public void GoNextPage() {
		StartCoroutine(NextPageCR());
	}

	/// <summary>
	/// Shows one random question from the current set, questionSetId, through the UI that matches
	/// its type.
	/// </summary>
	void LaunchQuestion() {
		// With skipQuestions, jumps straight to page 0 of the next chapter; past the last chapter
		// nothing is loaded.
		if(skipQuestions) {
			pageIndex = 0;
			chapterIndex++;
			if(chapterIndex < current.chapters.Length) {
				LoadPage();
			}
			return;
		}

		audioSource.Stop();
		var q = MathUtils.PeekRandom(current.chapters[chapterIndex].questionSets[questionSetId].ToArray());
		if(debugMode) {
			q = current.chapters[chapterIndex].questions[debugQuestionId];
		}
		if(q.type == "simple") {
			var text = (TextQuestion)q.data;
			uiQuestion.Show();
			uiQuestion.NewQuestion(LocalizedText.PrepareReversed(text.text), soundsVfs.Get<AudioClip>(text.audioId) );
			var ops = text.options;
			ShuffleOptions(ops);
			foreach(var option in text.options) {
				uiQuestion.AddOption(option.text, null, soundsVfs.Get<AudioClip>(option.audioId), option.correct);
			}
			// A wrong answer only records the attempt; the question stays open.
			uiQuestion.onWrongAnswer = () => WrongAnswerSelected(q);
			uiQuestion.onRightAnswer = () => {
				uiQuestion.Hide();
				RightAnswerSelected(q);
			};

			uiQuestion.ShowOptions();
		} else if(q.type == "multi") {
			uiQuestionMulti.gameObject.SetActive(true);
			var text = (TextQuestion)q.data;
			var ops = text.options;
			ShuffleOptions(ops);

			uiQuestionMulti.SetQuestion(text, soundsVfs);
			uiQuestionMulti.onRight = () => {
				uiQuestionMulti.gameObject.SetActive(false);
				RightAnswerSelected(q);
			};
			uiQuestionMulti.onWrong = () => WrongAnswerSelected(q);
		} else if(q.type == "image") {
			uiQuestionMultiImage.gameObject.SetActive(true);
			var image = (ImageQuestion)q.data;
			
			// Random image questions are rebuilt on every launch into four options: 1 or 2 correct
			// keyword images (Random.Range's int upper bound is exclusive) and the rest
			// distractors. With collSize 2, slots 0 and 1 are correct and slots 2 and 3 are
			// distractors, before the final shuffle.
			if(image.random) {
				image.options = new ImageQuestion.Option[4];

				int collSize = Random.Range(1,3); // [1,2]
				// If too few descriptive keywords have images, the missing entries come back null.
				var coll = GetRandImages(collSize);
				for(int i=0; i<collSize; i++) {
					image.options[i] = new ImageQuestion.Option();
					image.options[i].imageId = coll[i];
					image.options[i].correct = true;
				}

				// ci carries on across distractor slots, so each slot draws later entries of the
				// shuffled list; if all 16 are skipped, imageId stays null.
				MathUtils.Shuffle(randomImages);
				int ci = 0;
				for(int i=collSize; i<4; i++) {
					image.options[i] = new ImageQuestion.Option();
					image.options[i].correct = false;
					for(int j=0; j<randomImages.Length; j++) {
						string ri = randomImages[ci % randomImages.Length];
						ci++;
						Debug.Log(ri.Substring(0,ri.Length-2));
						// With idStory "K_NAT_Extinction_Dinosaurs", "NAT_1" gives the prefix
						// "NAT", which the id contains, so both NAT entries are skipped.
						if(!idStory.ToUpper().Contains(ri.Substring(0,ri.Length-2))) {
							Debug.Log(ri);
							image.options[i].imageId = ri;
							break;
						} else
							Debug.Log("skipped " + ri);
					}
				}
			}
			
			var ops = image.options;
			ShuffleOptions(ops);
			uiQuestionMultiImage.SetQuestion(image, imagesVfs, soundsVfs);
			uiQuestionMultiImage.onRight = () => {
				uiQuestionMultiImage.gameObject.SetActive(false);
				RightAnswerSelected(q);
			};
			uiQuestionMultiImage.onWrong = () => WrongAnswerSelected(q);
		} else if(q.type == "ordering") {
			uiQuestionOrdering.gameObject.SetActive(true);
			var ordering = (OrderingQuestion)q.data;
			uiQuestionOrdering.SetQuestion(ordering, soundsVfs);
			uiQuestionOrdering.onRight = () => {
				uiQuestionOrdering.gameObject.SetActive(false);
				RightAnswerSelected(q);
			};
			uiQuestionOrdering.onWrong = () => WrongAnswerSelected(q);
		}
	}
	/// <summary>
	/// The attempt concept is this prefix plus the question's index, e.g. "answer3".
	/// </summary>
	const string ANSWER_CONCEPT = "answer";
	/// <summary>
	/// Records a correct attempt, then asks from the next set. After the last set it resets
	/// questionSetId and moves to page 0 of the next chapter; past the final chapter nothing is
	/// loaded.
	/// </summary>
	void RightAnswerSelected(Question2 q) {
		ViewManager.instance.bannerCompanion.HideMessageNow();
		ActivityManager.instance.AddAttempt(acSlug, ANSWER_CONCEPT + q.index, true); // bien
		if(debugMode) {
			debugQuestionId++;
			if(debugQuestionId >= current.chapters[chapterIndex].questions2.Length)
				debugQuestionId = 0;
			else {
				LaunchQuestion();
				return;
			}
		} else {
			questionSetId++;
			if(questionSetId >= current.chapters[chapterIndex].questionSets.Count)
				questionSetId = 0;
			else {
				LaunchQuestion();
				return;
			}
		}
		pageIndex = 0;
		chapterIndex++;
		if(chapterIndex < current.chapters.Length) {
			LoadPage();
		}
	}

	void WrongAnswerSelected(Question2 q) {
		ActivityManager.instance.AddAttempt(acSlug, ANSWER_CONCEPT + q.index, false); // mal
	}

	/// <summary>
	/// Restarts from the first page of the first chapter and resets the progress bar.
	/// </summary>
	public void ResetStory() {
		ui.ResetBar();
		chapterIndex = 0;
		pageIndex = 0;
		LoadPage();
	}

	/// <summary>
	/// Disables the next button and waits out the page-turn sound. Going past the final chapter's
	/// last page closes the activity; going past any other chapter's last page starts its
	/// questions; otherwise the next page loads. The bar advances in every case.
	/// </summary>
	IEnumerator NextPageCR() {
		ui.buttonNext.GetComponent<Button>().interactable = false;
	
		audioSource.Stop();
		passPageSound.Play();
		
		yield return new WaitForSeconds((passPageSound.clip.length));
		
		Debug.Log("gonext " + pageIndex + " " + chapterIndex);
		pageIndex++;
		ui.IncreaseBar();
		
		if(pageIndex >= current.chapters[chapterIndex].pages.Length && chapterIndex == (current.chapters.Length-1)) {
			ActivityManager.instance.activityEnded = true;
			ActivityManager.instance.needShowFinishViewInExit = false;
			ActivityManager.instance.CloseActivity(ActivityManager.CLOSE_ACTIVITY.IN_ACTIVITY);
		}
		else if(pageIndex >= current.chapters[chapterIndex].pages.Length) {
			
			// The old page text is cleared before the question UI opens.
			if(text != null)
				text.text = "";
			
			LaunchQuestion();
			
			Debug.Log("launching question");
		} else {
			LoadPage();
		}
		
	}

	/// <summary>
	/// Current position in the story; questionSetId is the next question set to ask in the current
	/// chapter.
	/// </summary>
	int pageIndex;	
	int chapterIndex;
	int questionSetId;

	string targetText;
	/// <summary>
	/// lasti is the last character index revealed by Update; ikw and in_kw are only reset by
	/// LoadPage.
	/// </summary>
	int ikw;
	int lasti;
	string writtenStr;
	string[] lines;
	/// <summary>
	/// True from LoadPage until Update sees the reveal finish, which makes OnNarrationFinish fire
	/// once per page.
	/// </summary>
	bool readingPage;
	bool invertDirection;
	/// <summary>
	/// Cleared on each page so Update performs the right-to-left vertex reversal once after the new
	/// text is built.
	/// </summary>
	bool textInitiated;
	public DataManager.LANGUAGE testLang;
	bool in_kw;
	
	
	/// <summary>
	/// Sets up buttons, the title or page view, images and narration for pageIndex/chapterIndex,
	/// then builds the tagged text with alpha 0 for Update to reveal.
	/// </summary>
	private void LoadPage() {
		textInitiated = false;
		ui.buttonNext.GetComponent<Button>().interactable = true;
		ui.buttonBack.GetComponent<Button>().interactable = true;

		titleImage.gameObject.SetActive(false);
		
		// Picks a font size so the longest page text fits the rect: an 800x400 rect with
		// maxtTextLength 176 gives sqrt(320000/176) ≈ 42.6, truncated to 42, with line spacing
		// 1.7×42.
		float targetfs = Mathf.Sqrt(pageText.rectTransform.rect.size.x * pageText.rectTransform.rect.size.y / maxtTextLength);
		Debug.LogWarning(">> LoadPage -  targetfs: " + targetfs + " pageIndex: " + pageIndex + " chapterIndex: " + chapterIndex);
			pageText.fontSize = (int)targetfs;
			pageText.lineSpacing = (1.7f * (int)targetfs);


		// Begin shows only on the very first page; next and the bottom bar are hidden there and
		// throughout the final chapter.
		ui.buttonBack.SetActive(pageIndex > 0 || chapterIndex > 0);
		ui.buttonNext.SetActive((pageIndex > 0 || chapterIndex > 0) && chapterIndex < current.chapters.Length - 1);
		ui.barBottom.gameObject.SetActive((pageIndex > 0 || chapterIndex > 0) && chapterIndex < current.chapters.Length - 1);
		ui.buttonBegin.SetActive(pageIndex == 0 && chapterIndex == 0);

		// In the final chapter, each end card gets a keyword sprite. The search starts at a random
		// offset and steps forward until a sprite is found, and the next card continues from that
		// point; with no keywords, every card gets null.
		if(chapterIndex == (current.chapters.Length-1)) {
			titleImage.transform.parent.gameObject.SetActive(false);
			ui.endView.SetActive(true);
			
			int startOffset = Random.Range(0,current.keywords.Count);
			
			foreach(var card in ui.endView.GetComponentsInChildren<UIStoryCardFinalView>()) {
				Sprite sprite = null;
				for(int i=0; i<current.keywords.Count && sprite == null; i++) {
					var word = current.keywords[startOffset % current.keywords.Count];
					startOffset++;
					string imgId = word.image != null ? word.image : word.id;
					sprite = imagesVfs.Get<Sprite>(imgId);
				}
				card.SetImage(sprite);
			}
			
			if(ui.barStory.isActiveAndEnabled)
				ui.barStory.Hide();
		} else {
			ui.endView.SetActive(false);
		}
		
		// The hand hint goes away once the reader reaches the second page of the first chapter.
		if(pageIndex == 1 && chapterIndex == 0) {
			ui.handHint.HideHand();
		}
		
		ui.StopAnimationButtonNext();

		ikw = 0;
		in_kw = false;
		lasti = 0;

		audioStarted = false;
		readingPage = false;

		Page page = current.chapters[chapterIndex].pages[pageIndex];
		
		var txt = page.text;
		string aid = page.id;


		// End text is only shaped for Arabic, not reversed.
		if(chapterIndex == (current.chapters.Length-1)) {
			if(DataManager.lang == DataManager.LANGUAGE.AR) {
				txt = ArabicFixer.Fix(txt);
			}
			ui.endText.text = txt;
		}
			
		if(page.title) {
			titleView.SetActive(true);
			pageView.SetActive(false);

			// The title image comes from the asset bundle manager when one exists, otherwise from
			// Resources; its container is hidden when no sprite is found.
			if(page.image != null) {
				if(ABManager.GetInstance() != null)
					titleImage.sprite = ABManager.GetInstance().GetAsset<Sprite>(DataManager.lang + "/Images/" + page.image);
				else
					titleImage.sprite = Resources.Load("AssetBundle/Stories/" + idStory+"/"+ DataManager.lang + "/Images/" + page.image, typeof(Sprite)) as Sprite;

				if(titleImage.sprite != null) {
					titleImage.gameObject.SetActive(true);
					titleImage.transform.parent.gameObject.SetActive(true);
				}
				else
					titleImage.transform.parent.gameObject.SetActive(false);
			} else
				titleImage.transform.parent.gameObject.SetActive(false);

			text = titleText;

		} else {
			titleView.SetActive(false);
			pageView.SetActive(true);
			text = pageText;
		}
		// Hidden until Update sees the narration actually playing.
		text.gameObject.SetActive(false);
		audioSource.clip = soundsVfs.Get<AudioClip>(aid);

		ui.SetImagePage(imagesVfs.Get<Texture2D>(page.image != null ? page.image : page.id));

		readingPage = true;
		audioSource.Play();

		invertDirection = false;
		// Arabic text is shaped and then reversed, and the text object is mirrored with an x scale
		// of -1.
		if(DataManager.lang == DataManager.LANGUAGE.AR) { //invertDirection
			invertDirection = true;
			txt = reverseString(ArabicFixer.Fix(txt, true, false));
		}

		targetText = txt;
		lines = new string[] {
			targetText
		};

		text.transform.localScale = new Vector3(invertDirection ? -1 : 1, 1, 1);

		int wordid = 0;
		var colHexa = ColorUtility.ToHtmlStringRGB(wordColor);
		var markhexa = ColorUtility.ToHtmlStringRGBA(markColor);

		// Keyword markup on body pages. Matching runs on lower-cased text and is kept only when
		// the characters just before and after are not letters per IsLetter. Because keywords are
		// sorted longest first, upper-casing each matched keyword in low stops later, shorter
		// keywords from matching inside it.
		if(!page.title) {
			List<KRange> ranges = new List<KRange>();
			string low = targetText.ToLower();
			foreach(var w in current.keywords) {
				int i = 0;
				string log = invertDirection ? reverseString(ArabicFixer.Fix(w.word, true, false)) : w.word;
				log = log.ToLower();
				while(i != -1) {
					i = low.IndexOf(log, i);
					if(i != -1) {
						if(((i+w.word.Length) >= low.Length || !IsLetter(low[i+w.word.Length])) &&
						   (i <= 0 || !IsLetter(low[i-1]))) {
							KRange range;
							range.wordid = wordid;
							range.start = i;
							range.end = i + w.word.Length;
							ranges.Add(range);
						}
						i = i + w.word.Length;
					}
				}
				low=low.Replace(w.word,w.word.ToUpper());
				wordid++;
			}
			// After sorting, any range starting before the previous range's end is dropped below.
			ranges.Sort();
			
			int last = 0;
			string plainText = targetText;
			targetText = "";
			foreach(KRange range in ranges) {
				KRange r = range;
				Debug.Log("keyw " + r.wordid + " " + current.keywords[r.wordid].word);
				if(r.start >= last) {
					if(last != r.start) {
						targetText += plainText.Substring(last, r.start-last);
					}
					// For keyword 3 this emits
					// <link="3"><mark=#RRGGBBAA><#RRGGBB>word</color></mark></link>; LateUpdate
					// reads the link id back as the keyword index.
					targetText += "<link=\"" + r.wordid + "\"><mark=#" + markhexa + "><#" + colHexa + ">" + plainText.Substring(r.start, r.end-r.start) + "</color></mark></link>";
					last = r.end;
				}
			}
			targetText += plainText.Substring(last);
		}

		Debug.Log("====== ARAB STRING ===== READ FROM RIGHT TO LEFT AND COMPARE TO THE ROUND DOCS ========");
		Debug.Log(targetText);
		
		writtenStr = "";
		text.text = targetText;

		// Resets the mark-quad state kept in untransformedText, mti and cmt.
		untransformedText = "";
		mti = 0;
		cmt = null;

		// The whole text starts fully transparent; Update raises alpha per character.
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0.0f);
	}
	
	/// <summary>
	/// Only ASCII letters, the Spanish accented vowels and ñ/Ñ count as letters; digits,
	/// punctuation and other scripts act as word boundaries.
	/// </summary>
	bool IsLetter(char v)
	{
		return (v >= 'a' && v <= 'z') || (v >= 'A' && v <= 'Z') ||
				v == 'á' || v == 'é' || v == 'í' || v == 'ó' || v == 'ú' ||
				v == 'Á' || v == 'É' || v == 'Í' || v == 'Ó' || v == 'Ú' ||
				v == 'ñ' || v == 'Ñ';
	}

	/// <summary>
	/// loadMode is fixed at 0, so the script comes from the asset bundle manager when one exists
	/// and from Resources otherwise.
	/// </summary>
	public void LoadStory() {
		int loadMode = 0;
		var storyAsset = (loadMode == 0 ? (ABManager.GetInstance() != null ? ABManager.GetInstance().GetAsset<TextAsset>("Script/script_" + DataManager.lang) : Resources.Load("AssetBundle/Stories/" + idStory+"/Script/script_" + DataManager.lang) as TextAsset) : Resources.Load("AssetBundle/Stories/" + idStory+"/Script/script_" + DataManager.lang) as TextAsset );
		string json = storyAsset.text;
		current = NotSoSimpleJSON.Parse<Script>(json);

		chapterIndex = pageIndex = 0;
		
		// The extra question gets setid 666 and so forms its own set unless the script uses that
		// id; the script needs at least two chapters.
		if(addImageQuestion) {
			var q = new Question2();
			q.type = "image";
			q.setid = 666;
			var image = new ImageQuestion();
			image.random = true;
			q.data = image;
			current.chapters[current.chapters.Length-2].questions.Add(q);
		}

		// Separate lookups for images and sounds; language-specific folders are registered
		// alongside shared ones.
		imagesVfs = new VFS();
		soundsVfs = new VFS();

		if(ABManager.GetInstance() != null) {
			imagesVfs.useAB = true;
			imagesVfs.AddLocation("/" + DataManager.lang + "/Images/");
			imagesVfs.AddLocation("/Images/Story/");
			imagesVfs.AddLocation("/Images/Keywords/");
			imagesVfs.AddLocation("/Images/");
			soundsVfs.useAB = true;
			soundsVfs.AddLocation("/" + DataManager.lang + "/Sounds/");
			soundsVfs.AddLocation("/" + DataManager.lang + "/");
			soundsVfs.AddLocation("/");
		} else {
			imagesVfs.AddLocation("AssetBundle/StoriesCommon/Images/");
			imagesVfs.AddLocation("AssetBundle/Stories/" + idStory + "/" + DataManager.lang + "/Images/");
			imagesVfs.AddLocation("AssetBundle/Stories/" + idStory + "/Images/Story/");
			imagesVfs.AddLocation("AssetBundle/Stories/" + idStory + "/Images/Keywords/");
			soundsVfs.AddLocation("AssetBundle/Stories/" + idStory + "/" + DataManager.lang + "/Sounds/");
			soundsVfs.AddLocation("AssetBundle/Numbers/Sounds/" + DataManager.lang + "/"); // for the image question
			soundsVfs.AddLocation("AssetBundle/StoriesCommon/Sounds/" + DataManager.lang + "/");
		}
		soundsVfs.defaultAsset = Resources.Load("dummySound");

		// count the number of pages
		int pages = 0;
		// Tracks the longest page text; LoadStory adds textLengthSafetyThreshold to it for the
		// font-size formula in LoadPage.
		maxtTextLength = 0;
		foreach(Chapter chapter in current.chapters) {
			pages += chapter.pages.Length;
			foreach(Page page in chapter.pages) {
				maxtTextLength = Mathf.Max(maxtTextLength, page.text.Length);
			}
		}

		// Question indices run continuously across chapters. Sets follow the first appearance of
		// each setid: setids 2, 5, 2 give sets [[q0, q2], [q1]].
		int questionIndex = 0;
		foreach(Chapter chapter in current.chapters) {
			chapter.questionSets = new List<List<Question2>>();
			Dictionary<int,int> set2index = new Dictionary<int,int>();
			foreach(Question2 question in chapter.questions) {
				if(!set2index.ContainsKey(question.setid)) {
					set2index.Add(question.setid, chapter.questionSets.Count);
					chapter.questionSets.Add(new List<Question2>());
				}

				question.index = questionIndex;
				questionIndex++;
				chapter.questionSets[set2index[question.setid]].Add(question);
			}
		}

		// Lower-cases each keyword and records its space-separated pieces as start/end pairs: "t
		// rex" gives parts [0, 1, 2, 5].
		foreach(var word in current.keywords) {
			int last = 0;
			word.parts = new List<int>();
			word.word = word.word.ToLower();
			for(int i=0; i<word.word.Length; i++) {
				if(word.word[i] == ' ') {
					word.parts.Add(last);
					word.parts.Add(i);
					last = i+1;
				}
			}
			word.parts.Add(last);
			word.parts.Add(word.word.Length);
		}
		
		// After this sort, a keyword's list position is the wordid used in link tags and in
		// ClickWord.
		current.keywords.Sort(new KeywordLengthCompare());
		maxtTextLength += textLengthSafetyThreshold;
			
		ui.InitBar(pages);
		
		LoadPage();
				
	}
	
	/// <summary>
	/// Extra characters added to the longest page length when sizing the font.
	/// </summary>
	public int textLengthSafetyThreshold = 40;
	/// <summary>
	/// Overwritten by LoadStory before any page is laid out.
	/// </summary>
	int maxtTextLength = 136;
	
	/// <summary>
	/// Returns up to n distinct ids of descriptive keywords that have a Texture2D, in random order;
	/// unfilled slots stay null.
	/// </summary>
	string[] GetRandImages(int n) {
		string[] res = new string[n];
		int[] rp = MathUtils.RandomPermut(current.keywords.Count);
		int i=0;
		foreach(int k in rp) {
			Word w = current.keywords[k];
			if(w.descriptive && imagesVfs.Get<Texture2D>(w.id) != null) {
				res[i] = w.id;
				i++;
				if(i >= n)
					break;
			}
		}
		return res;
	}
	
	/// <summary>
	/// Shapes Arabic for the keyword popup without reversing it.
	/// </summary>
	string localizeString(string s) {
		if(invertDirection) {
			return ArabicFixer.Fix(s, true, false);
		} else {
			return s;
		}
	}

	/// <summary>
	/// i is the keyword index taken from a link id. A page-specific image named
	/// "&lt;id&gt;_&lt;pageId&gt;" is tried before the generic one, and the keyword sound starts
	/// 0.5 s after the bubble sound.
	/// </summary>
	void ClickWord(int i) {
		var keyword = current.keywords[i];
		string id = keyword.image != null ? keyword.image : keyword.id;
		var texSpe = imagesVfs.Get<Texture2D>(id + "_" + current.chapters[chapterIndex].pages[pageIndex].id);
		if(texSpe == null) {
			texSpe = imagesVfs.Get<Texture2D>(id);
		}
		ui.SetImageKeyword(localizeString(keyword.word), texSpe);
		keywordAudioSource.clip = soundsVfs.Get<AudioClip>(keyword.id);
		keywordAudioSource.PlayDelayed(0.5f);
		bubbleSound.Play();
	}

	/// <summary>
	/// Without an asset bundle manager, the language comes from testLang. The intelligence code is
	/// idStory's second '_' field, e.g. "NAT" for "K_NAT_Extinction_Dinosaurs".
	/// </summary>
	void Start() {
		if(ABManager.GetInstance() == null)
		{
			DataManager.lang = testLang;
		}
		

		if(DataManager.lang == DataManager.LANGUAGE.AR) {
			titleText.font = pageText.font = arabicFont;
		}

		if(!string.IsNullOrEmpty(idStory)) {
			DataManager.instance.LogScreen("story_" + idStory);
		}
			
		ActivityManager.instance.InitAttemps(idStory);

		Debug.Log (idStory);
		ActivityManager.activityIntelligence = idStory.Split(new char[]{'_'})[1];
		ActivityManager.instance.LoadInfoIntelligenceSimulate(idStory, true);
		ActivityManager.instance.PlayTimer();
		acSlug = "UAC_" + idStory;
		colorStartTag = "<color=#"+ColorUtility.ToHtmlStringRGB(wordColor)+">";
		colorEndTag = "</color>";
		LoadStory();

	}

	/// <summary>
	/// Pulses the next button except on the very first page.
	/// </summary>
	void OnNarrationFinish() {
		Debug.LogWarning(">> OnNarrationFinish()");
		if(pageIndex > 0 || chapterIndex > 0)
			ui.RunAnimationButtonNext();
	}
	
	string reverseString(string s) {
		return LocalizedText.ReverseString(s);
	}

	internal string lineTransform(string text) {
		if(invertDirection) {
			return reverseString(text);
		} else {
			return text;
		}
	}
	
	/// <summary>
	/// In reversed mode, each line is reversed and followed by a newline, the last one included,
	/// and rest is not used; otherwise rest is appended in white.
	/// </summary>
	string paragraphTransform(string text, string rest) {
		if(invertDirection) {
			string[] l = text.Split('\n');
			string res = "";
			foreach(string t in l) {
				res += lineTransform(t)+"\n";
			}
			return res;
		} else {
			return text + "<color=#ffffff>" + rest + "</color>";
		}
	}
	
	private struct LineInfoS
	{
		int start;
		float y;
	}

	/// <summary>
	/// Mirrors an index within its line: in "ab\ncde", index 3 ('c') gives 2+6-3 = 5 ('e').
	/// </summary>
	int charIndexTransform(string text, int index) {
		int ls = text.LastIndexOf("\n", index);
		int nls = text.IndexOf("\n", index);
		if(ls == -1) ls = 0;
		if(nls == -1) nls = text.Length;
		return ls + nls - index;
	}
	
	int mtTransform(int t) {
		if(invertDirection) {
			return (charIndexTransform(untransformedText, t));
        }
		return t;
	}
	
	
	/// <summary>
	/// Mark-quad state, reset by LoadPage.
	/// </summary>
	string untransformedText = "";
	List<RectTransform> markquads = new List<RectTransform>();
	RectTransform cmt;
	int mti = 0;
	List<int> mt = new List<int>();

	float[] lines_c = new float[9];

	/// <summary>
	/// On a mouse press, finds the TMP link under the pointer and opens the matching keyword.
	/// </summary>
	void LateUpdate() {
		if(Input.GetMouseButtonDown(0)) {
			int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, null);    // If you are not in a Canvas using Screen Overlay, put your camera instead of null
			Debug.Log("clicked index: " + linkIndex);
			if(linkIndex >= 0 && linkIndex < text.textInfo.linkInfo.Length) {
				Debug.Log("word click!");
				ClickWord(int.Parse(text.textInfo.linkInfo[linkIndex].GetLinkID()));
			}
		}
	}

	void Update() {
		// Shows the text only once narration time has moved past zero.
		if(audioSource.isPlaying && audioSource.time > 1e-06f) {
			text.gameObject.SetActive(true);
			audioStarted = true;
		}
		TMP_TextInfo textInfo = text.textInfo;
		try {
		// Keeps revealing while audio plays or the reveal is unfinished. Once narration ends,
		// lasti is set to characterCount so a later frame takes the else branch and fires
		// OnNarrationFinish once.
		if(textInfo.characterCount > 0 && (audioSource.isPlaying || lasti < textInfo.characterCount)) { // check for last so it always finish
			// Reveal is proportional to playback: 200 characters at 3 s of a 12 s clip gives 50,
			// clamped to the last index 199; once started audio stops, everything is shown.
			int visibleCharacters = (int)(textInfo.characterCount * audioSource.time / audioSource.clip.length);
			visibleCharacters = Mathf.Min(visibleCharacters, textInfo.characterCount-1);
			if(!audioSource.isPlaying && audioStarted) {
				visibleCharacters = textInfo.characterCount - 1;
			}
			
			bool mod = false;
			
			if(!textInitiated) {
				try {
					if(invertDirection) {
						text.ForceMeshUpdate();
						Debug.Log("reversed!");
						ReverseText(textInfo);
					}
					textInitiated = true;
				} catch(System.Exception) {
					Debug.LogWarning("TMP failed to initialize");
				}
			}
			
			lasti = visibleCharacters;
			// Every frame sets alpha 255 on all characters from 0 to visibleCharacters.
			for(int i = 0; i <= (visibleCharacters); i++) {
				mod = true;
				int mi = textInfo.characterInfo[i].materialReferenceIndex;
				
				Color32[] newVertexColors = textInfo.meshInfo[mi].colors32;
				int vertexIndex = textInfo.characterInfo[i].vertexIndex;
				
				if(textInfo.characterInfo[i].isVisible) {
					Color32 visibleColor = new Color32(newVertexColors[vertexIndex].r, newVertexColors[vertexIndex].g, newVertexColors[vertexIndex].b, 255);
					newVertexColors[vertexIndex+0] = visibleColor;
					newVertexColors[vertexIndex+1] = visibleColor;
					newVertexColors[vertexIndex+2] = visibleColor;
					newVertexColors[vertexIndex+3] = visibleColor;
				}
			}
			
			try {
				if(mod)
					text.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
			} catch(System.Exception) {
				Debug.LogWarning("TMP failed to update");
			}
				
			// When the reveal reaches the last character, the text colour is made opaque. For
			// Arabic, the mesh is rebuilt and reversed again, since ForceMeshUpdate regenerates
			// the vertices.
			if(lasti == textInfo.characterCount - 1 && text.color.a < 100) {
				text.color = new Color(text.color.r, text.color.g, text.color.b, 255.0f);
				if(invertDirection) {
					text.ForceMeshUpdate();
					ReverseText(textInfo);
				}
			}
			// Fully shown after narration stopped: the next frame reports the finish.
			if(!audioSource.isPlaying && audioStarted)
				lasti = textInfo.characterCount;
		} else {
			if(readingPage) {
				readingPage = false;
				OnNarrationFinish();
			}
		}
		}catch(System.Exception e) {
			// Any exception in the frame is logged and the frame skipped; Update runs again on the
			// next frame.
			Debug.LogWarning("<story> exception: " + e.Message);
		}
	}
	
	/// <summary>
	/// Swaps vertices 0↔3 and 1↔2 of each visible glyph quad, flipping each glyph horizontally in
	/// place to offset the object's x scale of -1.
	/// </summary>
	private void ReverseText(TMP_TextInfo textInfo) {
		for(int i=0; i< textInfo.characterCount; ++i) {
			textInfo.characterInfo[lasti].scale = 0.0f;
			
			int mi = textInfo.characterInfo[i].materialReferenceIndex;
			Vector3[] vertices = textInfo.meshInfo[mi].vertices;
			int vertexIndex = textInfo.characterInfo[i].vertexIndex;
			if(textInfo.characterInfo[i].isVisible) {
				MathUtils.Swap(ref vertices[vertexIndex], ref vertices[vertexIndex+3]);
				MathUtils.Swap(ref vertices[vertexIndex+1], ref vertices[vertexIndex+2]);
			}
		}
		
		text.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
	}
}
