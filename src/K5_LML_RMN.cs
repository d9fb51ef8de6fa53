/*
 * Runs a xylophone melody activity in two passes. A chosen melody first plays back by itself as a
 * stream of note circles scrolling past the bars, then comes back as a challenge in which the
 * learner taps the bars in time. Start builds the xylophone, attaches a Key component to each bar
 * and fills the melody list. Picking a melody leads through StartMelodyByID to PrepareTrack, which
 * turns the sequence into keyframes, and then to PlayTrack, which spawns the circles. Update and
 * OnKey share trackIndex: time passing a note moves it on, and so does each tap, so each note is
 * judged once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class K5_LML_RMN : LearningActivity {
    /// <summary>
    /// Track units advanced per second; trackTime grows by speed times elapsed seconds, so with
    /// speed 4 a note of length 1 passes in a quarter second.
    /// </summary>
    public float speed = 4;
    /// <summary>
    /// World distance per track unit, used both to space the circles and to scroll their container.
    /// </summary>
    public float trackExtend = 1;

    public SplitMelody splitSelected;
    /// <summary>
    /// Set in Start to "1" or "2" from splitSelected.
    /// </summary>
    public static string numberSplit;

    /// <summary>
    /// Note circle objects in track order; once GenerateCircles has run, index i matches track[i].
    /// </summary>
    List<GameObject> circles = new List<GameObject>();
	
	/// <summary>
	/// Each sequence is space-separated pairs of note name and length; lower-case "do" is the low C
	/// (index 0) and upper-case "DO" the high C (index 7).
	/// </summary>
	Melody[] melodiesSplit1 = {
		new Melody(idMelody.little_star, cards.UAC_RMLT, "do 1 do 1 sol 1 sol 1 la 1 la 1 sol 2 fa 1 fa 1 mi 1 mi 1 re 1 re 1 do 2 sol 1 sol 1 fa 1 fa 1 mi 1 mi 1 re 2 sol 1 sol 1 fa 1 fa 1 mi 1 mi 1 re 2"),
		new Melody(idMelody.happy_birthday, cards.UAC_RMHB, "do 2 do 1 re 2 do 2 fa 2 mi 4 do 1 do 1 re 2 do 2 sol 2 fa 4 do 1 do 1 DO 2 la 2 fa 2 mi 2 re 2 si 1 si 1 la 2 fa 2 sol 2 fa 2"),
		new Melody(idMelody.ode_to_joy, cards.UAC_RMOJ, "mi 1 fa 1 sol 1 sol 1 fa 1 mi 1 re 1 do 1 do 1 re 1 mi 1 mi 1.5 re 0.5 re 3 mi 1 fa 1 sol 1 sol 1 fa 1 mi 1 re 1 do 1 do 1 re 1 mi 1 re 1.5 do 0.5 do 3"),
	};
	
    Melody[] melodiesSplit2 = {
		new Melody(idMelody.white_christmas, cards.UAC_RMWC , "mi 1 mi 1 mi 2 mi 1 mi 1 mi 2 mi 1 sol 1 do 1.5 re 0.5 mi 4 fa 1 fa 1 fa 1 fa 1 fa 1 mi 1 mi 1 mi 1 mi 1 re 1 re 1 mi 1 re 2 sol 2 mi 1 mi 1 mi 2 mi 1 mi 1 mi 2 mi 1 sol 1 do 1.5 re 0.5 mi 4 fa 1 fa 1 fa 1 fa 1 fa 1 mi 1 mi 1 mi 1 sol 1 sol 1 fa 1 re 1 do 2"),
		new Melody(idMelody.aserrin_aserran, cards.UAC_RMAA, "sol 1 sol 1 do 2 sol 1 sol 1 mi 2 sol 1 sol 1 la 1 sol 1 la 1 si 1 do 2 sol 1 sol 1 do 1 do 1 sol 1 sol 1 mi 1 mi 1 sol 1 sol 1 la 1 sol 1 la 1 si 1 do 2"),
		new Melody(idMelody.minuet_in_g_major, cards.UAC_RMMG, "sol 2 do 1 re 1 mi 1 fa 1 sol 2 do 2 do 2 la 2 fa 1 sol 1 la 1 si 1 DO 2 DO 2 DO 2 fa 2 sol 1 fa 1 mi 1 re 1 mi 2 fa 1 mi 1 re 1 do 1 re 2 mi 1 re 1 do 1 re 1 do 2")
    };

    public UIHandMove handHintSecondary;

    public enum SplitMelody
    {
        SPLIT_1 = 0,
        SPLIT_2 = 1,
    }

    enum cards
    {
        UAC_RMLT = 0,
        UAC_RMHB = 1,
        UAC_RMOJ = 2,
        UAC_RMWC = 3,
        UAC_RMAA = 4,
        UAC_RMMG = 5,
    }

    enum idMelody
    {
        happy_birthday = 0,
        ode_to_joy = 1,
        little_star = 2,
        minuet_in_g_major = 3,
        aserrin_aserran = 4,
        white_christmas = 5,
    }

    /// <summary>
    /// Pairs a melody id with its achievement card id and its note sequence.
    /// </summary>
    struct Melody
	{
		public idMelody name;
        public string sequence;
        public cards idCard;

		public Melody(idMelody n, cards ac, string s)
        {
			name = n;
            idCard = ac;
            sequence = s;
        }
	}

    /// <summary>
    /// One note of a track: t is its start time in track units and note its bar index in keyNames.
    /// </summary>
    struct Keyframe
    {
        public float t;
        public int note;
    }
    Keyframe[] track;
    int trackIndex;
    float trackTime;
    float trackLength;

    public float startDelay = 2;
    public Transform xiloParent;
    public Transform canvasTransform;
    public Transform noteCirclesContainer;
    bool playingTrack;
    bool playSample;
    /// <summary>
    /// Note names as written in sequences; their order is the bar order, so index i means bar i in
    /// every array below.
    /// </summary>
    string[] keyNames = { "do", "re", "mi", "fa", "sol", "la", "si", "DO" };
    string[] keyES = { "DO", "RE", "MI", "FA", "SOl", "LA", "SI", "DO2" };
	string[] keySlug = { "C", "D", "E", "F", "G", "A", "B", "C" };
    string[] keyEN =  { "C", "D", "E", "F", "G", "A", "B", "C2" };
    /// <summary>
    /// Clip names loaded for the bars, in the same order as keyNames.
    /// </summary>
    string[] keyAudioNames = { "DO", "RE", "MI", "FA", "SOL", "LA", "SI", "DO_minus" };
    public float baseOrthoSize;
    public float sampleTrackOffset;
    int currentCircle;

    GameObject noteCirclePrefab;
    public new Camera camera;
    VFS melodiesVfs;
    VFS xiloVfs;

    Melody currentMelody;
    Melody[] melodies;
    
    string[] commands;
    /// <summary>
    /// Attached at run time to each xylophone bar; it plays the bar's sound, spawns a wave effect
    /// and dips the bar briefly.
    /// </summary>
    class Key : MonoBehaviour
    {
        public K5_LML_RMN parent;
        public int index;
        public AudioSource audio;
        float downt;
        Vector3 startp;
        private void Start()
        {
            startp = transform.localPosition;
        }
        public void Play()
        {
            audio.Play();
			var particle = Instantiate(parent.wavesPrefab);
			particle.transform.SetParent(transform, false);
            var b = GetComponent<Collider>().bounds;
            // Places the wave at the top centre of the bar's collider.
            particle.transform.position = b.center + Vector3.up*b.size.y*0.5f;
            // Lowers the bar by 0.1 units; Update puts it back at startp once downt drops below
            // zero, 0.25 seconds later.
            transform.localPosition = startp - Vector3.up * 0.1f;
            downt = 0.25f;
        }

        private void OnMouseDown()
        {
            // Clicks over UI elements are ignored so a tap on a button doesn't also strike a bar.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                return;

            // Taps count only during the challenge, not while the sample plays or when no track is
            // running.
            if (!parent.playSample && parent.playingTrack)
            {
                Play();
                parent.OnKey(index);

                parent.handHintSecondary.HideHand();
            }
        }
        private void Update()
        {
            if (downt > 0)
            {
                downt -= Time.deltaTime;
                if (downt < 0)
                {
                    transform.localPosition = startp;
                }
            }
        }
    }

    private GameObject wavesPrefab;

    [Header("NOTES")]

    public TextMesh doNote;
    public TextMesh reNote;
    public TextMesh miNote;
    public TextMesh faNote;
    public TextMesh soloNote;
    public TextMesh laNote;
    public TextMesh siNote;
    public TextMesh do2Note;

    GameObject xylophone;
    Key[] keys;
    int currentNote;
    string[] keyTexts;
    /// <summary>
    /// Spawns one labelled circle per note from commands, so PrepareTrack must run first. Each
    /// circle sits at its start time times trackExtend; for example, "do 1 re 2 mi 1" with
    /// trackExtend 1 places circles at y 0, 1 and 3.
    /// </summary>
    void GenerateCircles()
    {
        var t = 0f;

        ClearCircles();

        for (int i = 0; i < commands.Length; i += 2)
        {
            var kn = commands[i];
            // Durations are parsed with the invariant culture, so "1.5" reads the same on every
            // device.
            var l = float.Parse(commands[i + 1], System.Globalization.CultureInfo.InvariantCulture);

            var circle = Instantiate(noteCirclePrefab);
            circle.transform.SetParent(noteCirclesContainer, false);
            circles.Add(circle);
            var txt = SceneUtils.GetObject(circle.transform, "text").GetComponent<Text>();
            txt.text = keyTexts[Array.IndexOf(keyNames, kn)];
            circle.transform.localPosition = new Vector3(0, t * trackExtend, 0);
            t += l;
        }
    }
    /// <summary>
    /// Destroys every circle and empties the list so indices start again at zero for the next run.
    /// </summary>
    void ClearCircles()
    {
        foreach (var c in circles)
            Destroy(c);
        circles.Clear();
    }
    /// <summary>
    /// Splits the sequence and builds keyframes with running start times; for example, "do 1 do 1
    /// sol 1" gives t 0, 1 and 2 with notes 0, 0 and 4, and a trackLength of 3. Tokens must be
    /// name/length pairs separated by single spaces, and each name must be in keyNames, since
    /// IndexOf is case-sensitive and returns -1 for anything else.
    /// </summary>
    private void PrepareTrack(string s)
    {
        commands = s.Split(' ');
        
        var track = new List<Keyframe>();
        var t = 0f;
        

        for (int i = 0; i < commands.Length; i+=2)
        {
            var kn = commands[i];
            var l = float.Parse(commands[i + 1], System.Globalization.CultureInfo.InvariantCulture);

            Keyframe k;
            k.t = t;
            t += l;
            k.note= Array.IndexOf(keyNames, kn);
            track.Add(k);
        }
        trackLength = t;

        this.track = track.ToArray();
    }

    /// <summary>
    /// Judges a tap against the note at trackIndex and marks that circle right or wrong. It records
    /// the attempt under the current melody's card id and note name, then highlights the next
    /// circle.
    /// </summary>
    public void OnKey(int i)
    {
        if (playSample || !playingTrack)
            return;

        // Update may already have moved trackIndex past the last note.
        if (trackIndex >= circles.Count)
            return;

		var nota = keyNames[track[trackIndex].note];
        if (i != track[trackIndex].note)
        {
            circles[trackIndex].GetComponent<Animator>().SetBool("wrong", true);
            Debug.Log(" = Note " + i + " " + nota + " INCORRECT");
            ActivityManager.instance.SetOptionInCard(false, currentMelody.idCard.ToString(), nota, false);
			ActivityManager.instance.AddAttempt(currentMelody.idCard.ToString(), nota, false);
		}
        else
        {
            circles[trackIndex].GetComponent<Animator>().SetBool("right", true);
			Debug.Log(" = Note " + i + " " + nota + " CORRECT");
			ActivityManager.instance.SetOptionInCard(true, currentMelody.idCard.ToString(), nota, false);
			ActivityManager.instance.AddAttempt(currentMelody.idCard.ToString(), nota, true);
        }
		
        // Once past this note, Update's loop no longer reaches it, so a tapped note is never also
        // marked missed.
        trackIndex++;
        if (trackIndex < circles.Count)
        {
            circles[trackIndex].GetComponent<Animator>().SetBool("hl", true);
        }
	}

    float timeEnd;

    void Awake(){
		ViewManager.instance.bannerCompanion.SetBannerWhite();
	}

    void Start()
    {
        melodiesVfs = new VFS();
        xiloVfs = new VFS();
		center.gameObject.SetActive(false);
        // When the asset bundle manager exists, files come from bundles, with the xylophone
        // locations listing the language folder ahead of the root. Otherwise they come from local
        // AssetBundle folders.
        if (ABManager.GetInstance() != null)
        {
            melodiesVfs.useAB = true;
            xiloVfs.useAB = true;

            melodiesVfs.AddLocation("/");
            xiloVfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            xiloVfs.AddLocation("/");
        }
		else
        {
			xiloVfs.AddLocation("AssetBundle/Xylophone/");
			xiloVfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
			melodiesVfs.AddLocation("AssetBundle/Melodies/");
        }

        keys = new Key[keyAudioNames.Length];

        xylophone = Instantiate(xiloVfs.Get<GameObject>("Prefabs/Xylophone"));
        wavesPrefab = Resources.Load<GameObject>("Prefabs/Others/wave2");

        if (splitSelected == SplitMelody.SPLIT_1)
        {
            melodies = melodiesSplit1;
            numberSplit = "1";
        }
        else
        {
            melodies = melodiesSplit2;
            numberSplit = "2";
        }

		xylophone.transform.SetParent(xiloParent);
        xylophone.transform.localPosition = new Vector3(-0.32f, -0.4f, 0.34f);
        xylophone.transform.localEulerAngles = new Vector3(0, 0, 0);

        GameObject alama = xylophone.transform.Find("xylophone").transform.Find("xylophone_base").gameObject;
        if(alama != null)
        {
            alama.SetActive(false);
        }
        

        noteCirclePrefab = xiloVfs.Get<GameObject>("Prefabs/notec");

        // Bar labels default to the Spanish names; English names are used for English and for
        // Arabic with English as the extra language.
        keyTexts = keyES;
        if (DataManager.lang == DataManager.LANGUAGE.EN)
            keyTexts = keyEN;


        if (DataManager.lang == DataManager.LANGUAGE.AR && DataManager.lang_ext == DataManager.LANGUAGE.EN)
            keyTexts = keyEN;



        // Bar objects are named xylophone_bar_01 to xylophone_bar_08, so bar i gets clip
        // keyAudioNames[i], label textn i, and reports index i to OnKey.
        for (int i = 0; i < keys.Length; i++)
        {
            var k = SceneUtils.GetObject (xylophone.transform, "xylophone_bar_0"+(i+1)).gameObject.AddComponent<Key>();
            k.audio = k.gameObject.AddComponent<AudioSource>();
            k.audio.clip = xiloVfs.Get<AudioClip>("Sounds/Notes/" + keyAudioNames[i]);
            k.audio.playOnAwake = false;
            k.parent = this;
            k.index = i;
            keys[i] = k;



            SceneUtils.GetObject(xiloParent, "textn" + i).GetComponent<TextMesh>().text = keyTexts[i];
        }

        melodyIndex = 0;
        
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_LML_RMN", false);
        ActivityManager.instance.InitAttemps("K5_LML_RMN", false);

        PrepareInstructions();

		ViewManager.instance.ReviewSizeDevice();
		ViewManager.instance.bannerCompanion.ResizeUIElements();
		ActivityManager.instance.PrepareCongratsCompanion();
		ActivityManager.instance.DisplayButtonExitFirst();

        BuildListMelodies();


		ActivityManager.instance.PlayTimer();

        // The melody list ignores input until PlayIntroAndSelect has finished its first clip.
        canvasGroupList.blocksRaycasts = false;
		StartCoroutine(PlayIntroAndSelect());
    }

	IEnumerator StartChallenge()
    {
        yield return new WaitForSeconds(2f);
        playSample = false;
        PlayTrack();
    }

    /// <summary>
    /// Starts a run over the current track and is used for both the sample and the challenge.
    /// trackTime starts at -startDelay*speed; with startDelay 2 and speed 4 it begins at -8, so the
    /// first note at t 0 is reached after 2 seconds.
    /// </summary>
    void PlayTrack()
    {
        // Gives one second after the last note passes before the run ends.
        timeEnd = 1;
        GenerateCircles();

        circles[0].GetComponent<Animator>().SetBool("hl", true);

        trackIndex = 0;
        trackTime = -startDelay * speed;

        playingTrack = true;

        var p = noteCirclesContainer.localPosition;
        // Pushes the circles far out of view until Update sets their scrolling position.
        p.y = -1e+23f;
        noteCirclesContainer.localPosition = p;
		center.gameObject.SetActive(true);
	}

    private void Update()
    {
        // Scales the xylophone with the screen aspect; for example, baseOrthoSize 0.5 and aspect
        // 1.6 give a scale of 0.8.
        xiloParent.localScale = Vector3.one * (baseOrthoSize * camera.aspect);
        if (playingTrack)
        {
            trackTime += Time.deltaTime * speed;

            // Loops so that several notes passed in one long frame are all handled. In the sample,
            // each passing note is played and marked right; in the challenge, a note reached by
            // time without a tap is marked wrong.
            while (trackIndex < track.Length && track[trackIndex].t < trackTime)
            {
                if (trackIndex < track.Length - 1)
                {
                    circles[trackIndex + 1].GetComponent<Animator>().SetBool("hl", true);
                }
                if (playSample)
                {
                    keys[track[trackIndex].note].Play();
                    circles[trackIndex].GetComponent<Animator>().SetBool("right", true);
                }
                else
                {
                    circles[trackIndex].GetComponent<Animator>().SetBool("wrong", true);
                }

                currentNote= track[trackIndex].note;
                currentCircle = trackIndex;
                trackIndex++;
            }

            var p = noteCirclesContainer.localPosition;
            // The circle whose start time equals trackTime sits at the container's origin; in the
            // sample the whole view is shifted by sampleTrackOffset.
            p.y = -trackTime * trackExtend;
            if (playSample)
                p.y += sampleTrackOffset;
            noteCirclesContainer.localPosition = p;
            
            // After the last note, timeEnd counts down. The sample then plays the prepared
            // instruction and shows the begin button, while the challenge advances the progress
            // bar and shows the finish button.
            if (trackIndex == track.Length)
             {
                timeEnd -= Time.deltaTime;
                if (timeEnd < 0)
                {
                    playingTrack = false;

                    if (playSample)
                    {
                        StartCoroutine(PlayPrepared());
                        buttonBeginManual.SetActive(true);
                    }
                    else
                    {
                        ActivityManager.instance.bar.Increase();
                        buttonFinish.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the melody whose enum name as a string equals n, which is the form UIMelodyOption ids
    /// take. This path sets currentMelody, whose card id OnKey reports; with no match, nothing
    /// starts.
    /// </summary>
    public void StartMelodyByID(string n)
    {
        int index = 0;
		foreach(Melody m in melodies)
        {
            Debug.Log(" - " + m.name.ToString() + " " + n);
			if (m.name.ToString() == n)
            {
                melodyIndex = index;
                currentMelody = m;
                StartMelody();
                break;
            }
            index++;
        }
    }

    public void StartMelody(int index)
    {
        melodyIndex = index;
        StartMelody();
    }

    /// <summary>
    /// Starts the sample playback of melodies[melodyIndex]; the challenge later replays the same
    /// prepared track.
    /// </summary>
    void StartMelody()
    {
        PrepareTrack(melodies[melodyIndex].sequence);
        playSample = true;
        PlayTrack();
    }

    int melodyIndex;

    [Header("SOUNDS")]
    public AudioSource audioSource;
    public AudioSource audioNamesMelodies;
    //Instructions
	List<AudioClip> instructionsCompanion = null;
	/// <summary>
	/// Clips are stored in the order the instruction coroutines index them: 0 intro, 1 select, 2
	/// listen, 3 prepared.
	/// </summary>
	void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();

		var clip = xiloVfs.Get<AudioClip>("companion_intro_help_me_play_melodies");
        instructionsCompanion.Add(clip);

		clip = xiloVfs.Get<AudioClip>("companion_xilo_select_melody_to_play");
        instructionsCompanion.Add(clip);

		clip = xiloVfs.Get<AudioClip>("companion_xilo_listen_carefully_play");
        instructionsCompanion.Add(clip);
        
        clip = xiloVfs.Get<AudioClip>("companion_xilo_prepared_play_each_note");
        instructionsCompanion.Add(clip);
    }
    /// <summary>
    /// Plays the intro and waits its length plus one second. It then plays the select prompt, opens
    /// the list to input and shows the hand hint, and that second banner has no timed hide.
    /// </summary>
    IEnumerator PlayIntroAndSelect()
    {

        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1, false);
 		yield return new WaitForSeconds(audioSource.clip.length + 1);

        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();
        canvasGroupList.blocksRaycasts = true;
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(0, false);
        StartCoroutine(handHint.ShowHandHint(0));

    }

    /// <summary>
    /// After the listen clip plus one second, starts the melody last chosen in the list.
    /// </summary>
    IEnumerator PlayListenCarefully()
    {

        audioSource.clip = instructionsCompanion[2];
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1, false);
        yield return new WaitForSeconds(audioSource.clip.length + 1);
        StartMelodyByID(UIMelodyOption.lastOptionSelected);
	}

    IEnumerator PlayPrepared()
    {
        audioSource.clip = instructionsCompanion[3];
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1, false);
        yield return new WaitForSeconds(audioSource.clip.length + 1);

	}

    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
        ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(0, false);
    }

    public Sprite GetImageMelody(string n)
    {
		string path = "Images/icon_melody_" + n;
        Debug.Log(" - path: " + path);
        return melodiesVfs.Get<Sprite>(path);
	}

	public AudioClip GetAudioClipMelody(string n)
    {
		string path = "Sounds/" + DataManager.lang.ToString() + "/" + n;
		return melodiesVfs.Get<AudioClip>(path);
	}

	[Header("UI")]
	public CanvasGroup canvasGroupList;
    public GameObject melodyOption;
    public RectTransform scrollView;
    public RectTransform viewport;
    public RectTransform content;

    public GameObject goalPortrait;
    public GameObject goalLandscape;

    public RectTransform center;

	List<UIMelodyOption> uiMelodyOptions;
	/// <summary>
	/// Stacks one option per melody downward from below the banner. Each is 80% of the screen width
	/// wide and 22% of that wide, spaced by 10% of its height; for example, a width of 1000 gives
	/// options of 800 by 176 with 17.6 between them.
	/// </summary>
	public void BuildListMelodies()
    {
		uiMelodyOptions = new List<UIMelodyOption>();

        float width = 0, height = 0;
        float startY = 0, spaceY = 0;
        Debug.Log("<ui> w: " + DataManager.instance.width);
		if (ViewManager.instance.IsTablet())
		{
			width = DataManager.instance.width*80/100;
			height = width * 22 / 100;
			Debug.Log("<ui> tablet: " + width + " " + height);
		}
		else
		{
			width = DataManager.instance.width*80/100;
			height = width * 22 / 100;
			Debug.Log("<ui> phone: " + width + " " + height);
		}
        startY = -ViewManager.instance.bannerCompanion.hB*2.5f;
        spaceY = height * 10 / 100;


		viewport.anchorMax = scrollView.anchorMax;
		viewport.anchorMin = scrollView.anchorMin;

		content.anchoredPosition = new Vector2(0, 0);

		foreach (Melody m in melodies)
		{
			Melody md = m;
			GameObject newOption = Instantiate(melodyOption);
			newOption.SetActive(true);
			UIMelodyOption opt = newOption.GetComponent<UIMelodyOption>();
			opt.mainScript = this;
			opt.name = md.name.ToString();
			opt.id = opt.name;

			opt.textNameMelody.text = DataManager.instance.GetTextActivities(opt.id);
			opt.textAC.text = GetACMelody(md.idCard.ToString());
			opt.clipNameMelody = GetAudioClipMelody(opt.name);
			opt.imageIcon.sprite = GetImageMelody(opt.name);

			newOption.transform.SetParent(content.transform, false);

			RectTransform rt = newOption.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(width, height);
			rt.anchoredPosition = new Vector2(0, startY);
            startY = startY - height - spaceY;
		}
	}

    /// <summary>
    /// Returns the achievement percentage of the card with that id to two decimals, so 42.5 becomes
    /// "42.50%", or "0%" when no card matches.
    /// </summary>
    public string GetACMelody(string ac)
    {
        foreach (ACUnique au in ActivityManager.instance.cardsUnique)
        {
            if (au.id.Equals(ac))
            {
                Debug.Log("Found");
                return au.achievementPercentage.ToString("0.00") + "%";
            }
        }
        return "0%";
    }

    public void DisableOptionsInList()
    {
        foreach (var keyItem in uiMelodyOptions)
        {
			UIMelodyOption opt = keyItem.GetComponent<UIMelodyOption>();

		}
	}

	[Header("BUTTONS")]
	public GameObject buttonBeginManual;
	public GameObject buttonFinish;


    /// <summary>
    /// Clears the sample's circles and starts the challenge two seconds later; PlayTrack rebuilds
    /// the circles from the same commands.
    /// </summary>
    public void BeginManual()
    {
        StopAndHideMessageCompanion();
        buttonBeginManual.SetActive(false);

        ClearCircles();

        StartCoroutine(StartChallenge());

        StartCoroutine(handHintSecondary.ShowHandHint(0));
    }

    public void Finish()
    {
        buttonFinish.SetActive(false);
        ActivityManager.instance.DisplayFinishView();
    }
    /// <summary>
    /// Called once a melody name has played: it locks and fades out the list, then the listen clip
    /// leads into the sample.
    /// </summary>
    public void EnableUIMelodyToBegin()
    {
        StopAndHideMessageCompanion();
        canvasGroupList.interactable = false;
		canvasGroupList.blocksRaycasts = false;
		StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(canvasGroupList, 1));

        StartCoroutine(PlayListenCarefully());


		ActivityManager.instance.bar.SetInfo(1, false);
    }

    /// <summary>
    /// Stops and hides the banner only while an instruction clip is still playing.
    /// </summary>
    private void StopAndHideMessageCompanion()
    {
		if (audioSource.isPlaying)
		{
			audioSource.Stop();
			ViewManager.instance.bannerCompanion.HideMessageNow();
		}
	}

    /// <summary>
    /// Places the xylophone and chooses the goal marker and centre scale for the given orientation.
    /// </summary>
    private void OnScreenResized(ViewManager.ORIENTATION_SCREEN orientation)
    {
        Vector3 pos = Vector3.zero;
		if (orientation == ViewManager.ORIENTATION_SCREEN.portrait)
        {
            pos = new Vector3(0, -1.8f, 3);
            goalPortrait.SetActive(true);
            goalLandscape.SetActive(false);
            center.localScale = Vector2.one * 0.5f;
        }
		else
        {
            pos = new Vector3(0, -6.3f, 10);
			goalPortrait.SetActive(false);
			goalLandscape.SetActive(true);
			center.localScale = Vector2.one * 0.2f;
		}
        xiloParent.transform.localPosition = pos;
    }
}
