/*
 * Runs a city learning activity in which the player guides companions through five scenes in
 * random order, each ending when a totem is triggered. Start loads audio through VFS, creates the
 * totems and characters, wires the trigger callbacks, shuffles charactersToHelp and starts
 * PrepareNextScene for the first scene. PrepareNextScene activates that scene's objects, sets
 * which street plane is walkable and hands control to companionMvmtScr[cameraPosition].
 * AnimateCameraTransformation then moves the camera there. Contact triggers open a magic-word
 * question through ShowButtonOptions, which holds continueGameflow false until a correct answer.
 * TotemActivated scores the scene, starts its exit animation and queues its objects for
 * destruction before the next scene or FinishGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class K6_LIE_RRH : LearningActivity
{

    /// <summary>
    /// Activity key passed to ActivityManager both to load info and to initialise the attempt
    /// record.
    /// </summary>
    string INFO_INTELLIGENCE_SIMULATE = "K6_LIE_RRH";

    /// <summary>
    /// The enum member's name, turned into a string, is the card id used by RegisterAC.
    /// </summary>
    enum cards { UAC_RSACS };

    /// <summary>
    /// Each key is used both as a localised text id and as a VFS clip name in PrepareInstructions.
    /// Index 0 is the intro; indexes 1–4 are chosen per scene through instructionsOrder.
    /// </summary>
    static string[] instructionsStrings = {
        "companion_help_me_to_be_good_citizen",
        "companion_help_me_climb_stairs",
        "companion_help_grandpa_cross_street",
        "companion_what_i_have_to_do_go_hospital",
        "companion_help_me_find_pet_owner"
    };

    /// <summary>
    /// Maps a scene (cameraPosition 0–4) to an instruction index. For example, scene 3 reads entry
    /// 4, "companion_help_me_find_pet_owner", and scenes 0 and 4 both read entry 1.
    /// </summary>
    static int[] instructionsOrder = { 1, 2, 3, 4, 1 };
    /// <summary>
    /// Tip clip names also serve as the text keys passed to GetTextActivities.
    /// </summary>
    static string TIP_1_CLIP = "companion_tips_cross_the_street_peatonal_bridge";
    static string TIP_2_CLIP = "companion_tips_cross_the_street_peatonal_traffic_light_is_green";
    static string TIP_3_CLIP = "companion_tips_cross_the_street_peatonal_traffic_light_is_red";

    static string EXPRESSION_1_CLIP = "companion_expression_thanks_old_man";

    static string QUESTION_1_CLIP = "companion_what_should_i_say";
    static string QUESTION_2_CLIP = "companion_what_should_i_say_after_receive_help";

    /// <summary>
    /// Target local Euler angles for fillLight, indexed by cameraPosition. Only scene 3 differs, in
    /// Y.
    /// </summary>
    Vector3[] lightRotations = { new Vector3(126.86f, 138.8f, 0), new Vector3(126.86f, 138.8f, 0),
        new Vector3(126.86f, 138.8f, 0), new Vector3(126.86f, 233.9f, 0), new Vector3(126.86f, 138.8f, 0)
    };


    Transform camTrans;
    Camera cam;
    AudioSource audioSource;
    /// <summary>
    /// Companion movement scripts indexed by scene 0–4. Entry [cameraPosition] becomes
    /// currentCharacter when that scene starts.
    /// </summary>
    public CharacterMovementSimple[] companionMvmtScr;
    CameraPositions cameraPositions;
    CameraRotations cameraRotations;
    CameraOrthographicSizes cameraOrthographicSizes;

    public TotemController totem1;
    public TotemController totem2;
    public TotemController totem3;
    public TotemController totem4;
    public TotemController totem5;
    public Transform fillLight;
    /// <summary>
    /// Filled by SetCharactersToHelpOrder with a permutation of 0–4. PrepareNextScene consumes it
    /// in order through helpedCharacters.
    /// </summary>
    public int[] charactersToHelp;

    /// <summary>
    /// Layers swapped between plane1 and plane2. The enabled, clickable plane always gets
    /// TILE_NOT_WALK and the disabled one gets TILE_WALK.
    /// </summary>
    const int TILE_NOT_WALK = 12;
    const int TILE_WALK = 17;
    /// <summary>
    /// Lookup from an option id to a slot in optionByCharacterClipsOrdered. The empty entry keeps
    /// index 1 occupied so the later indexes line up with the clips.
    /// </summary>
    List<string> optionByCharacterOrder = new List<string>() {
        "magic_word_help",
        "", //wheelchair does not need
        "magic_word_please",
        "magic_word_thanks", "magic_word_excuse_me"
     };
    /// <summary>
    /// Parallel to optionByCharacterOrder. Slot 1 is null and is never reached, because optionsIds
    /// holds no empty id.
    /// </summary>
    AudioClip[] optionByCharacterClipsOrdered;
    VFS vfs;
    /// <summary>
    /// Set on reaching crossedToPlane1. It stops the green-light banner in CreateCharacters from
    /// showing.
    /// </summary>
    bool streetCrossed = false;
    /// <summary>
    /// While true, the tip handlers and the traffic-light listener skip their banners. Only a
    /// ShowCompanionBanner call with a positive duration clears it.
    /// </summary>
    bool showingCompanionBanner = false;
    /// <summary>
    /// Index of the current scene. It selects the camera target, light rotation, rain state,
    /// instruction and the companion to control.
    /// </summary>
    int cameraPosition = 0;
    /// <summary>
    /// Objects of the scene just finished. They are destroyed at the end of the next
    /// AnimateCameraTransformation, after the camera has left them.
    /// </summary>
    List<GameObject> lastGameobjects = new List<GameObject>();
    bool raining = false;
    /// <summary>
    /// Number of scenes started. PrepareNextScene post-increments it, so it reaches 5 during the
    /// last scene and TotemActivated then calls FinishGame.
    /// </summary>
    int helpedCharacters = 0;
    /// <summary>
    /// Set by each exit animation. An animated AnimateCameraTransformation waits for it before
    /// moving to the next scene.
    /// </summary>
    bool continueToNextAmbient = false;

    protected override void Start()
    {
        base.Start();

        //Sound variables
        vfs = new VFS();

        // With an asset-bundle manager, clips resolve from bundles, language folder first and then
        // root. Otherwise they resolve from local AssetBundle folders.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;

            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/S1G7_LIE_ANV/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Sounds/Value Words/" + DataManager.lang + "/");
            vfs.AddLocation("AssetBundle/Companion/Magic Words/" + DataManager.lang + "/");
        }

        // Totems must exist before CreateCharacters, which assigns totem1, totem3 and totem5 their
        // activators.
        CreateTotems();
        CreateCharacters();

        ViewManager.instance.bannerCompanion.SetBannerWhite();
        ActivityManager.instance.bar.SetBlackBar();

        audioSource = GetComponent<AudioSource>();
        audioSource.clip = vfs.Get<AudioClip>("sounds/Background Sound/POL-hide-and-seek-short");

        audioSource.Play();

        // These camera components hold per-scene arrays that AnimateCameraTransformation indexes
        // by cameraPosition.
        cam = Camera.main;
        cameraPositions = cam.GetComponent<CameraPositions>();
        cameraRotations = cam.GetComponent<CameraRotations>();
        cameraOrthographicSizes = cam.GetComponent<CameraOrthographicSizes>();
        camTrans = cam.transform;

        // The clips must be loaded before PlayIntro and ShowButtonOptions read them.
        PrepareInstructions();

        // This effectively fires once, because CompanionOnWheelchair1StopMovement destroys the
        // trigger's object.
        movingToHelpCompanionOnWheelchairTrigger.actionOnTriggerEnter = (id) =>
        {
            CompanionOnWheelchair1StopMovement();
        };

        // Reaching plane1 makes plane1 walkable and plane2 the clickable non-walk side.
        // crossedToPlane2 restores the opposite state.
        crossedToPlane1.actionOnTriggerEnter = (id) =>
        {
            streetCrossed = true;
            plane1.enabled = false;
            plane1.gameObject.layer = TILE_WALK;
            plane2.enabled = true;
            plane2.gameObject.layer = TILE_NOT_WALK;
        };

        crossedToPlane2.actionOnTriggerEnter = (id) =>
        {
            plane1.enabled = true;
            plane1.gameObject.layer = TILE_NOT_WALK;
            plane2.enabled = false;
            plane2.gameObject.layer = TILE_WALK;
        };
        
        SetMessageOnStreetClicked();

        // The order must exist before the weather check and before PrepareNextScene reads
        // charactersToHelp.
        SetCharactersToHelpOrder();
        // Scene 0 is the rainy one. The first scene's weather is set instantly, while later
        // changes fade in AnimateCameraTransformation.
        if(charactersToHelp[0] == 0)
        {
            StartRainImmediate();
        }
        else
        {
            StopRainImmediate();
        }
        
        // Passing false makes PrepareNextScene call AnimateCameraTransformation(1), which snaps
        // the camera without waiting and without an instruction banner.
        StartCoroutine(PrepareNextScene(false));

        // The progress bar is sized to the number of scenes, five.
        ActivityManager.instance.bar.SetInfo(charactersToHelp.Length, false);

        ActivityManager.instance.LoadInfoIntelligenceSimulate(INFO_INTELLIGENCE_SIMULATE);
        ActivityManager.instance.InitAttemps(INFO_INTELLIGENCE_SIMULATE);
        ActivityManager.instance.PrepareCongratsCompanion();

        // Each totem reports its scene index to TotemActivated: totem1 reports 0 and totem5
        // reports 4.
        totem1.actionOnTriggerEnter = () =>
        {
            TotemActivated(0);
        };
        totem1.gameObject.SetActive(true);

        totem2.actionOnTriggerEnter = () =>
        {
            TotemActivated(1);
        };
        totem2.gameObject.SetActive(true);

        totem3.actionOnTriggerEnter = () =>
        {
            TotemActivated(2);
        };
        totem3.gameObject.SetActive(true);

        totem4.actionOnTriggerEnter = () =>
        {
            TotemActivated(3);
        };
        totem4.gameObject.SetActive(true);

        totem5.actionOnTriggerEnter = () =>
        {
            TotemActivated(4);
        };
        totem5.gameObject.SetActive(true);

        StartCoroutine(PlayIntro());

        grandpa.GetComponent<CompanionGrandPa>().SetSadEyes();

        ActivityManager.instance.PlayTimer();

        // Scenes 0, 2 and 4 ask a magic-word question on contact, before the help is given.
        companionMvmtScr[0].GetComponent<CompanionContactTriggers>().contactTriggered = () =>
            {
                companionMvmtScr[0].StopMovement(true);
                StartCoroutine(ShowButtonOptions("magic_word_help", true));
            };

        companionMvmtScr[2].GetComponent<CompanionContactTriggers>().contactTriggered = () =>
        {
            companionMvmtScr[2].StopMovement(true);
            StartCoroutine(ShowButtonOptions("magic_word_please", true));
        };


        // Scene 4 asks twice: "help" on contact, and "excuse me" when the companion reaches the
        // zeppelin citizens.
        companionMvmtScr[4].GetComponent<CompanionContactTriggers>().contactTriggered = () =>
        {
            companionMvmtScr[4].StopMovement(true);
            StartCoroutine(ShowButtonOptions("magic_word_help", true));
        };

        zeppelinCitizenObstacleTrigger.actionOnTriggerEnter = (a) =>
        {
            companionMvmtScr[4].StopMovement(true);
            StartCoroutine(ShowButtonOptions("magic_word_excuse_me", true));
        };
    }

    /// <summary>
    /// Draws each slot from a shrinking list of 0–4. At slots 1–3 it redraws while the pick would
    /// sit next to its opposite: 1 after 3, or 3 after 1. Slot 4 is exempt because only one
    /// candidate is left, so redrawing would never end. That case is handled instead by reshuffling
    /// the whole order. Slots 1–3 always keep at least two candidates, so the inner loop ends. For
    /// example, with slot 1 holding 1, a draw of 3 at slot 2 is rejected.
    /// </summary>
    void SetCharactersToHelpOrder()
    {
        bool valid = true;
        while (valid)
        {
            charactersToHelp = new int[5];
            int i;
            List<int> availableChards = new List<int>() { 0, 1, 2, 3, 4 };
            for (i = 0; i < 5; i++)
            {
                int randomIndex;
                do
                {
                    randomIndex = Random.Range(0, availableChards.Count);
                }
                while (i > 0 &&
                       i != 4 && //companion over wheel chair 3 is not validated because this is not bucle if is a different char
                        ((charactersToHelp[i - 1] == 1 && availableChards[randomIndex] == 3 || (charactersToHelp[i - 1] == 3 && availableChards[randomIndex] == 1))));
                //wheelchair 1 and wheelchair 3 take the same line, it can't be unled
                charactersToHelp[i] = availableChards[randomIndex];

                availableChards.RemoveAt(randomIndex);
            }

            //companion over wheel chair 3 is not validated because this is not bucle if is a different char
            valid = (charactersToHelp[3] == 1 && charactersToHelp[4] == 3 || (charactersToHelp[3] == 3 && charactersToHelp[4] == 1));
            Debug.Log("Shuffle characters order again: " + valid);
        }
    }

    /// <summary>
    /// Waits one frame, shows the intro banner, then after the clip length plus 1 s announces the
    /// first scene. The intro banner has duration 0, so showingCompanionBanner stays set until that
    /// timed banner ends.
    /// </summary>
    IEnumerator PlayIntro()
    {

        //wait
        yield return null;

        StartCoroutine(ShowCompanionBanner(instructionsCompanion[0], DataManager.instance.GetTextActivities(instructionsStrings[0])));

        yield return new WaitForSeconds(instructionsCompanion[0].length + 1f);

        // By this time cameraPosition has been set, because PrepareNextScene only waits on
        // continueGameflow, which starts true.
        this.PlayNewOptionSound();
    }

    /// <summary>
    /// Places the banner at the top or bottom, shows the text, plays the clip and waits duration
    /// seconds. With a duration of 0 the flag is left set, so tips stay suppressed until a later
    /// timed banner finishes.
    /// </summary>
    public IEnumerator ShowCompanionBanner(AudioClip clip, string messageId, float duration = 0f, bool showInTop = true)
    {
        showingCompanionBanner = true;
        if (showInTop)
        {
            ViewManager.instance.bannerCompanion.PutInTop();
        }
        else
        {
            ViewManager.instance.bannerCompanion.PutInBottom();
        }
        ViewManager.instance.bannerCompanion.SetDobleLineSize(messageId);
        ViewManager.instance.bannerCompanion.ShowMessage(duration,false);
        AudioManager.instance.PlayClip(clip);
        yield return new WaitForSeconds(duration);
        if (duration > 0)
        {
            showingCompanionBanner = false;
        }
    }

    /// <summary>
    /// Shows the current scene's instruction. The banner time is instruction clip 1's length plus 3
    /// s, whichever clip is played.
    /// </summary>
    void PlayNewOptionSound()
    {
        int helpedCharacterIndex = instructionsOrder[cameraPosition];

        AudioClip newOptionClip = instructionsCompanion[helpedCharacterIndex];
        string newOptionId = instructionsStrings[helpedCharacterIndex];


        StartCoroutine(ShowCompanionBanner(newOptionClip, DataManager.instance.GetTextActivities(newOptionId), instructionsCompanion[1].length + 3f));
    }

    /// <summary>
    /// NextCongrat is called first so that audioCompanion.clip is read afterwards. That clip's name
    /// is the companion text key.
    /// </summary>
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        var congratId = DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name);
        StartCoroutine(ShowCompanionBanner(ActivityManager.instance.audioCompanion.clip, congratId, ActivityManager.instance.audioCompanion.clip.length + 3f));
    }

    /// <summary>
    /// Runs after Start has registered the VFS locations. instructionsCompanion keeps the order of
    /// instructionsStrings, so both index alike through instructionsOrder.
    /// </summary>
    void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();
        cantCrossStreetMessageClip = vfs.Get<AudioClip>(TIP_1_CLIP);
        trafficLightIsGreen = vfs.Get<AudioClip>(TIP_2_CLIP);
        crossStreetOnGreenLightClip = vfs.Get<AudioClip>(TIP_3_CLIP);

        instructionsCompanion = new List<AudioClip>() {
            vfs.Get<AudioClip>(instructionsStrings[0]),
            vfs.Get<AudioClip>(instructionsStrings[1]),
            vfs.Get<AudioClip>(instructionsStrings[2]),
            vfs.Get<AudioClip>(instructionsStrings[3]),
            vfs.Get<AudioClip>(instructionsStrings[4]),
        };

        grandPaThanksClip = vfs.Get<AudioClip>(EXPRESSION_1_CLIP);
        question1Clip = vfs.Get<AudioClip>(QUESTION_1_CLIP);
        question2Clip = vfs.Get<AudioClip>(QUESTION_2_CLIP);
        // Same order as optionByCharacterOrder, so an index found in that list selects the
        // matching word clip.
        optionByCharacterClipsOrdered = new AudioClip[] {
                vfs.Get<AudioClip>("companion_magic_word_help"),
            null /*this is not used, when marching last option is wheelchair*/,
            vfs.Get<AudioClip>("companion_magic_word_please"),
            vfs.Get<AudioClip>("companion_magic_word_thanks"),
            vfs.Get<AudioClip>("companion_magic_word_excuse_me")
        };
    }

    /// <summary>
    /// Called with the scene index. It scores, congratulates, starts that scene's exit animation
    /// and lists the scene's objects for destruction. Then it prepares the next scene or finishes.
    /// </summary>
    void TotemActivated(int i)
    {
        //Activated

        AudioManager.instance.PlaySuccessSound();
        ActivityManager.instance.bar.Increase();

        PlayCongratsSound();

        //Init the next animation in GameFlow
        switch (i)
        {
            case 0:
                AnimateCompanionOnWheelchair1GoOut();

                // The list is cleared first so that only the finished scene's objects are
                // destroyed later. Scene 0 also removes the rain particles.
                lastGameobjects.Clear();
                lastGameobjects.Add(companionOnWheelchair1);
                lastGameobjects.Add(rainParticles);

                break;
            case 1:
                StartCoroutine(AnimateGrandPaGoOut());

                lastGameobjects.Clear();
                lastGameobjects.Add(grandpa);
                break;

            case 2:
                AnimateCompanionOnWheelchair2GoOut();

                lastGameobjects.Clear();
                lastGameobjects.Add(companionOnWheelchair2);

                break;
            case 3:
                // The scene-3 companion loses its PetMasterController here. AnimateDogFound only
                // releases the camera.
                Destroy(companionMvmtScr[3].GetComponent<PetMasterController>());

                lastGameobjects.Clear();
                lastGameobjects.Add(dog);

                AnimateDogFound();

                break;
            case 4:

                lastGameobjects.Clear();
                lastGameobjects.Add(zeppelin.gameObject);
                lastGameobjects.Add(companionOnWheelchair3);
                lastGameobjects.Add(zeppelinCitizen1.gameObject);
                lastGameobjects.Add(zeppelinCitizen2.gameObject);

                StartCoroutine(AnimateCompanionOnWheelchair3GoOut());

                break;
        }

        // cameraPosition still names the finished scene here, because PrepareNextScene changes it
        // only after its first wait.
        lastGameobjects.Add(companionMvmtScr[cameraPosition].gameObject);

        // helpedCharacters was counted when the scene started. For example, after the third scene
        // it is 3 < 5 and another scene follows; after the fifth it is 5.
        if (helpedCharacters < charactersToHelp.Length)
        {
            StartCoroutine(PrepareNextScene());
        }
        else
        {
            StartCoroutine(FinishGame());
        }
        
    }

    /// <summary>
    /// Waits until no question is open, then leaves time for the exit animation before the finish
    /// view. Scene 4's zeppelin sequence takes 2.5 + 2.5 + 2 + 6 = 13 s; other scenes get 4 s.
    /// </summary>
    IEnumerator FinishGame()
    {
        yield return new WaitWhile(() => !continueGameflow);

        if (charactersToHelp[charactersToHelp.Length - 1] == 4)
        {
            yield return new WaitForSeconds(13);
        }
        else
        {
            yield return new WaitForSeconds(4);
        }
      
        ActivityManager.instance.DisplayFinishView();
    }
    
    /// <summary>
    /// Cleared by ShowButtonOptions and set again by CorrectAnswer. PrepareNextScene, FinishGame
    /// and AnimateGrandPaGoOut wait on it, so no scene change happens while a question is open.
    /// </summary>
    bool continueGameflow = true;
    /// <summary>
    /// Waits for any open question, picks the next scene, activates its objects and sets the street
    /// planes. It then swaps the controlled companion and moves the camera.
    /// </summary>
    IEnumerator PrepareNextScene(bool animated = true)
    {
        yield return new WaitWhile(() => !continueGameflow);
        // Reads and advances in one step. For example, with order {3,0,…} and helpedCharacters at
        // 1, cameraPosition becomes 0 and the counter becomes 2.
        this.cameraPosition = charactersToHelp[helpedCharacters++];

        // Tips stay suppressed until the scene's timed instruction banner from PlayNewOptionSound
        // ends.
        showingCompanionBanner = true;

        switch (cameraPosition)
        {
            // Scene 0 starts in the same plane state that crossedToPlane1 sets.
            case 0:
                //Camera position 0: wheelchair
                if (companionMvmtScr[0] != null)
                    companionMvmtScr[0].gameObject.SetActive(true);

                if (companionOnWheelchair1 != null)
                    companionOnWheelchair1.SetActive(true);

                plane1.enabled = false;
                plane1.gameObject.layer = TILE_WALK;
                plane2.enabled = true;
                plane2.gameObject.layer = TILE_NOT_WALK;

                //dialog under companion on wheelchair
                bubbleDialogue.followObject = companionOnWheelchair1.GetComponent<CompanionOnWheelchair>().dialoguePosition;
                // Bubble slot 1 (text1) is used by the wheelchair scenes 0 and 4. Slot 2 (text2)
                // is used by the grandpa scene.
                this.SetBubblesText("ui_help", 1);
                bubbleDialogue.GetComponent<AnimateScaleUpDown>().SetAnimToTarget();

                break;
            // Scenes 1 and 3 use the same spot. Each activates its own character, totem and
            // companion (grandpa, totem2, [1] or dog, totem4, [3]) and hides the other's.
            case 1:

                //Camera position 1: grandpa and totem2
                if (dog != null) dog.SetActive(false);
                if (grandpa != null) grandpa.SetActive(true);

                if (totem2 != null) totem2.gameObject.SetActive(true);
                if (totem4 != null) totem4.gameObject.SetActive(false);

                if (companionMvmtScr[1] != null) companionMvmtScr[1].gameObject.SetActive(true);
                if (companionMvmtScr[3] != null) companionMvmtScr[3].gameObject.SetActive(false);

                // Scenes 1–3 return the planes to the state crossedToPlane2 sets, with plane2
                // walkable.
                plane1.enabled = true;
                plane1.gameObject.layer = TILE_NOT_WALK;
                plane2.enabled = false;
                plane2.gameObject.layer = TILE_WALK;

                SetBubblesText("ui_help", 2);

                break;

            case 2:
                //Camera position 2: wheelchair 2
                if (companionMvmtScr[2] != null) companionMvmtScr[2].gameObject.SetActive(true);
                if (companionOnWheelchair2 != null) companionOnWheelchair2.SetActive(true);

                plane1.enabled = true;
                plane1.gameObject.layer = TILE_NOT_WALK;

                plane2.enabled = false;
                plane2.gameObject.layer = TILE_WALK;

                break;

            case 3:
                //Camera position 3: dog
                if (dog != null) dog.SetActive(true);
                if (grandpa != null) grandpa.SetActive(false);

                if (totem2 != null) totem2.gameObject.SetActive(false);
                if (totem4 != null) totem4.gameObject.SetActive(true);

                if (companionMvmtScr[1] != null) companionMvmtScr[1].gameObject.SetActive(false);
                if (companionMvmtScr[3] != null) companionMvmtScr[3].gameObject.SetActive(true);

                plane2.enabled = false;
                plane2.gameObject.layer = TILE_WALK;

                plane1.enabled = true;
                plane1.gameObject.layer = TILE_NOT_WALK;

                break;

            // Scene 4 sets only plane2. plane1 keeps whatever state the previous scene left.
            case 4:
                //Camera position 4: wheelchair 3

                if (companionMvmtScr[4] != null) companionMvmtScr[4].gameObject.SetActive(true);
                if (companionOnWheelchair3 != null) companionOnWheelchair3.SetActive(true);

                //dialog under companion on wheelchair
                bubbleDialogue.followObject = companionOnWheelchair3.GetComponent<CompanionOnWheelchair>().dialoguePosition;

                SetBubblesText("ui_help", 1);

                zeppelin.gameObject.SetActive(true);
                zeppelinCitizen1.gameObject.SetActive(true);
                zeppelinCitizen2.gameObject.SetActive(true);

                plane2.enabled = false;
                plane2.gameObject.layer = TILE_WALK;

                bubbleDialogue.GetComponent<AnimateScaleUpDown>().SetAnimToTarget();
                break;
        }

        // The previous companion is stopped before the new one is made current. On the first scene
        // currentCharacter is null, so nothing is disabled.
        InvalidateCurrentCharacter();
        ValidateCurrentCharacter(companionMvmtScr[cameraPosition]);

        //animate step
        if (animated)
            StartCoroutine(AnimateCameraTransformation(0));
        else
            StartCoroutine(AnimateCameraTransformation(1));
        
    }

    /// <summary>
    /// Stops the previous companion and disables it and its colliders, so it can no longer move or
    /// raise contacts.
    /// </summary>
    void InvalidateCurrentCharacter()
    {
        if (currentCharacter != null)
        {
            currentCharacter.StopMovement(true);
            currentCharacter.enabled = false;
            currentCharacter.DisableColliders();
        }

    }

    /// <summary>
    /// Only the contact triggers are enabled here. The movement script is enabled later, at the end
    /// of AnimateCameraTransformation.
    /// </summary>
    void ValidateCurrentCharacter(CharacterMovementSimple characterMvmtScr)
    {
        currentCharacter = characterMvmtScr;
        currentCharacter.GetComponent<CompanionContactTriggers>().enabled = true;
    }


    /// <summary>
    /// Targets come from the camera components' arrays at cameraPosition. Only an argument of
    /// exactly 0 waits for the exit animation, 1.75 s more, changes the weather and eases over 4 s.
    /// Any other value snaps the camera directly.
    /// </summary>
    IEnumerator AnimateCameraTransformation(float initialInterpolation = 0)
    {

        Vector3 pos = cameraPositions.positions[cameraPosition];
        Quaternion rot = Quaternion.Euler(cameraRotations.rotations[cameraPosition]);
        float oSize = cameraOrthographicSizes.sizes[cameraPosition];

        if (initialInterpolation == 0)
        {
            //wait for continueToNextAmbient
            while (!continueToNextAmbient)
                yield return null;


            yield return new WaitForSeconds(1.75f);

            // Rain starts when entering scene 0 and stops when leaving it for any other scene.
            if (cameraPosition == 0 && !raining)
            {
                StartCoroutine(StartRain());
            }
            else if (cameraPosition != 0 && raining)
            {
                StartCoroutine(StopRain());
            }

            float interpolator = initialInterpolation;
            float duration = 4.0f;
            Vector3 camLastPos = camTrans.position;
            Quaternion camLastRot = camTrans.rotation;
            float camLastOSize = cam.orthographicSize;
            Vector3 lastLightRotation = fillLight.localEulerAngles;

            // interpolator grows by deltaTime/4, so the move takes about 4 s, and Smootherstep
            // eases both ends. Any overshoot past 1 is corrected by the snap below.
            while (interpolator < 1f)
            {
                interpolator += (Time.deltaTime / duration);

                float a = LerpUtils.Smootherstep(interpolator);

                camTrans.position = Vector3.Lerp(camLastPos, pos, a);
                camTrans.rotation = Quaternion.Slerp(camLastRot, rot, a);
                cam.orthographicSize = Mathf.Lerp(camLastOSize, oSize, a);

                fillLight.localEulerAngles = Vector3.Lerp(lastLightRotation, lightRotations[cameraPosition], a);

                yield return null;
            }
        }

        // Corrects the last lerp step, and is the whole move when the call was not animated.
        camTrans.position = pos;
        camTrans.rotation = rot;
        cam.orthographicSize = oSize;

        // The instruction plays only after an animated move. The first scene's instruction comes
        // from PlayIntro.
        if (initialInterpolation == 0)
        {
            PlayNewOptionSound();
        }
         // The companion can move only after the camera has arrived.
         currentCharacter.enabled = true;
            currentCharacter.gameObject.SetActive(true);
        // The previous scene's objects are removed only now, out of view. On the first scene the
        // list is empty.
        for(int i=0; i<lastGameobjects.Count; i++)
        {
            Destroy(lastGameobjects[i]);

        }

    }
    /// <summary>
    /// Sets continueToNextAmbient at once, so the camera leaves 1.75 s after the next scene is
    /// prepared. The wheelchair walks path1 under physics, and companion 0 is stopped and locked.
    /// </summary>
    void AnimateCompanionOnWheelchair1GoOut()
    {
        Debug.Log("Animatiing Companion on Wheelchair to continue march");

        continueToNextAmbient = true;

        CharacterMovementSimple charMvmtScr = companionOnWheelchair1.GetComponent<CharacterMovementSimple>();
        charMvmtScr.enabled = true;

        charMvmtScr.WalkThroughPath(path1);

        CompanionOnWheelchair comW1_scr = companionOnWheelchair1.GetComponent<CompanionOnWheelchair>();
        comW1_scr.SetMovibleByPhysics();
        comW1_scr.enabled = false;
        this.SetBubblesText("ui_thanks", 1);


        companionMvmtScr[0].StopMovement(true);
        companionMvmtScr[0].LockMovement();
    }

    /// <summary>
    /// Holds the camera, then asks the after-help "thanks" question and waits for a correct answer.
    /// After that the grandpa walks path2 alone and companion 1 leaves its hand pose and is locked.
    /// One second later the thanks clip plays and the camera may move on.
    /// </summary>
    IEnumerator AnimateGrandPaGoOut()
    {
        continueToNextAmbient = false;

        currentCharacter.StopMovement(true);
        StartCoroutine(ShowButtonOptions("magic_word_thanks", false));
        
        yield return new WaitWhile(() => !continueGameflow);

       Debug.Log("Animating GrandPa to continue march");

        CharacterMovementSimple charMvmtScr = grandpa.GetComponent<CharacterMovementSimple>();
        charMvmtScr.enabled = true;

        charMvmtScr.WalkThroughPath(path2);

        //on last scene, walk alone

        CompanionGrandPa compGrandpa_scr = grandpa.GetComponent<CompanionGrandPa>();
        compGrandpa_scr.SetMovibleByPhysics();
        compGrandpa_scr.WalkAlone();

        companionMvmtScr[1].animatr.SetBool("hand_assistant", false);

        companionMvmtScr[1].StopMovement(true);
        companionMvmtScr[1].LockMovement();

        yield return new WaitForSeconds(1.0f);

        AudioManager.instance.PlayClip(grandPaThanksClip);

        this.SetBubblesText("ui_thanks", 2);      
        continueToNextAmbient = true;

    }
    



    /// <summary>
    /// Releases the camera at once. The second wheelchair walks path3 under physics, and companion
    /// 2 drops its assistant pose and is locked.
    /// </summary>
    void AnimateCompanionOnWheelchair2GoOut()
    {
        Debug.Log("Animatiing Companion on Wheelchair 2 to continue march");

        continueToNextAmbient = true;



        CharacterMovementSimple charMvmtScr = companionOnWheelchair2.GetComponent<CharacterMovementSimple>();
        charMvmtScr.enabled = true;

        charMvmtScr.WalkThroughPath(path3);

        CompanionOnWheelchair comW2_scr = companionOnWheelchair2.GetComponent<CompanionOnWheelchair>();
        comW2_scr.SetMovibleByPhysics();
        comW2_scr.enabled = false;

        companionMvmtScr[2].animatr.SetBool("wheelchair_assistant", false);

        companionMvmtScr[2].StopMovement(true);
        companionMvmtScr[2].LockMovement();

    }
    /// <summary>
    /// No animation for the dog scene; the camera may move on at once.
    /// </summary>
    void AnimateDogFound()
    {
        continueToNextAmbient = true;
    }
    /// <summary>
    /// Holds the camera for the whole sequence. The thanks bubble shows for 2.5 s and shrinks for
    /// 2.5 s. The zeppelin lowers 1 unit over 2 s, the wheelchair object is destroyed, and the
    /// zeppelin rises over 6 s.
    /// </summary>
    IEnumerator AnimateCompanionOnWheelchair3GoOut()
    {
        Debug.Log("Animatiing Companion on Wheelchair 3 to continue march");

        continueToNextAmbient = false;

        CharacterMovementSimple charMvmtScr = companionOnWheelchair3.GetComponent<CharacterMovementSimple>();
        charMvmtScr.enabled = true;

        charMvmtScr.WalkThroughPath(path4);

        GameObject companionOnWheelchair = companionOnWheelchair3.gameObject;
        CompanionOnWheelchair comW3_scr = companionOnWheelchair3.GetComponent<CompanionOnWheelchair>();
        comW3_scr.SetMovibleByPhysics();
        comW3_scr.enabled = false;

        companionMvmtScr[4].animatr.SetBool("wheelchair_assistant", false);

        companionMvmtScr[4].StopMovement(true);
        companionMvmtScr[4].LockMovement();

        //Camera position 4: wheelchair 3
        this.SetBubblesText("ui_thanks", 1);
        yield return new WaitForSeconds(2.5f);

        bubbleDialogue.GetComponent<AnimateScaleUpDown>().goToOrigin = true;
        yield return new WaitForSeconds(2.5f);

        float interpolator = 0;
        float zeppelinMvmtDuration = 2f;
        Vector3 zeppelinCurrentPos = zeppelin.position;
        // Both targets come from the starting height. The rise therefore goes from y−1 to y+4, 5
        // units in 6 s.
        Vector3 zeppelinDownPos = new Vector3(zeppelinCurrentPos.x, zeppelinCurrentPos.y - 1, zeppelinCurrentPos.z);

        while (interpolator < 1f)
        {
            interpolator += (Time.deltaTime / zeppelinMvmtDuration);
            zeppelin.position = Vector3.Lerp(zeppelinCurrentPos, zeppelinDownPos, interpolator);
            yield return null;
        }

        Destroy(companionOnWheelchair);

        interpolator = 0;
        Vector3 zeppelinUpPos = new Vector3(zeppelinCurrentPos.x, zeppelinCurrentPos.y + 4, zeppelinCurrentPos.z);
        zeppelinMvmtDuration = 6f;


        while (interpolator < 1f)
        {
            interpolator += (Time.deltaTime / zeppelinMvmtDuration);
            zeppelin.position = Vector3.Lerp(zeppelinDownPos, zeppelinUpPos, interpolator);
            yield return null;
        }

        continueToNextAmbient = true;
        
    }

    /// <summary>
    /// Waits 1.75 s, on top of the 1.75 s already spent in AnimateCameraTransformation, then fades
    /// the overlay alpha from 0.025 to 0 over 2 s. raining is cleared only after that delay.
    /// </summary>
    IEnumerator StopRain()
    {
        yield return new WaitForSeconds(1.75f);
        raining = false;

        float interpolator = 0;
        float duration = 2f;
        Light lightness = fillLight.GetComponent<Light>();

        Color overlayColor = overlayImage.color;
        Color overlayColor0 = overlayImage.color;
        overlayColor.a = 0.025f;
        overlayColor0.a = 00f;

        while (interpolator < 1f)
        {
            interpolator += (Time.deltaTime / duration);

            lightness.intensity = Mathf.Lerp(0.1f, 0.35f, interpolator);
            overlayImage.color = Color.Lerp(overlayColor, overlayColor0, interpolator);
            yield return null;
        }
    }

    /// <summary>
    /// raining is set at once, so a second StartRain is not started. Over 2 s the overlay alpha
    /// rises from 0 to 0.025 while its RGB is kept.
    /// </summary>
    IEnumerator StartRain()
    {
        raining = true;

        float interpolator = 0;
        float duration = 2f;
        Light lightness = fillLight.GetComponent<Light>();

        Color overlayColor = overlayImage.color;
        Color overlayColor0 = overlayImage.color;
        overlayColor.a = 0.025f;
        overlayColor0.a = 00f;

        while (interpolator < 1f)
        {
            interpolator += (Time.deltaTime / duration);

            lightness.intensity = Mathf.Lerp(0.1f, 0.35f, interpolator);
            overlayImage.color = Color.Lerp(overlayColor0, overlayColor, interpolator);
            yield return null;
        }
    }

    /// <summary>
    /// Used only at Start for the first scene. It sets the end values of StartRain without a fade.
    /// </summary>
    void StartRainImmediate()
    {
        raining = true;

        Light lightness = fillLight.GetComponent<Light>();
        Color overlayColor = overlayImage.color;


        lightness.intensity = 0.35f;
        overlayColor.a = 0.025f;

        overlayImage.color = overlayColor;

    }

    /// <summary>
    /// Also used only at Start. It differs from StartRainImmediate only in leaving the overlay
    /// alpha at 0.
    /// </summary>
    void StopRainImmediate()
    {
        raining = false;
        Light lightness = fillLight.GetComponent<Light>();
        Color overlayColor = overlayImage.color;


        lightness.intensity = 0.35f;
        overlayColor.a = 00f;

        overlayImage.color = overlayColor;
    }

    /// <summary>
    /// Sets the first wheelchair idle, then destroys the trigger so it cannot fire again.
    /// </summary>
    void CompanionOnWheelchair1StopMovement()
    {
        Debug.Log("Companion is moving down to help citizen on wheelchair");

        CompanionOnWheelchair comW1_scr = companionOnWheelchair1.GetComponent<CompanionOnWheelchair>();
        comW1_scr.SetIdle();

        Destroy(movingToHelpCompanionOnWheelchairTrigger.gameObject);
    }

    /// <summary>
    /// Both planes share one click handler. Which plane is active is switched by the crossing
    /// triggers and by PrepareNextScene.
    /// </summary>
    void SetMessageOnStreetClicked()
    {

        plane1.onClick = (obj) =>
            {
                ShowCrossStreetOverBridgeOrPedestrianLines(obj);
            };
        plane2.onClick = (obj) =>
            {
                ShowCrossStreetOverBridgeOrPedestrianLines(obj);
            };
    }
    [Header("Helpers")]
    public ActionOnTrigger movingToHelpCompanionOnWheelchairTrigger;
    public ActionOnTrigger crossedToPlane1;
    public ActionOnTrigger crossedToPlane2;

    /// <summary>
    /// The tip is skipped while another banner is up, but the ground indicator is always shown at
    /// the clicked point.
    /// </summary>
    public void ShowCrossStreetOverBridgeOrPedestrianLines(ActionOnMouseClick clickedObject)
    {
        if (!showingCompanionBanner)
        {
            StartCoroutine(ShowCompanionBanner(cantCrossStreetMessageClip, DataManager.instance.GetTextActivities(TIP_1_CLIP), cantCrossStreetMessageClip.length + 3f));
        }
        groundClickIndicator.ShowGroundIndicator(clickedObject.lastClickedPoint);
    }

    /// <summary>
    /// Reached only from a pedestrian-lines click while the light is not green.
    /// </summary>
    public void ShowCrossStreetOnGreenLightMessage(ActionOnMouseClick clickedObject)
    {
        if (!showingCompanionBanner)
        {
            StartCoroutine(ShowCompanionBanner(crossStreetOnGreenLightClip, DataManager.instance.GetTextActivities(TIP_3_CLIP), crossStreetOnGreenLightClip.length + 3f));
        }
        groundClickIndicator.ShowGroundIndicator(clickedObject.lastClickedPoint);
    }

    /// <summary>
    /// Slot 1 writes text1 and slot 2 writes text2. Any other slot loads the text but shows
    /// nothing.
    /// </summary>
    void SetBubblesText(string id, int i)
    {
        string text = DataManager.instance.GetTextUI(id);

        switch (i)
        {
            case 1:
                text1.text = text;
                break;
            case 2:
                text2.text = text;
                break;
        }

    }

    #region BUTTONS OPTIONS

    public Button[] buttons;
    public GameObject buttonsContainer;
    /// <summary>
    /// Shuffled in place by DisorderOptions on each question, so one order carries into the next.
    /// buttons needs at least this many entries.
    /// </summary>
    string[] optionsIds = { "magic_word_please", "magic_word_excuse_me", "magic_word_thanks", "magic_word_help" };
    AudioClip question1Clip;
    AudioClip question2Clip;
    /// <summary>
    /// Closes continueGameflow and freezes the current companion. It plays the question,
    /// immediately when before is true or after 1 s otherwise, and waits for the clip plus 1 s.
    /// Buttons are then revealed one by one, each speaking its word, and all are enabled once the
    /// last word ends. before also decides whether a correct click unlocks movement.
    /// </summary>
    IEnumerator ShowButtonOptions(string correctOption, bool before)
    {       
        continueGameflow = false;

        currentCharacter.enabled = false;
        currentCharacter.StopMovement(true);

        float delay;
        if(before)
        {
            delay = question1Clip.length;
            StartCoroutine(ShowCompanionBanner(question1Clip, DataManager.instance.GetTextActivities(question1Clip.name), question1Clip.length + 3f));
        }
        else
        {
             // The extra 1 s wait makes the after-help delay the clip length plus 2 s.
             delay = question2Clip.length;

            yield return new WaitForSeconds(1);
            StartCoroutine(ShowCompanionBanner(question2Clip, DataManager.instance.GetTextActivities(question2Clip.name), question2Clip.length + 3f));
           
        }
        
        yield return new WaitForSeconds(delay + 1);
        ActivityManager.DisorderOptions<string>(optionsIds);

        List<int> usedColors = new List<int>();

        for (int i = 0; i < optionsIds.Length; i++)
        {
            buttons[i].GetComponentInChildren<Text>().text = DataManager.instance.GetTextWords(optionsIds[i]);

            buttons[i].onClick.RemoveAllListeners();

            // For example, "magic_word_thanks" gives index 3, the companion_magic_word_thanks
            // clip.
            int buttonIndex = optionByCharacterOrder.IndexOf(optionsIds[i]);

            AudioClip buttonNameClip = optionByCharacterClipsOrdered[buttonIndex];

            AudioManager.instance.PlayClip(buttonNameClip);
            // Buttons stay unclickable until every word has been read.
            buttons[i].enabled = false;

            if (string.Equals(optionsIds[i], correctOption))
            {
                // correctOption and buttonNameClip are per-iteration locals, so each listener
                // plays its own button's word.
                buttons[i].onClick.AddListener(() =>
                {
                    StartCoroutine(CorrectAnswer(correctOption, buttonNameClip));

                    if (before)
                    {
                        // Only pre-help questions unlock movement. After the grandpa question,
                        // AnimateGrandPaGoOut locks companion 1 instead.
                        currentCharacter.UnlockMovement();
                    }
                });
            }
            else
            {
                buttons[i].onClick.AddListener(() => { StartCoroutine(WrongAnswer(correctOption, buttonNameClip)); });
            }

            buttons[i].gameObject.SetActive(true);

            var anim = buttons[i].GetComponent<AnimateScaleUpDown>();
            anim.SetZeroScale();
            anim.SetAnimToTarget();

            // Draws until an unused colour comes up, so every button gets a distinct background.
            // This needs at least as many colours as options, or the loop never ends.
            int colorIndx = -1;
            do
            {
                colorIndx = Random.Range(0, ViewManager.instance.GetBackgroundColors().Count);
            }
            while (usedColors.Contains(colorIndx));
            usedColors.Add(colorIndx);

            buttons[i].image.color = ViewManager.instance.GetBackgroundColors()[colorIndx];

            float h, s, v;
            Color.RGBToHSV(buttons[i].image.color, out h, out s, out v);

            // The shadow keeps the hue and saturation at 75 % brightness. For example, v 0.8
            // becomes 0.6.
            buttons[i].GetComponent<Shadow>().effectColor = Color.HSVToRGB(h, s, v * .75f);


            // The next button appears after this word's clip plus 0.25 s.
            yield return new WaitForSeconds(optionByCharacterClipsOrdered[buttonIndex].length + 0.25f);


        }

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = true;
            buttons[i].GetComponent<ScaleOnClick>().enabled = true;


        }

    }

    /// <summary>
    /// Starts the shrink on every button, then deactivates them all 1 s later.
    /// </summary>
    IEnumerator HideButtonOptions()
    {
        for (int i = 0; i < buttons.Length; ++i)
        {
            var anim = buttons[i].GetComponent<AnimateScaleUpDown>();
            anim.SetAnimToOrigin();
        }
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < buttons.Length; ++i)
        {
            buttons[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Disables every button at once, so a second answer cannot register. The companion is released
    /// and resumes helping. continueGameflow reopens before the word and success sounds play, so
    /// waiting coroutines may continue during them. The answer is then recorded as correct.
    /// </summary>
    IEnumerator CorrectAnswer(string buttonAnswer = "", AudioClip buttonNameClip = null)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = false;
            buttons[i].GetComponent<ScaleOnClick>().enabled = false;
        }

        currentCharacter.enabled = true;
        currentCharacter.GetComponent<CompanionContactTriggers>().ContinueToHelp();
        //wait for button click to speak
        continueGameflow = true;
        if (buttonNameClip != null)
        {
            AudioManager.instance.PlayClip(buttonNameClip);
            yield return new WaitForSeconds(buttonNameClip.length);
        }

        AudioManager.instance.PlaySuccessSound();

        // Answering "excuse me" in scene 4 moves the zeppelin citizens out of the way.
        if (cameraPosition == 4 && string.Equals(buttonAnswer, "magic_word_excuse_me"))
        {
            StartCoroutine(ZeppelinCitizenMovement());
        }
        

        StartCoroutine(HideButtonOptions());

        // With the default empty answer, nothing is recorded.
        if (!string.IsNullOrEmpty(buttonAnswer))
            RegisterAC(buttonAnswer, true);

    }

    /// <summary>
    /// Turns both citizens around and walks them forward at 1 unit/s for 5 s, about 5 units, then
    /// hides them. The Animator speed of 3 only changes playback rate.
    /// </summary>
    IEnumerator ZeppelinCitizenMovement()
    {
        zeppelinCitizen1.SetTrigger("walk");
        zeppelinCitizen2.SetTrigger("walk");
        zeppelinCitizen1.speed = zeppelinCitizen2.speed = 3;
        zeppelinCitizen1.transform.Rotate(new Vector3(0, 180, 0));
        zeppelinCitizen2.transform.Rotate(new Vector3(0, 180, 0));
        float duration = 0;
        float speed = 1;

        while (duration < 5)
        {

            duration += Time.deltaTime;
            zeppelinCitizen1.transform.Translate(Vector3.forward * Time.deltaTime * speed);
            zeppelinCitizen2.transform.Translate(Vector3.forward * Time.deltaTime * speed);
            yield return null;
        }

        zeppelinCitizen1.gameObject.SetActive(false);
        zeppelinCitizen2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Records the same result twice, as the card's option and as an attempt, both under the enum
    /// name.
    /// </summary>
    void RegisterAC(string value, bool correct)
    {
        ActivityManager.instance.SetOptionInCard(correct, "" + cards.UAC_RSACS, value, false);

        ActivityManager.instance.AddAttempt("" + cards.UAC_RSACS, value, correct);
    }

    /// <summary>
    /// The buttons stay enabled and continueGameflow stays false, so the player can answer again.
    /// Each wrong try is recorded.
    /// </summary>
    IEnumerator WrongAnswer(string buttonName, AudioClip buttonNameClip)
    {
        AudioManager.instance.PlayClip(buttonNameClip);
        yield return new WaitForSeconds(buttonNameClip.length);
        AudioManager.instance.PlayWrongSound();
        RegisterAC(buttonName, false);
    }
    #endregion
    /// <summary>
    /// Creates five totems under world. Index i becomes totem i+1, matching the scene index
    /// TotemActivated receives. totem2 has the only elongated, offset collider.
    /// </summary>
    void CreateTotems()
    {
        Vector3[] startPositions = {new Vector3(2.899046f, 2.9f, 0.1433307f), new Vector3(-0.125f, 1.3f, -21.54f),
        new Vector3(23.67f,1.26f,-26.86f), new Vector3(-5.04f, .838f,-13.77f), new Vector3(17.941f, 3.1834f, -10.27f) };

        Vector3[] startScales = {Vector3.one * 0.2306551f, Vector3.one * 0.2096224f, Vector3.one * 0.3102624f,
        Vector3.one * 0.20962f,  Vector3.one * 0.1739846f};

        Vector3[] sizeColliders = { new Vector3(4, 8, 4), new Vector3(2, 5, 15), new Vector3(4, 8, 4),
            new Vector3(4, 8, 4), new Vector3(4, 8, 4) };

        Vector3[] displacementColliders = {Vector3.zero, new Vector3(-.45f,-2,0), Vector3.zero,
            Vector3.zero, Vector3.zero};
            
        GameObject prefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/city/totem", "totem");

        for (int i = 0; i < 5; ++i)
        {
            GameObject go = Instantiate(prefab, startPositions[i], Quaternion.identity, world);
            go.transform.localScale = startScales[i];

            TotemController totemContr = go.GetComponent<TotemController>();
            totemContr.SetColliderValues(sizeColliders[i], displacementColliders[i]);

            switch (i)
            {
                case 0: totem1 = totemContr; break;
                case 1: totem2 = totemContr; break;
                case 2: totem3 = totemContr; break;
                case 3: totem4 = totemContr; break;
                case 4: totem5 = totemContr; break;
            }
        }


        //to be activated when the companion collides this totem, a gameobject must be setted as activator
        totem1.CollideWithTotem();
        // totem2 and totem4 are activated by companion 1 and the dog. The wheelchair totems get
        // their activators in CreateCharacters.
        totem2.activator = companionMvmtScr[1].gameObject;
        totem4.activator = dog;
    }

    /// <summary>
    /// Runs only with an asset-bundle manager. Three wheelchair characters come from one prefab:
    /// the first and third move and refuse help, the second is frustrated, accepts help and moves
    /// slower. The zeppelin and street ramp are also created here, and the crossing handlers are
    /// wired.
    /// </summary>
    void CreateCharacters()
    {
        if (ABManager.GetInstance() != null)
        {
            //Companion on wheel chair 1 is the default character, so we config all the startPosition an ishing values
            GameObject prefabComp3Wheelchair = ABManager.GetInstance().GetAsset<GameObject>("prefabs/characters/companion_mini_wheelchair", "wheelchair_companion_mini_anim");
            companionOnWheelchair1 = Instantiate(prefabComp3Wheelchair, new Vector3(-1.490954f,0.3217419f,0.1833307f), Quaternion.identity, world);
            companionOnWheelchair1.transform.localScale = new Vector3(0.42f, 0.42f, 0.42f);
            totem1.activator = companionOnWheelchair1;

            CompanionOnWheelchair compCpmponent = companionOnWheelchair1.GetComponent<CompanionOnWheelchair>();
            compCpmponent.initialAnimation = CompanionOnWheelchairAnimations.Moving;
            compCpmponent.acceptHelp = false;
    
            companionOnWheelchair2 = Instantiate(prefabComp3Wheelchair, new Vector3(15.34f, 0.317f, -30.66f), Quaternion.Euler(0, -18.15f, 0), world);
            companionOnWheelchair2.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
            totem3.activator = companionOnWheelchair2;

            CompanionOnWheelchair comp2 = companionOnWheelchair2.GetComponent<CompanionOnWheelchair>();
            comp2.initialAnimation = CompanionOnWheelchairAnimations.Frustrated;
            comp2.acceptHelp = true;

            comp2.GetComponent<CharacterMovementSimple>().speed = 0.25f;

            bubbleDialogueImg.followObject = comp2.dialoguePosition;

            companionOnWheelchair3 = Instantiate(prefabComp3Wheelchair, new Vector3(13.32f, 0.3217419f, -9.35f), Quaternion.identity, world);
            companionOnWheelchair3.transform.localScale = new Vector3(0.42f, 0.42f, 0.42f);
            totem5.activator = companionOnWheelchair3;

            CompanionOnWheelchair comp3 = companionOnWheelchair3.GetComponent<CompanionOnWheelchair>();
            comp3.initialAnimation = CompanionOnWheelchairAnimations.Moving;
            comp3.acceptHelp = false;
            companionOnWheelchair3.GetComponent<CharacterMovementSimple>().speed = 0.25f;


            GameObject zep = Instantiate(ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/zeppelin", "zeppelin"), new Vector3(18.88f, 5.17f, -10.27f), Quaternion.identity, world);
            zeppelin = zep.transform;
            zeppelin.localScale = new Vector3(6, 6, 6);

            GameObject go = Instantiate(ABManager.GetInstance().GetAsset<GameObject>("prefabs/city/street_w_ramp", "inter_street_ramp"),
            new Vector3(2.149046f, 0.36f, 0.5433307f), Quaternion.identity, world);
            street = go.transform.Find("inter_street/street").GetComponent<ActionOnMouseClick>();
            street.onClick = ShowCrossStreetOverBridgeOrPedestrianLines;


            // The complement is visible only while something is inside the pedestrian-lines
            // trigger.
            pedestrianLinesTrigger.actionOnTriggerEnter = (other) =>
            {
                pedestrianLinesComplement.SetActive(true);
            };

            pedestrianLinesTrigger.actionOnTriggerExit = (other) =>
            {
                pedestrianLinesComplement.SetActive(false);
            };

            // A click on a non-green light shows the red-light tip. On green this handler does
            // nothing.
            pedestrianLines.onClick = (obj) =>
            {
                //Validate if crossed with button in inducator footer to move cross to next side street
                if (!trafficLightPost.IsGreen())
                {
                    ShowCrossStreetOnGreenLightMessage(obj);
                }
            };

            //Event to add the message "let's go"
            trafficLightPost.lightsChangeEvent.AddListener(() =>
            {
                if (trafficLightPost.IsGreen() && !showingCompanionBanner && !streetCrossed)
                {
                    if (cameraPosition == 1 || cameraPosition == 3)
                    {
                        StartCoroutine(ShowCompanionBanner(trafficLightIsGreen, DataManager.instance.GetTextActivities(TIP_2_CLIP), trafficLightIsGreen.length + 3f, false));
                    }
                }
            });
        }
    }

    [Header("World")]
    public Transform world;
    public GameObject[] carModels;
    public TileTrafficLightpost trafficLightPost;
    public GameObject rainParticles;

    [Header("Characters")]
    GameObject companionOnWheelchair1;
    GameObject companionOnWheelchair2;
    GameObject companionOnWheelchair3;
    public GameObject dog;
    public GameObject grandpa;

    /// <summary>
    /// The companion the player controls, swapped by InvalidateCurrentCharacter and
    /// ValidateCurrentCharacter.
    /// </summary>
    CharacterMovementSimple currentCharacter;
    public ActionOnTrigger zeppelinCitizenObstacleTrigger;
    public Animator zeppelinCitizen1;
    public Animator zeppelinCitizen2;

    /// <summary>
    /// Exit paths: path1 for wheelchair 1, path2 for the grandpa, path3 for wheelchair 2 and path4
    /// for wheelchair 3.
    /// </summary>
    [Header("Pathways After Arrive")]
    public Transform path1;
    public Transform path2;
    public Transform path3;
    public Transform path4;

    [Header("Dialogue Bubbles")]
    public TextMesh text1;
    public TextMesh text2;
    public BubbleDialogue3D bubbleDialogue;
    public BubbleDialogue3D bubbleDialogueImg;

    public Transform dialoguePosition2;

    [Header("Walking Areas")]
    public ActionOnMouseClick street;
    //CROSSABLE OR NOT CROSSABLE
    public ActionOnMouseClick plane1;
    //CROSSABLE OR NOT CROSSABLE
    public ActionOnMouseClick plane2;

    public ActionOnMouseClick pedestrianLines;
    public ActionOnTrigger pedestrianLinesTrigger;
    public GameObject pedestrianLinesComplement;
    AudioClip trafficLightIsGreen;
    AudioClip cantCrossStreetMessageClip;
    AudioClip crossStreetOnGreenLightClip;
    AudioClip grandPaThanksClip;

    public Transform zeppelin;
    public Image overlayImage;
    public GroundMovementIndicator groundClickIndicator;
}
