/*
 * Slides and tilts an arrow along its parent rect's bottom edge to follow the camera's yaw, and
 * recolours an image with the button's pressed and normal colours.
 */
using UnityEngine;
using UnityEngine.UI;


public class SpeechBubbleArrow : MonoBehaviour
{
	RectTransform parent;
	
	public Transform camera;
	public float angleOffset;

	public Button		button;
	public Image		image;
	
	public float range = 30;
	public float rot   = 30;

	// Use this for initialization
	void Start ()
	{
		// Update reads this rect every frame, so the parent must carry a RectTransform.
		this.parent    = this.transform.parent.GetComponent<RectTransform>();		
	}
	
	// Update is called once per frame
	void Update()
	{
		// Maps the offset yaw over a window of width range to a in 0..1, reversed. With range 30,
		// an angle of -15 gives 1, 0 gives 0.5, and 15 or beyond gives 0.
		float a = 1f-Mathf.Clamp( (MathUtils.FixAngle(camera.localEulerAngles.y - angleOffset) + range/2f)/range, 0, 1);
				
		// a of 0 puts the arrow at the left edge (xMin), and a of 1 at the right edge (xMax).
		this.transform.localPosition = new Vector3( Mathf.Lerp(parent.rect.xMin,parent.rect.xMax, a) , parent.rect.yMin, 0 ) ;
		// The tilt runs from -rot/2 at a of 0 to +rot/2 at a of 1.
		this.transform.localEulerAngles = new Vector3( 0, 0, -rot/2 + a*rot );
	}
	
	public void ButtonPress()
	{
		Debug.Log(">> ButtonPress()");
		
		image.color = button.colors.pressedColor;
	}
	
	public void ButtonRelease()
	{
		Debug.Log(">> ButtonRelease()");
		
		image.color = button.colors.normalColor;
	}
}
