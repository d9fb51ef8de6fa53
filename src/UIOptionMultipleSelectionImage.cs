/*
 * Image option that toggles selection on touch unless disabled, recolours its circle and then
 * notifies onSelect. SetCorrect and SetIncorrect show green or red with the matching symbol.
 * SetNormal resets the colours, hides both symbols and clears the selection without calling
 * onSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionMultipleSelectionImage : UIOptionMultipleSelection
{
	public Image image;

	[Header("Circles")]
	public Image circleSelected;
	[Header("Background")]
	public Image background;

	[Header("Signals")]
	public Image symbol_checkmark;
	public Image symbol_equis;

	[Header("Colours")]
	public Color green;
	public Color red;
	public Color grey;

	bool disabled;

	internal System.Action onSelect;

	public override void Disable()
	{
		disabled = true;
		// Needs a Button on the same object.
		GetComponent<Button>().interactable = false;

	}
	public override void Enable()
	{
		disabled = false;
		GetComponent<Button>().interactable = true;

	}

	public void Touch()
	{
		if (disabled) return;
		if (selected) {
			selected = false;
		}
		else {
			selected = true; 
		}
		SetSelected(selected);
	}

	public void SetSelected(bool s)
	{
		if (s) {
			circleSelected.color = green;
		}
		else {
			circleSelected.color = grey;
		}
		// Fires on both selection and deselection, and also when SetSelected is called directly.
		if (onSelect != null)
			onSelect();
	}

	public override void SetNormal()
	{
		background.color = Color.white;
		circleSelected.color = grey;

		symbol_checkmark.gameObject.SetActive(false);
		symbol_equis.gameObject.SetActive(false);
		selected = false;
	}

	public override void SetCorrect()
	{
		background.color = green;
		circleSelected.color = green;

		symbol_checkmark.gameObject.SetActive(true);
		symbol_equis.gameObject.SetActive(false);
	}

	public override void SetIncorrect()
	{
		background.color = red;
		circleSelected.color = red;

		symbol_equis.gameObject.SetActive(true);
		symbol_checkmark.gameObject.SetActive(false);
	}
}
