/*
 * Animates a toggle switch. ToggleSwitch flips actived and sets a target x one and seven tenths
 * circle widths to the right or left, and Update slides the circle toward that target each frame
 * until it passes it. The banner color changes right away: green when on, grey when off. The
 * moving flag blocks new toggles while a slide is in progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISwitch : MonoBehaviour {

	public Image bannerBackground;
	public Color green;
	public Color grey;
	public RectTransform circle;

	private float posX;
	/// <summary>
	/// For example, a circle 40 wide starting at x 0 gets a target of 68 when switched on.
	/// </summary>
	private float moveForce = 1.7f;
	private float targetX;
	private float speed = 90;
	private bool goLeft;
	private bool goRight;

	[HideInInspector]
	public bool moving;

	public bool actived;

	public void Update ()
	{
		if (goRight) {
			// The circle moves speed × deltaTime per frame and stops on the first frame at or past
			// the target, so it can overshoot by up to one step.
			if (circle.anchoredPosition.x < targetX) {
				circle.transform.Translate(Vector3.right * speed * Time.deltaTime);
			} else {
				goRight = false;
				moving = false;
			}
		}
		if (goLeft) {
			if (targetX < circle.anchoredPosition.x) {
				circle.transform.Translate(Vector3.left * speed * Time.deltaTime);
			} else {
				goLeft = false;
				moving = false;
			}
		}
	}

	public void ToggleSwitch(){
		Debug.LogWarning("<switch> - ToggleSwitch()");
		// Toggles are ignored while a slide is running, so rapid taps cannot stack targets.
		if (!moving && !goLeft && !goRight && !moving) {
			moving = true;
			if (!actived) {
				SetRightSwitch();
				actived = true;
			} else {
				SetLeftSwitch();
				actived = false;
			}
		}
	}


	public void SetRightSwitch(){
		Debug.Log("<switch> - RightSwitch ");
		posX = circle.anchoredPosition.x;
		targetX = posX + circle.rect.width * moveForce;
		goRight = true;
		SetActivedColor();
	}

	/// <summary>
	/// Snaps the circle to the on position with no animation. The target uses posX from the last
	/// SetRightSwitch or SetLeftSwitch call, or 0 if neither has run.
	/// </summary>
	public void SetNowRightSwitch(){
		actived = true;
		targetX = posX + circle.rect.width * moveForce;
		SetActivedColor();
		circle.anchoredPosition = new Vector2(targetX, circle.anchoredPosition.y);
	}

	public void SetLeftSwitch(){
		Debug.Log("<switch> - LeftSwitch ");
		posX = circle.anchoredPosition.x;
		targetX = posX - circle.rect.width * moveForce;
		goLeft = true;
		SetDisableColor();
	}

	public void SetDisableColor(){
		bannerBackground.color = grey;
	}

	public void SetActivedColor(){
		bannerBackground.color = green;
	}
}
