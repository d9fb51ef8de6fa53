/*
 * Runs the world screen's incoming-activity window. On Start it switches the main UI into world
 * mode and, when a world key is set, logs the screen and a world_played event. Showing the window
 * sizes it on first use, fades it in and makes both it and the world canvas group interactive.
 * Hiding re-enables the companion agent, fades the window out and turns interactivity off for
 * both. The static displayedIncoming flag tells other code whether the window is on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWorldView : MonoBehaviour
{
    [Header("WINDOWS INCOMIN ACTIVITY")]
    public CanvasGroup canvasGroupWorld;
    public CanvasGroup contWindowsIncomingActivity;
    public RectTransform windowsIncomingActivity;
    bool jostickEnable = true;
    float wWindows;
    float hWindows;

    [HideInInspector] public static bool displayedIncoming = false;

    void Start()
    {
        ViewManager.instance.uIMain.SetUIModeWorld();

        if(!string.IsNullOrEmpty(DataManager.instance.keyWorld))
		{
            DataManager.instance.LogScreen("world_" + DataManager.instance.keyWorld);
            DataManager.instance.LogEvent("child", "world_played", DataManager.instance.keyWorld, 1);
        }
    }

    public void ChangeControl()
    {
        if (jostickEnable)
        {
            jostickEnable = false;
        }
        else
        {
            jostickEnable = true;
        }
    }

    public void ShowWindowsIncomingActivity()
	{
        // wWindows stays 0 until the window is first sized, so each instance sizes it once and
        // later calls reuse that size.
        if(this.wWindows == 0)
		{
            SetSizeWindowsIncomingActivity();
        }

        displayedIncoming = true;
        StartCoroutine(ViewManager.instance.FadeInCanvasGroup(contWindowsIncomingActivity, 0.30f));
        // Interactivity and raycast blocking change right away, without waiting for the fade
        // coroutine.
        contWindowsIncomingActivity.interactable = true;
        contWindowsIncomingActivity.blocksRaycasts = true;
        canvasGroupWorld.interactable = true;
        canvasGroupWorld.blocksRaycasts = true;
    }

    public void HideWindowsIncomingActivity()
    {
        CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
        displayedIncoming = false;
        StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(contWindowsIncomingActivity, 0f));
        contWindowsIncomingActivity.interactable = false;
        contWindowsIncomingActivity.blocksRaycasts = false;
        canvasGroupWorld.interactable = false;
        canvasGroupWorld.blocksRaycasts = false;
    }

	public void SetSizeWindowsIncomingActivity()
	{
        ViewManager.instance.ReviewSizeDevice();
        float w = DataManager.instance.width;
        float h = DataManager.instance.height;

        if (ViewManager.instance.IsTablet())
        {
            // The window is half the screen width on tablets and 80% on phones, with a height of
            // 1.5 times its width; a 400-wide phone gets 320 by 480.
            this.wWindows = (w * 50) / 100;
            this.hWindows = this.wWindows * 1.5f;
        }
        else
        {
            this.wWindows = (w * 80) / 100;
            this.hWindows = this.wWindows * 1.5f;
        }

        windowsIncomingActivity.sizeDelta = new Vector2(this.wWindows, this.hWindows);
    }
}
