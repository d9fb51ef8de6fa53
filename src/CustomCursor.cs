/*
 * Each frame, moves this object to the mouse's screen-pixel position and shows or hides the system
 * cursor according to hideCursor.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour 
{
	public bool hideCursor;

	private void Update () 
	{
		// Set every frame, so any other code that changes Cursor.visible is overwritten.
		Cursor.visible = !hideCursor;
		transform.position=Input.mousePosition;	
	}

	public void ShowCursor()
	{
		hideCursor = false;
	}

	public void HideCursor()
	{
		hideCursor = true;
	}
}
