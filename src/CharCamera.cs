/*
 * Drives a single camera that follows a target object, fades a full-screen GUI overlay in and out,
 * and temporarily points the view at unlocked lands or hint locations. LateUpdate uses
 * FollowPlayer for orthographic projection and FollowPlayer3D for perspective, and both read
 * objectToFollow and the smoothing times. The show routines swap objectToFollow and the smoothing
 * via FollowOverride, then return to originalTarget and call FollowRestore. Start must therefore
 * run first to record those originals. While a sequence runs, the routines disable the companion's
 * NavMesh agent and pause cloud hiding through ignoreClouds, and hints also hide and restore the
 * main UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;

/// <summary>
/// This script is to make a camera orthographic follow a target. It also fades In and Out.
/// This script has tips and is fairly self explanatory.
/// </summary>
public class CharCamera : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; any later instance destroys its own GameObject in Awake.
	/// </summary>
	public static CharCamera instance;

	[Tooltip("Enable smooth follow of the player.")]
	public bool useSmoothFollow = true;
	[Tooltip("If useSmoothFollow is active, this value set the amouth of softness.")]
	public float smoothTimeMove = 0.3f;
	[Tooltip("Rotation softness.")]
	public float smoothTimeRotate = 2f;

	[Header("Target Settings")]
	[Tooltip("Auto find player with \"Player\" Tag. This will be executed on \"Start\" state")]
	public bool autoFindPlayer;
	[Tooltip("Manual Target. Will override auto find player.")]
	public GameObject objectToFollow;

	[Header("Fade Settings")]
	public float fadeSpeed = 0.5f;

	[Header("Movement Settings")]
	[Tooltip("Camera position respect to target")]
	public Vector3 offsetCamera;
	[Tooltip("Camera look position offset")]
	public Vector3 offsetTarget;

	[Header("Zoom Settings")]
	[Tooltip("ONLY WORKS WITH CAMERA PERSPECTIVE PROJECTION: Time of the Zoom")]
	public float zoomTimeSeconds = 3f;

	[Header("Clouds Settings")]
	[Tooltip("Fade out smooth the clouds or just hide them")]
	public bool smoothHideClouds = true;
	[Tooltip("Size of the cloud sensor box")]
	public Vector3 sensorCloudsSize = Vector3.one;
	public GUIStyle guiStyle;
	[Tooltip("Offset for the sensor box")]
	public Vector3 sensorCloudsOffset;

	[Header("Camera 3D")]
	public float distance3Dz = 3f;
	public float distance3Dy = 2f;
	public float offsetTarget3D = 1f;
	public float fov3D = 60f;
	private float initialDistance3Dz;
	private float initialDistance3Dy;

	// PRIVATE FIELDS
	private Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Interpolation parameter for the overlay fade; OnGUI grows it and FadeIn/FadeOut reset it to
	/// zero.
	/// </summary>
	private float fadeTime;
	private bool fadeIn = true;
	/// <summary>
	/// Delay before FollowPlayer starts moving the camera; Start adds the level-load time to make
	/// it an absolute timestamp.
	/// </summary>
	private float waitTimeBeforeActive = .5f;
	[HideInInspector]public bool zoomIn;

	private Camera thisCamera;
	/// <summary>
	/// Centre of the cloud sensor box; only FollowPlayer updates it.
	/// </summary>
	private Vector3 sensorCloudPosition;

	/// <summary>
	/// Lands queued by AddLand for the next ShowLands tour; RestoreLands replaces it with an empty
	/// list.
	/// </summary>
	private List<Land> landUnlockedLists = new List<Land>();

	/// <summary>
	/// Captured in Start; every show sequence returns the camera to these values.
	/// </summary>
	private GameObject originalTarget;
	private float originalSmoothTimeMove;
	private float originalSmoothTimeRotate;

	/// <summary>
	/// While true, FixedUpdate skips cloud hiding; each show sequence sets it for its whole length.
	/// </summary>
	private bool ignoreClouds;

	/// <summary>
	/// False only while a hint has hidden the main UI; ShowAgainUIMain sets it back to true.
	/// </summary>
	private bool displayedUI = true;

	/// <summary>
	/// Absolute time before which OnGUI holds the fade still; Awake sets it one second ahead.
	/// </summary>
	private float waitBeforeFade;

	/// <summary>
	/// Set by the collision callbacks; while true, FollowPlayer3D raises the camera and pulls it
	/// in.
	/// </summary>
	private bool touchingWalls;

	void Awake(){
		leanCameraZoom = GetComponent<LeanCameraZoom>();
		waitBeforeFade = Time.time + 1f;
		transform.position = offsetCamera;
		// Kept so FollowPlayer3D can return to the configured distances after a wall push; ZoomIn
		// zeroes them.
		initialDistance3Dz = distance3Dz;
		initialDistance3Dy = distance3Dy;
		if (instance == null) {
			instance = this;
		}else if(instance != this)
			Destroy (gameObject);
		FadeIn ();
		thisCamera = GetComponent<Camera> ();
	}

	void Start(){
		if (objectToFollow == null && autoFindPlayer) {
			// Looks up the "COMPANION" tag; an objectToFollow assigned in the inspector is left as
			// is.
			objectToFollow = GameObject.FindGameObjectWithTag ("COMPANION");
		} 
		waitTimeBeforeActive += Time.timeSinceLevelLoad;
		originalTarget = objectToFollow;
		originalSmoothTimeMove = smoothTimeMove;
		originalSmoothTimeRotate = smoothTimeRotate;
		// Zero smoothing until SetMovementSmooth restores it: SmoothDamp with a zero time jumps to
		// the goal, and Slerp with factor zero leaves the rotation unchanged.
		FollowOverride (0, 0);
		StartCoroutine ("SetMovementSmooth");
	}

	void LateUpdate(){
		if (objectToFollow == null)
			return;
		if (thisCamera.orthographic) {
			FollowPlayer ();
		} else {
			FollowPlayer3D ();
		}
	}

	void FixedUpdate(){
		if (objectToFollow == null)
			return;	
		if (ignoreClouds)
			return;
		// OverlapBox takes half extents, so the default sensorCloudsSize of one gives a box two
		// units wide on each axis.
		Collider[] collders = Physics.OverlapBox (sensorCloudPosition + sensorCloudsOffset, sensorCloudsSize);
		foreach (Collider c in collders) {
			if (c.CompareTag ("TileCloud")) {
				// Stopping the particle system lets the existing particles die out; the else
				// branch hides the cloud at once.
				if (smoothHideClouds) {
					c.gameObject.GetComponent<ParticleSystem> ().Stop ();
				} else {
					c.gameObject.SetActive (false);
				}
			}
		}
	}

	public void FadeIn(){
		fadeIn = true;
		fadeTime = 0;
	}

	public void FadeOut(){
		fadeIn = false;
		fadeTime = 0;
	}

	void OnGUI(){
		// Lerp clamps fadeTime to 0..1, so once fadeTime passes 1 the overlay stays at its end
		// alpha: clear after FadeIn, opaque after FadeOut.
		if(Mathf.RoundToInt(fadeTime) < 255){
			var fadeStart = (fadeIn) ? 255 : 0f;
			var fadeEnd = (fadeIn) ? 0f : 255;

			// Example: fading in with fadeTime 0.25 gives Lerp(255, 0, 0.25) = 191.25, which the
			// cast turns into alpha 191.
			byte a = (byte)Mathf.Lerp (fadeStart, fadeEnd, fadeTime);

			GUI.color = new Color32 (255, 255, 255, a); 
			GUI.Label (new Rect(0, 0, Screen.width, Screen.height), "", guiStyle);

			// With the default fadeSpeed of 0.5, fadeTime reaches 1 two seconds after
			// waitBeforeFade.
			if (Time.time > waitBeforeFade)
				fadeTime += Time.deltaTime * fadeSpeed;
		}
	}

	/// <summary>
	/// In orthographic mode this sets the flag that makes FollowPlayer shrink orthographicSize
	/// instead of moving. In perspective mode it zeroes the offsets, including the stored initial
	/// distances so that a wall push cannot bring them back. It also sets smoothTimeMove to
	/// zoomTimeSeconds, so SmoothDamp glides the camera onto the target.
	/// </summary>
	public void ZoomIn(){
		if (thisCamera.orthographic){
			zoomIn = true;
		}else{
			offsetCamera = Vector3.zero;
			distance3Dz = distance3Dy = initialDistance3Dz = initialDistance3Dy = 0f;
			smoothTimeMove = zoomTimeSeconds;
		}
	}

	IEnumerator SetMovementSmooth()
	{
		// With the default fadeSpeed of 0.5 this waits five seconds before normal smoothing
		// returns.
		yield return new WaitForSeconds (1 * (fadeSpeed * 10));
		FollowRestore ();
	}

	/// <summary>
	/// Enabled on the orthographic path and disabled in FollowPlayer3D, so pinch zoom acts only in
	/// the orthographic view.
	/// </summary>
	private LeanCameraZoom leanCameraZoom;
	void FollowPlayer(){
		if (leanCameraZoom.enabled == false) {
			leanCameraZoom.enabled = true;
		}
		sensorCloudPosition = objectToFollow.transform.position + sensorCloudsOffset;
		// With two or more touches the camera holds still, so the follow does not work against a
		// pinch gesture.
		if(Input.touchCount > 1)
			return;
		if (waitTimeBeforeActive > Time.timeSinceLevelLoad) {
			return;
		}
		if (zoomIn && thisCamera.orthographic) {
			// Shrinks by one unit per second of frame time, and movement and rotation are skipped
			// for as long as zoomIn stays set.
			thisCamera.orthographicSize -= Time.deltaTime;
			return;
		}
		
		var objectPos = objectToFollow.transform.position;
		transform.position = (useSmoothFollow) ? Vector3.SmoothDamp(transform.position, objectPos + offsetCamera , ref velocity , smoothTimeMove) : (objectPos + offsetCamera);

		// Eases toward looking at the target plus offsetTarget at a rate scaled by
		// smoothTimeRotate; with a value of zero the camera does not turn.
		Quaternion rot = Quaternion.LookRotation(objectPos+offsetTarget - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * smoothTimeRotate);
	}

	float timeBasedOnDistance;
	float cameraNormalizeWaitTime;
	Vector3 targetPosOnAdjust;
	/// <summary>
	/// Seconds since FollowPlayer3D took over from the orthographic path; drives the field-of-view
	/// blend.
	/// </summary>
	float t;
	void FollowPlayer3D(){
		// Example: starting from distance3Dy 2 and distance3Dz 3, one 0.1 s frame of contact gives
		// 2.5 and 2, and the wait becomes 5 − 2.5 = 2.5 s. Height keeps rising on every contact
		// frame, and the wait stays at one second once height reaches 4.
		if (touchingWalls) {
			distance3Dy += Time.deltaTime * 5f;
			distance3Dz -= Time.deltaTime * 10f;
			if (distance3Dz < 2f) {
				distance3Dz = 2f;
			}
			timeBasedOnDistance = 5f - distance3Dy < 1f ? 1f : 5f - distance3Dy;
			cameraNormalizeWaitTime = Time.time + timeBasedOnDistance;
			targetPosOnAdjust = objectToFollow.transform.position;
		} else {
			// Distances return to their initial values only after the wait has run out and the
			// target has moved away from where it stood on the last contact frame.
			if ((Time.time > cameraNormalizeWaitTime) && (targetPosOnAdjust != objectToFollow.transform.position)) {
				distance3Dz = initialDistance3Dz;
				distance3Dy = initialDistance3Dy;
			}
		}

		// Without a joystick instance the distances are still updated, but the camera itself is
		// not positioned.
		if (JoyStick.GetInstance () == null) {
			return;
		}

		// Coming in from the orthographic path restarts the field-of-view blend at 33 degrees.
		if (leanCameraZoom.enabled == true) {
    	leanCameraZoom.enabled = false;
			t = 0f;
		}
		
		if (JoyStick.GetInstance ().forwardJoystick) {
				Vector3 posComp = objectToFollow.transform.position;
				// With the forward joystick, the camera sits distance3Dz behind the target along
				// its own facing and distance3Dy above it.
				Vector3 posCompOffset = -objectToFollow.transform.forward * distance3Dz;
				posCompOffset.y += distance3Dy;

				Vector3 posLook = objectToFollow.transform.position;
				posLook.y += offsetTarget3D;
			if (t < fov3D) {
				t += Time.deltaTime;
			}
			// Lerp clamps t at 1, so the field of view reaches fov3D one second after the switch.
			thisCamera.fieldOfView = Mathf.Lerp (33f, fov3D, t);
			transform.position = (useSmoothFollow) ? Vector3.SmoothDamp (transform.position, posComp + posCompOffset, ref velocity, smoothTimeMove) : (posComp + posCompOffset);
			transform.LookAt (posLook, Vector3.up);
		} else {
				Vector3 posComp = objectToFollow.transform.position;
				// Otherwise the offset runs along world +z, whatever the target's rotation.
				Vector3 posCompOffset = Vector3.forward * distance3Dz;
				posCompOffset.y += distance3Dy;

				Vector3 posLook = objectToFollow.transform.position;
				posLook.y += offsetTarget3D;
			if (t < fov3D) {
				t += Time.deltaTime;
			}
			thisCamera.fieldOfView = Mathf.Lerp (33f, fov3D, t);
			transform.position = (useSmoothFollow) ? Vector3.SmoothDamp (transform.position, posComp + posCompOffset, ref velocity, smoothTimeMove) : (posComp + posCompOffset);
			transform.LookAt (posLook, Vector3.up);
		}
	}

	/// <summary>
	/// Both values go straight into SmoothDamp and Slerp in FollowPlayer; a move of zero makes
	/// position jump, and a rotate of zero freezes rotation.
	/// </summary>
	public void FollowOverride(float move, float rotate = 0){
		smoothTimeMove = move;
		smoothTimeRotate = rotate;
	}

	public void FollowRestore(){
		smoothTimeMove = originalSmoothTimeMove;
		smoothTimeRotate = originalSmoothTimeRotate;
	}

	public void RestoreLands(){
		landUnlockedLists = new List<Land>();
	}

	public void AddLand(Land land){
		landUnlockedLists.Add(land);
	}

	public void ShowLands(){
		// Stops any running hint or land sequence, and the startup smoothing restore, so only one
		// routine changes objectToFollow at a time.
		this.StopAllCoroutines ();
		if (!displayedUI) {
			// A hint cut short here may have left the main UI hidden; this brings it back after
			// ShowAgainUIMain's one-second wait.
			this.StartCoroutine (ShowAgainUIMain (0));
		}
		this.StartCoroutine ("ShowLandCR");
	}

	/// <summary>
	/// Pans to each unlocked land for 5 seconds, then back to the original target for 5 more. The
	/// banner lasts 5 s per land. With no lands it puts the camera back on the original target with
	/// its normal smoothing and re-enables the agent.
	/// </summary>
	IEnumerator ShowLandCR(){
		ignoreClouds = true;
		float timeToShowNewLand = 5f;
		// The agent stays disabled while the camera is away and is re-enabled at the end.
		CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent ();
		// Example with three lands: the banner shows for 15 s and the camera spends 5 s on each
		// land, then 5 s back on originalTarget before smoothing is restored.
		float total = landUnlockedLists.Count;
		if (total > 0) {
			FollowOverride (2, 0);
			ViewManager.instance.bannerCompanion.PutInTop ();
			string textKey = total == 1 ? "companion_new_land" : "companion_new_lands";
			ViewManager.instance.bannerCompanion.SetDobleLineSize (DataManager.instance.GetTextCompanion (textKey));
			ViewManager.instance.bannerCompanion.ShowMessage (timeToShowNewLand * total, false);
			foreach (Land l in landUnlockedLists) {
				objectToFollow = l.gameObject;
				yield return new WaitForSeconds (timeToShowNewLand);
			}
			objectToFollow = originalTarget;
			yield return new WaitForSeconds (timeToShowNewLand);
			FollowRestore ();
		} else {
			objectToFollow = originalTarget;
			FollowRestore ();
		}
		CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent ();
		ignoreClouds = false;
	}

	public void ShowPortalLocation(GameObject location){
		FollowOverride (0, 0);
		objectToFollow = location;
	}

	public void ShowHintLocation(GameObject location, string textCompanion){
		// The location goes at index 0 and the text key at index 1; ShowHintLocationCR casts them
		// back in that order.
		List<object> data = new List<object> ();
		data.Add (location);
		data.Add (textCompanion);
		StopAllCoroutines ();
		StartCoroutine (ShowHintLocationCR (data));
	}

	IEnumerator ShowHintLocationCR(List<object> data){
		if (WorldManager.instance != null) {
			WorldManager.instance.enableVoices = false;
		}
		CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent ();
		ignoreClouds = true;
		float timeToShowHint = 2f;
		FollowOverride (0.4f, 0);
		string key = (string)data [1];
		// The voice clip is loaded only when the camera is following an object with
		// CompanionBehavior; the path is built from the current language and the text key.
		CompanionBehavior comp = objectToFollow.GetComponent<CompanionBehavior> ();
		AudioClip clip = null;
		if (comp != null) {
			clip = Resources.Load<AudioClip> ("Companion/Sounds/Hints/" + DataManager.lang.ToString () + "/" + key);
		}
		// The main UI is hidden only once onboarding is complete; displayedUI records this so that
		// ShowAgainUIMain knows to restore it.
		if (displayedUI && DataManager.ONBOARDING_COMPLETED_APP == 1) {
			ViewManager.instance.HideUIMain ();
			displayedUI = false;
		}
		HintSystemManager.instance.bannerHintDisplayed = true;
		ViewManager.instance.bannerCompanion.SetBannerWhite ();
		if (DataManager.ONBOARDING_COMPLETED_APP == 1) {
			ViewManager.instance.bannerCompanion.PutInTop ();
			ViewManager.instance.bannerCompanion.SetLinesByLeght (DataManager.instance.GetTextCompanion (key));
		}
		// The banner and the UI restore use the clip length when a clip was found, or else the
		// two-second default; the camera timing below is the same in both cases.
		if (clip != null) {
			ViewManager.instance.bannerCompanion.ShowMessage (clip.length, false);
			StartCoroutine (ShowAgainUIMain (clip.length));
		} else {
			Debug.Log ("<hint><onboarding> >> Not have clipHint " + key);
			ViewManager.instance.bannerCompanion.ShowMessage (timeToShowHint, false);
			StartCoroutine (ShowAgainUIMain (timeToShowHint));
		}
		objectToFollow = (GameObject)data [0];
		// The camera spends two seconds on the hint location and one second back on originalTarget
		// before smoothing returns.
		yield return new WaitForSeconds (timeToShowHint);
		objectToFollow = originalTarget;
		yield return new WaitForSeconds (timeToShowHint/2);
		FollowRestore ();
		ignoreClouds = false;
		if (DataManager.ONBOARDING_COMPLETED_APP == 1) {
			CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent ();
		}
	}

	public void ShowHintLocation2(GameObject location){
		StopAllCoroutines ();
		StartCoroutine (ShowHintLocation2CR (location));
	}

	/// <summary>
	/// Uses the same camera timing as ShowHintLocationCR, without text, a voice clip or hiding the
	/// UI.
	/// </summary>
	IEnumerator ShowHintLocation2CR(GameObject location){
		if (WorldManager.instance != null) {
			WorldManager.instance.enableVoices = false;
		}
		CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent ();
		ignoreClouds = true;
		float timeToShowHint = 2f;
		FollowOverride (0.4f, 0);
		HintSystemManager.instance.bannerHintDisplayed = true;
		ViewManager.instance.bannerCompanion.SetBannerWhite ();
		objectToFollow = location;
		yield return new WaitForSeconds (timeToShowHint);
		objectToFollow = originalTarget;
		yield return new WaitForSeconds (timeToShowHint/2);
		FollowRestore ();
		ignoreClouds = false;
	}

	/// <summary>
	/// Waits s seconds and then one more, then shows the main UI, clears the hint-banner flag and
	/// turns voices back on. It acts only if a hint had hidden the UI.
	/// </summary>
	IEnumerator ShowAgainUIMain(float s){
		yield return new WaitForSeconds (s);
		if (!displayedUI) {
			yield return new WaitForSeconds (1);
			HintSystemManager.instance.bannerHintDisplayed = false;
			displayedUI = true;
			ViewManager.instance.ShowUIMain ();
			if (WorldManager.instance != null) {
				WorldManager.instance.enableVoices = true;
			}
		}
	}

	void OnCollisionStay(Collision collision) {
		// Any collision that persists counts as touching a wall.
		touchingWalls = true;
	}

	void OnCollisionExit(Collision collision) {
		touchingWalls = false;
	}	

	void OnDrawGizmos(){
		Gizmos.color = Color.white;
	}
}
