/*
 * Drives one bird of a flock whose shared state lives on the S2G9_GME_ALB instance. Init eases the
 * bird into its slot, and the Ready callback then lets Update run. The leader follows the held
 * pointer and publishes the held state through the shared isTouchingLeader flag. While that flag
 * is set, each other bird trails the bird before it in birdList; otherwise it drifts back to its
 * slot. Trigger contact with objects named face_good or face_bad raises or lowers the shared score
 * and slider.
 */
using UnityEngine;

public class ALB_bird : MonoBehaviour
{

	public bool isLeader;

	private bool isReady = false;
	private bool isTouching = false;

	private Vector3 movePosition;
	private Vector3 initialPosition;
	private Transform birdToFollow;

	private Animator anim;
	private float notLeaderTouchDelay;
	public ALB_Face faceShock;

	private Vector3 firstTouchPos = Vector3.zero;

	public void Init(Vector3 pos, int index)
	{
		isTouching = false;
		// position
		float delay = index * 0.5f;
		isReady = false;
		initialPosition = pos;
		// Each index lifts the slot one unit and adds 0.5 s to the tween, so index 2 sits 2 units
		// up and arrives after 3 s.
		initialPosition.y += index;
		if(index > 0){
			// Only birds with index above 0 get a bird to follow, so a non-leader at index 0 would
			// have none.
			birdToFollow = S2G9_GME_ALB.instance.birdList[index-1].transform;
		}
		gameObject.SetActive(true);
		iTween.MoveTo(gameObject, iTween.Hash("position", initialPosition, "time", 2f+delay, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Ready"));
	}

	private void Ready(){
		isReady = true;
	}

	void Awake(){
		anim = GetComponent<Animator>();
	}

	void Update(){
		if(!isReady) return;
		
		Camera camTouch = S2G9_GME_ALB.instance.camTouch;
		float zAdjust = S2G9_GME_ALB.instance.zAdjust;
		if(isLeader){

			Vector3 newPos = initialPosition;
			S2G9_GME_ALB.instance.isTouchingLeader = isTouching;
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				if(Input.touchCount > 0 && isTouching){
					 newPos = camTouch.ScreenToWorldPoint (new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y));
					 newPos.z += zAdjust;
				}
			}
			else {
				if(Input.GetMouseButton(0) && isTouching){
					newPos = camTouch.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y));
					newPos.z += zAdjust;
				}
			}
			// Captured on the first ready frame and subtracted from then on, so the leader moves
			// relative to that point, with height held at its slot.
			if(firstTouchPos == Vector3.zero){
				firstTouchPos = newPos;
			}
			newPos -= firstTouchPos;
			newPos.y = initialPosition.y;
			// Blending by deltaTime times 2.5 eases toward the target instead of snapping.
			transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime*2.5f);

		}else{
			if(S2G9_GME_ALB.instance.isTouchingLeader){
				Vector3 newPos = birdToFollow.position;
				// Keeps the follower 1.5 units back in z from the bird ahead.
				newPos.z -= 1.5f;
				transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime*2.5f);
			}else{
				if(isTouching){
					// Holding a non-leader repeats the companion message at most once every 4
					// seconds.
					if(notLeaderTouchDelay < Time.time){
						notLeaderTouchDelay = Time.time + 4f;
						S2G9_GME_ALB.instance.anvPleIQ.Message("companion_wrong_pick_albatross", 3);
					}
				}
				transform.position = Vector3.Lerp(transform.position, initialPosition, Time.deltaTime*2.5f);
			}
			anim.SetBool("fly_by", S2G9_GME_ALB.instance.isTouchingLeader);

		}

	}

	void OnMouseDown(){
		isTouching = true;
	}

	void OnMouseUp(){
		isTouching = false;
	}
	void OnTriggerEnter(Collider other) {

		ALB_Face f = other.GetComponent<ALB_Face>();
		if(f!=null){
			faceShock = f;
		}

		if(other.name == "face_bad"){
			other.gameObject.SendMessage("Triggered", SendMessageOptions.DontRequireReceiver);
			Damage();
		}else if(other.name == "face_good"){
			other.gameObject.SendMessage("Triggered", SendMessageOptions.DontRequireReceiver);
			Score();
		}
	}

	private void Score(){

		S2G9_GME_ALB.instance.score++;
		S2G9_GME_ALB.instance.birdSlider.value++;

		// Congratulations play at every third point, such as scores 3, 6 and 9.
		if(S2G9_GME_ALB.instance.score % 3 == 0){
			S2G9_GME_ALB.instance.anvPleIQ.PlayCongratsSound();
		}
		S2G9_GME_ALB.instance.PlayCorrect();
		if(faceShock!=null)
		S2G9_GME_ALB.instance.SetCorrectConcept(S2G9_GME_ALB.cards.UAC_IPPRL.ToString(), faceShock.idWord);

	}


	private void Damage(){

		S2G9_GME_ALB.instance.score--;
		S2G9_GME_ALB.instance.birdSlider.value--;

		S2G9_GME_ALB.instance.PlayWrong();

		// Every bird in the flock plays the damage animation, not only the one that was hit.
		foreach(ALB_bird b in S2G9_GME_ALB.instance.birdList){
			b.SendMessage("DamageEffect", SendMessageOptions.DontRequireReceiver);
		}

		if(faceShock!=null)
		S2G9_GME_ALB.instance.SetWrongConcept(S2G9_GME_ALB.cards.UAC_IPNRL.ToString(), faceShock.idWord);
	}

	void DamageEffect(){
		anim.SetTrigger("damage");
	}



}
