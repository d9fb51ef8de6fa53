/*
 * Keeps the primary and extra language choices made on two rows of UILanguageOption buttons and
 * applies them. InitLanguageOptions marks the options matching DataManager's current languages.
 * ReviewLanguageOptions keeps one choice per row and the same language off the other row, and
 * enables Continue only when both rows have a choice. SaveLangOptions pushes the pair to
 * DataManager statics, PlayerPrefs, the manager's parent and the open user, then reloads the i18n
 * text. SetLanguageUserLogged takes the language from a logged-in account instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class LsuLanguage : MonoBehaviour
{
	private LsuManager mainScript;
	
	public List<UILanguageOption> languageOptionsNative, languageOptionsExtra;
	
	public DataManager.LANGUAGE primaryUserSelected, extraUserSelected;
	
	void Start()
	{
		mainScript = LsuManager.instance;
    }
	
	public void MakeChangesByLanguageSelected(string langName, DataManager.LANGUAGE optionLang)
	{
		Debug.Log("<language> - MakeChangesByLanguageSelected() " + langName + " " + optionLang.ToString());
		// The choices are saved before the cloud text changes. The cloud shows langName, while
		// optionLang is only logged.
		SaveLangOptions();
		ChangeCloudText(langName);
	}
	
	public void ChangeCloudText(string langName)
	{
		mainScript.lsuCloud.cloud.SetLastTextMsg(langName);
	}
	
	public void InitLanguageOptions()
	{
		Debug.Log("<language> = InitLanguageOptions()");

		foreach (UILanguageOption option in languageOptionsNative)
		{
			// If no option matches, the field keeps its earlier value, and SaveLangOptions below
			// stores that value.
			if (option.optionLang == DataManager.lang_base)
			{
				Debug.Log("<language> primaryUserSelected: " + DataManager.lang_base.ToString());
				primaryUserSelected = DataManager.lang_base;
				option.SetSelectedState();
			}
		}

		foreach (UILanguageOption option in languageOptionsExtra)
		{
			if (option.optionLang == DataManager.lang_ext)
			{
				Debug.Log("<language> extraUserSelected: " + DataManager.lang_ext.ToString());
				extraUserSelected = DataManager.lang_ext;
				option.SetSelectedState();
			}
		}

		SaveLangOptions();
	}

    private void SaveLangOptions()
    {
        Debug.LogWarning("<language> - SaveLangOptions() - primaryUserSelected " + primaryUserSelected.ToString() + " extraUserSelected: " + extraUserSelected.ToString());
		
		// lang and lang_base both take the primary choice.
		DataManager.lang = primaryUserSelected;
		DataManager.lang_base = primaryUserSelected;
		DataManager.lang_ext = extraUserSelected;
		
		PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, primaryUserSelected.ToString());
		PlayerPrefs.SetString(DataManager.USER_LANG_EXT_SELECTED, extraUserSelected.ToString());
		
		// openUser must already exist or these lines throw. mainScript.parent gets languages
		// looked up by iso code, while the open user gets new Language objects built from the enum
		// names.
		mainScript.parent.language = DataManager.instance.GetLanguageByIsocode(primaryUserSelected.ToString());
		mainScript.parent.secondaryLanguage = DataManager.instance.GetLanguageByIsocode(extraUserSelected.ToString());
		DataManager.instance.openUser.parent.language = new Language(primaryUserSelected.ToString());
		DataManager.instance.openUser.parent.secondaryLanguage = new Language(extraUserSelected.ToString());
        
		// The file name is NAME_FILE_I18N plus the primary language name in lower case.
		DataManager.instance.LoadI18NText(DataManager.NAME_FILE_I18N + DataManager.lang.ToString().ToLower());
	}

    public void ReviewLanguageOptions(UILanguageOption opt)
	{
		bool primaryRow = opt.primaryRow;
        DataManager.LANGUAGE language = opt.optionLang;
		
		Debug.Log("<language> = ReviewLanguageOptions() " + opt.optionLang.ToString());
		
		// Clears the touched row so only the touched option stays selected there. The other row
		// keeps its choice unless it is the same language, which the loops below deselect.
		ResetLanguageOptions(primaryRow);
		
		if (primaryRow)
		{
			foreach (UILanguageOption option in languageOptionsExtra)
			{
				if (option.selected && option.optionLang == language)
				{
					option.SetNormalState();
				}
			}
		} else 
		{
			foreach (UILanguageOption option in languageOptionsNative)
			{
				if (option.selected && option.optionLang == language)
				{
					option.SetNormalState();
				}
			}
		}
		
		opt.SetSelectedState();
		
		// Both choices are rebuilt from the first selected option in each row. A row with none
		// leaves _null, which keeps Continue disabled.
		primaryUserSelected = DataManager.LANGUAGE._null;
		extraUserSelected = DataManager.LANGUAGE._null;
		foreach (UILanguageOption option in languageOptionsNative)
		{
			if (option.selected)
			{
				primaryUserSelected = option.optionLang;
				break;
			}
		}
		foreach (UILanguageOption option in languageOptionsExtra)
		{
			if(option.selected)
			{
				extraUserSelected = option.optionLang;
				break;
			}
		}
		
		Debug.Log("<language> = ReviewLanguageOptions() Selected: " + primaryUserSelected.ToString() + " " + extraUserSelected.ToString());
		
		if (primaryUserSelected != DataManager.LANGUAGE._null && extraUserSelected != DataManager.LANGUAGE._null)
        {
			mainScript.lsuView.buttonContinue.EnableButtonContinue();
		}
        else
        {
			mainScript.lsuView.buttonContinue.DisableButtonContinue();
		}
	}
	
	public void ResetLanguageOptions(bool isPrimaryRow = false)
    {
		if (isPrimaryRow)
        {
			foreach (UILanguageOption option in languageOptionsNative)
			{
				option.SetNormalState();
			}
		}
        else
        {
			foreach (UILanguageOption option in languageOptionsExtra)
			{
				option.SetNormalState();
			}
		}
	}

    public void SetLanguageUserLogged()
    {
        DataManager.instance.SetLanguageUserAccount();
		Language language = DataManager.instance.openUser.parent.language;
		Debug.Log("<login><language> - SetLanguageUserLogged() " + language.isoCode + " == " + PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE));
		// If the account language already matches the one in PlayerPrefs, nothing changes, and the
		// secondary-language fill-in below is skipped too.
		if (language.isoCode == PlayerPrefs.GetString(DataManager.USER_LANG_IN_USE))
		{
			Debug.Log("<login><language> - SetLanguageUserLogged() ?");
			return;
		}
		
		Debug.Log("<login><language> SetLanguageUserLogged() - Set Language " + language.isoCode);
		PlayerPrefs.SetString(DataManager.USER_LANG_IN_USE, language.isoCode);
		DataManager.lang = DataManager.instance.GetLanguageEnumByIsoCode(language.isoCode);
		DataManager.lang_base = DataManager.lang;
		DataManager.instance.LoadI18NText(DataManager.NAME_FILE_I18N + language.isoCode.ToLower());
		mainScript.lsuCloud.cloud.SetLastTextMsg(UICloudMessages.lastMsg);
		// An account without a secondary language takes the current lang_ext and is saved at once.
		if (string.IsNullOrEmpty(DataManager.instance.openUser.parent.secondaryLanguage.isoCode))
		{
			DataManager.instance.openUser.parent.secondaryLanguage = new Language(DataManager.lang_ext.ToString());
			DataManager.instance.SaveOpenUserData();
		}
	}
}
