/*
 * Runs one scene environment for a question. When its GameObject first becomes active, it loads a
 * sky subject, ground and ambient clip, either from Resources or, when ABManager has an instance,
 * from asset bundles. It then fades the sky camera's gradient and dresses the companion in its
 * initial items. After a correct answer, SetCorrectAnswerEnvironment shows a glow, swaps in the
 * correct suit, sets an animation and instantiates extra items under named scene parents.
 * CleanEnvironment gives the sky subject a retire trigger, destroys the ground, drifts the
 * particles away, stops the audio and fades back to the gradient cached in Awake, which must
 * therefore run first.
 */
using Talteto;
using System.Collections;
using UnityEngine;

public class EnvironmentCorrectSuit : MonoBehaviour
{
    #region COMPONENTS

    public Transform skyTransform;

    public Transform groundTransform;

    public ParticleSystem envParticleSystem;

    public Gradient backgroundGradient;

    public GameObject bgGlow;

    public string[] initSuitItems;

    public string[] correctSuitItems;

    public string companionInitAnimation;

    public string companionCorrectSuitAnimation;

    public ResourceToSceneWithParent[] nameOfItemsInSceneToActivate;

    public string questionClipPath;

    private GameObject skySubject;

    private GameObject groundSubject;

    [Header("Sky")]
    public string skySubjectPrefabPath;
    public string skySubjectPrefab_assetBundleName;

    [Header("Ground")]
    public string groundPrefabPath;
    public string groundPrefab_assetBundleName;

    [Header("BG Sound")]
    public string backgroundAudioClipPath;
    public string backgroundAudioClip_assetBundleName;

    private Camera cam;

    private GradientSkyCamera gradientSkyCamera;

    public AudioSource bgAudioSource;

    public ButtonOptions[] buttonOptions;

    public ButtonOptions correctButtonOption;

    public bool animateTransformation = true;


    #region COMPANION COMPONENTS
    
    public GameObject companion;
    
    AvatarProfile avatarProfile;
    
    AvatarAccessories avatarAccessories;

    CompanionBehavior companionBehavior;

    #endregion

    #endregion

    private void Awake()
    {
        // Needs a main camera carrying a GradientSkyCamera, and a companion carrying AvatarProfile
        // and CompanionBehavior. The starting gradient is kept so CleanEnvironment can fade back
        // to it.
        cam = Camera.main;
        gradientSkyCamera = cam.GetComponent<GradientSkyCamera>();
        initCamGradient = gradientSkyCamera.gradient;
        avatarProfile = companion.GetComponent<AvatarProfile>();
        avatarAccessories = avatarProfile.avatarAccessories;
        companionBehavior = companion.GetComponent<CompanionBehavior>();
    }

    private void Start()
    {

        // Without an ABManager instance, assets come from the Resources path fields. With one,
        // bundle and asset names are built from the *_assetBundleName fields. In either branch, an
        // empty string skips that asset.
        if (ABManager.GetInstance()== null)
        {
            if (skySubjectPrefabPath != "")
            {
                GameObject tmpSkySubject = Resources.Load(skySubjectPrefabPath) as GameObject;
                // Placed at skyTransform's position but with the prefab's own rotation. It is kept
                // in skySubject so CleanEnvironment can retire it later.
                skySubject = Instantiate(tmpSkySubject, skyTransform.transform.position, tmpSkySubject.transform.rotation, skyTransform);
            }

            if (groundPrefabPath != "")
            {
                GameObject groundPrefab = Resources.Load(groundPrefabPath) as GameObject;
                // Unlike the sky subject, the ground uses the prefab's authored position rather
                // than the parent's.
                groundSubject = Instantiate(groundPrefab, groundPrefab.transform.position, groundPrefab.transform.rotation, groundTransform);
            }

            if (backgroundAudioClipPath != "")
            {
                AudioClip ac = Resources.Load<AudioClip>(backgroundAudioClipPath);
                bgAudioSource.clip = ac;
                bgAudioSource.Play();
            }
        }
        else{

            if (skySubjectPrefab_assetBundleName != "")
            {
                // Example: a name of rain loads asset context_rain from bundle
                // prefabs/environment/rain.
                GameObject tmpSkySubject = ABManager.GetInstance().GetAsset<GameObject>("prefabs/environment/" + skySubjectPrefab_assetBundleName, "context_" +  skySubjectPrefab_assetBundleName);
                skySubject = Instantiate(tmpSkySubject, skyTransform.transform.position, tmpSkySubject.transform.rotation, skyTransform);
            }

            if (groundPrefab_assetBundleName != "")
            {
                GameObject groundPrefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/environment/" + groundPrefab_assetBundleName, "context_" +  groundPrefab_assetBundleName);
                groundSubject = Instantiate(groundPrefab, groundPrefab.transform.position, groundPrefab.transform.rotation, groundTransform);
            }

            if (backgroundAudioClip_assetBundleName != "")
            {
                // Audio bundles are sounds/ambient/ plus the name, and the asset name is the bare
                // name.
                AudioClip ac = ABManager.GetInstance().GetAsset<AudioClip>("sounds/ambient/" + backgroundAudioClip_assetBundleName, backgroundAudioClip_assetBundleName);
                bgAudioSource.clip = ac;
                bgAudioSource.Play();
            }
        }

        if (backgroundGradient != null)
        {
            StartCoroutine(BackgroundGradientTransition(backgroundGradient));
        }

        if (envParticleSystem != null)
        {
            envParticleSystem.Play();
        }

        companionBehavior.ResetAllTriggers();
        SetCompanionAnimation(companionInitAnimation);
        SetCompanionInitialAccessories();
    }

