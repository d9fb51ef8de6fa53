/*
 * Animates a hint hand that enters from below the screen and moves to a target, then plays a
 * peeling or touch animation or loops a drag gesture. Update is a small state machine: the
 * movingHandFirstTarget phase carries the hand to the first target and hands over to the
 * movingHand phase, and arrival is detected when the position stops changing between frames.
 * ShowHandHint and ShowHandHintDrag start the two flows after a delay. HideHand fades the hand out
 * and ResetHand returns every flag, animation and position to the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHandMove : MonoBehaviour {

    [Header("DISPLAY")]
    [Tooltip("The enter from when is display.")]
    public DISPLAY_INITIAL enterFrom;
    [Tooltip("Interaction to run.")]
    public MODE_INTERACTION interaction;

    [Header("TARGET")]
    public RectTransform finalTargetHand;
    public RectTransform firstTargetHand;
    public RectTransform targetInUI;

    [Header("HAND")]
    public bool startHidden;
    public RectTransform handToMove;
    public Animator handAnimator;
    public Image handImage;

    [Header("HAND IMAGES")]
    public Sprite handNormalImage;
    public Sprite handTouchImage;
    float width;
    float height;
    /// <summary>
    /// Speeds are in world units per second; at 60 fps, 900 moves the hand 15 units per frame.
    /// </summary>
    float speedNormal = 900f;
    float speedDrag = 800f;
    float sizeHand;
    /// <summary>
    /// Shared by both movement phases through SamePosition to detect arrival.
    /// </summary>
    Vector3 lastPosition;
    Vector3 currentPosition;
    float currentSpeed;
    float step;
    bool movingHand;
    bool movingHandFirstTarget;
    /// <summary>
    /// While true, Update does nothing; it is set during the fade-out and cleared by ResetHand.
    /// </summary>
    bool notMore;
    bool readyCallHideHand;

    public bool showOnlyFirstTime;

    public bool showed;



    /// <summary>
    /// Falls back to the parent's rect size when DataManager has no width yet, because sizing and
    /// start position both depend on width and height.
    /// </summary>
    void Start () {
        width = DataManager.instance.width;
        height = DataManager.instance.height;
        if (width == 0) {
            GameObject parent = transform.parent.gameObject;
            width = parent.GetComponent<RectTransform> ().rect.width;
            height = parent.GetComponent<RectTransform> ().rect.height;
        }
        ResizeHand ();
        SetInitialPosition ();
        if (startHidden) {
            handToMove.gameObject.SetActive (false);
        }
    }

	/// <summary>
	/// Arrival is a frame in which MoveTowards no longer changes the position. When the position
	/// has moved, it is stored as a side effect for the next check.
	/// </summary>
	bool SamePosition(){
		if (handToMove.transform.position == lastPosition) {
			return true;
		} else {
            lastPosition = handToMove.transform.position;
			return false;
		}
	}

	void Update () {
        if (!notMore) {

            if (movingHand) {
                if (interaction.Equals(MODE_INTERACTION.DRAG)) {
                    currentSpeed = speedDrag;
                } else {
                    currentSpeed = speedNormal;
                }
                // A target in targetInUI, when assigned, overrides finalTargetHand.
                step = currentSpeed * Time.deltaTime;
                if (targetInUI == null) {
                    handToMove.transform.position = Vector3.MoveTowards (handToMove.position, finalTargetHand.position, step);
                } else {
                    handToMove.transform.position = Vector3.MoveTowards (handToMove.position, targetInUI.position, step);
                }
                if (startHidden) {
                    handToMove.gameObject.SetActive (true);
                }
                // In DRAG mode arrival starts a restart loop, so the drag hint repeats until
                // HideHand sets notMore.
                if (SamePosition ()) {
                    movingHand = false;
                    if (interaction.Equals (MODE_INTERACTION.PEELING)) {
                        RunAnimPeeling (true);
                    }
                    if(interaction.Equals (MODE_INTERACTION.TOUCH)){
                        RunAnimTouch (true);
                    }
                    if(interaction.Equals (MODE_INTERACTION.DRAG)){
                        StartCoroutine (WaitToBeginDragAgain ());
                    }
                }
            }

            if (movingHandFirstTarget) {
                currentSpeed = speedNormal;
                step = currentSpeed * Time.deltaTime;
                handToMove.transform.position = Vector3.MoveTowards (handToMove.position, firstTargetHand.position, step);
                if (startHidden) {
                    handToMove.gameObject.SetActive (true);
                }
                // Reaching the first target switches to the pressed sprite and starts the second
                // phase toward the final target.
                if (SamePosition ()) {
                    handImage.overrideSprite = handTouchImage;
                    movingHandFirstTarget = false;
                    movingHand = true;
                }
            }
        }    
	}

    /// <summary>
    /// On a 1080-wide phone the hand is 216 square; tablets use 15% of the width.
    /// </summary>
    public void ResizeHand(){
        if (ViewManager.instance.IsTablet ()) {
            sizeHand = width * (15f / 100f);
        } else {
            sizeHand = width * (20f / 100f);
        }
        handToMove.sizeDelta = new Vector2 (sizeHand, sizeHand);    
    }

	/// <summary>
	/// The y offset is minus the hand's height, which puts it just below its anchor so it slides in
	/// from off-screen.
	/// </summary>
	public void SetInitialPosition(){
		switch (enterFrom) {
		case DISPLAY_INITIAL.BOTTOM_RIGHT:
			handToMove.anchoredPosition = new Vector2 (width / 2f, -handToMove.sizeDelta.y);
			break;
		case DISPLAY_INITIAL.BOTTOM_LEFT:
			handToMove.anchoredPosition = new Vector2 (-width / 2f, -handToMove.sizeDelta.y);
			break;
		case DISPLAY_INITIAL.BOTTOM_MIDLE:
			handToMove.anchoredPosition = new Vector2 (0f, -handToMove.sizeDelta.y);
			break;
		}
	}

    public void EnableAgainHint(){
        showed = false;
    }

    public void HideHand(){
        if (!readyCallHideHand) {
            StartCoroutine (DoHideHand ());
        }
    }

    /// <summary>
    /// Stops Update first so movement does not continue during the 0.5 s fade, then resets.
    /// </summary>
    IEnumerator DoHideHand(){
        notMore = true;
        handImage.CrossFadeAlpha (0f, 0.5f, false);
        yield return new WaitForSeconds (0.5f);
        ResetHand ();   
    }

    public IEnumerator HideHindInTime(float s){
        yield return new WaitForSeconds (s);
        HideHand ();
    }

    /// <summary>
    /// The delay is in whole seconds. showed stays true until EnableAgainHint clears it.
    /// </summary>
    public IEnumerator ShowHandHint(int t = 0){
        showed = true;
        yield return new WaitForSeconds (t);
        MoveHandToTarget ();
    }

    public IEnumerator ShowHandHintDrag(int t = 0){
        showed = true;
        yield return new WaitForSeconds (t);
        MoveHandToFirstTarget ();
    }

    public void MoveHandToTarget(){
        readyCallHideHand = false;
        movingHand = true;
    }

    public void MoveHandToFirstTarget(){
        readyCallHideHand = false;
        movingHandFirstTarget = true;
    }

    /// <summary>
    /// In TOUCH mode the current sprite is left as is. Alpha is restored instantly so the next hint
    /// starts fully visible.
    /// </summary>
    public void ResetHand(){
        notMore = false;
        movingHand = false;
        movingHandFirstTarget = false;
        RunAnimPeeling (false);
        RunAnimTouch (false);
        SetInitialPosition ();
        if (!interaction.Equals (MODE_INTERACTION.TOUCH)) {
            handImage.overrideSprite = handNormalImage;
        }
        handImage.CrossFadeAlpha (1f, 0f, false);
        if (startHidden) {
            handToMove.gameObject.SetActive (false);
        }
    }

	public void RunAnimPeeling(bool run){
		handAnimator.SetBool ("peeling", run);
	}

	public void RunAnimTouch(bool run){
		handAnimator.SetBool ("touch", run);
	}

    /// <summary>
    /// Shows the open hand for 0.5 s, jumps back to the first target, then presses and moves again.
    /// </summary>
    IEnumerator WaitToBeginDragAgain(){
        handImage.overrideSprite = handNormalImage;
        yield return new WaitForSeconds (0.5f);
        handToMove.transform.position = firstTargetHand.transform.position;
        handImage.overrideSprite = handTouchImage;
        movingHand = true;
    }

    public enum DISPLAY_INITIAL {
		BOTTOM_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_MIDLE
	}

	public enum MODE_INTERACTION {
		PEELING,
		TOUCH,
        DRAG
	}
}
