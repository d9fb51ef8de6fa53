/*
 * Runs a trace-the-pattern exercise over a UI image. A pattern is an array of strokes, and each
 * stroke is a polyline of points in a canvas space that is mapped onto the image's rectangle.
 * StartDrawing initializes on demand and pushes an animated example; when the example ends, it is
 * replaced by a drawing state that snaps the user's mouse strokes onto the pattern and rejects any
 * move farther than maxError from it. Ink goes into the drawingCanvas pixels shown through
 * textureOver, and each accepted stroke is blended into pixelsUnder and textureUnder. Right and
 * wrong strokes push short timed feedback states that tint the image, play a sound, fire a
 * callback and pop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class DynamicTracing : Dynamic
{

    /// <summary>
    /// imageBase shows the template and defines the traced area; imageOver shows the stroke in
    /// progress and imageUnder the accepted strokes, both tinted through their color.
    /// </summary>
    public RawImage imageOver, imageUnder, imageBase;
    public bool aspectRatioFix;
    /// <summary>
    /// Tolerance in canvas units, where the image spans 0 to 1 on each axis, so 0.1 allows a tenth
    /// of the image side.
    /// </summary>
    public float maxError = 0.1f;
    /// <summary>
    /// Seconds each right or wrong feedback state lasts before it pops.
    /// </summary>
    public float reactionDuration;
    public Color colorRight;
    public Color colorStroke;
    public AudioSource audioRight;
    public AudioSource audioWrong;
    public Color colorWrong;
    /// <summary>
    /// Pen size as a fraction of the canvas pixel size: 0.1 on a 200-pixel canvas gives a 20-pixel
    /// pen.
    /// </summary>
    public float penThickness = 0.1f;
    public RectTransform exampleHand;
    public RectTransform drawIndicator;
    public float animationVel = 1f;


    /// <summary>
    /// Accumulated accepted strokes, one entry per canvas pixel, uploaded to textureUnder.
    /// </summary>
    Color32[] pixelsUnder;
    RectTransform imageRT;
    Canvas canvas;

    /// <summary>
    /// screenRec and worldRec are the base image's axis-aligned bounds in screen pixels and world
    /// units, refreshed by ComputeScreenRect before each conversion.
    /// </summary>
    Rect screenRec;
    /// <summary>
    /// Multipliers applied to canvas coordinates in both conversions; nothing here changes them
    /// from 1, so the canvas spans 0 to 1.
    /// </summary>
    float aspectRatioX = 1;
    float aspectRatioY = 1;

    Rect worldRec;
    int canvasWidth, canvasHeight;
    float aspectRatio;

    protected DCanvas drawingCanvas;
    protected Texture2D textureOver, textureUnder;

    /// <summary>
    /// Created in Start; Update forwards to it every frame.
    /// </summary>
    StateMachine stateMachine;
    /// <summary>
    /// Guards Start so StartDrawing can initialize before Unity calls Start without a second
    /// initialization.
    /// </summary>
    bool started;
    /// <summary>
    /// Strokes of points in canvas units; each stroke needs at least two points because the segment
    /// code reads index 1 and i + 1.
    /// </summary>
    Vector2[][] pattern;

    public bool showDrawIndicator = true;

    /// <summary>
    /// Invoked when a StrokeFinishedState ends, after the right-stroke feedback.
    /// </summary>
    [HideInInspector]
    public System.Action onStrokeRightCallback;

    /// <summary>
    /// Invoked when a WrongTraceState ends.
    /// </summary>
    [HideInInspector]
    public System.Action onStrokeWrongCallback;

    /// <summary>
    /// Invoked when the pattern's last stroke is finished, as the pattern-finished feedback starts.
    /// </summary>
    [HideInInspector]
    public System.Action onPathFinishCallback;
    
    /// <summary>
    /// Maps canvas coordinates to world space on the image's plane with the given z; for example
    /// (0.5, 0.5) lands at the center of worldRec. The rectangle is recomputed first, so a moved or
    /// rescaled image is honored.
    /// </summary>
    Vector3 Canvas2World(Vector3 p, float z)
    {
        ComputeScreenRect();
        return new Vector3(p.x * worldRec.width / aspectRatioX + worldRec.x,
            p.y * worldRec.height / aspectRatioY + worldRec.y,
            z);
    }

    /// <summary>
    /// Converts a screen pixel to canvas units: with screenRec starting at x 100 and 400 wide, a
    /// mouse x of 300 gives (300 - 100) / 400 = 0.5.
    /// </summary>
    protected Vector2 Screen2Canvas(Vector3 p)
    {
        ComputeScreenRect();

        return new Vector2((p.x - screenRec.x) / screenRec.width * aspectRatioX,
            (p.y - screenRec.y) / screenRec.height * aspectRatioY );
    }


    /// <summary>
    /// Hiding takes effect at once; showing only takes effect when DrawingState next runs Start or
    /// Resume.
    /// </summary>
    public void SetShowDrawIndicator(bool show)
    {
        showDrawIndicator = show;
        if(!show && drawIndicator.gameObject.activeSelf){
            drawIndicator.gameObject.SetActive(false);
        }
    }




    /// <summary>
    /// Takes the min and max over the four world corners to build worldRec, and over their screen
    /// projections to build screenRec, so a rotated image yields its enclosing axis-aligned box.
    /// </summary>
    protected void ComputeScreenRect()
    {
        Vector3[] corners = new Vector3[4];
        imageRT.GetWorldCorners(corners);



        float minx = Mathf.Infinity, maxx = -Mathf.Infinity, miny = Mathf.Infinity, maxy = -Mathf.Infinity;
        float minxW = Mathf.Infinity, maxxW = -Mathf.Infinity, minyW = Mathf.Infinity, maxyW = -Mathf.Infinity;
        for (int i = 0; i < 4; i++)
        {
            // For Canvas mode Screen Space - Overlay there is no Camera; best solution I've found
            // is to use RectTransformUtility.WorldToScreenPoint) with a null camera.

            if(corners[i].x < minxW)
            {
                minxW = corners[i].x;
            }

            if (corners[i].x > maxxW)
            {
                maxxW = corners[i].x;
            }

            if (corners[i].y < minyW)
            {
                minyW = corners[i].y;
            }

            if (corners[i].y > maxyW)
            {
                maxyW = corners[i].y;
            }
            Vector3 screenCoord = RectTransformUtility.WorldToScreenPoint(null, corners[i]);

            if (screenCoord.x < minx)
            {
                minx = screenCoord.x;
            }

            if (screenCoord.x > maxx)
            {
                maxx = screenCoord.x;
            }

            if (screenCoord.y < miny)
            {
                miny = screenCoord.y;
            }

            if (screenCoord.y > maxy)
            {
                maxy = screenCoord.y;
            }

            corners[i] = screenCoord;
        }


        screenRec = new Rect(minx, miny, maxx - minx, maxy - miny);

        worldRec = new Rect(minxW, minyW, maxxW - minxW, maxyW - minyW);
    }
    public void InitCanvas()
    {
        imageRT = imageBase.GetComponent<RectTransform>();

        ComputeScreenRect();
        // Squashes the longer side so the image becomes square on screen: at unit scale, a 400 by
        // 200 rectangle gets x scale 200 / 400 = 0.5.
        if (screenRec.height > screenRec.width)
        {
            imageRT.localScale = new Vector3(1, screenRec.width / screenRec.height, 1);
        }
        else
        {
            imageRT.localScale = new Vector3(screenRec.height / screenRec.width, 1, 1);
        }

        // Recomputes after rescaling so the pixel size read below reflects the new shape.
        ComputeScreenRect();

        canvas = GetComponentInParent<Canvas>();

        ComputeScreenRect();
        canvasWidth = (int)(screenRec.width);
        canvasHeight = (int)(screenRec.height);
        
        // Forces a square texture of the larger side, e.g. 201 by 199 becomes 201 by 201.
        if (aspectRatioFix)
        {
            int s = Mathf.Max(canvasWidth,canvasHeight);
            canvasWidth = canvasHeight = s;
        }
        aspectRatio = (float)canvasWidth / (float)canvasHeight;

        textureOver = new Texture2D(canvasWidth, canvasHeight, TextureFormat.ARGB32, false);
        pixelsUnder = new Color32[canvasWidth * canvasHeight];

        drawingCanvas = new DCanvas();
        drawingCanvas.Resize(canvasWidth, canvasHeight);
        drawingCanvas.pen = new DPen((int)(canvasWidth * penThickness), (int)(canvasHeight * penThickness), 1f);
        // Ink is opaque white; the visible color comes from each RawImage's color tint.
        drawingCanvas.pen_color = new Color32(255, 255, 255, 255);
        imageOver.texture = textureOver;

        textureUnder = new Texture2D(canvasWidth, canvasHeight, TextureFormat.ARGB32, false);
        imageUnder.texture = textureUnder;
    }
    public void UpdateTextureOver()
    {
        // Apply uploads the changed pixels; without it the image keeps showing the old content.
        textureOver.SetPixels32(drawingCanvas.pixels);
        textureOver.Apply();
    }

    public void UpdateTextureUnder()
    {
        textureUnder.SetPixels32(pixelsUnder);
        textureUnder.Apply();
    }



    public void Clear()
    {
        ClearOver();
        ClearUnder();
    }

    /// <summary>
    /// Alpha 0 everywhere, so the layers below show through.
    /// </summary>
    public void ClearOver()
    {
        for (int i = 0; i < drawingCanvas.pixels.Length; i++)
        {
            drawingCanvas.pixels[i] = new Color32(0, 0, 0, 0);
        }
        UpdateTextureOver();
    }

    public void ClearUnder()
    {
        for (int i = 0; i < pixelsUnder.Length; i++)
        {
            pixelsUnder[i] = new Color32(0, 0, 0, 0);
        }
        UpdateTextureUnder();
    }

    /// <summary>
    /// Blends the over layer into the under layer by each over pixel's alpha: 255 replaces the
    /// under pixel, 0 keeps it, and 128 mixes about half. It iterates over drawingCanvas.pixels, so
    /// it relies on that array being no longer than pixelsUnder. The over layer is then cleared for
    /// the next stroke.
    /// </summary>
    public void PasteDrawing()
    {
        for (int i = 0; i < drawingCanvas.pixels.Length; i++)
        {
            pixelsUnder[i] = Color32.Lerp(pixelsUnder[i], drawingCanvas.pixels[i], drawingCanvas.pixels[i].a / 255f);
        }
        UpdateTextureUnder();
        ClearOver();
    }

    private void Start()
    {
        if (!started)
        {
            InitCanvas();

            stateMachine = new StateMachine();
            imageOver.color = imageUnder.color = colorStroke;
            Clear();
            started = true;
        }
    }

    void Update()
    {
        stateMachine.Update();
    }

    /// <summary>
    /// Initializes if Unity has not yet run Start, shows the template, stores the pattern, wipes
    /// both layers and pushes the example animation.
    /// </summary>
    public void StartDrawing(Vector2[][] pattern, Texture2D template)
    {
        if (!started)
            Start();
        imageBase.texture = template;
        imageOver.color = imageUnder.color = colorStroke;
        this.pattern = pattern;
        Clear();

        stateMachine.PushState(new ExampleState(this));
    }

    /// <summary>
    /// Tracks progress along pattern[strokeIndex]; segmentIndex is the pattern vertex the ink has
    /// reached, and the ink follows projected pattern points rather than the raw cursor.
    /// </summary>
    class DrawingState : StateMachine.State
    {

        float t;
        int strokeIndex = 0;
        int segmentIndex = 0;
        float segmentLLength;
        bool drawing = false;
        DynamicTracing dynamic;
        Vector2 lastMousePos;


        public DrawingState(DynamicTracing d)
        {
            dynamic = d;
        }

        public override void Update()
        {
            Vector2 cp = dynamic.Screen2Canvas(Input.mousePosition);
            if (drawing)
            {

                Vector2 dir = (cp - lastMousePos);
                if (dir.magnitude > 0.00000001f)
                {
                    int i;


                  

                    // Walks backwards from segmentIndex while each vertex lies within maxError of
                    // this frame's movement from lastMousePos to cp. startIndex stops at the first
                    // vertex that is too far, or at 0, which lets the user back up along the
                    // pattern.
                    for(i = segmentIndex; i> 0; i--)
                    {
                        Vector2 p = dynamic.pattern[strokeIndex][i];
                        // Projection parameter of p on the movement segment, clamped to its ends:
                        // last position (0,0), dir (1,0) and p (0.5,0.05) give t 0.5 and distance
                        // 0.05.
                        float t = Mathf.Clamp(Vector2.Dot(p - lastMousePos, dir)/Vector2.Dot(dir, dir), 0, 1);
                        if ((lastMousePos + dir * t - p).sqrMagnitude > dynamic.maxError * dynamic.maxError) break;
                    }
                    int startIndex = i;



                    // Walks forwards: maxIndex becomes the last vertex for which every vertex from
                    // segmentIndex + 1 up to it lies within maxError of this frame's movement, so
                    // a fast sweep can pass several vertices at once.
                    for ( i= segmentIndex; i< dynamic.pattern[strokeIndex].Length -1; i++)
                    {
                        Vector2 p = dynamic.pattern[strokeIndex][i + 1];
                        float t = Mathf.Clamp(Vector2.Dot(p - lastMousePos, dir) / Vector2.Dot(dir, dir), 0, 1);
                        if ((lastMousePos + dir * t - p).sqrMagnitude > dynamic.maxError * dynamic.maxError) break;
                    }
                    int maxIndex = i;


                    // Every remaining vertex was swept, so the rest of the stroke is inked and the
                    // stroke completes even while the button is still held.
                    if (dynamic.pattern[strokeIndex].Length - 1 == maxIndex)
                    {
                        // END REACHED
                        for (int j = segmentIndex + 1; j < dynamic.pattern[strokeIndex].Length; j++)
                        {
                            dynamic.drawingCanvas.NextStrokeF(dynamic.pattern[strokeIndex][j]);
                        }
                        StrokeFinished();
                        return;
                    }

                    // Finds the point on the pattern segments from startIndex to maxIndex that is
                    // closest to the cursor; maxIndex is below the last vertex here, so j + 1
                    // stays in range.
                    float minsq = Mathf.Infinity; int minIndex = 0;
                    Vector2 minpoint = Vector2.zero;
                    Vector2 p0;
                    Vector2 invec;
                    for (int j = startIndex; j <= maxIndex; j++)
                    {
                        p0 = dynamic.pattern[strokeIndex][j];
                        invec = dynamic.pattern[strokeIndex][j + 1] - p0;
                        // Segment (0,0)-(1,0) with the cursor at (0.5,0.05) gives t 0.5,
                        // projection (0.5,0) and squared distance 0.0025, within a maxError of 0.1
                        // (squared 0.01).
                        float t = Mathf.Clamp(Vector2.Dot(cp - p0, invec ) / Vector2.Dot(invec, invec), 0, 1);
                        Vector2 p = p0 + invec * t;
                        float sq = (p - cp).sqrMagnitude;
                        if (sq < minsq)
                        {
                            minsq = sq;
                            minIndex = j;
                            minpoint = p;
                        }
                        
                       if (sq > 10000000) Debug.Log("error goes here");
                    }
                    if (minsq > 10000000) Debug.Log("error goes here");

                    // The cursor left the band around the nearby pattern, so the attempt fails;
                    // returning here leaves lastMousePos and the texture unchanged.
                    if (minsq > dynamic.maxError * dynamic.maxError)
                    {
                        WrongTrace(Mathf.Sqrt(minsq));
                        return;
                    }
                    else
                    {
                        // Inks the vertices between segmentIndex and minIndex, then the projected
                        // point. When the user backs up, minIndex can fall below segmentIndex;
                        // then only the projection is drawn.
                        for (int j = segmentIndex + 1; j < minIndex; j++)
                        {
                            dynamic.drawingCanvas.NextStrokeF(dynamic.pattern[strokeIndex][j]);
                        }
                        dynamic.drawingCanvas.NextStrokeF(minpoint);
                        segmentIndex = minIndex;
                    }

                }

                // Releasing the button farther than maxError from the stroke's last vertex is
                // wrong; releasing within it just stops drawing.
                if (Input.GetMouseButtonUp(0))
                {
                    drawing = false;
                    if ((cp - dynamic.pattern[strokeIndex][dynamic.pattern[strokeIndex].Length - 1]).magnitude > dynamic.maxError)
                    {
                        Vector2 d = cp - dynamic.pattern[strokeIndex][dynamic.pattern[strokeIndex].Length - 1];
                        WrongTrace(d.magnitude);
                        return;
                    }
                }
            }
            
            else
            {
                // A press starts a stroke only when no UI object is selected. The ink starts at
                // the pattern's first point, and a press farther than maxError from it fails at
                // once.
                if (Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null)
                {
                    dynamic.drawIndicator.gameObject.SetActive(false);
                    drawing = true;
                    dynamic.drawingCanvas.BeginStrokeF(dynamic.pattern[strokeIndex][0]);
                    segmentIndex = 0;
                    if ((cp - dynamic.pattern[strokeIndex][0]).magnitude > dynamic.maxError)
                    {
                        Vector2 d = cp - dynamic.pattern[strokeIndex][0];
                        WrongTrace(d.magnitude);
                        return;
                    }
                }
            }

            // Stored only on frames that do not return early, as the start of the next frame's
            // movement segment.
            lastMousePos = cp;
            dynamic.UpdateTextureOver();
        }

        /// <summary>
        /// strokeIndex is kept, so after the wrong feedback the same stroke is retried from its
        /// first point.
        /// </summary>
        void WrongTrace(float distance)
        {
            drawing = false;
            segmentIndex = 0;
            dynamic.stateMachine.PushState(new WrongTraceState(dynamic));
        }

        /// <summary>
        /// After the last stroke, the drawing state is replaced by PatternFinishedState instead of
        /// pushing the per-stroke feedback.
        /// </summary>
        void StrokeFinished()
        {
            strokeIndex++;
            drawing = false;
            segmentIndex = 0;
                     
            
            if (strokeIndex >= dynamic.pattern.Length)
            {
                strokeIndex = 0;
                dynamic.UpdateTextureOver();
                dynamic.stateMachine.ChangeState(new PatternFinishedState(dynamic));
            }
            else
            {
                dynamic.UpdateTextureOver();
                dynamic.stateMachine.PushState(new StrokeFinishedState(dynamic));
            }
        }

        /// <summary>
        /// Re-shows the start indicator at the first point of the current stroke.
        /// </summary>
        public override void Resume()
        {
            dynamic.drawIndicator.gameObject.SetActive(dynamic.showDrawIndicator);
            dynamic.drawIndicator.position = dynamic.Canvas2World(dynamic.pattern[strokeIndex][0], 0f);
        }
        /// <summary>
        /// Begins at the first stroke and wipes both layers.
        /// </summary>
        public override void Start()
        {
            dynamic.drawingCanvas.BeginStrokeF(dynamic.pattern[0][0]);
            dynamic.Clear();
            
            dynamic.drawIndicator.gameObject.SetActive(dynamic.showDrawIndicator);
            dynamic.drawIndicator.position = dynamic.Canvas2World(dynamic.pattern[0][0], 0f);
        }

        public override void End()
        {
            dynamic.drawIndicator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses the timed right feedback and paste, adds the pattern callback, and overrides End so
    /// onStrokeRightCallback does not fire for the final stroke.
    /// </summary>
    class PatternFinishedState : StrokeFinishedState
    {
        public PatternFinishedState(DynamicTracing d) : base(d) { }

        public override void Start()
        {
            base.Start();
            if(dynamic.onPathFinishCallback != null)
            {
                dynamic.onPathFinishCallback();
            }
        }

        public override void End()
        {
        }
    }

    /// <summary>
    /// Tints the over layer colorRight and plays audioRight for reactionDuration seconds, then
    /// restores colorStroke, pastes the stroke into the under layer and pops.
    /// </summary>
    class StrokeFinishedState : StateMachine.State
    {
        float t;
        protected DynamicTracing dynamic;

        public StrokeFinishedState(DynamicTracing d)
        {
            dynamic = d;
        }

        public override void Update()
        {
            t -= Time.deltaTime;

            if (t < 0)
            {
                dynamic.imageOver.color = dynamic.colorStroke;
                dynamic.PasteDrawing();
                dynamic.stateMachine.PopState();
            }
        }

        public override void Start()
        {
            t = dynamic.reactionDuration;
            dynamic.imageOver.color = dynamic.colorRight;
            dynamic.audioRight.Play();
        }

        public override void End()
        {
            if(dynamic.onStrokeRightCallback != null)
            {
                dynamic.onStrokeRightCallback();
            }
        }
    };

    /// <summary>
    /// Tints colorWrong and plays audioWrong for reactionDuration, then clears the over layer so
    /// the failed ink disappears, and pops.
    /// </summary>
    class WrongTraceState : StateMachine.State
    {
        float t;
        DynamicTracing dynamic;

        public WrongTraceState(DynamicTracing d)
        {
            dynamic = d;
        }

        public override void Update()
        {
            t -= Time.deltaTime;

            if (t < 0)
            {
                dynamic.imageOver.color = dynamic.colorStroke;
                dynamic.ClearOver();
                dynamic.stateMachine.PopState();
            }
        }

        public override void Start()
        {

            t = dynamic.reactionDuration;
            dynamic.imageOver.color = dynamic.colorWrong;
            dynamic.audioWrong.Play();
        }

        public override void End()
        {
            if(dynamic.onStrokeWrongCallback != null)
            {
                dynamic.onStrokeWrongCallback();
            }
        }
    };

    /// <summary>
    /// Animates the pattern at animationVel canvas units per second. Start sets segmentLength for
    /// the first segment of the first stroke.
    /// </summary>
    class ExampleState : StateMachine.State
    {
        float t;
        int strokeIndex = 0;
        int segmentIndex = 0;
        float segmentLength;
        DynamicTracing dynamic;

        public ExampleState(DynamicTracing d)
        {
            dynamic = d;
        }


        /// <summary>
        /// t is the distance travelled along the current segment, and any excess carries into later
        /// segments in the same frame. With lengths 0.3 and 0.2 and t = 0.45, 0.15 carries over and
        /// the point is drawn at 0.15 / 0.2 = 0.75 of the second segment.
        /// </summary>
        public override void Update()
        {
            t += dynamic.animationVel * Time.deltaTime;
            for (; ; )
            {
                if (t > segmentLength)
                {
                    t -= segmentLength;
                    dynamic.drawingCanvas.NextStrokeF(dynamic.pattern[strokeIndex][segmentIndex]);
                }
                else
                {
                    Vector3 p = Vector2.Lerp(dynamic.pattern[strokeIndex][segmentIndex], dynamic.pattern[strokeIndex][segmentIndex + 1], t / segmentLength);
                    dynamic.drawingCanvas.NextStrokeF(p);
                    dynamic.exampleHand.position = dynamic.Canvas2World(p, 0f);

                    dynamic.UpdateTextureOver();
                    return;
                }

                segmentIndex++;

                // Past this stroke's last segment: the next stroke begins, or after the last
                // stroke the canvas is cleared and DrawingState replaces this state.
                if (segmentIndex > dynamic.pattern[strokeIndex].Length -2)
                {
                    segmentIndex = 0;
                    strokeIndex++;
                    if (strokeIndex >= dynamic.pattern.Length)
                    {
                        strokeIndex = 0;
                        dynamic.Clear();
                        dynamic.stateMachine.ChangeState(new DrawingState(dynamic));
                        return;
                    }

                    dynamic.drawingCanvas.BeginStrokeF(dynamic.pattern[strokeIndex][0]);

                }

                // A zero-length segment is skipped whenever t is positive.
                segmentLength = (dynamic.pattern[strokeIndex][segmentIndex + 1] - dynamic.pattern[strokeIndex][segmentIndex]).magnitude;

            }
        }

        /// <summary>
        /// t starts at 0 in each new instance, so the animation begins at the first point.
        /// </summary>
        public override void Start()
        {
            dynamic.drawingCanvas.BeginStrokeF(dynamic.pattern[0][0]);
            segmentLength = (dynamic.pattern[0][1] - dynamic.pattern[0][0]).magnitude;
            dynamic.exampleHand.gameObject.SetActive(true);
        }

        public override void End()
        {
            dynamic.exampleHand.gameObject.SetActive(false);
        }
    }

}
