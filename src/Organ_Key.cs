/*
 * Animates a key as a damped spring on its local y. While pressed it pulls toward the rest height
 * minus key_h; when released it pulls back to rest. x and z stay pinned to the start position.
 */
using UnityEngine;

public class Organ_Key : WelveLorCharacter
{
	public float Ks = 0.4f;
	public float Kd = 0.1f;
	public float KsP = 0.8f;
	float key_h = 0.02f;
	float v;
	float P;
	bool pressed;
	Vector3 sp;

	void Start ()
	{
		sp = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		sounds = GetComponents<AudioSource>();
	}

	/// <summary>
	/// Each step, v decays by Kd, P extrapolates, then P closes KsP or Ks of the gap to the target.
	/// Example: at rest with v 0, pressed gives P = -0.02 * 0.8 = -0.016. v is then recomputed from
	/// the actual move.
	/// </summary>
	void FixedUpdate ()
	{
		v *= 1 - Kd;
		P = transform.localPosition.y + v * Time.fixedDeltaTime;

		if (pressed) 
		{	//press
			P += (sp.y - key_h - P) * KsP;
		} 
		else
		{	//unpress
			P += (sp.y - P) * Ks;
		}

		v = (P - transform.localPosition.y) / Time.fixedDeltaTime;
		transform.localPosition = new Vector3(sp.x, P, sp.z);
	}

	void OnMouseDown()
	{
		pressed = true;
		// Clicking again while the clip is playing does not restart it.
		if(!sounds[0].isPlaying)
			sounds[0].Play();
	}

	void OnMouseUp()
	{	
		pressed = false;
    }
}
