/*
 * Runs a gaze-driven letter hunt in which letters float on a shell around the origin and the
 * player spells target words by resting the view on each letter in order. Start sets up the VFS,
 * the canvas references and the instruction clips. The instruction coroutines then call
 * BuildWordsLevel and SetWordsCoroutine, which fill the letter field and show the first word.
 * Update runs selection with a dwell countdown and calls CloseWord when the word is complete.
 * CloseWord advances word_id and, after numWordsPerLevel words, levelId, while the shared closing
 * flag keeps Update idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class K_LLV_SPC : LearningActivity
{  
    // Variables
    public        UIHintVR         uiHintVR;

    // - Canvas
    CanvasGroup                   canvasGroup;

    // - levels
    private int levelId = 0;   
    /// <summary>
    /// Words played per level before the next one starts. Each level list holds six or nine keys,
    /// so only the first three after the shuffle in Start are played.
    /// </summary>
    const int numWordsPerLevel = 3;
    /// <summary>
    /// Rebuilt by BuildWordsLevel for each level and indexed by word_id. id is the key from
    /// levels_words and text is the localized name in lower case.
    /// </summary>
    private List<Word> words = new List<Word>();  
    /// <summary>
    /// One key list per level, indexed by levelId. Start shuffles each inner array in place, and
    /// "nnandu" is only kept when the language is ES.
    /// </summary>
    private string[][] levels_words = 
    new string[][]{ 
        /*0 vocales con R-I-G-I-D-A-S:*/ new string[]{ "sun", "ball", "home", "nest", "yeti", "nnandu" },
        /*1 consonantes con R-I-G-I-D-A-S */new string[]{ "guitar", "magic", "organ", "robot", "turtle", "colour" }, 
        /*2 consonantes con R-I-G-I-D-A-S */new string[]{ "flower", "island", "jaguar", "karate", "lizard", "planet"}, 
        /*3 combinacion de las anteriores*/new string[]{ "dolphin", "quixote", "unicorn", "volcano", "airplane", "elephant", "zeppelin", "xylophone", "windsurf"}, 
    };
    
    // - Space Challenge

    [Header("ELEMENTS CHALLENGE")]
    [Header("- References")]
    public SpaceLettersCanvas lettersCanvas;
    public Camera cam;
    public GameObject mySpace;
    public GameObject letters_backg;
    public GameObject cardWinner;
    public GameObject lights;
    public Transform rectCam;
    public Transform rectSpace;
    public RectTransform letterBar;
    GameObject letter_card_prov;

    public Animator circle_animator;
    public Image circle_image;

    GameObject link;
    public SpaceGuide indicator;
    /// <summary>
    /// Scales how much of the random tilt GenerateSpace keeps on higher levels. At 1.0 the lerp
    /// factor is 0.3 on level 0 and 0.825 on level 3.
    /// </summary>
    private float max_rot = 1.0f;
    public float min_dis = 11.0f;
    public float max_dis = 15.0f;
    public float jitter = 1.0f;
    public float min_guide_cos = 0.5f;
    /// <summary>
    /// Grid size per cube face, so the field holds 6 * letter_count * letter_count letters: 600
    /// with the default of 10.
    /// </summary>
    public int letter_count = 10;
    SpaceLetterCard[] letters_card;
    /// <summary>
    /// Pause countdown after a correct pick. While it is positive, Update only counts down and
    /// skips selection.
    /// </summary>
    private float next_letter = 0;
    /// <summary>
    /// Position in wordInSpace of the letter being sought. ResetAll sets it back to 0.
    /// </summary>
    private int char_idx = 0;

    /// <summary>
    /// After SetWord, holds the word with acute vowels replaced by plain ones, so it compares
    /// directly with SpaceLetter.id.
    /// </summary>
    string wordInSpace;
    int word_id = 0;

    private int num;
    private int numOld;
    public RectTransform containerBarBackRect;

    [Header("- Prefabs")]
    GameObject letter_capsule;
    GameObject explosion;

    //ELEMENTS CHALLENGE
    [Header("- Parameters")]
    //ELEMENTS CHALLENGE
    //letter settings:
    public int letter_rep = 2;
    Vector3 last_p;
    [Range(0, 1)]
    public float circle_angle = 0.212f; //hard=10/40, medium=14/40,easy=19/40
    [Range(0, 1)]
    public float think_time = 2.0f; //do not touch this. is the time the char of the word needs to be selected
    [Range(0, 1)]
    public float next_letter_delay = 0.3f;
    //number selector settings:
    public int max_numbers = 10;
    public int min_numbers = 4;

    //this is the number selector
    SpaceLetter current;
    SpaceLetter last;
    /// <summary>
    /// Remaining dwell time. It is reset to think_time when the pointed letter changes and after
    /// every decision.
    /// </summary>
    float remttime;
    public Image letter_view;
    /// <summary>
    /// Set after a wrong decision so the attempt, the wrong sound and the letter name happen once.
    /// It is cleared when the pointer moves to another letter or a correct pick is made.
    /// </summary>
    bool wo = false;
    /// <summary>
    /// Makes SetOptionInCardOnlyAttempt run only on the first correct letter of a word. CloseWord
    /// resets it.
    /// </summary>
    bool firtsLetterCorrect = false;

    float rangeRotY;


    // * Audio
    [Header("- Audio")]
    public AudioSource right_audio;
    public AudioSource wrong_audio;
    public AudioSource word_audio;
    public AudioSource nameLetterInSpace;
    public AudioSource audioSource;

    VFS vfs;
    VFS arabvfs;

    /// <summary>
    /// Capsules and links created for correct picks. They persist across the words of a level until
    /// ClearWord fades them out.
    /// </summary>
    List<Fadstroy> caps = new List<Fadstroy>();
    /// <summary>
    /// Every letter in the field, built by GenerateSpace and scanned by Update on each frame.
    /// </summary>
    SpaceLetter[] generated_letters;


    //=====================================================================================================>

    bool beginActivity = false;
    /// <summary>
    /// True while CloseWord runs, so Update does nothing, including the color sync at its end.
    /// </summary>
    bool closing = false;
      
	/// <summary>
	/// Order matters here: VFS locations must exist before any Get, and lettersCanvas.Init runs
	/// only after its four rects are assigned.
	/// </summary>
	void Start() {        
        vfs = new VFS();
        arabvfs = new VFS();
                
        //ABChange
        if (ABManager.GetInstance() != null)
        {
            // With the bundle manager present, assets are searched in the language folder and then
            // at the root. For Arabic, a second VFS points at the secondary language folder, which
            // SetWord uses for word audio.
            vfs.useAB = true;            
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
            
            if (DataManager.lang.Equals(DataManager.LANGUAGE.AR)) {                
                arabvfs.AddLocation("/" + DataManager.instance.openUser.parent.secondaryLanguage.isoCode + "/");                
            }
        }
        else
        {
            // Without the manager, assets come from fixed folders. Letter sounds use
            // GetLetterLang, so Arabic resolves to lang_ext.
            vfs.AddLocation("AssetBundle/K_LLV_SPC/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Letters Yellow 3D/Models/Prefabs/");
            vfs.AddLocation("AssetBundle/SpaceLetters/Prefabs/");
            vfs.AddLocation("AssetBundle/SpaceLetters/Images/Letters/");
            vfs.AddLocation("AssetBundle/Cards/Letters/");
            vfs.AddLocation("AssetBundle/Letters/Sounds/" + this.GetLetterLang() + "/");
            vfs.AddLocation("AssetBundle/Experiences/Sounds/" + DataManager.lang + "/");
        }

        //GENERAL 
        //Progress bar        
        ActivityManager.instance.bar.SetInfo(12, false);

        //companion
        ActivityManager.instance.PrepareCongratsCompanion();
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K_LLV_SPC", false);
        //analitycs
        ActivityManager.instance.InitAttemps("K_LLV_SPC", false);
        //ABChange
        link   = vfs.Get<GameObject>("LetterLink", true);
        letter_capsule = vfs.Get<GameObject>("Letter_Capsule", true);
        explosion = vfs.Get<GameObject>("Explosion", true);
        letter_card_prov = vfs.Get<GameObject>("CardProv", true);

        //INSTANCE - Sounds
        //ABChange
        Instantiate(vfs.Get<GameObject>("Sounds", true));

        // The UI canvas is cloned and given a SpaceLettersCanvas. Every child below is found by
        // name, so renaming objects in the prefab breaks these lookups.
        GameObject instance_canvas = Instantiate(vfs.Get<GameObject>("CanvasUI", true));        
        lettersCanvas = instance_canvas.AddComponent<SpaceLettersCanvas>();

        //SET CANVAS AND REFERENCES
        lettersCanvas.circleRect = SceneUtils.GetObject(lettersCanvas.transform,"Circle").GetComponent<RectTransform>();
        lettersCanvas.letterViewRect = SceneUtils.GetObject(lettersCanvas.transform,"Letter_View").GetComponent<RectTransform>();
        lettersCanvas.panelWatermarkRect = SceneUtils.GetObject(lettersCanvas.transform,"Panel_Watermark").GetComponent<RectTransform>();
        lettersCanvas.cardWinnerRect = SceneUtils.GetObject(lettersCanvas.transform,"CardWordWin").GetComponent<RectTransform>();
        lettersCanvas.Init();

        //canvas component:
        canvasGroup              = lettersCanvas.gameObject.GetComponent<CanvasGroup>();

        //INDICATOR
        indicator                = SceneUtils.GetObject(lettersCanvas.transform,"Compass").gameObject.AddComponent<SpaceGuide>();
        // The compass animator and the bar objects all come from the cloned canvas rather than the
        // scene, so the public fields of the same names are overwritten here.
        indicator.anim           = SceneUtils.GetObject(indicator.transform,"DirectionIndicator").GetComponent<Animator>();
        letters_backg            = SceneUtils.GetObject(lettersCanvas.transform,"LetterBarBackground").gameObject;        
        cardWinner               = SceneUtils.GetObject(lettersCanvas.transform,"CardWordWin").gameObject;        
        letterBar                = SceneUtils.GetObject(lettersCanvas.transform, "LetterBar").GetComponent<RectTransform>();
        containerBarBackRect     = SceneUtils.GetObject(lettersCanvas.transform, "ContainerLetterBarBackground").GetComponent<RectTransform>();
        letter_view              = lettersCanvas.letterViewRect.GetComponent<Image>();
        circle_image             = lettersCanvas.circleRect.GetComponent<Image>();
        circle_animator          = lettersCanvas.circleRect.GetComponent<Animator>();

        // Shuffling each level's array in place gives BuildWordsLevel a random order. Because only
        // numWordsPerLevel words are played, the set of words seen varies between runs.
        foreach(var w in levels_words){
            MathUtils.Shuffle(w);
        }

        //hide and desactivate visual elements of the space
        letter_view.enabled      = false;
        // The letter preview and compass stay hidden during the instructions. BuildWordsLevel
        // turns them on.
        indicator.gameObject.SetActive(false);

        //intruction sound
        PrepareInstructions();

        // Starts the chain in which the first clip starts PlayConnectLettersInOrders, and that one
        // starts level 0. Gameplay therefore begins only after both clips end.
        StartCoroutine(PlayHelpMeFindLetters());

        uiHintVR.Show();
        ActivityManager.instance.PlayTimer();

	}


    //update takes care of the gameplay while word isnt completed, and generates challenge when the word has ended
    void Update() {
        if (closing) return;

        if (beginActivity) {
            // After a correct pick, selection pauses for next_letter_delay seconds before the next
            // character is sought.
            if (next_letter > 0) {
                next_letter -= Time.deltaTime;

                //go to the next letter once the delay is over, skip word if in end
                if (next_letter <= 0) {
                    // When char_idx reaches the word length, CloseWord sets closing before its
                    // first yield. From the next frame on, Update returns early and never indexes
                    // wordInSpace past its end.
                    char_idx++;
                    if (char_idx == wordInSpace.Length) StartCoroutine(CloseWord());
                    else letter_view.overrideSprite = letters_card[char_idx].outline_image;
                }

            } else {
                //dim the previous letter
                if (current != null) current.highlight = false;
                SpaceLetter previous = current;
                current = null;

                //find camera forward
                float minDiff = 0;
                // Letters are placed around the origin, so a letter's normalized position is its
                // direction from the center. Its dot product with this forward vector is the
                // cosine of the view angle.
                Vector3 forward = transform.TransformVector(new Vector3(0, 0, 1)).normalized;

                //change variables
                SpaceLetter selected = null;
                // Starts below any possible cosine, so the first matching untaken letter always
                // becomes the guide target.
                float maxSelCos = -100000;
                                
                foreach (SpaceLetter l in generated_letters) {
                    if (l != null) {
                        Vector3 p = l.transform.position.normalized;

                        //calculate current letter
                        float cos = Vector3.Dot(forward, p);
                        // Keeps the letter with the largest cosine inside the cone. Starting
                        // minDiff at 0 also rejects anything 90 degrees or more away. With a 12.7
                        // degree cone, a letter at 10 degrees (cos 0.985) beats one at 12 degrees
                        // (cos 0.978).
                        if (Mathf.Acos(cos) * Mathf.Rad2Deg < circle_angle * cam.fieldOfView && cos > minDiff) {
                            current = l;
                            minDiff = cos;
                        }

                        //calculate guide
                        if (l.id == wordInSpace[char_idx] && !l.taken && cos > maxSelCos) {
                            // The guide target is the untaken letter matching the sought character
                            // that lies closest to the view direction, even when it is behind the
                            // player.
                            selected = l;
                            maxSelCos = cos;
                        }
                    }
                }

                //show a guide for the next letter if it is outside the camera
                if (selected != null) {
                    // A viewport point strictly inside 0..1 on x and y with positive z is on
                    // screen, and then no compass is needed.
                    Vector3 sp = GetComponent<Camera>().WorldToViewportPoint(selected.transform.position);
                    if (sp.x > 0 && sp.x < 1 && sp.y > 0 && sp.y < 1 && sp.z > 0) {
                        indicator.hide();
                    } else {
                        indicator.show();
                        // The cross product of forward and the target direction is brought into
                        // local space. Atan2 of its x and y, converted to degrees and negated,
                        // turns the compass around its Z axis towards the target.
                        Vector3 twds = selected.transform.position.normalized;
                        Vector3 side = Vector3.Cross(forward, twds);
                        Vector3 nrms = transform.worldToLocalMatrix.MultiplyVector(side);
                        float a = Mathf.Atan2(nrms.x, nrms.y) * 180 / Mathf.PI;
                        indicator.transform.localRotation = Quaternion.Euler(0, 0, -a);
                    }
                   
                        
                }



                //reset the countdown bar if pointer goes from a letter to another
                if (current != previous) {
                    // Looking at a different letter restarts the dwell and clears wo, so a wrong
                    // letter is counted again after the player looks away and back.
                    remttime = think_time;
                    circle_animator.SetTrigger("cancel");
                    wo = false;
                }
                // The thinking animation runs only while an untaken letter is pointed at. Taken
                // letters never start the countdown.
                circle_animator.SetBool("thinking", current != null && !current.taken);

                if (current != null && !current.taken) {
                    //fill the countdown bar
                    remttime -= Time.deltaTime;
                    current.highlight = true;

                    //check if we have selected for a long enough period of time
                    if (remttime <= 0) {

                        // Clears a cancel trigger that may still be pending from this frame, so it
                        // does not override the result trigger set below.
                        circle_animator.ResetTrigger("cancel");

                        
                        // When the letter has no AudioSource of its own, the shared source loads
                        // the clip named after the letter id, with id 241 mapped to "NN".
                        if (current.gameObject.GetComponent<AudioSource>() == null) {
                            string audioName = current.id == 241 ? "NN" : "" + current.id;
                            //ABChange
                            nameLetterInSpace.clip = vfs.Get<AudioClip>(audioName, true);
                        }
                        // After a wrong decision the name is not repeated until wo is cleared.
                        if(!wo)nameLetterInSpace.Play();


                        // The comparison uses wordInSpace, which SetWord reduced to plain vowels,
                        // matching ids set by GetLetterCharReviewed.
                        if (current.id == wordInSpace[char_idx]) {
                            //player input is correct!
                            ActivityManager.instance.AddAttempt((cards.UAC_RWWS.ToString()), words[word_id].id, true);
                            Debug.LogWarning(" = Checking - Correct " + current.id + " == " + wordInSpace[char_idx]);
                            right_audio.Play();
                            circle_animator.SetTrigger("correct");
                            // Filling the card marks progress on the bar. taken stops the letter
                            // from being selected again and drops it from the guide search.
                            letters_card[char_idx].fill();
                            current.taken = true;

                            // The capsule sits on the letter at 0.75 scale and is wrapped in
                            // Fadstroy, so ClearWord can fade it with the links.
                            GameObject cap = Instantiate(letter_capsule);
                            cap.transform.parent = current.transform;
                            cap.transform.localPosition = new Vector3(0, 0, 0);
                            cap.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                            caps.Add(cap.AddComponent<Fadstroy>());

                            //instantiate a link if we're not on the first character
                            if (last != null) {
                                // A link joins the previous correct letter to this one, tracing
                                // the word's path. ResetAll clears last, so each word starts a new
                                // chain.
                                LetterLink l = Instantiate(link).AddComponent<LetterLink>();
                                l.SetPoints(last.transform.position, current.transform.position);
                                caps.Add(l.gameObject.AddComponent<Fadstroy>());
                            }

                            GameObject expl = Instantiate(explosion);
                            expl.AddComponent<Explosion>();
                            expl.transform.parent = current.transform;
                            expl.transform.localPosition = new Vector3(0, 0, 0);

                            // Reported once per word, on its first correct letter, with the
                            // capitalized word id.
                            if (!firtsLetterCorrect) {
                                ActivityManager.instance.SetOptionInCardOnlyAttempt((cards.UAC_RWWS.ToString()), ToUpperFirtsLetter(words[word_id].id), false);
                                firtsLetterCorrect = true;
                            }
                                                        
                            last = current;
                            // Starts the pause. The branch at the top of Update advances char_idx
                            // when it expires.
                            next_letter = next_letter_delay;
                            wo = false;
                        } else {
                            Debug.LogWarning(" = Checking - Wrong " + current.id + " == " + wordInSpace[char_idx]);
                            //player input is incorrect!
                            if (!wo) {
                                // The attempt and wrong sound are recorded only on the first wrong
                                // decision, while the wrong animation replays on every expired
                                // dwell.
                                wo = true;
                                ActivityManager.instance.AddAttempt(cards.UAC_RWWS.ToString(), words[word_id].id, false);
                                wrong_audio.Play();
                            }
                            circle_animator.SetTrigger("wrong");
                        }

                        //reset countdown bar
                        remttime = think_time;
                    }
                }
            }

        }

        // Keeps the letter preview tinted like the circle. This runs on every frame where closing
        // is false, including during the instructions.
        letter_view.color = circle_image.color;
    }

    /// <summary>
    /// Clip order matters: index 0 is played by PlayHelpMeFindLetters and index 1 by
    /// PlayConnectLettersInOrders.
    /// </summary>
    void PrepareInstructions() {
        instructionsCompanion = new List<AudioClip>();        
        AudioClip ac = vfs.Get<AudioClip>("companion_intro_help_me_find_letters_space", true);        
        instructionsCompanion.Add(ac);

        ac = vfs.Get<AudioClip>("companion_connect_letters_in_orders", true);
        instructionsCompanion.Add(ac);
    }

    /// <summary>
    /// The banner text is looked up by clip name and stays up for the clip length plus one second.
    /// The next clip starts after the clip length alone.
    /// </summary>
    IEnumerator PlayHelpMeFindLetters() {         
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        if (!audioSource.clip) Debug.Log("NULL");
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1, false);
        yield return new WaitForSeconds(audioSource.clip.length);
        StartCoroutine(PlayConnectLettersInOrders());
    }

    IEnumerator PlayConnectLettersInOrders() {      
        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();
        if (!audioSource.clip) Debug.Log("NULL");
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 1, false);
        yield return new WaitForSeconds(audioSource.clip.length);

        //GENERAL algoritm        
        BuildWordsLevel(0);
        // BuildWordsLevel must run first, because SetWordsCoroutine builds the field from words
        // and shows words[0].
        StartCoroutine(SetWordsCoroutine());
    }

    /// <summary>
    /// Plays whatever clip the companion source holds after NextCongrat, with one-line banner text
    /// found by that clip's name and shown for its length plus a second.
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
        ViewManager.instance.bannerCompanion.SetOneLineExpresion(DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name));
        ViewManager.instance.bannerCompanion.ShowMessage(ActivityManager.instance.audioCompanion.clip.length + 1, false);
    }    

    /// <summary>
    /// Runs before Start: the banner is set white and the screen is kept from sleeping for the
    /// whole activity.
    /// </summary>
    void Awake() {
        ViewManager.instance.bannerCompanion.SetBannerWhite();        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;   
    }

    //---------------------------------------------------------------------------------------------------	
    #region gameplay ===========================================================

    DataManager.LANGUAGE GetLetterLang() {        
        // Letter prefabs and sounds never use Arabic. In that case the extended language in
        // lang_ext is used instead.
        DataManager.LANGUAGE vfsLang = DataManager.lang;
        if (vfsLang == DataManager.LANGUAGE.AR) {            
            vfsLang = DataManager.lang_ext;
        }
        return vfsLang;
    }

    /// <summary>
    /// For Arabic, the names of the extra language are loaded first, read into words, and then the
    /// current language's text file is restored, in that order.
    /// </summary>
    void BuildWordsLevel(int n) {
        bool changeLanguage = false;
        // if space is arabic we need to load names in other language
        if (DataManager.lang == DataManager.LANGUAGE.AR) {
            DataManager.LANGUAGE auxName = DataManager.instance.GetExtraLanguageForArabic();
            DataManager.instance.LoadI18NText(DataManager.NAME_FILE_I18N + auxName.ToString().ToLower());            
            changeLanguage = true;
        }

        letter_view.enabled = true;
        indicator.gameObject.SetActive(true);        
        Debug.LogWarning("<challenge> = BuildWordsLevel " + n);        
        words.Clear();
        // Each key becomes a Word with its localized name in lower case. For example, key "sun"
        // becomes Word("sun", the lower-cased name text for "sun").
        foreach (var w in levels_words[n]) {
            //ABChange
            if (w != "nnandu" || DataManager.lang == DataManager.LANGUAGE.ES)
            {
                string auxWord = DataManager.instance.GetTextNameCharacter(w).ToLower();
                Debug.LogWarning("<challenge> = " + w + " " + auxWord + " " + DataManager.lang.ToString());
                words.Add(new Word(w, auxWord));
            }
           
        }

        // Restores the interface text so only the word names come from the extra language.
        if (changeLanguage) {
            DataManager.instance.LoadI18NText(DataManager.NAME_FILE_I18N + DataManager.lang.ToString().ToLower());
        }

        //GENERAL 
        beginActivity = true;
    }

    /// <summary>
    /// Builds the field, resets word_id and fades the canvas in over one second while the first
    /// word is set.
    /// </summary>
    IEnumerator SetWordsCoroutine() {
        //generate the space 
        GenerateSpace();

        //init gameplay      
        
        word_id = 0;

        StartCoroutine(ViewManager.instance.FadeInCanvasGroup(canvasGroup, 1.0f));
        
        SetWord(words[0]);
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Each inner array holds the four corners of one face of the cube spanning -1..1, listed
    /// around the face so they can be bilinearly interpolated into a grid.
    /// </summary>
    void GenerateSpace() {
        //We're gonna build the whole space, but first we need to find the cube corner's coords.
        //I'll share with you the way I find them, but there might be other solution too :)
        Vector3[][] cube_sides = new Vector3[][] {

            new Vector3[]{ new Vector3(-1.0f,-1.0f,-1.0f), new Vector3( 1.0f,-1.0f,-1.0f), new Vector3( 1.0f, 1.0f,-1.0f), new Vector3(-1.0f, 1.0f,-1.0f) },
            //x rotation = 90, y rotation = 90
            new Vector3[]{ new Vector3(-1.0f,-1.0f,-1.0f), new Vector3( 1.0f,-1.0f,-1.0f), new Vector3( 1.0f,-1.0f, 1.0f), new Vector3(-1.0f,-1.0f, 1.0f) },
            //x rotation = 180, y rotation = 90
            new Vector3[]{ new Vector3(-1.0f,-1.0f,-1.0f), new Vector3(-1.0f, 1.0f,-1.0f), new Vector3(-1.0f, 1.0f, 1.0f), new Vector3(-1.0f,-1.0f, 1.0f) },
            //x rotation = 0, y rotation = 90
            new Vector3[]{ new Vector3(-1.0f,-1.0f, 1.0f), new Vector3( 1.0f,-1.0f, 1.0f), new Vector3( 1.0f, 1.0f, 1.0f), new Vector3(-1.0f, 1.0f, 1.0f) },
            //x rotation = 270, y rotation = 90
            new Vector3[]{ new Vector3(-1.0f, 1.0f,-1.0f), new Vector3( 1.0f, 1.0f,-1.0f), new Vector3( 1.0f, 1.0f, 1.0f), new Vector3(-1.0f, 1.0f, 1.0f) },
            //x rotation = 90, y rotation = 180
            new Vector3[]{ new Vector3( 1.0f,-1.0f,-1.0f), new Vector3( 1.0f, 1.0f,-1.0f), new Vector3( 1.0f, 1.0f, 1.0f), new Vector3( 1.0f,-1.0f, 1.0f) }
        };

        // One slot per grid tile. The letters of all words of the level must fit, or the fill loop
        // below overruns the array.
        generated_letters = new SpaceLetter[6 * letter_count * letter_count];

        //grab all letters in the current word:

        int idx = 0;
        // Letters of every word in the level are added, not only the three played, so each target
        // letter exists at least once per occurrence in the level's words.
        foreach (Word w in words) {
            string x = w.text;
            for (int i = 0; i < x.Length; i++) {
                var letter = x[i];
                generated_letters[idx] = GetLetter(letter);//set the letter's id and give it a random position
                idx++;
            }
        }

        //get some additional random letters for the gameplay
        for (; idx < 6 * letter_count * letter_count; idx++) {
            // The int overload of Random.Range excludes its upper bound, so filler letters run
            // from 'a' through 'y'.
            generated_letters[idx] = GetLetter((char)UnityEngine.Random.Range((int)'a', (int)'z'));
        }

        //shuffle 'em
        MathUtils.Shuffle(generated_letters);

        //these loops are used to distribute like regular tiles in all the sizes of the cube!
        idx = 0;
        int n = cube_sides.Length;
        for (int x = 0; x < n; x++) {
            Vector3[] s = cube_sides[x];
            for (int i = 0; i < letter_count; i++) {
                for (int j = 0; j < letter_count; j++) {
                    // Grid fractions skip the face edges. With letter_count 10, t1 and t2 take
                    // values 1/11 through 10/11.
                    float t1 = (i + 1) / (float)(letter_count + 1);
                    float t2 = (j + 1) / (float)(letter_count + 1);
                    // Bilinear blend: interpolate along edge s0-s1 and edge s3-s2 by t1, then
                    // between those two points by t2.
                    Vector3 p = (s[0] * (1 - t1) + s[1] * (t1)) * (1 - t2) + (s[3] * (1 - t1) + s[2] * (t1)) * (t2);

                    //we add some random jittering so that the tile set looks more natural, but try not to remove too much 'cause we don't want overlapping
                    p += randv() * jitter;
                    // Normalizing moves the jittered cube point onto the unit sphere, and the
                    // random scale sets its distance between min_dis and max_dis (11 to 15 by
                    // default).
                    p.Normalize();
                    p *= UnityEngine.Random.Range(min_dis, max_dis);

                    SpaceLetter l = generated_letters[idx++];              

                    //distribute letters in space
                    l.transform.position = p;
                    // The letter first faces the origin, where the viewer is, before the random
                    // twists below.
                    l.transform.LookAt(new Vector3(0, 0, 0));

                    //give it some random rotation
                    l.transform.RotateAround(l.transform.TransformVector(new Vector3(0, 0, 1)), UnityEngine.Random.Range(-180, 180));

                    //calculate rotation limits per axis depending on the level
                    switch (levelId)
                    {
                        // The tilt range around the letter's local Y grows with the level, from
                        // 0.7 on level 0 to 1.0 on level 3.
                        case 0: rangeRotY = 0.7f; break;
                        case 1: rangeRotY = 0.8f; break;
                        case 2: rangeRotY = 0.9f; break;
                        case 3: rangeRotY = 1.0f; break;
                    }
                    l.transform.RotateAround(l.transform.TransformVector(new Vector3(0, 1, 0)), UnityEngine.Random.Range(-rangeRotY, rangeRotY));
                    

                    // rest_rot keeps the randomized orientation and hl_rot the orientation facing
                    // the origin, and both are stored on the letter.
                    l.rest_rot = l.transform.localRotation;
                    l.transform.LookAt(new Vector3(0, 0, 0));
                    l.hl_rot = l.transform.localRotation;

                    //increae max rotation if necesary:
                    l.rest_rot = Quaternion.Lerp(l.hl_rot, l.rest_rot, 0.3f + 0.7f * max_rot * levelId / 4f);
                    // rest_rot is lerped from facing the origin towards the random pose by 0.3 +
                    // 0.7 * max_rot * levelId / 4. Level 0 keeps 30 percent of the twist and level
                    // 2 keeps 65 percent.
                    l.transform.localRotation = l.rest_rot;
                }
            }
        }
    }

    //this function instatiates a letter with the given id
    SpaceLetter GetLetter(char c) {
        //IMPORTANT: This function should be able to instatiate a letter with a given id, and retain its constant shape
        //if this function is called with the same id a ton of times, all instatianted letters MUST have the same shape
        //throwing a random is fine.
        DataManager.LANGUAGE letterLang = GetLetterLang();

        Debug.Log("<challenge> - Getting Letter: "+c);

        // Prefab names depend on the letter language: Spanish ñ uses letter_nn, and Portuguese
        // special characters use pt_ names. Every other character uses letter_ plus the character
        // with acute vowels made plain.
        GameObject go;
        //The following function should work just fine for 99% of the cases!
        if (letterLang.ToString().Equals("ES", StringComparison.OrdinalIgnoreCase) && c == 'ñ'){
            go = Instantiate(GetPrefab(string.Format("letter_{0}","nn")));
            go.name = "letter_nn";
        }            
        else if (letterLang.ToString().Equals("PT", StringComparison.OrdinalIgnoreCase)) {  
            string letterJustInPt="";
            if (c.Equals('ã'))
                letterJustInPt="pt_ac";
            else if (c.Equals('õ'))
                letterJustInPt="pt_oc";
            else if (c.Equals('ç'))
                letterJustInPt="pt_cc";
            else if (c.Equals('ô'))
                letterJustInPt="pt_op";
            else if (c.Equals('ê'))
                letterJustInPt="pt_ep";
            else
                letterJustInPt=GetLetterCharReviewed(c).ToString();

            letterJustInPt="letter_"+ letterJustInPt;
            go = Instantiate(GetPrefab(letterJustInPt));
            go.name = letterJustInPt;
        }
        else
            go = Instantiate(GetPrefab(string.Format("letter_{0}",GetLetterCharReviewed(c))));

        go.transform.SetParent(mySpace.transform, false);
        SpaceLetter s = go.AddComponent<SpaceLetter>();
        s.transform.SetParent(mySpace.transform);
        // The id uses the plain vowel so that 'á' in a word matches the letter Update compares
        // against.
        s.id =  GetLetterCharReviewed(c);
        // Sound names use "nn" for ñ and otherwise the character with diacritics removed by
        // CharUtils.
        string s_c = c == 'ñ' ? "nn" : CharUtils.RemoveSimpleDiacritics(c).ToString();
        s.clip = vfs.Get<AudioClip>(s_c, true);
        go.AddComponent<BoxCollider>();
        return s;
    }

    GameObject GetPrefab(string name) {
        //ABChange
        return vfs.Get<GameObject>(name, true);
    }

    /// <summary>
    /// Plays the word audio and builds one card per character, then centers the cards on the letter
    /// bar and points letter_view at the first outline.
    /// </summary>
    void SetWord(Word w) {        
        
        Debug.Log("<challenge> = SetWord: " + w.id + " " + w.text);
        wordInSpace = w.text;
                        
        //ABChange
        if (DataManager.lang.Equals(DataManager.LANGUAGE.AR)) {
            // Arabic word audio comes from the secondary language VFS set up in Start.
            word_audio.clip = arabvfs.Get<AudioClip>("name_" + w.id, true);  
        }else            
            word_audio.clip = vfs.Get<AudioClip>("name_" + w.id, true);        

        word_audio.Play();
        // Cards are made from the original characters so accented ones get their own sprites.
        // wordInSpace is only replaced by the plain-vowel form afterwards.
        letters_card = new SpaceLetterCard[wordInSpace.Length];
        //uses letters in upper case for the image
        string wordReviewedCharts = "";
        
        //create container for letters of the word
        int count = wordInSpace.Length;
        for (int i = 0; i < count; i++) {
            //1) -- instantiate a letter card per character to use on the guessing phase:
            char letter = wordInSpace[i];            
            SpaceLetterCard lc = GetImageLetterCard(letter);  
            wordReviewedCharts += GetLetterCharReviewed(letter).ToString();
            letters_card[i] = lc;

            Debug.Log("i: "+i+" letters_card[i] " + letters_card[i]);
        }

        //SETTING THE PARENT TO DISPLAY THE LETTERS
        containerBarBackRect.anchoredPosition = new Vector2(0f, lettersCanvas.heightPanelWatermark + (lettersCanvas.heightPanelWatermark/4f));        
        //SETTING THE BAR FOR THE LETTERS
        float idealHeight = (lettersCanvas.heightCanvas* 10f )/ 100f;
        // Layout example: with a canvas height of 1000, idealHeight is 100, separatLetter is 60
        // and the overlap w_l is 12. A five-letter word then gets a 300-wide background.
        float separatLetter = (idealHeight* 60f )/ 100;
        float w_l = (separatLetter* 20f )/ 100;
        RectTransform backLetter_h = letters_backg.GetComponent<RectTransform>();
        backLetter_h.anchoredPosition = new Vector2(0f, 0f);
        // The width is n cards minus n overlaps plus one card of margin: 5 * 60 - 5 * 12 + 60 =
        // 300.
        float widthContainer = (separatLetter * wordInSpace.Length) + separatLetter- (wordInSpace.Length*w_l);
        backLetter_h.sizeDelta = new Vector2(widthContainer, idealHeight);

        
        //SETTING THE CONTAIN LETTERS
        float sizeLetter = (separatLetter * wordInSpace.Length) - (wordInSpace.Length*w_l);
        float widthTarget = backLetter_h.rect.width - sizeLetter; //The available margin 
        float currentX2 = widthTarget / 2; //To left
        //so that space from the begininng
        
        //currentX2 = contain space - part Letters (separatLetter* (wordInSpace.Length-1)/2) - margin for each side (sizeLetter/wordInSpace.Length+1)
        
        currentX2 = widthTarget + ((sizeLetter/2) * -1) -separatLetter/2 - w_l/2;
   
        // From here on wordInSpace holds plain vowels, which is the form Update compares with
        // letter ids.
        wordInSpace = wordReviewedCharts;
        count = wordInSpace.Length;
        Vector2 pos;
        // If the background width equals its new sizeDelta, the start x is -(n - 1) *
        // (separatLetter - w_l) / 2, which centers the cards. With the numbers above they sit at
        // -96, -48, 0, 48 and 96.
        for (int i = 0; i < count; i++) {
           
            //1) -- instantiate a letter card per character to use on the guessing phase:
            SpaceLetterCard lc = letters_card[i];
            //set the correct RectSize
            lc.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(separatLetter, separatLetter);
            //card_target is a rect transform correspoing to it's parent card.
            lc.transform.SetParent(letterBar);
            // Cards sit 7 units below the background's local y.
            pos = new Vector2(currentX2, letters_backg.transform.localPosition.y-7);//2) ---- set the correct pscation
            lc.transform.localPosition = pos;
            currentX2 += separatLetter-w_l;           
                    
        }
        // The preview starts at the first character. Update moves it along as char_idx advances.
        letter_view.overrideSprite = letters_card[0].outline_image;  
        word_audio.Play();
        // Resets both rig transforms to their parents' origin for each new word.
        rectCam.localPosition = Vector3.zero;
        rectSpace.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Finds the reward texture "fc_&lt;id&gt;_1", mapping "ñandu" to "nnandu". The card is shown
    /// only when that texture exists.
    /// </summary>
    void ReviewCard(string str) {
        RawImage rw = cardWinner.transform.Find("Card").GetComponent<RawImage>();        
        //ABChange
        if (str == "ñandu")str = "nnandu";
        Texture _oldName = vfs.Get<Texture>("fc_" + str + "_1",true);
        if(_oldName !=null){
            Debug.Log("<challenge> = ReviewCard() - Texture found: "+_oldName.name);
            rw.texture = _oldName;
            cardWinner.SetActive(true);
        }else
            Debug.Log("<challenge> = ReviewCard() - Texture: NULL");
    }

    /// <summary>
    /// Sets closing first so Update stops, records success, plays the word and the congrats, then
    /// pulses and drops the cards before moving to the next word or level.
    /// </summary>
    IEnumerator CloseWord(){

        firtsLetterCorrect = false;
        closing = true;
        ActivityManager.instance.bar.Increase();
        ActivityManager.instance.SetOptionInCardOnlySuccess(cards.UAC_RWWS.ToString(), ToUpperFirtsLetter(words[word_id].id), false);        
        yield return new WaitForSeconds(0.2f);
        if (word_audio.clip != null)
        {
            word_audio.Play();
            yield return new WaitForSeconds(word_audio.clip.length);
        }else
        {
            Debug.LogError("<challenge> - Clip word null: "+words[word_id].id + " "+words[word_id].text);
        }
        PlayCongratsSound();            
        ReviewCard(words[word_id].id);
        SetNumRandom();
        letters_backg.GetComponent<Animator>().SetTrigger("high");
        // Pulses the cards one at a time every 0.1 seconds. At i = 2, card 1 shrinks by 0.4 and
        // card 2 grows by 0.4, and the last card stays enlarged.
        for (int i = 0; i < wordInSpace.Length; i++) {
            if (i > 0) {
                letters_card[i - 1].scaler -= 0.4f;
            }
            letters_card[i].scaler += 0.4f;

            yield return new WaitForSeconds(0.1f);
        }

        foreach (SpaceLetterCard l in letters_card) {
            // Each card gets a random fall value between 0 and 1.
            l.to_fall = UnityEngine.Random.Range(0f, 1.0f);
        }

        yield return new WaitForSeconds(1.1f);
        cardWinner.SetActive(false);
        // ResetAll must run before SetWord or BuildWordsLevel so the next word starts at char_idx
        // 0 with no previous link point.
        ResetAll();
        word_id++;
                            
        // Only at the end of a level are capsules, links and taken flags cleared and every letter
        // killed. Between words of the same level, letters used earlier stay taken.
        if (word_id == numWordsPerLevel ) {
            ClearWord();
            foreach (var g in generated_letters) g.Kill();
            yield return new WaitForSeconds(1.2f);            
            // Adds an extra 0.6 seconds only after the last level, before the finish view.
            if (levelId == levels_words.Length-1){
                levelId++;
                yield return new WaitForSeconds(0.6f);
            }else
                levelId++;
            
            if(levelId < levels_words.Length) {
                BuildWordsLevel(levelId);
                StartCoroutine(SetWordsCoroutine());
                word_id = 0;
            }else{
                ActivityManager.instance.DisplayFinishView();
            }
        }
        else {           
            SetWord(words[word_id]);
        }
        // closing is cleared on both paths, including after the finish view is shown.
        closing = false;
    }

    /// <summary>
    /// Fades every capsule and link over one second and frees all letters for selection. It expects
    /// generated_letters to have been built.
    /// </summary>
    void ClearWord() {
        int atc = caps.Count;
        int m = generated_letters.Length;
        for (int i = 0; i < atc; i++) caps[i].Kill(1f);   
        caps.Clear();
        for (int i = 0; i < m; i++) generated_letters[i].taken = false;        
    }

    /// <summary>
    /// Restores the tunables to their defaults and clears per-word state. With next_letter at 0,
    /// Update resumes selection at once.
    /// </summary>
    void ResetAll() {
        think_time = 2.0f;
        next_letter_delay = 0.3f;
        next_letter = 0;
        current = null;
        last = null;
        char_idx = 0;
        remttime = 0;
        wo = false;
            
    }

    #endregion gameplay =========================================================

    //---------------------------------------------------------------------------------------------------
    #region helpers =============================================================

    SpaceLetterCard GetImageLetterCard(char c) {        
        // Outline and fill sprites are named from GetLetterCharForImage, so 'á' loads the sprites
        // ending in "aa".
        GameObject lgo      = Instantiate(letter_card_prov);
        SpaceLetterCard slc = lgo.AddComponent<SpaceLetterCard>();
        slc.name            = c.ToString();                        
        //ABChange        
        slc.outline_image = vfs.Get<Sprite>("letter_challenge_03_outline_" + GetLetterCharForImage(c), true);
        slc.filled_image = vfs.Get<Sprite>("letter_challenge_03_fill_" + GetLetterCharForImage(c), true);

        return slc;
    }
    
    /// <summary>
    /// Jitter offset with each axis drawn from -1..1, later scaled by jitter before normalizing.
    /// </summary>
    Vector3 randv() {
        return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
    }
            
    /// <summary>
    /// Acute vowels that GetLetterCharForImage turns into doubled plain letters.
    /// </summary>
    List<char> acents = new List<char>()
    {
        'á', 'é', 'í', 'ó','ú'
    };   
    
    /// <summary>
    /// Convert character to name for generate images
    /// </summary>    
    /// <returns>Name to call the sprite</returns>
    private string GetLetterCharForImage(char c)
    {
        // An acute vowel yields its plain letter twice, so 'á' becomes "aa" while 'a' stays "a".
        // Spanish ñ becomes "nn", and the five Portuguese characters map to pt_ names in any
        // language.
        Debug.Log("<challenge><letter> - GetLetterName() - IN:" + c);
        string re = "";

        if (acents.Contains(c))
        {
            if (c.Equals('á')) {
                c = 'a';
            }else if (c.Equals('é')) {
                c = 'e';
            }else if (c.Equals('í')){
                c = 'i';
            }else if (c.Equals('ó')) {
                c = 'o';
            }else if (c.Equals('ú')) {
                c = 'u';
            }
                       
            re += c.ToString();

        }

        re += c.ToString();

        if (String.Equals(DataManager.lang.ToString(), "ES", StringComparison.OrdinalIgnoreCase) && re == "ñ")
        {
            re = "nn";
        }

        if (re == "ã")
        {            
            re = "pt_ac";
        }
        else if (re == "õ")
        {            
            re = "pt_oc";
        }
        else if (re == "ç")
        {            
            re = "pt_cc";
        }
        else if (re == "ô")
        {            
            re = "pt_op";
        }
        else if (re == "ê")
        {            
            re = "pt_ep";
        }              
       
        Debug.Log("<challenge><letter> - GetLetterName() - OUT:" + re);
        return re;
    }    

    /// <summary>
    /// Only the five acute vowels are changed. ñ and the Portuguese characters pass through
    /// unchanged.
    /// </summary>
    char GetLetterCharReviewed(char c) {
        switch (c) {
           case 'á': return 'a';
           case 'é': return 'e';
           case 'í': return 'i';
           case 'ó': return 'o';
           case 'ú': return 'u';
           default : return c;
        }
    }
    /// <summary>
    /// Builds a plain form of a word: acute vowels become plain and ñ becomes "nn", so "ñandú"
    /// gives "nnandu". A null word gives an empty string.
    /// </summary>
    string PrepareWord(string w) {
        
        string re = "";
        if (w != null) {
            for (int i = 0; i < w.Length; i++) {
                
                char c = w[i];
                
                switch (c) {
                   //IN SPANISH ONLY
                   case 'á': re += "a"; break;                   
                   case 'é': re += "e"; break;
                   case 'í': re += "i"; break;
                   case 'ó': re += "o"; break;
                   case 'ú': re += "u"; break;
                   //OTHERS
                   case 'ñ': re += "nn"; break;
                   default: re += c.ToString(); break;
                }
            }
        }
        return re;
    }

    /// <summary>
    /// Requires a non-empty word, since it reads word[0] directly.
    /// </summary>
    private string ToUpperFirtsLetter(string word){
        return char.ToUpper(word[0]) + word.Substring(1);
    }

    /// <summary>
    /// Picks 0, 1 or 2, differing from the previous pick. On the first call numOld is 0, so the
    /// result is 1 or 2.
    /// </summary>
    private void SetNumRandom() {
        num = UnityEngine.Random.Range(0, 3);
        while (num == numOld) {
            num = UnityEngine.Random.Range(0, 3);
        }
        numOld = num;
    }

    #endregion helpers ==========================================================

    /// <summary>
    /// Its single value's name is the activity key passed to ActivityManager for attempts and
    /// results.
    /// </summary>
    enum cards { UAC_RWWS };
    /// <summary>
    /// Pairs a level key (id) with the localized lower-case name (text) that the player spells.
    /// </summary>
    struct Word
    {
        public string id;
        public string text;
        public Word(string w, string v)
        {
            id = w;
            text = v;
        }
    }
}
