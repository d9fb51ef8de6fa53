/*
 * Spawns star particles cloned from a template and animates them moving outward with fading
 * trails. Start swaps the template's star sprite through ABManager when it exists, so later clones
 * inherit it. Emit replaces any earlier burst. Each clone gets a random z rotation, a reset image
 * container and a random color, and its parts are cached in parallel arrays indexed by particle.
 * Update eases a shared speed curve toward 1, moves each container down its rotated axis,
 * stretches the trail after it and fades the trail over trailDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarParticlesGenerator : MonoBehaviour {
    public GameObject particleModel;
    private Image starImage;

    private GameObject[] particleInstances;
    private RectTransform[] imageContainerTransforms;
    private Transform[] imageTransforms;
    private RectTransform[] trailImageTransforms;
    private Image[] trailImages;

    /// <summary>
    /// trailFix pads the trail's lower edge. trailDuration is the seconds the trail alpha takes to
    /// fall from trailMaxAlpha to 0.
    /// </summary>
    float trailFix = 10;
    float trailDuration = 2;
    float trailMaxAlpha = 0.5f;

    public int emission;
    public Color[] colors;
    public float speed;
    public float startingScale;
    public float endingScale;
    public float startingRotationSpeed;
    public float endingRotationSpeed;
    /// <summary>
    /// Emit resets both interpolator and curve to startingInterpolation. curve scales each frame's
    /// movement.
    /// </summary>
    float interpolator;
    float curve;
    float trailRemaining;
    public float startingInterpolation;

    private void Start() {
        // The template must contain the child path Image Container/Image, or the lookup fails
        // here.
        starImage = particleModel.transform.Find("Image Container/Image").GetComponent<Image>();
        if(ABManager.GetInstance() != null) {
            starImage.sprite = ABManager.GetInstance().GetSprite("sprites/shapes/filled","activity_kin_template_shape_star_fill");
        }
    }

    private void Update() {
        if(imageContainerTransforms != null) {
            if(interpolator < 1) {
                // interpolator rises by 0.5 per second, and once it reaches 1 the Lerp returns 1.
                // Because each Lerp also starts from the previous curve, curve nears 1 sooner than
                // interpolator does.
                interpolator += (Time.deltaTime / 2f);
                curve = Mathf.Lerp(curve, 1, interpolator);
            } else {
                curve = 1;
            }

            trailRemaining -= Time.deltaTime;

            for(int i = 0; i < imageContainerTransforms.Length; i++) {
                // Translating image wrapper
                imageContainerTransforms[i].Translate(Vector2.down * speed * curve);

                // Changing trail offset
                trailImageTransforms[i].offsetMin = new Vector2(0, imageContainerTransforms[i].localPosition.y + trailFix);
                imageTransforms[i].Rotate(Vector3.forward * startingRotationSpeed * Time.deltaTime);

                // With trailDuration 2 and trailMaxAlpha 0.5, alpha is 0.25 one second after Emit
                // and 0 after two seconds.
                trailImages[i].color = new Vector4(1, 1, 1, trailMaxAlpha * (trailRemaining / trailDuration));
            }
        }
    }

    public void Emit() {
        DestroyPreviousParticles();
        CreateParticles();
    }

    void DestroyPreviousParticles() {
        if(particleInstances != null) {
            foreach(GameObject instance in particleInstances) {
                Destroy(instance);
            }
        }

        particleInstances = null;
        imageContainerTransforms = null;
        imageTransforms = null;
        trailImageTransforms = null;
        trailImages = null;
    }

    void CreateParticles() {
        particleInstances = new GameObject[emission];
        imageContainerTransforms = new RectTransform[emission];
        imageTransforms = new Transform[emission];
        trailImageTransforms = new RectTransform[emission];
        trailImages = new Image[emission];

        for(int i = 0; i < emission; i++) {
            particleInstances[i] = Instantiate(particleModel, transform);
            // Rotating the clone root turns the container's local down axis, giving each star its
            // own direction.
            particleInstances[i].transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
            particleInstances[i].SetActive(true);

            imageContainerTransforms[i] = particleInstances[i].transform.Find("Image Container") as RectTransform;
            imageContainerTransforms[i].localPosition = Vector2.zero;
            imageTransforms[i] = imageContainerTransforms[i].Find("Image");
            imageTransforms[i].GetComponent<Image>().color = colors[Random.Range(0, colors.Length)];

            trailImageTransforms[i] = particleInstances[i].transform.Find("Trail") as RectTransform;
            trailImages[i] = trailImageTransforms[i].GetComponent<Image>();
        }

        interpolator = curve = startingInterpolation;
        trailRemaining = trailDuration;
    }
}
