/*
 * Animates a radial fill and a percent label from currentAmount toward targetAmount at speed units
 * per second, once one of the two Set methods starts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewRadialLevelBar : MonoBehaviour {

	public Transform loadingBar;
	public Transform textIndicator;
	public Image imgLoadingBar;
	public float currentAmount;
	public float targetAmount;
	public float speed;
	private bool go = false;

	void Start () {

	}

	void Update () {
		if (currentAmount < targetAmount && go) {
			currentAmount += speed * Time.deltaTime;

			// Within one unit of the target the value snaps to the target and the animation stops;
			// a target of 60 stops as soon as the value passes 59. Reaching 100 also disables the
			// component.
			if (currentAmount > (targetAmount - 1)) {
				go = false;
				currentAmount = targetAmount;
			}

			textIndicator.GetComponent<Text> ().text = ((int)currentAmount) + " %";

			if (Mathf.FloorToInt(currentAmount).Equals(100)) {
				this.enabled = false;
			}

			imgLoadingBar.fillAmount = currentAmount / 100f;
		}
	}

	public void SetValuesToCompleted () {
		currentAmount = 0f;
		targetAmount = 100f;
		go = true;
	}
	public void SetValuesByActivityProgress (float t) {
		currentAmount = 0f;
		targetAmount = t;
		go = true;
	}
}
