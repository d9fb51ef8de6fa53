/*
 * A sign-up language button that loads its white and green sprites by language code and wires up
 * its own click handler. A touch has the language screen review the options, logs the choice and
 * plays a clip of the companion naming the language. It then either applies the language as the
 * main one or stores it as the secondary one, depending on primaryRow.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguageOption : MonoBehaviour
{
    public LsuManager mainScript;
    public DataManager.LANGUAGE optionLang;
    public bool primaryRow;
    [HideInInspector]
    public bool selected;

    private Image m_imageComponent;
    private Sprite spriteLangNormal;
    private Sprite spriteLangSelected;
    private Button m_buttonComponent;

    void Awake()
    {
        m_imageComponent = GetComponent<Image>();
        m_buttonComponent = GetComponent<Button>();
        // Sprite names are built from the enum name, e.g. language_button_ES_white, so each
        // language needs both files under Resources/UI.
        spriteLangNormal = Resources.Load<Sprite>("UI/language_button_" + optionLang.ToString() + "_white");
        spriteLangSelected = Resources.Load<Sprite>("UI/language_button_" + optionLang.ToString() + "_green");
        m_imageComponent.sprite = spriteLangNormal;
        // The listener is added in code, so if this method were also wired in the button's
        // inspector it would run twice per click.
        m_buttonComponent.onClick.AddListener(TouchLanguageOption);
    }

    public void SetNormalState()
    {
        selected = false;
        m_imageComponent.sprite = spriteLangNormal;
    }

    public void SetSelectedState()
    {
        selected = true;
        m_imageComponent.sprite = spriteLangSelected;
    }

    public void TouchLanguageOption()
    {
        if (mainScript != null)
        {
            mainScript.lsuLanguage.ReviewLanguageOptions(this);

            DataManager.instance.LogEvent("sign_up", "lang_selected_primary_" + primaryRow.ToString(), optionLang.ToString(), 1);

            // Defaults to the English key, so any language outside the four cases falls back to
            // it.
            string c = "ui_english";

            switch (optionLang)
            {
                case DataManager.LANGUAGE.ES:
                    c = "ui_spanish";
                    break;
                case DataManager.LANGUAGE.EN:
                    c = "ui_english";
                    break;
                case DataManager.LANGUAGE.AR:
                    c = "ui_arab";
                    break;
                case DataManager.LANGUAGE.PT:
                    c = "ui_portuguese";
                    break;
            }
        
            // The folder comes from the sign-up language helper and the file name from the tapped
            // language's key; a missing clip only logs an error, and the selection still goes
            // ahead.
            AudioClip audio = Resources.Load<AudioClip>("Companion/Sounds/LogIn SignUp/" + LangHelper.GetSignUpLang().ToString() + "/sign_up_companion_" + c);
            if (audio != null)
            {
                ViewManager.instance.audioSource.PlayOneShot(audio);
            }
            else
            {
                Debug.LogError("<error> - AudioClip NULL");
            }

            // The primary row changes the interface language and the parent's main language; the
            // other row sets only the secondary language and the cloud text.
            if (primaryRow)
            {
                mainScript.lsuLanguage.MakeChangesByLanguageSelected(c, optionLang);
                mainScript.parent.language = DataManager.instance.GetLanguageByIsocode(optionLang.ToString());
            }
            else
            {
                mainScript.parent.secondaryLanguage = DataManager.instance.GetLanguageByIsocode(optionLang.ToString());
                mainScript.lsuLanguage.ChangeCloudText(c);
            }
        }
    }
}
