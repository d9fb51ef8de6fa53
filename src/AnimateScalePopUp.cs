/*
 * Makes the object pulse, growing uniformly from its starting x scale up to scale and back again,
 * until it is stopped. Stopping snaps it to the starting scale, and RunAgain resumes the pulse.
 */
using UnityEngine;

public class AnimateScalePopUp : MonoBehaviour 
{
	/// <summary>
	/// Only the x component is read; all three axes are set to the same value.
	/// </summary>
	private float scaleOriginal;
	public float scale;
	/// <summary>
	/// Seconds to change the scale by one unit, so going from 1 to 1.2 with a value of 1 takes 0.2
	/// s.
	/// </summary>
	public float secondsCicle;
	/// <summary>
	/// True while shrinking; it flips once the scale passes either bound.
	/// </summary>
	private bool goBack;
	private float newScale;
	private float change;
	public bool stop;

	private void Awake ()
	{
		scaleOriginal=transform.localScale.x;
	}

	private void Start()
	{
		
	}
	
    void Update () 
    {
        if(!stop)
        {
    		if(!goBack)
    		{
                if (transform.localScale.x<=scale)
    			{
    				change=1f;
    				ChangeScale(secondsCicle);
    			}
    			else
    			{
    				goBack=true;
    			}
    		}

    		if(goBack)
    		{
                if (transform.localScale.x>=scaleOriginal)
    			{
    				change=-1;
    				ChangeScale(secondsCicle);
    			}
    			else
    			{
    				goBack=false;
    			}
    		}
        }
        else
        {
            // While stopped, the original scale is written again on every frame.
            StopAndGoBack();
        }
    }	

    void ChangeScale(float seconds) 
	{
		newScale=transform.localScale.x+change*(Time.deltaTime/seconds);
		transform.localScale=new Vector3(newScale,newScale,newScale);
	}


    /// <summary>
    /// Detiene la animación
    /// </summary>
    public void StopAndGoBack()
    {
        stop = true; 
	    transform.localScale=new Vector3(scaleOriginal,scaleOriginal,scaleOriginal);
    }


	/// <summary>
    /// Si el objeto estaba desabilitado y se vuelve a habilitar, reiniciar a prender
    /// </summary>
	public void RunAgain()
    {
        stop = false; 
    }
}
