/*
 * Lets the player paint over a shape with the mouse into a pixel canvas, copies that canvas into a
 * texture shown by a RawImage, and reports when the shape is covered. Init builds the drawing
 * area, the texture and a DCanvas only once. A state machine then runs a DrawingState that begins,
 * extends and ends strokes and plays error feedback. Once the canvas evaluation passes 0.98, it
 * switches to a finished state that plays a sound and raises onDrawingComplete. The noise volume
 * follows recent stroke length and decays each physics step. PrepareDrawing loads a shape without
 * starting input, and GoDraw then pushes the drawing state; StartDrawing does both at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Drawer : MonoBehaviour
{
    public float penThickness = 0.1f;
    public RawImage image;
    public RawImage imageHL;
    public RawImage imageOutline;
    protected DCanvas drawingCanvas;
    protected Texture2D texture;
    private DDrawingArea area;
    private StateMachine stateMachine;
    public AudioSource audioRight;
    public AudioSource audioWrong;
    public AudioSource noise;
    /// <summary>
    /// Stroke length gathered since the last physics step; FixedUpdate turns it into the noise
    /// volume and decays it.
    /// </summary>
    private float noiseV = 0.0f;
    public Texture2D testTexture;

    private Color drawingColor;
    public Color colorWrong = Color.red;

    public float noiseDamp = 0.5f;
    public float noiseFactor = 1.5f;
    
    public float shapeDarkness = 0.5f;
    
    bool started = false;

    private bool onErrorCR;

    public Action onDrawingComplete;

    public Action onError;

    private class DrawingFinishedState : StateMachine.State
    {

        protected Drawer dynamic;
        
        public DrawingFinishedState(Drawer d)
        {
            dynamic = d;
        }

        public override void Update()
        {
            
        }

        public override void Start()
        {
            
            dynamic.audioRight.Play();
           
            if (dynamic.onDrawingComplete != null)
            {
                dynamic.onDrawingComplete.Invoke();
            }
        }

        public override void End()
        {
          
        }
    }
    
    private class DrawingState : StateMachine.State
    {
        private Drawer dynamic;
        public bool drawing;
        private bool errorPrev;
        private Vector2 lastMousePos;

        public DrawingState(Drawer d)
        {
            dynamic = d;
        }

        public override void Update()
        {
            {
                // The cursor is converted to canvas coordinates by the drawing area, so every
                // stroke call below works in canvas space.
                Vector2 mousePos = dynamic.area.Screen2Canvas(Input.mousePosition);

                if (drawing)
                {
                    Vector2 dif = mousePos - lastMousePos;
                    
                    dynamic.drawingCanvas.NextStrokeF(mousePos);
                    // Movement made while an error is already flagged adds no noise, so the
                    // scratch sound stays quiet during error feedback.
                    if (!errorPrev)
                    {
                        dynamic.noiseV += dif.magnitude;
                    }

                    // The canvas raises err during the stroke, and it is cleared here so each
                    // frame reports anew; onError and PlayError fire only once per unbroken run of
                    // erroneous frames, because errorPrev resets only when a clean frame arrives.
                    if (dynamic.drawingCanvas.err)
                    {
                        dynamic.drawingCanvas.err = false;

                        if (!errorPrev)
                        {
                            if (dynamic.onError != null)
                            {
                                dynamic.onError.Invoke();
                            }
                            dynamic.PlayError();
                            errorPrev = true;
                        }

                    }
                    else
                    {
                        errorPrev = false;
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        drawing = false;
                        dynamic.isDrawing = false;
                    }
                    
                    
                    // For example, an evaluation of 0.985 ends drawing; ChangeState swaps in the
                    // finished state, which plays the success sound and raises onDrawingComplete.
                    if (dynamic.drawingCanvas.getEval() > 0.98f)
                    {
                        dynamic.stateMachine.ChangeState(new DrawingFinishedState(dynamic));
                    }
                }
                else if(Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null)
                {
                    drawing = true;
                    dynamic.isDrawing = true;
                    errorPrev = false;
                    dynamic.drawingCanvas.BeginStrokeF(mousePos);
                }

                // Updated on every frame, including frames with no stroke, so the first movement
                // of a stroke is measured from the previous frame's cursor.
                lastMousePos = mousePos;
               
                // The texture is uploaded again on every frame of this state, whether or not
                // anything was painted.
                dynamic.UpdateTexture();
                
                
            }

        }

        public override void Resume()
        {
            
        }

        public override void Start()
        {
            // Entering the drawing state wipes the canvas, so each drawing starts from transparent
            // pixels.
            dynamic.Clear();
            
        }

        public override void End()
        {
            
        }
    }

    /// <summary>
    /// Flashes the highlight four times, starting with hlColor2, for 0.2 s each (about 0.8 s in
    /// all), then makes it transparent. If FillAll ran in the meantime, the fill is applied again,
    /// because the transparent reset would otherwise hide it.
    /// </summary>
    public System.Collections.IEnumerator ErrorCR()
    {
        
        audioWrong.Play();
        
        onErrorCR = true;
        
        bool c = false;
        for (int i = 0; i < 4; i++)
        {
            if (c)
            {
                imageHL.color = hlColor1;
            }
            else
            {
                imageHL.color = hlColor2;
            }

            c = !c;
            yield return new WaitForSeconds(0.2f);
        }
        
        imageHL.color = new Color(0,0,0,0);

        onErrorCR = false;

        if (filled)
        {
            FillAll();
        }

    }

    public void SetBaseColor(Color color)
    {
        foreach (MaskableGraphic graphic in GetComponentsInChildren<MaskableGraphic>())
        {
            if (graphic.gameObject.tag == "COLOR_BASE")
            {
                graphic.color = color;
            }
        }

        // The shape colour is the base colour moved toward black by shapeDarkness; with 0.5, red
        // (1,0,0) becomes (0.5,0,0).
        drawingColor = image.color = Color.Lerp(color, Color.black, shapeDarkness);
    }

    public void PlayError()
    {
        StartCoroutine(ErrorCR());
    }


    public void SetPenSize(float w)
    {
        Init();
        // Init runs first so the area exists. The pen size is a fraction of the canvas, truncated;
        // a 500-pixel-wide canvas with w 0.04 gives a 20-pixel pen.
        drawingCanvas.pen = new DPen((int)(area.canvasWidth * w), (int)(area.canvasHeight * w), 1);
    }

    public void Init()
    {
        // Start, SetPenSize and PrepareDrawing all call this, so the guard keeps the canvas,
        // texture and state machine from being rebuilt.
        if(started) return;
        stateMachine = new StateMachine();
        SetBaseColor(Color.red);
        started = true;
        area = new DDrawingArea();
        
        area.SetRectTransform(image.GetComponent<RectTransform>());

        // The texture uses the same width and height as the canvas resized below, since
        // UpdateTexture copies the whole pixel array into it.
        texture = new Texture2D(area.canvasWidth, area.canvasHeight, TextureFormat.ARGB32, false);

        drawingCanvas = new DCanvas();
        drawingCanvas.Resize(area.canvasWidth, area.canvasHeight);
        drawingCanvas.pen = new DPen((int)(area.canvasWidth * penThickness), (int)(area.canvasHeight * penThickness), 1);
        // The pen paints opaque white, so the colour seen on screen comes from the image tint set
        // through SetBaseColor or the color property.
        drawingCanvas.pen_color = new Color32(255, 255, 255, 255);

        image.texture = texture;
    }

    private bool filled = false;

    internal void FillAll()
    {
        // The flag lets ErrorCR put the fill back after its flashing ends.
        filled = true;
        imageHL.color = drawingColor;
    }

    public void GoDraw()
    {
        stateMachine.PushState(new DrawingState(this));
    }
    
    public void PrepareDrawing(Texture2D baset, Texture2D outline)
    {
        Start();
        drawingCanvas.CreateTester(baset);
        imageOutline.texture = outline;
        imageHL.texture = baset;
        // The canvas is cleared after the tester is built, and the highlight is made transparent,
        // so the new shape shows only its outline until completion.
        Clear();
        imageHL.color = new Color(0,0,0,0);
        filled = false;
    }
    
    public void StartDrawing(Texture2D baset, Texture2D outline)
    {
        
        Start();
        drawingCanvas.CreateTester(baset);

        imageOutline.texture = outline;

        stateMachine.PushState(new DrawingState(this));
    }

    public float progress
    {
        // This is the same evaluation that DrawingState compares against 0.98; callers scale it by
        // 100 to get a percentage.
        get { return drawingCanvas.getEval(); }
    }

    public Color color
    {
        // Unlike SetBaseColor, this applies the colour as given, without darkening it.
        set { image.color = drawingColor = value; }
    }

    void Start()
    {
         Init();
    }
    
    public bool isDrawing;

    public Color hlColor1;
    public Color hlColor2;


    void Update()
    {
        stateMachine.Update();
    }

    void FixedUpdate()
    {
        // The decay is geometric: with noiseDamp 0.5 and noiseFactor 1.5, a noiseV of 0.4 gives
        // volume 0.6, and the next step gives 0.2 and 0.3. The volume is capped at 1.
        noiseV *= noiseDamp;

        noise.volume = Mathf.Min(1.0f, noiseV * noiseFactor);
    }



    public void UpdateTexture()
    {
        texture.SetPixels32(drawingCanvas.pixels);
        // Apply(false) uploads the pixels without building mipmaps, matching the mipmap-free
        // texture made in Init.
        texture.Apply(false);
    }

    public void Clear()
    {
        // Every pixel is set to fully transparent before the upload.
        for (var i = 0; i < drawingCanvas.pixels.Length; i++)
        {
            drawingCanvas.pixels[i] = new Color32(0, 0, 0, 0);
        }

        UpdateTexture();
    }
}
