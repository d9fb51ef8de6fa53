/*
 * Runs a 3D painting activity in which touches place trails, star particles or primitive shapes at
 * a fixed depth in front of the main camera, using either an AR rig or a plain device camera
 * chosen in Awake. Start loads models, icons and audio through a VFS and registers the activity;
 * drawing stays disabled until StartDrawing is called from the UI. Update ignores input over UI or
 * while drawing is disabled, stores the pressed screen point and dispatches to the current mode's
 * handler. Drawing frames and shape selection call a reward step that acts once per run through a
 * static flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class K5_GME_DAR : LearningActivity
{
	/// <summary>
	/// Set in Awake to the latest instance.
	/// </summary>
	public static K5_GME_DAR instance;

	/// <summary>
	/// The name of its single value is the card id passed to ActivityManager.
	/// </summary>
	[HideInInspector] public enum cards
	{
		UAC_PDAR
	};

	[Header ( "ArKit Settings" )]
	public GameObject AR;

	[Header ( "No ArKit Settings" )]
	public GameObject CamDevice;
	public GameObject CamCanvas;

	[Header ( "General Settings" )]
	public DRAWMODE drawMode;
	public Gradient colorPalette;
	public float brushSize = 1f;
	public float zDistFromPlayer = 30f;

	[Header ( "UI Settings" )]
	public RectTransform firstButtonSelected;
	public GameObject playButton;

	public GameObject controlsContainer;
	public GameObject controlsMain;
	public GameObject controlsShape;
	public GameObject controlsColor;

	public RectTransform indicator;
	public GameObject photoShutterAnimation;
	public Image colorHandle;

	[Header ( "UI Settings" )]
	public Image btnPen;
	public Image btnStar;
	public Image btnPalette;
	public Image btnShape;
	public Image btnPhoto;

	public Image btnShapeCircle;
	public Image btnShapeCube;
	public Image btnShapePyramid;
	public Image btnShapeRectangle;
	public Image btnShapeSphere;
	public Image btnShapeTriangle;

	[Header ( "Brush Settings" )]
	public TrailRenderer prefabLineTrail;
	public ParticleSystem prefabTrailStar;
	public Color brushStartColor;

	[Header ( "World Settings" )]
	public AudioClip cameraClick;

	private TrailRenderer currentTrailDraw;
	private MeshRenderer currentShape;
	private ParticleSystem currentParticlesPen;
	private Color brushCurrentColor = Color.red;
	private bool isDrawing;
	private GameObject[] shapes;
	private List<MeshRenderer> shapesMesh = new List<MeshRenderer> ();
	private bool trailCreated;
	private bool shapeCreated;

	/// <summary>
	/// Last pressed screen point; it is kept after release, so HandleTouchPosition keeps returning
	/// the final point.
	/// </summary>
	private Vector3 screenTouchPosition = Vector3.zero;

	[HideInInspector]
	public static string LABEL_PAINTED_3D = "3d_painted";

	//AUDIOS
	[Tooltip ( "Activity audiosource" )]
	public AudioSource audioSource;
	private bool inputActive;

	public enum DRAWMODE
	{
		NONE,
		PEN,
		STAR,
		SHAPE
	}

	private bool isMobile;
	public bool inArMode;

	[HideInInspector] public NoGyro noGyro;
	[HideInInspector] public bool touching3D;

	private VFS vfs;
	public UIHintVR uiHintVR;
	/// <summary>
	/// Static, so once set it stays true for the rest of the run and SetPaintedAC awards nothing
	/// more, even in a later instance.
	/// </summary>
	[HideInInspector] public static bool played;

	private void Awake ()
	{
		instance = this;

		ViewManager.instance.bannerCompanion.SetBannerWhite ();

		isMobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

		// With AR, the AR rig replaces the device camera and its canvas; otherwise AR is left as
		// set in the scene and inArMode stays false.
		if ( DataManager.instance.arIsSupported )
		{
			CamDevice.SetActive ( false );
			CamCanvas.SetActive ( false );
			AR.SetActive ( true );
			inArMode = true;
		}
		else
		{
			CamDevice.SetActive ( true );
			CamCanvas.SetActive ( true );
		}

		controlsContainer.SetActive ( false );
		// With no argument this hides both the colour and shape panels.
		ControlHandler ();
	}

	private void Start ()
	{
		vfs = new VFS ();

		// Asset-bundle mode looks in a language folder and then the root; otherwise it uses the
		// activity folder and the language's instruction folder.
		if ( ABManager.GetInstance () != null )
		{
			vfs.useAB = true;
			vfs.AddLocation ( "/" + DataManager.lang.ToString () + "/" );
			vfs.AddLocation ( "/" );
		}
		else
		{
			vfs.AddLocation ( "AssetBundle/K5_GME_DAR/" );
			vfs.AddLocation ( "AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang.ToString () + "/" );
		}

		shapes = new GameObject[]
		{
			vfs.Get<GameObject>("Models/Shapes/cube"),
			vfs.Get<GameObject>("Models/Shapes/pyramid"),
			vfs.Get<GameObject>("Models/Shapes/sphere"),
		};
		foreach ( GameObject shape in shapes )
		{
			shapesMesh.Add ( shape.GetComponent<MeshRenderer> () );
		}

		Sprite[] sprites = new Sprite[]
		{
			vfs.Get<Sprite> ( "icon_paint_space_tool_camera" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_color_palette" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_pencil" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_shape_circle" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_shape_cube" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_shape_pyramid" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_shape_rectangle" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_shape_sphere" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_shape_triangle" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_shapes" ),
			vfs.Get<Sprite> ( "icon_paint_space_tool_star" ),
		};

		// Icons are matched to buttons by texture name, not sprite name; a sprite whose texture
		// name matches no case is left unused.
		foreach ( Sprite item in sprites )
		{
			switch ( item.texture.name )
			{
				case "icon_paint_space_tool_camera":
					btnPhoto.sprite = item;
					break;

				case "icon_paint_space_tool_color_palette":
					btnPalette.sprite = item;
					break;

				case "icon_paint_space_tool_pencil":
					btnPen.sprite = item;
					break;

				case "icon_paint_space_tool_shape_circle":
					btnShapeCircle.sprite = item;
					break;

				case "icon_paint_space_tool_shape_cube":
					btnShapeCube.sprite = item;
					break;

				case "icon_paint_space_tool_shape_pyramid":
					btnShapePyramid.sprite = item;
					break;

				case "icon_paint_space_tool_shape_rectangle":
					btnShapeRectangle.sprite = item;
					break;

				case "icon_paint_space_tool_shape_sphere":
					btnShapeSphere.sprite = item;
					break;

				case "icon_paint_space_tool_shape_triangle":
					btnShapeTriangle.sprite = item;
					break;

				case "icon_paint_space_tool_shapes":
					btnShape.sprite = item;
					break;

				case "icon_paint_space_tool_star":
					btnStar.sprite = item;
					break;
			}
		}

		photoShutterAnimation.SetActive ( false );

		ActivityManager.isGame = true;
		ActivityManager.addCoinsDirectly = true;
		ActivityManager.instance.DisplayButtonExitFirst ();
		ActivityManager.activityIntelligence = "VIS";
		ActivityManager.instance.LoadInfoIntelligenceSimulate ( "K5_GME_DAR" );
		ActivityManager.instance.InitAttemps ( "K5_GME_DAR" );

		PrepareInstructions ();

		// With no slider, SetColor only disables drawing, so the brush keeps its initial red and
		// nothing is drawn until StartDrawing.
		SetColor ();
		OnClickButton ( firstButtonSelected );

		ActivityManager.instance.PlayTimer ();
	}

	private void Update ()
	{
		// Without AR, the NoGyro component is fetched lazily from the device camera.
		if ( !DataManager.instance.arIsSupported && noGyro == null )
		{
			noGyro = CamDevice.GetComponent<NoGyro> ();
		}

		//Return when clicked on UI
		if ( InputUITouched () )
		{
			return;
		}

		//Return when its not drawing
		if ( !isDrawing )
		{
			return;
		}

		// On touch devices this relies on Unity reporting the first touch as mouse button 0.
		if ( Input.GetMouseButton ( 0 ) )
		{
			screenTouchPosition = Input.mousePosition;
			inputActive = true;
		}
		else
		{
			inputActive = false;
		}

		switch ( drawMode )
		{
			case DRAWMODE.NONE:
				break;

			case DRAWMODE.PEN:
				DrawWithPen ();
				break;

			case DRAWMODE.SHAPE:
				DrawWithShape ();
				break;

			case DRAWMODE.STAR:
				DrawWithStar ();
				break;
		}
	}

	private void SetPaintedAC ()
	{
		if ( !played )
		{
			played = true;

			// Sets the activity's coin total to 5 and records the card option and a successful
			// attempt.
			ActivityManager.instance.coins.coinsTotalWon = 5; //acticity coin rewards
			ActivityManager.instance.SetOptionInCard ( true, cards.UAC_PDAR.ToString (), LABEL_PAINTED_3D, false );
			ActivityManager.instance.AddAttempt ( cards.UAC_PDAR.ToString (), K5_GME_DAR.LABEL_PAINTED_3D, true ); //Add attempt
		}
	}

	//Call from UI
	public void StartDrawing ()
	{
		uiHintVR.Show ();
		Interaction ( true );

		playButton.SetActive ( false );
		controlsContainer.SetActive ( true );
		// Create3D switches to SHAPE mode, and the SetMode call after it makes PEN the active
		// mode, with the cube already chosen as the shape.
		Create3D ( "cube" );
		SetMode ( "PEN" );

		StartCoroutine ( PlayIntroPait () );
	}

	#region PEN
	private void DrawWithPen ()
	{
		SetPaintedAC ();
		Vector3 pos = HandleTouchPosition ();

		if ( inputActive )
		{
			CreateStrokeTrail ( pos );
		}
		else
		{
			trailCreated = false;
		}
	}

	private void CreateStrokeTrail ( Vector3 pos )
	{
		SetPaintedAC ();

		// A new trail is created once per press; DrawWithPen clears trailCreated on release, so
		// the next press starts a separate line instead of extending this one.
		if ( !trailCreated )
		{
			currentTrailDraw = Instantiate ( prefabLineTrail );
			currentTrailDraw.widthMultiplier = brushSize;
			currentTrailDraw.startColor = brushCurrentColor;
			currentTrailDraw.endColor = brushCurrentColor;
			trailCreated = true;
		}

		// Moving the trail object is what draws: the TrailRenderer leaves its line along the path.
		currentTrailDraw.transform.position = pos;
	}

	//Called from UI
	public void SetColor ( Slider slider = null )
	{
		// Changing the colour disables drawing until Interaction(true) runs again.
		Interaction ( false );

		Color color = Color.black;
		if ( slider != null )
		{
			color = colorPalette.Evaluate ( slider.value );
			colorHandle.color = color;
			brushCurrentColor = color;
		}
	}

	public void SetSize ( int tam )
	{
		// Index 0 gives width 1 and index 2 gives 3; only trails created afterwards use it.
		brushSize = tam + 1;
	}
	#endregion



	#region COLORS
	//Called from UI. True to Show, False to Hide.
	public void ColorControl ( bool show )
	{
		if ( show )
		{
			ControlHandler ( controlsColor );
		}
		else
		{
			ControlHandler ();
		}
	}
	#endregion


	#region CONTROL_BTNS
	//Called from UI. Null to Hide controls and show drawings.
	public void ControlHandler ( GameObject control = null )
	{
		// Both panels are hidden before the requested one is shown, so at most one of them stays
		// open.
		controlsColor.SetActive ( false );
		controlsShape.SetActive ( false );

		if ( control != null )
		{
			control.SetActive ( true );
		}
	}
	#endregion

	#region SHAPES
	//Called from UI, source
	public void Create3D ( string obj_name = "cube" )
	{
		SetPaintedAC ();

		foreach ( MeshRenderer shapeMesh in shapesMesh )
		{
			// Compares against loaded prefab names such as "cube"; if none matches, currentShape
			// keeps its previous value.
			if ( shapeMesh.transform.name == obj_name )
			{
				currentShape = shapeMesh;
			}
		}

		ControlHandler ();
		SetMode ( "SHAPE" );
		Interaction ( true );
	}


	private void DrawWithShape ()
	{
		//return if he is touching or manipulating a 3D object
		if ( touching3D )
		{
			return;
		}

		SetPaintedAC ();
		// Shapes are placed 2 units beyond the pen depth.
		Vector3 pos = HandleTouchPosition ( 2f );

		if ( inputActive )
		{
			CreateShape ( pos );
		}
		else
		{
			shapeCreated = false;
		}
	}

	private void CreateShape ( Vector3 pos )
	{
		// One shape per press; DrawWithShape clears shapeCreated on release.
		if ( !shapeCreated )
		{
			GameObject shape = Instantiate ( currentShape, pos, Quaternion.identity ).gameObject;

			Color color = ViewManager.instance.GetColor ();
			// The colour comes from ViewManager, not the brush slider; reading material gives this
			// instance its own material copy, so the prefab is unchanged.
			shape.GetComponent<MeshRenderer> ().material.color = color;
		}

		shapeCreated = true;
	}
	#endregion

	#region STAR
	private void DrawWithStar ()
	{
		SetPaintedAC ();
		Vector3 pos = HandleTouchPosition ();
		// Each frame with input spawns a new star emitter at the point; the field keeps the
		// newest, which follows the touch and is stopped once input ends.
		if ( inputActive )
		{
			currentParticlesPen = Instantiate ( prefabTrailStar, pos, Quaternion.identity );
		}

		if ( currentParticlesPen != null )
		{
			if ( inputActive )
			{
				currentParticlesPen.transform.position = pos;
			}
			else
			{
				currentParticlesPen.Stop ();
			}
		}
	}
	#endregion

	private Vector3 HandleTouchPosition ( float zAxisAdition = 0f )
	{
		Vector3 touchPos = screenTouchPosition;
		// mousePosition has z 0, so depth is zDistFromPlayer plus the extra, e.g. 30 + 2 = 32
		// units from the camera for shapes.
		touchPos.z = touchPos.z + zDistFromPlayer + zAxisAdition;
		return Camera.main.ScreenToWorldPoint ( touchPos );
	}

	//Call from UI
	public void Interaction ( bool enabled )
	{
		isDrawing = enabled;
	}

	//Call from UI
	public void OnClickButton ( RectTransform rect )
	{
		// Reparents the selection indicator under the clicked button and centres it there.
		indicator.transform.SetParent ( rect.transform );
		indicator.anchoredPosition = Vector3.zero;
	}

	//Call from UI
	public void SetMode ( string mode )
	{
		// Unknown mode strings leave drawMode unchanged.
		switch ( mode )
		{
			case "PEN":
				drawMode = DRAWMODE.PEN;
				break;

			case "SHAPE":
				drawMode = DRAWMODE.SHAPE;
				break;

			case "STAR":
				drawMode = DRAWMODE.STAR;
				break;
		}

	}

	public void TakePicture ()
	{
		Debug.Log ( " - TakePicture()" );
		StartCoroutine ( TakePictureCR () );
	}

	IEnumerator TakePictureCR ()
	{
		// Controls are hidden and 0.1 s passes so the screenshot, named with a timestamp, is taken
		// without them; the shutter effect and click follow 0.5 s later and last 1.5 s before the
		// controls return.
		controlsContainer.SetActive ( false );

		yield return new WaitForSeconds ( 0.1f );
		ScreenshotManager.SaveScreenshot ( "abcworld_3d_art_" + DateTime.Now.ToString ( "yyyy-MM-dd_HH-mm-ss" ), "ABCWorld", "png" );
		yield return new WaitForSeconds ( 0.5f );
		photoShutterAnimation.SetActive ( true );
		audioSource.PlayOneShot ( cameraClick );
		yield return new WaitForSeconds ( 1.5f );
		photoShutterAnimation.SetActive ( false );

		controlsContainer.SetActive ( true );
	}

	//Find out whether the touch input is consumed by UI or not, and return true or false respectively.
	private bool InputUITouched ()
	{
		//unity remote or builid mobile touch
		if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
		{
			// With no touches, input counts as not over UI; otherwise only the first touch's
			// finger is tested.
			if ( Input.touchCount > 0 )
			{
				return EventSystem.current.IsPointerOverGameObject ( Input.GetTouch ( 0 ).fingerId );
			}
			else
			{
				return false;
			}
		}

		//in editor
		return EventSystem.current.IsPointerOverGameObject ();
	}

	#region INSTRUCTIONS
	void PrepareInstructions ()
	{
		instructionsCompanion = new List<AudioClip> ();
		AudioClip audio = vfs.Get<AudioClip> ( "companion_intro_paint_in_surrounding" );
		instructionsCompanion.Add ( audio );
	}

	IEnumerator PlayIntroPait ()
	{
		ViewManager.instance.ReviewSizeDevice ();
		// Relies on PrepareInstructions, called in Start, having filled the list.
		audioSource.clip = instructionsCompanion [ 0 ];
		audioSource.Play ();

		if ( !audioSource.clip )
		{
			Debug.Log ( "NULL" );
		}

		ViewManager.instance.bannerCompanion.SetDobleLineSize ( DataManager.instance.GetTextActivities ( "companion_intro_paint_in_surrounding" ) );
		// The banner stays for the clip length plus 3 s, e.g. a 4 s clip gives 7 s.
		ViewManager.instance.bannerCompanion.ShowMessage ( audioSource.clip.length + 3f );

		yield return new WaitForSeconds ( audioSource.clip.length );
	}
	#endregion
}
