/*
 * Country picker window. SetInfo loads country names for the current language and fills the
 * dropdown with a prompt followed by regions taken from the runtime's specific cultures. It then
 * preselects the saved country and updates the continue button, which is enabled for any index
 * except 0. Continue saves the region code, hides the window, and then plays the features video in
 * MainApp or loads MainApp. SetSizeUI lays out the window from screen size, with phone or tablet
 * proportions.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIWindowsCountrySelector : MonoBehaviour 
{

	public Dropdown dropdown;
    public CanvasGroup canvasGroup;

	public RectTransform rectWindows;
	public RectTransform textTitle;
	public RectTransform textDescription;
    public RectTransform textDropdown;
    public RectTransform button;

	float wW;
	float hW;
	float hD;

	float wText;
	float hTextQuestionTest;

	float wB;
	float hB;

	/// <summary>
	/// Its indices match the dropdown's: 0 is the prompt with an empty code, and 1 onward are the
	/// sorted countries.
	/// </summary>
	List<CountryInfo> translateList;
	List<CountryInfo> baseList;

	public Image buttonContinue;
	public Color yellow;
	public Color grey;

	bool enableButton;
	CountryInfo countrySelected;

	/// <summary>
	/// Option labels kept in step with translateList.
	/// </summary>
	public List<string> listHandler;

	public void TouchButtonContinue()
	{
		// Ignores touches while no country is chosen.
		if (enableButton)
		{
			Debug.Log("<location> - TouchButtonContinue()");

			PlayerPrefs.SetString(DataManager.COUNTRY, countrySelected.codeCountry);
			DataManager.COUNTRY_APP = countrySelected.codeCountry;
            ViewManager.instance.HideWindowsCountrySelector();
            if (SceneManager.GetActiveScene().name == "MainApp")
            {
                GameObject.Find("Canvas").GetComponent<VideoIntro>().PlayFeaturesVideo();
            }
            else
            {
                ViewManager.instance.LoadScene(ViewManager.SCENE.MainApp);
            }
		}
	}

	public void TouchContainer()
	{
		// Tapping outside dismisses the window everywhere except MainApp.
		if(SceneManager.GetActiveScene().name != "MainApp")
		{
			ViewManager.instance.HideWindowsCountrySelector();
		}
	}

	public void SetInfo()
	{
		DataManager.instance.LoadI18NTextCountriesName("welvelor_" + DataManager.lang.ToString().ToLower());
		PopulateBaseList();

		// If no code is saved or no entry matches, the dropdown keeps its current value.
		if (!string.IsNullOrEmpty(DataManager.COUNTRY_APP))
		{
			for (int i = 0; i < translateList.Count; i++)
			{
				if(translateList[i].codeCountry == DataManager.COUNTRY_APP)
				{
					dropdown.value = i;
                    Debug.Log("<location> - SetInfo() Found: " + dropdown.value + " " + DataManager.COUNTRY_APP);
					break;
				}
			}
		}

        ReviewCountrySelection();
	}

	public void ReviewCountrySelection()
	{
		// Index 0 is the prompt, so no country is taken from it.
		if(dropdown.value == 0)
		{
			SetDisableButtonContinue();
		}
		else
		{
			countrySelected = translateList[dropdown.value];
			SetEnableButtonContinue();
		}
	}

	void SetEnableButtonContinue()
	{
        buttonContinue.GetComponent<Button>().interactable = true;
		enableButton = true;
		buttonContinue.color = yellow;
	}

	void SetDisableButtonContinue()
	{
		buttonContinue.GetComponent<Button>().interactable = false;
		enableButton = false;
		buttonContinue.color = grey;

	}

	void PopulateBaseList()
	{
		string your_country = DataManager.instance.GetTextUI("ui_your_country");

		baseList = new List<CountryInfo>();

		listHandler = new List<string>();
		listHandler.Add(your_country);
		translateList = new List<CountryInfo>();
		translateList.Add(new CountryInfo(your_country, ""));

		//Get all countries
		List<string> countriesEngList = new List<string>();
		// Many cultures share one region, so entries are deduplicated by English name and the
		// first culture's region code is kept.
		foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
		{
			var region = new RegionInfo(culture.Name);
			var name = region.EnglishName;
			var codeCountry = region.Name;
			if (!countriesEngList.Contains(name))
			{
				countriesEngList.Add(name);
				var item = new CountryInfo(name, codeCountry);
				// The shown name is replaced with localized text keyed by the lowercase code;
				// deduplication still uses the English name.
				item.nameCountry = DataManager.instance.GetTextCountryName("ui_country_" + item.codeCountry.ToLower());
				baseList.Add(item);
			}
		}
		// Sorted by localized name and appended after the prompt, which stays at index 0.
		baseList = baseList.OrderBy(x => x.nameCountry).ToList();
		translateList.AddRange(baseList);

		// Starts at 1 because the prompt label is already in listHandler.
		for (int i = 1; i < translateList.Count; i++)
		{
			string name = translateList[i].nameCountry;
			listHandler.Add(name);
		}

		dropdown.ClearOptions();
		dropdown.AddOptions(listHandler);
	}

	public void DropdownChangeIndex(int index)
	{
        ReviewCountrySelection();
	}

	public void SetSizeUI()
	{
		ViewManager.instance.ReviewSizeDevice();

		float w = DataManager.instance.width;
		float h = DataManager.instance.height;

		if (!ViewManager.instance.IsTablet())
		{
			// On a phone with w = 1000: window 800, button about 556 by 397, dropdown height about
			// 132, text width 720.
			wW = (w * 80) / 100;
			wB = w / 1.8f;
			hB = wB / 1.4f;
			hD= hB / 3f;
			wText = wW * 0.90f;
		}
		else
		{
			// Tablets use a narrower window (57%) and slightly different button and dropdown
			// ratios.
			wW = (w * 57) / 100;
			wB = w / 2.5f;
			hB = wB / 1.3f;
			hD = hB / 3.5f;
			wText = wW * 0.90f;
		}

		//Background per resolution
		hW = wW * 1.0f;

		float hIdentification = hW * 0.1f;

		rectWindows.sizeDelta = new Vector2(wW, hW);
		// Raised by 5% of screen height; h = 2000 lifts it by 100.
		rectWindows.localPosition= new Vector2(0, (h / 2 * 10) / 100);
			
		// Offsets scale with window height and are negative, so children sit below their anchors.
		float posMargin = -hW * 0.07f;
		float posDescription = -hW * 0.2f;

		RectTransform aux = textTitle;
		aux.sizeDelta = new Vector2(wText, hIdentification);
		aux.anchoredPosition = new Vector2(0, posMargin);

		RectTransform aux2 = textDescription.GetComponent<RectTransform>();
		aux2.sizeDelta = new Vector2(wText, (hIdentification * 2.25f));
		aux2.anchoredPosition = new Vector2(0, posDescription);

		RectTransform aux3 = textDropdown;
		aux3.sizeDelta = new Vector2((wB* 1.25f), hD );
		aux3.anchoredPosition = new Vector2(0, (-hW / 1.8f));

		RectTransform aux5 = button;
		aux5.sizeDelta = new Vector2(wB, hB / 2.5f);
		aux5.anchoredPosition = new Vector2(0, -hW * 0.7f);

	}

}

/// <summary>
/// Pairs a shown name with a region code; the code is empty for the prompt entry.
/// </summary>
public class CountryInfo
{
	public string nameCountry;
	public string codeCountry;

	public CountryInfo(string nc, string cc)
	{
		nameCountry = nc;
		codeCountry = cc;
	}

}
