/*
 * Sizes the sign-up input fields and advice labels from LsuManager and checks the text of
 * UIInputFields. Each check sets the field's ready flag and switches it to its validate or
 * incomplete look. Start caches the manager, so Init must run after it.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LsuInputs : MonoBehaviour 
{
	private LsuManager mainScript;
	
	public List<RectTransform> rectInputFields;
	public List<RectTransform> rectAdvicesOneLine;
	public List<RectTransform> rectAdvicesTwoLine;
	
	void Start()
	{
		mainScript = LsuManager.instance;
	}
	
	public void Init()
	{
		foreach (RectTransform inputField in rectInputFields)
		{
			inputField.sizeDelta = new Vector2(mainScript.wInputField, mainScript.hInputField);
		}
        
		foreach (RectTransform advice in rectAdvicesOneLine)
		{
			advice.sizeDelta = new Vector2(mainScript.wInputField, mainScript.hAdvice);
		}
		
		foreach (RectTransform advice in rectAdvicesTwoLine)
		{
			advice.sizeDelta = new Vector2(mainScript.wInputField, mainScript.hAdvice * 2f);
		}
	}
	
	public void ReviewFieldTypeName(UIInputField input)
	{
		// Names need two or more characters. Any shorter text, empty included, takes the second
		// branch and ends not ready.
		if (input.field.text.Length >= 2)
		{
			input.ready = true;
			input.SetValidateMode();
			return;
		}
		else if (input.field.text.Length >= 0 && input.field.text.Length < 2)
		{
			input.SetIncompletedMode();
		}
		
		input.ready = false;
	}
	
	public void ReviewFieldEmail(UIInputField input)
	{
		if (ReviewEmailExpression(input.field.text))
		{
			input.ready = true;
			input.SetValidateMode();
        }
		else
		{
			input.ready = false;
			input.SetIncompletedMode();
		}
	}
	
	private bool ReviewEmailExpression(string email)
    {
        string expresion = "\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";
        if (Regex.IsMatch(email, expresion))
        {
            if (Regex.Replace(email, expresion, string.Empty).Length == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
	
	public void ReviewFieldPassword(UIInputFieldPassword input)
	{
		// Eight or more characters is the only password rule checked.
		if (input.field.text.Length >= 8)
		{
			input.ready = true;
			input.SetValidateMode();
		}
		else
		{
			input.ready = false;
			input.SetIncompletedMode();
		}
	}
	
	public void ReviewEmailCompare(UIInputField from, UIInputField to)
	{
		// A mismatch marks only the from field incomplete, and only once the to field has text. An
		// empty to field leaves from unchanged.
		if(from.field.text != to.field.text && !string.IsNullOrEmpty(to.field.text))
        {
			from.ready = false;
			from.SetIncompletedMode();
		}
		else if (from.field.text == to.field.text)
		{
			// Equal texts validate both fields only when one is already ready, so two equal
			// invalid texts stay as they were.
			if (to.ready || from.ready)
			{
				from.ready = true;
				from.SetValidateMode();
				to.ready = true;
				to.SetValidateMode();
			}
		}
	}

	public void CleanInputField(UIInputField inputField)
	{
		Debug.Log(" - inputField.field.text length: " + inputField.field.text.Length);
		inputField.field.text = "";
		inputField.SetIncompletedMode();
	}
}
