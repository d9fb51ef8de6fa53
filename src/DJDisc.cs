/*
 * Spins the object about its local z axis at -180 degrees per second; calling Destroy() instead
 * shrinks it to zero scale over about a quarter second, then destroys the GameObject.
 */
using UnityEngine;
using System.Collections;

public class DJDisc : MonoBehaviour 
{
	private Transform t;
	private Vector3 rotation = new Vector3(0, 0, -180f);
	
	void Start()
	{
		t = transform;
	}
	
	void Update()
	{
		t.Rotate(rotation * Time.deltaTime);
	}

	public void Destroy()
	{
		StartCoroutine(AnimateScaleDown());
	}

    IEnumerator AnimateScaleDown()
    {
        float interpolator = 0;

        Vector3 scale = t.localScale;
        
        while (interpolator < 1)
        {
            // Dividing by 0.25 makes the interpolator reach 1 after 0.25 s of frame time; Lerp
            // clamps any overshoot on the last frame.
            interpolator += Time.deltaTime / 0.25f;
            
            t.localScale = Vector3.Lerp(scale, Vector3.zero, interpolator);
            
            yield return null;
        }
        
        Destroy(gameObject);
    }
}
