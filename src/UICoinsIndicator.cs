/*
 * Shows the open child's or the school student's coin count in a text label and resizes the
 * counter box to fit it. Update keeps calling SetDataCoins every frame until doneSet is true,
 * which needs a loaded child and a live API connection. RefreshCoins reads the count, writes it to
 * the label, copies it into ActivityManager's coin state, and then calls ReviewSizeCoinCounter.
 * ReviewSizeCoinCounter either caps the width to the main avatar container or widens the box for
 * each character beyond five.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICoinsIndicator : MonoBehaviour {

    public RectTransform coinCounter;
    public Text textNumbersCoins;

    public bool inMain;

    private float numberWidthMeasure;
    private float numberPosXMeasure;
    private float initPosXCoinCounter;
    private float initPosYCoinCounter;
    private float initWidthCoinCounter;

    /// <summary>
    /// Set only after one SetDataCoins call gets past its early return; from then on Update stops
    /// retrying.
    /// </summary>
    private bool doneSet;

    const float TIME_PRO_COINS = 4f;

    void Update(){
        if(!doneSet && ChildrenManager.instance.currentOpenChild != null && !API.disconnect){
            SetDataCoins ();
        }
    }

    /// <summary>
    /// Mode is chosen with DataManager.instance.FromSchool() here, while RefreshCoins checks
    /// DataManager.schoolMode, so both must agree for the right source to be read.
    /// </summary>
    public void SetDataCoins(){
        Debug.Log ("<coins> = SetDataCoins()");
        if (DataManager.instance.FromSchool ()) { //SCHOOL MODE
            if (ChildrenManager.instance.currentStudent != null ){
                RefreshCoins ();
            } else {
                return;
            }
        } else if(ChildrenManager.instance.currentOpenChild != null){ //NORMAL MODE
            RefreshCoins ();
        }
        // Not reached in school mode without a student, so Update retries until one is loaded.
        doneSet = true;
    }

    /// <summary>
    /// With no matching student or child loaded the count falls back to 0. It is mirrored into
    /// ActivityManager.instance.coins before resizing, because ReviewSizeCoinCounter measures that
    /// object and not the label text.
    /// </summary>
    public void RefreshCoins(){
        int current = 0;
        if (DataManager.schoolMode) {
            if (ChildrenManager.instance.currentStudent != null) {
                current = ChildrenManager.instance.currentStudent.coins;
            }
        } else {
            if(ChildrenManager.instance.currentOpenChild != null){
                current = ChildrenManager.instance.currentOpenChild.coins;
            }
        }
        textNumbersCoins.text = current.ToString ();
        ActivityManager.instance.coins.coins = current;
        ReviewSizeCoinCounter ();
    }

    /// <summary>
    /// In the main view the width is fixed at 57.3 but capped at 90% of the avatar's
    /// SIZE_CONTAINER, so a container of 50 gives 45. Elsewhere the box is rebuilt from constants
    /// on every call.
    /// </summary>
    public void ReviewSizeCoinCounter(){
        if (inMain) {
            initWidthCoinCounter = 57.3f;
            if (initWidthCoinCounter > ViewManager.instance.uIMain.avatar.SIZE_CONTAINER) {
                initWidthCoinCounter = ViewManager.instance.uIMain.avatar.SIZE_CONTAINER * 0.9f;
            }
            coinCounter.sizeDelta = new Vector2 (initWidthCoinCounter, coinCounter.rect.height); 
        } else {
            numberWidthMeasure = 20f;
            numberPosXMeasure = 3f;

            initWidthCoinCounter = 233.69f;
            initPosXCoinCounter = 42.1f;
            initPosYCoinCounter = -23.2f;

            // The length is taken from the string form of ActivityManager.instance.coins. For a
            // 7-character string, dif is 2, the width becomes 233.69 + 20·2 = 273.69, and x
            // becomes 42.1 + 3·2 = 48.1.
            if ((ActivityManager.instance.coins + "").Length > 5) {
                int dif = (ActivityManager.instance.coins + "").Length - 5;
                // Grows from the initial width and position, so repeated calls with the same long
                // value give the same size.
                coinCounter.sizeDelta = new Vector2 (initWidthCoinCounter + (numberWidthMeasure * dif), coinCounter.rect.height);
                coinCounter.anchoredPosition = new Vector2 (initPosXCoinCounter + (numberPosXMeasure * dif), coinCounter.anchoredPosition.y);
            } else if ((ActivityManager.instance.coins + "").Length <= 5) {
                coinCounter.sizeDelta = new Vector2 (initWidthCoinCounter, coinCounter.rect.height); 
                coinCounter.anchoredPosition = new Vector2 (initPosXCoinCounter, initPosYCoinCounter);
            }
        }
    }

    /// <summary>
    /// Counts the label up by one per step until it reaches target, waiting realTime between
    /// updates. If current is already at or above target, the text is not touched.
    /// </summary>
    public IEnumerator SetTextCoinsProgressively(int current, int target){
        int difference = current - target;
        float realTime = difference / TIME_PRO_COINS;

        while (current < target) {
            current += 1;
            yield return new WaitForSeconds (realTime);
            textNumbersCoins.text = current.ToString();
        }
    }
}