    /// <summary>
    /// Maps the inspector's animation strings to CompanionBehavior calls. Any other string,
    /// including an empty one, does nothing.
    /// </summary>
    public void SetCompanionAnimation(string companionAnimation)
    {
        switch (companionAnimation)
        {
            case "sad":
                companionBehavior.SetSad();
                break;
            case "sleep":
                companionBehavior.SetSleepy();
                break;
            case "idle":
                companionBehavior.SetIdle();
                break;
            case "with_umbrella":
                companionBehavior.WithUmbrella();
                break;
            case "transformation":
                companionBehavior.AnimateTransform();
                break;
            case "celebrate":
                companionBehavior.Celebrate();
                break;
            case "shaking":
                companionBehavior.SetShaking();
                break;
            default:
                break;
        }
    }

    public void SetCompanionInitialAccessories()
    {
        // Cleared first so only initSuitItems are worn. Each entry is a key into
        // AccessoriesPaths.accessoriesPath rather than a Resources path itself. A prefab that
        // fails to load is skipped.
        avatarAccessories.RemoveAllItems();

        foreach (string path in initSuitItems)
        {
            GameObject accessoryOrSuitToWear = Resources.Load<GameObject>(AccessoriesPaths.accessoriesPath[path]);
            if (accessoryOrSuitToWear != null)
            {
                avatarAccessories.WearItem(accessoryOrSuitToWear);
            }
        }
    }

    /// <summary>
    /// Called by the activity's correct-answer listener. SetCompanionSuit may request the
    /// transformation animation first, so companionCorrectSuitAnimation is the last animation set.
    /// </summary>
    public void SetCorrectAnswerEnvironment()
    {
        bgGlow.SetActive(true);
        SetCompanionSuit();
        SetCompanionAnimation(companionCorrectSuitAnimation);
        ActivateItemsOnSceneByName();
    }

    public void SetCompanionSuit()
    {
        // Loads the same way as SetCompanionInitialAccessories, but from correctSuitItems. The
        // transformation is requested after the old items are removed and before the new ones are
        // worn.
        avatarAccessories.RemoveAllItems();

        if (animateTransformation)
        {
            SetCompanionAnimation("transformation");
        }

        foreach (string path in correctSuitItems)
        {
            GameObject accessoryOrSuitToWear = Resources.Load<GameObject>(AccessoriesPaths.accessoriesPath[path]);
            if (accessoryOrSuitToWear != null)
            {
                avatarAccessories.WearItem(accessoryOrSuitToWear);
            }
        }
    }

