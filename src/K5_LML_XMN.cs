/*
 * Runs a xylophone note-identification round. Start sets up the asset locations, places the
 * xylophone, attaches a Key with its own clip to each of the eight bars and reorders the note
 * sequence. PlayIntro plays the intro and then SetNextNote. SetNextNote announces the target note
 * and starts PlayNote, which plays the note and its spoken name and shows 3D letters before
 * unlocking the bars. A tap goes through Key.OnMouseDown to OnKey, which records the attempt. On a
 * match, OnKey runs RightNoteCR, which moves to the next note or the finish view. The enabledKeys
 * and rewarding flags keep input from overlapping these coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class K5_LML_XMN : LearningActivity
{
    private enum cards
    {
        UAC_RNM
    }

    public AudioVisualizer visualizer;
    public Transform xyloParent;
    public float growAmount = 0.2f;

    public Transform noteNames;
    public Transform noteNumbers;

    public Transform lettersParent;
    public AudioSource audioRight;
    public AudioSource audioWrong;
    public string textTest;

    /// <summary>
    /// Start replaces this with MathUtils.RandomPermut(8); each entry indexes keys and notes.
    /// </summary>
    int[] sequence = { 0, 1, 2, 3, 4, 5, 6, 7 };

    /// <summary>
    /// The name shown for each bar, in bar order; the eighth bar repeats the first name.
    /// </summary>
    string[] notes_es = {
        "DO",
        "RE",
        "MI",
        "FA",
        "SOL",
        "LA",
        "SI",
        "DO"
    };

    string[] notes_en = {
        "C",
        "D",
        "E",
        "F",
        "G",
        "A",
        "B",
        "C"
    };

    /// <summary>
    /// Clip names under Sounds/Notes, one per bar; the eighth bar shares its shown name with the
    /// first but has its own clip.
    /// </summary>
    string[] keyAudioNames = {
        "DO",
        "RE",
        "MI",
        "FA",
        "SOL",
        "LA",
        "SI",
        "DO_minus"
    };

    /// <summary>
    /// Read by OnKey through currentNote for the card id and English key, so the order must match
    /// the bars.
    /// </summary>
    MusicNotes[] notes = {
	new MusicNotes("DO",  "C" , "DO", "UAC_RNMC"),
        new MusicNotes("RE",  "D" , "RE", "UAC_RNMD"),
	new MusicNotes("MI",  "E" , "MI", "UAC_RNME"),
	new MusicNotes("FA",  "F" , "FA", "UAC_RNMF"),
	new MusicNotes("SOL", "G" , "SOL", "UAC_RNMG"),
	new MusicNotes("LA",  "A" , "LA", "UAC_RNMA"),
	new MusicNotes("SI",  "B" , "SI", "UAC_RNMB"),
	new MusicNotes("DO",  "C" , "DO_minus", "UAC_RNMCM")
    };

    GameObject xylophone;
    public AudioSource noteNameAudio;
    

    public Color grayColor = Color.gray;
    public float letterExtend = 10.0f;
    public float letterParentScale = 1.0f;
    /// <summary>
    /// Parent scale for names of one, two or three letters, indexed by length minus one.
    /// </summary>
    float[] scalesSize = { 1.621422f, 1.055421f, 0.7097386f };

    /// <summary>
    /// vfs loads the prefab, note clips, instructions and letter prefabs; noteNamesVfs loads the
    /// spoken note names.
    /// </summary>
    VFS vfs;
    VFS noteNamesVfs;

    List<GameObject> letters = new List<GameObject>();

    int levelid;
    /// <summary>
    /// The number of notes already started; it also decides how much help is shown and when the
    /// activity ends.
    /// </summary>
    int seqi;
    Key[] keys;
    string currentNoteText;
    public AudioSource audioSource;
    int currentNote;
    /// <summary>
    /// enabledKeys gates bar taps; rewarding stops PlayNote from unlocking the bars while
    /// RightNoteCR runs.
    /// </summary>
    bool enabledKeys;
    bool rewarding;

    void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerWhite();
    }

    void Start()
    {
        vfs = new VFS(new string[] { });
        noteNamesVfs = new VFS(new string[] { });

        // For Arabic, the secondary language chooses between the English and Spanish names; every
        // other language except English uses the Spanish names.
        string[] usedNotes = (DataManager.lang == DataManager.LANGUAGE.EN ? notes_en : notes_es);
        if (DataManager.lang == DataManager.LANGUAGE.AR)
            usedNotes = (DataManager.lang_ext == DataManager.LANGUAGE.EN ? notes_en : notes_es);


        // Without an ABManager instance, locations are folder paths; otherwise both VFS instances
        // set useAB and use short, language-keyed locations.
        if (ABManager.GetInstance() == null)
        {
            vfs.AddLocation("AssetBundle/Xylophone/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("AssetBundle/Letters Yellow 3D/Models/Prefabs/");

            noteNamesVfs.AddLocation("AssetBundle/Letters/Sounds/" + DataManager.lang.ToString().ToUpper() + "/");
        }
        else
        {
            vfs.useAB = true;
            // Note names come from /en/ when English is the language, or the secondary language
            // under Arabic; otherwise they come from that language's Notes Names folder.
            noteNamesVfs.useAB = true;

            // setting location to notesnames to and fro english and arabic languages
            if (DataManager.lang == DataManager.LANGUAGE.AR)
            {
                if (DataManager.lang_ext == DataManager.LANGUAGE.EN)
                    noteNamesVfs.AddLocation("/en/"); // english
                else
                    noteNamesVfs.AddLocation("/Sounds/Notes Names/" + DataManager.lang.ToString().ToUpper() + "/");
            }
            else
            {
                if (DataManager.lang == DataManager.LANGUAGE.EN)
                    noteNamesVfs.AddLocation("/en/"); // english
                else
                    noteNamesVfs.AddLocation("/Sounds/Notes Names/" + DataManager.lang.ToString().ToUpper() + "/");
            }
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
            


        
        // One progress step per note, eight in all.
        ActivityManager.instance.bar.SetInfo(notes.Length);
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_LML_XMN");
        ActivityManager.instance.InitAttemps("K5_LML_XMN");
   
        GameObject prefabKey1 = vfs.Get<GameObject>("Prefabs/Xylophone");
        xylophone = Instantiate(prefabKey1);
        xylophone.transform.SetParent(xyloParent);
        xylophone.transform.localPosition = new Vector3(0f, 0f, 0f);
        xylophone.transform.localEulerAngles = new Vector3(0f, 0f, 0f);


        PrepareInstructions();
        ActivityManager.instance.PrepareCongratsCompanion();

        sequence = MathUtils.RandomPermut(8);

        // Bars are found by the child names xylophone_bar_01 to _08, so the prefab needs them;
        // each Key gets its own AudioSource and a link back for OnKey.
        keys = new Key[8];
        for (int i = 0; i < keyAudioNames.Length; i++)
        {
   		Key key = SceneUtils.GetObject(xylophone.transform, "xylophone_bar_0" + (i + 1)).gameObject.AddComponent<Key>();
		key.audio = key.gameObject.AddComponent<AudioSource>();
		key.audio.clip = vfs.Get<AudioClip>("Sounds/Notes/" + keyAudioNames[i]);
		key.audio.playOnAwake = false;
		key.parent = this;
		key.text = usedNotes[i];
		key.index = i;
            keys[i] = key;

            // The labels textn0 to textn7 show the same names as the keys.
            SceneUtils.GetObject(noteNames, "textn" + i).GetComponent<TextMesh>().text = usedNotes[i];
        }

	// Tapping the letters replays the current note through NoteNamePop.
	lettersParent.gameObject.AddComponent<NoteNamePop>().parent = this;

        ActivityManager.instance.PlayTimer();
        StartCoroutine(PlayIntro());
    }

    void PrepareInstructions()
    {
        // Index 0 is the intro read by PlayIntro; index 1 is the per-note prompt read by
        // SetNextNote.
        instructionsCompanion = new List<AudioClip>();

		AudioClip instruccionesClip = vfs.Get<AudioClip>("companion_intro_help_me_identify_musical_notes");
		instructionsCompanion.Add (instruccionesClip);



        AudioClip playClip = vfs.Get<AudioClip>("companion_xilo_play_note");
        instructionsCompanion.Add(playClip);
    }

    IEnumerator PlayIntro()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();

		ViewManager.instance.bannerCompanion.SetDobleLineSize( DataManager.instance.GetTextActivities( audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage();

        // Waits for the whole intro so the first prompt does not overlap it.
        yield return new WaitForSeconds(audioSource.clip.length);
        StartCoroutine(SetNextNote());
    }

    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
		ViewManager.instance.bannerCompanion.SetOneLineExpresion( DataManager.instance.GetTextCompanion( ActivityManager.instance.audioCompanion.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage();
    }

    IEnumerator SetNextNote()
    {
        // Help fades over the rounds: numbers show for the first two notes and names for the first
        // four. From the seventh note on, every bar is gray, so only the sound tells them apart.
        noteNumbers.gameObject.SetActive(seqi < 2);
        noteNames.gameObject.SetActive(seqi < 4);

        if (seqi >= 6)
        {
            foreach (Key key in keys)
            {
                foreach (Renderer r in key.GetComponentsInChildren<Renderer>())
                {
                    r.material.color = grayColor;
                }
            }
        }

        // Bars stay locked until PlayNote has played the target note.
        enabledKeys = false;

        currentNote = sequence[seqi];
        currentNoteText = keys[currentNote].text;

        // The name clip is looked up by the shown text, so clip names must match those strings;
        // both DO bars use the same clip.
        noteNameAudio.clip = noteNamesVfs.Get<AudioClip>(keys[currentNote].text);

        // Incremented before the waits, so RightNoteCR's end check counts this note.
        seqi++;

        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();

		// Arabic puts the note name before the prompt text; other languages put it after.
		string text= "";
		if(DataManager.lang == DataManager.LANGUAGE.AR)
			text = currentNoteText.ToUpper() + " " + DataManager.instance.GetTextActivities(audioSource.clip.name);
		else
			text = DataManager.instance.GetTextActivities(audioSource.clip.name) + " " + currentNoteText.ToUpper();

        ViewManager.instance.bannerCompanion.SetOneLine(text);
        // The banner stays three seconds past the prompt clip.
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 3.0f);

        yield return new WaitForSeconds(audioSource.clip.length);
        StartCoroutine(PlayNote());

        // The hand hint is shown only if it has not been shown already.
        if (!handHint.showed)
        {
            StartCoroutine(handHint.ShowHandHint(1));
        }
    }

    /// <summary>
    /// createNote3D false is the replay from NoteNamePop; it keeps the letters and leaves rewarding
    /// unchanged.
    /// </summary>
    public IEnumerator PlayNote(bool createNote3D = true)
    {
        visualizer.gameObject.SetActive(true);
        // Points the visualizer at the target bar, so its bars react to this note.
        visualizer.audioVisualizer = keys[currentNote].audio;
        keys[currentNote].audio.Play();

        PlayNoteName();

        if (createNote3D)
        {
            rewarding = false;
            SetText3D(keys[currentNote].text);
        }

        // Unlocks one second after the clip ends unless a reward is under way; a 2 s clip unlocks
        // after 3 s.
        yield return new WaitForSeconds(visualizer.audioVisualizer.clip.length + 1);
        if (!rewarding)
            enabledKeys = true;
    }

    IEnumerator RightNoteCR()
    {
        // Locks at once so a second tap during the reward cannot add another attempt.
        enabledKeys = false;
        rewarding = true;

        // mn was set by OnKey just before this coroutine started.
        ActivityManager.instance.SetOptionInCard(true, mn.idAC, mn.keyEN, false);
        ActivityManager.instance.AddAttempt(mn.idAC, mn.keyEN, true);

        audioRight.PlayDelayed(1f);
        ActivityManager.instance.bar.Increase();
        yield return new WaitForSeconds(2);

        PlayCongratsSound();

        yield return new WaitForSeconds(2);

        // After the eighth note seqi is 8 and the finish view shows; otherwise the next round
        // starts about 4 s after the tap.
        if (seqi == sequence.Length)
        {
            ActivityManager.instance.DisplayFinishView();
        }
        else
        {
            StartCoroutine(SetNextNote());
        }
    }
   
    /// <summary>
    /// Set in OnKey from currentNote, so it describes the target note, not the tapped one.
    /// </summary>
    MusicNotes mn;

    void OnKey(Key key)
    {
        handHint.HideHand();

        mn = notes[currentNote];

        // Key.Play has already started this source, so the visualizer shows the tapped bar.
        visualizer.audioVisualizer = key.audio;

        Debug.LogWarning(" - Touch " + key.text + " " + mn.keyEN + " " + mn.idAC + " " + currentNote);
        
        // A wrong tap leaves the bars unlocked for a retry; every tap adds an attempt.
        if (key.index == currentNote)
        { // Correct
            StartCoroutine(RightNoteCR());
        }
        else
        {
            // Bad
            ActivityManager.instance.SetOptionInCard(false, mn.idAC, mn.keyEN, false);
            ActivityManager.instance.AddAttempt(mn.idAC, mn.keyEN, false);

            audioWrong.PlayDelayed(1f);
            handHint.EnableAgainHint();
        }
    }

    public class MusicNotes
    {
        public string keyES;
        public string keyEN;
        public string keyAudioName;
        public string idAC;

        public MusicNotes(string kES, string kEN, string keyAN, string id)
        {
            keyES = kES;
            keyEN = kEN;
            keyAudioName = keyAN;
            idAC = id;
        }
    }

    /// <summary>
    /// Added to each bar at runtime. Play lowers the bar 0.1 units, and Update restores it after
    /// 0.25 s.
    /// </summary>
    class Key : MonoBehaviour
    {
        public K5_LML_XMN parent;
        public AudioSource audio;
        private float downt;
        private Vector3 startp;
        internal string text;
        internal int index;

        void Start()
        {
            startp = transform.localPosition;
        }

        public void Play()
        {
            audio.Play();
            transform.localPosition = startp - Vector3.up * 0.1f;
            downt = 0.25f;
        }

        void OnMouseDown()
        {
            if (!parent.enabledKeys)
                return;
            // Taps over UI elements are ignored.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                return;

            Play();
	    parent.OnKey(this);
        }

        void Update()
        {
            if (downt > 0f)
            {
                downt -= Time.deltaTime;
                // Restores the bar when the countdown passes zero; after that downt stays negative
                // and Update does nothing more.
                if (downt < 0f)
                {
                    transform.localPosition = startp;
                }
            }
        }
    }

    /// <summary>
    /// Centers the letters: for three letters xoffsi is -1, 0, 1, negated and times letterExtend,
    /// so the first letter sits at +letterExtend on x.
    /// </summary>
    void SetText3D(string s)
    {
        // Clears the previous note's letters first.
        foreach (GameObject g in letters)
            Destroy(g);
        letters.Clear();
        int len = s.Length;

        for (int i = 0; i < len; i++)
        {
            float xoffsi = i - ((float)len) / 2f + 0.5f;
            Debug.Log(xoffsi);
            // Letter prefabs are named letter_ plus the character.
            GameObject c = Instantiate(vfs.Get<GameObject>("letter_" + s[i]));
            c.transform.SetParent(lettersParent);
            c.transform.localScale = Vector3.one;
            c.transform.localPosition = new Vector3(-xoffsi, 0f, 0f) * letterExtend;
            c.transform.localRotation = Quaternion.identity;
            letters.Add(c);
        }

        // Longer names shrink: SOL, with length 3, scales by 0.7097386 times letterParentScale.
        lettersParent.localScale = Vector3.one * (letterParentScale * scalesSize[len - 1]);
    }

    void PlayNoteName()
    {
        noteNameAudio.Play();
    }

    /// <summary>
    /// Added to lettersParent. A tap grows it by growAmount over 0.4 s, replays the note without
    /// new letters, then shrinks it back.
    /// </summary>
    class NoteNamePop : MonoBehaviour
    {
        private bool ppo = false;
        public K5_LML_XMN parent;

        IEnumerator PopOut()
        {
            // While ppo is set, further taps are ignored.
            ppo = true;

            float anim_length = 0.4f;
            float t = 0f;

            var ssize = transform.localScale;

            while(t < 1.0f)
            {
                yield return new WaitForEndOfFrame();

                t += Time.deltaTime / anim_length;
                // Clamping holds the peak at exactly 1 + growAmount, 1.2 with the default 0.2.
                if (t > 1f) t = 1f;

                transform.localScale = ssize *
                    (1f + t * parent.growAmount);
            }

            // The replay can unlock the bars when it ends, unless a reward is running.
            StartCoroutine(parent.PlayNote(false));

            while (t > 0f)
            {
                yield return new WaitForEndOfFrame();

                t -= Time.deltaTime / anim_length;
                if (t < 0f) t = 0f;

                transform.localScale = ssize *
                    (1f + t * parent.growAmount);
            }

            ppo = false;
        }

        private void OnMouseDown()
        {
	    if (!ppo)
		      StartCoroutine(PopOut());
        }
    }
}
