/*
 * Runs a counting game: a companion asks how many of one animal appear among a group of animal
 * models, and the child picks a number button. Start sets up asset lookup and progress, then
 * PlayHowManyAnimals leads to NewLevel, which sets the count ranges and calls NewOption to build
 * each round. ShowOptionCR reveals the animals and speaks the question and the choices. A correct
 * pick runs GoNextOptionCR, which moves to the next round or level. The static target count is
 * shared with PK3_MLN_SN5_OptionTouch, which logs touches as attempts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PK3_MLN_SN5 : LearningActivity
{
    /// <summary>
    /// Yaw in degrees added to each animal after it is placed.
    /// </summary>
    public float animalRotY = 30f;

    /// <summary>
    /// Multiplied by the last entry of the arrangement row to get each animal's scale; with 5 or 6
    /// animals that entry is 0.7, so 1.4 × 0.7 = 0.98, while smaller groups get 1.4.
    /// </summary>
    public float scaleFactor = 1.4f;

    /// <summary>
    /// Asset keys for the animal models; an index into this array picks both the prefab and its
    /// name clip "name_&lt;key&gt;".
    /// </summary>
    string[] animals = new string[] { "wolf", "chicken", "crab", "elephant", "giraffe", "tiger", "jaguar" };

    /// <summary>
    /// Draws the target animal each round and also the distractor animals, so both kinds of draw
    /// advance one shared sequence.
    /// </summary>
    MathUtils.RandomSequenceGenerator animalIndexGenerator = new MathUtils.RandomSequenceGenerator();

    MathUtils.RandomSequenceGenerator animalFillGen = new MathUtils.RandomSequenceGenerator();

    /// <summary>
    /// Draws the target count; NewLevel resets its limits for each level.
    /// </summary>
    MathUtils.RandomSequenceGenerator animalNumberGen = new MathUtils.RandomSequenceGenerator();

    public AudioSource audioSource;

    public AudioSource wrongAudio;
    public AudioSource rightAudio;

    public OptionTextual[] options;
    public BoxDomain domain;
    public float animalRelativeSize = 0.3f;

    public Camera camera;
    public Color[] backgroundColors;
    /// <summary>
    /// Index of the next background color; NewOption wraps it with modulo so the colors cycle.
    /// </summary>
    int backgColorId;

    /// <summary>
    /// Layout table indexed by the animal count: row k holds k (x, y) pairs as fractions of the
    /// domain size, followed by one scale factor, so counts must stay between 0 and 6. For example,
    /// row 3 places animals at (0.5, -0.5), (-0.5, -0.5) and (0, 0.5) with scale 1.
    /// </summary>
    float[][] arrangement = {
        new float[] { 1f},
        new float[] { 0, 0, 1},
        new float[] { 0.5f, 0, -0.5f, 0, 1},
        new float[] { 0.5f, -0.5f, -0.5f, -0.5f, 0, 0.5f, 1},
        new float[] { 0.5f, -0.5f, -0.5f, -0.5f, 0.5f, 0.5f, -0.5f, 0.5f, 1},
		new float[] { 0.5f, -0.5f, -0.5f, -0.5f, 0, 0.0f, 0.5f, 0.5f, -0.5f, 0.5f, 0.7f},
		new float[] { 0.56f, -0.5f, 0, -0.5f, -0.56f, -0.5f, 0.56f, 0.5f, 0, 0.5f, -0.56f, 0.5f, 0.7f}
    };
    VFS vfs;

	/// <summary>
	/// levelid counts finished levels (0 and 1 are played, 2 ends the activity); optionid counts
	/// correct answers within the current level.
	/// </summary>
	int levelid, optionid;

	/// <summary>
	/// Animals of the current round; they are destroyed at the start of the next round.
	/// </summary>
	GameObject[] currentAnimals;
	
	/// <summary>
	/// Index in animals of the animal being counted.
	/// </summary>
	int choosed;
    int maxAnimals, minAnimals;


    /// <summary>
    /// Target count, static so PK3_MLN_SN5_OptionTouch can log it with each attempt.
    /// </summary>
    public static int nchoosed;
    /// <summary>
    /// Total animals shown: the target copies plus the distractors.
    /// </summary>
    int nanimals;

    /// <summary>
    /// Achievement card under which every touch is recorded.
    /// </summary>
    public enum cards
    {
        UAC_RCN
    }

    void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    /// <summary>
    /// Returns a key suffix for the question clip and text: for Spanish, a translated name ending
    /// in "a" or "as" gets "_f", making the key "companion_how_many_f"; otherwise the suffix is
    /// empty.
    /// </summary>
    string LangModifier(string word)
    {
        if (DataManager.lang == DataManager.LANGUAGE.ES)
        {
            if (word.EndsWith("a") || word.EndsWith("as"))
				return "_f";
		}
        return "";
	}

	/// <summary>
	/// Attaches AnimalClick with the name clip before the caller instantiates the prefab, so every
	/// copy speaks the animal's name when clicked.
	/// </summary>
	GameObject GetAnimalPrefab(int i)
    {
        var prefab = vfs.Get<GameObject>(animals[i]);
		var aclick = prefab.AddComponent<AnimalClick>();
		aclick.clip = vfs.Get<AudioClip>("name_" + animals[i]);
        return prefab;
    }

    void Start()
    {
        // With the asset bundle manager present, lookups use language, root and model locations;
        // otherwise they use editor paths for sounds and models.
        vfs = new VFS();
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
            vfs.AddLocation("AssetBundle/Experiences/Models/");
        }
		else
        {
            vfs.AddLocation("AssetBundle/S1G7_LIE_ANV/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Sounds/Value Words/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Experiences/Models/");
        }

		PrepareInstruction();
		ActivityManager.instance.PrepareCongratsCompanion();
        ViewManager.instance.bannerCompanion.PutInTop();
        HideBarOptions();
        // Limits cover every index of animals.
        animalIndexGenerator.SetLimits(0, animals.Length - 1);

        //Put this before load the attemps, because its necesary to know to charge the fallos in the bar, and this, only happend when the bar is set as interactive or not-interactive, depending the camera
        ActivityManager.instance.bar.SetInfo(6);

        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_MLN_SN5");
        ActivityManager.instance.InitAttemps("PK3_MLN_SN5");

        ActivityManager.instance.PlayTimer();
        // Flow continues in the coroutine: the intro clip plays, then NewLevel runs.
        StartCoroutine(PlayHowManyAnimals());
    }

	void PrepareInstruction()
	{
        // Only one instruction clip is loaded; PlayHowManyAnimals plays index 0.
        instructionsCompanion = new List<AudioClip>();

        var clip = vfs.Get<AudioClip>("companion_intro_help_me_how_many_animals");
        instructionsCompanion.Add(clip);
    }

    IEnumerator PlayHowManyAnimals()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(0);

        // Waits for the clip's full length so the first round starts after the intro.
        yield return new WaitForSeconds(audioSource.clip.length);
        NewLevel();
    }

	/// <summary>
	/// Plays a clip and finishes once it ends plus 0.15 s, so chained yields speak clips one after
	/// another with a short gap.
	/// </summary>
	IEnumerator PlayAudioCR(AudioClip clip)
	{
		audioSource.clip = clip;
		audioSource.Play();
		while (audioSource.isPlaying)
			yield return null;

        yield return new WaitForSeconds(0.15f);
    }

    /// <summary>
    /// Reveals the animals one at a time, 0.4 s apart; NewOption leaves them inactive so they
    /// appear here.
    /// </summary>
    IEnumerator DisplayAnimals()
	{
		foreach (var animal in currentAnimals)
		{
			animal.SetActive(true);
			yield return new WaitForSeconds(0.4f);
		}
	}

    /// <summary>
    /// DisplayAnimals is not awaited, so the animals appear while the question plays: "how many",
    /// the plural name clip, then "are there". Each option is then shown and its number spoken in
    /// turn. Buttons are enabled only after all options are read, so no answer can be given partway
    /// through.
    /// </summary>
    IEnumerator ShowOptionCR()
    {
        StartCoroutine(DisplayAnimals());
        var charname = DataManager.instance.GetTextNameCharacter(animals[choosed]);

        yield return StartCoroutine(PlayAudioCR(vfs.Get<AudioClip>("companion_how_many" + LangModifier(charname))));
        yield return StartCoroutine(PlayAudioCR(vfs.Get<AudioClip>("name_" + animals[choosed] + "_s")));
        yield return StartCoroutine(PlayAudioCR(vfs.Get<AudioClip>("companion_are_there")));
        while (audioSource.isPlaying)
            yield return null;

        foreach (var option in options)
        {
            option.gameObject.SetActive(true);
            option.SetUIOptionNormal();
			yield return StartCoroutine(PlayAudioCR(option.audioClip));
        }

        foreach (var option in options)
        {
            option.GetComponent<Button>().enabled = true;
            option.handHint = handHint;
        }
        yield return null;
    }

    /// <summary>
    /// Runs after a correct pick: fills one bar step, plays a congratulation with banner text, then
    /// after 1.7 s starts the next round.
    /// </summary>
    IEnumerator GoNextOptionCR()
    {
        ActivityManager.instance.bar.Increase();
        yield return new WaitForSeconds(0.7f);
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
        ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name));

        yield return new WaitForSeconds(1.7f);

        optionid++;
        // Three correct answers finish a level; two levels give the 6 bar steps set in Start.
        if (optionid >= 3)
        {
            levelid++;
            NewLevel();
        }
        else
        {
            NewOption();
        }
        yield return null;
    }

    /// <summary>
    /// Sets the minimum and maximum total animal count and the target count limits for the level;
    /// any level past 1 ends the activity instead of building a round.
    /// </summary>
    void NewLevel()
    {
        optionid = 0;
        if (levelid == 0)
        {
            maxAnimals = 4;
            minAnimals = 2;
            animalNumberGen.SetLimits(1, 3);
        }
        else if (levelid == 1)
        {
            minAnimals = 4;
            maxAnimals = 6;
            animalNumberGen.SetLimits(0, 5);
        }
        else
        {
            ViewManager.instance.bannerCompanion.HideMessageNow();
            ActivityManager.instance.DisplayFinishView();
            return;
        }
        NewOption();
    }

    /// <summary>
    /// Builds one round: clears the previous one, picks the target animal and count, labels the
    /// buttons so one holds the answer, spawns and lays out the hidden animals, sets the question
    /// text and wires the button handlers. Labels must be set before the clips are looked up by
    /// label text.
    /// </summary>
    void NewOption()
    {
		camera.backgroundColor = backgroundColors[backgColorId];
		backgColorId = (backgColorId + 1) % backgroundColors.Length;

		if (currentAnimals != null)
            foreach (var oldanimal in currentAnimals)
                Destroy(oldanimal);

        foreach (var option in options)
            option.gameObject.SetActive(false);

        choosed = animalIndexGenerator.GetNext();
        nchoosed = animalNumberGen.GetNext();

        // Integer Random.Range excludes its upper bound and returns min when both bounds are
        // equal, so at least one distractor is added. In level 0 with nchoosed 2, Range(max(1, 0),
        // 2) = 1, giving 3 animals; with nchoosed 3, Range(1, 1) = 1, giving 4.
        nanimals = nchoosed + Random.Range(Mathf.Max(1, minAnimals - nchoosed), maxAnimals - nchoosed);

        // Button labels are the first options.Length values of a random permutation of 5; if none
        // equals the target, a random button is overwritten with it, so one button always carries
        // the answer.
        var opts = MathUtils.RandomPermut(5);

        var answerAmongOptions = false;
        for (int e = 0; e < options.Length; e++)
        {
            var valor = opts[e];
            options[e].text.text = valor.ToString();
            if (valor == nchoosed)
                answerAmongOptions = true;
            options[e].correct = valor == nchoosed;
        }

        if (!answerAmongOptions)
        {
            var rndopt = Random.Range(0, options.Length);
            options[rndopt].correct = true;
            options[rndopt].text.text = nchoosed.ToString();
        }

        currentAnimals = new GameObject[nanimals];
        // Target copies fill the first nchoosed slots, and distractors fill the rest.
        var animal = GetAnimalPrefab(choosed);
        for (int n = 0; n < nchoosed; n++)
		{
			var instance = Instantiate(animal);
			currentAnimals[n] = instance;
		}

		for (int n = nchoosed; n < nanimals; n++)
        {
            var other = animalIndexGenerator.GetNext();
            // Redraws until the distractor differs from the target, so the counted animal never
            // shows up among the distractors; these draws also advance the sequence that picks the
            // next target.
            while (other == choosed)
                other = animalIndexGenerator.GetNext();

			var instance = Instantiate(GetAnimalPrefab(other));
			currentAnimals[n] = instance;
		}

        Bounds[] bounds = new Bounds[currentAnimals.Length];
        float sizeObjs = domain.size.x * animalRelativeSize;


        if (currentAnimals.Length > 0)
        {
            // Shuffled slot order, so the target copies land at random layout positions rather
            // than in the first slots.
            var ind = MathUtils.RandomPermut(currentAnimals.Length);
            for (int n = 0; n < currentAnimals.Length; n++)
            {
                // Each position is the arrangement fraction times the domain size, offset by the
                // domain's position; for example, with 2 animals and a domain 4 wide, the pair
                // (0.5, 0) lands 2 units right of the domain.
                currentAnimals[ind[n]].transform.position = new Vector3(
                    arrangement[nanimals][n * 2] * domain.size.x,
                    arrangement[nanimals][n * 2 + 1] * domain.size.y,
                    0) + domain.transform.position;
            }
        }

        // Bounds are measured here, before scaling, and are used in the loop below.
        for (int n = 0; n < currentAnimals.Length; n++)
        {
			Bounds b = SceneUtils.ComputeBounds(currentAnimals[n].transform);
            bounds[n] = b;
		}

		float eachScale = scaleFactor * arrangement[nanimals][arrangement[nanimals].Length-1];
        for (int n = 0; n < currentAnimals.Length; n++)
        {
            var b = bounds[n];
            currentAnimals[n].transform.localScale *= eachScale;

            var newc = b.center;
            // Shifts the animal by the pivot minus the bounds center measured before scaling; for
            // example, a center 0.5 above the pivot moves the animal 0.5 down.
            currentAnimals[n].transform.position += currentAnimals[n].transform.position - newc;

			currentAnimals[n].transform.Rotate(0f, animalRotY, 0f);

			// Kept hidden until DisplayAnimals reveals it.
			currentAnimals[n].SetActive(false);
        }

  
        string charname = DataManager.instance.GetTextNameCharacter(animals[choosed]);

        string questiontext = "";
        // Arabic builds the question text in the reverse order of the spoken clips; other
        // languages follow the clip order.
        if(DataManager.lang == DataManager.LANGUAGE.AR)
            questiontext = DataManager.instance.GetTextActivities("companion_are_there") + " " + DataManager.instance.GetTextNameCharacter(animals[choosed] + "_s").ToLower() + " " + 
            DataManager.instance.GetTextActivities("companion_how_many" + LangModifier(charname));
        else
            questiontext = DataManager.instance.GetTextActivities("companion_how_many" + LangModifier(charname)) + " " + 
            DataManager.instance.GetTextNameCharacter(animals[choosed] + "_s").ToLower() + " " + DataManager.instance.GetTextActivities("companion_are_there");

        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(questiontext);
        ViewManager.instance.bannerCompanion.ShowMessage(0);
        // The coroutine runs only up to its first wait here, so the option loop below finishes
        // before it reaches the options, and their clips are set by then.
        StartCoroutine(ShowOptionCR());

		foreach (var option in options)
		{
			var op = option;
			option.audioClip = vfs.Get<AudioClip>(option.text.text);
            // A correct pick plays the right sound, disables every button so no second answer
            // counts, and starts GoNextOptionCR; a wrong pick only plays the wrong sound. In both
            // cases the chosen number is spoken 0.4 s later.
            option.onSelect = () =>
            {
                if (op.correct)
                {
                    rightAudio.Play();
                    foreach (var other in options)
                        other.GetComponent<Button>().enabled = false;

                    StartCoroutine(GoNextOptionCR());                    
                }
                else
                {
                    wrongAudio.Play();
                }

                audioSource.clip = op.audioClip;
                audioSource.PlayDelayed(0.4f);

                return true;
            };

			// Kept hidden and disabled here; ShowOptionCR shows each option and enables the
			// buttons after reading them.
			option.gameObject.SetActive(false);
			option.GetComponent<Button>().enabled = false;
            option.ResetState();
		}

		// The hint starts on the first round in which it has not yet been shown.
		if (!handHint.showed)
			StartCoroutine(handHint.ShowHandHint(1));
	}

    void HideBarOptions()
    {
        foreach (var option in options)
        {
            option.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Speaks the animal's name when the model is clicked, using its own AudioSource created at
	/// Start; Unity sends OnMouseDown only to objects with a collider.
	/// </summary>
	class AnimalClick : MonoBehaviour
	{
		public AudioSource audioSource;
		public AudioClip clip;

		void Start()
		{
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.clip = clip;
		}

		private void OnMouseDown()
		{
			audioSource.Play();
		}
	}
}

/// <summary>
/// Records a touch on an option button as an attempt on card UAC_RCN, logging the target count and
/// whether the touched option is correct; it does nothing if the object has no OptionTextual.
/// </summary>
public class PK3_MLN_SN5_OptionTouch : MonoBehaviour
{
    public void Touch()
    {
        Debug.LogWarning(" - Touch " + PK3_MLN_SN5.nchoosed);
        OptionTextual currentTextual = gameObject.GetComponent<OptionTextual>();
        if (currentTextual)
        {
            if (currentTextual.correct)
            {
                ActivityManager.instance.AddAttempt(PK3_MLN_SN5.cards.UAC_RCN.ToString(), PK3_MLN_SN5.nchoosed.ToString(), true);
                ActivityManager.instance.SetOptionInCard(true, PK3_MLN_SN5.cards.UAC_RCN.ToString(), PK3_MLN_SN5.nchoosed.ToString(), false);
            }
            else
            {
                ActivityManager.instance.AddAttempt(PK3_MLN_SN5.cards.UAC_RCN.ToString(), PK3_MLN_SN5.nchoosed.ToString(), false);
                ActivityManager.instance.SetOptionInCard(false, PK3_MLN_SN5.cards.UAC_RCN.ToString(), PK3_MLN_SN5.nchoosed.ToString(), false);
            }
        }
    }
}
