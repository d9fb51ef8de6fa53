/*
 * Base option for multiple-selection questions, with selected and correct flags and virtual state
 * hooks that do nothing unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionMultipleSelection	: MonoBehaviour
{
	public bool selected;
	public bool isCorrect;

	public virtual void Disable() { }
	public virtual void Enable() { }

	public virtual void SetNormal() { }
	public virtual void SetCorrect() { }
	public virtual void SetIncorrect() { }

	private void Start()
	{
		
	}

	private void Update(){
		
	}
}
