/*
 * Lets a user browse the recorded audio of a story for checking. The chosen story and language
 * load a script from Resources, which is flattened into a list of audio items played one at a time
 * with next and previous buttons. Mark adds the current item to a report for each story, shown in
 * an input field that can be copied to the system clipboard. Changing either dropdown reloads the
 * story and returns to the first item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryAudioTest : MonoBehaviour
{
	public Dropdown storyDropdown;
	public Dropdown langDropdown;
	public AudioSource audioSource;
	public Text infoText;
	public Text buttonText;
	public Button nextButton;
	public Button prevButton;
	public Button playButton;
	private int audioIndex = 0;
	string[] stories = new string[] { "K_INTER_My_Pink_Skateboard", "K_INTRA_A_Day_Of_Bad_Mood", "K_MUS_First_Instrument", "K_NAT_Extinction_Dinosaurs", "K_VIS_Trembling_Girl", "PK_KIN_First_Olympics", "PK_LIN_First_Day_School", "PK_MAT_Numbers_Cookies" };
	List<KItem> items = new List<KItem>();

	/// <summary>
	/// One audio entry: its id in the story's Sounds folder, its spoken text, and whether it is
	/// flagged as unused.
	/// </summary>
	class KItem 
	{
		public string audioId;
		public string text;
		public bool hasProblem = false;
		
		public KItem(string audioId, string text, bool hasProblem = false)
		{
			this.audioId = audioId;
			this.text = text;
			this.hasProblem = hasProblem;
		}		
	}

	Dictionary<string, List<KItem>> report = new Dictionary<string, List<KItem>>();
	
	public InputField marking;
	public void ClearReport()
	{
		report.Clear();
		UpdateReportText();
	}

	public void ReportCopy()
	{
		TextEditor te = new TextEditor();
		te.text = marking.text;
		te.SelectAll();
		te.Copy();
	}

	void UpdateReportText()
	{
		string text = "";
		foreach(var story in report)
		{
			text += story.Key + "\n";
			foreach(var item in story.Value)
			{
				// Report format: a line with the story name, then one line per marked item as
				// audioId, a tab, then the text. An item marked twice appears twice.
				text += item.audioId + "\t" + item.text + "\n";
			}
		}
		marking.text = text;
	}

	void Start()
	{
		

		storyDropdown.options.Clear();
		foreach(var story in stories)
		{
			storyDropdown.options.Add(new Dropdown.OptionData(story));
		}

		storyDropdown.onValueChanged.AddListener((int a)=>{
			LoadStory();
		});
		langDropdown.onValueChanged.AddListener((int a)=>{
			LoadStory();
		});
		
		nextButton.onClick.AddListener(()=>{
			audioIndex++;
			LoadItem();
		});
		prevButton.onClick.AddListener(()=>{
			audioIndex--;
			LoadItem();
		});
		playButton.onClick.AddListener(()=>{
			audioSource.Play();
		});

		// The explicit LoadStory call loads the first story even when setting the value raises no
		// change event.
		storyDropdown.value = 0;
		LoadStory();
	}

	public void Mark()
	{
		KItem item = items[audioIndex];
		if(!report.ContainsKey(stories[storyDropdown.value]))
			report.Add(stories[storyDropdown.value], new List<KItem>());
		report[stories[storyDropdown.value]].Add(item);
		UpdateReportText();
	}

	void LoadItem()
	{
		

		KItem item = items[audioIndex];
		infoText.color = item.hasProblem ? Color.red : Color.black;
		infoText.text = (audioIndex+1).ToString() + "/" + items.Count.ToString() + " " + item.audioId + (item.hasProblem? "(not used)" : "");
		// The path is AssetBundle/Stories/<story>/<language option text>/Sounds/<audioId>; a
		// missing file leaves the clip null.
		audioSource.clip = Resources.Load<AudioClip>("AssetBundle/Stories/"+stories[storyDropdown.value]+"/" + langDropdown.options[langDropdown.value].text + "/Sounds/"+item.audioId);
		audioSource.Play();
		buttonText.text = item.text;
		buttonText.color = item.hasProblem ? Color.red : Color.black;
		
		// With 5 items, index 0 turns off previous and index 4 turns off next, which keeps
		// audioIndex inside the list.
		nextButton.enabled = audioIndex < items.Count-1;
		prevButton.enabled = audioIndex > 0;

		audioSource.Play();
	}

	void LoadStory()
	{
		audioIndex = 0;

		var textAsset = Resources.Load("AssetBundle/Stories/" + stories[storyDropdown.value] + "/Script/script_" + langDropdown.options[langDropdown.value].text) as TextAsset;
		var storyScript =  NotSoSimpleJSON.Parse<Story.Script>(textAsset.text);

		items.Clear();

		string fulltext = "";

		foreach(var chapter in storyScript.chapters)
			foreach(var page in chapter.pages)
				fulltext += page.text.ToLower() + "\n\n";

		foreach(var word in storyScript.keywords)
		{
			// A keyword is flagged when its lowercased word is not a substring of the lowercased
			// page text, so dino inside dinosaur counts as found.
			items.Add(new KItem(word.id, word.word, !fulltext.Contains(word.word.ToLower())));
		}

		foreach(var chapter in storyScript.chapters)
		{
			foreach(var question in chapter.questions)
			{
				// Items follow script order: keywords, then each chapter's question prompts and
				// options, then every page. Question types other than the three handled here add
				// nothing.
				if(question.type == "simple")
				{
					var data = (Story.TextQuestion) question.data;
					items.Add(new KItem(data.audioId, data.text));
					foreach(var option in data.options)
					{
						items.Add(new KItem(option.audioId, option.text));
					}
				}
				else if(question.type == "multi")
				{
					var data = (Story.TextQuestion) question.data;
					items.Add(new KItem(data.audioId, data.text));
					foreach(var option in data.options)
					{
						items.Add(new KItem(option.audioId, option.text));
					}
				}
				else if(question.type == "ordering")
				{
					var data = (Story.OrderingQuestion) question.data;
					foreach(var option in data.options)
					{
						items.Add(new KItem(option.audioId, option.text));
					}
				}
			}
		}


		foreach(var chapter in storyScript.chapters)
			foreach(var page in chapter.pages)
				items.Add(new KItem(page.id, page.text));

		LoadItem();

	}

	void Update()
	{
	}
}
