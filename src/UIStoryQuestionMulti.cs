/*
 * Runs a multi-select question whose options are either images or texts. SetQuestion loads the
 * prompt and its feedback clips, asks the question, and replaces the options with new ones. It
 * then lays them out in a grid and keeps the Next button disabled until some option is selected.
 * TouchButtonNext grades the selection. Any wrong pick leads to a try-again message, and otherwise
 * any unpicked correct option leads to a missing-options message. Both retry paths reset the
 * options and ask again. Only a complete, exact selection reaches onRight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryQuestionMulti : MonoBehaviour {

	public float padding = 0.1f;
	public int maxQuestions = 4;
    
    BestFitNormalizer normalizer = new BestFitNormalizer();
    public UIButtonNextStory buttonNext;

    List<UIOptionMultipleSelection> options = new List<UIOptionMultipleSelection>();
    public UIOptionMultipleSelectionText optionPrefabText;
    public UIOptionMultipleSelectionImage optionPrefabImage;
    
    public RectTransform optionsContainer;
    public AudioSource audioSource;
	AudioClip missingOptions;
	AudioClip wrongOptions;
    
    public AudioSource wrongAudio;
    public AudioSource rightAudio;

    public System.Action onWrong;
    public System.Action onRight;

	string text;
	AudioClip clip;

	void Awake()
	{
		// In portrait the grid is inset by a quarter of the screen width on each side. For
		// example, a 1200-wide screen leaves 600 in the middle.
		if(ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
		{
			float paddingLevel = DataManager.instance.width / 4f;
			optionsContainer.offsetMin = new Vector2(paddingLevel, optionsContainer.offsetMin.y);
			optionsContainer.offsetMax = new Vector2(-paddingLevel, optionsContainer.offsetMax.y);
		}
	}

    void Update() {
        normalizer.Update();
    }

    IEnumerator ResetQuestion(bool wrong) {
        // onWrong fires for both wrong and missing selections.
        if(onWrong != null) onWrong();

        wrongAudio.Play();

		if(wrong) 
		{
			ViewManager.instance.bannerCompanion.PutInTop();
			ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextCompanion("companion_story_question_try_again"));
			ViewManager.instance.bannerCompanion.ShowMessage();
			audioSource.clip = wrongOptions;
		}else
		{
			ViewManager.instance.bannerCompanion.PutInTop();
			ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextCompanion("companion_story_question_missing_options"));
			ViewManager.instance.bannerCompanion.ShowMessage();
			audioSource.clip = missingOptions;
		}

			
        audioSource.PlayDelayed(0.5f);

        // The message clip starts 0.5 s late, so options come back about one second after it ends.
        yield return new WaitForSeconds(audioSource.clip.length + 1.5f);

        foreach(UIOptionMultipleSelection o in options) {
            o.SetNormal();
        }
        foreach(UIOptionMultipleSelection o in options) {
            o.Enable();
        }
        
        // The prompt is shown and played again. Next stays disabled until an option's onSelect
        // enables it.
        AskQuestion();
    }    

    IEnumerator RightAnswer() {
        audioSource.Stop();
        rightAudio.Play();

        // The question audio is stopped first so the success sound plays alone, then onRight fires
        // 2.5 s later.
        yield return new WaitForSeconds(2.5f);

        if(onRight != null) onRight();
    }

    /// <summary>
    /// Example: A correct and selected, B correct and unselected, C wrong and unselected leads to
    /// the missing-options path. If C were also selected, the wrong path would win.
    /// </summary>
    public void TouchButtonNext() {
        bool wrong = false;
        bool missing = false;
        foreach(UIOptionMultipleSelection o in options) {
            if(o.selected && o.isCorrect) {
                o.SetCorrect();
            }        
            if(o.selected && !o.isCorrect) {
                wrong = true;
                o.SetIncorrect();
            } else if(!o.selected && o.isCorrect) {
                missing = true;
            }

        }
        // Next and every option are locked while the result is shown.
        buttonNext.SetDisable();

        foreach(UIOptionMultipleSelection o in options) {
            o.Disable();
        }

         if(wrong) {
            StartCoroutine(ResetQuestion(true));
            return;
        }
        
        if(missing) {
            StartCoroutine(ResetQuestion(false));
            return;
        }

        StartCoroutine(RightAnswer());
    }

    public void SetQuestion(Story.ImageQuestion question, VFS imageVfs, VFS audioVfs) {
        normalizer.Clear();

		text = DataManager.instance.GetTextCompanion("companion_story_question_image");
		clip = audioVfs.Get<AudioClip>("companion_story_question_image");
		wrongOptions = audioVfs.Get<AudioClip>("companion_story_question_try_again");
		missingOptions = audioVfs.Get<AudioClip>("companion_story_question_missing_options");

		// AskQuestion uses only text and clip, so it can run before the options are rebuilt.
		AskQuestion();
		
		foreach(UIOptionMultipleSelection o in options)
		{
			Destroy(o.gameObject);
		}
        // Destroy takes effect only at the end of the frame, so the old options are detached now.
        // This way Arrange sees only the new ones.
        optionsContainer.DetachChildren();
		options.Clear();


        foreach(Story.ImageQuestion.Option option in question.options) {
            var opt = Instantiate(optionPrefabImage);
            opt.image.sprite = imageVfs.Get<Sprite>(option.imageId);
            // A missing sprite is logged, but the option is still added.
            if(opt.image.sprite == null) {
                Debug.LogError("couldn't load sprite " + option.imageId);
            }

            opt.isCorrect = option.correct;
            
                

            opt.onSelect = () => {
                buttonNext.SetEnable();
            };

            opt.transform.SetParent(optionsContainer);
            opt.transform.localScale = Vector3.one;


            options.Add(opt);
        }
        optionsContainer.GetComponent<StaticGridLayout>().Arrange();

        buttonNext.SetDisable();
    }

    public void SetQuestion(Story.TextQuestion question, VFS audioVfs) {
        normalizer.Clear();
		text = LocalizedText.PrepareReversed(question.text);
		clip = audioVfs.Get<AudioClip>(question.audioId);
		wrongOptions = audioVfs.Get<AudioClip>("companion_story_question_try_again");
		missingOptions = audioVfs.Get<AudioClip>("companion_story_question_missing_options");

		AskQuestion();

		foreach(UIOptionMultipleSelection o in options)
		{
			Destroy(o.gameObject);
		}
        optionsContainer.DetachChildren();
		options.Clear();

        foreach(Story.TextQuestion.Option option in question.options) {
            var opt = Instantiate(optionPrefabText);
            
            opt.isCorrect = option.correct;
            // The option gets this audio source so it can play its clip through it.
            opt.questionAudio = audioSource;
            opt.clip = audioVfs.Get<AudioClip>(option.audioId);
            
                

            opt.onSelect = () => {
                buttonNext.SetEnable();
                // Selecting an option stops the question audio.
                audioSource.Stop();
            };

            opt.transform.SetParent(optionsContainer);

            opt.textOption.text = LocalizedText.Prepare(option.text);
            opt.transform.localScale = Vector3.one;


            options.Add(opt);

            // Only text options go to the normalizer, which Update ticks every frame.
            normalizer.AddText(opt.textOption);
        }
        optionsContainer.GetComponent<StaticGridLayout>().Arrange();

        buttonNext.SetDisable();

    }

	/// <summary>
	/// Puts the prompt on the top banner and plays its clip. It runs when a question is set and
	/// again after each retry.
	/// </summary>
	void AskQuestion()
	{
		// banner
		ViewManager.instance.bannerCompanion.PutInTop();
		ViewManager.instance.bannerCompanion.SetDobleLineSize(text);
		ViewManager.instance.bannerCompanion.ShowMessage();

		audioSource.clip = clip;
		audioSource.Play();
	}
}
