/*
 * Each frame sets the ProceduralImage border width to camera aspect times ln(screen width),
 * divided by aspectModifier. For example, aspect 0.5 and width 1080 give 0.5 × 6.98 / 2 ≈ 1.75.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ExecuteInEditMode]
[RequireComponent (typeof(ProceduralImage))]
public class ProceduralImageResponsive : MonoBehaviour {

    public float aspectModifier = 2;
    ProceduralImage proceduralImage;
	// Use this for initialization
	void Start () {
        proceduralImage = GetComponent<ProceduralImage>();
	}

    // Update is called once per frame
    void Update () {
        // An aspectModifier of zero skips the update instead of dividing by it.
        if(aspectModifier != 0)
        {
            proceduralImage.BorderWidth = Camera.main.aspect * Mathf.Log(Screen.width) / aspectModifier;
        }
	}
}
