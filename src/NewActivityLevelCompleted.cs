/*
 * Drives the screen shown when a level or activity ends. On Start it sets the texts, flag,
 * activity icon and current-language checkmark, plays an effect and then the companion's
 * congratulation, and sizes and places the two replay language panels. It reads and changes shared
 * state in the ActivityManager, DataManager and ViewManager singletons. PlayAgain stores the
 * chosen language, then ResetActivity saves logs, clears activity data, applies the language
 * through ProcessChangeLang and asks ViewManager to load the activity again. RunActionHaveRecord
 * and CloseChest swap this canvas for a treasure canvas and back when an activity sets a new
 * record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewActivityLevelCompleted : LearningActivity {

    public ActivityCompletedController controller;

    public CompanionBehavior companionBehavior;

    [Header ("UI Texts")]
    public Text congratulationsText;
    public Text coinText;
    public Text timeText;
    public Text languageNameText;
    public Text continueButtonText;
    public Text exitButtonText;

    [Header ("UI Language")]
    public RectTransform[] languageContainers;
    public Image languageIcon;

    public Image activityIcon;

    [Header ("UI Buttons")]
    public Button buttonContinue;

    public CanvasGroup canvasGroupTreasure;

    [Header ("Checkmarks Language")]
    public GameObject checkmarkES;
    public GameObject checkmarkEN;
    public GameObject checkmarkAR;
    public GameObject checkmarkPT;

    /// <summary>
    /// Panel size computed in Start from the device width and used by ShowEnablesLanguages for
    /// sizing and placement.
    /// </summary>
    private float wLangContainer;
    private float hLangContainer;
    /// <summary>
    /// Language picked in PlayAgain; ProcessChangeLang applies it once and resets it to _null.
    /// </summary>
    private DataManager.LANGUAGE langAux;
    public GameObject canvasTreasure;

    void Start () {
        ActivityManager.instance.ShowButtonExit (false);
        ViewManager.instance.bannerCompanion.SetBannerBlue ();
        ViewManager.instance.bannerCompanion.PutInTop ();

        SetInitTextValues ();
        SetLanguageIcon ();

        if (ActivityManager.instance.spriteIconActivity != null) {
            SetImageActivity (ActivityManager.instance.spriteIconActivity);
        } else {
            Debug.LogError ("<activity> - Sprite Icon Activity Null");
        }

        SetCheckmarkCurrentLang ();
        StartCoroutine (PlayBeginSounds ());

        ViewManager.instance.ReviewSizeDevice ();
        float wDevice = DataManager.instance.width;
        float hDevice = DataManager.instance.height;

        // Phones get panels 85% of the screen width and half as tall, tablets 80% and 40% as tall.
        // For example, a tablet 1000 units wide gives panels of 800 by 320.
        if (!ViewManager.instance.IsTablet ()) {
            this.wLangContainer = wDevice * 0.85f;
            this.hLangContainer = wLangContainer * 0.5f;
        } else {
            this.wLangContainer = wDevice * 0.8f;
            this.hLangContainer = wLangContainer * 0.4f;
        }

        //Show only 2 optional languages, the selected and chosen by the teacher
        this.ShowEnablesLanguages ();
    }

    //Show only 2 optional languages, the selected and chosen by the teacher
    private void ShowEnablesLanguages(){
        Debug.Log ("<ui> - ShowEnablesLanguages() "+DataManager.lang_base.ToString()+" "+DataManager.lang_ext.ToString());

        // A container is the main panel when its object name starts with the upper-case lang_base
        // name, and the optional one when it starts with lang_ext's; base wins when both match.
        // Containers matching neither are not deactivated here and keep their state from the
        // scene.
        foreach(RectTransform langRect in this.languageContainers){
            bool isMain = false;
            bool isOpt = false;
            if (langRect.name.StartsWith (DataManager.lang_base.ToString ().ToUpper ())) {
                isMain = true;
            }else if (langRect.name.StartsWith (DataManager.lang_ext.ToString ().ToUpper ())) {
                isOpt = true;
            }
            Debug.Log ("<ui> - ShowEnablesLanguages() isMain: " + isMain.ToString () + " isOpt: " + isOpt.ToString () + " langRect: " + langRect);

            if (isMain || isOpt) {
                langRect.gameObject.SetActive (true);

                //PLAY AGAIN
                //TEXT
                foreach (Transform child in langRect.transform) {
                    // Children are found by the exact names "RepeatButtonContainer",
                    // "IconContainer" and "Text", so renaming them in the prefab skips the text
                    // update without any error.
                    if (child.name == "RepeatButtonContainer") {
                        foreach (Transform childInChild in child) {
                            if (childInChild.name == "Text") {
                                childInChild.GetComponent<Text> ().text = DataManager.instance.GetTextUI ("ui_play_again");
                            }
                        }
                    }else if (child.name == "IconContainer") {
                        foreach (Transform childInChild in child) {
                            if (childInChild.name == "Text") {
                                Text tex = childInChild.GetComponent<Text> ();
                                string uiTextVal = "";



                                // The label is the UI text key that LangHelper returns for the
                                // panel's language, turned into display text by GetTextUI.
                                if (isMain) {
                                    uiTextVal = LangHelper.GetLangUIByLanguage(DataManager.lang_base);
                                }else if (isOpt) {
                                    uiTextVal = LangHelper.GetLangUIByLanguage(DataManager.lang_ext);
                                }

                                tex.text = DataManager.instance.GetTextUI (uiTextVal);
                            }
                        }
                    }
                }

                //SIZE
                langRect.sizeDelta = new Vector2 (wLangContainer, hLangContainer);
                // Panels sit symmetrically around the parent's anchor, with a gap of 20% of their
                // height between them. For hLangContainer 320, the main panel's centre is at y =
                // 160 + 32 = 192 and the optional one's at -192.
                float yMain = hLangContainer / 2f + hLangContainer*0.1f;
                float yOpt = -1f*(hLangContainer / 2f + hLangContainer*0.1f);

                if (isMain) {
                    langRect.anchoredPosition = new Vector2 (0f, yMain);
                } else if (isOpt) {
                    langRect.anchoredPosition = new Vector2 (0f, yOpt);
                }
            }
        }
    }

    /// <summary>
    /// All four checkmarks are cleared first, so exactly one shows for EN, ES, AR or PT and none
    /// shows for any other value.
    /// </summary>
    private void SetCheckmarkCurrentLang(){
        checkmarkES.SetActive (false);
        checkmarkEN.SetActive (false);
        checkmarkAR.SetActive (false);
        checkmarkPT.SetActive (false);

        switch (DataManager.lang) {
            case DataManager.LANGUAGE.EN:
                checkmarkEN.SetActive (true);
                break;
            case DataManager.LANGUAGE.ES:
                checkmarkES.SetActive (true);
                break;
            case DataManager.LANGUAGE.AR:
                checkmarkAR.SetActive (true);
                break;
            case DataManager.LANGUAGE.PT:
                checkmarkPT.SetActive (true);
            break;
        }
    }

    /// <summary>
    /// The effect plays at once and the congratulation 0.8 seconds later, so the two clips start
    /// apart.
    /// </summary>
    IEnumerator PlayBeginSounds () {
        PlaySoundEffect ();

        yield return new WaitForSeconds (0.8f);
        PlaySoundCongratulation ();
    }

    private void SetInitTextValues () {
        Debug.Log ("<activity> SetInitTextValues()");

        //text Language
        switch (DataManager.lang) {
            case DataManager.LANGUAGE.EN:
                this.languageNameText.text = DataManager.instance.GetTextUI ("ui_english");
                break;
            case DataManager.LANGUAGE.ES:
                this.languageNameText.text = DataManager.instance.GetTextUI ("ui_spanish");
                break;
            case DataManager.LANGUAGE.AR:
                this.languageNameText.text = DataManager.instance.GetTextUI ("ui_arab");
                break;
            case DataManager.LANGUAGE.PT:
                this.languageNameText.text = DataManager.instance.GetTextUI ("ui_portuguese");
                break;
        }

        //Coins
        coinText.text = "0";

        // The unit suffix is " s" while the minutes count is zero or less and " m" otherwise. Both
        // parts get two digits, so 1 minute 5 seconds shows "01:05 m".
        string txtSeconds = "";
        if (ActivityManager.instance.timePlayingInMinutes <= 0) {
            txtSeconds = " s";
        } else {
            txtSeconds = " m";
        }
        //time
        this.timeText.text = ActivityManager.instance.timePlayingInMinutes.ToString("00") + ":" + ActivityManager.instance.timePlayingInSeconds.ToString("00") + txtSeconds;

        //Button Text
        this.congratulationsText.text = DataManager.instance.GetTextUI ("ui_game_congratulations");
        this.continueButtonText.text = DataManager.instance.GetTextUI ("ui_continue");
        this.exitButtonText.text = DataManager.instance.GetTextUI ("ui_exit");

        // The timer is reset only after its values have been written into timeText.
        ActivityManager.instance.ResetTimer ();
    }

    private void SetLanguageIcon (){
        Sprite flagLanguage = null;

        // The path comes from the lower-case language name, so EN gives
        // "UI/language_button_en_white". A missing resource loads null and leaves the icon with no
        // sprite.
        flagLanguage = Resources.Load<Sprite> ("UI/language_button_" + DataManager.lang.ToString ().ToLower () + "_white");
            
        this.languageIcon.sprite = flagLanguage;
    }

    private void SetImageActivity(Sprite spr){
        Debug.Log ("<activity> = SetImageActivity");
        if (spr != null) {
            this.activityIcon.sprite = spr;
        } else {
            Debug.LogError ("<activity> - Image activityIcon NULL");
        }
    }

    /// <summary>
    /// Rebuilds the companion's special congratulation list. Only when the whole activity is
    /// finished does it pick the game or activity completion clip; then the companion says whatever
    /// clip audioCompanion currently holds.
    /// </summary>
    public void PlaySoundCongratulation () {

        ActivityManager.instance.companionSpecialCongrats.Clear ();
        ActivityManager.instance.PrepareSpecialCongratsCompanion ();

        if (ActivityManager.activityFinished) {
            if (ActivityManager.isGame) {
                ActivityManager.instance.SetAudioGameCompleted ();
            } else {
                ActivityManager.instance.SetAudioActivityCompleted ();
            }
        }

        companionBehavior.Say (ActivityManager.instance.audioCompanion.clip);
    }

    /// <summary>
    /// The activity-completed effect plays once the whole activity is finished, and the
    /// level-completed effect plays after a single level.
    /// </summary>
    public void PlaySoundEffect () {
        if (ActivityManager.activityFinished) {
            ActivityManager.instance.PlayEffectActivityCompleted ();
        } else {
            ActivityManager.instance.PlayEffectLevelCompleted ();
        }
    }

    public void ExitActivity () {
        Debug.Log ("<activity> = ExitActivity()");
        ActivityManager.instance.CloseActivity (ActivityManager.CLOSE_ACTIVITY.IN_FINISH_VIEW);
    }

    /// <summary>
    /// Logs a child/play_again event with the language code and only stores the converted language;
    /// the actual switch happens in ResetActivity through ProcessChangeLang.
    /// </summary>
    public void PlayAgain (string langCode) {

        Debug.Log ("<activity> = PlayAgain" + langCode);

        DataManager.instance.LogEvent ("child", "play_again", langCode, 1);

        this.langAux = DataManager.GetLangFromString (langCode);

        ViewManager.instance.bannerCompanion.HideMessageNow ();
        this.ResetActivity ();
    }

    /// <summary>
    /// Order matters here: logs are saved before CleanDataForResetActivity clears the activity
    /// data, and the language is switched before CallLoaderActivity runs.
    /// </summary>
    public void ResetActivity () {
        Debug.Log ("<activity> = ResetActivity()");
        ActivityManager.instance.bar.ResetAll ();

        ActivityManager.instance.SaveLogs ();
        ActivityManager.instance.CleanDataForResetActivity ();
        ActivityManager.instance.coins.coinsTotalWon = 0;

        this.ProcessChangeLang ();

        ViewManager.instance.CallLoaderActivity ();
    }

    private void ProcessChangeLang(){
        Debug.Log ("<activity> = ProcessChangeLang()");

        // Nothing changes when no language was picked (_null) or the pick equals the current one,
        // so replaying in the same language skips the text reload.
        if (langAux != DataManager.LANGUAGE._null && langAux != DataManager.lang) {
            Debug.Log ("<activity> - SetLanguage TO " + langAux.ToString ());

            DataManager.lang = langAux;
            langAux = DataManager.LANGUAGE._null;
            // The text file name is "welvelor_" plus the lower-case code; the choice is also saved
            // in PlayerPrefs so it survives a restart.
            DataManager.instance.LoadI18NText ("welvelor_" + DataManager.lang.ToString ().ToLower ());
            PlayerPrefs.SetString (DataManager.USER_LANG_IN_USE, DataManager.lang.ToString ());

            // The congratulation list is rebuilt after the language switch, as
            // PlaySoundCongratulation also does before it speaks.
            ActivityManager.instance.companionSpecialCongrats.Clear ();
            ActivityManager.instance.PrepareSpecialCongratsCompanion ();
        }
    }

    #region Have Record
        /// <summary>
        /// Acts only for activities that are not games and have a new record. It disables the
        /// continue button, waits 2 seconds, lets the companion announce the record and waits 4
        /// more. It then hides this canvas and the ground and shows the treasure canvas with the
        /// main camera as its render camera. CloseChest undoes this.
        /// </summary>
        public IEnumerator RunActionHaveRecord () {
            if (!ActivityManager.isGame && ActivityManager.instance.haveNewRecord) {
                Debug.Log ("<activity> - YES");
                buttonContinue.enabled = false;
                yield return new WaitForSeconds (2f);

                ActivityManager.instance.SetAudioNewRecord ();
                companionBehavior.Say (ActivityManager.instance.audioCompanion.clip);

                yield return new WaitForSeconds (4f);

                controller.HideCompanionPortal ();

                this.GetComponent<Canvas> ().enabled = false;//hide level complete

                controller.ground.gameObject.SetActive (false);
                canvasTreasure.SetActive (true);

                //add render camera to canvas
                ViewManager.instance.SetRenderCameraToCanvas (canvasTreasure, GameObject.Find ("Main Camera"));
            }
        }

        //Close Chest
        public void CloseChest () {
            // The treasure canvas is destroyed rather than hidden, and its canvas group stops
            // taking input and raycasts before this canvas and the continue button come back.
            Debug.Log ("<activity> = CloseChest");
            Destroy (canvasTreasure);

            canvasGroupTreasure.interactable = false;
            canvasGroupTreasure.blocksRaycasts = false;

            this.GetComponent<Canvas> ().enabled = true;//show level complete
            buttonContinue.enabled = true;

            controller.ShowCompanionPortal ();

            if (ActivityManager.instance.haveNewRecord) {
                // Shows the coin sum, for example 30 won by play and 10 bonus give "30 + 10 = 40";
                // coinsTotalWon is shown as stored and is not computed here.
                coinText.text = ActivityManager.instance.coins.coinsWonByPlay.ToString () + " + " + ActivityManager.instance.coins.coinsWonByBonusTime.ToString () + " = " + ActivityManager.instance.coins.coinsTotalWon.ToString ();
            }
        }
        #endregion
}
