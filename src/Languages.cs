/*
 * Defines the serializable Language record that the server's language list is parsed into, plus
 * LanguageDTO, which carries only an id. A Language can be filled from a two-letter code or from
 * DataManager.lang, and each fill looks up languageId through DataManager.instance, which must
 * already exist.
 */
using UnityEngine;

using SimpleJSON;
using System;

[Serializable]
public class Language {

	public int languageId;
	public string name;
	public string isoCode;

	public Language () { }
	/// <summary>
	/// Codes must be upper case. Any other code, such as "es" or "FR", matches no case and leaves
	/// the fields at their defaults: id 0 and a null name and code.
	/// </summary>
	public Language (string isocode) {

		switch (isocode) {
			case "ES":
				this.SetLanguageES ();
				break;
			case "EN":
				this.SetLanguageEN ();
				break;
			case "AR":
				this.SetLanguageAR ();
				break;
			case "PT":
				this.SetLanguagePT ();
				break;
		}
	}

	public void SetLanguageES () {
		this.isoCode = "ES";
		this.name = "Spanish";

		this.languageId = DataManager.instance.GetLanguageIdByIsocode (this.isoCode);
	}

	public void SetLanguageEN () {
		this.isoCode = "EN";
		this.name = "English";

		this.languageId = DataManager.instance.GetLanguageIdByIsocode (this.isoCode);
	}

	public void SetLanguageAR () {
		this.isoCode = "AR";
		this.name = "Arabic";

		this.languageId = DataManager.instance.GetLanguageIdByIsocode (this.isoCode);
	}

	public void SetLanguagePT () {
		this.isoCode = "PT";
		this.name = "Portuguese";

		this.languageId = DataManager.instance.GetLanguageIdByIsocode (this.isoCode);
	}

	/// <summary>
	/// Arabic is never chosen here: LANGUAGE.AR and any other value fall through to English.
	/// </summary>
	public void SetLanguageByDevice () {
		if (DataManager.lang.Equals (DataManager.LANGUAGE.EN)) {
			this.SetLanguageEN ();
		} else if (DataManager.lang.Equals (DataManager.LANGUAGE.ES)) {
			this.SetLanguageES ();
		} else if (DataManager.lang.Equals (DataManager.LANGUAGE.PT)) {
			this.SetLanguagePT ();
		} else {
			this.SetLanguageEN ();
		}
	}
}

[Serializable]
public class LanguageDTO {

	public int languageId;
	public LanguageDTO () { }
	public LanguageDTO (int n) { 
		this.languageId = n;
	}
}
