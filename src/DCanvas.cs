using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pixel canvas drawn on the CPU. Strokes stamp the pen along the pointer's path into pixels (w*h,
/// row by row from the bottom, as Texture2D.SetPixels32 reads them); stroke points are given across the
/// canvas from 0 to 1, as DynamicTracing's patterns and DDrawingArea.Screen2Canvas give them. With a tester (the template's opaque
/// pixels) a stroke that leaves the shape sets err, and getEval is the covered share of the shape.
/// </summary>
public class DCanvas {

	public Color32[] pixels = new Color32[0];
	public DPen pen = new DPen (1, 1);
	public Color32 pen_color = new Color32 (255, 255, 255, 255);
	public bool eraserMode;
	public bool err;
	public float brushNoise;
	public float brushFade;

	int width, height;
	bool[] tester;
	Vector2 last;
	float ink;
	List<Color32[]> undo = new List<Color32[]> ();
	List<Color32[]> redo = new List<Color32[]> ();

	public void Resize (int w, int h) {
		width = Mathf.Max (1, w);
		height = Mathf.Max (1, h);
		pixels = new Color32[width * height];
		tester = null;
	}

	/// <summary>The allowed shape is the template's opaque pixels, scaled to the canvas.</summary>
	public void CreateTester (Texture2D template) {
		tester = new bool[width * height];
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
				tester[y * width + x] = template.GetPixel (x * template.width / width, y * template.height / height).a > 0.5f;
	}

	public void BeginStrokeF (Vector2 p) {
		p = ToPixels (p);
		last = p;
		Stamp (p, false);
	}

	public void NextStrokeF (Vector2 p) {
		Line (p, false);
	}

	public void BeginBrushStrokeF (Vector2 p) {
		p = ToPixels (p);
		ink = 1f;
		last = p;
		Stamp (p, true);
	}

	public void NextBrushStrokeF (Vector2 p) {
		Line (p, true);
	}

	Vector2 ToPixels (Vector2 p) {
		return new Vector2 (p.x * width, p.y * height);
	}

	void Line (Vector2 p, bool brush) {
		p = ToPixels (p);
		float dist = Vector2.Distance (last, p);
		int steps = Mathf.Max (1, Mathf.CeilToInt (dist));
		Vector2 from = last;
		for (int i = 1; i <= steps; i++) {
			if (brush)
				ink = Mathf.Max (0f, ink - brushFade * dist / steps);
			Stamp (Vector2.Lerp (from, p, (float)i / steps), brush);
		}
		last = p;
	}

	void Stamp (Vector2 c, bool brush) {
		int cx = Mathf.RoundToInt (c.x), cy = Mathf.RoundToInt (c.y);
		if (tester != null && (cx < 0 || cy < 0 || cx >= width || cy >= height || !tester[cy * width + cx]))
			err = true;
		float rx = Mathf.Max (0.5f, pen.width / 2f), ry = Mathf.Max (0.5f, pen.height / 2f);
		for (int y = Mathf.Max (0, (int)(c.y - ry)); y <= Mathf.Min (height - 1, (int)(c.y + ry)); y++) {
			for (int x = Mathf.Max (0, (int)(c.x - rx)); x <= Mathf.Min (width - 1, (int)(c.x + rx)); x++) {
				float dx = (x - c.x) / rx, dy = (y - c.y) / ry;
				float d = dx * dx + dy * dy;
				if (d > 1f)
					continue;
				int i = y * width + x;
				if (eraserMode) {
					pixels[i] = new Color32 (0, 0, 0, 0);
					continue;
				}
				if (!brush) {
					pixels[i] = pen_color;
					continue;
				}
				if (brushNoise > 0f && Random.value < brushNoise * 0.5f)
					continue;
				float a = ink * pen_color.a / 255f * Mathf.Lerp (1f, 1f - d, pen.hardness < 1f ? 1f - pen.hardness : 0f);
				Color32 under = pixels[i];
				pixels[i] = Color32.Lerp (under, new Color32 (pen_color.r, pen_color.g, pen_color.b, 255), a);
			}
		}
	}

	/// <summary>The covered fraction (0-1) of the template, or of the whole canvas when there is none.</summary>
	public float getEval () {
		int total = 0, covered = 0;
		for (int i = 0; i < pixels.Length; i++) {
			if (tester != null && !tester[i])
				continue;
			total++;
			if (pixels[i].a > 0)
				covered++;
		}
		return total == 0 ? 0f : (float)covered / total;
	}

	public void InitHistory () {
		undo.Clear ();
		redo.Clear ();
	}

	public void SaveState () {
		undo.Add ((Color32[])pixels.Clone ());
		redo.Clear ();
	}

	public void Undo () {
		if (undo.Count == 0)
			return;
		redo.Add (pixels);
		pixels = undo[undo.Count - 1];
		undo.RemoveAt (undo.Count - 1);
	}

	public void Redo () {
		if (redo.Count == 0)
			return;
		undo.Add (pixels);
		pixels = redo[redo.Count - 1];
		redo.RemoveAt (redo.Count - 1);
	}
}
