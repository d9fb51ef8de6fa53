/*
 * Controls the houses menu screen. It sizes and fills the speech cloud, the advice text and the
 * progress percentage for the house picked by the swipe index, and it runs the parents section
 * with its three tabs. Start saves device or user data depending on free mode, sets the main UI to
 * home mode and decides which hand hint to show. Update watches the shared language setting and
 * rebuilds the cloud once app texts are ready. The pet shown in the menu is dressed from a cache
 * of costume instances that is built once and then reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIMenuHouses : MonoBehaviour
{

	public Canvas canvasUIMenuHouses;
	public UIMenuHousesButtonPlay uIMenuHousesButtonPlay;

	[Header("Cloud")]
	public RectTransform rectCloud;
	public Text textCloud;
	/// <summary>
	/// Indexed by the swipe position, in step with idI18NTextAdvices. An entry of "COMPANION" shows
	/// the child's first name instead of a translated text.
	/// </summary>
	public List<string> idI18NClouds;
	public List<string> idI18NTextAdvices;

	[Header("Advices")]
	public Text textAdvices;
	public Text textPercentage;
	public Text textButtonParentArea;
	public UIMenuHousesSwipe uIMenuHousesSwipe;

	/// <summary>
	/// changedLang and firstLang let Update notice a language switch and put off the text refresh
	/// until DataManager.isTextAppReady.
	/// </summary>
	bool changedLang = false;
	DataManager.LANGUAGE firstLang;
	[Header("Avata profile companion")]
	public AvatarProfile avatarProfileInMenu;

	[Header("UI HAND HINTS")]
	public UIHandMove handTouchHub;
	public UIHandMove handDragHub;

	/// <summary>
	/// Filled by SetParametersCloud and read by ResizeCloudByWorld. If the cloud is resized before
	/// SetParametersCloud runs, both values are still zero and the cloud gets zero size.
	/// </summary>
	float wLetter;
	float hCloud;
	/// <summary>
	/// True while the cloud shows the companion's name, so RefreshNameBubbleCompanion knows to
	/// update it.
	/// </summary>
	bool inCompanion = false;

	[HideInInspector]
	public string slugSwipe;
	public new Camera camera;

	[Header("PARENTS ACCESS AREA")]
	public UIParentsAccess uIParentsAccess;

	[Header("PARENTS AREA")]
	public UIParentsSection parentsSection;

	public CanvasGroup parentSection;
	[Header(" - Tabs")]
	public RectTransform tabProgress;
	public RectTransform tabProfile;
	public RectTransform tabAccount;
	public RectTransform contTextProgress;
	public RectTransform contTextProfile;
	public RectTransform contTextAccount;
	public RectTransform lineBlueBottom;
	public RectTransform bannerBlue;
	[Header(" - Colors Tabs")]
	public Color greenTab;
	public Color transparentTab;
	public Image imgTabProgress;
	public Image imgTabProfile;
	public Image imgTabAccount;
	/// <summary>
	/// Static, so it is shared by every instance. SetSizeHeightBannerBlue fills it only while it is
	/// zero, which means the first computed height is kept for all later builds.
	/// </summary>
	public static float hBannerBlue;
	float hTab;
	float wTab;

	/// <summary>
	/// Static flag raised by ShowParentSection and cleared by HideParentSection.
	/// </summary>
	public static bool parentsAreaOpened = false;
	/// <summary>
	/// The flag of the selected tab makes its Touch handler ignore repeated taps.
	/// </summary>
	bool enableTabProgress = false;
	bool enableTabProfile = false;
	bool enableTabAccount = false;

	[Header(" - Windows")]
	public Animator animWindowsAccess;


	[Header("UI DAILY")]
	public GameObject canvasDailyRewards;

	void Start()
	{
		// Outside free mode the device info is saved. In free mode the main UI is refreshed and
		// the open user data is saved instead.
		if(!DataManager.instance.InFreeMode()){
			DataManager.instance.SaveDeviceInfo();
		}

		if (DataManager.instance.InFreeMode ())
		{
			ViewManager.instance.uIMain.RefreshUIMain ();
			DataManager.instance.SaveOpenUserData ();
		}

		ViewManager.instance.uIMain.SetUIModeHome();

		DataManager.instance.LogScreen("menu_houses");

		changedLang = false;

		firstLang = DataManager.lang;

		// The pet time cycle starts only if none is running yet and a pet is open.
		if (ChildrenManager.instance.timeConsume == null) {
			if (ChildrenManager.instance.currentOpenPet != null) {
				ChildrenManager.instance.BeginTimePetCycle();
			}
		}

		ReviewHintTouch ();
		RefreshTextParentArea ();
	}

	void Update ()
	{
		// Records the new language, but the cloud text is rebuilt only once the app texts report
		// ready, and it may happen in a later frame.
		if (firstLang != DataManager.lang) {
			firstLang = DataManager.lang;
			changedLang = true;
		}

		if (changedLang) {
			if (DataManager.isTextAppReady) {
				changedLang = false;
				SetTextCloud (UIMenuHousesSwipe.indexSwipe);
			}
		}
	}

	public void RefreshTextParentArea(){
		if (DataManager.schoolMode) {
			textButtonParentArea.text = DataManager.instance.GetTextUI("ui_school_area");
		} else {
			textButtonParentArea.text = DataManager.instance.GetTextUI("ui_parents_area");
		}
	}

	public void SetCameraPerspective ()
	{
		// Landscape uses an orthographic camera and portrait a perspective one. Any other
		// orientation leaves the camera unchanged.
		if (ViewManager.instance.GetOrientation () == ViewManager.ORIENTATION_SCREEN.landscape) {
			camera.orthographic = true;
		} else {
			if (ViewManager.instance.GetOrientation () == ViewManager.ORIENTATION_SCREEN.portrait) {
				camera.orthographic = false;
			}
		}
	}

	public void SetParametersCloud ()
	{
		ViewManager.instance.ReviewSizeDevice ();
		if (ViewManager.instance.GetOrientation () == ViewManager.ORIENTATION_SCREEN.landscape) {
			// Letter width and cloud height are percentages of the screen. For example, a
			// landscape width of 1000 gives wLetter 18, and on a non-desktop device a height of
			// 600 gives hCloud 60.
			wLetter = DataManager.instance.width * 1.8f / 100;
			if (ViewManager.instance.IsDesktop ()) {
				hCloud = DataManager.instance.height * 7.5f / 100;
			} else {
				hCloud = DataManager.instance.height * 10 / 100;
			}
		} else if (ViewManager.instance.GetOrientation () == ViewManager.ORIENTATION_SCREEN.portrait) {
			wLetter = DataManager.instance.width * 4 / 100;
			hCloud = DataManager.instance.height * 7.5f / 100;
		}
	}

	public void SetTextCloud (int n)
	{
		// n must be a valid index into idI18NClouds. It must also be valid for idI18NTextAdvices
		// unless the entry is "COMPANION", because SetTextAdvices is skipped in that case.
		string idI18N = idI18NClouds [n];
		if (idI18N == "COMPANION") {
			textCloud.text = ChildrenManager.instance.GetFirstName ();
			inCompanion = true;
		} else {
			textCloud.text = DataManager.instance.GetTextUI (idI18N);
			inCompanion = false;
		}

		ResizeCloudByWorld (textCloud.text);
		if (idI18N == "COMPANION") {
			textAdvices.text = "";
		} else {
			SetTextAdvices (n);
		}
		SetPercentageCurrentIntelligence ();
	}

	public void RefreshNameBubbleCompanion (){
		if (inCompanion) {
			textCloud.text = ChildrenManager.instance.GetFirstName ();
		}
	}

	public void ResizeCloudByWorld (string w)
	{
		textCloud.text = w;
		// The width is letters times wLetter. Words of three letters or fewer count each letter
		// twice, and words of seven letters or fewer get three extra letters of padding. With
		// wLetter 10: "Cat" gives 60 + 30 = 90, "Island" gives 60 + 30 = 90, and "Mountain" gives
		// 80.
		float widthCloud = wLetter * w.Length;

		if (w.Length <= 3) {
			widthCloud = wLetter * 2 * w.Length;
		}
		if (w.Length <= 7) {
			widthCloud = widthCloud + (wLetter * 3);
		}

		rectCloud.sizeDelta = new Vector2 (widthCloud, hCloud);
	}

	public void HideCloud ()
	{
		rectCloud.gameObject.SetActive (false);
	}

	public void ShowCloud ()
	{
		rectCloud.gameObject.SetActive (true);
	}

	public void SetTextAdvices (int n)
	{
		string idI18N = idI18NTextAdvices [n];
		textAdvices.text = DataManager.instance.GetTextUI (idI18N);
	}

	public void SetTextPercentege (string n)
	{
		textPercentage.text = n;
	}

	public void SetPercentageCurrentIntelligence ()
	{
		// With no slug yet, asks the swipe component to prepare the index and set the key for the
		// current swipe before slugSwipe is read again below.
		if (string.IsNullOrEmpty (slugSwipe)) {
			uIMenuHousesSwipe.PrepareIndexSwipe ();
			uIMenuHousesSwipe.SetKeyIntelligence (UIMenuHousesSwipe.indexSwipe);
		}

		Debug.LogWarning ("<menuhouse><progress> = SetPercentageCurrentIntelligence() - Lang: " + DataManager.lang.ToString () + " Int: " + slugSwipe);

		bool find = false;
		// The percentage stays hidden while the slug is still empty, and also for the pet and
		// companion pages.
		if (string.IsNullOrEmpty (slugSwipe)) {
			textPercentage.GetComponent<CanvasGroup> ().alpha = 0;
			return;
		}

		if (slugSwipe == "PET" || slugSwipe == "COMPANION") {
			textPercentage.GetComponent<CanvasGroup> ().alpha = 0;
			return;
		} else {
			textPercentage.GetComponent<CanvasGroup> ().alpha = 1;
			textPercentage.gameObject.SetActive (true);

			// In normal mode the percentage comes from the open child's intelligences: the first
			// entry whose slug matches gives completeness × 100, truncated, so 0.456 shows "45%".
			// Each null link along the chain leaves find false.
			if (!DataManager.instance.InFreeMode ())
			{
				if (ChildrenManager.instance != null) {
					if (ChildrenManager.instance.currentOpenChild != null) {
						if (ChildrenManager.instance.inteCurrentOpenChild != null) {
							if (ChildrenManager.instance.inteCurrentOpenChild.intelligences != null) {
								foreach (Intelligence inte in ChildrenManager.instance.inteCurrentOpenChild.intelligences) {
									if (slugSwipe == inte.slug) {
										Debug.Log ("<menuhouse><progress> - FOUND Percentage " + slugSwipe + " " + inte.completeness.ToString () + " " + inte.performance.ToString ());
										find = true;
										int p = ((int)(inte.completeness * 100));
										SetTextPercentege (p.ToString () + "%");
										break;
									}
								}
							}
						}
					}
				}
			} else {

				// In free mode a child is selected first if none is open, because the child's id
				// is needed for the load.
				if (ChildrenManager.instance.currentOpenChild == null)
				{
					ChildrenManager.instance.SetFirstOpenChildUser();
				}

				// The intelligence data is reset before the load. If it is still non-null
				// afterwards, proInteDevice is shown truncated to an int.
				ActivityManager.instance.intelligenceData = new IntelligenceData();
				DataManager.instance.LoadIntelligenceData( slugSwipe.ToLower(), ChildrenManager.instance.currentOpenChild.childId.ToString());
				if(ActivityManager.instance.intelligenceData != null){
					find = true;
					int p = (int)(ActivityManager.instance.intelligenceData.proInteDevice);
					SetTextPercentege (p.ToString () + "%");
				}
			}

			// Any case that found no value shows "0%" rather than stale text.
			if (!find) {
				Debug.Log ("<menuhouse><progress> - NOT FOUND Percentage " + slugSwipe);
				SetTextPercentege ("0%");
			}

		}

	}

	public void BuildBannerParentSection ()
	{
		// Tab width is a share of the screen width, and the height follows from the width. For
		// example, on a landscape non-desktop device with width 1000, wTab is 170 and hTab is 85.
		// Then, if hBannerBlue is still zero, it becomes 76.5, and the tabs are placed at x =
		// -187, 0 and 187.
		if (ViewManager.instance.GetOrientation () == ViewManager.ORIENTATION_SCREEN.landscape) {
			if (ViewManager.instance.IsDesktop ()) {
				wTab = DataManager.instance.width * 9 / 100;
				hTab = wTab / 1.98f;
			} else {
				wTab = DataManager.instance.width * 17 / 100;
				hTab = wTab * 1 / 2;
			}
		} else if (ViewManager.instance.GetOrientation () == ViewManager.ORIENTATION_SCREEN.portrait) {
			wTab = DataManager.instance.width * 30 / 100;
			hTab = wTab / 1.9f;
		}

		SetSizeHeightBannerBlue ();

		bannerBlue.sizeDelta = new Vector2 (DataManager.instance.width, hBannerBlue);
		tabProgress.sizeDelta = new Vector2 (wTab, hTab);
		tabProfile.sizeDelta = new Vector2 (wTab, hTab);
		tabAccount.sizeDelta = new Vector2 (wTab, hTab);

		tabProfile.anchoredPosition = new Vector2(wTab * -1.1f, 0);
		tabProgress.anchoredPosition = new Vector2(0, 0);
		tabAccount.anchoredPosition = new Vector2(wTab * 1.1f, 0);
	}

	public void SetSizeHeightBannerBlue ()
	{
		if (hBannerBlue == 0) {
			hBannerBlue = hTab * 0.9f;
		}
	}

	/// <summary>
	/// Waits 1 s, hides the time-limit window, waits another 0.5 s, then opens the parents section.
	/// It must be started as a coroutine.
	/// </summary>
	public IEnumerator BeginShowParentSection ()
	{
		yield return new WaitForSeconds (1);
		ViewManager.instance.uIWindowsTimeLimitAdvice.HideWindowsTimeLimit();
		yield return new WaitForSeconds (0.5f);
		ShowParentSection ();
	}

	public void ShowParentSection ()
	{
		DataManager.instance.LogScreen("parent_section");
		parentsAreaOpened = true;
		BuildBannerParentSection ();
		// The profile tab is the one selected whenever the section opens.
		SetTabProfileSelected ();
		StartCoroutine (ViewManager.instance.FadeInCanvasGroup (parentSection, 0.3f));
		parentSection.blocksRaycasts = true;
		parentSection.interactable = true;
	}

	public void HideParentSection ()
	{
		// When the account help info is fully visible, this call closes only that panel. Closing
		// the section itself takes another call.
		if (parentsSection.canvasAccountHelpInfo.alpha == 1) {
			parentsSection.HideAccountHelpInfo ();
		} else {
			// Restores the sorting so the menu canvas draws above the main UI canvas.
			ViewManager.instance.uIMain.canvasUIMain.sortingOrder = 6;
			canvasUIMenuHouses.sortingOrder = 7;
			StartCoroutine (ViewManager.instance.FadeOutCanvasGroup (parentSection, 0.3f));
			parentSection.blocksRaycasts = false;
			parentSection.interactable = false;
			UIParentsAccess.isOpeningParentArea = false;
			parentsAreaOpened = false;
		}
	}

	void SetTabProgressNormal ()
	{
		imgTabProgress.color = transparentTab;
	}

	void SetTabProfileNormal ()
	{
		imgTabProfile.color = transparentTab;
	}

	void SetTabAccountNormal ()
	{
		imgTabAccount.color = transparentTab;
	}

	void SetTabProgressSelected ()
	{
		imgTabProgress.color = greenTab;
		enableTabProgress = true;
		enableTabProfile = false;
		enableTabAccount = false;
		// The blue line is moved last first and the selected tab after it, so the selected tab
		// draws on top of the line.
		lineBlueBottom.transform.SetAsLastSibling ();
		tabProgress.transform.SetAsLastSibling();

		SetTabProfileNormal();
		SetTabAccountNormal();

		parentsSection.ShowProgressSection(true);
	}

	void SetTabProfileSelected (){
		imgTabProfile.color = greenTab;
		enableTabProgress = false;
		enableTabProfile = true;
		enableTabAccount = false;
		lineBlueBottom.transform.SetAsLastSibling ();
		tabProfile.transform.SetAsLastSibling();

		SetTabProgressNormal();
		SetTabAccountNormal();

		parentsSection.ShowProfilesSection(true);
	}

	void SetTabAccountSelected ()
	{
		imgTabAccount.color = greenTab;
		enableTabProgress = false;
		enableTabProfile = false;
		enableTabAccount = true;
		lineBlueBottom.transform.SetAsLastSibling ();
		tabAccount.transform.SetAsLastSibling();

		SetTabProgressNormal();
		SetTabProfileNormal();

		parentsSection.ShowAccountSection(true);
	}

	/// <summary>
	/// Switching tabs also closes the account help info. Tapping the tab that is already selected
	/// changes nothing.
	/// </summary>
	public void TouchTabProgress ()
	{
		if (!enableTabProgress) {
			SetTabProgressSelected ();
			parentsSection.HideAccountHelpInfo ();
		}
	}

	public void TouchTabProfile ()
	{
		if (!enableTabProfile) {
			SetTabProfileSelected ();
			parentsSection.HideAccountHelpInfo ();
		}
	}

	public void TouchTabAccount ()
	{
		if (!enableTabAccount) {
			SetTabAccountSelected ();
			parentsSection.HideAccountHelpInfo ();
		}
	}

	public void PlayWrongAnim ()
	{
		animWindowsAccess.SetBool ("touch_incorrect", true);
	}

	List<PetObjectItem> costumeListActive = new List<PetObjectItem> ();
	List<PetObjectItem> costumeList = new List<PetObjectItem> ();

	/// <summary>
	/// The pet's clothes are reset, then every cached costume is released. Next, each active item
	/// id either sets the sunshine coat through the SetClothes message or nests the cached costume
	/// whose name matches the id. Ids with no match are skipped. Because the messages use
	/// DontRequireReceiver, a pet without a SetClothes handler raises no error.
	/// </summary>
	public void SetPetItemsActived (PetObject petActiveInMenuHouses)
	{
		List<string> itemsId = new List<string> ();
		itemsId = ChildrenManager.instance.currentOpenPet.activeItems;
		Debug.LogWarning ("<uimenuhouse><pet> = SetPetItemsActived " + itemsId.Count.ToString() + " for " + petActiveInMenuHouses.name);

		LoadPetItems ();
		petActiveInMenuHouses.SendMessage ("SetClothes", false, SendMessageOptions.DontRequireReceiver);
		foreach (PetObjectItem act in costumeListActive) {
			if (act != null) {
				act.Release();	
			}
		}
		foreach (string idItemS in itemsId) {
			if (idItemS == "pet_dog_coat_sunshine" || idItemS == "pet_cat_coat_sunshine") {
				petActiveInMenuHouses.SendMessage ("SetClothes", true, SendMessageOptions.DontRequireReceiver);
			} else {
				foreach (PetObjectItem act in costumeListActive) {
					if (act != null) {

						if (act.name == idItemS) {
							act.Nest (petActiveInMenuHouses);
							break;
						}
					}

				}
			}
		}
	}

	void LoadPetItems ()
	{
		Debug.LogWarning ("<uimenuhouse><pet> = LoadPetItems() ");
		// The costume instances are built only while the active cache is empty. For each pet item
		// of class OTHER, every prefab whose referenceItemName equals the item id is instantiated,
		// given the prefab's own name without the "(Clone)" suffix that Instantiate adds, and kept
		// inactive. Matching by name in SetPetItemsActived depends on that rename.
		if (costumeListActive.Count == 0) {
			GameObject[] petItemsPrefabs = Resources.LoadAll<GameObject> ("Pets/Prefabs/Items/Costumes");
			foreach (GameObject go in petItemsPrefabs) {
				PetObjectItem p = go.GetComponent<PetObjectItem> ();
				costumeList.Add (p);
			}

			foreach (PetItem item in ChildrenManager.instance.GetAllPetItems()) {
				if (item.classPetItem == ClassPetItem.OTHER) {
					foreach (PetObjectItem poi in costumeList) {
						if (poi.referenceItemName == item.id) {
							GameObject costume = Instantiate (poi.gameObject);
							costume.name = poi.name;
							costume.SetActive(false);
							costumeListActive.Add(costume.GetComponent<PetObjectItem>());
						}
					}
				}
			}
		}
	}

	void ReviewHintTouch ()
	{
		// The touch hint comes first. The drag hint appears only after the touch hint is done and
		// while the parent access window is hidden (alpha 0).
		if (DataManager.HINT_TOUCH_HUB_APP == 0) {
			StartCoroutine (handTouchHub.ShowHandHint (1));
		} else {
			if(DataManager.HINT_DRAG_HUB_APP == 0 && uIParentsAccess.canvasWindowsAccessParent.alpha == 0) {
				StartCoroutine (handDragHub.ShowHandHintDrag (1));
			}
		}
	}

	public void ShowAccessParent (){
		// Passes this menu as the caller so the access window can refer back to it.
		ViewManager.instance.uIParentsAccess.DisplayAccess (UIParentsAccess.TYPE_ACCESS.PARENT_SECTION, this);
	}

	public void ShowDailyReward(){
		canvasDailyRewards.SetActive (true);
	}
}
