/*
 * Paints finger or mouse strokes into a pixel canvas and shows them on a RawImage. Init runs once,
 * through the started flag, from whichever entry point comes first, and sizes the texture and
 * canvas from the image's rect. A pointer press begins a stroke that Update extends each frame
 * until the left button is released, and every frame all canvas pixels are copied into the
 * texture. Pointer movement also drives a scratch sound whose level decays in FixedUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BrushDrawer : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler{



	public RawImage image;
	public RawImage imageOutline;
	public DCanvas drawingCanvas;

	protected Texture2D texture;

	private DDrawingArea area;

	public AudioSource noise;
	private float noiseV;

	public Texture2D testTexture;

	[HideInInspector]
	public ToolBar toolBar;
	
	private bool started;

	public System.Action onDrawingComplete;
	public System.Action onError;

	private float penSize = 0.03f;
	public float baseSize = 1f;
	public float penThickness = .1f;
	public float noiseDamp = .5f;
	public float noiseFactor = 1.5f;

	private Color drawingColor;
	public bool isDrawing;

	public float shapeDarkness = 0.5f;

	public void SetPenSize(float w)
	{
		Init();
		penSize = w;
	}

	public void Init()
	{
		if(started)
			return;

		started = true;

		area = new DDrawingArea();
		area.SetRectTransform(image.GetComponent<RectTransform>());

		texture = new Texture2D(area.canvasWidth, area.canvasHeight, TextureFormat.RGBA32, false);

		drawingCanvas = new DCanvas();
		drawingCanvas.Resize(area.canvasWidth, area.canvasHeight);
		drawingCanvas.InitHistory();
		drawingCanvas.pen = new DPen(
			( int )( area.canvasWidth * penThickness ), 
			( int )( area.canvasHeight * penThickness )
		);
		drawingCanvas.pen_color = new Color32(0, 0, 0, 255);

		image.texture = texture;
	}

	public void GoDraw()
	{

	}

	public void PrepareDrawing(Texture2D outline)
	{
		Init();
		imageOutline.texture = outline;
		Clear();
	}

	public void StartDrawing(Texture2D outline)
	{
		Init();
		imageOutline.texture = outline;
	}

	public float progress
	{
		get
		{
			return drawingCanvas.getEval();
		}
	}

	/// <summary>
	/// Tints the displayed image and stores the value; the canvas pen colour is not changed here.
	/// </summary>
	public Color color {
		set {
			image.color = drawingColor = value;
		}
	}

	private void Start()
	{
		Init();
	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		drawing = true;
		Vector2 mpos = area.Screen2Canvas(Input.mousePosition);
		// Brush size in pixels is the canvas size times penSize times baseSize, e.g. 1000 × 0.03 ×
		// 1 = 30; this replaces the pen built in Init from penThickness.
		drawingCanvas.pen = new DPen(
			( int )( area.canvasWidth * penSize * baseSize ),
			( int )( area.canvasHeight * penSize * baseSize )
		);
		// The canvas state is saved before the stroke's first point is drawn.
		drawingCanvas.SaveState();
		drawingCanvas.BeginBrushStrokeF(mpos);
	}

	private Vector2 lastMousePos;
	public bool drawing;
	private void Update()
	{
		Vector2 mpos = area.Screen2Canvas(Input.mousePosition);

		if(drawing)
		{
			Vector2 motion = mpos - lastMousePos;
			// Keeps the larger of the current level and this frame's movement in canvas units,
			// resets it to 0 if it became NaN or infinite, and caps it at 2.
			noiseV = Mathf.Max(noiseV, motion.magnitude);
			if(float.IsInfinity(noiseV) || float.IsNaN(noiseV))
				noiseV = 0;
			if(noiseV > 2)
				noiseV = 2;
			drawingCanvas.NextBrushStrokeF(mpos);

			if(Input.GetMouseButtonUp(0))
			{
				drawing = false;
			}
		}

		// Recorded even when not drawing, so a new stroke's first motion is measured from the
		// previous frame's position.
		lastMousePos = mpos;

		UpdateTexture();
	}

	private void FixedUpdate()
	{
		// Each fixed step multiplies the level by noiseDamp; with 0.5 a peak of 2 falls to 1, then
		// 0.5. Volume is level times noiseFactor clamped to 1, so 2 × 1.5 = 3 gives full volume.
		noiseV *= noiseDamp;
		noise.volume = Mathf.Min(1, noiseV * noiseFactor);
	}

	public void UpdateTexture()
	{
		texture.SetPixels32(drawingCanvas.pixels);
		texture.Apply(false);
	}

	public void Clear()
	{
		// Sets every pixel to transparent black, pushes that to the texture, then resets the
		// canvas history.
		for(int i=0; i<drawingCanvas.pixels.Length; i++)
		{
			drawingCanvas.pixels[i] = new Color32(0, 0, 0, 0);
		}
		UpdateTexture();
		drawingCanvas.InitHistory();
	}
}
