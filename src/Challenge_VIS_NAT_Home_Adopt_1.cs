/*
 * Runs a timed lost-pet search in a 3D city. Start loads assets through two VFS lookups, sizes the
 * UI from the canvas width, defines thirteen pet cases and launches StartGame. StartGame places
 * six shuffled pets at shuffled spots, narrates the intro and starts a countdown that Update ticks
 * only while no question is open. ShowQuestions opens the answer panel for a reached pet,
 * OnTouchAnswer takes a two-tap choice, and a scoring answer runs FindNextPet, which either sends
 * the player back to searching or shows the finish view. When time runs out, OnGameOver offers a
 * retry that reruns StartGame; the sounds array is used by slot: 0 narration, 1 rain and map
 * clicks, 2 sad music, 3 footsteps.
 */
using Firebase.DynamicLinks;
using static PetRealistic;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Video;


public class Challenge_VIS_NAT_Home_Adopt_1 : MonoBehaviour
{
    #region INSPECTOR PROPERTIES
    /// <summary>
    /// Static handle set in Awake; if several of these components awaken, the last one wins.
    /// </summary>
    public static Challenge_VIS_NAT_Home_Adopt_1 instance;
    [Header("Challenge_VIS_NAT_Home_Adopt_1")]
    public ActivitySlug slug;
    /// <summary>
    /// True while a pet's question panel is open. Update freezes the countdown while it is set, and
    /// FindNextPet clears it only after a found pet walks away, never after the last pet.
    /// </summary>
    public bool inQuestion;

    public VIS_NAT_Home_Adopt_Camera cameraPet;
    public CanvasGroup cgJoy, cgQuestions, cgMap;

    public Transform optionPrefab, optionsContainer;
    public Text questionText, petLeftStatusText, countDownText;
    public GridLayoutGroup glgQuestions;

    public RectTransform joyRect, petLeftStatusIcon;
    public Button btnMap, btnTryAgain;
    public RawImage mapRaw;
    public Camera mapCam;
    public GameObject mapIndicatorPetLocation;
    public GameObject mapIndicatorPlayer;

    public Color32 skyNormal, skyRainy;
    public ParticleSystem weatherRain;

    private ProceduralImageGroup m_proceduralImageGroup;
    #endregion

    #region PUBLIC PROPERTIES
    public enum LostPetWeather
    {
        Sunny, Rainy
    }

    /// <summary>
    /// One pet case: which prefab to spawn, how it looks and acts, the weather during its
    /// questions, and its answer set. StartGame fills petRealistic once the prefab is spawned, and
    /// it stays null for cases not drawn that round.
    /// </summary>
    public class LostPet
    {
        public string name;
        public PetRealistic.PetAnimations animation;
        public PetRealistic.PetEffect effect;
        public LostPetWeather weather;
        public string specialProp;

        public string title;
        public LostPetQuestion[] questions;

        public PetRealistic petRealistic;

        /// <summary>
        /// n must be "cat" or "dog", the only keys that fill petNames, and a random breed prefab
        /// name is drawn from the matching list. An empty overrideDefaultTitle falls back to the
        /// generic found-pet key; the title later serves both as a text key and as a narration clip
        /// name in ShowQuestions.
        /// </summary>
        public LostPet(string n, PetRealistic.PetAnimations a, PetRealistic.PetEffect fx, LostPetWeather w, LostPetQuestion[] q, string overrideDefaultTitle = "", string prop = "")
        {
            string[] petNames = new string[0];

            switch (n)
            {
                case "cat":
                    petNames = new string[7] { "cat_black", "cat_calico", "cat_gray", "cat_tabby", "cat_tabby_orange", "cat_tuxedo", "cat_white" };
                    break;
                case "dog":
                    petNames = new string[10] { "dog_toy_terrier", "dog_shepherd", "dog_labrador", "dog_jr_terrier", "dog_husky", "dog_g_retriever", "dog_dalmatian", "dog_corgi", "dog_collie", "dog_akita" };
                    break;
            }

            // The int overload of Random.Range excludes its upper bound, so for cats the index
            // runs 0 to 6, covering all seven names.
            this.name = petNames[UnityEngine.Random.Range(0, petNames.Length)];
            this.specialProp = prop;

            this.effect = fx;
            this.weather = w;
            this.animation = a;
            this.questions = q;

            if (!string.IsNullOrEmpty(overrideDefaultTitle))
                this.title = overrideDefaultTitle;
            else
                this.title = "companion_home_adopt_pet_message_found_pet";
        }

    }

