/*
 * Flashes a button in its wrong-answer colors, then fades it back to its normal colors over
 * duration seconds. A new call stops any flash still running, so repeated wrong answers restart
 * the fade rather than stacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class AnimateButtonAnswer : MonoBehaviour 
{
	public UICircle[] buttonImages;
    public Text buttonText;
    public Color buttonColor;
    public Color textColor;
    public Color wrongAnswerButtonColor;
    public Color wrongAnswerTextColor;

	public float duration=1f;

   	/// <summary>
   	/// Handle to the running flash, kept so the next call can stop it.
   	/// </summary>
   	private IEnumerator animationRtn;

   	public void WrongAnswer()
   	{
   		if(animationRtn!=null)
			StopCoroutine(animationRtn);
		animationRtn=AnimateWrongAnswer();
		StartCoroutine(animationRtn);
   	}

   	private IEnumerator AnimateWrongAnswer()
	{
		float interpolator=0f;
        for (int i = 0; i < buttonImages.Length; ++i)
        {
			buttonImages[i].color=wrongAnswerButtonColor;
        }
        buttonText.color=wrongAnswerTextColor;

        
		// The interpolator grows by deltaTime/duration each frame, so with duration 1 the fade
		// takes about one second.
		while(interpolator <1f)
		{
			interpolator+=Time.deltaTime/duration;
            for (int i = 0; i < buttonImages.Length; ++i)
            {
                buttonImages[i].color = Color.Lerp(wrongAnswerButtonColor,buttonColor,interpolator);
            }
            // The text keeps its wrong color for the first half, then jumps to the halfway blend
            // and finishes with the buttons.
            if (interpolator>.5f)
            {
                buttonText.color = Color.Lerp(wrongAnswerTextColor,textColor,interpolator);
            }
            
			yield return null;
		}
	}
}
