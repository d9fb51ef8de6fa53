/*
 * Each frame, reads the spectrum of the assigned audio source and eases each bar's height toward
 * its bin value, scaled by canvas width and screen density.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioVisualizer : MonoBehaviour {

	[Range (64,8192)]
	public int numberOfSamples = 1024;
	public RectTransform[] audioSpectrumObjects;
	public FFTWindow fftWindow;
	public RectTransform canvasSize;
	private float levelHeightBar = 2.5f;

	public AudioSource audioVisualizer;
	float mult;

	public float lerpTime = 1f;
	// Use this for initialization
	void Start () {
		if (canvasSize != null)
		{
			// mult is 40% of the canvas width times 2.5, so a 1000-wide canvas gives 1000.
			mult =  canvasSize.rect.width* 40 / 100;
			mult *= levelHeightBar;
		}
		else
		{
			Debug.LogError("Need set canvas in inspector");
		}

	}

	// Update is called once per frame
	void Update () {
		float[] samples = 
			new float[numberOfSamples];

		if (audioVisualizer != null) {
			audioVisualizer.GetSpectrumData (samples, 0, fftWindow);

			for (int i = 0; i < audioSpectrumObjects.Length; i++) {
				RectTransform a = audioSpectrumObjects [i];

				// Bar i reads bin i, so only the lowest bins are drawn.
				float value = GetSizeByDpi(samples [i] * mult*100);
				a.sizeDelta = new Vector2 (a.sizeDelta.x, Mathf.Lerp(a.sizeDelta.y, value, lerpTime));
			}
		}
	}

	public void SetColor(Color c)
	{
		// Heights are reset to zero along with the new color.
		foreach(RectTransform a in audioSpectrumObjects)
		{
			a.GetComponent<Image>().color = c;
			a.sizeDelta = new Vector2 (a.sizeDelta.x, 0f);
		}
	}

	/// <summary>
	/// The multiplier is 0.75 up to 120 dpi, then 1, 1.5, 2 and 3 across the higher bands, and 4
	/// above 480; a dpi of 0 falls in the first band.
	/// </summary>
	public static float GetSizeByDpi(float cant)
	{
		float dpi = Screen.dpi;

		if (dpi <= 120f)
		{
			return cant * 0.75f;
		}
		else if (dpi > 120f && dpi <= 160f)
		{
			return cant * 1f;
		}
		else if (dpi > 160f && dpi <= 240f)
		{
			return cant * 1.5f;
		}
		else if (dpi > 240f && dpi <= 320f)
		{
			return cant * 2f;
		}
		else if (dpi > 320f && dpi <= 480f)
		{
			return cant * 3f;
		}
		else if (dpi > 480f)
		{
			return cant * 4f;
		}

		return cant * 4f;
	}
}
