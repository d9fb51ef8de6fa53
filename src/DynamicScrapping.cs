/*
 * A tracing activity in which strokes are drawn into a DCanvas pixel buffer that is copied to a
 * texture on a RawImage each frame. A stack of states drives it. DrawingState handles mouse
 * strokes, errors and progress, and it hands over to DrawingFinishedState once the canvas
 * evaluation exceeds 0.98. DrawingFinishedState plays the hide animation and then pops itself and
 * raises onDrawingComplete. A scratching noise is louder the faster the pen moves and decays every
 * physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DynamicScrapping : Dynamic
{
	public RawImage image;
	public RawImage imageTemplate, imageOutline, wmMask;

	protected DCanvas drawingCanvas;
	protected Texture2D texture;
	DDrawingArea area;
	public float penThickness = 0.1f;
	StateMachine stateMachine;

	public AudioSource audioRight, audioWrong, noise;

	public Color colorWrong = Color.red;
	public float noiseDamp = 0.5f;
	public float noiseFactor = 1.5f;
	float noiseV;

	public float shapeDarkness = 0.5f;
	public Texture2D testTexture;

	bool started;
	public ScaleAndHide hidder;

	public System.Action onDrawingComplete, onError;
	Color drawingColor;

	public bool isDrawing;

	public void SetBaseColor(Color color)
	{
		foreach (MaskableGraphic g in GetComponentsInChildren<MaskableGraphic>())
		{
			if (g.gameObject.tag == "COLOR_BASE")
			{
				g.color = color;
			}
		}
		// The stroke colour is the base colour moved toward black by shapeDarkness; 0.5 gives
		// halfway.
		image.color = drawingColor = Color.Lerp(color, Color.black, shapeDarkness);
	}

	/// <summary>
	/// Shows the wrong colour for half a second, then restores the stroke colour.
	/// </summary>
	IEnumerator ErrorCR()
	{
		audioWrong.Play();
		image.color = colorWrong;
		yield return new WaitForSeconds(0.5f);
		image.color = drawingColor;

	}
	public void PlayError()
	{
		StartCoroutine(ErrorCR());
	}

	public void Init()
	{
		// Init runs once, whether called from Start, StartDrawing or outside.
		if (started)
			return;
		stateMachine = new StateMachine();
		SetBaseColor(Color.red);

		started = true;
		area = new DDrawingArea();
		area.SetRectTransform(image.GetComponent<RectTransform>());
		texture = new Texture2D(area.canvasWidth, area.canvasHeight, TextureFormat.ARGB32, false);

		drawingCanvas = new DCanvas();
		drawingCanvas.Resize(area.canvasWidth, area.canvasHeight);
		// Pen size is a fraction of the canvas; a 200-pixel-wide canvas with 0.1 gives a 20-pixel
		// pen.
		drawingCanvas.pen = new DPen((int)(area.canvasWidth * penThickness), (int)(area.canvasHeight * penThickness), 1);
		drawingCanvas.pen_color = new Color32(255, 255, 255, 255);
		image.texture = texture;
	}

	public void StartDrawing(Texture2D baset, Texture2D outline)
	{
		// Calling Start makes sure Init has run, even if Unity has not started this component yet.
		Start();
		hidder.ReShow();
		drawingCanvas.CreateTester(baset);
		imageOutline.texture = outline;
		imageTemplate.texture = baset;
		wmMask.texture = baset;
		stateMachine.PushState(new DrawingState(this));
	}

	// Use this for initialization
	void Start()
	{
		Init();
	}

	// Update is called once per frame
	void Update()
	{
		stateMachine.Update();
	}

	private void FixedUpdate()
	{
		// Each physics step scales the noise level by noiseDamp, 0.5 halving it, and volume is
		// capped at 1.
		noiseV *= noiseDamp;
		noise.volume = Mathf.Min(1f,noiseV * noiseFactor);
	}

	public void UpdateTexture()
	{
		// Copies the whole pixel buffer each call; DrawingState calls this every frame.
		texture.SetPixels32(drawingCanvas.pixels);
		texture.Apply(false);
	}

	public void Clear()
	{
		for (int i = 0; i < drawingCanvas.pixels.Length; i++)
		{
			drawingCanvas.pixels[i] = new Color32(0, 0, 0, 0);
		}
		UpdateTexture();
	}

	class DrawingFinishedState : StateMachine.State
	{

		protected DynamicScrapping dynamic;

		public DrawingFinishedState(DynamicScrapping d)
		{
			dynamic = d;
		}

		public override void Update()
		{
		}

		public override void Start()
		{
			dynamic.audioRight.Play();
			dynamic.hidder.Play();
			dynamic.image.gameObject.SetActive(false);
			// When the hide animation ends, the image returns, this state leaves the stack and
			// listeners are told.
			dynamic.hidder.onEnd = () => {
				dynamic.image.gameObject.SetActive(true);
				dynamic.stateMachine.PopState();
				if (dynamic.onDrawingComplete != null)
					dynamic.onDrawingComplete();
			};
		}

		public override void End()
		{
		}
	}

	class DrawingState : StateMachine.State
	{
		public bool drawing;
		private DynamicScrapping dynamic;
		Vector2 lastMousePos;
		bool errorPrev;

		public DrawingState(DynamicScrapping d)
		{
			dynamic = d;
		}

		public override void Update()
		{
			// Mouse position in canvas pixel coordinates, shared by strokes and the noise speed.
			Vector2 pos = dynamic.area.Screen2Canvas(Input.mousePosition);

			if (drawing)
			{

				Vector2 d = pos - lastMousePos;
				dynamic.drawingCanvas.NextStrokeF(pos);

				// Pen movement only feeds the noise while the previous frame had no error.
				if (!errorPrev)
					dynamic.noiseV += d.magnitude;

				// The canvas sets err; clearing it here and tracking errorPrev makes onError and
				// the flash fire once per error run.
				if (dynamic.drawingCanvas.err)
				{
					dynamic.drawingCanvas.err = false;
					if(!errorPrev){
						if(dynamic.onError != null)
							dynamic.onError();
						dynamic.PlayError();
						errorPrev = true;
					}
				}
				else
				{
					errorPrev = false;
				}

				// Releasing the button ends the stroke but keeps this state for the next one.
				if (Input.GetMouseButtonUp(0))
				{
					drawing = false;
					dynamic.isDrawing = false;
				}
				if (dynamic.drawingCanvas.getEval() > 0.98f)
				{
					dynamic.stateMachine.ChangeState(new DrawingFinishedState(dynamic));
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(0))
				{
					// Presses while a UI element is selected do not start a stroke.
					if (EventSystem.current.currentSelectedGameObject == null)
					{
						drawing = true;
						dynamic.isDrawing = true;
						errorPrev = false;
						dynamic.drawingCanvas.BeginStrokeF(pos);
					}
				}
			}
			lastMousePos = pos;
			dynamic.UpdateTexture();
		}

		public override void Resume()
		{
		}

		public override void Start()
		{
			// Each new drawing starts from a fully transparent canvas.
			dynamic.Clear();
		}

		public override void End()
		{
		}
	}
}
