/*
 * Sways a light on two axes and switches its colour to a random strong colour at random intervals.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileMusicDiscoLight : MonoBehaviour
{
    // CONFIG SL
    [Range(1, 255)]
    public byte alphaTransparency = 100;
    public float strobeTimeMin = 1f;
    public float strobeTimeMax = 3f;

    private MeshRenderer meshRenderer;
    private List<Color> listOfColors = new List<Color>();
    private float strobeTimeStamp;
    private float movX, movZ;

    private void Awake()
    {
        meshRenderer = transform.GetChild(0).GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        listOfColors = ViewManager.instance.GetStrongColors();

        movX = Random.Range(5, 30);
        // Uses the integer overload of Random.Range, so both values are whole numbers from 5 to
        // 29.
        movZ = Random.Range(5, 30);
    }

    void Update()
    {
        // strobeTimeStamp starts at 0, so the first frame sets a colour; later switches come every
        // strobeTimeMin to strobeTimeMax seconds.
        if (Time.time > strobeTimeStamp)
        {
            Color32 randomColor = (Color32)listOfColors[Random.Range(0, listOfColors.Count)];
            // Converted to Color32 so the byte alphaTransparency can be applied directly; 100
            // gives an alpha of 100/255.
            randomColor.a = alphaTransparency;
            meshRenderer.material.color = randomColor;
            strobeTimeStamp = Time.time + Random.Range(strobeTimeMin, strobeTimeMax);
        }

        // Tilt on x swings up to movX degrees and tilt on z up to movZ degrees; each value also
        // offsets the phase of the other axis.
        transform.rotation = Quaternion.Euler(
        Mathf.Sin(Time.realtimeSinceStartup + movZ) * movX,
        0f,
        Mathf.Sin(Time.realtimeSinceStartup + movX) * movZ
    );
    }
}
