/*
 * Shows and hides a time limit notice and hands off to the parents access screen for the time
 * limit case. ShowWindowsTimeLimit sizes the window for the current orientation, fades it in and
 * sets UIParentsAccess.isOpeningTimeLimit. It also makes the group block raycasts and accept
 * input. HideWindowsTimeLimit clears alpha and input at once, without a fade.
 */
using UnityEngine;

public class UIWindowsTimeLimitAdvice : MonoBehaviour
{
    [Header(" - Windows")]
    public CanvasGroup canvasWindowsTimeLimit;
    public RectTransform windowsAccessTimeLimit;

    float wWindows;
    float hWindows;

    public void SetSizeUIWindowsTimeLimit() {
        ViewManager.instance.ReviewSizeDevice();
        float w = DataManager.instance.width;
        float h = DataManager.instance.height;

        // Landscape gives a wide, short window, for example 520 by 400 for w 2000. Portrait uses
        // 60% of w on tablets and 80% on phones, with height 1.5 times width.
        if(ViewManager.instance.GetOrientation().Equals(ViewManager.ORIENTATION_SCREEN.landscape)) {
            wWindows = (w * 26f) / 100;
            hWindows = wWindows / 1.3f;
        } else if(ViewManager.instance.GetOrientation().Equals(ViewManager.ORIENTATION_SCREEN.portrait)) {
            if(ViewManager.instance.IsTablet()) {
                wWindows = (w * 60f) / 100;
            } else {
                wWindows = (w * 80f) / 100;
            }
            hWindows = wWindows * 150 / 100;
        }
        Debug.Log("<ui> - SetSizeUIWindowsAccess() w: " + wWindows.ToString() + " h:" + hWindows.ToString());
        // When the orientation matches neither case, the sizes from the previous call, or 0 on the
        // first call, are applied.
        windowsAccessTimeLimit.sizeDelta = new Vector2(wWindows,hWindows);
    }

    public void ShowWindowsTimeLimit() {
        SetSizeUIWindowsTimeLimit();
        StartCoroutine(ViewManager.instance.FadeInCanvasGroup(canvasWindowsTimeLimit,0.5f));
        UIParentsAccess.isOpeningTimeLimit = true;
        canvasWindowsTimeLimit.blocksRaycasts = true;
        canvasWindowsTimeLimit.interactable = true;
    }
    public void HideWindowsTimeLimit() {
        canvasWindowsTimeLimit.alpha = 0;
        canvasWindowsTimeLimit.blocksRaycasts = false;
        canvasWindowsTimeLimit.interactable = false;
    }

    public void TouchButtonContinue() {
        // This passes null as the second argument and selects the TIME_LIMI access type.
        ViewManager.instance.uIParentsAccess.DisplayAccess(UIParentsAccess.TYPE_ACCESS.TIME_LIMI,null);
    }
}
