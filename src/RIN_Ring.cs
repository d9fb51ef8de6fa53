/*
 * Moves the thrown ring. At rest it sits just above the companion, and every physics step re-aims
 * along the companion's forward ray to find a tower. Trow starts a timed arc toward that target;
 * on arrival, TargetReach leaves a coloured copy there, records the result and resets. A throw
 * counts as good only if the ray hit a tower at the moment of throwing. Misses are reported to
 * ActivityManager as soon as the ring is thrown, hits when it lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System; 

public class RIN_Ring : MonoBehaviour
{
	public bool isFlying;

	private Transform companionTransform;

	private float journeyTimeInitial,
				  startTime;

	private Vector3 targetPostion;

	/// <summary>
	/// Set by the aiming raycast and unchanged during flight, because aiming runs only while the
	/// ring is not flying.
	/// </summary>
	private bool niceTrow;

	MeshRenderer meshRenderer;

	Color currentRingColor;

	/// <summary>
	/// Flight time in seconds, recomputed for each throw from the 0.5 s kept in journeyTimeInitial.
	/// </summary>
	float journeyTime = 0.5f;

	public PK3_GME_RIN mainScript;

	Transform targetTower;

	string[] messages = new string[]
	{
		"companion_try_again",
		"companion_oh_was_close"
	};

	Vector3 initScale;

	private void Awake() 
	{
        meshRenderer = GetComponent<MeshRenderer>();
		
		journeyTimeInitial = journeyTime;
    }

    private void Start()
    {
        // Finds the game on the object named Canvas; TargetReach and RunFailMsg use this
        // reference, while other code uses PK3_GME_RIN.instance.
        mainScript = GameObject.Find("Canvas").gameObject.GetComponent<PK3_GME_RIN>();
    }

    private void FixedUpdate() 
	{
        if(PK3_GME_RIN.instance == null)
            return;

        // Outside Playing, Restore runs on every step, keeping the ring parked on the companion
        // and picking a new colour each time.
        if(PK3_GME_RIN.instance.gameStatus != PK3_GME_RIN.GAME_STATUS.Playing)
		{
			Restore();
			return;
		}

		if(isFlying)
		{
			if(!niceTrow)
				transform.Rotate(5, 6, 7);

			// The arc pivots around the midpoint lowered by 1 unit; slerping the two offsets from
			// that pivot bends the path upward.
			Vector3 _center = (companionTransform.position + targetPostion) * 0.5F;
			_center -= new Vector3(0,1,0);

			Vector3 startRelCenter = companionTransform.position - _center;
			Vector3 targetCenter = targetPostion - _center;

			// Vector3.Slerp clamps fracComplete to 1, so the ring ends on the target, and
			// Vector3's == tolerates tiny float differences, which lets the arrival check pass.
			float fracComplete = (Time.time - startTime) / journeyTime;

			transform.position = Vector3.Slerp(startRelCenter, targetCenter, fracComplete);
			
			transform.position += _center;

			if(transform.position == targetPostion)
			{
				TargetReach();
			}
		}
		else
		{
			RaycastHit hit;

			Vector3 outPut = companionTransform.position;
			outPut.y += 0.9f;

			// The ray starts 0.9 above the companion and tests only towerLayer.
			if (Physics.Raycast(outPut, companionTransform.forward, out hit, Mathf.Infinity, PK3_GME_RIN.instance.towerLayer)) 
			{
				Debug.DrawRay(outPut, companionTransform.forward * hit.distance, Color.yellow);

				niceTrow = true;
				
				Vector3 tPos = hit.collider.transform.position;
				tPos.y += 0.8f;
				targetPostion = tPos;

				// On a hit, flight time scales with distance, so 6 units gives 0.5 × 6 = 3 s; the
				// target is 0.8 above the collider's transform.
				journeyTime = journeyTimeInitial * hit.distance;
				targetTower = hit.transform;
				
			}
			else
			{
				niceTrow = false;
				targetTower = null;
				journeyTime = journeyTimeInitial * 4;
				// A miss flies for 2 s toward z = 5, with x taken from the quaternion's y
				// component rather than the angle: a 25° yaw gives y ≈ 0.216 and x ≈ 2.16.
				targetPostion = new Vector3(companionTransform.rotation.y * 10, 0, 5);
				
			}
		}
    }

	public void Init(Transform _companionTransform)
	{
		// initScale is captured once; Restore shows the ring at half size and Trow brings back
		// full size.
		initScale = transform.localScale;
		companionTransform = _companionTransform;
		Restore();
	}

	public void Restore()
	{
		isFlying = false;
		niceTrow = false;
		
		Vector3 pos = companionTransform.position;
		pos.y += 0.2f;
		transform.position = pos;

		transform.rotation = Quaternion.Euler(0, 0, 0);

		targetPostion = Vector3.zero;

		// A random background colour is chosen on every Restore and is copied onto the landed ring
		// in TargetReach.
		List<Color> _col = ViewManager.instance.GetBackgroundColors();

		currentRingColor = _col[UnityEngine.Random.Range(0, _col.Count)];

		meshRenderer.material.color = currentRingColor;

		transform.localScale = initScale / 2;
	}

	public void Trow()
	{
		if(PK3_GME_RIN.instance.gameStatus == PK3_GME_RIN.GAME_STATUS.Playing)
		{
			transform.localScale = initScale;
			startTime = Time.time;
			isFlying = true;

			// Each miss is recorded when thrown. The third miss since the last scored ring replays
			// the intro and clears the counter; otherwise about 29% of misses (rolls of 71 to 99)
			// show a fail message.
			if(!niceTrow)
			{
				mainScript.timesIncorrect ++;
				Debug.Log("Added incorrect " + mainScript.timesIncorrect);

				ActivityManager.instance.SetOptionInCard(false, PK3_GME_RIN.cards.UAC_SRIN.ToString(), PK3_GME_RIN.nameOptions.TROW.ToString(), false); 
				ActivityManager.instance.AddAttempt(PK3_GME_RIN.cards.UAC_SRIN.ToString(), PK3_GME_RIN.nameOptions.TROW.ToString(), false);

				if(mainScript.timesIncorrect == 3)
				{
					Debug.Log("Incorrect");
					mainScript.PlayIntro();
					
					mainScript.timesIncorrect = 0;
				}	
				else if(UnityEngine.Random.Range(0, 100) > 70)
					ShowFailMessage();	
			}
		}
	}

	private void TargetReach()
	{
		meshRenderer.material.color = currentRingColor;

		// The copy is only visual; the tower's count comes from RIN_Tower's trigger calling
		// AddRing.
		var ringFit = Instantiate(PK3_GME_RIN.instance.ringFit, Vector3.zero, Quaternion.identity);
		ringFit.localScale = Vector3.one / 4;
		ringFit.position = transform.position;
		ringFit.GetComponent<MeshRenderer>().material.color = currentRingColor;
		StartCoroutine("AdjustRing", ringFit);

		if(niceTrow)
		{
			ActivityManager.instance.SetOptionInCard(true, PK3_GME_RIN.cards.UAC_SRIN.ToString(), PK3_GME_RIN.nameOptions.TROW.ToString(), false); 
			ActivityManager.instance.AddAttempt(PK3_GME_RIN.cards.UAC_SRIN.ToString(), PK3_GME_RIN.nameOptions.TROW.ToString(), true);

			mainScript.PlayClingRing();
			mainScript.ringsObtain ++;
			
			PK3_GME_RIN.instance.particleRingOk.transform.position = transform.position;
			PK3_GME_RIN.instance.particleRingOk.Play();
		}

		Restore();
	}

	/// <summary>
	/// The tower position is read before the 1 s wait, since aiming can replace targetTower once
	/// Restore ends the flight. The copy is then stood upright on the tower's axis, keeping its
	/// height.
	/// </summary>
	IEnumerator AdjustRing(Transform t)
	{
		if(targetTower != null)
		{
			Vector3 towerPosition = targetTower.position;

			yield return new WaitForSeconds(1);
			
			towerPosition.y = t.position.y;
			t.rotation = Quaternion.identity;
			t.position = towerPosition;
		}

		yield return null;
	}

	private void ShowFailMessage()
	{
		StartCoroutine(RunFailMsg());
	}

	/// <summary>
	/// After 1 s, the banner and the matching clip use the same key; the banner stays up for 2 s.
	/// </summary>
	IEnumerator RunFailMsg()
	{
		yield return new WaitForSeconds(1);

		string _msg = messages[UnityEngine.Random.Range(0, messages.Length)];

		ViewManager.instance.bannerCompanion.SetOneLine(DataManager.instance.GetTextCompanion(_msg));
		ViewManager.instance.bannerCompanion.ShowMessage(2, false);

		if((bool)mainScript)
		{
			if(_msg == "companion_oh_was_close")
			{
				mainScript.PlayOhWasClose();
			}
			else if(_msg == "companion_try_again")
			{
				mainScript.PlayTryAgain();
			}
		}
	}
}
