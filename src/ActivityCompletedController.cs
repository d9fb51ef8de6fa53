/*
 * Runs the activity-completed scene. Awake caches the companion components, picks a random sky
 * gradient with its matching ground color, and shrinks the companion to zero. Start registers with
 * ActivityManager, tints the portal base and launches a coroutine chain that grows the companion
 * and then reveals the progress, language, optional passport and stats panels on fixed delays.
 * SetValueCircleBarProgress runs inside that chain and sets showPassportView before the passport
 * step reads it. The chain ends with parallel coroutines for camera zoom, gradient brightening and
 * ground whitening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityCompletedController : MonoBehaviour
{
  
    /// <summary>
    /// A sky gradient and its ground color are picked together, so the sky and the floor always
    /// match.
    /// </summary>
    [System.Serializable]
    public class ActivityCompletedGradient
    {
        public Gradient gradient;
        public Color groundColor;
    }

    public NewActivityLevelCompleted mainScript;

    public GameObject companion;
    public SpriteRenderer ground;
    public GameObject basePortal;

    public Transform radialProgressContainer;
    public Transform languageSet;

    private Transform companionTransform;
    private CompanionBehavior companionBehavior;
    private Animator companionAnimator;
    private Rigidbody companionRigidbody;

    private Transform cameraTransform;
    public float initJumpForce;
    public float scaleUpTimer;
    public float cameraZoomOutTimer;
    public Vector3 cameraZoomOutPosition;
    /// <summary>
    /// Awake picks one entry at random, so the array must hold at least one element.
    /// </summary>
    public ActivityCompletedGradient[] gradients;
    private Talteto.GradientSkyCamera cameraGradient;

    [Header("UI Animators")]
    public Animator progressAnimator;
    public Animator languageAnimator;
    public Animator passportAnimator;
    public Animator statsAnimator;
    public Animator repeatViewAnimator;
    public GameObject whiteBG;

    [Header("UI Coins")]
    public NewUICoinsIndicator coinsIndicator;

    [Header("UI Radial Progress Bar")]
    public NewRadialLevelBar radialLevelBar;



    [Header("Passport Variables")]
    public UIPassportBookActivity uIPassportBookActivity;
    /// <summary>
    /// SetValueCircleBarProgress sets this, and ScaleUpCompanion reads it afterwards to decide
    /// whether the passport step runs.
    /// </summary>
    bool showPassportView;

    int oldStars;
    int obtainedStars;

    /// <summary>
    /// This is the absolute difference between the stars stored before and the stars just earned.
    /// </summary>
    int starsDifference;


    float percentage;
    /// <summary>
    /// HideCompanionPortal saves these, and ShowCompanionPortal restores them, so hiding must
    /// happen before showing.
    /// </summary>
    Vector3 originalPosCompanion, originalPosBasePortal;

    #region play again

    [Header("AUDIO PLAY AGAIN")]
    public AudioSource audioSource;

    public AudioClip playAgainClipES;
    public AudioClip playAgainClipEN;
    public AudioClip playAgainClipAR;
    public AudioClip playAgainClipPT;

	#endregion
	void Awake()
    {
        companionTransform  = companion.transform;
        companionBehavior   = companion.GetComponent<CompanionBehavior>();
        companionAnimator   = companion.GetComponent<Animator>();
        companionRigidbody  = companion.GetComponent<Rigidbody>();
        
        cameraTransform     = Camera.main.transform;
        cameraGradient      = cameraTransform.GetComponent<Talteto.GradientSkyCamera>();

        // Random.Range with int arguments excludes the upper bound, so the index is always between
        // 0 and Length-1.
        int gradientIndex   = Random.Range(0, gradients.Length);

        cameraGradient.gradient     = gradients[gradientIndex].gradient;
        ground.color                = gradients[gradientIndex].groundColor;
        // The companion starts invisible at zero scale until ScaleUpCompanion grows it.
        companionTransform.localScale = Vector3.zero;

        whiteBG.SetActive(false);
    }

    void Start()
    {
        // Registers this controller on the shared ActivityManager so other code can reach it.
        ActivityManager.instance.actCompletedController = this;

        ChangePortalBaseColorByIntelligence();

        StartCoroutine(CompanionCelebrationJump());
    }

    #region Progressbar

    /// <summary>
    /// Picks a progress percentage and pushes it to the radial bar, then compares the earned stars
    /// with those stored in PlayerPrefs to decide whether the passport view is shown. A positive
    /// percentegeCompleteness wins. Otherwise progressActivity is used, and if that is zero the
    /// percentage keeps its previous value, which is 0 on the first call.
    /// </summary>
    public void SetValueCircleBarProgress()
    {
        Debug.LogWarning("<activity> = SetValueCircleBarProgress()");

        // Nuevo metodo de comprobacion

        if (ActivityManager.instance.percentegeCompleteness > 0f)
        {
            Debug.Log("<activity> - In time, set last value from backend.");

            if (ActivityManager.instance.activityData != null)
            {
                percentage = ActivityManager.instance.percentegeCompleteness;
                radialLevelBar.SetValuesByActivityProgress(percentage);
            }
        }
        else
        {
            Debug.Log("<activity> - Not in time, set value from old AC system.");
            if (ActivityManager.instance.activityData != null)
            {
                if (ActivityManager.instance.activityData.progressActivity != 0)
                {
                    percentage = ActivityManager.instance.activityData.progressActivity;
                    radialLevelBar.SetValuesByActivityProgress(percentage);
                }
                else
                {
                    Debug.LogWarning	("<activity> - ActivityManager.instance.activityData.progressActivity == 0");
                }
            }
            else
            {
                Debug.LogError("<activity> - ActivityManager.instance.activityData NULL");
            }
        }

        if(!string.IsNullOrEmpty(ActivityManager.activityToPlay))
        {
            // The key joins the activity name and the child id with a space, so stars are kept per
            // child per activity; GetInt returns 0 when the key is missing.
            string starsPrefsKey = ActivityManager.activityToPlay + " " + ChildrenManager.instance.currentOpenChild.childId.ToString();

            oldStars            = PlayerPrefs.GetInt(starsPrefsKey);
            obtainedStars       = ActivityManager.instance.GetStartsByPercentage(percentage);


            // Example: stored 1 and earned 3 give -2, which becomes 2 after the sign flip below.
            starsDifference = oldStars - obtainedStars;

            if (starsDifference < 0)
            {
                starsDifference *= -1;
            }

            Debug.Log("<passport><activity> newStars: " + starsDifference.ToString() + " oldStars: " + oldStars.ToString() + " for " + ActivityManager.activityToPlay);

            // Any change, even a drop, overwrites the stored stars. Stored 3 and earned 1 give a
            // difference of 2, store 1 and show the passport.
            if (starsDifference >= 1)
            {
                PlayerPrefs.SetInt(starsPrefsKey, obtainedStars);
                showPassportView = true;
            }
            else
            {
                showPassportView = false;
            }
        }
        else
        {
            Debug.LogError("<activity> - ActivityManager.activityToPlay NULL");
        }
    }

    #endregion

    IEnumerator CompanionCelebrationJump()
    {
        yield return new WaitForSeconds(.25f);
        // Scaling starts in its own coroutine, so it runs alongside the jump animation; Celebrate
        // follows one second later.
        StartCoroutine(ScaleUpCompanion());
        companionBehavior.AnimateTransform();
        yield return new WaitForSeconds(1f);
        companionBehavior.Celebrate();
        yield return null;
    }

    IEnumerator ScaleUpCompanion()
    {
        Debug.Log("<activity> - ScaleUpCompanion()");

        companionRigidbody.AddForce(new Vector3(0f, initJumpForce, 0f));
        float interpolator  = 0f;
        // The interpolator grows by deltaTime*timer each frame, so the scale-up lasts
        // 1000/scaleUpTimer seconds; for example, 2000 gives 0.5 s.
        float timer         = scaleUpTimer/1000;
        while (interpolator < 1f)
        {
            interpolator                += Time.deltaTime * timer;
            companionTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, interpolator);
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);

        // Progress and stars are computed 1.5 s after the companion is fully grown, and before the
        // progress panel appears.
        SetValueCircleBarProgress();

        progressAnimator.gameObject.SetActive(true);

        yield return new WaitForSeconds(3f);

        languageAnimator.gameObject.SetActive(true);
        Debug.Log("<activity> - Display language");


        yield return new WaitForSeconds(2f);

        languageAnimator.SetTrigger("minimize");

        yield return new WaitForSeconds(3f);

        // After the minimize animation, the language set is reparented under the radial progress
        // container.
        languageSet.transform.parent = radialProgressContainer;

        // This step runs only when the star count changed, and it adds 5 s before the stats
        // appear.
        if (showPassportView)
        {
            Debug.Log("<passport> - Display PassportView for " + ActivityManager.activityToPlay);
            uIPassportBookActivity.SetIconActivity(ActivityManager.instance.spriteIconActivity);
            uIPassportBookActivity.SetColorCoverByIntelligence(ActivityManager.activityIntelligence);

            passportAnimator.gameObject.SetActive(true);

      
            uIPassportBookActivity.AnimateStars(oldStars, starsDifference);

            yield return new WaitForSeconds(5f);
        }

        progressAnimator.SetTrigger("minimize");
        statsAnimator.gameObject.SetActive(true);

        StartCoroutine(coinsIndicator.SetTextCoinsProgressively(0, ActivityManager.instance.coins.targetAmount, 1));

        // These three coroutines run at the same time and share the cameraZoomOutTimer rate.
        StartCoroutine(CameraZoomOut());
        StartCoroutine(CameraGradientHighlight());
        StartCoroutine(GroundColor());

		if (ActivityManager.instance.haveNewRecord)
        {
            StartCoroutine(mainScript.RunActionHaveRecord());
        }
	}

    public void HideCompanionPortal()
    {
        originalPosCompanion    = companion.transform.position;
        originalPosBasePortal   = basePortal.transform.position;

        // Both objects are moved to a distant fixed point instead of being deactivated, and the
        // portal sits 2 units below the companion.
        companion.transform.position    = new Vector3(1000, 1000, 1000);
        basePortal.transform.position   = new Vector3(1000, 998, 1000);
    }

    public void ShowCompanionPortal()
    {
        companion.transform.position    = originalPosCompanion;
        basePortal.transform.position   = originalPosBasePortal;
    }

    IEnumerator CameraZoomOut()
    {

        float interpolator  = 0f;
        float timer         = cameraZoomOutTimer/1000;
       
        while (interpolator < 1f)
        {
            interpolator            += Time.deltaTime * timer;
            // Each frame lerps from the current position with a growing t, so movement speeds up
            // and reaches the target exactly when the interpolator hits 1.
            cameraTransform.position = Vector3.Lerp(cameraTransform.position, cameraZoomOutPosition, interpolator);
            yield return null;
        }
    }

    IEnumerator CameraGradientHighlight()
    {
        float interpolator  = 0f;
        float timer = cameraZoomOutTimer / 1000;

        //Darker soft logic

        Color toGradientColor1 = cameraGradient.gradient.colorKeys[0].color;
        Color toGradientColor2 = cameraGradient.gradient.colorKeys[1].color;
        Color toGradientColor3 = default(Color);




        // The key colors go through HSV so saturation can drop and value can rise while hue stays
        // the same.
        float c1H, c1S, c1V;
        Color.RGBToHSV(toGradientColor1, out c1H, out c1S, out c1V);

        float c2H, c2S, c2V;
        Color.RGBToHSV(toGradientColor2, out c2H, out c2S, out c2V);

        // The first key changes more, losing 0.325 saturation and gaining 0.25 value, than the
        // second and third, which lose 0.175 and gain 0.15.
        toGradientColor1 = Color.HSVToRGB(c1H, (c1S - 0.325f), (c1V + 0.25f));
        toGradientColor2 = Color.HSVToRGB(c2H, (c2S - 0.175f), (c2V + 0.15f));


        var gradient = cameraGradient.gradient;
        // The colorKeys getter returns an array copy and GradientColorKey is a struct, so the
        // edited keys are written back into the array and the array is assigned back to the
        // gradient on every frame.
        var colorKeys = gradient.colorKeys;
        var colorKey1 = colorKeys[0];
        var colorKey2 = colorKeys[1];
        var colorKey3 = new GradientColorKey();

        // A third key is brightened only when the gradient has more than two keys, and any keys
        // past the third are left unchanged.
        if (cameraGradient.gradient.colorKeys.Length > 2 )
        {
            toGradientColor3 = cameraGradient.gradient.colorKeys[2].color;

            float c3H, c3S, c3V;
            Color.RGBToHSV(toGradientColor3, out c3H, out c3S, out c3V);

            toGradientColor3 = Color.HSVToRGB(c3H, (c3S - 0.175f), (c3V + 0.15f));

            colorKey3 = colorKeys[2];

        }
       



        while (interpolator < 1f)
        {
            interpolator            += Time.deltaTime * timer;

            colorKey1.color = Color.Lerp(colorKey1.color, toGradientColor1, interpolator);
            colorKey2.color = Color.Lerp(colorKey2.color, toGradientColor2, interpolator);

            if (cameraGradient.gradient.colorKeys.Length > 2)
            {
                colorKey3.color = Color.Lerp(colorKey3.color, toGradientColor3, interpolator);

                colorKeys[0] = colorKey1;
                colorKeys[1] = colorKey2;
                colorKeys[2] = colorKey3;

                gradient.colorKeys = colorKeys;

            }
            else
            {

                colorKeys[0] = colorKey1;
                colorKeys[1] = colorKey2;

                gradient.colorKeys = colorKeys;

            }

            // The edited gradient is assigned back through the camera component's property on
            // every frame.
            cameraGradient.gradient = gradient;

            yield return null;
        }
    }

    IEnumerator GroundColor()
    {
        float interpolator  = 0f;
        float timer         = cameraZoomOutTimer/1000;
      
        while (interpolator < 1f)
        {
            interpolator    += Time.deltaTime * timer;
            // The ground eases from its chosen color to white over the same time as the camera
            // zoom.
            ground.color     = Color.Lerp(ground.color, Color.white, interpolator);
            yield return null;
        }
    }

    void ChangePortalBaseColorByIntelligence()
    {
        // Every material on the portal renderer takes the color of the material picked for the
        // current world key.
        Material newIntelligenceMaterial    = ViewManager.instance.GetMaterialIntelligence(DataManager.instance.keyWorld);
        Material[] materials                = basePortal.GetComponent<Renderer>().materials;

        foreach(Material mat in materials)
        {
            mat.color = newIntelligenceMaterial.color;
        }
    }

    /// <summary>
    /// Shows the white background, plays the play-again clip for the current language and opens the
    /// blue companion banner with the repeat text.
    /// </summary>
    public void RepeatOrExitActivityCompanionBanner()
    {
        whiteBG.SetActive(true);
        string textCompanion = DataManager.instance.GetTextCompanion("companion_repeat_activity_another_language");

        // A language outside these four cases leaves the previous clip assigned before Play is
        // called.
        switch (DataManager.lang)
		{
			case DataManager.LANGUAGE.EN:
                    audioSource.clip = playAgainClipEN;
				break;

			case DataManager.LANGUAGE.ES:
                    audioSource.clip = playAgainClipES;
                break;

			case DataManager.LANGUAGE.AR:
                    audioSource.clip = playAgainClipAR;
                break;

			case DataManager.LANGUAGE.PT:
                    audioSource.clip = playAgainClipPT;
                break;
        }

		audioSource.Play();

		ViewManager.instance.bannerCompanion.SetBannerBlue();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(textCompanion);
        ViewManager.instance.bannerCompanion.ShowMessage(0f, false);
    }
}
