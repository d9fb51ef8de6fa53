/*
 * Spawns decorative elements around its position (circles, textured shapes or letters in rotating
 * fonts), each driven by a TracingBackgroundAnimatorElement that reads the tuning fields here
 * every physics step. GoBack shrinks them toward the center over goBackDuration, then shows the
 * explosion object with a sound and calls onGoBackFinishCallback. Later it hides the explosion and
 * calls onExplosionFinishCallback. SetImageShape or SetLetter must be called before Init, which
 * reads the current shape or letter when creating elements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TracingBackgroundAnimator : MonoBehaviour
{
    public float maxScale = 3f;
    /// <summary>
    /// range and minDistance bound each element's random distance from the center; velocityFactor
    /// scales orbit speed and dampingFactor the per-step smoothing.
    /// </summary>
    public float range = 3f;
    public float maxVelocity = .1f;
    public float velocityFactor = .1f;
    public float dampingFactor = .1f;
    public float scaleVelocity = .1f;
    public float scaleIncrease = 2f;
    public float minDistance = 1f;
    public float randomForce = .1f;
    public Vector2 randomForceTimeRange = new Vector2(.1f, .4f);
    public float goBackDuration = 1f;
    public float explosionTime = 3f;
    public enum TYPE { Numbers, Shapes, Letters }
    [Tooltip("The prefab for cirlce")]
    public GameObject circlePrefab;
    [Tooltip("The prefab for shapes")]
    public GameObject imagePrefab;
    [Tooltip("The prefab for letters")]
    public GameObject letterPrefab;
    [Tooltip("The 3 fotns to use for letter backgroud")]
    public Font[] fonts;
    [Tooltip("The type of prefab to create in backgroud")]
    public TYPE typeObject;
    TracingBackgroundAnimatorElement[] instances;
    public float initRadius, initVar;
    /// <summary>
    /// Read by every element each physics step; while true they stop orbiting and pulsing and
    /// follow the collapse.
    /// </summary>
    public bool goBack = false;
    /// <summary>
    /// Remaining go-back time in seconds; 0 means no collapse is running.
    /// </summary>
    float gt = 0;
    public GameObject explosion;
    public AudioSource audioExplosion;
    char currentLetter;
    Texture2D currentShape;
    public System.Action onGoBackFinishCallback;
    public System.Action onExplosionFinishCallback;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame passes the remaining fraction gt / goBackDuration, falling from 1 to 0, to
        // every element; the final frame clamps gt first, so elements end at exactly 0.
        if (gt > 0)
        {
            gt -= Time.deltaTime;
            if (gt <= 0)
            {
                gt = 0;
                explosion.SetActive(true);
                audioExplosion.Play();
                if (onGoBackFinishCallback != null)
                    onGoBackFinishCallback();
            }

            foreach (TracingBackgroundAnimatorElement i in instances)
                i.SetGoBackTime(gt/goBackDuration);
        }
    }
    IEnumerator Shedu(System.Action c, float t)
    {
        yield return new WaitForSeconds(t);
        c();
    }

    public void SetTimeout(float t, System.Action c)
    {
        // Runs the action after t seconds through a coroutine on this component.
        StartCoroutine(Shedu(c, t));
    }
    public void GoBack()
    {
        goBack = true;
        gt = goBackDuration;
        foreach (TracingBackgroundAnimatorElement i in instances)
        {
            i.StartGoBack();
        }
        // Timed from the GoBack call, so the explosion stays visible for about explosionTime after
        // the collapse ends.
        SetTimeout(goBackDuration + explosionTime, () =>
        {
            explosion.SetActive(false);
            if(onExplosionFinishCallback != null)
            {
                onExplosionFinishCallback();
            }
        });
    }
    public void Init(int count)
    {
        goBack = false;
        int a;
        // Elements from an earlier Init are destroyed first, so repeated calls replace rather than
        // add.
        if (instances != null)
        {
            foreach (var i in instances)
                Destroy(i.gameObject);
        }
        instances = new TracingBackgroundAnimatorElement[count];
        a = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject t = null;
            if (typeObject.Equals(TYPE.Numbers))
            {
                t = Instantiate(circlePrefab);
            } else if (typeObject.Equals(TYPE.Shapes))
            {
                t = Instantiate(imagePrefab);
                t.GetComponent<MeshRenderer>().material.mainTexture = currentShape;
            } else if (typeObject.Equals(TYPE.Letters))
            {
                t = Instantiate(letterPrefab);

                TextMesh textComp = t.transform.GetChild(0).gameObject.GetComponent<TextMesh>();
                Debug.Log(fonts.Length);
                if (!textComp)
                {
                    Debug.Log("null");
                }
                int r = i;
                // Fonts cycle by element index: with 3 fonts, element 4 uses fonts[1], and the
                // renderer takes that font's material.
                Font f = fonts[r % fonts.Length];
                textComp.font = f;
                textComp.GetComponent<Renderer>().material = fonts[r % fonts.Length].material;
                textComp.text = currentLetter.ToString();
            }
            
            t.transform.SetParent(transform);
            // Angles step in tenths of a circle, by 1 or 2 each time because the integer
            // Random.Range excludes 3: a = 0, 2, 3 gives 0, 72 and 108 degrees. The element's own
            // Start later replaces this position.
            float da = 2 * Mathf.PI * a / 10;
            t.transform.position = transform.position + new Vector3(Mathf.Cos(da), Mathf.Sin(da), 0) * (initRadius + Random.Range(0,initVar));
            a += Random.Range(1, 3);
            instances[i] = t.AddComponent<TracingBackgroundAnimatorElement>();
        }
    }

    public void SetImageShape(Texture2D t2d)
    {
        currentShape = t2d;
    }

    public void SetLetter(char l)
    {
        currentLetter = l;
    }

    /// <summary>
    /// Yellow and green rings bound Init's spawn radius, the red square spans plus or minus range,
    /// and blue shows minDistance.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, initRadius);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, initRadius + initVar);
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(range, range, 0) * 2);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, minDistance);
    }
}
