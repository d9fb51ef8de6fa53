/*
 * Snaps the object's x to the main camera's left or right screen edge, keeping y and z. The edge
 * is taken at the object's own depth along the camera's forward axis. It runs only from Start, in
 * the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PositionateScreenBorder3D : MonoBehaviour
{
	public ScreenPositions screenPosition;
	private Transform t;
	
	void Awake () {
		t=transform;
	}
	
	// Use this for initialization
	public void Start () {
		UpdatePosition ();
	}
	
	void UpdatePosition () {
	
		if(t==null || Camera.main==null)
		  return;
	
		switch (screenPosition) {
			case ScreenPositions.LEFT:{
				// The viewport z is the object's distance along camera forward, found as the dot
				// product of the camera-to-object offset with forward.
				t.position=new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(0,0,Vector3.Dot(t.position-Camera.main.transform.position,Camera.main.transform.forward))).x,t.position.y,t.position.z);
				break;
			}
			case ScreenPositions.RIGHT:{
				t.position=new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(1,0,Vector3.Dot(t.position-Camera.main.transform.position,Camera.main.transform.forward))).x,t.position.y,t.position.z);
				break;
			}
		}
		
	}
}
