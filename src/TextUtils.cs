using UnityEngine;

public static class TextUtils {

	/// <summary>
	/// The largest font size, up to fontSize, at which the text wrapped into width x height fits, taking a
	/// character as lineSpacingFactor of the font size wide and a line as the font size high.
	/// </summary>
	public static int AproximateBestFit (string text, int fontSize, int width, int height, float lineSpacingFactor) {
		for (int size = fontSize; size > 1; size--) {
			int charsPerLine = Mathf.Max (1, (int)(width / (size * lineSpacingFactor)));
			int lines = 0;
			foreach (string word in text.Split ('\n'))
				lines += Mathf.Max (1, Mathf.CeilToInt ((float)word.Length / charsPerLine));
			if (lines * size <= height)
				return size;
		}
		return 1;
	}
}