    /// <summary>
    /// One answer: id picks the narration clip "companion_home_adopt_" + id, icon picks the sprite
    /// "icon_outline_" + icon, and points decides the outcome, where 0 is wrong and any positive
    /// value is right.
    /// </summary>
    public class LostPetQuestion
    {
        public string id;
        public string icon;
        public int points;
        public bool isSpecial;

        public LostPetQuestion(string i, string ic, int p, bool s = false)
        {
            this.id = i;
            this.icon = ic;
            this.points = p;
            this.isSpecial = s;
        }
    }
    #endregion

    #region PRIVATE PROPERTIES
    /// <summary>
    /// vfs serves prefabs, materials, textures and icons; soundsVfs serves the audio clips.
    /// </summary>
    private VFS vfs, soundsVfs;
    private AudioPlayer m_audioPlayer;

    /// <summary>
    /// Filled in Start; StartGame shuffles it in place and spawns only its first petsToFind
    /// entries, so the remaining cases wait for a later round.
    /// </summary>
    private List<LostPet> lostPets = new List<LostPet>();
    /// <summary>
    /// Sets the number of pets spawned, the progress bar size and the time limit of 60 seconds per
    /// pet; petLocations needs at least this many children.
    /// </summary>
    private int petsToFind = 6;

    /// <summary>
    /// One sixth of the canvas width, the unit for every UI size computed in Start.
    /// </summary>
    private float blockSize;
    private int petsFound, playerPoints;

    public Transform petLocations, playerStartLocations;
    public float timeRemaining;
    public bool timerIsRunning = false;

    private float widthCanvas;

    public GameObject camera3D;
    public AudioSource aEnv;
    public AudioSource[] sounds;

    LostPet currentLostPet;

    private VIS_NAT_Home_Adopt_Answer lastTouched;
    #endregion

    #region LIFECYCLE METHODS
    void Awake()
    {
        instance = this;
        m_proceduralImageGroup = GetComponent<ProceduralImageGroup>();
        m_audioPlayer = GetComponent<AudioPlayer>();

        if (m_audioPlayer == null)
        {
            m_audioPlayer = gameObject.AddComponent<AudioPlayer>();
        }

        // Toggles the map: an alpha of exactly 0 means hidden, so the click shows it, and any
        // other alpha hides it.
        btnMap.onClick.AddListener(() =>
        {
            SetCanvasGroup(cgMap, cgMap.alpha == 0);
        });

        // Restarts a round; StartGame resets the counters, clears the old pets and spawns new
        // ones.
        btnTryAgain.onClick.AddListener(() =>
        {
            StartCoroutine(StartGame());
        });
    }


    // Start is called before the first frame update
    void Start()
    {
        // Every language folder below is the Spanish one; the language in use stays the user's.
        DataManager.LANGUAGE lang = DataManager.LANGUAGE.ES;

        vfs = new VFS();
        soundsVfs = new VFS();

        // With an asset bundle manager present, assets are looked up by bundle-relative paths;
        // otherwise the lookup goes through folders under AssetBundle named by the activity slug.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            soundsVfs.useAB = true;

            vfs.AddLocation("/");
            vfs.AddLocation($"/{lang.ToString().ToUpper()}/");
            vfs.AddLocation("/Textures/");
            vfs.AddLocation("/Materials/");

            soundsVfs.AddLocation($"/{lang.ToString().ToUpper()}/");
            soundsVfs.AddLocation($"/{lang.ToString().ToUpper()}/Sounds/");
            soundsVfs.AddLocation($"/{lang.ToString().ToUpper()}/Sounds/Instructions/");
            soundsVfs.AddLocation("/Sounds/");
            soundsVfs.AddLocation("/");
        }

