/*
 * Fills a UI Text on the same object from DataManager's string tables, choosing the table by type
 * and the entry by key. The text is set in Start and again whenever DataManager.lang changes, but
 * only once DataManager.isTextAppReady is true. A change seen before then waits in changedLang
 * until the texts are ready.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class I18nItem{
    public string key;
    public string vle;
}
public class I18nText : MonoBehaviour
{
    [Tooltip("The key of register in file to set in text component.")]
    public string key;
    [Tooltip("The type of I18n source.")]
    public TYPE_I18nText type = TYPE_I18nText.UI;
    public bool uppercase = false;

	//properties for change idiom event
	Text text;
	bool changedLang;
	DataManager.LANGUAGE firstLang;

    public enum TYPE_I18nText {UI, Companion, Activities, Words, NamesCharacters, PetCatalog}

	void Start ()
	{
		changedLang = false;
		firstLang = DataManager.lang;

        text = GetComponent<Text>();
        if (text != null){
                SetText ();
        }
	}

	void Update(){
		if (firstLang != DataManager.lang) {
			firstLang = DataManager.lang;
			changedLang = true;
		}


		// A language change noticed while texts are not ready is kept until they are, so it is
		// applied later rather than lost.
		if (changedLang && DataManager.isTextAppReady) {
			changedLang = false;
			SetText ();
		}
	}

    void SetText(){
        if (type.Equals(TYPE_I18nText.UI))
        {
            
			text.text = DataManager.instance.GetTextUI(key);
        }
        else if (type.Equals(TYPE_I18nText.Companion))
        {
			text.text = DataManager.instance.GetTextCompanion(key);
        }
        else if (type.Equals(TYPE_I18nText.Activities))
        {
			text.text = DataManager.instance.GetTextActivities(key);
        }
        else if (type.Equals(TYPE_I18nText.Words))
        {
			text.text = DataManager.instance.GetTextWords(key);
        }
        else if (type.Equals(TYPE_I18nText.NamesCharacters))
        {
			text.text = DataManager.instance.GetTextNameCharacter(key);
        }
		else if (type.Equals(TYPE_I18nText.PetCatalog))
		{
			text.text = DataManager.instance.GetTextPetCatalog(key);
		}
        else{
            Debug.LogError("<text> - Not set text " + key);
        }


		// Uppercasing follows the table lookup, so it applies to whatever string the lookup
		// returned.
		if(uppercase)
			text.text = text.text.ToUpper();
    }
}
