/*
 * Animates one box of the grid and announces its count when tapped. The box starts at zero scale
 * and grows once its one child, the model, arrives. The first tap adds a checkmark and takes the
 * next number clip from the main script's shared counter; every tap plays the clip and pulses the
 * box.
 */
using UnityEngine;

public class MatrixObjectCount : MonoBehaviour {

	private bool clicked = false;
	private bool inTop = false;
	private bool showed = false;
	private bool boxFilled = false;
	private const float nlifetime = 1.0f;
	private float lifetime = 1.0f;
	private float oScale;
	[HideInInspector]
	public PK3_MLN_SN10 mainScript;
	private bool checkAdded = false;
	// Use this for initialization
	void Start () {
		// Keeps the size set by GetBoxes, so grow and shrink steps are fractions of it.
		oScale = transform.localScale.x;
		this.transform.localScale = Vector3.zero;
		lifetime = nlifetime;
	}
	
	// Update is called once per frame
	void Update () {
		// Once set, the flag stays set, so a later checkmark child does not stop the animation.
		if(this.gameObject.transform.childCount == 1) boxFilled = true;
		if(!showed && boxFilled) {
			if(this.transform.localScale.x <= oScale) {
				this.transform.localScale += new Vector3(oScale, oScale, oScale) * 0.1f;
			} else showed = true;
		}

		if(clicked && showed) {
			// Starting from 1.0 and falling by 0.3 per frame, lifetime goes below zero on the
			// fourth frame. The box grows for three frames, then shrinks until it is back at its
			// size, and the pulse is rearmed.
			lifetime -= 0.3f;
			if(lifetime < 0) inTop = true;
			if(inTop) {
				this.transform.localScale -= new Vector3(oScale, oScale, oScale) * 0.05f;
				if(this.transform.localScale.x <= oScale) {
					this.clicked = false;
					this.inTop = false;
					this.lifetime = nlifetime;
				}
			} else {
				this.transform.localScale += new Vector3(oScale, oScale, oScale) * 0.05f;
			}
		}
	}

	void OnMouseDown() {
		Debug.Log("- Touch obj");
		// First tap only: the shared countChildren picks the clip, so boxes count up in the order
		// they are first tapped, and later taps replay the same clip.
		if(!checkAdded){
			GameObject checkMark = Instantiate(mainScript.circularCheck);
			checkMark.transform.SetParent(this.gameObject.transform, false);
			this.gameObject.GetComponent<AudioSource>().clip = mainScript.clipsNumbers[PK3_MLN_SN10.countChildren];
			PK3_MLN_SN10.countChildren++;
			checkAdded = true;
		}
		if(this.gameObject.GetComponent<AudioSource>())
			this.gameObject.GetComponent<AudioSource>().Play();
		clicked = true;
	}
}
