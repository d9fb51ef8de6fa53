/*
 * Sizes a maintenance notice from the screen width. When its button is pressed, it hides the main
 * UI and the notice and reloads the main app scene. Layout is recomputed on every SetSizeUI call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class UIWindowsMaintenance : MonoBehaviour
{   
    public CanvasGroup canvasGroup;
    public RectTransform rectWindows;
    public RectTransform textTitle;
    public RectTransform button;


    float wW, hW;
    float wB, hB;

    public void TouchButton() {
        ViewManager.instance.HideUIMain();
        ViewManager.instance.ShowWindowMaintenance(false);
        SceneManager.LoadScene(ViewManager.SCENE.MainApp.ToString());
    }

    public void SetSizeUI() {
        ViewManager.instance.ReviewSizeDevice();
        float w = DataManager.instance.width;
        float h = DataManager.instance.height;

        if(!ViewManager.instance.IsTablet()) {
            wW = (w * 80) / 100f;
            // On phones the button width comes from the screen, not the window: w 1000 gives wB
            // about 556 and hB about 397.
            wB = w / 1.8f;
            hB = wB / 1.4f;
        } else {
            wW = (w * 57) / 100f;
            wB = w / 2.5f;
            hB = wB / 1.4f;
        }
        hW = wW * 130 / 100;
        rectWindows.sizeDelta = new Vector2(wW, hW);
        // The window is raised by 5% of the screen height, for example 100 units when h is 2000.
        rectWindows.localPosition = new Vector2(0, h / 2 * 10 / 100);

        //text title
        float tW = -(hW * 12) / 100f;
        RectTransform rectTitle = textTitle;
        rectTitle.sizeDelta = new Vector2(wW, hB / 2.5f * 0.5f);
        rectTitle.anchoredPosition = new Vector2(0,tW);

        //button
        RectTransform rectBut = button.GetComponent<RectTransform>();
        rectBut.sizeDelta = new Vector2(wB, hB / 2.5f);
        // Only y is set here; the button keeps its x from the scene.
        rectBut.localPosition = new Vector2(rectBut.localPosition.x, -hB * 90 / 100f);
    }
}
