/*
 * Handles an account-form text field with two states: a grey, non-interactive view showing a
 * shortened name, and an editing state. Touch toggles between them. TouchEdit shows the full text
 * in nameInitialCompleted and focuses the input. TouchReady stores what was typed, restores the
 * short form, and disables the input after a yield. SetText must run first to seed the full, short
 * and old text, and parentsSection must be assigned before Touch is called.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIAccountField : MonoBehaviour 
{
	public enum TypeAccountField {FN,LN,AGE,SCHOOL_NAME,SCHOOL_POS,SCHOOL_CODE};

	[Header("TYPE")]
	public 		TypeAccountField 				typeField;
	public		InputField 						inputField;
	public		RectTransform					nameField;

	[Header("IMAGES")]
	public 		Image imgBorder;
	
	[Header("COLOR STATUS")]
	public		Color 							green;
	public		Color 							grey;
	public		Color 							greyBlack;
	[HideInInspector]
	public 		UIParentsSection 				parentsSection;
	[HideInInspector]
	public 		string 							oldText;
	[HideInInspector]
	public 		string 							nameInitialCompleted;

	[Header("DISTRIBUTION")]
	public 		bool 							doubleField;
	public 		bool 							leftField;

	private 	bool 							editing;
	private 	int 							characterLimit;
	private 	int 							characterToSet;

	string nameShort;

	void Start ()
	{
		inputField.interactable = false;
		inputField.textComponent.color = grey;
	}

	public void ResizeNameField( float w , float h )
	{
		// The label is half as tall as h and is raised by h / 1.7. For h = 100, it is 50 tall at y
		// ≈ 58.8.
		nameField.sizeDelta = new Vector2( w , h / 2 );
		nameField.anchoredPosition = new Vector2( 0 , h / 1.7f );
	}

	public void SetText( string t )
	{
		nameShort = GetNameShortAccountField( t );
		nameInitialCompleted = t;
		oldText = t;
		inputField.text = nameShort;
	}

	public void Touch()
	{
		// The parent section is asked to reset the field statuses before this field changes state.
		parentsSection.SetNormalStatusFields();
		if (editing)
		{
			TouchReady();
			editing = false;
		}
		else
		{
			TouchEdit();
			editing = true;
		}
	}

	public void TouchEdit()
	{
		Debug.Log(" = TouchEdit()");
		imgBorder.color = green;
		inputField.textComponent.color = greyBlack;
		inputField.text = nameInitialCompleted;
		inputField.interactable = true;
		inputField.Select();
		inputField.ActivateInputField();
	}

	public void TouchReady()
	{
		if (editing)
		{
			SetNormalStatus();
			StartCoroutine(CloseInput());	
		}
	}

	public void SetNormalStatus()
	{
		imgBorder.color = grey;
		inputField.textComponent.color = grey;
		inputField.OnDeselect(new BaseEventData( EventSystem.current ));
		// The typed text is saved before the input is swapped back to nameShort, which still holds
		// the last shortened value until CloseInput recomputes it.
		nameInitialCompleted = inputField.text;
		inputField.text = nameShort;
	}

	IEnumerator CloseInput()
	{
		// The text is shortened again only when it differs from the value given to SetText.
		// oldText is not updated here.
		if (!oldText.Equals(nameInitialCompleted))
		{
			inputField.text = GetNameShortAccountField( nameInitialCompleted );
		}
		// The yield delays disabling the input until after the deselect has been handled.
		yield return new WaitForSeconds(0.0f);
		inputField.interactable = false;
		editing = false;
	}

	/// <summary>
	/// Tablets shorten names of 41 or more characters to 40 plus "...", and phones shorten names of
	/// 28 or more to 27 plus "...". A 30-character name on a phone becomes 27 characters plus
	/// "...". The result is also stored in nameShort, and null or empty input gives "".
	/// </summary>
	public string GetNameShortAccountField( string name )
	{
		Debug.Log("<name> - GetNameShortAccountField() "+name);
		if (!string.IsNullOrEmpty( name ))
		{
			if (ViewManager.instance.IsTablet())
			{
				characterLimit = 41;
				characterToSet = 40;
			}
			else
			{
				characterLimit = 28;
				characterToSet = 27;
			}

			if (name.Length>=characterLimit)
			{
				nameShort = name.Substring(0, characterToSet);
				nameShort += "...";
			}
			else
			{
				nameShort = name;
			}

			return nameShort;
		}
		else
		{
			return nameShort = "";
		}
	}

}
