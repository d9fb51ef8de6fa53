/*
 * Lays out and handles a window that prompts the user to sign up to unlock content. SetSizeUI
 * first fills the title and description from the static currentInfoFrom. It then computes sizes
 * from the screen width in DataManager, with a narrower window on tablets. Layout runs only on the
 * first call, because the results stay in the fields. TouchButton logs a sign-up event, records
 * where the login flow came from, hides the window, clears the logged-in state and loads the login
 * scene. TouchContainer just closes the window, logging out first when the main app scene is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIWindowsInfoActivation : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public RectTransform rectWindows;
    public RectTransform rectTextTitle;
    public RectTransform rectTextDesc;
    public RectTransform rectInfo1;
    public RectTransform rectInfo2;
    public RectTransform rectInfo3;
    public RectTransform rectText12;
    public RectTransform rectTextDescTerms;

    public Text textTitleM;
    public Text textTitleMD;
    public Text textTitleA;
    public Text textTitleAD;

    public RectTransform rectButton;

    float wW,hW;
    float wB,hB;
    float wI,hI;

    /// <summary>
    /// Callers set this before SetTextInfo runs: BUTTON_PLAY picks the play texts, and any other
    /// value picks the parents area texts.
    /// </summary>
    public static INFO_FROM currentInfoFrom;

    public void TouchContainer() {
        if(SceneManager.GetActiveScene().name == ViewManager.SCENE.MainApp.ToString()) {
            //after cancel buyed on a description of activation and clicking in area Parents its necessary logout
           ViewManager.instance.MakeLogoutAfterNotBuy();
        }
        ViewManager.instance.ShowWindowInfoActivation(false);
    }
    
    public void TouchButton() { 
        //log lsu button connect account           
        DataManager.instance.LogEvent("sign_up_step", "sign_up_unlock_content", "", 1);

        LsuManager.currentFrom = LsuManager.GO_LS_FROM.WindowsInfoActivation;
        ViewManager.instance.ShowWindowInfoActivation(false);
        DataManager.instance.SetUserLogged(false);
        ViewManager.instance.LoadScene(ViewManager.SCENE.LoginSignUpAccount);
    }

    public void SetTextInfo() {
        if(currentInfoFrom.Equals(INFO_FROM.BUTTON_PLAY)) {
            rectTextTitle.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_play_abcworld");
            rectTextDesc.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_play_abcworld_desc_1");
        } else {
            rectTextTitle.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_parents_area");
            rectTextDesc.GetComponent<Text>().text = DataManager.instance.GetTextUI("ui_play_abcworld_desc_2");
        }
        ViewManager.instance.SetTextSubscriptionNormalNew(textTitleM,textTitleMD,textTitleA,textTitleAD,
                                                          rectText12.GetComponent<Text>());
    }

    public void SetSizeUI() {
        SetTextInfo();

        // wW stays 0 until the first layout, so it also works as a done flag. Later screen changes
        // do not recompute the layout.
        if(wW == 0) {
            ViewManager.instance.ReviewSizeDevice();
            float w = DataManager.instance.width;
            float h = DataManager.instance.height;
            if(!ViewManager.instance.IsTablet()) {
                // On a phone 1000 units wide the window is 850 by 1020, the button 510 by about
                // 364, and the info rows 748 by about 157.
                wW = (w * 85) / 100f;
                wB = wW * 60 / 100f;
                hB = wB / 1.4f;
                hW = wW * 120 / 100;
                wI = wW * 88 / 100f;
                hI = wI * 21 / 100;
            } else {
                // On a tablet 1000 units wide the window is 650 by 845.
                wW = (w * 65) / 100f;
                wB = wW * 60 / 100f;
                hB = wB / 1.4f;
                hW = wW * 130 / 100;
                wI = wW * 88 / 100f;
                hI = wI * 21 / 100;
            }
            rectWindows.sizeDelta = new Vector2(wW, hW);
            rectWindows.localPosition = new Vector2(0, 0);

            //text title
            float tW = -((wW * 9) / 100f);
            float wT = (wW * 85) / 100f;
            RectTransform rectText = rectTextTitle;
            rectText.sizeDelta = new Vector2(wT, hB / 2.5f * 0.5f);
            rectText.anchoredPosition = new Vector2(0,tW);
            //text desc
            RectTransform rt = rectTextDesc;
            rt.sizeDelta = new Vector2(wT, hB / 2.5f * 1.3f);
            rt.anchoredPosition = new Vector2(0,tW * 2.5f);

            //info 1
            float d = tW * 5.1f;

            //info 2
            RectTransform rectI2 = rectInfo2;
            rectI2.sizeDelta = new Vector2(wI, hI);
            rectI2.anchoredPosition = new Vector2(0,d);

            //info 3
            d += -hI + (hI * 10 / 100);
            RectTransform rectI3 = rectInfo3;
            rectI3.sizeDelta = new Vector2(wI, hI);
            rectI3.anchoredPosition = new Vector2(0,d);

            //text 12
            RectTransform rectT12 = rectText12;
            rectT12.sizeDelta = new Vector2(wI, wI * 6 / 100);
            // Both lower texts use 1.2 times d. The 12 text is lifted by 5% of wI, and the terms
            // text by 11.5%.
            rectT12.anchoredPosition = new Vector2(0,(d * 1.2f) - (wI * 5 / 100));

            //text desc
            RectTransform rectTD = rectTextDescTerms;
            rectTD.sizeDelta = new Vector2(wI, wI * 6 / 100);
            rectTD.anchoredPosition = new Vector2(0,(d * 1.2f) - ((wI * 5 / 100) * 2.3f));

            //button
            RectTransform rectBut = rectButton;
            rectBut.sizeDelta = new Vector2(wB, hB / 2.5f);
            // The button sits 78% of the window height below its anchor, -795.6 for hW 1020.
            rectBut.anchoredPosition = new Vector2(0,-hW * 78 / 100f);
        }
    }

    public enum INFO_FROM { BUTTON_PLAY,PARENTS_AREA }
}
