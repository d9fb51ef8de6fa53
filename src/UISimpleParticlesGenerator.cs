/*
 * Spawns a burst of UI particles under this transform and drifts them each frame. Emit destroys
 * the previous burst and builds emission new ones, each a randomly rotated parent with a randomly
 * tinted Image child. The four arrays share one index per particle. Update moves every parent
 * along its own rotated diagonal and spins its child, using only the starting speed values.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISimpleParticlesGenerator : MonoBehaviour {
    public Sprite particleSprite;

    /// <summary>
    /// These are parallel arrays indexed by particle, null until the first Emit and then sized to
    /// emission.
    /// </summary>
    private GameObject[] particleInstances;
    private GameObject[] particleChildrenInstances;
    private RectTransform[] particleTransforms;
    private RectTransform[] particleChildrenTransforms;

    public int emission;
    public Color[] colors;
    public float startingSpeed;
    public float endingSpeed;
    public float startingScale;
    public float endingScale;
    public float startingRotationSpeed;
    public float endingRotationSpeed;

    private void Update() {
        if(particleTransforms != null) {
            // Translate works in the parent's local axes, so its random z rotation sets the
            // direction. Vector2.one has length about 1.41, so startingSpeed 100 moves about 141
            // units per second.
            for(int i = 0; i < particleTransforms.Length; i++) {
                particleTransforms[i].Translate(Vector2.one * Time.deltaTime * startingSpeed);
                particleChildrenTransforms[i].Rotate(Vector3.forward * startingRotationSpeed * Time.deltaTime);
            }
        }
    }

    public void Emit() {
        DestroyPreviousParticles();
        CreateParticles();
    }

    /// <summary>
    /// Destroying each parent also removes its child, so only particleInstances needs to be
    /// iterated.
    /// </summary>
    void DestroyPreviousParticles() {
        if(particleInstances != null) {
            foreach(GameObject instance in particleInstances) {
                Destroy(instance);
            }
        }

        particleInstances = null;
        particleTransforms = null;
        particleChildrenInstances = null;
        particleChildrenTransforms = null;
    }

    void CreateParticles() {
        particleInstances = new GameObject[emission];
        particleTransforms = new RectTransform[emission];
        particleChildrenInstances = new GameObject[emission];
        particleChildrenTransforms = new RectTransform[emission];

        for(int i = 0; i < emission; i++) {
            particleInstances[i] = new GameObject("Particle_" + i, typeof(RectTransform));
            particleInstances[i].transform.SetParent(transform);

            particleChildrenInstances[i] = new GameObject("Particle_Child_" + i, typeof(RectTransform));
            particleChildrenInstances[i].transform.SetParent(particleInstances[i].transform);

            var img = particleChildrenInstances[i].AddComponent<Image>();
            img.sprite = particleSprite;
            // colors needs at least one entry. The integer Random.Range excludes its upper bound,
            // so three colors give indices 0 to 2.
            img.color = colors[Random.Range(0, colors.Length)];

            particleTransforms[i] = particleInstances[i].GetComponent<RectTransform>();
            particleTransforms[i].localPosition = Vector2.zero;
            // The integer range gives whole degrees from 0 to 359.
            particleTransforms[i].Rotate(new Vector3(0, 0, Random.Range(0, 360)));

            particleChildrenTransforms[i] = particleChildrenInstances[i].GetComponent<RectTransform>();
            // startingScale is used as the child's width and height in pixels, not as a scale
            // factor.
            particleChildrenTransforms[i].sizeDelta = new Vector2(startingScale, startingScale);
        }
    }
}
