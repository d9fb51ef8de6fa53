/*
 * Animates a uniform scale between an origin and a target. The SetAnim methods only raise flags,
 * and Update does the work each frame. Scaling up stops at the target, while scaling down stops
 * once the scale falls below the origin and then snaps exactly to it. ChangeScale clamps every
 * step to between 0 and the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimateScaleUpDown : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake from the current x scale, or to 0 when fromZero is set.
    /// </summary>
    [HideInInspector]
	public float scaleSizeOrigin;
    public bool fromZero = false;
	public float scaleSizeTarget;
	public float secondsToTarget;
	public float secondsToOrigin;
	public bool goToTarget;
	public bool goToOrigin;
	private float newScale;
	private float change;
    private Transform t;

	private void Awake()
	{
        t = transform;
        if (fromZero)
        {
            SetZeroScale();
            return;
        }
        // Skipped for fromZero because SetZeroScale has already set the origin to 0.
        scaleSizeOrigin = t.localScale.x;
	}

    void Update()
	{
		if(goToTarget) //scale up
		{
			if(t.localScale.x < scaleSizeTarget)
			{
				change=1f;
				ChangeScale(secondsToTarget);
			}
			else
			{
                // A scale above the target is pulled back to the target before the flag clears.
                if (t.localScale.x > scaleSizeTarget)
                    SetScale(scaleSizeTarget);
				goToTarget=false;
			}	
		}


		if(goToOrigin) //scale down
		{
			// Uses >= so the loop shrinks until it goes just under the origin, which
			// SetNormalScale then corrects.
			if(t.localScale.x >= scaleSizeOrigin)
			{
					change=-1;
					ChangeScale(secondsToOrigin);
			}
			else
			{
				goToOrigin=false;
                SetNormalScale();
			}	
		}
	}


    /// <summary>
    /// Activa la animación de aumento hasta la escala objetivo
    /// </summary>
	public void SetAnimToTarget()
	{
        // Restarts from the origin scale, so the grow always begins at the same size.
        SetNormalScale();
		goToTarget=true;
		goToOrigin=false;
	}


    /// <summary>
    /// Disminuye a escala normal
    /// </summary>
	public void SetAnimToOrigin()
	{
		goToTarget=false;
		goToOrigin=true;
	}



	void ChangeScale(float seconds) 
	{
		newScale=t.localScale.x+change*(Time.deltaTime/seconds);
        // Keeps the scale from going above the target or below zero.
        newScale = Mathf.Clamp(newScale, 0f, scaleSizeTarget);
		t.localScale=new Vector3(newScale,newScale,newScale);
	}


    /// <summary>
    /// Sets the scale to zero.
    /// </summary>
    public void SetZeroScale()
    {
        scaleSizeOrigin = 0f;
        t.localScale = Vector3.zero;
    }


    /// <summary>
    /// Asigna al objeto la escala dada
    /// </summary>
    void SetScale(float s)
    {
        t.localScale = new Vector3(s,s,s);
    }


    /// <summary>
    /// Devuelve objeto a escala normal
    /// </summary>
    void SetNormalScale()
    {
        SetScale(scaleSizeOrigin);
    }


    void PlayBothAnimations()
	{
		StartCoroutine(BothAnimations());
	}

	IEnumerator BothAnimations()
	{
		SetAnimToTarget();
		// Waits the configured grow time before starting the shrink, since Update does not report
		// when the target is reached.
		yield return new WaitForSeconds(secondsToTarget);
		SetAnimToOrigin();
	}
}
