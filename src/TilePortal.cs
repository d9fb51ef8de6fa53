/*
 * Turns a tile into a portal that sends the companion into an activity or mini game. After an
 * initial delay, each frame it looks for the companion at the portal centre unless the padlock is
 * showing; on contact it stores a return point and walks the companion there. Done then either
 * plays a three second transition that saves return state to PlayerPrefs and loads the activity,
 * or, when no real activity is assigned, shows the incoming activity window. The id comes from the
 * TilePortals component on the same object, and ReviewIDAssigned chooses between removing the
 * padlock and the placeholder path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[RequireComponent (typeof(SphereCollider))]
public class TilePortal : MonoBehaviour
{
	[Tooltip ("To indicate is the scripts is for activity or game.")]
	public bool isActivity = true;
	private float collisionRadius = 0.2f;

	//We initialize after some seconds.
	private float delayInit = 5f;
	public Material matIconClockSand;

	[Tooltip ("The question object to use.")]
	public GameObject question;

	[Tooltip ("The padloock object to use.")]
	public GameObject padlock;

	[Tooltip ("Color used to paint portal stair steps.")]
	public Color32 scoreColor;

	[Tooltip ("Color used to paint portal base.")]
	public Color32 baseColor;

	[HideInInspector]
	public bool played;
	[HideInInspector]
	public bool haveActivity = true;
	public ParticleSystem particlesEnter;
	public GameObject iconPortal;
	private Renderer rendererIcon;
	[HideInInspector]
	public bool unlock;
	private MeshRenderer meshPortalBase;
	public Material[] stairsMaterials;
	private SphereCollider padLockCollider;

	[Header ("BASE ELEMENTS")]
	public GameObject basePortal;

	public GameObject columnsPortal;

	private bool isEntering;
	public TilePortals tilePortals;
	private Vector3 playerPositionReturn;
	private ObjectLookAtCamera objectLook;
	private Vector3 collisionNode;
	private bool goalCenter;

	void Awake ()
	{
		tilePortals = GetComponent<TilePortals> ();

		// Turns the delay into a timestamp: if Awake runs 0.2 s after level load, probing starts
		// at 5.2 s.
		delayInit = Time.timeSinceLevelLoad + delayInit;
		// Only children of the first child are searched; without a portal_base child,
		// stairsMaterials keeps its inspector value.
		foreach (Transform child in transform.GetChild(0)){
			if (child.name == "portal_base") {
				meshPortalBase = child.GetComponent<MeshRenderer> ();
			}	
		}

		padLockCollider = GetComponent<SphereCollider> ();

		if (meshPortalBase != null) {
			stairsMaterials = meshPortalBase.materials;
		}

		rendererIcon = iconPortal.GetComponent<Renderer> ();
		objectLook = iconPortal.GetComponent<ObjectLookAtCamera> ();
		objectLook.target = Camera.main;
	}

	void Start ()
	{
			
		if (isActivity) {
			ChangeColorBaseByIntelligence ();
		}
	}

	IEnumerator WaitCompanionExit ()
	{
		yield return new WaitForSeconds (3f);

		isEntering = false;

	}

	void Update ()
	{

		if (Time.timeSinceLevelLoad < delayInit) {
			return;
		}

		if (isEntering) {
			// Done sets goalCenter, so the three second reset starts once, after the companion has
			// reached the centre and the incoming window is closed. Clearing goalCenter keeps it
			// from starting again every frame.
			if (!UIWorldView.displayedIncoming && goalCenter) {
				StartCoroutine (WaitCompanionExit ());
				goalCenter = false;
			}

			return;
		}
		if (padlock.activeInHierarchy) {
			return;
		}

		collisionNode = transform.position;

		Collider[] nearColliders = Physics.OverlapSphere (collisionNode, collisionRadius);

		for (int i = 0; i < nearColliders.Length; i++) {
			if (nearColliders [i].CompareTag ("COMPANION")) {
				if (haveActivity) {
					iconPortal.SetActive (false);
				}

				question.SetActive (false);
				// One unit behind the companion; GoToSite stores this point with y one unit lower.
				playerPositionReturn = nearColliders [i].bounds.center - CompanionWorldCore.instance.transform.forward;
				HintSystemManager.instance.HideAll ();
				CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination (collisionNode, gameObject);

				isEntering = true;
			}
		}
	}

	public void ReviewIDAssigned ()
	{

		// A placeholder id means no activity yet: the question is hidden and the hourglass path
		// runs. Any other id removes the padlock.
		if (tilePortals.siteToGo == "MYACTIVITYID" || tilePortals.siteToGo == "MYGAMEID") {
			HideQuestion ();
			SetClockSandImage ();
		} else {
			HidePadlock ();
			haveActivity = true;
		}
	}


	public void DisplayQuestion ()
	{
		HideIcon ();
		question.SetActive (true);

		// May hide the question again straight away for placeholder ids.
		ReviewIDAssigned ();
	}
			
	public void HideQuestion ()
	{
		question.SetActive (false);
	}

	public void HidePadlock ()
	{
		padlock.SetActive (false);
		// Also turns off the required SphereCollider.
		padLockCollider.enabled = false;
	}

	public void DisplayIcon ()
	{
		SetIconPortal ();
		iconPortal.SetActive (true);

	}

	public void HideIcon ()
	{
		iconPortal.SetActive (false);
			
	}

	public void SetIconPortal ()
	{
		rendererIcon.material = HandlerResources.instance.GetMaterialPortalIcon (tilePortals.siteToGo);
	}

	private void SetIconInActivityManager ()
	{
		// Resources.Load returns null when no sprite matches siteToGo.
		Sprite spriteIcon = Resources.Load<Sprite> ("World/Images/Portal Icons/Sprites/" + tilePortals.siteToGo);

		ActivityManager.instance.spriteIconActivity = spriteIcon;
	}

	public void Done ()
	{
		CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent ();

		goalCenter = true;
			
		// haveActivity is false only after SetClockSandImage has run.
		if (haveActivity) {
				
			if (ChildrenManager.instance.HaveCoinsAccumulated ()) {
				ChildrenManager.instance.RefreshCoinsBackend (ChildrenManager.COINS_ACCUMULATED_LIMIT);
			}

			particlesEnter.Play ();
		
			StartCoroutine (GoToSite ());
		} else {			
			// With no activity, the window is shown, and Update waits for it to close before the
			// portal can trigger again.
			GameObject.Find ("CanvasWorld").GetComponent<UIWorldView> ().ShowWindowsIncomingActivity ();
			iconPortal.SetActive (true);
		}
	}

	public IEnumerator GoToSite ()
	{
		CompanionWorldCore.instance.m_companionWorldInput.DisableInput ();
		SetIconInActivityManager ();

		// Zoom and fade are skipped in AR mode, but the waits still add up to three seconds before
		// saving.
		if (!ViewManager.instance.arWorldActive) {
			CharCamera.instance.ZoomIn ();
		}

		yield return new WaitForSeconds (.5f);
		HandlerResources.instance.PlayEffect (EFFECT.Portal);
		yield return new WaitForSeconds (.5f);

		if (!ViewManager.instance.arWorldActive) {
			CharCamera.instance.FadeOut ();
		}

		yield return new WaitForSeconds (2f);

		// Saves the flag, the return point, the portal position, the world key and the scene name
		// under fixed keys before the loader runs.
		PlayerPrefs.SetInt ("auto_position_companion", 1);
			
		PlayerPrefs.SetFloat ("last_x_pos", playerPositionReturn.x);
		PlayerPrefs.SetFloat ("last_y_pos", playerPositionReturn.y - 1);
		PlayerPrefs.SetFloat ("last_z_pos", playerPositionReturn.z);

		PlayerPrefs.SetFloat ("last_portal_x_pos", transform.position.x);
		PlayerPrefs.SetFloat ("last_portal_y_pos", transform.position.y);
		PlayerPrefs.SetFloat ("last_portal_z_pos", transform.position.z);
		PlayerPrefs.SetString ("current_world", DataManager.instance.keyWorld);
		PlayerPrefs.SetString ("scene_to_back", SceneManager.GetActiveScene ().name);

		WorldManager.instance.PersistCurrentCoinsInWorld ();

		ActivityManager.activityToPlay = tilePortals.siteToGo;
		//Log as tile used.
		DataManager.instance.LogEvent ("child", "tile_used", "tile_portal");

		// Ids containing GME are logged as mini games; all others are logged as activities.
		if (ActivityManager.activityToPlay.Contains ("GME")) {
			DataManager.instance.LogEvent ("child", "mini_game_played", ActivityManager.activityToPlay);
			DataManager.instance.LogScreen ("mini_game_" + ActivityManager.activityToPlay);
		} else {
			DataManager.instance.LogEvent ("child", "activity_played", ActivityManager.activityToPlay);
			DataManager.instance.LogScreen ("activity_" + ActivityManager.activityToPlay);
		}
			

		ViewManager.instance.CallLoaderActivity ();
	}

	public void SetClockSandImage ()
	{
		haveActivity = false;

		// Without matIconClockSand, only an error is logged: the padlock stays and haveActivity is
		// still false.
		if (matIconClockSand != null) {
			rendererIcon.material = matIconClockSand;

			HidePadlock ();
			DisplayIcon ();
		} else {
			Debug.LogError ("IMG clock no assigned");
		}
	}

	private void ChangeColorBaseByIntelligence ()
	{

		Material materialIntelligence = ViewManager.instance.GetMaterialIntelligence (DataManager.instance.keyWorld);

		Material[] materialsBase = basePortal.GetComponent<Renderer> ().materials;

		// Tints the portal_base materials gathered in Awake with the world material's colour, then
		// replaces the base and column materials with it.
		for (int i = 0; i < stairsMaterials.Length; i++) {
			stairsMaterials [i].color = materialIntelligence.color;
		}

		basePortal.GetComponent<Renderer> ().material = materialIntelligence;
		columnsPortal.GetComponent<Renderer> ().material = materialIntelligence;
	}
}
