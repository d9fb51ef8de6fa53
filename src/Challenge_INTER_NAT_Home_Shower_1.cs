/*
 * Runs a five-step pet bathing quiz. Start sets up asset lookup, the quiz table, UI sizing and the
 * bath scene, then StartActivity starts the timer and the StartGame coroutine. Each StartGame call
 * spawns the pet once, plays the intro for the step and deals one card per option of
 * quiz[winned+1]. A correct DCCard2 click starts OnTouchCorrectCardCR, which runs an effect for
 * that step and then OnTouchCorrectCardContinueCR, which advances the bar and starts the next step
 * or shows the finish view. Step 3 instead waits in Update for the scrubbed pet's dirt to reach
 * zero. blockInteraction is the gate that DCCard2 polls.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Challenge_INTER_NAT_Home_Shower_1 : MonoBehaviour
{
   /// <summary>
   /// Set in Awake so that DCCard2 can reach the running challenge; a later instance replaces an
   /// earlier one.
   /// </summary>
   public static Challenge_INTER_NAT_Home_Shower_1 instance = null;
   [Header("Challenge_INTER_NAT_Home_Shower_1")]
   public ActivitySlug slug;
   [HideInInspector] public string currentAC;

   public enum ActivitySlug { INTER_NAT_Home_Shower_1 };
   /// <summary>
   /// One answer option of a step. The text of icon after "icon_outline_" becomes the card id,
   /// correct options count toward correctsByLevelTotal, and AC is copied to the card and then to
   /// currentAC when the card is clicked.
   /// </summary>
   public class PetCareOption
   {
      public int number;
      public string icon;
      public bool correct;
      public string variant;
      public string AC;

      public PetCareOption(int n, string i, bool c = false, string v = "", string ac = "")
      {
         number = n;
         icon = i;
         correct = c;
         variant = v;
         AC = ac;
      }
   }

   /* activity */
   [Header("Activity")]
   public CanvasGroup cgActivity;
   public Transform container3d;
   public GridLayoutGroup gridContainerOptions;
   public GameObject optionCardPrefab;
   public Text optionText;

   public ParticleSystemUI uiParticles;
   public RectTransform m_cursor;
   /* sounds */
   public AudioSource aEnv;
   public AudioSource[] sounds;

   /* logic */
   int correctsByLevelCount;
   int correctsByLevelTotal;
   
   /// <summary>
   /// Keys are step numbers 1 to 5, looked up as bar.winned + 1, so the bar's count of finished
   /// steps selects the options of the next step.
   /// </summary>
   Dictionary<int, PetCareOption[]> quiz = new Dictionary<int, PetCareOption[]>();

   public bool blockInteraction = false;

   string[] pets;
   PetRealistic obj3dPet;
   PetRealisticBath obj3dPetBath;
   GameObject world;
   ParticleSystem m_psShower;
   VFS vfs;
   VFS soundsVfs;
   private ProceduralImageGroup proceduralImageGroup;
   private AudioPlayer m_audioPlayer;
   private float blockSize;
   private float widthCanvas;

   List<DCCard2> optionsInGame = new List<DCCard2>();

   private int handHint = 0;

   /***
    * Companion
    */
   [HideInInspector]
   public Companion_System_Common anvWelveLor;

   /// <summary>
   /// Id of the last correct card, kept so that Update can finish step 3 with that card's voice
   /// once the bath is done.
   /// </summary>
   private string lastCorrectId = "";

   void Awake()
   {
      instance = this;
      proceduralImageGroup = GetComponent<ProceduralImageGroup>();
      m_audioPlayer = GetComponent<AudioPlayer>();
      anvWelveLor = GetComponent<Companion_System_Common>();
   }


   void Start()
   {
      SetCanvasGroupState(cgActivity, false);

      vfs = new VFS();
      soundsVfs = new VFS();
      // With an ABManager present, the locations are bundle-relative paths; otherwise they are
      // folders under AssetBundle/. Both cases add locations built from the upper-case language
      // code for localized sounds.
      if (ABManager.GetInstance() != null)
      {
         vfs.useAB = true;
         soundsVfs.useAB = true;
         vfs.AddLocation("/");
         vfs.AddLocation("/mats/");
         vfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/");
         soundsVfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/");
         soundsVfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/Sounds/");
         soundsVfs.AddLocation("/" + DataManager.lang.ToString().ToUpper() + "/Sounds/Instructions/");
         soundsVfs.AddLocation("/Sounds/");
      }
      else
      {
         vfs.AddLocation("AssetBundle/Realistic/");
         vfs.AddLocation("AssetBundle/Icons/Outline/");
         vfs.AddLocation("AssetBundle/INTER_NAT_Home_Shower_1/");
         vfs.AddLocation("AssetBundle/INTER_NAT_Home_Shower_1/textures/");
         vfs.AddLocation("AssetBundle/INTER_NAT_Home_Shower_1/mats/");
         soundsVfs.AddLocation("AssetBundle/INTER_NAT_Home_Shower_1/" + DataManager.lang.ToString().ToUpper() + "/Sounds/");
         soundsVfs.AddLocation("AssetBundle/INTER_NAT_Home_Shower_1/" + DataManager.lang.ToString().ToUpper() + "/Sounds/Instructions/");
         soundsVfs.AddLocation("AssetBundle/INTER_NAT_Home_Shower_1/Sounds/");
         soundsVfs.AddLocation("AssetBundle/Experiences/Sounds/" + DataManager.lang.ToString().ToUpper() + "/");
      }
      ViewManager.instance.ReviewSizeDevice();

      blockInteraction = true;

      if (slug == ActivitySlug.INTER_NAT_Home_Shower_1)
      {
         // Prefab names of the pets; StartGame picks one at random and keeps it for the whole
         // activity.
         pets = new string[] {
        "dog_collie", "dog_corgi",    "dog_dalmatian", "dog_g_retriever", "dog_husky",
        "dog_jr_terrier", "dog_labrador",  "dog_pug",       "dog_shepherd",    "dog_toy_terrier",
        "cat_black",    "cat_calico",   "cat_gray",      "cat_tabby",       "cat_tabby_orange",
        "cat_tuxedo",   "cat_white" };
      }

      // In each step the first listed option is the correct one; the array is passed to
      // MathUtils.Shuffle before the cards are dealt.
      quiz.Add(1, new PetCareOption[] {
         new PetCareOption(1, "icon_outline_faucet", true,  "", "UAC_ALLA"),
         new PetCareOption(2, "icon_outline_sponge", false, "", "UAC_ALLA"),
         new PetCareOption(3, "icon_outline_hair_comb", false, "", "UAC_ALLA"),
      });
      quiz.Add(2, new PetCareOption[] {
         new PetCareOption(1, "icon_outline_shampoo", true,  "", "UAC_AESB"),
         new PetCareOption(2, "icon_outline_hair_comb", false, "", "UAC_AESB"),
         new PetCareOption(3, "icon_outline_towel", false, "", "UAC_AESB"),
      });
      quiz.Add(3, new PetCareOption[] {
         new PetCareOption(1, "icon_outline_sponge", true,  "", "UAC_LEPE"),
         new PetCareOption(2, "icon_outline_towel", false, "", "UAC_LEPE"),
         new PetCareOption(3, "icon_outline_faucet", false, "", "UAC_LEPE"),
      });
      quiz.Add(4, new PetCareOption[] {
         new PetCareOption(2, "icon_outline_towel", true,  "", "UAC_SELP"),
         new PetCareOption(3, "icon_outline_hair_comb", false, "", "UAC_SELP"),
         new PetCareOption(4, "icon_outline_shampoo", false, "", "UAC_SELP"),
      });
      quiz.Add(5, new PetCareOption[] {
         new PetCareOption(2, "icon_outline_hair_comb", true,  "", "UAC_PPLM"),
         new PetCareOption(3, "icon_outline_sponge", false, "", "UAC_PPLM"),
         new PetCareOption(4, "icon_outline_faucet", false, "", "UAC_PPLM"),
      });

      m_cursor.GetComponent<Image>().sprite = vfs.Get<Sprite>("sponge");

      widthCanvas = DataManager.instance.width;
      // All sizes derive from a sixth of the canvas width; e.g. a width of 1080 gives blockSize
      // 180, 216-unit cells, 18-unit spacing, font size 26 (180/7 = 25.7 rounded) and a 180-unit
      // cursor.
      blockSize = widthCanvas / 6f;
      gridContainerOptions.cellSize = Vector2.one * blockSize * 1.2f;
      gridContainerOptions.spacing = (Vector2.one * blockSize) / 10f;

      proceduralImageGroup.Set(blockSize / 30f, blockSize / 10f);
      optionText.fontSize = Mathf.RoundToInt(blockSize / 7f);
      m_cursor.sizeDelta = Vector2.one * blockSize;

      world = Instantiate(vfs.Get<GameObject>("world_bath"));
      // Only the first child named "shower" is used, as the particle system played on the correct
      // answer of step 1.
      foreach (Transform t in world.transform)
      {
         if (t.name == "shower")
         {
            m_psShower = t.GetComponent<ParticleSystem>();
            break;
         }
      }
      // The world stays hidden until StartGame spawns the pet.
      world.SetActive(false);
      world.transform.position = Vector3.zero;

      StartActivity();
   }

   /// <summary>
   /// Latches so that the completion of step 3 starts only once; Update stops checking after that.
   /// </summary>
   bool bathCompleted = false;

   void Update()
   {
      if (!bathCompleted)
      {
         if (obj3dPetBath == null)
         {
            return;
         }     

         // Step 3 finishes only here. OnTouchCorrectCardCR activates the bath component and
         // returns without continuing, so the step advances once petDirtPercent reaches zero, with
         // showLove adding a love effect.
         if (obj3dPetBath.active && obj3dPetBath.petDirtPercent.Equals(0))
         {
            bathCompleted = true;
            StartCoroutine(OnTouchCorrectCardContinueCR(lastCorrectId, true));
         }
      }
   }

   /* Activity methods */

   private void StartActivity()
   {
      ActivityManager.instance.PlayTimer();

      SetCanvasGroupState(cgActivity, true);
      // The bar is given quiz.Count, five steps; its winned count then selects each step.
      ActivityManager.instance.bar.SetInfo(quiz.Count);

      sounds[0].PlayOneShot(Resources.Load<AudioClip>("Sounds/Effects/water_pick"));

      StartCoroutine(StartGame());
   }

   private void ClearGame()
   {
      correctsByLevelCount = 0;
      correctsByLevelTotal = 0;

      foreach (Transform t in gridContainerOptions.transform)
      {
         if (t.gameObject.activeInHierarchy)
         {
            Destroy(t.gameObject);
         }
      }
   }

   /// <summary>
   /// Deals the next step after startDelay, and does nothing further once the bar reports finished.
   /// </summary>
   System.Collections.IEnumerator StartGame(float startDelay = .5f)
   {
      yield return new WaitForSeconds(startDelay);

      // Only active children are destroyed, so inactive objects in the grid are kept.
      ClearGame();

      if (!ActivityManager.instance.bar.Finish())
      {
         // The pet is spawned on the first step only and reused by all later steps.
         if (obj3dPet == null)
         {
            GameObject clone = Instantiate(vfs.Get<GameObject>(pets[UnityEngine.Random.Range(0, pets.Length)]), container3d);
            MathUtils.FixObjectIntoSphere(clone, 0.3f);
            clone.transform.localRotation = Quaternion.Euler(0, 220, 0);
            obj3dPetBath = clone.AddComponent<PetRealisticBath>();
            obj3dPet = clone.GetComponent<PetRealistic>();
            world.SetActive(true);
         }

         m_cursor.gameObject.SetActive(false);

         // winned is the 1-based number of the step about to be played.
         var winned = ActivityManager.instance.bar.winned + 1;

         // Step 1 plays the intro voice, puts dirt on the pet and waits for the clip length plus
         // 0.5 s before dealing. Steps 3 and 4 play one effect each, and steps 2 and 5 play a love
         // effect with the pet's voice.
         switch (winned)
         {
            case 1:
               sounds[0].clip = soundsVfs.Get<AudioClip>("companion_pet_shower_intro");
               sounds[0].Play();
               anvWelveLor.Message("companion_pet_shower_intro");
               obj3dPet.PlayEffect(PetRealistic.PetEffect.Dirt, true, true);
               obj3dPet.PlayVoice();
               obj3dPet.Animate(PetRealistic.PetAnimations.Sit, true);
               yield return new WaitForSeconds(sounds[0].clip.length + 0.5f);
               break;
            case 3:
               obj3dPet.PlayEffect(PetRealistic.PetEffect.Tick, false, true);
               break;
            case 4:
               obj3dPet.PlayEffect(PetRealistic.PetEffect.Happy, true, true);
               break;
            default:
               obj3dPet.PlayEffect(PetRealistic.PetEffect.Love, false, true);
               obj3dPet.PlayVoice();
               break;
         }

         PetCareOption[] ops = quiz[ActivityManager.instance.bar.winned + 1];

         optionsInGame = new List<DCCard2>();

         MathUtils.Shuffle(ops);

         foreach (var op in ops)
         {
            GameObject go = Instantiate(optionCardPrefab, gridContainerOptions.transform);
            DCCard2 crd = go.GetComponent<DCCard2>();

            string mID = op.icon.Replace("icon_outline_", "");
            crd.Set(mID, DataManager.instance.GetTextActivities(mID), vfs.Get<Sprite>(op.icon), op.correct, op.AC);
            crd.gameObject.SetActive(true);

            // Every step in the table has exactly one correct option, so correctsByLevelTotal is 1
            // and a single correct answer ends the step.
            if (op.correct)
               correctsByLevelTotal++;

            optionsInGame.Add(crd);

            if (handHint == 0)
            {
               if (op.correct)
               {
                  handHint = 1;
               }
            }
         }

         // The step voice and the companion message share one key; e.g. step 3 uses
         // "companion_pet_shower_3".
         sounds[0].clip = soundsVfs.Get<AudioClip>(("companion_pet_shower_" + winned.ToString()));
         sounds[0].Play();
         anvWelveLor.Message(("companion_pet_shower_" + winned.ToString()));
         // Cards open only after dealing and starting the voice; DCCard2 still refuses a
         // confirming click while sounds[0] is playing.
         blockInteraction = false;
      }
   }

   public void OnTouchCorrectCard(string id)
   {
      // Remembered because step 3 finishes later, from Update.
      lastCorrectId = id;
      StartCoroutine(OnTouchCorrectCardCR(id));
   }

   System.Collections.IEnumerator OnTouchCorrectCardCR(string id)
   {
      obj3dPet.Touch();
      sounds[0].Stop();

      uiParticles.Play();

      // Cards stay blocked for the whole reaction. OnTouchCorrectCardContinueCR reopens them if
      // the step needs more correct answers; otherwise StartGame reopens them after dealing.
      blockInteraction = true;

      var winned = ActivityManager.instance.bar.winned + 1;

      // Step 1 plays the shower particles and water sound for 2 s before continuing, and step 2
      // continues at once with bubbles. Step 3 shows the sponge cursor, hands over to scrubbing
      // and does not continue here. Steps 4 and 5 continue with a love effect.
      if (winned == 1)
      {
         obj3dPet.PlayEffect(PetRealistic.PetEffect.Love, false, true);

         m_psShower.Play();

         sounds[0].PlayOneShot(soundsVfs.Get<AudioClip>("bath_water"));

         yield return new WaitForSeconds(2f);

         StartCoroutine(OnTouchCorrectCardContinueCR(id));
      }
      else if (winned == 2)
      {
         obj3dPet.PlayEffect(PetRealistic.PetEffect.Bubbles, false, true);

         StartCoroutine(OnTouchCorrectCardContinueCR(id));
      }
      else if (winned == 3)
      {
         obj3dPet.PlayEffect(PetRealistic.PetEffect.Love, false, true);
         m_cursor.gameObject.SetActive(true);
         obj3dPetBath.active = true;
      }
      else
      {
         obj3dPet.PlayEffect(PetRealistic.PetEffect.Love, true, true);

         StartCoroutine(OnTouchCorrectCardContinueCR(id));
      }
   }

   System.Collections.IEnumerator OnTouchCorrectCardContinueCR(string id, bool showLove = false)
   {
      // The clip name is the card id plus "_correct", e.g. "towel_correct"; if the lookup yields
      // null, t is 0 and the wait is just 0.5 s.
      sounds[0].clip = soundsVfs.Get<AudioClip>(id + "_correct");
      sounds[0].Play();
      float t = (sounds[0].clip == null) ? 0 : sounds[0].clip.length;

      anvWelveLor.Message(id + "_correct");

      if (showLove)
      {
         yield return new WaitForSeconds(0.1f);

         obj3dPet.PlayEffect(PetRealistic.PetEffect.Love, true, true);
      }

      // The bar advances before the wait, so winned already names the next step when StartGame
      // runs.
      ActivityManager.instance.bar.Increase();

      yield return new WaitForSeconds(t + .5f);

      correctsByLevelCount++;

      // The check happens only after the voice has played; reopening cards mid-step relies on the
      // total being above the count.
      if (correctsByLevelCount == correctsByLevelTotal)
      {
         if (ActivityManager.instance.bar.Finish())
         {
            ActivityManager.instance.DisplayFinishView();
         }
         else
         {
            StartCoroutine(StartGame());
         }
      }
      else
      {
         blockInteraction = false;
      }
   }

   public void OnTouchIncorrectCard()
   {
      // A wrong answer only stops the current voice; DCCard2 shows and clears its own cross.
      sounds[0].Stop();
   }

   /// <summary>
   /// Handles the first tap on a card. It plays the card's voice and clears touched on every other
   /// card, so only the last card heard accepts a confirming click.
   /// </summary>
   public void PlayVoice(string id)
   {
      sounds[0].clip = soundsVfs.Get<AudioClip>(id);
      sounds[0].Play();

      foreach (var op in optionsInGame)
      {
         if (op.touched)
         {
            if (op.id != id)
            {
               op.touched = false;
            }
         }
      }
   }

   public void SetCanvasGroupState(CanvasGroup cg, bool active)
   {
      // Visibility and input switch together: alpha is 0 or 1, and interactable and raycast
      // blocking match it.
      cg.alpha = active ? 1 : 0;
      cg.interactable = active;
      cg.blocksRaycasts = active;
   }
}
