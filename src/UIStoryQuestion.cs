/*
 * Runs a single-answer multiple-choice question. Call NewQuestion first, then AddOption once per
 * answer, then ShowOptions. NewQuestion clears the previous options and shows the question text on
 * the companion banner. AddOption stacks each option downward, labels it with the next letter and
 * keeps it hidden and disabled. ShowOptions reads the question aloud, reveals each option with its
 * letter and its own audio, and only then enables every button. A right pick locks all options and
 * fires onRightAnswer after its clip. A wrong pick fires onWrongAnswer and leaves the others
 * usable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryQuestion : MonoBehaviour {

    public RectTransform optionsContainer;
	public OptionTextual optionPrefab;

    public RawImage imageQuestion;
    
	public float optionGap = 0.1f;
	public float letterOptionGap = 0.1f;
	public float questionGap = 0.1f;

    public AudioSource audioSource;
    
    public AudioSource audioRight;
    public AudioSource audioWrong;

	VFS lettersVfs = new VFS();
    BestFitNormalizer normalizer = new BestFitNormalizer();

    List<OptionTextual> options = new List<OptionTextual>();

    public System.Action onRightAnswer;
    public System.Action onWrongAnswer;
    int idQuestion = 0;
    int minBestFit = 0;
    float sumPosYOpt = 0;

    void Start() {
        ResizeUI();

        lettersVfs = new VFS();
		// Letter clips come from the asset bundle manager when one exists, otherwise from a folder
		// for the current language.
		if(ABManager.GetInstance() != null)
		{
			lettersVfs.useAB = true;
			lettersVfs.AddLocation("");
		}else{
        	lettersVfs.AddLocation("AssetBundle/Letters/Sounds/" + DataManager.lang + "/");
		}
    }
    void ResizeUI()
    {
		// The options area is 80% of the screen width and 40% of its height, and sits 40% of the
		// height down.
		float wCanvas = DataManager.instance.width * 80 / 100;
		float hOptions = DataManager.instance.height * 40 / 100;
		float yOptions = DataManager.instance.height * 40 / 100;
        optionsContainer.sizeDelta = new Vector2(wCanvas, hOptions);
        optionsContainer.anchoredPosition = new Vector2(0, -yOptions);
        
    }

    public void NewQuestion(string text, AudioClip clip) {
		minBestFit = 1000000;

        audioSource.clip = clip;
        // idQuestion and sumPosYOpt restart, so the next AddOption gets letter A and the top slot.
        idQuestion = 0;
        sumPosYOpt = 0;

        foreach(OptionTextual o in this.options) {
            Destroy(o.gameObject);
        }

		normalizer.Clear();
        this.options.Clear();

        // banner
        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetLinesByLeght(text);
        ViewManager.instance.bannerCompanion.ShowMessage();
    }

    void Update() {
        normalizer.Update();
    }

    IEnumerator ShowOptionsCR() {

        int i = 0;
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length + questionGap);
        foreach (OptionTextual o in options) {
            yield return null;
            o.gameObject.SetActive(true);
            // Letter clips are named A, B, C and so on, matching the labels AddOption gives.
            audioSource.clip = lettersVfs.Get<AudioClip>(((char)(65 + i)).ToString());
            audioSource.Play();
            
			yield return new WaitForSeconds(audioSource.clip.length + letterOptionGap);
            audioSource.clip = o.audioClip;
            audioSource.Play();
            
			yield return new WaitForSeconds(audioSource.clip.length + optionGap);
            i++;
        }    

         // Buttons are enabled only after every option has been read out.
         foreach (OptionTextual o in options) {
            o.GetComponent<Button>().enabled = true;
        }
    }

    public void ShowOptions() {
        StartCoroutine(ShowOptionsCR());
    }

    public void AddOption(string text, Texture2D image, AudioClip audio, bool isRight = false) {
        var opt = Instantiate(optionPrefab);
        var optRect = opt.GetComponent<RectTransform>();

        opt.transform.SetParent(optionsContainer);

        // Landscape: an option is 80% of the width with a 5.5:1 aspect ratio. Portrait: it is a
        // third of the width with a 6:1 aspect ratio.
        float wOption = (DataManager.instance.width * 80 / 100);
        float hOption = wOption / 5.5f;
		if(ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
		{
			wOption = DataManager.instance.width / 3f;
			hOption = wOption / 6f;
		}
        optRect.sizeDelta = new Vector2(wOption, hOption);
        optRect.anchoredPosition = new Vector2(0, sumPosYOpt);
        
        // Each option sits 1.2 option heights below the previous one. Example: width 1100 in
        // landscape gives 880 x 160 options, so the second option sits at y -192.
        sumPosYOpt = sumPosYOpt + ((-1)*(hOption + (hOption*20/100)));

        opt.correct = isRight;
        
        opt.text.text = LocalizedText.Prepare(ViewManager.instance.UppercaseFirst(text));
        opt.audioClip = audio;

        opt.letterOption.text = ((char)(65 + idQuestion)).ToString();

        // banner
        ViewManager.instance.bannerCompanion.ShowMessage();


        Debug.Log(audio);
        // The delegate captures opt and isRight. The chosen option's clip plays 0.3 s late, and
        // the result callback waits 0.5 s plus that clip's length.
        opt.onSelect = () => {
            audioSource.clip = opt.audioClip;
			audioSource.PlayDelayed(0.3f);
            if(isRight) {
                audioRight.Play();

                // A right answer disables every option so no further pick can fire callbacks.
                foreach(OptionTextual o in options) {
                    o.GetComponent<Button>().enabled = false;
                }
                if(onRightAnswer != null) {
                    SceneUtils.ExecDelayed(this, onRightAnswer, 0.5f + audioSource.clip.length);
                }
            } else {
                if(onWrongAnswer != null) {
                    SceneUtils.ExecDelayed(this, onWrongAnswer, 0.5f + audioSource.clip.length);
				}
                audioWrong.Play();
            }

            return true;
        };

        idQuestion++;

        // The option starts hidden and disabled until ShowOptionsCR reveals it.
        opt.gameObject.SetActive(false);

        options.Add(opt);
        
        opt.GetComponent<Button>().enabled = false;

        // The option text is registered with the normalizer, which Update ticks every frame.
        normalizer.AddText(opt.text);
    }

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
