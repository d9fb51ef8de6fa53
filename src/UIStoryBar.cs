/*
 * Shows reading progress as a bar whose filled width tracks pagesRead out of pages. Update eases a
 * displayed value, actualPages, toward pagesRead each frame. It rises one page per 0.5 s and falls
 * one page per second. Show and Hide slide the whole bar vertically, and each new slide cancels
 * the previous one. Start is guarded by a flag, so SetInfo and BarPosition can call it early
 * without measuring twice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryBar : MonoBehaviour {

	public int pages;
	public int pagesRead;

	[HideInInspector] public UIStory uIStory;

	[Header("UI")]
	public RectTransform rectBarRange;
	public RectTransform rectBarFilled;
	public RectTransform rectT;

	float fillTime = 0.5f;
	float restFillTime = 1f;
	float fillWidth;
	float widthBar;
	bool increase;
	float actualPages;

	void Start () {
		// The guard lets SetInfo and BarPosition call Start before Unity does.
		if(started) return;
		started = true;

		widthBar = rectBarRange.rect.width;
		rectT = GetComponent<RectTransform>();
	}

	void Update () {
		// Min and Max stop the eased value from overshooting. Example: with pages 4, widthBar 400
		// and pagesRead moving from 1 to 2, the fill grows from 100 to 200 px over 0.5 s.
		if(actualPages < pagesRead)
		{
			actualPages = Mathf.Min(pagesRead,actualPages + Time.deltaTime / fillTime);
		}
		if(actualPages > pagesRead)
		{
			actualPages = Mathf.Max(pagesRead,actualPages - Time.deltaTime / restFillTime);
		}

		rectBarFilled.sizeDelta = new Vector2(widthBar * actualPages / (float)pages, rectBarFilled.anchorMin.y);
	}

	public void SetInfo(int pages, bool lost = false)
	{
		// Calling Start first makes sure widthBar is measured before the first Update uses it.
		Start();
		Reset();
		ActivityManager.instance.ShowButtonExit(true);
		ActivityManager.instance.ShowCanvasActivityManager(true);
		pagesRead = 0;
		this.pages = pages;
	}

	public void Increase()
	{
		pagesRead++;
	}

	public void Decrease()
	{
		pagesRead--;
	}

	public void Reset()
	{
		fillWidth = 0;
		pagesRead = 0;
		actualPages = 0;
		rectBarFilled.sizeDelta = new Vector2(fillWidth, rectBarFilled.anchorMin.y);
		increase = false;
	}

	public void SetProgress()
	{
		StartCoroutine(RefreshProgress());
	}

	/// <summary>
	/// Moves the filled width away from its current width by fillWidth over fillTime when increase
	/// is set. Otherwise it moves by fillWidth in the other direction over restFillTime.
	/// </summary>
	IEnumerator RefreshProgress()
	{
		double t = 0;
		float last_width = 0f;
		float timeFinal =0f;
		last_width = rectBarFilled.rect.width;
		float multiplier = 1f;
		if(increase)
		{
			timeFinal = fillTime;
		}else{
			multiplier = -1f;
			timeFinal = restFillTime;
		}
		while(t < timeFinal)
		{
			t = t + Time.deltaTime;
			rectBarFilled.sizeDelta = new Vector2(last_width + (multiplier * fillWidth * (float)(t / timeFinal)), rectBarFilled.anchorMin.y);
			yield return null;
		}
		rectBarFilled.sizeDelta = new Vector2(last_width + fillWidth, rectBarFilled.anchorMin.y);
	}

	bool started =false;
	IEnumerator barPositioner;

	public void Show()
	{
		// Coroutines cannot start on an inactive object, so the call is skipped there.
		if(!isActiveAndEnabled) return;
		// The running slide is stopped so two slides never fight over the position.
		if(barPositioner != null) StopCoroutine(barPositioner);
		barPositioner = BarPosition(0f);
		StartCoroutine(barPositioner);		
	}

	public void Hide()
	{
		if(!isActiveAndEnabled) return;
		if(barPositioner != null) StopCoroutine(barPositioner);
		barPositioner = BarPosition(-40f);
		StartCoroutine(barPositioner);	
	}

	IEnumerator BarPosition(float pos)
	{
		if(rectT == null) Start();
		// Does nothing when the bar is already at the target height.
		if(!object.Equals(rectT.anchoredPosition.y,pos))
		{
			float interpolator = 0f;
			float duration = 1f;

			Vector2 currentPos = rectT.anchoredPosition;
			Vector2 toPos = new Vector2(currentPos.x, pos);

			while(interpolator < 1f)
			{
				// The interpolator can pass 1 on the last frame, but Vector2.Lerp clamps it, so
				// the bar ends exactly on toPos over about one second.
				interpolator += Time.deltaTime /duration;
				rectT.anchoredPosition = Vector2.Lerp(currentPos, toPos, interpolator);
				yield return null;
			}
		}
	}
}
