/*
 * After an idle wait of idleSeconds plus or minus up to 5, rocks the object about its y axis
 * between two rotations set maxShakeRotation either side of its starting rotation. The first swing
 * reversal spawns the wave prefab one unit above and plays shakeClip, and after 8 reversals the
 * idle countdown restarts. Pressing the mouse on the object stops every coroutine, and releasing
 * restarts the countdown. Without a Rigidbody2D the component removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RememberShake : MonoBehaviour 
{
	public float idleSeconds;
	private float currentIdleSeconds;
	public float maxShakeRotation = 30f;
	public float shakingMilliseconds = 250f;
	private bool clockwise = true;
	IEnumerator waitToShakeRtn;
	IEnumerator shakeRtn;
	Rigidbody2D rigidbody2D;
	Transform _transform;
	Quaternion clockwiseRotation, antiClockwiseRotation;
	public AudioClip shakeClip;

	void Awake()
	{
		rigidbody2D = GetComponent<Rigidbody2D>();
		_transform = transform;
		// Both limits are fixed once, from the rotation at Awake, so later rotation changes don't
		// move them.
		Vector3 clock = _transform.rotation.eulerAngles;
		clock.y += maxShakeRotation;
		clockwiseRotation.eulerAngles = clock;

		Vector3 anClock = _transform.rotation.eulerAngles;
		anClock.y -= maxShakeRotation;
		antiClockwiseRotation.eulerAngles = anClock;
	}

	void Start () 
	{
		ResetShake();		
	}

	void ResetShake()
	{
		currentIdleSeconds = Random.Range(idleSeconds-5.0f, idleSeconds+5.0f);
		if (waitToShakeRtn != null) StopCoroutine(waitToShakeRtn);
		waitToShakeRtn = WaitToShake();
		StartCoroutine(waitToShakeRtn);
		shakes = 0;
	}

	IEnumerator WaitToShake()
	{
		if (rigidbody2D!=null)
		{
			yield return new WaitForSeconds(currentIdleSeconds);
			if (shakeRtn != null) StopCoroutine(shakeRtn);
			shakeRtn = DoShake();
			StartCoroutine(shakeRtn);
		}
		else
			Destroy(this);
	}

	public void LetsShake()
    {
        if (waitToShakeRtn != null) StopCoroutine(waitToShakeRtn);
        StartCoroutine(waitToShakeRtn);
        shakes = 0;
    }

	int shakes = 0;
	IEnumerator DoShake()
	{
		float i = 0;		
		while (rigidbody2D!=null && shakes < 8)
		{
			// A reversal happens once the y angle reaches or passes either limit; DeltaAngle keeps
			// this correct across the 0/360 wrap.
			if (Mathf.DeltaAngle(antiClockwiseRotation.eulerAngles.y, _transform.rotation.eulerAngles.y) <= 0f || Mathf.DeltaAngle(clockwiseRotation.eulerAngles.y, _transform.rotation.eulerAngles.y) >= 0f)
			{
				clockwise = !clockwise;
				i = 0;
				shakes += 1;
				if (shakes == 1)
				{
					Vector3 wavePos = _transform.position;
					wavePos.y += 1;
					Instantiate(Resources.Load("Prefabs/Others/wave") as GameObject,wavePos,Quaternion.identity);
					if (shakeClip!=null && AudioManager.instance != null)
						AudioManager.instance.PlayClip(shakeClip);
				}
			}
			// i restarts at each reversal and grows each frame; at 60 frames per second and 250 ms
			// the step is sqrt(16.7 / 250) ≈ 0.26, so the Lerp from the current rotation closes
			// most of the gap within a few frames.
			i += Mathf.Sqrt(Time.deltaTime*1000 / shakingMilliseconds);
			if (clockwise)
				_transform.rotation = Quaternion.Lerp(_transform.rotation,clockwiseRotation,i);			
			else
				_transform.rotation = Quaternion.Lerp(_transform.rotation,antiClockwiseRotation,i);
			yield return null;
		}
		if (shakes >= 8) ResetShake();
		if (rigidbody2D == null) Destroy(this);		
	}


	void OnMouseDown()
    {
        StopCoroutine(waitToShakeRtn);
        StopAllCoroutines();
    }

    void OnMouseUp()
    {
		ResetShake();
    }

	void OnDestroy()
	{
		StopCoroutine(waitToShakeRtn);
	}
}
