/*
 * Picks the pen colour from a gradient background by slider position: Init and every Update read
 * the middle-row pixel at the slider's fraction of the width, e.g. 0.25 on a 256-wide texture
 * reads x 64, and write it to the handle and the canvas pen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSelector : MonoBehaviour{
    

    public DCanvas dcanvas;

    private Texture2D texture;
    private Image circle;
    private Slider slider;
    private bool started;

    public void Init()
    {
        if(started)
            return;

        started = true;

        // GetPixel needs this sprite's texture to be readable.
        texture = transform.Find("Background").GetComponent<Image>().sprite.texture;

        circle = SceneUtils.GetObject(transform, "HandleColor").GetComponent<Image>();

        slider = GetComponent<Slider>();

        dcanvas.pen_color = circle.color = texture.GetPixel(
            (int) (slider.value * texture.width),
            texture.height / 2
        );
    }

    private void Start()
    {
        Init();
    }

	private void Update()
	{
        dcanvas.pen_color = circle.color = texture.GetPixel(
            (int) (slider.value * texture.width),
            texture.height / 2
        );
    }



}