        else
        {
            vfs.AddLocation("AssetBundle/Realistic/");
            vfs.AddLocation("AssetBundle/Icons/Outline/");

            //Levels
            vfs.AddLocation($"AssetBundle/{slug}/");
            vfs.AddLocation($"AssetBundle/{slug}/{lang.ToString().ToUpper()}/");
            vfs.AddLocation($"AssetBundle/{slug}/Textures/");
            vfs.AddLocation($"AssetBundle/{slug}/Materials/");         

            soundsVfs.AddLocation($"AssetBundle/{slug}/{lang.ToString().ToUpper()}/Sounds/");
            soundsVfs.AddLocation($"AssetBundle/{slug}/{lang.ToString().ToUpper()}/Sounds/Instructions/");
            soundsVfs.AddLocation($"AssetBundle/{slug}/Sounds/");
            soundsVfs.AddLocation("AssetBundle/Sounds/Background Sound/");
        }

        ViewManager.instance.ReviewSizeDevice();
        widthCanvas = DataManager.instance.width;

        // All three panels start hidden; lostPets is still empty here, so SetCanvasGroup plays no
        // map sound for cgMap.
        SetCanvasGroup(cgJoy, false);
        SetCanvasGroup(cgQuestions, false);
        SetCanvasGroup(cgMap, false);
        btnMap.gameObject.SetActive(false);

        ViewManager.instance.DisplayRenderTexture(mapCam, mapRaw);
        ActivityManager.instance.bar.SetInfo(petsToFind);