    public void ActivateItemsOnSceneByName()
    {
        Debug.Log("Activating items on scene");
        foreach (ResourceToSceneWithParent itemAndParentName in nameOfItemsInSceneToActivate)
        {
            Debug.Log("resource: " + itemAndParentName.resourcePath);
            // GameObject.Find matches by name among active objects. An entry whose parent isn't
            // found is skipped without loading anything.
            GameObject parent = GameObject.Find(itemAndParentName.parentNameOnScene);

            if (parent != null)
            {
                Debug.Log("parent found");
                GameObject itemToActivate = null;
                
                // resourcePath is used only without ABManager. Otherwise the entry's
                // assetBundleName and assetName are passed as given.
                if (ABManager.GetInstance() == null)
                {
                    itemToActivate = Resources.Load<GameObject>(itemAndParentName.resourcePath); 
                }
                else
                {
                    itemToActivate = ABManager.GetInstance().GetAsset<GameObject>(itemAndParentName.assetBundleName, itemAndParentName.assetName); 
                }
                
                // Created at the origin, then given the prefab's local position. The item
                // therefore sits at the prefab's authored offset under the parent; for example, a
                // prefab at (0, 2, 0) ends at local (0, 2, 0).
                var instancedObj = Instantiate(itemToActivate, Vector3.zero, itemToActivate.transform.rotation, parent.transform);

                instancedObj.transform.localPosition = itemToActivate.transform.localPosition;
            }
        }
    }

    public void CleanEnvironment()
    {
        // The sky subject is not destroyed. If it has an Animator, it gets the retire trigger and
        // is left to that animation.
        if (skySubject != null)
        {
            var subjectAnimator = skySubject.GetComponent<Animator>();
            if (subjectAnimator)
            {
                subjectAnimator.SetTrigger("retire");
            }
        }

        if (groundSubject)
            Destroy(groundSubject);

        if (envParticleSystem != null)
        {
            StartCoroutine(RemoveParticles());
        }

        bgAudioSource.Stop();
        bgGlow.SetActive(false);

        StartCoroutine(BackgroundGradientTransition(initCamGradient));
    }

    /// <summary>
    /// Emission stops, then the system slides 4 units left or right: a Random.Range value in [0, 1]
    /// above 0.5 means right. interpolator grows by deltaTime / 5, so the slide lasts about five
    /// seconds, roughly 300 frames at 60 fps. Because each frame lerps from the current position
    /// with a growing factor, the motion speeds up toward newPos. Destroy then receives the
    /// ParticleSystem component.
    /// </summary>
    IEnumerator RemoveParticles()
    {
        envParticleSystem.Stop();
        var envParticleSystemTransform = envParticleSystem.transform;
        Vector3 newPos = envParticleSystemTransform.position;
        newPos.x = Random.Range(-0.0f, 1.0f) > 0.5f ? newPos.x + 4.0f : newPos.x - 4.0f;
        float interpolator = 0.0f;
        while (interpolator < 1.0f)
        {
            interpolator += Time.deltaTime / 5.0f;
            envParticleSystemTransform.position = Vector3.Lerp(envParticleSystemTransform.position, newPos, interpolator);
            yield return null;
        }

        Destroy(envParticleSystem);
    }


    /// <summary>
    /// Only the first and last colour keys change; middle keys and alpha keys stay as they are.
    /// GradientColorKey is a struct, so the edited copies are stored back into colorKeys. That
    /// array is then assigned to the gradient, and the gradient to the camera component.
    /// </summary>
    IEnumerator BackgroundGradientTransition(Gradient toGradient)
    {
        float interpolator = 0.0f;

        Color toGradientColor1 = toGradient.colorKeys[0].color;
        Color toGradientColor2 = toGradient.colorKeys[toGradient.colorKeys.Length - 1].color;
        int gradientCount = gradientSkyCamera.gradient.colorKeys.Length;
        Gradient gradient = gradientSkyCamera.gradient;
        GradientColorKey[] colorKeys = gradient.colorKeys;
        GradientColorKey topColorKey = colorKeys[0];
        GradientColorKey bottomColorKey = colorKeys[colorKeys.Length - 1];

        while (interpolator < 1.0f)
        {
            // Dividing deltaTime by 4 makes the fade last about four seconds. Color.Lerp clamps
            // its factor, so the frame where interpolator reaches 1 lands exactly on the target
            // colours.
            interpolator += Time.deltaTime / 4.0f;
            
            topColorKey.color = Color.Lerp(topColorKey.color, toGradientColor1, interpolator);
            bottomColorKey.color = Color.Lerp(bottomColorKey.color, toGradientColor2, interpolator);
            colorKeys[0] = topColorKey;
            colorKeys[colorKeys.Length - 1] = bottomColorKey;
            gradient.colorKeys = colorKeys;
            gradientSkyCamera.gradient = gradient;
            
            yield return null;
        }
    }

    /// <summary>
    /// Set in Awake from the camera's gradient; CleanEnvironment fades back to it.
    /// </summary>
    private Gradient initCamGradient;
    private ParticleSystem.Particle[] m_Particles;

}
