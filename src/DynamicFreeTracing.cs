/*
 * Runs a tracing exercise in which an animated hand first demonstrates every stroke of a pattern,
 * and the player then traces each stroke with the mouse while the trace is checked against the
 * pattern within maxError. A pattern is an array of strokes, and each stroke is a polyline in
 * canvas units, where the image spans 0 to 1 on both axes. Screen2Canvas and Canvas2World convert
 * to and from that space using the rects refreshed by ComputeScreenRect. Live ink goes into
 * drawingCanvas and is mirrored to textureOver, while accepted strokes are blended into
 * pixelsUnder behind it. A StateMachine sequences the example, drawing, feedback and replay
 * states, and Update advances it once per frame.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = System.Object;

public class DynamicFreeTracing : Dynamic
{
	//---------------------------- Public Vars ---------------------------------
	[Header("Parameters")]
	public float maxError = 0.1f;
	/// <summary>
	/// Pen size as a fraction of the texture size; for example, 0.1 on a 400x400 canvas gives a
	/// 40x40 pixel pen.
	/// </summary>
	public float penThickness = 0.1f;
	/// <summary>
	/// Demonstration speed in canvas units per second; at 1 the hand crosses the full image width
	/// in one second.
	/// </summary>
	public float animationVel = 1.0f;

	public RawImage imageOver;
	public RawImage imageUnder;
	public RawImage imageBase;
	public bool aspectRatioFix;

	protected DCanvas drawingCanvas;

	/// <summary>
	/// Layer of accepted strokes, shown through textureUnder; PasteDrawing blends the live ink into
	/// it.
	/// </summary>
	private Color32[] pixelsUnder;
	protected Texture2D textureOver;
	protected Texture2D textureUnder;

	private Rect screenRec;
	private Rect worldRec;

	private RectTransform imageRT;
	private Canvas canvas;

	private StateMachine stateMachine;
	private bool started;

	public float reactionDuration;
	public Color colorRight;

	public Color colorStroke;
	public AudioSource audioRight;
	public AudioSource audioWrong;
	public Color colorWrong;

	/// <summary>
	/// Scale factors for canvas coordinates. Both stay 1 here, so canvas space is the unit square
	/// over the image.
	/// </summary>
	private float aspectRatioX = 1.0f;
	private float aspectRatioY = 1.0f;
	private int canvasWidth;
	private int canvasHeight;

	public RectTransform exampleHand;
	public RectTransform drawIndicator;
	private float aspectRatio;
	private Vector2[][] pattern;
	[HideInInspector]
	public int pointCount;
	/// <summary>
	/// Number of further RecordPoint calls to skip before the next sample is stored.
	/// </summary>
	private int pointWait;
	public int maxPoints = 50;
	[HideInInspector]
	public Vector2[] pointCache = new Vector2[50];
	/// <summary>
	/// Gap between stored samples, doubled each time the cache fills. With a step of s, one call in
	/// every s+1 is stored.
	/// </summary>
	int pointStep = 1;

	[HideInInspector]
	public Action onStrokeRightCallback;
	[HideInInspector]
	public Action onStrokeWrongCallback;
	[HideInInspector]
	public Action onPathFinishCallback;
	public bool showDrawIndicator = true;
	public bool isCursive = true;
	public bool useCheckPoints;

	/// <summary>
	/// Resets the sampler so that the next RecordPoint call is stored and the sampling rate is back
	/// to every other call.
	/// </summary>
	void StartPointRecording()
	{
		pointWait = 0;
		pointStep = 1;
		pointCount = 0;
	}
	public Action<Vector2> onTracePoint;
	public Action onStrokeImmediateWrongCallback;
	/// <summary>
	/// Stores a thinned history of the trace in a fixed-size buffer. When the buffer is full, every
	/// second sample is kept and the step doubles; for example, a full 50-entry cache keeps indexes
	/// 0, 2, …, 48 as 25 entries, and later samples are then taken every third call. The z
	/// component is dropped on storage.
	/// </summary>
	void RecordPoint(Vector3 point)
	{
		if (pointWait > 0)
		{
			pointWait--;
		}
		else
		{
			if (pointCount >= pointCache.Length)
			{
				int newPointCount = pointCount / 2;
				for (int i = 0; i < newPointCount; i++)
				{
					pointCache[i] = pointCache[i * 2];
				}
				pointCount = newPointCount;
				pointStep *= 2;
			}
			pointCache[pointCount++] = point;
			pointWait = pointStep;
		}
	}

	/// <summary>
	/// Drops all states, so no further tracing or animation runs until StartDrawing pushes a new
	/// sequence.
	/// </summary>
	public void Cancel()
    {
		stateMachine.Clear();
    }


	//------------ Public Methods ---------------
	public void StartDrawing(Vector2[][] pattern, Texture2D template)
	{
		// Allows StartDrawing to run before Unity calls Start, since canvas, textures and
		// stateMachine must exist first.
		if (!started)
			Start();
		StartPointRecording();
		imageBase.texture = template;
		imageOver.color = imageUnder.color = colorStroke;
		this.pattern = pattern;
		Clear();

		// Begins with the full demonstration; ExampleState switches to DrawingState once every
		// stroke has been shown.
		stateMachine.PushState(new ExampleState(this));
	}


	/// <summary>
	/// Maps canvas units to world space over the image rect; for example, (0.5, 0.5) gives the
	/// world centre of the image.
	/// </summary>
	public Vector3 Canvas2World(Vector3 p, float z)
	{
		ComputeScreenRect();

		return new Vector3(p.x * worldRec.width / aspectRatioX + worldRec.x,
			p.y * worldRec.height / aspectRatioY + worldRec.y,
			z);
	}

	/// <summary>
	/// Maps a screen pixel to canvas units relative to the image's on-screen rect, where the
	/// lower-left corner is (0,0) and the upper-right corner is (1,1).
	/// </summary>
	protected Vector2 Screen2Canvas(Vector3 p)
	{
		ComputeScreenRect();

		return new Vector2((p.x - screenRec.x) / screenRec.width * aspectRatioX,
			(p.y - screenRec.y) / screenRec.height * aspectRatioY);
	}

	public void SetShowDrawIndicator(bool show)
    {
		showDrawIndicator = show;
		if (!show && drawIndicator.gameObject.activeSelf)
			drawIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Recomputes the image's axis-aligned bounds both in world space and in screen pixels, so the
    /// conversions follow any move or rescale of the image.
    /// </summary>
    protected void ComputeScreenRect()
	{
		Vector3[] corners = new Vector3[4];
		imageRT.GetWorldCorners(corners);

		float minX = float.PositiveInfinity;
		float maxX = float.NegativeInfinity;
		float minY = float.PositiveInfinity;
		float maxY = float.NegativeInfinity;
		float minXw = float.PositiveInfinity;
		float maxXw = float.NegativeInfinity;
		float minYw = float.PositiveInfinity;
		float maxYw = float.NegativeInfinity;
		for (int i = 0; i < 4; i++)
		{
			if (corners[i].x < minXw)
				minXw = corners[i].x;
			if (corners[i].x > maxXw)
				maxXw = corners[i].x;
			if (corners[i].y < minYw)
				minYw = corners[i].y;
			if (corners[i].y > maxYw)
				maxYw = corners[i].y;

			// Converts with a null camera, which treats world coordinates as screen-space overlay
			// positions.
			Vector3 p = RectTransformUtility.WorldToScreenPoint(null, corners[i]);
			if (p.x < minX)
				minX = p.x;
			if (p.x > maxX)
				maxX = p.x;
			if (p.y < minY)
				minY = p.y;
			if (p.y > maxY)
				maxY = p.y;
			corners[i] = p;
		}

		screenRec = new Rect(minX, minY, maxX - minX, maxY - minY);
		worldRec = new Rect(minXw, minYw, maxXw - minXw, maxYw - minYw);
	}

	/// <summary>
	/// Makes the image square on screen and then sizes the textures and drawing buffer to its pixel
	/// size. The shown canvas references are looked up but are not used further in this method.
	/// </summary>
	public void InitCanvas()
	{
		imageRT = imageBase.GetComponent<RectTransform>();
		ComputeScreenRect();
		// Shrinks the longer axis to match the shorter one; for example, a 400x800 image gets a y
		// scale of 0.5 and becomes 400x400.
		if (screenRec.height > screenRec.width)
		{
			imageRT.localScale = new Vector3(1,
				screenRec.width / screenRec.height, 1);
		}
		else
		{
			imageRT.localScale = new Vector3(screenRec.height / screenRec.width, 1, 1);
		}

		// The rect is measured again because the scale change above altered the image's screen
		// size.
		ComputeScreenRect();
		canvas = GetComponentInParent<Canvas>();

		ComputeScreenRect();

		canvasWidth = (int)screenRec.width;
		canvasHeight = (int)screenRec.height;
		// Forces a square texture using the larger side, so the pixel aspect stays 1:1 even if the
		// screen rect is not quite square.
		if (aspectRatioFix)
		{
			int maxSize = Mathf.Max(canvasWidth, canvasHeight);
			canvasWidth = canvasHeight = maxSize;
		}
		aspectRatio = (float)canvasWidth/canvasHeight;

		textureOver = new Texture2D(canvasWidth, canvasHeight, TextureFormat.ARGB32, false);
		pixelsUnder = new Color32[canvasWidth * canvasHeight];
		drawingCanvas = new DCanvas();
		drawingCanvas.Resize(canvasWidth, canvasHeight);
		// The final argument to DPen is passed through unchanged. The pen colour is opaque white,
		// so the visible colour comes from the tint on imageOver.
		drawingCanvas.pen = new DPen((int)(canvasWidth * penThickness), (int)(canvasHeight * penThickness),
			1);
		drawingCanvas.pen_color = new Color32(255, 255, 255, 255);

		imageOver.texture = textureOver;

		textureUnder = new Texture2D(canvasWidth, canvasHeight, TextureFormat.ARGB32, false);
		imageUnder.texture = textureUnder;
	}

	public void UpdateTextureOver()
	{
		textureOver.SetPixels32(drawingCanvas.pixels);
		textureOver.Apply(false);
	}

	public void UpdateTextureUnder()
	{
		textureUnder.SetPixels32(pixelsUnder);
		textureUnder.Apply(false);
	}

	public void Clear()
	{
		ClearOver();
		ClearUnder();
	}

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
	/// Commits the live ink to the under layer. Each pixel is blended by the ink's alpha, so opaque
	/// ink replaces the pixel and transparent ink keeps it. The over buffer is then wiped for the
	/// next stroke.
	/// </summary>
	public void PasteDrawing()
	{
		for (int i = 0; i < drawingCanvas.pixels.Length; i++)
		{
			// Indexes pixelsUnder with the over canvas index; both were sized from canvasWidth and
			// canvasHeight in InitCanvas.
			pixelsUnder[i] = Color32.Lerp(pixelsUnder[i], drawingCanvas.pixels[i],
				drawingCanvas.pixels[i].a/255f);
		}

		UpdateTextureUnder();

		ClearOver();
	}

	void Start()
	{
		// Guarded because StartDrawing may already have initialised the component before Unity
		// calls Start.
		if (!started)
		{
			pointCache = new Vector2[maxPoints];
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

	#region States
	//---------------------------- DrawingState States ---------------------------------
	class DrawingState : StateMachine.State
	{
		float t;

		int strokeIndex;
		int segmentIndex;
		float segmentLLength;
		bool drawing;
		DynamicFreeTracing dynamic;
		Vector2 lastMousePos;
		bool isPoint;
		Vector3 checkPoint;
		public DrawingState(DynamicFreeTracing d)
		{
			dynamic = d;
		}

		/// <summary>
		/// Each frame this follows the pen. On press, the start is checked against the stroke's
		/// first vertex. While moving, the code finds which pattern vertices the latest mouse step
		/// passed, finishes the stroke at its end, or checks the distance to the nearest segment.
		/// On release, the end is checked against the last vertex.
		/// </summary>
		public override void Update()
		{
			Vector2 mousePos = dynamic.Screen2Canvas(Input.mousePosition);
			if (drawing)
			{
				Vector2 mouseSpeed = mousePos - lastMousePos;
				// Skips frames without movement; this also keeps the divisions by the squared step
				// length below away from zero.
				if (mouseSpeed.magnitude > 0.00000001f)
				{
					dynamic.drawingCanvas.NextStrokeF(mousePos);
					if (dynamic.onTracePoint != null)
						dynamic.onTracePoint(mousePos);
					dynamic.RecordPoint(mousePos);
					int bSegment = segmentIndex;
                    
					// Walks back from segmentIndex while each vertex lies within maxError of the
					// segment from lastMousePos to mousePos. For example, a step from (0.2,0.2) to
					// (0.3,0.2) against vertex (0.25,0.25) gives tt 0.5 and distance 0.05, which
					// passes when maxError is 0.1.
					while (bSegment > 0)
					{
						Vector2 P = dynamic.pattern[strokeIndex][bSegment];
						Vector2 U = P - lastMousePos;
						float tt = (Vector2.Dot(U, mouseSpeed) / Vector2.Dot(mouseSpeed, mouseSpeed));
						tt = Mathf.Clamp(tt, 0, 1);
						if ((lastMousePos + mouseSpeed * tt - P).sqrMagnitude > dynamic.maxError * dynamic.maxError)
							break;
						bSegment--;

					}
					// Walks forward by the same test, so a fast stroke can jump over several
					// vertices in one frame.
					int eSegment = segmentIndex;
					while (eSegment < dynamic.pattern[strokeIndex].Length - 1)
					{
						Vector2 P = dynamic.pattern[strokeIndex][eSegment + 1];
						Vector2 U = P - lastMousePos;
						float tt = (Vector2.Dot(U, mouseSpeed) / Vector2.Dot(mouseSpeed, mouseSpeed));
						tt = Mathf.Clamp(tt, 0, 1);
						if ((lastMousePos + mouseSpeed * tt - P).sqrMagnitude > dynamic.maxError * dynamic.maxError)
							break;
						eSegment++;
					}
					// The step reached the final vertex. The stroke ends if it is a point, if the
					// mouse has projected past the end of the last segment (tt≥1), or if the next
					// stroke starts where this one ends.
					if (dynamic.pattern[strokeIndex].Length - 1 == eSegment)
					{
						Vector2 P = dynamic.pattern[strokeIndex][dynamic.pattern[strokeIndex].Length - 2];
						Vector2 U = dynamic.pattern[strokeIndex][dynamic.pattern[strokeIndex].Length - 1] - P;
						float tt = (Vector2.Dot(mousePos - P, U) / Vector2.Dot(U, U));
						if (isPoint || tt >= 1 || (strokeIndex < dynamic.pattern.Length - 1 && (dynamic.pattern[strokeIndex + 1][0] -
							dynamic.pattern[strokeIndex][dynamic.pattern[strokeIndex].Length - 1]).magnitude < 0.001))
						{
							StrokeFinished();
							Debug.Log("finished " + tt);
							return;
						}
					}
					else
					{
						// Finds the nearest point on segments bSegment to eSegment, and the trace
						// fails if that point is farther than maxError. On success, segmentIndex
						// moves to the closest segment, so progress follows the trace.
						float minDist = float.PositiveInfinity;
						int nodeIdx = 0;
						for (int i = bSegment; i <= eSegment; i++)
						{
							Vector2 P = dynamic.pattern[strokeIndex][i];
							Vector2 U = dynamic.pattern[strokeIndex][i + 1] - P;
							float tt = (Vector2.Dot(mousePos - P, U) / Vector2.Dot(U, U));
							tt = Mathf.Clamp(tt, 0, 1);
							Vector2 pattPos = P + U * tt;
							float dist = (pattPos - mousePos).sqrMagnitude;
							if (dist < minDist)
							{
								minDist = dist;
								nodeIdx = i;
							}
							if (dist > 10000000)
							{
								Debug.Log("error goes here");
							}
						}

						if (minDist > 10000000)
						{
							Debug.Log("error goes here");
						}
						if (minDist > dynamic.maxError * dynamic.maxError)
						{
							WrongTrace(Mathf.Sqrt(minDist));
							return;
						}
						else
						{
							segmentIndex = nodeIdx;
						}
					}
				}
				// A release counts as wrong if it is farther than maxError from the stroke's last
				// vertex. A release near the end only stops drawing.
				if (Input.GetMouseButtonUp(0))
				{
					drawing = false;
					if ((mousePos - dynamic.pattern[strokeIndex][dynamic.pattern[strokeIndex].Length - 1]).magnitude > dynamic.maxError)
					{
						WrongTrace((mousePos - dynamic.pattern[strokeIndex][dynamic.pattern[strokeIndex].Length - 1]).magnitude);
						return;
					}
				}
			}
			else
			{
				// Presses are ignored while a UI element is selected in the EventSystem, so clicks
				// on buttons do not start a trace.
				if (Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null)
				{
					dynamic.drawIndicator.gameObject.SetActive(false);
					drawing = true;
					dynamic.drawingCanvas.BeginStrokeF(mousePos);
					segmentIndex = 0;
					if ((mousePos - dynamic.pattern[strokeIndex][0]).magnitude > dynamic.maxError)
					{
						WrongTrace((mousePos - dynamic.pattern[strokeIndex][0]).magnitude);
						return;
					}
				}
			}
			// Updated even when not drawing, so the first movement after a press is measured from
			// the press point.
			lastMousePos = mousePos;

			dynamic.UpdateTextureOver();
		}
		/// <summary>
		/// Pushes the wrong-answer feedback for the current stroke; the immediate callback fires
		/// before that state starts.
		/// </summary>
		void WrongTrace(float distance)
		{
			drawing = false;
			segmentIndex = 0;
			if (dynamic.onStrokeImmediateWrongCallback != null)
				dynamic.onStrokeImmediateWrongCallback();
			dynamic.stateMachine.PushState(new WrongTraceState(dynamic, strokeIndex));
		}

		/// <summary>
		/// Advances to the next stroke. After the last stroke, the pattern-finished state replaces
		/// this state.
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
				if (dynamic.isCursive)
				{
					// In cursive mode, a stroke that starts within 0.01 of the previous end is
					// committed at once, and drawing continues without pause or feedback
					// animation.
					if ((dynamic.pattern[strokeIndex][0] -
					 dynamic.pattern[strokeIndex - 1][dynamic.pattern[strokeIndex - 1].Length - 1]).magnitude < 0.01f)
					{
						dynamic.PasteDrawing();

						if (dynamic.onStrokeRightCallback != null)
						{
							dynamic.onStrokeRightCallback();
						}
						drawing = true;
					}
					else
					{
						dynamic.stateMachine.PushState(new StrokeFinishedState(dynamic));
					}
				}
				else
				{
					dynamic.stateMachine.PushState(new StrokeFinishedState(dynamic));
				}
			}
		}

		/// <summary>
		/// Recomputes data for the current stroke. A stroke whose total polyline length is under
		/// 0.05 counts as a point, so reaching its end finishes it at once. It also moves the
		/// indicator to the stroke start and restarts sampling.
		/// </summary>
		public override void Resume()
		{
			float patternLength = 0;
			for (int i = 1; i < dynamic.pattern[strokeIndex].Length; i++)
			{
				patternLength += (dynamic.pattern[strokeIndex][i] - dynamic.pattern[strokeIndex][i - 1]).magnitude;
			}
			isPoint = patternLength < 0.05f;

			dynamic.drawIndicator.gameObject.SetActive(dynamic.showDrawIndicator);
			dynamic.drawIndicator.position = dynamic.Canvas2World(dynamic.pattern[strokeIndex][0],
				0);

			dynamic.StartPointRecording();
		}

		/// <summary>
		/// Clears both layers and places the indicator on the first vertex of the pattern.
		/// </summary>
		public override void Start()
		{
			dynamic.drawingCanvas.BeginStrokeF(dynamic.pattern[0][0]);
			dynamic.Clear();
			dynamic.drawIndicator.gameObject.SetActive(dynamic.showDrawIndicator);
			dynamic.drawIndicator.position = dynamic.Canvas2World(dynamic.pattern[0][0],
				0);
		}

		public override void End()
		{
			dynamic.drawIndicator.gameObject.SetActive(false);
		}
	}

	//---------------------------- PatternFinished States ---------------------------------
	class PatternFinishedState : StrokeFinishedState
	{
		public PatternFinishedState(DynamicFreeTracing d) : base(d)
		{

		}

		/// <summary>
		/// Plays the same success feedback as a single stroke and also reports that the whole
		/// pattern is done.
		/// </summary>
		public override void Start()
		{
			base.Start();
			if (dynamic.onPathFinishCallback != null)
			{
				dynamic.onPathFinishCallback();
			}
		}

		/// <summary>
		/// Left empty so the per-stroke right callback does not fire at the end of the pattern.
		/// </summary>
		public override void End()
		{

		}
	}

	//---------------------------- StrokeFinished States ---------------------------------
	class StrokeFinishedState : StateMachine.State
	{
		/// <summary>
		/// Countdown from reactionDuration to zero, in seconds.
		/// </summary>
		float t;
		protected DynamicFreeTracing dynamic;

		public StrokeFinishedState(DynamicFreeTracing d)
		{
			dynamic = d;
		}
		/// <summary>
		/// After the countdown ends, this restores the stroke tint, commits the ink to the under
		/// layer and pops back to the previous state.
		/// </summary>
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

		/// <summary>
		/// Tints the live ink with colorRight and plays the success sound for the reaction period.
		/// </summary>
		public override void Start()
		{
			t = dynamic.reactionDuration;
			dynamic.imageOver.color = dynamic.colorRight;
			dynamic.audioRight.Play();
		}

		public override void End()
		{
			if (dynamic.onStrokeRightCallback != null)
			{
				dynamic.onStrokeRightCallback();
			}
		}
	}

	//---------------------------- WrongTrace States ---------------------------------
	class WrongTraceState : StateMachine.State
	{
		float t;
		DynamicFreeTracing dynamic;
		int stroke;
		public WrongTraceState(DynamicFreeTracing d, int st)
		{
			stroke = st;
			dynamic = d;
		}
		/// <summary>
		/// After the countdown ends, the wrong ink is discarded and this state is replaced by a
		/// replay of the failed stroke. The failed stroke's ink is never pasted into the under
		/// layer.
		/// </summary>
		public override void Update()
		{
			t -= Time.deltaTime;
			if (t < 0)
			{
				dynamic.imageOver.color = dynamic.colorStroke;
				dynamic.ClearOver();
				dynamic.stateMachine.ChangeState(new StrokeExampleState(dynamic, stroke));
			}
		}

		/// <summary>
		/// Tints the live ink with colorWrong and plays the error sound.
		/// </summary>
		public override void Start()
		{
			t = dynamic.reactionDuration;
			dynamic.imageOver.color = dynamic.colorWrong;
			dynamic.audioWrong.Play();
		}

		public override void End()
		{
			if (dynamic.onStrokeWrongCallback != null)
            {
				dynamic.onStrokeWrongCallback();
			}
		}
	}

	//---------------------------- StrokeExample States ---------------------------------
	class StrokeExampleState : StateMachine.State
	{
		float t;

		int strokeIndex;
		int segmentIndex;
		float segmentLength;

		DynamicFreeTracing dynamic;

		public StrokeExampleState(DynamicFreeTracing d, int strokeIndex)
		{
			this.strokeIndex = strokeIndex;
			dynamic = d;
		}

		public override void Update()
		{
			t += dynamic.animationVel * Time.deltaTime;
			// segmentLength holds the first segment's length from Start, so segment zero is
			// animated first. Several segments can be consumed in one frame when the speed is
			// high.
			while (t > segmentLength)
			{
				t -= segmentLength;
				dynamic.drawingCanvas.NextStrokeF(
					dynamic.pattern[strokeIndex][segmentIndex]);

				segmentIndex++;
				// The stroke has no further segment; the demo ink is cleared and control pops back
				// so the player can retry.
				if (segmentIndex > dynamic.pattern[strokeIndex].Length - 2)
				{
					segmentIndex = 0;
					strokeIndex = 0;
					dynamic.ClearOver();
					dynamic.stateMachine.PopState();
					return;
				}

				segmentLength = (dynamic.pattern[strokeIndex][segmentIndex + 1] -
					dynamic.pattern[strokeIndex][segmentIndex]).magnitude;
			}

			// Position along the current segment in proportion to the distance travelled; for
			// example, t 0.02 on a segment of length 0.05 lies 40% of the way.
			Vector3 point = Vector2.Lerp(dynamic.pattern[strokeIndex][segmentIndex],
				dynamic.pattern[strokeIndex][segmentIndex + 1],
				t / segmentLength);
			dynamic.drawingCanvas.NextStrokeF(point);

			dynamic.exampleHand.position = dynamic.Canvas2World(point, 0);
			dynamic.UpdateTextureOver();
		}

		public override void Start()
		{
			dynamic.drawingCanvas.BeginStrokeF(dynamic.pattern[strokeIndex][0]);
			segmentLength = (dynamic.pattern[strokeIndex][1] - dynamic.pattern[strokeIndex][0]).magnitude;
			dynamic.exampleHand.gameObject.SetActive(true);
		}

		public override void End()
		{
			dynamic.exampleHand.gameObject.SetActive(false);
		}
	}


	//---------------------------- Example States ---------------------------------
	class ExampleState : StateMachine.State
	{
		float t;

		int strokeIndex;
		int segmentIndex;
		float segmentLength;

		DynamicFreeTracing dynamic;

		public ExampleState(DynamicFreeTracing d)
		{
			dynamic = d;
		}

		public override void Update()
		{
			// Distance along the strokes advances by animationVel·deltaTime. At speed 1 and 0.02 s
			// per frame, this is 0.02 canvas units per frame.
			t += dynamic.animationVel * Time.deltaTime;
			while (t > segmentLength)
			{
				t -= segmentLength;
				dynamic.drawingCanvas.NextStrokeF(
					dynamic.pattern[strokeIndex][segmentIndex]);

				segmentIndex++;
				if (segmentIndex > dynamic.pattern[strokeIndex].Length - 2)
				{
					segmentIndex = 0;
					strokeIndex++;
					if (strokeIndex >= dynamic.pattern.Length)
					{
						strokeIndex = 0;
						dynamic.Clear();
						// Once every stroke has been shown, the demo ink is wiped and tracing
						// starts in place of this state.
						dynamic.stateMachine.ChangeState(new DrawingState(dynamic));
						return;
					}
					
					// Starts a separate canvas stroke so that consecutive strokes are not joined
					// by a line.
					dynamic.drawingCanvas.BeginStrokeF(
					dynamic.pattern[strokeIndex][0]);
				}

				segmentLength = (dynamic.pattern[strokeIndex][segmentIndex + 1] -
					dynamic.pattern[strokeIndex][segmentIndex]).magnitude;
			}

			Vector3 point = Vector2.Lerp(dynamic.pattern[strokeIndex][segmentIndex],
				dynamic.pattern[strokeIndex][segmentIndex + 1],
				t / segmentLength);
			dynamic.drawingCanvas.NextStrokeF(point);

			dynamic.exampleHand.position = dynamic.Canvas2World(point, 0);
			dynamic.UpdateTextureOver();
		}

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
	#endregion
}
