/*
 * Passes its configured language to UIMain when SetLang is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonLang : MonoBehaviour {
    public UIMain uiMain;
    public DataManager.LANGUAGE myLang;

    public void SetLang()
    {
        uiMain.SetLang(myLang);
    }
}
