using UnityEngine;

/// <summary>
/// A canvas the pixel size the RectTransform shows on screen; Screen2Canvas maps the pointer across it from 0 to 1.
/// </summary>
public class DDrawingArea {

	public int canvasWidth;
	public int canvasHeight;

	Vector3[] corners = new Vector3[4];

	public void SetRectTransform (RectTransform rect) {
		rect.GetWorldCorners (corners);
		canvasWidth = Mathf.Max (1, Mathf.RoundToInt (corners[2].x - corners[0].x));
		canvasHeight = Mathf.Max (1, Mathf.RoundToInt (corners[2].y - corners[0].y));
	}

	public Vector2 Screen2Canvas (Vector3 screenPos) {
		return new Vector2 ((screenPos.x - corners[0].x) / canvasWidth, (screenPos.y - corners[0].y) / canvasHeight);
	}
}
