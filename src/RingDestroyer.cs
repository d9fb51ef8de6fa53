using UnityEngine;
using UnityEngine.UI.ProceduralImage;

/// <summary>
/// Script which makes the Rings disapear and increase their size.
/// </summary>
public class RingDestroyer : MonoBehaviour
{
    /// <summary>
    /// Seconds left; also used as alpha, so a lifeTime above 1 stays opaque at first.
    /// </summary>
    public float lifeTime = 1f;
    public float sizeInc = 3f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        lifeTime -= Time.deltaTime;

        Color beginColor = GetComponent<ProceduralImage>().color;
        GetComponent<ProceduralImage>().color = new Color(beginColor.r, beginColor.g, beginColor.b, lifeTime);

        // Grows by sizeInc per second on every axis.
        transform.localScale += (Vector3.one * sizeInc) * Time.deltaTime;

        if (lifeTime < 0)
            Destroy(gameObject);

    }
}
