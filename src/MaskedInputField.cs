/*
 * Shows typed digits in a date-style mask. OnValueChanged fills each # of the mask with the input
 * characters in order, cuts the mask off just after the first # that is still empty, and writes
 * the result to the output text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskedInputField : MonoBehaviour
{

	// The text component to show the masked formatting
	[SerializeField] private Text _outputField;

	// The input field to restrict input characters
	private InputField _inputField;


	private void Awake()
	{
		_inputField = GetComponent<InputField>();
	}

	public void OnValueChanged(string input)
	{
		int pos = 0;
		string boilerPlateText = "##/##/####";
		for (int i = 0; i < input.Length; i++)
		{
			pos = boilerPlateText.IndexOf("#");

			// Input past the 8 placeholder slots is dropped.
			if (pos < 0) break;

			if (pos == 0)
			{				
				boilerPlateText = input[i] + boilerPlateText.Substring(1);
			}
			else if(pos == boilerPlateText.Length-1)
			{
				boilerPlateText = boilerPlateText.Substring(0, pos) + input[i];
			}
			else
			{
				boilerPlateText = boilerPlateText.Substring(0, pos) + input[i] + boilerPlateText.Substring(pos + 1);
			}
		}
		// For example, input "1203" fills the mask as "12/03/####", and this cut leaves "12/03/#",
		// with one # still showing.
		pos = boilerPlateText.IndexOf("#");
		if (pos >= 0)
		{
			boilerPlateText = boilerPlateText.Substring(0, pos + 1);
		}
		_outputField.text = boilerPlateText;
	}
}
