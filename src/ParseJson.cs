/*
 * Loads the TextAsset I18N/pleiq_tt from Resources at Start. It pulls out and logs the bracketed
 * section that follows each of six keys. It then parses the textUI section with MiniJSON into
 * dicTextUI and logs its ui_linguistic entry. CreateFile only logs the MiniJSON serialization of
 * the data it is given.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NewI18nData {
    [SerializeField] private Dictionary<string, string> textUI;
    [SerializeField] private Dictionary<string, string> textCompanion;
}

public class ParseJson : MonoBehaviour // Acesso os valores do json
{
    public NewI18nData listLoaded;
    public Dictionary<string, object> dicTextUI;

    void Start()
    {
        LoadFile();
    }

    void CreateFile(NewI18nData data)
    {
        Debug.Log(Json.Serialize(data));
    }

    private void LoadFile()
    {
        var txt = ((TextAsset)Resources.Load("I18N/pleiq_tt")).text;

        // The text from the first "textUI" onward is split on both '[' and ']', so element 1 is
        // the text between the next bracket and the bracket after it. A nested bracket ends the
        // section early, and a missing key makes IndexOf return -1, which makes Substring throw.
        var indexUI = txt.Substring(txt.IndexOf("textUI", System.StringComparison.Ordinal)).Split('[', ']')[1];
        Debug.Log(indexUI);

        var indexCompanion =
            txt.Substring(txt.IndexOf("textCompanion", System.StringComparison.Ordinal)).Split('[', ']')[1];
        Debug.Log(indexCompanion);

        var indexActivities =
            txt.Substring(txt.IndexOf("textActivities", System.StringComparison.Ordinal)).Split('[', ']')[1];
        Debug.Log(indexActivities);

        var indexWords =
            txt.Substring(txt.IndexOf("textWords", System.StringComparison.Ordinal)).Split('[', ']')[1];
        Debug.Log(indexWords);

        var indexNameCharacters =
            txt.Substring(txt.IndexOf("textNameCharacters", System.StringComparison.Ordinal)).Split('[', ']')[1];
        Debug.Log(indexNameCharacters);

        var indexPetsCatalog =
            txt.Substring(txt.IndexOf("textPetsCatalog", System.StringComparison.Ordinal)).Split('[', ']')[1];
        Debug.Log(indexPetsCatalog);

        // If the section does not parse as a JSON object, dicTextUI is null. The lookup on the
        // next line also needs a ui_linguistic key.
        dicTextUI = Json.Deserialize(indexUI) as Dictionary<string, object>;
        Debug.Log("dict['ui_linguistic']: " + (string)dicTextUI["ui_linguistic"]);

    }
}
