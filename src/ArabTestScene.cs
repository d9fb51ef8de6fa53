/*
 * Scene behaviour for browsing Arabic i18n texts beside their English originals, with an optional
 * HTML report export. Start loads the Arabic and English text sets from DataManager, adds one
 * dropdown option per Arabic set and keeps the sets in two parallel lists, so one dropdown index
 * selects the matching pair. Dropdown changes and the previous and next buttons all go through
 * Show, which clamps the page index and renders the entry. When reportToExport is not None, Start
 * writes the report once, after the first display.
 */
using System.Collections.Generic;
using UnityEngine;
using ArabicSupport;
using System.Linq;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class ArabTestScene : MonoBehaviour {

    /// <summary>
    /// None skips the export, Full writes every entry, and Pendings writes only entries whose text
    /// passes isRoman.
    /// </summary>
    public enum REPORT_TYPE { None, Full, Pendings }

    /// <summary>
    /// Parallel lists: index i of all and allEN holds the Arabic and English sets for dropdown
    /// option i.
    /// </summary>
    List<Dictionary<string, object>> all = new List<Dictionary<string, object>>();
    List<Dictionary<string, object>> allEN = new List<Dictionary<string, object>>();
    Dictionary<string, object> current = new Dictionary<string, object>();
    Dictionary<string, object> currentEN = new Dictionary<string, object>();

    public REPORT_TYPE reportToExport = REPORT_TYPE.None;
    public UnityEngine.UI.Text uiTextCurrent;
    public UnityEngine.UI.Text uiTextPage;
    public UnityEngine.UI.Text uiTextRef;
    public UnityEngine.UI.Button uiBtnPrev;
    public UnityEngine.UI.Button uiBtnNext;
    public UnityEngine.UI.Dropdown uiDropi18;

    /// <summary>
    /// Zero-based position inside current, kept by Show between 0 and current.Count - 1.
    /// </summary>
    int currentIndex;


    void Awake () 
	{
        uiBtnPrev.onClick.AddListener(() => Show(-1));
        uiBtnNext.onClick.AddListener(() => Show(1));
        uiDropi18.onValueChanged.AddListener((int a) => DropdownValueChanged(uiDropi18));

    }
	
	
	void Start () 
	{

        DataManager.instance.LoadI18NText(DataManager.NAME_FILE_I18N + "ar");
        var ar = DataManager.instance.GetTextAll();

        DataManager.instance.LoadI18NText(DataManager.NAME_FILE_I18N + "en");
        var en = DataManager.instance.GetTextAll();

        // Separo meu dicts de texto de modo que cada lang fique em uma opção do dropdown
        foreach(var p in ar)
        {
            // Options are added in the same order as all, which DropdownValueChanged relies on
            // when it indexes by dropdown.value.
            uiDropi18.options.Add(new Dropdown.OptionData(){ text = p.Key });
            all.Add(p.Value);
        }

        // Guarda as orginais em inglês pra comparação
        foreach (var p in en)
            allEN.Add(p.Value);

        // ShowCurrent
        DropdownValueChanged(uiDropi18);

        // Se for pra exportar, ja faz aki
        if (reportToExport != REPORT_TYPE.None)
            BuildReport();
    }

    // Muda a seleção do dropdown, muda o atual e mostra a página 0 com them selecionado
    void DropdownValueChanged(Dropdown dropdown)
    {
        // Sempre reset indice
        currentIndex = 0;
        current = all[dropdown.value];
        currentEN = allEN[dropdown.value];

        Show(0);
    }

    /// <summary>
    /// dir is added to currentIndex: the buttons pass -1 and 1, and 0 re-renders. With 10 entries,
    /// stepping -1 from index 0 clamps back to 0, stepping 1 from 9 stays at 9, and index 4 shows
    /// page 5/10.
    /// </summary>
    void Show(int dir)
    {
        currentIndex += dir;
        if (currentIndex < 0) currentIndex = 0;
        if (currentIndex > (current.Count - 1)) currentIndex = current.Count - 1;

        // English and Arabic entries are matched by position through ElementAt, not by key, so
        // both dictionaries must list their keys in the same order.
        string label = "<color=grey>" + currentEN.ElementAt(currentIndex).Value?.ToString() + "</color>";
        label += Environment.NewLine;
        // The Arabic value is reshaped by ArabicFixer with both flags off before display.
        label += "<color=blue>" + ArabicFixer.Fix(current.ElementAt(currentIndex).Value.ToString(), false, false) + "</color>";

        uiTextCurrent.text = label;

        uiTextRef.text = "Ref: " + current.ElementAt(currentIndex).Key;
        uiTextPage.text = (currentIndex + 1).ToString() + "/" + current.Count.ToString();
    }

    /// <summary>
    /// Builds the whole page as one string, with one bordered table per text set holding key and
    /// Arabic value columns. It then saves the page as UTF-8 under Application.dataPath, with the
    /// report type in the file name, and opens it.
    /// </summary>
    void BuildReport()
    {
        string html = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"><style>body{font-size:16px;}tr{background-color:#fff;}tr:hover{background-color:#ff0;}table{border-collapse: collapse;}td{padding:4px;}</style></head><body>";
        html += "<h1>Generated " + DateTime.Now.ToString() + "</h1>";

        foreach (var dict in all)
        {
            html += "<hr/>";
            html += "<table border=\"1\">";

            foreach (var p in dict)
            {
                string def = p.Value.ToString();

                // So adiciona se for um default pendnt
                if (reportToExport != REPORT_TYPE.Pendings || isRoman(def))
                {
                    html += "<tr>";
                    html += "<td width=\"50%\">" + p.Key + "</td>";
                    html += "<td width=\"50%\" dir=\"rtl\" lang=\"ar\">" + def + "</td>";
                    html += "</tr>";
                }
            }

            html += "</table>";
        }

        html += "</body></html>";
        string path = Path.Combine(Application.dataPath, "i18_arabic_app_" + reportToExport.ToString() + ".html");
        File.WriteAllText(path, html, Encoding.UTF8);
        Application.OpenURL(path);
    }

    /// <summary>
    /// True when every character of the string is in the class. An empty string also matches
    /// because of the * quantifier.
    /// </summary>
    public bool isRoman(string strToCheck)
    {
        Regex alphaRegex = new Regex("^[a-zA-Z0-9\\s,.$-+_]*$"); 	//Alphanumeric and some punctuation
        return alphaRegex.IsMatch(strToCheck); 			//return whether or not string is Alphanumeric
    }
}
