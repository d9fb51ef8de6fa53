/*
 * A button cycles Time.timeScale through the whole speeds 1 to 10 and shows the current speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScalerForDebug : MonoBehaviour {

	int currentTime = 1;
	public Button m_button;
	public Text m_textInfo;
	// Use this for initialization
	void Awake () 
	{
		m_button.onClick.AddListener(ChangeSpeed);
	}

	void Start()
	{
		currentTime = Mathf.RoundToInt(Time.timeScale);
		Refresh();
	}

	void ChangeSpeed()
	{
		currentTime++;
		// After 10 the speed wraps back to 1.
		if (currentTime > 10)
			currentTime = 1;
		
		Time.timeScale = currentTime;
		Refresh();
	}

	void Refresh()
	{
		m_textInfo.text = currentTime+"x Speed.";
	}
}
