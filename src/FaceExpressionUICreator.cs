/*
 * Builds one randomized face-expression tile and plays its emotion sound when it is clicked. Start
 * picks an asset source: asset bundles with a language-specific folder when an ABManager instance
 * exists, otherwise fixed local paths. It then loads the star sprite and hair prefabs and
 * randomizes the shape, colour, hair, animation start and horizontal facing. The SetShape
 * coroutine stores the shape and, for the circle and star cases, finishes before SetColor runs, so
 * SetColor already sees the chosen shape and the star Image. The clip is named after the
 * lowercased faceId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.EventSystems;

public class FaceExpressionUICreator : MonoBehaviour, IPointerClickHandler
{

    /// <summary>
    /// Nine colours; SetColor picks one uniformly at random for the face background.
    /// </summary>
    [HideInInspector] public Color[] colors = new Color[]{
        new Color (Color.red.r, 0.654902f, 0.654902f, 1), //RedPastel
        new Color (1f, 0.8196079f, 0.1803922f, 1), //Yellow
        new Color (1, 0.372549f, 0.372549f, 1), //Red
        new Color (0.2980392f, 0.5686275f, 1, 1), //Blue
        new Color (1, 0.427451f, 0.9764706f, 1), //Pink
        new Color (1, 0.6666667f, 0.2745098f, 1), //Orange
        new Color (0.4862745f, 0.682353f, 1, 1), //BlueLight
        new Color (0.08627451f, 0.8f, 0.5647059f, 1), //Green
        new Color (1f, 0.3764706f, 0.6f, 1) //Pink2

    };

    public FaceExpression faceId;
    /// <summary>
    /// Hair prefab index used for star faces and as SetHair's starting value.
    /// </summary>
    private static int HAIR_SHORT = 3;

    private GameObject[] hairModels = new GameObject[3];
    public Animator animator;

    public RectTransform hairContainer;
    public GameObject starShapeContainer;
    public RectTransform facePartsContainer;
    public GameObject[] starShapePartsToRemove;

    private Sprite starShape;

    private ProceduralImage proceduralImage;
    private Image image;
    private int shape;
    private AudioClip emotionClip;

    VFS vfs;

    private void Awake()
    {
        proceduralImage = GetComponent<ProceduralImage>();
    }

    private void Start()
    {
        vfs = new VFS();
        // With asset bundles, the language folder is added before the root location, e.g. "/" +
        // lang + "/" followed by "/".
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;

            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
        {
            vfs.AddLocation("AssetBundle/Shapes/Images Filled/");
            vfs.AddLocation("AssetBundle/Emotions/");
            vfs.AddLocation("AssetBundle/UI/Emotions Face Parts/Sounds/" + DataManager.lang + "/");
        }


        starShape = vfs.Get<Sprite>("activity_kin_template_shape_star_fill");

        hairModels[0] = vfs.Get<GameObject>("Prefabs/hair_1");
       
        hairModels[1] = vfs.Get<GameObject>("Prefabs/hair_2");
        hairModels[2] = vfs.Get<GameObject>("Prefabs/hair_3");

        StartCoroutine(SetShape());
        SetColor();
        StartCoroutine(SetAnimation());
        SetViewDirection();
        SetEmotionClip();

    }

   

    /// <summary>
    /// Shape 0 waits for a FreeModifier before calling SetHair, so its hair can appear a frame or
    /// more after Start returns.
    /// </summary>
    IEnumerator SetShape()
    {
        // The int overload excludes the maximum, so shape is 0, 1 or 2.
        shape = Random.Range(0, 3); //0 -> rectangular; 1 -> circle; 2 -> star
        Debug.Log("Shape: " + shape);
        switch (shape)
        {
            case 0:
                proceduralImage.enabled = true;
                proceduralImage.ModifierType = typeof(FreeModifier);
                // Polls each frame until a FreeModifier is present on this object, and only then
                // enables the responsive border.
                yield return new WaitWhile(() => GetComponent<FreeModifier>() == null);
                GetComponent<ProceduralImageResponsiveBorder>().enabled = true;
                break;
            case 1:
                proceduralImage.enabled = true;
                proceduralImage.ModifierType = typeof(RoundModifier);
                // The circle insets face parts to 5%–95% of the parent and lifts the hair band by
                // a tenth of the height; zeroed offsets let the anchors alone set the size.
                facePartsContainer.anchorMin = Vector2.one * 0.05f;
                facePartsContainer.anchorMax = Vector2.one * 0.95f;
                facePartsContainer.offsetMin = facePartsContainer.offsetMax = Vector2.zero;
                hairContainer.anchorMax = new Vector2(1, 1.1f);
                hairContainer.anchorMin = new Vector2(0, 0.1f);
                hairContainer.offsetMin = hairContainer.offsetMax = Vector2.zero;
                foreach (GameObject i in starShapePartsToRemove)
                {
                    i.SetActive(false);
                }
                break;
            case 2:
                starShapeContainer.SetActive(true);
                image = starShapeContainer.GetComponent<Image>();
                image.sprite = starShape;

                foreach (GameObject i in starShapePartsToRemove)
                {
                    i.SetActive(false);
                }
                // Angry star faces get a taller hair band (0.8 to 2.25 of the height) and face
                // parts squeezed into 10%–90% wide by 10%–70% high.
                if (faceId.Equals(FaceExpression.ANGRY))
                {
                    hairContainer.anchorMin = new Vector2(0, 0.8f);
                    hairContainer.anchorMax = new Vector2(1, 2.25f);
                    hairContainer.offsetMin = hairContainer.offsetMax = Vector2.zero;
                    facePartsContainer.anchorMin = new Vector2(0.1f, 0.1f);
                    facePartsContainer.anchorMax = new Vector2(0.9f, 0.7f);
                    facePartsContainer.offsetMin = facePartsContainer.offsetMax = Vector2.zero;
                }
                else
                {
                    hairContainer.anchorMax = new Vector2(1, 1.15f);
                    hairContainer.anchorMin = new Vector2(0, 0.15f);
                    hairContainer.offsetMin = hairContainer.offsetMax = Vector2.zero;
                }

                break;
        }
        SetHair();
    }
    private void SetHair()
    {
        int hairIdx = HAIR_SHORT;
        switch (shape)
        {
            // With three hair models this gives Random.Range(1, 4), so index 1, 2 or 3.
            case 0: //FreeForm

                hairIdx = Random.Range(1, hairModels.Length+1);
                break;
            case 1:
                // Circles get only hair 1 or 2.
                hairIdx = Random.Range(1, 3);
                break;
            case 2: //Star
                hairIdx = HAIR_SHORT;
                break;

        }

        // Values 21 to 99 pass, so hair appears in about 79 of 100 cases.
        if (Random.Range(0, 100) > 20)
        {
            // Loads the prefab by name as "Prefabs/hair_" plus the index, e.g. hair_3 for a star.
            var hairModel = Instantiate(vfs.Get<GameObject>("Prefabs/hair_"+hairIdx), hairContainer);
            // A free-form face with hair_2 gets minimum borders of 20 on the first two components.
            if(hairIdx ==2 && shape == 0)
            {
                gameObject.GetComponent<ProceduralImageResponsiveBorder>().SetMinimunBorders(new Vector4(20, 20, 0, 0));
            }
        }
    }
    private void SetColor()
    {
        if (shape != 2)
        {
            // The same random colour is copied to every part in starShapePartsToRemove so they
            // match the background.
            proceduralImage.color = colors[Random.Range(0, this.colors.Length)];
            foreach (GameObject i in starShapePartsToRemove)
            {
                i.GetComponent<ProceduralImage>().color = proceduralImage.color;
            }
        }

        else
        {
            // Star faces colour the star Image assigned in SetShape.
            image.color = colors[Random.Range(0, this.colors.Length)];
        }
    }

    private IEnumerator SetAnimation()
    {
        // A random 0–1 second delay before the trigger staggers several faces, e.g. ANGRY fires
        // trigger "angry".
        yield return new WaitForSeconds(Random.Range(0, 1.0f));
        animator.SetTrigger(faceId.ToString().ToLower());
    } 

    private void SetViewDirection()
    {
        // A random value above 0.5 keeps the normal x scale; otherwise x becomes -1 and the face
        // is mirrored.
        transform.localScale = new Vector2(Random.Range(0, 1.0f) > 0.5f? 1:-1, 1);
    }

    private void SetEmotionClip()
    {
        emotionClip = vfs.Get<AudioClip>(faceId.ToString().ToLower());
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // Plays the clip loaded in SetEmotionClip through the shared AudioManager.
        AudioManager.instance.PlayClip(emotionClip);
        

    }
}
