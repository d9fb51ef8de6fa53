/*
 * Language helpers keyed on DataManager's current language: an alphabet list, a lookup from
 * language to a UI text key, a stored sign-up language, and the language code used for words.
 */
using System;
using System.Collections.Generic;

public class LangHelper
{
    const string abcEN = "abcdefghijklmnopqrstuvwxyz";
    const string abcES = "abcdefghijklmnñopqrstuvwxyz";
    /// <summary>
    /// Same letters as the ES alphabet, including ñ.
    /// </summary>
    const string abcAR = "abcdefghijklmnñopqrstuvwxyz";

    private static DataManager.LANGUAGE signUpUILanguage;

    /// <summary>
    /// Builds one string per letter of the current language's alphabet, falling back to English for
    /// other languages. Each row of exceptions is a pair of letter and replacement, and when
    /// several rows match the last one wins. Uppercasing happens after replacement, so replacements
    /// are uppercased too. For example, ES with {{"n","nn"}} yields ..., "nn", "ñ", ...
    /// </summary>
    public static List<string> GetAlphaList(bool uppercase = false, string[,] exceptions = null){
        string alpha = "";
        switch (DataManager.lang){
            case DataManager.LANGUAGE.EN:
                alpha = abcEN;
                break;
            case DataManager.LANGUAGE.ES:
                alpha = abcES;
                break;
            case DataManager.LANGUAGE.AR:
                alpha = abcAR;
                break;
            default:
                alpha = abcEN;
                break;
        }

        List<string> l = new List<string>();
        char[] chars = alpha.ToCharArray();
        foreach (char c in chars) {
            string cc = c.ToString ();

            //change for exceptional cases
            if (exceptions != null) {
                for (int i = 0; i < exceptions.GetLength (0); i++) {
                    if (c.ToString() == exceptions [i, 0]) {
                        cc = exceptions [i, 1];
                    }
                }
            }

            //Apply upper case
            cc = uppercase ? cc.ToUpper () : cc;

            //add letter
            l.Add (cc);
        }

        return l;
    }

    /// <summary>
    /// Maps by the enum name; any language other than ES, EN, AR or PT makes the dictionary indexer
    /// throw KeyNotFoundException.
    /// </summary>
    public static string GetLangUIByLanguage(DataManager.LANGUAGE l)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("ES", "ui_spanish");
        data.Add("EN", "ui_english");
        data.Add("AR", "ui_arab");
        data.Add("PT", "ui_portuguese");
        return data[l.ToString()]; 
    }

    public static DataManager.LANGUAGE GetSignUpLang()
    {
        return signUpUILanguage;
    }

    public static void SetSignUpLang(DataManager.LANGUAGE l)
    {
        signUpUILanguage = l;
    }

	/// <summary>
	/// For AR, returns the open user's parent's secondary language code, falling back to lang_ext
	/// when that code is empty or the text "null"; for other languages, returns the current
	/// language name.
	/// </summary>
	public static string GetLangWord()
	{
		string r = DataManager.LANGUAGE.EN.ToString ();
		if (DataManager.lang.Equals (DataManager.LANGUAGE.AR)) {
			r = Convert.ToString (DataManager.instance.openUser.parent.secondaryLanguage.isoCode);
			if (string.IsNullOrEmpty (r) || r == "null")
				r = DataManager.lang_ext.ToString ();
		} else {
			r = DataManager.lang.ToString ();
		}

		return r;
	}
}
