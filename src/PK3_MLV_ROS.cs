/*
 * Runs a matching activity in which the child connects similar objects through a
 * DynamicRelations.DynamicRelation across six levels. InitOptions fills each level with distinct
 * world objects, and Start sizes the progress bar to their total. The intro then leads to
 * SetNewOption, which shows the instruction and builds each level's relation with that level's
 * complexity and padding. The relation's callbacks log attempts and play sounds, and on completion
 * they advance the level until the bar finishes and the finish view appears. A blur camera and
 * blur quads handle objects on the blur layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PK3_MLV_ROS : LearningActivity
{
	/// <summary>
	/// Levels 0–3 log to UAC_EESL and levels 4–5 to UAC_EESA; GetNameOptionByAC maps each card to a
	/// namesSimilarity name.
	/// </summary>
	public enum cards
    {
        UAC_EESL,
        UAC_EESA
    }

    public enum namesSimilarity
    {
        BY_LITERALITY,
        BY_ABSTRACTION
    }

	/// <summary>
	/// Index of the current level; onCompleted raises it, and it indexes the per-level tables
	/// below.
	/// </summary>
	int level;
    #region 3D Mode: Elements

    /// <summary>
    /// Pool of nine objects, each given a model path, three vectors and two strings. InitOptions
    /// calls ActivityManager.DisorderOptions on this array while drawing from it.
    /// </summary>
    DynamicRelations.DynamicRelationWorldObject[] options = new DynamicRelations.DynamicRelationWorldObject[] {
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/airplane/Models/airplane",
            new Vector3(0, 0, 0),
            new Vector3(1.4f, 1.4f, 1.4f),
            new Vector3(0, -0.55f, 0f),
            "airplane",
            "airplane"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/chicken/Models/chicken",
            new Vector3(0, 180, 0),
            new Vector3(1.4f, 1.4f, 1.4f),
            new Vector3(0, -0.5f, 0f),
            "bird",
            "chicken"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/crab/Models/crab",
            new Vector3(0, -180, 0),
            new Vector3(2f, 2f, 2f),
            new Vector3(0, -0.4f, -0.08f),
            "shellfish",
            "crab"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/elephant/Models/elephant",
            new Vector3(0, -180, 0),
            new Vector3(1.4f, 1.4f, 1.4f),
            new Vector3(0, -0.6f, 0f),
            "mammal",
            "elephant"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/giraffe/Models/giraffe",
            new Vector3(0, -180, 0),
            new Vector3(1.4f, 1.4f, 1.4f),
            new Vector3(0, -0.9f, 0f),
            "mammal",
            "giraffe"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/organ/Models/organ",
            new Vector3(0, -180, 0),
            new Vector3(0.8f, 0.8f, 0.8f),
            new Vector3(0, -0.475f, 0f),
            "music",
            "organ"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/tiger/Models/tiger",
            new Vector3(0, -180, 0),
            new Vector3(2f, 2f, 2f),
            new Vector3(0, -0.64f, 0f),
            "feline",
            "tiger"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/unicorn/Models/unicorn",
            new Vector3(0, -180, 0),
            new Vector3(1.8f, 1.8f, 1.8f),
            new Vector3(0, -0.6f, 0f),
            "horse",
            "unicorn"
        ),
        new DynamicRelations.DynamicRelationWorldObject(
            "AssetBundle/Experiences/Models/wolf/Models/wolf",
            new Vector3(0, -180, 0),
            new Vector3(1.6f, 1.6f, 1.6f),
            new Vector3(0, -0.65f, 0f),
            "dog",
            "wolf"
        )
    };

    /// <summary>
    /// One entry per level; levelsComplexity and paddingByLevel each hold this many entries.
    /// </summary>
    public static int levels = 6;
	/// <summary>
	/// Pairs per level, filled by InitOptions with sizes 2, 2, 3, 3, 4 and 4.
	/// </summary>
	DynamicRelations.RelationPair[][] optionsByLevel = new DynamicRelations.RelationPair[levels][];

	/// <summary>
	/// Four values per level, read by CreateNewDynamic as the rotation, color, silhouette and blur
	/// percentages; levels come in pairs, with levels 0–1 all zero and later pairs higher.
	/// </summary>
	DynamicRelations.DynamicRelationComplexity[] levelsComplexity = new DynamicRelations.DynamicRelationComplexity[]
{
        new DynamicRelations.DynamicRelationComplexity(0, 0, 0, 0),
        new DynamicRelations.DynamicRelationComplexity(0, 0, 0, 0),

        new DynamicRelations.DynamicRelationComplexity(40, 40, 0, 0),
        new DynamicRelations.DynamicRelationComplexity(40, 40, 0, 0),

        new DynamicRelations.DynamicRelationComplexity(80, 60, 40, 40),
        new DynamicRelations.DynamicRelationComplexity(80, 60, 40, 40),
    };

    /// <summary>
    /// Top and bottom padding per level, passed to StartDynamic; both values shrink with each pair
    /// of levels.
    /// </summary>
    DynamicRelations.VerticalPadding[] paddingByLevel = new DynamicRelations.VerticalPadding[]
    {
        new DynamicRelations.VerticalPadding(0.425f, 0.325f),
        new DynamicRelations.VerticalPadding(0.425f, 0.325f),

        new DynamicRelations.VerticalPadding(0.325f, 0.2f),
        new DynamicRelations.VerticalPadding(0.325f, 0.2f),

        new DynamicRelations.VerticalPadding(0.275f, 0.15f),
        new DynamicRelations.VerticalPadding(0.275f, 0.15f)
    };

    /// <summary>
    /// Pairs for the level being played, set by SetNewOption.
    /// </summary>
    public static DynamicRelations.RelationPair[] currentOption;
    [Header("DYNAMIC")]
    public DynamicRelations.DynamicRelation dynamicRelation;
    [Header("AUDIO")]
    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;
    public AudioSource successAudioSource;
    public AudioClip wrongClip;

    [Header("World")]
	public int difficult = 0;
	/// <summary>
	/// Reset to false at each new option.
	/// </summary>
	public static bool readyWrong;
    IEnumerator helpMeRecognizeSimilarSound;

    #endregion

    #region 2D Mode: Elements
    #endregion

    #region Blur Effect

    [Header("Blur Effect")]
    public Shader blurShader;

    public GameObject cameraBlurPostEffect;
    public GameObject blurPrefab;
    public Transform container3DObjs;
    /// <summary>
    /// Blur quads created for objects on the blur camera's layer; they are destroyed and rebuilt
    /// for each level.
    /// </summary>
    List<GameObject> blurredQuads = new List<GameObject>();

    #endregion

    VFS vfs;

    /// <summary>
    /// Blur camera setup runs here, before Start switches the blur camera off again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        AddSecondCameraIfSupportBlur();
        ViewManager.instance.bannerCompanion.SetBannerBlue();
    }

    /// <summary>
    /// InitOptions must run before SetInfo so that CountTotalOptions sums filled levels: 2 + 2 + 3
    /// + 3 + 4 + 4 = 18 steps.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        vfs = new VFS();
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang.ToString() + "/");
            vfs.AddLocation("/");
        }
		else
        {
            vfs.AddLocation("AssetBundle/PK3_MLV_ROS/");
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString() + "/");
        }

		cameraBlurPostEffect.SetActive(false);
        InitOptions();
        ActivityManager.instance.bar.SetInfo(CountTotalOptions());

        ActivityManager.instance.LoadInfoIntelligenceSimulate("PK3_MLV_ROS");
        ActivityManager.instance.InitAttemps("PK3_MLV_ROS");

        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetBannerBlue();
        SetupDynamic();

        dynamicRelation.handHint = handHint;
        PrepareInstructions();
		ActivityManager.instance.PrepareCongratsCompanion();
        ActivityManager.instance.PlayTimer();

        StartCoroutine(PlayIntro());
    }

    /// <summary>
    /// Walks the object pool with the cursor aux and calls DisorderOptions whenever aux reaches the
    /// end; aux starts at the end, so the first draw reorders the pool. Objects already in the
    /// current level are skipped, so a level's objects differ from one another, though one object
    /// can recur across levels. With at most 4 per level and 9 in the pool, the skip loop always
    /// finds a free object.
    /// </summary>
    void InitOptions()
    {
        var aux = options.Length;

        optionsByLevel[0] = new DynamicRelations.RelationPair[2];
        optionsByLevel[1] = new DynamicRelations.RelationPair[2];
        optionsByLevel[2] = new DynamicRelations.RelationPair[3];
        optionsByLevel[3] = new DynamicRelations.RelationPair[3];
        optionsByLevel[4] = new DynamicRelations.RelationPair[4];
        optionsByLevel[5] = new DynamicRelations.RelationPair[4];

        List<DynamicRelations.DynamicRelationWorldObject> cols = new List<DynamicRelations.DynamicRelationWorldObject>();
        for (int i = 0; i < optionsByLevel.Length; i++)
        {
            cols.Clear();
            for (int j = 0; j < optionsByLevel[i].Length; j++)
            {
                if (aux == options.Length)
                {
                    ActivityManager.DisorderOptions(options);
                    aux = 0;
                }
                while (cols.Contains(options[aux]))
                {
                    aux++;
                    if (aux == options.Length)
                    {
                        ActivityManager.DisorderOptions(options);
                        aux = 0;
                    }
                }
                cols.Add(options[aux]);
                // The card is chosen by level index: below 4 it is UAC_EESL, otherwise UAC_EESA.
                optionsByLevel[i][j] = new DynamicRelations.RelationPair(options[aux++], i < 4 ? cards.UAC_EESL.ToString() : cards.UAC_EESA.ToString());
            }
        }
    }

    /// <summary>
    /// Wires the relation callbacks once and builds blur quads for the objects currently in the
    /// scene.
    /// </summary>
    void SetupDynamic()
    {
        cameraBlurPostEffect.SetActive(false);

        dynamicRelation.onConnected = () =>
        {
            ActivityManager.instance.bar.Increase();

            PlaySuccessSound();

            // All pairs of a level carry the same card ID from InitOptions, so relations[0] gives
            // the card for any connection.
            string relationID = dynamicRelation.relations[0].achievementCardID;
            Debug.Log(" - CORRECT - RELATION CONNECTED " + relationID);

            ActivityManager.instance.SetOptionInCard(true, relationID, GetNameOptionByAC(relationID), false);
            ActivityManager.instance.AddAttempt(relationID, GetNameOptionByAC(relationID), true);
        };


        // Connecting every pair of a level moves on to the next level.
        dynamicRelation.onCompleted = () =>
        {
            level++;
            NextOption();
        };

        dynamicRelation.onError = () =>
        {
            string relationID = dynamicRelation.relations[0].achievementCardID;
            Debug.Log(" - INCORRECT - RELATION CONNECTED " + relationID);
            
            ActivityManager.instance.SetOptionInCard(false, relationID, GetNameOptionByAC(relationID), false);
            ActivityManager.instance.AddAttempt(relationID, GetNameOptionByAC(relationID), false);

            PlayWrongSound();
        };

		foreach (var bq in blurredQuads)
			Destroy(bq);

        // For each container child whose first child sits on the blur camera's layer, the camera
        // is switched on and a blur quad is parented to that first child at local z = 1.
        foreach (Transform con3D in container3DObjs)
        {
            Debug.Log("LAYER " + con3D.GetChild(0).gameObject.layer.ToString() + " = " + cameraBlurPostEffect.layer);

            if (con3D.GetChild(0).gameObject.layer == cameraBlurPostEffect.layer)
            {
                cameraBlurPostEffect.SetActive(true);

                GameObject blurredQuad = Instantiate(blurPrefab, con3D.GetChild(0));

                blurredQuad.transform.localPosition = new Vector3(0, 0, 1);
                blurredQuad.transform.localScale = Vector3.one;
                blurredQuads.Add(blurredQuad);
            }
        }
    }

    /// <summary>
    /// Returns null for any ID other than the two cards.
    /// </summary>
    string GetNameOptionByAC(string id)
    {
        if (id == cards.UAC_EESA.ToString())
        {
            return namesSimilarity.BY_ABSTRACTION.ToString();
        }

        if (id == cards.UAC_EESL.ToString())
        {
            return namesSimilarity.BY_LITERALITY.ToString();
        }

        return null;
    }

    void PlaySuccessSound()
    {
		StartCoroutine(PlaySuccessAndCongrats());
    }

	/// <summary>
	/// The congratulation starts 0.5 s after the success sound.
	/// </summary>
	IEnumerator PlaySuccessAndCongrats()
	{
		successAudioSource.Play();

		yield return new WaitForSeconds(0.5f);

		PlayCongratsSound();
	}

    void PlayWrongSound()
    {        
        audioSource.clip = wrongClip;
        audioSource.Play();
    }

    /// <summary>
    /// Sum of pairs over all levels, which is 18 with the sizes set in InitOptions.
    /// </summary>
    int CountTotalOptions()
    {
        int aux = 0;
        foreach (var option in optionsByLevel)
        {
            aux += option.Length;   
        }
        return aux;
    }

    /// <summary>
    /// After the last level's onCompleted, level is 6, past the end of optionsByLevel, so the table
    /// is read only while the bar reports unfinished; the second check then routes to the finish
    /// view.
    /// </summary>
    public void SetNewOption()
    {
        Debug.ClearDeveloperConsole();

        if (!ActivityManager.instance.bar.Finish())
        {
            Debug.Log("Level at instance: " + level);

            currentOption = optionsByLevel[level];
            readyWrong = false;
            StartCoroutine(PlayHelpMeConnectSimilar());
        }

        if (ActivityManager.instance.bar.Finish())
		{
			StartCoroutine(ShowFinishView());
			
		}
		else
        {
            Debug.Log("CONTINUE");
        }        
    }

    /// <summary>
    /// Clears the last relation and waits 2 s before showing the finish view.
    /// </summary>
    IEnumerator ShowFinishView()
    {

        Debug.Log("FINISH ACTIVITY");


        dynamicRelation.CleanDynamic();
        yield return new WaitForSeconds(2f);
        ActivityManager.instance.DisplayFinishView();
    }

    void PrepareInstructions()
    {
        instructionsCompanion = new List<AudioClip>();

        var clip = vfs.Get<AudioClip>("companion_intro_help_me_recognize_similar");
        instructionsCompanion.Add(clip);

        clip = vfs.Get<AudioClip>("companion_connect_points_similar");
        instructionsCompanion.Add(clip);
    }

    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
    }    

    IEnumerator PlayIntro()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(instructionsCompanion[0].name));
        ViewManager.instance.bannerCompanion.ShowMessage(0);

        // Waits for the intro clip plus 2 s before the first level.
        yield return new WaitForSeconds(instructionsCompanion[0].length + 2f);
        SetNewOption();
    }

    public void SetTextIntruction()
    {
        var instructionText = DataManager.instance.GetTextActivities(instructionsCompanion[1].name);

        ViewManager.instance.bannerCompanion.SetDobleLineSize(instructionText);
        ViewManager.instance.bannerCompanion.ShowMessage(0);
    }

    /// <summary>
    /// If a previous relation exists, waits 2 s, clears it, then waits 1 s; it then speaks the
    /// connect instruction and builds the new relation a third of the way into the clip.
    /// </summary>
    IEnumerator PlayHelpMeConnectSimilar()
    {
        if (dynamicRelation.relations != null && dynamicRelation.relations.Length > 0)
        {
            yield return new WaitForSeconds(2f);
            dynamicRelation.CleanDynamic();
            yield return new WaitForSeconds(1f);
        }

        SetTextIntruction();
        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();

        yield return new WaitForSeconds(instructionsCompanion[1].length/3);
        cameraBlurPostEffect.SetActive(false);

        CreateNewDynamic();

        // The drag hint appears only on levels 0 and 1, and only if it has not been shown yet.
        if (!handHint.showed & (level == 0 || level == 1))
            StartCoroutine(handHint.ShowHandHintDrag(1));

        // Old quads are removed; after 1 s, new quads are parented to each container whose first
        // child is on the blur camera's layer, placed at that child's x and y with z = -1 and
        // scaled 3 × 2.
        foreach (var bq in blurredQuads)
            Destroy(bq);

		yield return new WaitForSeconds(1f);
        foreach (Transform con3D in container3DObjs)
        {
            if ( con3D.GetChild(0).gameObject.layer == cameraBlurPostEffect.layer)
            {
                cameraBlurPostEffect.SetActive(true);
                GameObject blurredQuad = Instantiate(blurPrefab, con3D);

                blurredQuad.transform.position = new Vector3(con3D.GetChild(0).position.x, con3D.GetChild(0).position.y, -1);
                blurredQuad.transform.rotation = Quaternion.Euler(0, 0, 0);
                blurredQuad.transform.localScale = new Vector3(3, 2, 1);
                blurredQuads.Add(blurredQuad);
            }
            
        }
    }

	/// <summary>
	/// The level indexes the complexity and padding tables; SetNewOption must already have set
	/// currentOption.
	/// </summary>
	private void CreateNewDynamic()
	{
		var rotationPercentage = levelsComplexity[level].rotationPercentage;
        var colorPercentage = levelsComplexity[level].colorPercentage;
        var silhouettePercentage = levelsComplexity[level].silhouettePercentage;
        var blurPercentage = levelsComplexity[level].blurPercentage;

        var topPadding = paddingByLevel[level].topPadding;
        var bottomPadding = paddingByLevel[level].bottomPadding;

        dynamicRelation.StartDynamic(currentOption, rotationPercentage, colorPercentage, silhouettePercentage, blurPercentage, topPadding, bottomPadding);
	}

    public void NextOption()
	{
		SetNewOption();		
	}

    /// <summary>
    /// Only when the shader is supported does this enable the blur camera and clear the
    /// "CamEffects" bit from the main camera's culling mask; for example, if that layer is 8, the
    /// mask is ANDed with ~256.
    /// </summary>
    void AddSecondCameraIfSupportBlur()
    {
        if (blurShader != null && blurShader.isSupported)
        {
            cameraBlurPostEffect.SetActive(true);
            
            //Hide quad from first camera
            Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("CamEffects"));
        }
    }
}

/// <summary>
/// Holds a plate transform and a PK4_MLN_DFK.Option reference; its Start and Update methods are
/// empty.
/// </summary>
public class Ingredient : MonoBehaviour
{
    internal Transform plate;
	internal PK4_MLN_DFK.Option option;

	void Start()
    {
    }

    void Update()
    {
    }

}