        lostPets.Add(new LostPet("cat", PetAnimations.Fear, PetEffect.None, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("bad_1", "cat", 0),
            new LostPetQuestion("good_1", "volunteer", 1),
            new LostPetQuestion("good_2", "pet_carrier", 5, true)
        }, "companion_home_adopt_pet_message_found_cat"));

        lostPets.Add(new LostPet("dog", PetAnimations.Fear, PetEffect.None, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("bad_2", "dog_tree", 0),
            new LostPetQuestion("good_3", "care", 1),
            new LostPetQuestion("good_4", "doctor", 1)
        }));

        lostPets.Add(new LostPet("cat", PetAnimations.Lick, PetEffect.None, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("bad_3", "pets_hospital", 0),
            new LostPetQuestion("good_5", "adult_help", 1),
            new LostPetQuestion("good_6", "doctor", 1)
        }, "companion_home_adopt_pet_message_found_cat"));

        lostPets.Add(new LostPet("dog", PetAnimations.Sleep, PetEffect.Dirt, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("bad_4", "dog_tree", 0),
            new LostPetQuestion("good_7", "collar", 1),
            new LostPetQuestion("bad_5", "food_candy", 0)
        }, "companion_home_adopt_pet_message_found_dog"));

        lostPets.Add(new LostPet("cat", PetAnimations.Fear, PetEffect.Dirt, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("bad_6", "cat_paw_up", 0),
            new LostPetQuestion("good_8", "care_cat", 1),
            new LostPetQuestion("good_9", "checklist", 1)
        }));

        lostPets.Add(new LostPet("dog", PetAnimations.Sleep, PetEffect.Dirt, LostPetWeather.Rainy, new LostPetQuestion[] {
            new LostPetQuestion("good_10", "hands_care", 2),
            new LostPetQuestion("good_11", "care", 1),
            new LostPetQuestion("good_12", "collar", 1)
        }, "companion_home_adopt_pet_message_found_dog"));

        lostPets.Add(new LostPet("cat", PetAnimations.Fear, PetEffect.Dirt, LostPetWeather.Rainy, new LostPetQuestion[] {
            new LostPetQuestion("good_13", "care_cat", 2),
            new LostPetQuestion("good_14", "cleaning", 1),
            new LostPetQuestion("bad_7", "food", 0)
        }, "", "trash"));

        // The id good_14 appears in several cases; since the narration clip is chosen by id, they
        // share the same spoken answer.
        lostPets.Add(new LostPet("dog", PetAnimations.Sit, PetEffect.Dirt, LostPetWeather.Rainy, new LostPetQuestion[] {
            new LostPetQuestion("good_15", "wanted", 1),
            new LostPetQuestion("good_14", "cleaning", 1),
            new LostPetQuestion("good_16", "volunteer", 1)
        }, "companion_home_adopt_pet_message_found_dog"));

        lostPets.Add(new LostPet("cat", PetAnimations.Jump, PetEffect.None, LostPetWeather.Rainy, new LostPetQuestion[] {
            new LostPetQuestion("good_17", "checklist", 1),
            new LostPetQuestion("good_14", "cleaning", 5, true),
            new LostPetQuestion("bad_8", "cat_paw_up", 0)
        }, "companion_home_adopt_pet_message_found_cat"));

        lostPets.Add(new LostPet("dog", PetAnimations.Sit, PetEffect.None, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("good_18", "food_water", 1),
            new LostPetQuestion("bad_9", "hamburger", 0),
            new LostPetQuestion("good_19", "volunteer", 1)
        }, "companion_home_adopt_pet_message_found_dog"));

        lostPets.Add(new LostPet("cat", PetAnimations.Fear, PetEffect.None, LostPetWeather.Rainy, new LostPetQuestion[] {
            new LostPetQuestion("good_17", "checklist", 1),
            new LostPetQuestion("good_14", "cleaning", 5, true),
            new LostPetQuestion("bad_8", "cat_paw_up", 0)
        }, "companion_home_adopt_pet_message_found_cat"));

        lostPets.Add(new LostPet("dog", PetAnimations.None, PetEffect.None, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("good_20", "doctor", 2, true),
            new LostPetQuestion("good_21", "food_dog", 1),
            new LostPetQuestion("good_22", "checklist", 1)
        }, "", "thin"));

        lostPets.Add(new LostPet("cat", PetAnimations.None, PetEffect.None, LostPetWeather.Sunny, new LostPetQuestion[] {
            new LostPetQuestion("good_23", "heart_paw",  5, true),
            new LostPetQuestion("good_24", "hands_care", 1),
            new LostPetQuestion("bad_10", "cat_paw_up", 0)
        }, "companion_home_adopt_pet_message_found_cat", "thin"));

        // Example: a canvas 1200 wide gives blockSize 200, so the joystick is 300 square with a
        // 100 knob and a 100 movement radius, answer cells are 240 with 25 spacing, and the
        // question font is 40.
        blockSize = widthCanvas / 6;

        joyRect.sizeDelta = Vector2.one * blockSize * 1.5f;
        joyRect.GetChild(0).GetComponent<RectTransform>().sizeDelta = Vector2.one * blockSize * 0.5f;

        cameraPet.joystick.maxMovRadius = blockSize * 0.5f;

        glgQuestions.cellSize = Vector2.one * blockSize * 1.2f;
        glgQuestions.spacing = Vector2.one * blockSize / 8;

        questionText.fontSize = Mathf.RoundToInt(blockSize / 5);

        btnMap.GetComponent<RectTransform>().sizeDelta = Vector2.one * blockSize;
        cgMap.GetComponent<RectTransform>().sizeDelta = Vector2.one * blockSize * 4;

        m_proceduralImageGroup.Set(blockSize / 30, blockSize / 10);

        petLeftStatusIcon.sizeDelta = Vector2.one * blockSize;
        petLeftStatusText.fontSize = Mathf.RoundToInt(blockSize / 3);

        countDownText.fontSize = Mathf.RoundToInt(blockSize / 2);

        btnTryAgain.GetComponent<RectTransform>().sizeDelta = new Vector2(blockSize * 2, blockSize);
        btnTryAgain.transform.GetChild(0).GetComponent<Text>().fontSize = Mathf.RoundToInt(blockSize / 4);

        // Slot 3 holds the looping footsteps that PlayWalkSound and StopWalkSound drive.
        sounds[3].clip = soundsVfs.Get<AudioClip>("steps");
        sounds[3].loop = true;

        aEnv.clip = soundsVfs.Get<AudioClip>("babys_adventure");
        aEnv.loop = true;
        aEnv.volume = 0.2f;
        aEnv.Play();

        Instantiate(vfs.Get<GameObject>("City"));

        // Any child of playerStartLocations can be picked; StartGame does not move the camera, so
        // a retry continues from where the player stands.
        Transform rndStart = playerStartLocations.GetChild(Random.Range(0, playerStartLocations.childCount));
        camera3D.transform.position = rndStart.position;
        camera3D.transform.rotation = rndStart.rotation;

        cameraPet.SetRotation();

        btnTryAgain.gameObject.SetActive(false);

        weatherRain.GetComponent<ParticleSystemRenderer>().material = vfs.Get<Material>("weatherRain");

        mapIndicatorPlayer.GetComponent<MeshRenderer>().material = vfs.Get<Material>("mapIcon");

        mapIndicatorPetLocation.GetComponent<MeshRenderer>().material = vfs.Get<Material>("mapIconPet");

        ActivityManager.instance.PlayTimer();
        ActivityManager.instance.LoadInfoIntelligenceSimulate(slug.ToString());

        ActivityManager.instance.InitAttemps(slug.ToString());

        ViewManager.instance.bannerCompanion.PutInTop();

        ActivityManager.instance.PrepareCongratsCompanion();
        // StartGame runs last, after pets, assets and sizes are ready, since it spawns from
        // lostPets and vfs.
        StartCoroutine(StartGame());
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame, e.g. "2/6" after two pets.
        petLeftStatusText.text = petsFound + "/" + petsToFind;

        // The countdown advances only while a round runs and no question is open, so reading
        // answers and the walk-away sequence cost no time.
        if (timerIsRunning && !inQuestion)
        {
            if (timeRemaining > 0)
            {
                timeRemaining -= Time.deltaTime;
                DisplayCountDown(timeRemaining);
            }
            else
            {
                // Clamped to zero and stopped before OnGameOver, so game over runs once.
                timeRemaining = 0;
                timerIsRunning = false;

                OnGameOver();
            }
        }
    }
    #endregion
    /// <summary>
    /// Adds one second before splitting so the display rounds up: 59.3 becomes 60.3 and shows
    /// 01:00, already red, since the color tests the raw value against 60.
    /// </summary>
    void DisplayCountDown(float timeRemaining)
    {
        float time = timeRemaining+1;
        float minutes = Mathf.FloorToInt(time / 60);
        float seconds = Mathf.FloorToInt(time % 60);
        countDownText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        if (timeRemaining < 60)
        {
            countDownText.color = Color.red;
        }
        else 
        {
            countDownText.color = Color.white;
        }
    }
    #region PUBLIC METHODS
    /// <summary>
    /// Drops the current pet and destroys the active answer buttons; inactive children of
    /// optionsContainer are left in place.
    /// </summary>
    void ClearGame()
    {
        currentLostPet = null;

        foreach (Transform child in optionsContainer)
            if (child.gameObject.activeInHierarchy)
                Destroy(child.gameObject);
    }

    /// <summary>
    /// Resets the round state, respawns the pets and runs the intro; the countdown starts only at
    /// the end, so narration time does not count.
    /// </summary>
    IEnumerator StartGame(float startDelay = 0.5f)
    {
        yield return new WaitForSeconds(startDelay);

        ClearGame();

        petsFound = 0;
        playerPoints = 0;        
        timerIsRunning = false; 
        btnTryAgain.gameObject.SetActive(false);

        //Cleanup
        foreach(Transform t in petLocations)
        {
            // Walks backward through each location's children and destroys pets, their map markers
            // and trash props from an earlier round; Destroy takes effect at the end of the frame.
            for (int c = t.childCount - 1; c >= 0; c--)
                Destroy(t.GetChild(c).gameObject);
        }

        //Timer
        timeRemaining = (petsToFind * 60);
        // Six pets give 360 seconds; passing 359 makes DisplayCountDown show 06:00, the same text
        // the running countdown shows at its start.
        DisplayCountDown(timeRemaining - 1);

        //Locations
        List<Transform> locations = new List<Transform>();
        foreach (Transform t in petLocations)
            locations.Add(t);
        
        // Shuffling both lists pairs each drawn case with a random spot; locations[i] needs
        // petLocations to have at least petsToFind children.
        MathUtils.Shuffle(locations);

        //Pets
        MathUtils.Shuffle(lostPets);

        int i = 0;
        foreach (LostPet lp in lostPets)
        {
            // Pet prefabs are looked up by the breed name chosen in the LostPet constructor, and
            // each is parented to its location.
            GameObject newPet = Instantiate(vfs.Get<GameObject>(lp.name), locations[i]);
            PetRealistic p = newPet.GetComponent<PetRealistic>();
            p.canTouch = false;

            // Each pet gets its own copy of the map marker one unit above it, and the marker goes
            // away when the pet is destroyed or deactivated.
            GameObject mapIndicator = Instantiate(mapIndicatorPetLocation, p.transform);
            mapIndicator.transform.localPosition = new Vector3(0, 1, 0);
            mapIndicator.SetActive(true);

            p.transform.localPosition = Vector3.zero;
            p.transform.LookAt(new Vector3(0, p.transform.localRotation.y, 0));
            lp.petRealistic = p;

            lp.petRealistic.Animate(lp.animation, false);
            p.PlayEffect(lp.effect, true, false);

            // The added component carries the case, linking the spawned object back to its
            // questions.
            p.gameObject.AddComponent<VIS_NAT_Home_Adopt_Pet>().lostPet = lp;

            // "trash" puts a trash prop at the spot and lifts the pet 0.853 units; "thin" adds the
            // Tick effect instead.
            if (lp.specialProp == "trash")
            {
                Instantiate(vfs.Get<GameObject>("trash"), locations[i]).transform.localPosition = Vector3.zero;
                p.transform.localPosition = new Vector3(0, 0.853f, 0);
            }
            else if(lp.specialProp == "thin")
            {
                p.PlayEffect(PetRealistic.PetEffect.Tick, false, false);
            }

            i++;

            // Stops after petsToFind pets, so with thirteen cases only six appear in each round.
            if (i == petsToFind)
                break;
        }

        // The intro plays only while the progress bar is not finished; each wait lasts one second
        // beyond the value PlaySequence returns.
        if (!ActivityManager.instance.bar.Finish())
        {
            string txt;

			txt = DataManager.instance.GetTextActivities("companion_home_adopt_intro_you_have_a_mission");
			ViewManager.instance.bannerCompanion.SetDobleLineSize(txt);
			ViewManager.instance.bannerCompanion.ShowMessage(0);
			yield return new WaitForSeconds(1+m_audioPlayer.PlaySequence(sounds[0],
				new AudioClip[] { soundsVfs.Get<AudioClip>("companion_home_adopt_intro_you_have_a_mission") }));

			SetCanvasGroup(cgJoy, true);
			cameraPet.canWalk = true;
			
			txt = DataManager.instance.GetTextActivities("companion_home_adopt_move_with_joystick");
			ViewManager.instance.bannerCompanion.SetDobleLineSize(txt);

			yield return new WaitForSeconds(1+m_audioPlayer.PlaySequence(sounds[0],
				new AudioClip[] { soundsVfs.Get<AudioClip>("companion_home_adopt_move_with_joystick") }));

			ViewManager.instance.bannerCompanion.HideMessageNow();

        }

        // The map and the countdown become available only after the intro.
        btnMap.gameObject.SetActive(true);
        timerIsRunning = true;
    }


    /// <summary>
    /// Returns true and tells the player to come closer when the camera is more than 7 units from
    /// t; at 7 or less it returns false with no message.
    /// </summary>
    public bool IsTooFarFromPet(Transform t)
    {
        if (Vector3.Distance(camera3D.transform.position, t.position) > 7)
        {
			string txt;
			txt = DataManager.instance.GetTextActivities("companion_home_adopt_pet_is_too_far");

			ViewManager.instance.bannerCompanion.SetDobleLineSize(txt);
			ViewManager.instance.bannerCompanion.ShowMessage(3);
			m_audioPlayer.PlaySequence(sounds[0], new AudioClip[] { soundsVfs.Get<AudioClip>("companion_home_adopt_pet_is_too_far") });
			
            return true;
		}
            

        return false;
    }

    /// <summary>
    /// Both checks test isPlaying, so repeated calls do not restart the footstep loop or stop it
    /// twice.
    /// </summary>
    public void PlayWalkSound()
    {
        if(!sounds[3].isPlaying)
            sounds[3].Play();
    }

    public void StopWalkSound()
    {
        if(sounds[3].isPlaying)
            sounds[3].Stop();
    }

    /// <summary>
    /// Pauses the countdown, hides the map, applies the rainy mood if set, focuses the camera on
    /// the pet and builds one button per answer.
    /// </summary>
    public void ShowQuestions(LostPet lostPet)
    {
        inQuestion = true;

        currentLostPet = lostPet;

        btnMap.gameObject.SetActive(false);
        SetCanvasGroup(cgMap, false);

        // Rainy cases replace the ambient music with a looping sad track, start the rain and its
        // looping sound and switch the sky color; OnTouchAnswer undoes all of it on a right
        // answer.
        if (lostPet.weather == LostPetWeather.Rainy)
        {
            aEnv.Stop();
            sounds[2].clip = soundsVfs.Get<AudioClip>("sad");
            sounds[2].loop = true;
            sounds[2].Play();

            weatherRain.Play();

            sounds[1].clip = soundsVfs.Get<AudioClip>("rain1");
            sounds[1].loop = true;
            sounds[1].Play();
            camera3D.GetComponent<Camera>().backgroundColor = skyRainy;
        }

        lostPet.petRealistic.PlayEffect(PetEffect.Sad, false, true);

        cameraPet.canWalk = false;
        cameraPet.Look(lostPet.petRealistic.transform);
        cameraPet.ZoomIn();
        lostPet.petRealistic.PlayVoice(1f);

        // The title key gives both the shown text and the first narration clip.
        questionText.text = DataManager.instance.GetTextActivities(lostPet.title) + System.Environment.NewLine + System.Environment.NewLine + DataManager.instance.GetTextActivities("companion_home_adopt_select_best_option");

        float totalDelay = m_audioPlayer.PlaySequence(sounds[0], new AudioClip[] { soundsVfs.Get<AudioClip>(lostPet.title),
            soundsVfs.Get<AudioClip>("companion_home_adopt_select_best_option") });

        // Shuffles the case's own array in place, so the order changes each time the panel opens.
        MathUtils.Shuffle(lostPet.questions);

        foreach (LostPetQuestion q in lostPet.questions)
        {
            VIS_NAT_Home_Adopt_Answer answer = Instantiate(optionPrefab, optionsContainer).GetComponent<VIS_NAT_Home_Adopt_Answer>();
            answer.Set(q, blockSize, vfs.Get<Sprite>("icon_outline_" + q.icon), q.isSpecial);
            answer.gameObject.SetActive(true);
        }

        SetCanvasGroup(cgJoy, false);
        SetCanvasGroup(cgQuestions, true);
        // The panel shows at once but accepts taps only after EnableOptions waits out the
        // narration length that PlaySequence returned.
        cgQuestions.interactable = false;

        StartCoroutine(EnableOptions(totalDelay));
    }

    IEnumerator EnableOptions(float t)
    {
        yield return new WaitForSeconds(t);
        cgQuestions.interactable = true;
    }

    /// <summary>
    /// A first tap on an answer plays its narration; tapping the same answer again after that
    /// narration ends chooses it. Tapping a different answer starts over with that answer's
    /// narration.
    /// </summary>
    public void OnTouchAnswer(VIS_NAT_Home_Adopt_Answer a)
    {
        if(a != lastTouched)
        {
            lastTouched = a;
            sounds[0].clip = soundsVfs.Get<AudioClip>("companion_home_adopt_" + a.lostPetQuestion.id);

            sounds[0].Play();
        }
        else
        {            
            // A repeat tap while the narration still plays is ignored.
            if (sounds[0].isPlaying)
                return;

            // Zero points counts as wrong, and OnTouchIncorrect does nothing, so the panel stays
            // open for another try.
            if(a.lostPetQuestion.points == 0)
                OnTouchIncorrect();
            else
            {
                // Locked so no second answer can score while FindNextPet runs.
                cgQuestions.interactable = false;
                playerPoints += a.lostPetQuestion.points;

                a.Complete();
                
                currentLostPet.petRealistic.PlayEffect(PetEffect.Love, true, true);
                currentLostPet.petRealistic.PlayVoice(1f, false);

                // The pet turns toward the camera on a level plane; copying the pet's own height
                // keeps it from tilting.
                Vector3 p = camera3D.transform.position;
                p.y = currentLostPet.petRealistic.transform.position.y;
                currentLostPet.petRealistic.transform.LookAt(p);

                // Undoes the rainy mood from ShowQuestions; aEnv is played again even after a
                // sunny case.
                camera3D.GetComponent<Camera>().backgroundColor = skyNormal;
                weatherRain.Stop();
                sounds[1].Stop();
                sounds[2].Stop();
                aEnv.Play();

                petsFound++;
                OnTouchCorrect();
            }
        }
        
    }

    /// <summary>
    /// After a 3-second pause, either ends the game when all pets are found or walks the found pet
    /// off: the joystick returns, walking resumes after 1 second, the pet follows the camera, and
    /// 3.5 seconds later the pet is hidden and the countdown resumes.
    /// </summary>
    IEnumerator FindNextPet()
    {
        yield return new WaitForSeconds(3f);
        // On the last pet inQuestion stays true, so the countdown stays frozen while the finish
        // view appears.
        if (petsFound == petsToFind)
        {
            ViewManager.instance.bannerCompanion.HideMessageNow();
            yield return new WaitForSeconds(3f);

            ActivityManager.instance.DisplayFinishView();
        }

        else
        {
            cameraPet.ZoomOut();
            SetCanvasGroup(cgJoy, true);
            SetCanvasGroup(cgQuestions, false);
            yield return new WaitForSeconds(1f);
            cameraPet.canWalk = true;

            currentLostPet.petRealistic.followObject = camera3D.transform;
            currentLostPet.petRealistic.PlayEffect(PetEffect.Happy, true, true);

            yield return new WaitForSeconds(2f);
            currentLostPet.petRealistic.PlayVoice(1f, false);

            yield return new WaitForSeconds(1.5f);
            currentLostPet.petRealistic.gameObject.SetActive(false);
            // The answer buttons are removed only now, after the panel was hidden.
            ClearGame();
            btnMap.gameObject.SetActive(true);
            inQuestion = false;
        }
    }

    /// <summary>
    /// Advances the progress bar by one found pet and starts FindNextPet.
    /// </summary>
    public void OnTouchCorrect()
    {
        ActivityManager.instance.bar.Increase();

        StartCoroutine(FindNextPet());
    }

    public void OnTouchIncorrect()
    {
    }

    /// <summary>
    /// Update calls this once time runs out. It stops movement and footsteps, plays the time's-up
    /// message and shows the retry button, which restarts through StartGame.
    /// </summary>
    public void OnGameOver()
    {
        SetCanvasGroup(cgJoy, false);
        SetCanvasGroup(cgMap, false);
        cameraPet.canWalk = false;
        StopWalkSound();

		string txt;
		txt = DataManager.instance.GetTextActivities("companion_oh_no_times_up_try_again");
		ViewManager.instance.bannerCompanion.SetDobleLineSize(txt);
		m_audioPlayer.PlaySequence(sounds[0], new AudioClip[] { soundsVfs.Get<AudioClip>("companion_oh_no_times_up_try_again") });

		btnTryAgain.gameObject.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Shows or hides a panel by setting alpha, input and raycast blocking together. For the map it
    /// also plays a click sound, but only once lostPets is filled, which keeps the first hide in
    /// Start silent.
    /// </summary>
    private void SetCanvasGroup(CanvasGroup cg, bool visible)
    {
        cg.alpha = visible ? 1 : 0;
        cg.interactable = visible;
        cg.blocksRaycasts = visible;

        if (cgMap == cg && lostPets.Count > 0)
        {
            if (visible)
                sounds[1].PlayOneShot(soundsVfs.Get<AudioClip>("closemap"));
            else
                sounds[1].PlayOneShot(soundsVfs.Get<AudioClip>("openmap"));
        }
    }

    #region INNER CLASS
    /// <summary>
    /// Its single value is turned into a string for the asset folder paths and for the
    /// ActivityManager calls in Start.
    /// </summary>
    public enum ActivitySlug
    {
        VIS_NAT_Home_Adopt_1
    }
    #endregion
}
