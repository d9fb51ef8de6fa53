/*
 * One age choice in a list, used either in the sign-up flow when mainScript is set or in the
 * parents section. Touch toggles the choice. Selecting clears every option in the same list,
 * records this age in that flow, logs an analytics event, and then updates that flow's continue or
 * review state. Either mode also sets the option's colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAgeOption : MonoBehaviour 
{
	[Header("MAIN SCRIPT")]
	public LsuManager mainScript;
	public UIParentsSection parentsSection;

	[Header("AGE")]
	public int age;

	[Header("UI")]
	public Image border;
	public Image fill;

	public Color greenDarkBorder;
	public Color greenLightFill;
	public Color greyBorder;
	public Color white;

	[Header("TEXT")]
	public Text text;
	public Color textNormal;

	[HideInInspector]
	public bool selected;

	public void Touch()
	{
		Debug.Log(" = Touch "+selected);
		// A second touch on a selected option deselects it.
		if(!selected)
		{
			selected=true;
			SetModeSelected();
		}
		else
		{
			selected=false;
			SetModeNormal();
		}
	}

	public void SetModeSelected()
	{
		Debug.Log(" - SetModeSelected");
		// When both references are set, mainScript is used and parentsSection is ignored.
		if(mainScript!=null)
		{
			DataManager.instance.LogEvent("sign_up", "age_child_selected", age.ToString(), 1);
            // Every option is cleared before this age is saved, because SetModeNormal sets
            // ageChildSelected to false; setting it after the loop keeps it true.
            foreach (UIAgeOption eachOption in mainScript.lsuRegister.ageOptions)
			{
				eachOption.SetModeNormal();
				eachOption.selected=false;
			}

			mainScript.lsuRegister.ageChild=age;
			mainScript.lsuRegister.ageChildSelected=true;
			// Called again after the loop's calls, now with the age set, so the sign-up view shows
			// the choice.
			mainScript.lsuRegister.ContinueSignUpView4();

		}
		else if(parentsSection!=null)
		{
			DataManager.instance.LogEvent("parent_section", "age_child_selected", age.ToString(), 1);
            foreach (UIAgeOption eachAgeOption in parentsSection.ageOptions)
			{
				eachAgeOption.SetModeNormal();
				eachAgeOption.selected=false;
			}

			parentsSection.ageChild=age;
			parentsSection.ageChildSelected=true;
			parentsSection.ReviewAgeChild();
		}

		text.color=white;
		border.color=greenDarkBorder;
		fill.color=greenLightFill;
	}

	public void SetModeNormal()
	{
		if(mainScript!=null)
		{
			// Clearing one option clears the flag for the whole flow, since all options share that
			// one flag.
			mainScript.lsuRegister.ageChildSelected=false;
			mainScript.lsuRegister.ContinueSignUpView4();
		}
		else if(parentsSection!=null)
		{
			parentsSection.ageChildSelected=false;
			parentsSection.ReviewAgeChild();
		}

		text.color=textNormal;
		border.color=greyBorder;
		fill.color=white;
	}
}
