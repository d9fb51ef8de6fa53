/*
 * Runs the houses menu play button. When the content is unlocked, a tap marks the touch hint as
 * done, plays a sound, fades a white panel in, stores the swipe index and loads the world, opens
 * the pet view or creates the pet selector. When it is locked, the tap opens the activation info
 * window instead. The static instance points to the most recently awakened button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuHousesButtonPlay : MonoBehaviour
{
	public static UIMenuHousesButtonPlay instance;
	public UIMenuHouses uIMenuHouses;

	public AudioClip sound;
	public Image whitePanel;

	Camera camera;
	public GameObject arrow;
	public Text textButton;

	[HideInInspector]
	public TO_LOAD nextStepToLoad;

	Color panelColor1 = new Color32 (255, 255, 255, 255);
	Color panelColor2 = new Color32 (255, 255, 255, 0);

	float durationFOV = 0.9f;
	float duration = 0.3f;
	float smoothness = 0.02f;

	bool startWhiteFade = false;

	/// <summary>
	/// Each access looks up the component. Start adds the AudioSource, so Touch depends on Start
	/// having run first.
	/// </summary>
	AudioSource source {
		get { return GetComponent<AudioSource> (); }
	}

	[HideInInspector]
	public bool isUnlock;
	public static bool usedBefore;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		camera = Camera.main;
		gameObject.AddComponent<AudioSource> ();
		source.clip = sound;
		source.playOnAwake = false;
	}

	void Update ()
	{
		// The flag lets WaitAndPlayScene start the fade on the next frame, not inside its own
		// coroutine.
		if (startWhiteFade) {
			startWhiteFade = false;
			StartCoroutine (LerpColor ());
		}
	}

	public void Touch ()
	{
		if (isUnlock)
		{
			uIMenuHouses.handTouchHub.HideHand ();
			// Saving the flag both in memory and in PlayerPrefs stops ReviewHintTouch from showing
			// the touch hint again.
			DataManager.HINT_TOUCH_HUB_APP = 1;
			PlayerPrefs.SetInt (DataManager.HINT_TOUCH_HUB, 1);
			PlayerPrefs.DeleteKey("boat_pos_saved");

			source.PlayOneShot (sound);
			StartCoroutine (WaitAndPlayScene ());
		} else {
			UIWindowsInfoActivation.currentInfoFrom = UIWindowsInfoActivation.INFO_FROM.BUTTON_PLAY;
			ViewManager.instance.ShowWindowInfoActivation (true);
		}
	}

	public IEnumerator WaitAndPlayScene ()
	{
		Debug.Log("<menuhouses><button><pet> WaitAndPlayScene() - nextStepToLoad: " + nextStepToLoad.ToString());
		if (!nextStepToLoad.Equals(TO_LOAD.Companion)) {
			startWhiteFade = true;
			uIMenuHouses.HideCloud ();
			if (ViewManager.instance != null) {
				ViewManager.instance.HideUIMain ();
			}
			// The one-second wait lets the white fade and the UI hiding play before the scene
			// changes.
			yield return new WaitForSeconds (1f);
			if (ActivityManager.instance != null) {
				ActivityManager.instance.intelligenceData = new IntelligenceData ();	
			}

			// Both branches request a world refresh. The first tap in a run also sets the static
			// usedBefore.
			if (usedBefore) {
				if (WorldManager.instance != null) {
					WorldManager.instance.needRefreshWorld = true;
				}
			} else {
				if (WorldManager.instance != null) {
					WorldManager.instance.needRefreshWorld = true;
				}
				usedBefore = true;
			}
			// The chosen swipe index is saved so the opened world can be found again through
			// PlayerPrefs.
			PlayerPrefs.SetInt (DataManager.INDEX_WORLD_OPEN, UIMenuHousesSwipe.indexSwipe);
			switch (nextStepToLoad) {
			case TO_LOAD.Companion:
				break;
			case TO_LOAD.World:
				ViewManager.instance.LoadScene (ViewManager.instance.GetWorldScene ());
				break;
			case TO_LOAD.PetView:
				ViewManager.instance.LoadScene (ViewManager.SCENE.PetView);
				break;
			case TO_LOAD.Selector:
				ViewManager.instance.uIMain.CreateViewPetSelection ();
				break;
			default:
				break;
			}
		}
	}

	public enum TO_LOAD
	{
		World,
		PetView,
		Selector,
		Companion
	}

	public void RefreshTextButton(){
		if (isUnlock) {
			textButton.text = DataManager.instance.GetTextUI("ui_play");
			arrow.SetActive(true);
		} else  {
			textButton.text = DataManager.instance.GetTextUI("ui_unlock_content");
			arrow.SetActive(false);
		}
	}

	IEnumerator LerpColor ()
	{
		float progress = 0;
		// Steps of 0.02 s with increment 0.02 / 0.3 ≈ 0.067 give about 15 steps, so the panel goes
		// from clear white toward opaque white in roughly 0.3 s.
		float increment = smoothness / duration;
		while (progress < 1) {
			whitePanel.color = Color.Lerp (panelColor2, panelColor1, progress);
			progress += increment;
			yield return new WaitForSeconds (smoothness);
		}
	}

	public void ResetWhitePanel ()
	{
		whitePanel.color = Color.Lerp (panelColor2, panelColor1, 0); 
	}

	IEnumerator LerpFOV ()
	{
		float progress = 0;
		// With increment 0.02 / 0.9 ≈ 0.022, the field of view moves from 45 toward 10 over about
		// 45 steps, roughly 0.9 s.
		float increment = smoothness / durationFOV;
		while (progress < 1) {
			camera.fieldOfView = Mathf.Lerp (45, 10, progress);
			progress += increment;
			yield return new WaitForSeconds (smoothness);
		}
	}
}
