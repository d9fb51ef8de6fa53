/*
 * Runs a drag-and-drop round game in which a randomly chosen 3D pet is spawned once and the player
 * drags the label for the asked body part onto its slot. Start sets up asset lookup, layout sizes,
 * the intro voice and the music, then StartActivity prepares ActivityManager and launches
 * StartGame. StartGame builds a round, tweens the camera near and calls ActivatePetParts when the
 * tween ends. A drag component reports a hit through the static instance to OnCorrect, whose
 * coroutine shows a render-texture close-up, advances phase and either loops back to StartGame or,
 * at phase 5, shows the finish view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Challenge_VIS_NAT_Pet_Take_Care_1 : MonoBehaviour
{
    /// <summary>
    /// Start fills pets and currentAC only when slug equals this single value.
    /// </summary>
    public enum ActivitySlug
    {
        VIS_NAT_Pet_Take_Care_1
    }

    [Header("Challenge_VIS_NAT_Pet_Take_Care_1")]
    public ActivitySlug slug;
    [HideInInspector] public string currentAC;
    /// <summary>
    /// Assigned in Awake so drag components can report drops without holding a reference.
    /// </summary>
    public static Challenge_VIS_NAT_Pet_Take_Care_1 instance;

    [Header("Activity")]
    public CanvasGroup cgActivity;
    public Transform container3d;
    public Transform companion3dPosition;
    public GridLayoutGroup glgDropOptions;
    public GridLayoutGroup glgDragOptions;
    public GameObject prefabDrop;
    public GameObject prefabDrag;

    /// <summary>
    /// camera3D starts at zoomFar, tweens to zoomNear while the player drags, and returns to
    /// zoomFar after each correct answer.
    /// </summary>
    public Transform zoomNear;
    public Transform zoomFar;
    public LayerMask everythingMask;
    /// <summary>
    /// zoomPetRaw displays zoomPetCam's view and slides in from below the canvas for the close-up
    /// after a correct drop.
    /// </summary>
    public RawImage zoomPetRaw;
    public Camera zoomPetCam;

    /// <summary>
    /// Counts correct answers. At 0 the companion is placed instantly instead of tweened, and
    /// reaching 5 ends the game.
    /// </summary>
    public int phase;
    public bool blockInteraction;

    string[] pets;
    public string UNIQUE_OPTION = "UNIQUE_OPTION";
    PetRealistic obj3dPet;
    PetRealisticDragPoints obj3dPetParts;
    /// <summary>
    /// Rebuilt each round and read by ActivatePetParts to record each label's resting position.
    /// </summary>
    List<UniversalDragNDrop> options = new List<UniversalDragNDrop>();
    public PetRealisticPoint currentPoint;
    /// <summary>
    /// The world position of companion3dPosition, captured once when the pet is spawned. Each round
    /// shifts the companion 1 unit left of it, and OnCorrect tweens it back.
    /// </summary>
    private Vector3 companionInWorldStartPosition;

    VFS vfs;
    VFS soundsVfs;

    public GameObject companion;
    AudioPlayer m_audioPlayer;
    public EyeLook[] companionEyes;
    VoiceSeq companionVoice;
    Speak speaker;
    public Animator anim;
    public AudioSource aEnv;
    public AudioSource sounds;
    public GameObject camera3D;
    private float heightCanvas;
    /// <summary>
    /// The UI size unit, equal to the canvas width / 6. A width of 1080 gives 180, so drop cells
    /// are 306 x 90 with 270 spacing, drag spacing is 36, and the zoom image is 540 square.
    /// </summary>
    float blockSize;
    int handHint;

    [HideInInspector] public Companion_System_Common anvPleIQ;

    private GameObject obj3d;

    /// <summary>
    /// Getting the components here, before any Start, lets Start and drop callbacks rely on them.
    /// </summary>
    private void Awake()
    {
        instance = this;
        m_audioPlayer = GetComponent<AudioPlayer>();
        anvPleIQ = GetComponent<Companion_System_Common>();
    }
    IEnumerator Start()
    {
        // Every language folder below is the Spanish one; the language in use stays the user's.
        DataManager.LANGUAGE lang = DataManager.LANGUAGE.ES;
        SetGoState(cgActivity, true);
        vfs = new VFS();
        soundsVfs = new VFS();
        // With an ABManager present, assets resolve from bundle locations rooted at "/" and the
        // language folder; otherwise they resolve from AssetBundle/ folder paths.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            soundsVfs.useAB = true;
            vfs.AddLocation("/");
            vfs.AddLocation("/" + lang.ToString().ToUpper() + "/");
            soundsVfs.AddLocation("/" + lang.ToString().ToUpper() + "/");
            soundsVfs.AddLocation("/" + lang.ToString().ToUpper() + "/Sounds/");
            soundsVfs.AddLocation("/" + lang.ToString().ToUpper() + "/Sounds/Instructions/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/Realistic/");
            vfs.AddLocation("AssetBundle/Icons/Outline/");
            vfs.AddLocation("AssetBundle/VIS_NAT_Pet_Take_Care_1/");
            vfs.AddLocation("AssetBundle/VIS_NAT_Pet_Take_Care_1/textures/");
            soundsVfs.AddLocation("AssetBundle/VIS_NAT_Pet_Take_Care_1/" + lang.ToString().ToUpper() + "/Sounds/");
            soundsVfs.AddLocation("AssetBundle/VIS_NAT_Pet_Take_Care_1/" + lang.ToString().ToUpper() + "/Sounds/Instructions/");
            soundsVfs.AddLocation("AssetBundle/VIS_NAT_Pet_Take_Care_1/Sounds/");
            soundsVfs.AddLocation("AssetBundle/Objects Names/" + lang.ToString().ToUpper() + "/");
        }

        yield return new WaitForSeconds(0.1f);
        ViewManager.instance.ReviewSizeDevice();
        blockInteraction = true;

        if (slug == ActivitySlug.VIS_NAT_Pet_Take_Care_1)
        {
            currentAC = "UAC_CPCICP";
            pets = new string[] { "dog_pug", "dog_collie", "dog_shepherd", "cat_calico", "cat_tuxedo", "cat_tabby_orange" };
        }

        float width = DataManager.instance.width;
        heightCanvas = DataManager.instance.height;
        blockSize = width / 6f;

        glgDropOptions.cellSize = new Vector2(blockSize * 1.7f, blockSize * 0.5f);
        glgDropOptions.spacing = new Vector2(blockSize * 1.5f, blockSize * 1.5f);
        glgDragOptions.cellSize = glgDropOptions.cellSize;
        glgDragOptions.spacing = Vector2.one * blockSize * 0.2f;

        zoomPetRaw.GetComponent<RectTransform>().sizeDelta = Vector2.one * blockSize * 3;

        ViewManager.instance.DisplayRenderTexture(zoomPetCam, zoomPetRaw);

        AudioClip companionSound = soundsVfs.Get<AudioClip>("companion_pet_vet_steps_intro");
        companionVoice = new VoiceSeq(companionSound);
        if (companionVoice != null)
        {
            anvPleIQ.Message("companion_pet_vet_steps_intro", 10);
            speaker = companion.GetComponent<Speak>();
            speaker.PlayVoiceSeq(companionVoice);
        }
        anim.SetTrigger("hello");


        // The background track loops at a quarter volume for the whole activity.
        aEnv.clip = Resources.Load<AudioClip>("Sounds/Background/Insert-Quarter");
        aEnv.volume = 0.25f;
        aEnv.loop = true;
        aEnv.Play();

        // The camera starts far, and the close-up image stays hidden until the first correct
        // answer.
        camera3D.transform.position = zoomFar.position;
        zoomPetRaw.gameObject.SetActive(false);

        StartActivity();
    }
    /// <summary>
    /// A timer that runs from 0 to 10 seconds and then restarts, used by Update to switch where the
    /// companion looks.
    /// </summary>
    private float alternateLook;
    /// <summary>
    /// Yaw-only turning: both points take the companion's height. For 0 to 5 seconds the companion
    /// faces the camera, and for 5 to 10 it faces the pet. Slerp moves about 1.5 * deltaTime of the
    /// remaining turn each frame, so the turn eases in.
    /// </summary>
    private void Update()
    {
        if (obj3dPet != null && companion3dPosition.gameObject.activeInHierarchy)
        {
            Vector3 cameraPoint = Camera.main.transform.position;
            cameraPoint.y = companion.transform.position.y;

            Vector3 objPoint = obj3dPet.transform.position;
            objPoint.y = companion.transform.position.y;

            Vector3 target = Vector3.zero;
            if (alternateLook > 0 && alternateLook < 5)
            {
                companionEyes[0].target = Camera.main.transform;
                companionEyes[1].target = Camera.main.transform;
                target = cameraPoint;
            }
            else if (alternateLook > 5)
            {
                companionEyes[0].target = obj3dPet.transform;
                companionEyes[1].target = obj3dPet.transform;
                target = objPoint;
            }

            Quaternion targetRotation = Quaternion.LookRotation(target - companion.transform.position);
            companion.transform.rotation = Quaternion.Slerp(companion.transform.rotation, targetRotation, 1.5f * Time.deltaTime);

            if (alternateLook > 10)
            {
                alternateLook = 0;
            }
            alternateLook += Time.deltaTime;
        }
    }
    /// <summary>
    /// Relies on speaker having been set in Start, and stops the intro voice if it is still
    /// playing. The bar gets 5 steps, which matches the phase == 5 ending.
    /// </summary>
    void StartActivity()
    {
        ActivityManager.instance.PlayTimer();
        SetGoState(cgActivity, true);

        if (speaker.audioToSpeak != null)
        {
            speaker.audioToSpeak.Stop();
        }

        aEnv.PlayOneShot(Resources.Load<AudioClip>("Sounds/Effects/water_pick"));
        ActivityManager.instance.bar.SetInfo(5); //Quantity attemps 
        ActivityManager.instance.LoadInfoIntelligenceSimulate("VIS_NAT_Pet_Take_Care_1", false); //Load ID Recognition
        ActivityManager.instance.InitAttemps("VIS_NAT_Pet_Take_Care_1", false); //Optional attemps instructions
        ViewManager.instance.bannerCompanion.PutInTop(); //Optional change position companion banner
        ActivityManager.instance.PrepareCongratsCompanion(); // You can custom congrats list of companion
        StartCoroutine(StartGame());
    }
    #region Gameplay
    /// <summary>
    /// Only active children are destroyed. Inactive ones, including labels hidden by their drag
    /// component after a correct drop, stay in the hierarchy.
    /// </summary>
    void ClearGame()
    {
        zoomPetRaw.gameObject.SetActive(false);
        foreach (Transform child in glgDragOptions.transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                Destroy(child.gameObject);
            }
        }
    }
    /// <summary>
    /// Builds a round unless the bar reports it is finished.
    /// </summary>
    IEnumerator StartGame(float startDelay = 0.5f)
    {
        yield return new WaitForSeconds(startDelay);
        ClearGame();
        if (!ActivityManager.instance.bar.Finish())
        {
            // The pet, vet scene and companion placement are set up only on the first round. Later
            // rounds reuse them.
            if (obj3dPet == null)
            {
                GameObject obj3dG = vfs.Get<GameObject>(pets[Random.Range(0, pets.Length)]);
                obj3d = Instantiate(obj3dG, container3d);
                MathUtils.FixObjectIntoSphere(obj3d);

                obj3d.transform.localRotation = Quaternion.Euler(0, 160, 0);
                obj3d.transform.localPosition = new Vector3(0, 0, 1);
                obj3dPet = obj3d.GetComponent<PetRealistic>();
                obj3dPetParts = obj3d.GetComponent<PetRealisticDragPoints>();
                obj3dPet.PlayEffect(PetRealistic.PetEffect.Happy, true);

                //Add stuff
                GameObject vet3d = Instantiate(vfs.Get<GameObject>("world_3d_vet"));
                vet3d.transform.position = new Vector3(-0.143f, -0.311f, .4f);
                vet3d.transform.rotation = Quaternion.Euler(new Vector3(0, -28.178f, 0));

                // The companion is reparented and scaled down to stand in the 3D scene, and its
                // world start position is recorded after it is placed.
                companion.transform.SetParent(companion3dPosition);
                companion.transform.localPosition = Vector3.zero;
                companion.transform.localScale = Vector3.one * 0.3f;
                companionInWorldStartPosition = companion3dPosition.position;

                // Switches the main camera's culling mask so it renders the 3D scene.
                Camera.main.cullingMask = everythingMask;
            }

            // Later rounds tween the companion left because OnCorrect had tweened it back to its
            // start position.
            if (phase == 0)
            {
                Vector3 newPosition = companionInWorldStartPosition;
                newPosition.x -= 1f;
                companion3dPosition.position = newPosition;
            }
            else
            {
                Vector3 newPosition = companionInWorldStartPosition;
                newPosition.x -= 1f;

                LeanTween.move(companion3dPosition.gameObject, newPosition, 1f).setEaseInSine();
            }

            // The UI stays hidden and non-interactive while the camera zooms; ActivatePetParts
            // turns it back on.
            SetGoState(cgActivity, false);

            // The part asked for this round. The drag component compares its name with a label's
            // name.
            currentPoint = obj3dPetParts.GetPoint();

            // Drop slots are created only on the first round. Later rounds keep them and re-show
            // their lines.
            if (!obj3dPetParts.linesCreated)
            {
                PetRealisticPoint[] points = obj3dPetParts.GetPoints();

                //Swap positions
                PetRealisticPoint aux = points[2];
                points[2] = points[4];
                points[4] = aux;

                foreach (PetRealisticPoint p in points)
                {
                    GameObject prefabDropClone = Instantiate(prefabDrop, glgDropOptions.transform);
                    // Slot and label names are the point's enum name, which is what the drag
                    // component matches on.
                    prefabDropClone.name = p.point.ToString();
                    Text tPrefabDropClone = prefabDropClone.transform.GetChild(0).GetComponent<Text>();
                    tPrefabDropClone.text = DataManager.instance.GetTextNameCharacter(p.point.ToString().ToLower());
                    // Font size is blockSize / 5, for example 180 / 5 = 36.
                    tPrefabDropClone.fontSize = Mathf.RoundToInt(blockSize / 5);
                    prefabDropClone.SetActive(true);
                    // The collider is sized to the full cell so a drop anywhere in it registers.
                    prefabDropClone.GetComponent<BoxCollider2D>().size = glgDropOptions.cellSize;
                }
            }

            options = new List<UniversalDragNDrop>();
            // The layout is on for 0.1 seconds so the new labels get grid positions, then off so
            // it does not pull dragged labels back.
            glgDragOptions.enabled = true;
            foreach (PetRealisticPoint p in obj3dPetParts.GetPointsShuffled())
            {
                GameObject prefabDragClone = Instantiate(prefabDrag, glgDragOptions.transform);
                prefabDragClone.name = p.point.ToString();
                Text tPrefabDragClone = prefabDragClone.transform.GetChild(0).GetComponent<Text>();
                tPrefabDragClone.text = DataManager.instance.GetTextNameCharacter(p.point.ToString().ToLower());
                tPrefabDragClone.fontSize = Mathf.RoundToInt(blockSize / 5);
                prefabDragClone.SetActive(true);
                prefabDragClone.GetComponent<BoxCollider2D>().size = glgDragOptions.cellSize;
                options.Add(prefabDragClone.GetComponent<UniversalDragNDrop>());
            }
            yield return new WaitForSeconds(0.1f);
            glgDragOptions.enabled = false;

            string textActivity = DataManager.instance.GetTextActivities("companion_drag_pet_part") + ": " + DataManager.instance.GetTextNameCharacter(currentPoint.point.ToString().ToLower());
            ViewManager.instance.bannerCompanion.SetDobleLineSize(textActivity);
            // Plays the general instruction and then the clip named "intro_" plus the part's enum
            // name.
            m_audioPlayer.PlaySequence(sounds, new AudioClip[] {
            soundsVfs.Get<AudioClip>("companion_drag_pet_part"),
            soundsVfs.Get<AudioClip>("intro_" + currentPoint.point.ToString())
        });

            ViewManager.instance.bannerCompanion.ShowMessage();

            // ActivatePetParts runs only once the camera is near, so the lines and labels appear
            // after the zoom.
            LeanTween.move(camera3D, zoomNear, 1f).setEaseInOutSine().setOnComplete(ActivatePetParts); ;

        }
    }

    /// <summary>
    /// On the first call this draws lines from the pet's points to the drop slots; later calls show
    /// the existing lines again. Label start positions are recorded here because the layout has
    /// settled.
    /// </summary>
    void ActivatePetParts()
    {
        if (obj3dPetParts.linesCreated)
        {
            obj3dPetParts.ShowLines(true);
        }
        else
        {
            obj3dPetParts.DrawLines(glgDropOptions.transform, vfs.Get<Material>("materials/lineMaterial"));
        }

        foreach (UniversalDragNDrop udnd in options)
        {
            udnd.SetInitialPositionCurrent();
        }


        SetGoState(cgActivity, true);
    }

    /// <summary>
    /// Called by the drag component with the slot's transform. The companion's 2-second delay
    /// matches the 2-second wait at the start of OnCorrectCR.
    /// </summary>
    public void OnCorrect(Transform t)
    {
        LeanTween.move(companion3dPosition.gameObject, companionInWorldStartPosition, 1f).setEaseOutSine().setDelay(2f);
        ActivityManager.instance.bar.Increase();
        PlayCongratsSound();
        obj3dPet.PlayVoice(1, false);
        StartCoroutine(OnCorrectCR(t));
    }

    IEnumerator OnCorrectCR(Transform tr)
    {
        string id = tr.name;
        // The clip is named after the slot plus "_correct".
        AudioClip correct = soundsVfs.Get<AudioClip>(id + "_correct");

        yield return new WaitForSeconds(2f);
        //Positon camera
        foreach (PetRealisticPoint p in obj3dPetParts.GetPoints())
        {
            // Finds the dropped part by a case-insensitive match of its name.
            if (p.point.ToString().ToLower() == tr.name.ToLower())
            {
                Vector3 position = p.pointTransform.position;
                // The close-up camera sits 0.05 units toward -z from the point. Fur moves it a
                // further 0.1 units toward -x, and cat ears or eyes lower it by 0.01. The cat test
                // uses the spawned object's name.
                position.z -= 0.05f;

                if (p.point == PetRealisticDragPoints.Point.Fur)
                {
                    position.x -= 0.1f;
                }

                if (obj3d.name.Contains("cat_"))
                {
                    switch (p.point)
                    {
                        case PetRealisticDragPoints.Point.Ears:
                        case PetRealisticDragPoints.Point.Eyes:
                            position.y -= 0.01f;
                            break;
                    }
                }


                zoomPetCam.transform.position = position;
                zoomPetCam.transform.LookAt(p.pointTransform);
                break;
            }
        }
        // The image starts one canvas height below the centre and slides up in 0.5 seconds.
        zoomPetRaw.transform.localPosition = new Vector2(0, -heightCanvas);
        zoomPetRaw.gameObject.SetActive(true);
        LeanTween.moveLocalY(zoomPetRaw.gameObject, 0f, 0.5f).setEaseOutSine();

        tr.GetChild(1).gameObject.SetActive(false);
        SetGoState(cgActivity, false);
        obj3dPetParts.ShowLines(false);
        // The camera returns far while the success message plays.
        LeanTween.move(camera3D, zoomFar, 1f).setEaseInOutSine();

        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(id.ToLower() + "_correct"));
        ViewManager.instance.bannerCompanion.ShowMessage();

        companionVoice = new VoiceSeq(correct);
        if (companionVoice != null)
        {
            speaker = companion.GetComponent<Speak>();
            speaker.PlayVoiceSeq(companionVoice);
        }
        // The wait is split around the slide-out. A 3-second clip gives 3.5 seconds: the image
        // leaves after 1.75 seconds, and the next step comes 1.75 seconds later.
        float timeWait = 0.5f + correct.length;
        yield return new WaitForSeconds(timeWait / 2);
        LeanTween.moveLocalY(zoomPetRaw.gameObject, -heightCanvas, 0.5f).setEaseInSine();
        yield return new WaitForSeconds(timeWait / 2);
        phase++;

        if (phase == 5)
        {
            zoomPetRaw.gameObject.SetActive(false);
            obj3dPet.PlayEffect(PetRealistic.PetEffect.Love, true);
            yield return new WaitForSeconds(1);
            AudioClip congrat = soundsVfs.Get<AudioClip>("companion_pet_vet_completed");
            companionVoice = new VoiceSeq(congrat);
            if (companionVoice != null)
            {
                speaker = companion.GetComponent<Speak>();
                speaker.PlayVoiceSeq(companionVoice);
            }
            yield return new WaitForSeconds(congrat.length + 0.5f);
            ActivityManager.instance.DisplayFinishView();

        }
        else
        {
            // Random.Range over ints yields 0 to 99, so Love plays for 51 to 99 (49%) and Happy
            // for 0 to 50 (51%).
            if (Random.Range(0, 100) > 50)
            {
                obj3dPet.PlayEffect(PetRealistic.PetEffect.Love, true);
            }
            else
            {
                obj3dPet.PlayEffect(PetRealistic.PetEffect.Happy, true);
            }
            // The next round starts with StartGame's default 0.5-second delay.
            StartCoroutine(StartGame());
        }
    }

    /// <summary>
    /// A wrong drop only stops the instruction audio; phase and the bar are unchanged.
    /// </summary>
    public void OnIncorrect(string id)
    {
        sounds.Stop();


    }
    #endregion
    /// <summary>
    /// Interactivity and raycast blocking follow active right away. Alpha either jumps or fades
    /// over 0.2 seconds.
    /// </summary>
    public void SetGoState(CanvasGroup cg, bool active, bool animated = false)
    {
        cg.interactable = active;
        cg.blocksRaycasts = active;

        if (animated)
            LeanTween.alphaCanvas(cg, active ? 1 : 0, 0.2f);
        else
            cg.alpha = active ? 1 : 0;
    }
    /// <summary>
    /// Advances ActivityManager's congrats and plays its companion audio source.
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
    }
}
