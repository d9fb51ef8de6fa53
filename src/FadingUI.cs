/*
 * Fades UI in and out. It uses a CanvasGroup when one is present, for the whole group and its
 * raycast blocking, and otherwise uses the Image's alpha. Awake applies initAlpha. Timed fades run
 * as coroutines at a rate of 1000/milliseconds alpha units per second. The group fades and the
 * image fades each keep one handle, so a new fade of the same kind stops the previous one.
 * AlphaOne and AlphaZero set the alpha at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadingUI : MonoBehaviour 
{
	private Image image;
	/// <summary>
	/// Fade length; 250 gives a rate of 4 per second, so a full fade takes 0.25 s.
	/// </summary>
	public float milliseconds;
	public float initAlpha = 1f;
	private float fadeRate;
	private CanvasGroup canvasGroup;
    private IEnumerator groupFading;
    private IEnumerator imageFading;

	void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		image = GetComponent<Image>();
		if(canvasGroup!=null)
		{
            canvasGroup.alpha = initAlpha;
			if(initAlpha==0)
			{
				// An object that starts invisible also starts without blocking clicks.
				canvasGroup.blocksRaycasts=false;
			}
			else
			{
				canvasGroup.blocksRaycasts=true;
			}
		}
		else if(image!=null)
		{
			Color cl=image.color;
            cl.a= initAlpha;
            image.color=cl;
		}
	}	

    /// <summary>
    /// Desaparece o aparece el objeto dependiendo del parámetro
    /// </summary>
	public void Fade(bool show)
    {
        // May run both the group fade and the image fade when both components are present.
        if (show)
        {
            if (canvasGroup != null)
                FadeInGroup();
            if (image != null)
                FadeIn();
        }
        else
        {
            if(canvasGroup!=null)
                FadeOutGroup();
            if (image != null)
                FadeOut();
        }
    }



    /// <summary>
    /// Desvanecer hasta ser visible
    /// </summary>
    public void FadeIn ()
	{
		if(image==null)
			image=GetComponent<Image>();
		if(imageFading!=null)
			StopCoroutine(imageFading);
		imageFading=FadeInCoroutine();
		StartCoroutine(imageFading);
	}


    /// <summary>
    /// Desvanecer hasta ser visible
    /// </summary>
    public void FadeInGroup ()
	{
        if(groupFading!=null)
            StopCoroutine(groupFading);
        groupFading=FadeGroupCoroutine(1f);
		StartCoroutine(groupFading);
        if (image != null)
        {
            image.raycastTarget = true;
        }
        // Assumes a CanvasGroup is present; without one this call fails.
        canvasGroup.blocksRaycasts = true;
	}



    /// <summary>
    /// Desvanecer hasta no ser visible
    /// </summary>
    public void FadeOut ()
	{
		if(image==null)
			image=GetComponent<Image>();
		if(imageFading!=null)
			StopCoroutine(imageFading);
		imageFading=FadeOutCoroutine();
		StartCoroutine(imageFading);
	}

    /// <summary>
    /// Desvanecer totalmente hasta no ser visible el grupo incluyendo raycastTarget
    /// </summary>
	public void FadeOutGroup()
    {
        if (groupFading != null)
            StopCoroutine(groupFading);
        groupFading=FadeGroupCoroutine(0f);
        StartCoroutine(groupFading);
        if (image != null)
        {
            image.raycastTarget = false;
        }
        canvasGroup.blocksRaycasts = false;
    }



    /// <summary>
    /// Desvanece a un valor dado.
    /// </summary>
	public void FadeTo (float value)
	{
		if(image==null)
			image=GetComponent<Image>();
		// Not stored in a handle, so this fade cannot be stopped by later fades.
		StartCoroutine(FadeToCoroutine(value));
	}



    /// <summary>
    /// FadeIn instantáneo
    /// </summary>
	public void AlphaOne()
    {
        // With a CanvasGroup its alpha and raycasts are set; the Image alpha is left untouched.
        if (canvasGroup != null)
        {
            if (groupFading != null)
                StopCoroutine(groupFading);
            canvasGroup.alpha = 1f;
            if (image != null)
            {
                image.raycastTarget = true;
            }
            canvasGroup.blocksRaycasts = true;
            return;
        }
        if (image == null)
            image = GetComponent<Image>();
        Color cl = image.color;
        cl.a = 1f;
        image.color = cl;
    }



    /// <summary>
    /// FadeOut instantáneo
    /// </summary>
    public void AlphaZero()
    {
        // With a CanvasGroup, only its alpha and raycasts change; the Image alpha is left as it
        // is.
        if(canvasGroup!=null)
        {
            if(groupFading!=null)
                StopCoroutine(groupFading);
            canvasGroup.alpha=0f;
            if(image!=null)
            {
                image.raycastTarget=false;
            }
            canvasGroup.blocksRaycasts = false;
            return;
        }
        if (image == null)
            image = GetComponent<Image>();
        Color cl = image.color;
        cl.a = 0f;
        image.color = cl;
    }



    /// <summary>
    /// Corutina FadeIn
    /// </summary>
    private IEnumerator FadeInCoroutine()
	{
		// Becomes clickable as soon as the fade-in starts.
		image.raycastTarget=true;
		Color color=image.color;
		fadeRate=1000/milliseconds ;
		while (color.a < 1.0f) 
		{
			// The loop ends on the first step that reaches 1, so the last step can push alpha
			// slightly past it.
			color.a += Time.deltaTime*fadeRate;
			image.color=color;
			yield return null;
		}
	}



	/// <summary>
    /// Corutina FadeOut
    /// </summary>
	private IEnumerator FadeOutCoroutine()
	{
		// Stops taking clicks at the start of the fade-out, not at its end.
		image.raycastTarget=false;
		Color color=image.color;
        fadeRate = 1000 / milliseconds;
        while (color.a >0f) 
		{
			color.a -= Time.deltaTime*fadeRate;
			image.color=color;
			yield return null;
		}
	}


	/// <summary>
    /// Corutina Fade
    /// </summary>
	private IEnumerator FadeToCoroutine(float value)
	{
        float interpolator = 0f;
		Color color=image.color;
		fadeRate = 1000 / milliseconds;
		while(interpolator<1f)
		{
            // Uses the same rate as the other fades.
            interpolator += Time.deltaTime * fadeRate;
            // Lerps from the alpha of the step before, so the change is fastest at the start and
            // reaches value when the interpolator hits 1.
            color.a = Mathf.Lerp(color.a, value, interpolator);
			image.color=color;
			yield return null;
		}
	}

    /// <summary>
    /// Corutina FadeGroup
    /// </summary>
    private IEnumerator FadeGroupCoroutine(float toValue)
    {
        // The start alpha is captured once, so this fade is linear from the value the group had
        // when it began.
        float canvasAlpha = canvasGroup.alpha;
        float interpolator = 0f;
        fadeRate = 1000 / milliseconds;

        while (interpolator<1f)
        {
            interpolator += Time.deltaTime * fadeRate;
            canvasGroup.alpha = Mathf.Lerp(canvasAlpha, toValue, interpolator);
            yield return null;
        }
    }
}
