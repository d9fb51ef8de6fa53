/*
 * Sizes the circle, letter, watermark panel and winner card relative to the canvas height. The
 * started flag makes the resize run once, whether Init is reached from Start or called earlier.
 */
using UnityEngine;

public class SpaceLettersCanvas : MonoBehaviour
{
    public float heightPanelWatermark;

    [Header("UI")]
    public RectTransform circleRect;
    public RectTransform letterViewRect;
    public RectTransform panelWatermarkRect;
    public RectTransform cardWinnerRect;

    public float widthCanvas;
    public float heightCanvas;
    
    private bool started = false;

    //Narraciones del companion (congratulations)
    public string[] nameSoundsCongratulations = { "Excellent", "Very_Good", "You_Did" };

    public void Init()
    {
        if (started)
        {
            return;
        }
        started = true;
        ResizeElementsCanvas();
    }

    void Start()
    {
        Init();
    }

    private void ResizeElementsCanvas()
    {
        var canvasRect = this.GetComponent<RectTransform>();
        widthCanvas = canvasRect.rect.width;
        heightCanvas = canvasRect.rect.height;
        
        // With a canvas height of 1080, the circle and winner card become 248.4 square, the letter
        // 140.4 square, and the watermark 108 tall and 10 wider than the canvas.
        var newWidth = heightCanvas * 23 / 100;
        circleRect.sizeDelta = new Vector2(newWidth, newWidth); //Circulo celeste

        var newWidthLetterView = heightCanvas * 13 / 100;
        letterViewRect.sizeDelta = new Vector2(newWidthLetterView, newWidthLetterView); //Letra

        heightPanelWatermark = heightCanvas * 10 / 100;
        panelWatermarkRect.sizeDelta = new Vector2(widthCanvas + 10, heightPanelWatermark); //watermark

        var newWidthCard = heightCanvas * 23 / 100;
        cardWinnerRect.sizeDelta = new Vector2(newWidthCard, newWidthCard); 
    }
}
