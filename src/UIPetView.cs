/*
 * Drives the pet screen's 2D interface: the bottom option bar, the pet avatar selector, the coin
 * banner, and the store and inventory panels with their confirmation window. Start sizes the home
 * view from DataManager.instance.width and the screen orientation, then picks AR or VR mode.
 * Update waits for an open pet, then runs a one-time setup that loads catalog data, collects the
 * value indicators and fills the avatar selector. The store grid is built the first time it opens
 * and kept until a language change clears it, while the inventory grid and active-items banner are
 * rebuilt each time they are shown. Buying goes through the confirmation window, which sets
 * itemCatalogSelected before BuyPetItem, UseItemInventory or RemoveItemInventory read it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class UIPetView : MonoBehaviour {

	public GameObject dummyCam;
	public Canvas canvas;
	
	/// <summary>
	/// Resources folder prefix. SetSprite appends an item id to it, so item ids must match sprite
	/// asset names under this folder.
	/// </summary>
	public static string pathSprite  = "Pets/Pet Store/Images/";

	/// <summary>
	/// Records which tab SetTabStoreSelected or SetTabInventorySelected chose last; it is kept in
	/// the static currentTab.
	/// </summary>
	public enum inTab {
		inStore,
		inInventory,
	}

	/// <summary>
	/// handHintStore is shown after the empty-inventory message. ShowPetStore hides both hands.
	/// </summary>
	public UIHandMove handHintPutPet;
	public UIHandMove handHintStore;

	// -----------------------------------------------------------------------------------------------------------------------

	[Header("PET MANAGER")]
	public PetsManager petsManager;
	
	// ICON

	[Header("ICON")]
	public List<ItemPetBar> itemsPetDogBar;
	public List<ItemPetBar> itemsPetCatBar;

	// -----------------------------------------------------------------------------------------------------------------------

	[Header("ORIENTATION MAN")]
	public OrientationMan orientationMan;
	public Camera vrCam;

	// -----------------------------------------------------------------------------------------------------------------------

	// VIEW HOME

	[Header("VIEW HOME")]
	public GameObject vrWorld;
	public GameObject arWorld;
	public GameObject arWorldAndroid;
	public GameObject arWorldFake;
	public GameObject arCameraFake;
	/// <summary>
	/// Avatar sprites are matched by name substring against a pet type name or against
	/// currentPetSelected, and the first match wins.
	/// </summary>
	public Sprite[] imagesAvatar;

	// CHILD TOP UI

	public RectTransform contTopRight;
	/// <summary>
	/// ShowTopUI sets this group's alpha to 0 or 1.
	/// </summary>
	public CanvasGroup cgContTopRight;

	// COINS

	[Header("Coin banner")]
	public Text textCoin;
	public RectTransform bannerCoin;

	// MODE VIEW AR OR VR

	public Sprite[] iconsModeView;
	/// <summary>
	/// Shows iconsModeView[0] in AR mode and iconsModeView[1] in VR mode. On desktop its parent
	/// object is hidden instead.
	/// </summary>
	public Image imgModeView;

	// PET SELECTED OBJETO DE SELECCION

	public UIPetSelectorOption avatarSelector;
	/// <summary>
	/// Rebuilt by GetUIPetIndicators from the optionsBar entries that carry a UIPetValueIndicator
	/// component.
	/// </summary>
	public List<UIPetValueIndicator> uIPetValueIndicators;

	// -----------------------------------------------------------------------------------------------------------------------

	[Header("Prefabs")]
	public GameObject uiPetAvatar;

	// -----------------------------------------------------------------------------------------------------------------------

	// VIEW PET STORE

	[Header("VIEW PET STORE")]
	[Header("- Canvas Group")]

	// CanvasGroup
	public CanvasGroup cgPetStoreView;
	public CanvasGroup cgPetInventoryView;
	public CanvasGroup cgWindowsConfirmation;
	public CanvasGroup cgWindowsNotCoin;
	public CanvasGroup cgBannerItemsOptions; // opciones que aparecen en la parte inferior por medio de categorias

	// Windows

	[Header("- Windows")]
	public RectTransform windowsItemConfimation;
	public RectTransform windowsNotCoin;

	public GameObject buttonBuy;
	public GameObject buttonUse;
	public GameObject buttonRemove;
	public GameObject buttonOK;
	public Text textDescriptionItem;

	// Store vs Inventario

	[Header("- Tabs")]
	public RectTransform tabStore;
	public RectTransform tabInventory;
	public RectTransform contTextStore;
	public RectTransform contTextInventory;
	public RectTransform lineBlueBottom;
	public RectTransform bannerBlue;
	public Image imgTabStore;
	public Image imgTabInventory;

	[Header("- Colors Tabs")]
	public Color greenTab;
	public Color transparentTab;

	// List Store

	[Header("- List Store")]
	public RectTransform scrollView;
	public RectTransform viewport;
	public RectTransform listPetItemStore;

	// List Actives

	[Header("- List Items Actives")]
	public RectTransform scrollViewActives;
	public RectTransform viewportActives;
	public RectTransform listPetItemActives;

	// LIst Options

	[Header("- List Items Options")]
	
	public RectTransform contItemsOptions;
	public RectTransform scrollViewOptions;
	public RectTransform viewportOptions;
	public RectTransform listPetItemOptions;

	// Bottom Bar

	public RectTransform barBottom;
	/// <summary>
	/// Array order sets the layout: RefreshStatusOptionBar places the first option at x = 0 and
	/// each later one spaceX further right.
	/// </summary>
	public UIPetOptionBar[] optionsBar;

	[HideInInspector]
	public UIPetOptionBar lastOptionTouch;

	// Item Windows Confirmation

	public UIPetItemStore uIPetItemWindowsConfirmation;
	/// <summary>
	/// Set by SetInfoItemInExampleWindows. The buy, use and remove actions read it, so the window
	/// must be filled before those buttons run.
	/// </summary>
	public OpenItemCatalog itemCatalogSelected;

	// -----------------------------------------------------------------------------------------------------------------------

	[Header("- Prefabs")]
	// Store View

	public GameObject rowContainer;
	public GameObject uiPetItemStore;
	public GameObject uiPetItemStoreFill;

	// Item Banner Actives

	public GameObject uiPetItemActived;

	// Item Persons Options

	public GameObject objUIPetItemOption;

	// -----------------------------------------------------------------------------------------------------------------------

	public static inTab currentTab;

	/// <summary>
	/// One-time latch: Update runs the pet setup block only once, and only after an open pet
	/// exists.
	/// </summary>
	private bool childSet = false;

	[Header("Sound Effect")]
	//sound effects variables
	public AudioSource buyItemEffect;
	//---//
	
	[Header("UI Effect")]
	//UI effect variables
	public AlkaSeltzer healthEffect;
	[Header("UI Effect")]
	public AlkaSeltzer hungryEffect;
	[Header("UI Effect")]
	public AlkaSeltzer sleepEffect;
	public GameObject healthWarning;
	public GameObject hungryWarning;
	public GameObject sleepWarning;
	//---//

	public static AlkaSeltzer asHealthEffect;
	public static AlkaSeltzer asHungryEffect;
	public static AlkaSeltzer asSleepEffect;
	public static GameObject asHealthWarning;
	public static GameObject asHungryWarning;
	public static GameObject asSleepWarning;
	//---//

	private DataManager.LANGUAGE firstLang;
	private bool changedLang;

	/// <summary>
	/// Parallel lists filled by SetInfoItem: index i of the price list belongs to the card at index
	/// i.
	/// </summary>
	private List<UIPetItemStore> listUIItemsStore = new List<UIPetItemStore>();
	private List<int> listPricesItemsStore = new List<int>();

	// -----------------------------------------------------------------------------------------------------------------------
	// Variables

	public List<PetItem> petItemsClassSelected;
	
	/// <summary>
	/// Guards ShowTopUI so that ShowUIMain and HideUIMain are called only when the visible state
	/// actually changes.
	/// </summary>
	private bool isShowingTopUI = false;

	public bool showingBannerItemsOptions = false;

	public Color colorCamVR;
	
	/// <summary>
	/// ShowPetStore stops this coroutine if it is set.
	/// </summary>
	public IEnumerator coroutineMsgPutPet;
	
	public List<UIPetSelectorOption> uIPetSelectorOptions;

	/// <summary>
	/// Option sizes, all computed by PrepareOptionBarBottom from the bar's rect height.
	/// </summary>
	private float sOptionNormal;
	private float sOptionSelected;
	private float sOptionPetAvatarEnable;
	private float wBarBottom; 
	private float hBarBottom;
	
	private float posXOptionBar;
	private float spaceX;
	private float spaceYAvatar;
	/// <summary>
	/// Name of the option that is currently enlarged. An empty string means none is open.
	/// </summary>
	private string lastIndicatorOpen;
	/// <summary>
	/// Set by RefreshStatusOptionBar when the enlarged option is touched again.
	/// BuildBannerOptionByClass then keeps the banner hidden.
	/// </summary>
	private bool needHide;

	// Store 

	// CONSTRUCCION DE LA TIENDA

	private int numColumns;
	/// <summary>
	/// Store grid layout, computed once per build by BuildStoreView and read by ProcessInfo and
	/// FillEmptySpace.
	/// </summary>
	private int numRows;

	/// <summary>
	/// Cursor into the store grid. ProcessInfo advances it one card at a time.
	/// </summary>
	private int indexColumn;
	private int indexRow;

	private float wBanner;
	private float hBanner;

	private float wCard;
	private float hCard;

	private float widthContent;
	private float widthRectContent;

	/// <summary>
	/// Empty space above the first store row, equal to the normal tab height.
	/// </summary>
	private float spaceTopInit;
	
	private bool isTablet;

	private float wWindows;
	private float hWindows;

	// Tab Store vs Inventory

	private bool doneStoreView = false;

	private float hTabNormal;
	private float hTabSelected;
	private float wTab;

	private bool enableTabStore;
	private bool enableTabInventory;	
	                       
	// --

	private NoGyro noGyro;

	// PET CATALOG

	public PetCatalog catalog;

	/// <summary>
	/// Row that is currently being filled. FillEmptySpace also appends its filler cards to this
	/// row, which is the last one created.
	/// </summary>
	private GameObject uiRow;

	// VIEW PET INVENTORY

	[Header("VIEW PET INVENTORY")]
	[Header("- Preview")]
	public GameObject previewPetObj;
	public Transform petPreviewHotSpot;

	public RectTransform contentListItemsInv;
	[Header("- Lights")]
	public GameObject lightARCamera;

	[Header("- Prefabs")]
	public GameObject rowContItemsInv;
	public GameObject uiItemInvObj;

	/// <summary>
	/// Inventory sizes written by BuildInventoryView. BuildBannerItemsRefresh reuses them to size
	/// the active-items banner.
	/// </summary>
	private GameObject uiRowInv;

	private float hRowContainer;

	private float sizeItem;
	private float sizeBar;

    /// <summary>
    /// BuildHomeView must run before ReviewModeView and before Update's setup, because it computes
    /// the option sizes that the avatar selector uses.
    /// </summary>
    void Start() {
		ViewManager.instance.uIMain.SetUIModePet();

		ViewManager.instance.ChangeSoundBackground();

		isTablet = ViewManager.instance.IsTablet();

		BuildHomeView();
		ReviewModeView();

		changedLang = false;
		firstLang = DataManager.lang;

		DataManager.instance.LogScreen("pet_view");

		asHealthEffect = healthEffect;
		asHungryEffect = hungryEffect;
		asSleepEffect = sleepEffect;
		asHealthWarning = healthWarning;
		asHungryWarning = hungryWarning;
		asSleepWarning = sleepWarning;

		// The warnings start hidden. Whatever shows them is not in this class.
		asHealthWarning.SetActive(false);
		asHungryWarning.SetActive(false);
		asSleepWarning.SetActive(false);
    }  

	/// <summary>
	/// The setup block waits until the API is connected and ChildrenManager has an open pet. It
	/// loads the catalog only if none is cached.
	/// </summary>
	void Update() {
		if (!API.disconnect && ChildrenManager.instance.currentOpenPet != null && !childSet) {
			Debug.Log("<item> - INSIDE");
			childSet = true;
			ActivityManager.instance.ShowButtonExit(false);

			if (ChildrenManager.instance.petCatalog == null) {
				DataManager.instance.LoadPetCatalog();
			}
			
			DataManager.instance.LoadInfoBaseItemsData();

			ChildrenManager.instance.BeginTimePetCycle();
			GetUIPetIndicators();

			PreparePetEnablesInSelector();
			avatarSelector.imgAvatar.sprite = GetImageAvatarPetSelected();
		}

		ReviewChangeLanguage();

		// The top-left buttons stay hidden while the store or inventory is fully visible, and are
		// re-enabled otherwise.
		if (cgPetInventoryView.alpha == 1 || cgPetStoreView.alpha == 1) {
			ViewManager.instance.uIMain.contButtonsTopLeft.gameObject.SetActive(false);
		} else {
			if (!ViewManager.instance.uIMain.contButtonsTopLeft.gameObject.activeInHierarchy) {
				ViewManager.instance.uIMain.contButtonsTopLeft.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Works in two stages. A new language is recorded at once, but the store is cleared only when
	/// DataManager.isTextAppReady is true. The next ShowPetStore then rebuilds the cards with the
	/// new texts.
	/// </summary>
	public void ReviewChangeLanguage() {
		if (firstLang != DataManager.lang) {
			firstLang = DataManager.lang;
			changedLang = true;
		}

		if (changedLang && DataManager.isTextAppReady) {
			changedLang = false;
			CleanStoreView();
		}
	}

	// VIEW HOME
	public void BuildHomeView() {
		Debug.LogWarning("<pet> = BuildHomeView");

		ViewManager.instance.ReviewSizeDevice();	
		
		// Top UI
		float topUIScale;

		// Scale comes from the reference width: 145 or less gives 0.7, up to 200 gives 0.8, and
		// wider gives 1. For example, a width of 170 gives 0.8.
		if (DataManager.instance.width <= 145) {
			topUIScale = 0.7f;
		} else if (DataManager.instance.width >= 145 && DataManager.instance.width <= 200) {
			topUIScale = 0.8f;
		} else {
			topUIScale = 1f;
		}
		
			contTopRight.transform.localScale = new Vector3(topUIScale, topUIScale, topUIScale);
		
		// TOP

		if (ViewManager.instance.HaveANotch() && ViewManager.iPhoneX) {
			// On notched iPhones the top-right block is moved down by 3.5 times the notch space.
			float spaceTop = ViewManager.instance.GetSpaceNotch() * 3.5f;
			RectTransform r = contTopRight.GetComponent<RectTransform>();	
			r.anchoredPosition = new Vector2(r.anchoredPosition.x, r.anchoredPosition.y - spaceTop);
		}

		PrepareOptionBarBottom();
		
		SetCoinsInBanner();
	}

	/// <summary>
	/// Collects the catalog items of one class that fit the current pet, searching the dog, cat and
	/// all lists in that order. It then lays out only the items the child owns as a horizontal row.
	/// </summary>
	public void BuildBannerOptionByClass(ClassPetItem classPetItem) {
		bool done = false;
		petItemsClassSelected = new List<PetItem>();
		HideBannerItemsOptions();
		
		// ------------------------------------------------------------------------------------------------------------------------

		float hBanner = hBarBottom * 80 / 100;

		contItemsOptions.sizeDelta = new Vector2(DataManager.instance.width, hBanner);
		contItemsOptions.anchoredPosition = new Vector2(0, hBanner * 2);

		foreach (var item in catalog.itemsDog) {
			if (classPetItem.Equals(item.classPetItem)) {
				if (ItemForCurrentPet(item.id)) {
					petItemsClassSelected.Add(item);
				}
			}
		}

		foreach (var item in catalog.itemsCat) {
			if (classPetItem.Equals(item.classPetItem)) {
				if (ItemForCurrentPet(item.id)) {
					petItemsClassSelected.Add(item);
				}
			}
		}

		foreach (var item in catalog.itemsAll) {
			if (classPetItem.Equals(item.classPetItem)) {
				if (ItemForCurrentPet(item.id)) {
					petItemsClassSelected.Add(item);
				}
			}
		}

		Debug.LogWarning("<pet> = BuildBannerOptionByClass - " + classPetItem.ToString() + " " + petItemsClassSelected.Count);
		
		// Old option items are deactivated, not destroyed, so they stay as inactive children of
		// the list.
		if (listPetItemOptions.transform.childCount > 0) {
			for (int i = listPetItemOptions.transform.childCount - 1; i >= 0; i--) {
				listPetItemOptions.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		// ------------------------------------------------------------------------------------------------------------------------

		float heightRectContent = 0;

		if (!isTablet) {
			heightRectContent = hBanner;
		} else {
			heightRectContent = hBanner * 75 / 100;
		}

		// For example, with sOptionNormal = 50: spaceSize is 40, the first x is 20 and the gap is
		// 10, so items land at x = 20, 70, 120. The rect width counts every matching item,
		// including ones that are not owned.
		float spaceSize = sOptionNormal * 80 / 100;
		
		float spaceInX = spaceSize / 2;
		float gapX = spaceSize / 4;
		
		float wRectPetItemOptions = spaceSize * petItemsClassSelected.Count + spaceInX * 2;

		listPetItemOptions.sizeDelta = new Vector2(wRectPetItemOptions, heightRectContent);

		done = false;

		foreach (var pI in petItemsClassSelected) {
			if (ChildrenManager.instance.HaveItemInInventory(pI.id)) {
				GameObject item = Instantiate(objUIPetItemOption);
				UIPetItemOption uiItemOption = item.GetComponent<UIPetItemOption>();

				SetSprite(uiItemOption.imageItem, pI.id);

				uiItemOption.petView = this;
				uiItemOption.petItem = pI;
				uiItemOption.itemCatalog = ChildrenManager.instance.FoundOpenItemCatalogFromInfoBase(pI.id);

				item.transform.SetParent(listPetItemOptions.transform, false);

				RectTransform rectItem = item.GetComponent<RectTransform>();
				rectItem.sizeDelta = new Vector2(spaceSize, spaceSize);
				rectItem.localPosition = new Vector2(spaceInX, 0);

				spaceInX += spaceSize + gapX;

				done = true;
			}
		}
		
		// -----------------------------------------------------------------------------------------------------------------

		if (done) {
			if (!needHide) {
				ShowBannerItemsOptions();
			}
		} else {
			NotItemsInInventory();
		}
	}

	// -----------------------------------------------------------------------------------------------------------------------

	public void ShowTopUI(bool show) {
		if (show) {
			if (!isShowingTopUI) {
				ViewManager.instance.ShowUIMain();
				cgContTopRight.alpha = 1;
				isShowingTopUI = true;
			}
		} else {
			if (isShowingTopUI) {
				ViewManager.instance.HideUIMain();
				cgContTopRight.alpha = 0;
				isShowingTopUI = false;
			}
		}
	}

	public void ShowBannerItemsOptions() {
		showingBannerItemsOptions = true;
		ViewManager.instance.ActiveCanvasGroup(cgBannerItemsOptions, true);
	}

	public void HideBannerItemsOptions() {
		showingBannerItemsOptions = false;
		ViewManager.instance.ActiveCanvasGroup(cgBannerItemsOptions, false);
	}

	/// <summary>
	/// Plays the language-specific empty-inventory clip and shows its text for the clip length plus
	/// one second. The top UI is hidden meanwhile.
	/// </summary>
	public void NotItemsInInventory() {
		Debug.LogWarning("<pet> = NotItemInInventory");

		AudioClip clip = (AudioClip)Resources.Load("Companion/Sounds/Instructions/" + DataManager.lang.ToString() + "/companion_pet_empty_item_inventory");
		
		if (clip != null) {
			ViewManager.instance.audioSource.clip = clip;
			ViewManager.instance.audioSource.Play();
			ViewManager.instance.bannerCompanion.SetBannerWhite();
			ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextCompanion(clip.name));

			float timeAudio = ViewManager.instance.audioSource.clip.length + 1;
			ViewManager.instance.bannerCompanion.ShowMessage(timeAudio, false);

			ShowTopUI(false);
			// For example, a 2.4-second clip gives timeAudio = 3.4, and the top UI returns after
			// (int)3.4 + 1 = 4 seconds.
			StartCoroutine(DoneMessageNotItemsInInventory((int)timeAudio + 1));
		} else {
			Debug.LogError("<pet> - Clip NULL");
		}

		// The store hand hint is shown even when the clip is not found.
		StartCoroutine(handHintStore.ShowHandHint(1));
	}

	IEnumerator DoneMessageNotItemsInInventory(int n) {
		yield return new WaitForSeconds(n);
		ShowTopUI(true);
	}

	/// <summary>
	/// The balance comes from currentStudent in school mode and from currentOpenChild otherwise.
	/// </summary>
	void SetCoinsInBanner() {
		if (DataManager.schoolMode) {
			textCoin.text = ChildrenManager.instance.currentStudent.coins.ToString();
		} else {
			textCoin.text = ChildrenManager.instance.currentOpenChild.coins.ToString();
		}

		// The banner width is fixed at 6 * 4 * 2.5 = 60.
		int n = 6;
		RectTransform rCoin = textCoin.GetComponent<RectTransform>(); 

		float heightBanner = 0;

		if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape) {
			heightBanner	= 12;
		} else if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait) {
			if (ViewManager.instance.IsTablet()) {
				heightBanner = 5.5f;
			} else {
				heightBanner = 12;
			}
		} 

		float heightBannerPixels = 0;

		float widthCoinBanner = 0;

		// The height is 3% of the width in landscape. In portrait it is 5.5% on tablets and 12% on
		// phones, so a phone 400 wide gets 48. For any other orientation both sizes stay 0.
		if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape) {
			heightBannerPixels	= DataManager.instance.width * 3 / 100;
			widthCoinBanner = n * 4 * 2.5f;
		} else if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait) {
			heightBannerPixels	= DataManager.instance.width * heightBanner / 100;
			widthCoinBanner = n * 4 * 2.5f;
		}
		
		bannerCoin.sizeDelta = new Vector2(widthCoinBanner, heightBannerPixels);
		bannerCoin.anchoredPosition = new Vector2(0, bannerCoin.anchoredPosition.y);
	}

	// -----------------------------------------------------------------------------------------------------------------------

	public void ChangeModeView() {
		if (DataManager.MODE_VIEW_PET_APP == "VR") {
			PlayerPrefs.SetString(DataManager.MODE_VIEW_PET, "AR");
			DataManager.MODE_VIEW_PET_APP = "AR";
		} else {
			PlayerPrefs.SetString(DataManager.MODE_VIEW_PET, "VR");
			DataManager.MODE_VIEW_PET_APP = "VR";
		}
		
		SceneManager.LoadScene(ViewManager.SCENE.PetView.ToString());
	}

	/// <summary>
	/// Desktop always runs without AR and hides the mode icon. On other devices any stored value
	/// other than "VR" selects AR.
	/// </summary>
	void ReviewModeView() {
		Debug.LogWarning("<pet><mode><view> = ReviewModeView()");

		ViewManager.instance.bannerCompanion.HideMessageNow();

		if (ViewManager.instance.IsDesktop()) {
			ViewManager.instance.ShowUIMain();
			petsManager.inARMode = false;
			
			HideIconMode();
		} else {
			if (DataManager.MODE_VIEW_PET_APP == "VR") {
				Debug.Log("<pet> - VR");
				DataManager.instance.LogEvent("pet_view", "mode_view_enabled", "vr", 1);
				ViewManager.instance.ShowUIMain();
				EnableVR();
			} else {
				Debug.Log("<pet> - AR");
				DataManager.instance.LogEvent("pet_view", "mode_view_enabled", "ar", 1);
				EnableAR();
			}
		}
	}

	public void EnableVR() {
		petsManager.inARMode = false;
		Debug.LogWarning("<pet> = EnableVR()");

		SetIconModeVR();
	}

	IEnumerator DoneMessagePutPet(int n) {
		yield return new WaitForSeconds(n);
		ShowTopUI(true);
	}

	public void EnableAR() {
		Debug.Log("<pet> - ENABLING AR...");
		
		petsManager.inARMode = true;

		Debug.Log("<pet> - PET MANAGER ACTIVE AR MODE...");
		
		SetIconModeAR();

		Debug.Log("<pet> - SET ICON MODE...");
	}

	/// <summary>
	/// Both camera presets change Camera.main only when a main camera exists.
	/// </summary>
	void SetARCameraConfiguration() {
		if (Camera.main != null) {
			Camera.main.nearClipPlane = 0.05f; 
			Camera.main.farClipPlane = 2000;
			Camera.main.allowHDR = false;
		}
	}

	void SetVRCameraConfiguration() {
		if (Camera.main != null) {
			Camera.main.fieldOfView = 60;
			Camera.main.nearClipPlane = 0.03f; 
			Camera.main.farClipPlane = 1000;
			Camera.main.allowHDR = true;
		}
	}
	
	// ICON MODE

	void SetIconModeAR() {
		imgModeView.sprite = iconsModeView[0];
	}
	void SetIconModeVR() {
		imgModeView.sprite = iconsModeView[1];
	}

	void HideIconMode() {
		imgModeView.transform.parent.gameObject.SetActive(false);
	}

	// -----------------------------------------------------------------------------------------------------------------------

	// HEALTH, HUNGRY Y ENERGY

	public void GetUIPetIndicators() {
		uIPetValueIndicators = new List<UIPetValueIndicator>();
		
		foreach (var item in optionsBar) {
			UIPetValueIndicator found = item.GetComponent<UIPetValueIndicator>();
			if (found) {
				uIPetValueIndicators.Add(found);
			}
		}
	}

	// -----------------------------------------------------------------------------------------------------------------------

	// PET SELECTED

	void PreparePetEnablesInSelector() {
		Debug.Log("<pet> - PreparePetEnablesInSelector()");

		// Each avatar is placed at the current spaceYAvatar, which then grows by 1.2 times the
		// avatar size. With a size of 22 the avatars sit at y = 35.2, 61.6, 88.
		spaceYAvatar = sOptionPetAvatarEnable * 1.6f;

		if (!API.disconnect) {
			foreach (var open in ChildrenManager.instance.GetCurrentPetsChild()) {
				GameObject newAvatar = Instantiate(uiPetAvatar);

				newAvatar.transform.SetParent(avatarSelector.petsEnables.transform , false);
				SetSizePetAvatarEnable(newAvatar.GetComponent<UIPetOptionBar>());

				spaceYAvatar = spaceYAvatar + sOptionPetAvatarEnable * 1.2f;

				UIPetSelectorOption pet = newAvatar.GetComponent<UIPetSelectorOption>();

				Debug.Log("p.petType.name: " + open.petType.name + "===");
				pet.petID = open.petType.name;
				pet.petView = this;

				// Picks the first avatar sprite whose name contains the pet type name.
				if (pet != null) {
					foreach (var item in imagesAvatar) {
						if (item.name.Contains(open.petType.name)) {
							pet.imgAvatar.sprite = item;
							break;
						}
					}
				}

				pet.ReviewPetSelected();
				uIPetSelectorOptions.Add(pet);
			}
		}

		avatarSelector.ShowPetsOptionsEnable(false);
	}

	public void RefreshCheckmarksPetSelected() {
		foreach (var item in uIPetSelectorOptions) {
			item.ReviewPetSelected();
		}
	}

	/// <summary>
	/// Returns null when disconnected or when no sprite name contains the selected pet.
	/// </summary>
	public Sprite GetImageAvatarPetSelected() {
		if (!API.disconnect) {
			foreach (var item in imagesAvatar) {
				if (item.name.Contains(ChildrenManager.instance.currentPetSelected)) {
					return item;
				}
			}
		}

		return null;
	}

	// OPTION BAR BOTTOM

	void PrepareOptionBarBottom() {
		Debug.Log("<ui><pet> = PrepareOptionBarBottom()");

		if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape) {
			// For example, width 800 in landscape gives a 160 by about 45.7 bar. Options are then
			// about 32 normally and 41 when selected, and the spacing is 40.
			wBarBottom = DataManager.instance.width * 20 / 100;
			hBarBottom = wBarBottom / 3.5f;

			barBottom.sizeDelta = new Vector2(wBarBottom, hBarBottom);
			
			sOptionNormal = barBottom.rect.height * 70 / 100;
			sOptionSelected = barBottom.rect.height * 90 / 100;
		} else if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait) {
			if (isTablet) {
				wBarBottom = DataManager.instance.width * 40 / 100;
				hBarBottom = wBarBottom / 3.5f;

				barBottom.sizeDelta = new Vector2(wBarBottom, hBarBottom);
				
				sOptionNormal = barBottom.rect.height * 70 / 100;
				sOptionSelected = barBottom.rect.height * 90 / 100;

			} else {
				wBarBottom = DataManager.instance.width * 70 / 100;
				hBarBottom = wBarBottom / 3.5f;

				barBottom.sizeDelta = new Vector2(wBarBottom, hBarBottom);
				
				sOptionNormal = barBottom.rect.height * 70 / 100;
				sOptionSelected = barBottom.rect.height * 90 / 100;
			}
		}
		
		sOptionPetAvatarEnable = barBottom.rect.height * 55 / 100;

		barBottom.sizeDelta = new Vector2(wBarBottom, hBarBottom);
		// The bar is lifted by 15% of its own height. The options are spaced a quarter of the bar
		// width apart.
		barBottom.anchoredPosition = new Vector2(0, hBarBottom * 15 / 100);

		spaceX = barBottom.rect.width / 4;

		lastIndicatorOpen = "";

		RefreshStatusOptionBar();
	}

	/// <summary>
	/// Lays the options out left to right and resolves the last touch as a toggle. Touching a
	/// closed option enlarges it and records its name. Touching the open one again shrinks it,
	/// clears the name and sets needHide. Any other selected option is deselected.
	/// </summary>
	public void RefreshStatusOptionBar() {
		Debug.Log("<pet> = RefreshStatusOptionBar() " + optionsBar.Length.ToString());
		
		posXOptionBar = 0;
		bool one = false;
		needHide = false;

		foreach (var option in optionsBar) {
			// The first option stays at x = 0. Each later option is placed spaceX further right.
			if (one) {
				posXOptionBar += spaceX;
			} else {
				one = true;
			}

			// ------------

			if (option.selected) { 
				if (lastOptionTouch != null) {
					if (option.gameObject != lastOptionTouch.gameObject) {
						option.selected = false; 
						SetSizeNormal(option);
					} else {
						if (lastIndicatorOpen != lastOptionTouch.name) {
							lastIndicatorOpen = lastOptionTouch.name;
							SetSizeSelected(option);
						} else {
							needHide = true;
							lastIndicatorOpen = "";
							
							SetSizeNormal(option);
						}
					}
				} else {
					// In this branch option.selected is already true, so the option is enlarged.
					if (option.selected) {
						SetSizeSelected(option);
					} else {
						option.selected = false; 
						SetSizeNormal(option);
					}
				}
			} else {
				option.selected = false; 
				SetSizeNormal(option);
			}
		}

		// The avatar list stays open only when the last touch was the avatar selector's own
		// option.
		if (lastOptionTouch != avatarSelector.uIPetOptionBar) {
			avatarSelector.ShowPetsOptionsEnable(false);
		}

	}

	public void SetNormalBar() {
		for (int i = 0; i < optionsBar.Length; i++) {
			optionsBar[i].selected = false;
		}

		RefreshStatusOptionBar();
	}

	/// <summary>
	/// Both size setters use the current posXOptionBar, so they only place options correctly while
	/// RefreshStatusOptionBar is looping.
	/// </summary>
	void SetSizeNormal(UIPetOptionBar opt) {
		RectTransform rOption = opt.GetComponent<RectTransform>();
		rOption.sizeDelta = new Vector2(sOptionNormal, sOptionNormal);
		rOption.anchoredPosition = new Vector2(posXOptionBar, 0);
	}

	void SetSizeSelected(UIPetOptionBar opt) {
		RectTransform rOption = opt.GetComponent<RectTransform>();
		rOption.sizeDelta = new Vector2(sOptionSelected, sOptionSelected);
		rOption.anchoredPosition = new Vector2(posXOptionBar, 0);
	}

	void SetSizePetAvatarEnable(UIPetOptionBar opt) {
		RectTransform rOption = opt.GetComponent<RectTransform>();
		rOption.sizeDelta = new Vector2(sOptionPetAvatarEnable, sOptionPetAvatarEnable);
		// Uses localPosition with the current spaceYAvatar, which PreparePetEnablesInSelector
		// advances after each call.
		rOption.localPosition = new Vector2(0, spaceYAvatar);
	}

	// -----------------------------------------------------------------------------------------------------------------------
	// BUTTONS

	public void BuyPetItem() {
		Debug.Log("<pet> = BuyPetItem() " + itemCatalogSelected.name);
		if (!DataManager.instance.InFreeMode()) {
			CallBuyItem(itemCatalogSelected);
		} else {
			DoneItemBuyed();
		}
	}

	/// <summary>
	/// Deducts the price, closes the window, refreshes the coin displays and the buy state of the
	/// store cards, and then adds the catalog quantity to the inventory. The refresh calls come
	/// after RemoveCoins.
	/// </summary>
	void DoneItemBuyed() {
		Debug.Log("<pet><inventory> - DoneItemBuyed() - Item was buyed");
		
		if (buyItemEffect != null)
			buyItemEffect.Play();

		ActivityManager.instance.coins.RemoveCoins((int)itemCatalogSelected.price);
		HideWindowsConfirmation();
		
		SetCoinsInBanner();

		ViewManager.instance.uIMain.coinsIndicator.RefreshCoins();
		RefreshEnableItemsStore();
		
		ChildrenManager.instance.AddItemInventory(itemCatalogSelected.name, itemCatalogSelected.quantity);
		
		DataManager.instance.LogEvent("pet_view", "item_buyed", itemCatalogSelected.name + "_" + itemCatalogSelected.price.ToString(), 1);
	}

	/// <summary>
	/// The buyer is the current student in school mode, otherwise the open child. The placeholder
	/// OpenChild is always replaced.
	/// </summary>
	void CallBuyItem(OpenItemCatalog item) {
		OpenChild oChild = new OpenChild();

		if (DataManager.schoolMode) {
			oChild = ChildrenManager.instance.currentStudent;
		} else {
			oChild = ChildrenManager.instance.currentOpenChild;
		}
		
		var request = DataManager.instance.apiChild.PUT_Buy_Item(oChild, item);

		// Code 1 completes the purchase. Code 41 opens the expired-session window. Any other code
		// closes the window and shows the need-internet message.
		DataManager.instance.apiChild.WFR(request, (int code)=>{
			switch(code) {
				case 1:
					Debug.Log("<pet><inventory> - Item was buyed: " + item.itemType.name);
					DoneItemBuyed();
					break;
				case 41:
					ViewManager.instance.ShowWindowAdviceExpiredSession(true);
					break;
				default:
					Debug.LogError("- ERROR - General");
					HideWindowsConfirmation();
					ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
					break;
			}
		});
	}

	/// <summary>
	/// Picks a random activity the child has played. If there is none, it picks a random activity
	/// of the current world. The activity loader then starts with that key, which stays null if the
	/// world has no list.
	/// </summary>
	public void PlayToGetCoin() {
		Debug.Log("<pet> - PlayToGetCoin()");

		HideWindowsNotCoin();
		System.Collections.Generic.List<string> list = ActivityManager.instance.GetListActivitiesPlayed();

		string activityKey = null;

		if (list.Count == 0) {
			// Recomendar juegos porque el niño no los ha jugado con suficientes monedas.
			string keyWorld = WorldManager.instance.GetCurrentWorldData().key;
			string[] list2 = ActivityManager.instance.pkActivities[keyWorld];
			// Random.Range with int bounds excludes the maximum, so the index is always inside the
			// array.
			if (list2 != null)
				activityKey = list2[UnityEngine.Random.Range(0, list2.Length)];
		} else {
			activityKey = list[UnityEngine.Random.Range(0, list.Count)];
		}

		ActivityManager.activityToPlay = activityKey;

		ViewManager.instance.CallLoaderActivity();
	}

	/// <summary>
	/// A consumable closes the store and inventory before the item is spawned. A non-consumable is
	/// added to the pet's active items and the banner is rebuilt while the view stays open. User
	/// data is saved in both cases.
	/// </summary>
	public void UseItemInventory() {
		HideWindowsConfirmation();

		if (itemCatalogSelected.consumable) {
			Debug.Log("<pet> - UseItemInventory() - Not unique (Consumable)");
			CloseViewsStoreInventory();
			petsManager.InstantiateItem(itemCatalogSelected, ChildrenManager.instance.GetPetItem(itemCatalogSelected.name));
		} else {
			Debug.Log("<pet> - UseItemInventory() - Unique (Not Consumable)");
			ChildrenManager.instance.currentOpenPet.AddItemActived(itemCatalogSelected.name);
			BuildBannerItemsRefresh();
			petsManager.InstantiateItem(itemCatalogSelected, ChildrenManager.instance.GetPetItem(itemCatalogSelected.name));
		}

		DataManager.instance.SaveOpenUserData();
	}

	/// <summary>
	/// Removes the item from the pet's active list, redraws the banner and saves.
	/// </summary>
	public void RemoveItemInventory() {
		Debug.Log("- RemoveItemInventory()");
		ChildrenManager.instance.currentOpenPet.RemoveItemActived(itemCatalogSelected.name);
		BuildBannerItemsRefresh();

		HideWindowsConfirmation();

		DataManager.instance.SaveOpenUserData();
	}

	// -----------------------------------------------------------------------------------------------------------------------

	// STORE VIEW

	// CONSTRUCCION DE CATALOGO

	public void BuildStoreView() {
		Debug.Log("<ui><pet> = BuildStoreView");

		if (handHintStore.showed) {
			handHintStore.HideHand();
		}

		if (!doneStoreView) {
			doneStoreView = true;
			
			viewport.anchorMax = scrollView.anchorMax;
			viewport.anchorMin = scrollView.anchorMin;

			listPetItemStore.anchoredPosition = new Vector2(0, 0);

			// Orientation
			if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape) {

			} else if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait) {
				if (isTablet) {
					numColumns = 3;
					
					// For example, a portrait phone 400 wide gives a 260 by about 57.8 banner, a
					// 320 by 416 window, and 120-wide tabs that are 60 high, or 90 when selected.
					wBanner = DataManager.instance.width * 50 / 100;
					hBanner = wBanner / 5;

					wWindows = DataManager.instance.width * 50 / 100;

					wTab = DataManager.instance.width * 20 / 100;
					hTabNormal = wTab / 2;
					hTabSelected = hTabNormal * 1.5f;
				} else {
					numColumns  = 2;

					wBanner = DataManager.instance.width * 65 / 100;
					hBanner = wBanner / 4.5f;

					wWindows = DataManager.instance.width * 80 / 100;

					wTab = DataManager.instance.width * 30 / 100;
					hTabNormal = wTab / 2;
					hTabSelected = hTabNormal * 1.5f;
				}
			}

			spaceTopInit = hTabNormal;

			bannerBlue.sizeDelta = new Vector2(DataManager.instance.width, hBanner);

			// Tab Store vs Inventory
			tabStore.sizeDelta = new Vector2(wTab, hTabNormal);
			tabInventory.sizeDelta = new Vector2(wTab * 1.2f, hTabNormal);

			tabStore.anchoredPosition = new Vector2(wTab * 20 / 100, 0);
			tabInventory.anchoredPosition = new Vector2(wTab * 1.4f, 0);
			
			hWindows = wWindows * 1.3f;
			windowsItemConfimation.sizeDelta = new Vector2(wWindows, hWindows);
			windowsNotCoin.sizeDelta = new Vector2(wWindows, hWindows);

			RectTransform r = listPetItemStore;
			widthContent = r.rect.width;

			wCard = widthContent / numColumns;

			if (isTablet) {
				hCard = DataManager.instance.height * 28.00f / 100;
			} else {
				hCard = DataManager.instance.height * 35.00f / 100;
			}

			// Rows are rounded up: 7 items in 2 columns gives 3.5, so 4 rows. The content height
			// is 4 cards plus twice the top space.
			float numberItems = (float) (catalog.itemsDog.Count + catalog.itemsCat.Count + catalog.itemsAll.Count) / (float) numColumns;

			numRows = (int) System.Math.Ceiling((double) numberItems);

			widthRectContent = DataManager.instance.width * 75 / 100;

			r.sizeDelta = new Vector2(widthRectContent, hCard * numRows + spaceTopInit * 2);

			// indexRow is not reset here. ProcessInfo wraps it back to 0 after the last row.
			indexColumn = 0;

			foreach (PetItem item in catalog.itemsDog) {
				ProcessInfo(item);
		    }

			foreach (PetItem item in catalog.itemsCat) {
				ProcessInfo(item);
		    }

			foreach (PetItem item in catalog.itemsAll) {
				ProcessInfo(item);
		    }

			FillEmptySpace();
		}
	}

	/// <summary>
	/// Does nothing when the list has no children. Destroy takes effect at the end of the frame,
	/// while the flag and lists reset at once, so the next ShowPetStore rebuilds.
	/// </summary>
	public void CleanStoreView() {
		if (listPetItemStore.transform.childCount > 0) {
			foreach (Transform child in listPetItemStore.transform) {
				GameObject.Destroy(child.gameObject);
			}
			
			doneStoreView = false;
			listUIItemsStore.Clear();
			listPricesItemsStore.Clear();
		}
	}
	
	void SetTabStoreNormal() {
		imgTabStore.color = transparentTab;
		tabStore.localScale = new Vector3(1, 1, 1);
	}

	void SetTabInventoryNormal() {
		imgTabInventory.color = transparentTab;
		tabInventory.localScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// The selected tab is tinted, scaled to 1.2 and moved after the blue line so that it draws on
	/// top. The coin banner shows only on the store tab.
	/// </summary>
	void SetTabStoreSelected() {
		currentTab = inTab.inStore;

		imgTabStore.color = greenTab;
		
		enableTabStore = true;
		enableTabInventory = false;

		lineBlueBottom.transform.SetAsLastSibling();
		
		tabStore.transform.SetAsLastSibling();
		
		tabStore.localScale = new Vector3(1, 1, 1);
		tabStore.localScale = tabStore.localScale * 1.2f;

		SetTabInventoryNormal();

		bannerCoin.gameObject.SetActive(true);

		DataManager.instance.LogScreen("pet_view_store");
	}

	void SetTabInventorySelected() {
		currentTab = inTab.inInventory;

		imgTabInventory.color = greenTab;
		
		enableTabInventory = true;
		enableTabStore = false;

		lineBlueBottom.transform.SetAsLastSibling();

		tabInventory.transform.SetAsLastSibling();
		
		tabInventory.localScale = new Vector3(1, 1, 1);
		tabInventory.localScale = tabInventory.localScale * 1.2f;

		SetTabStoreNormal();

		bannerCoin.gameObject.SetActive(false);

		DataManager.instance.LogScreen("pet_view_inventory");
	}

	// ---

	public void TouchTabStore() {
		Debug.Log("- TouchTabStore " + enableTabStore);
		if (!enableTabStore) {
			SetTabStoreSelected();
			HideInventory();
		}
	}

	public void TouchTabInventory() {
		Debug.Log("- TouchTabInventory " + enableTabInventory);
		if (!enableTabInventory) {
			SetTabInventorySelected();
			ShowPetInventory();
		}
	}

	// ---

	void ResetTabs() {
		SetTabStoreSelected();
	}

	// -----------------------------------------------------------------------------------------------------------------------

	// WINDOWS COMPRA

	public void ShowWindowsConfirmation() {
		ViewManager.instance.ActiveCanvasGroup(cgWindowsConfirmation, true);
	}

	public void HideWindowsConfirmation() {
		ViewManager.instance.ActiveCanvasGroup(cgWindowsConfirmation, false);
	}

	/// <summary>
	/// Each window mode leaves exactly one of the four action buttons active.
	/// </summary>
	public void SetWindowsModeBuy() {
		buttonBuy.SetActive(true);
		buttonUse.SetActive(false);
		buttonRemove.SetActive(false);
		buttonOK.SetActive(false);
	}

	public void SetWindowsModeUse() {
		buttonUse.SetActive(true);
		buttonBuy.SetActive(false);
		buttonRemove.SetActive(false);
		buttonOK.SetActive(false);
	}

	public void SetWindowsModeRemove() {
		buttonRemove.SetActive(true);
		buttonBuy.SetActive(false);
		buttonUse.SetActive(false);
		buttonOK.SetActive(false);
	}

	public void SetWindowsModeOK() {
		buttonOK.SetActive(true);
		buttonRemove.SetActive(false);
		buttonBuy.SetActive(false);
		buttonUse.SetActive(false);
	}

	public void ItemOK() {
		HideWindowsConfirmation();
	}

	public void ShowWindowsNotCoin() {
		ViewManager.instance.ActiveCanvasGroup(cgWindowsNotCoin, true);
	}

	public void HideWindowsNotCoin() {
		ViewManager.instance.ActiveCanvasGroup(cgWindowsNotCoin, false);
	}

	// -----------------------------------------------------------------------------------------------------------------------

	public void SetInfoItemInExampleWindows(OpenItemCatalog itemCatalog) {
		SetInfoItem(itemCatalog, uIPetItemWindowsConfirmation, true);
		textDescriptionItem.text = DataManager.instance.GetTextPetCatalog(itemCatalog.name + "_desc");
		itemCatalogSelected = itemCatalog;
	}

	/// <summary>
	/// Restores the gyro, resets to the store tab and hides both panels. Clearing isShowingTopUI
	/// first makes ShowTopUI(true) always call ShowUIMain.
	/// </summary>
	public void CloseViewsStoreInventory() {
		EnableGyro(true);
		
		ResetTabs();
		
		HideInventory();
		HideStore();

		isShowingTopUI = false;
		ShowTopUI(true);
	}

	/// <summary>
	/// Does nothing unless a pet is active in the world.
	/// </summary>
	public void ShowPetStore() {
		if (PetsManager.instance.petActiveInWorld != null) {
			ViewManager.instance.HideUIMain();
		
			if (coroutineMsgPutPet != null) {
				StopCoroutine(coroutineMsgPutPet);
			}
			
			handHintPutPet.HideHand();
			handHintStore.HideHand();
			EnableGyro(false);
			SetTabStoreSelected();
			
			ViewManager.instance.bannerCompanion.HideMessageNow();

			BuildStoreView();
			ViewManager.instance.ActiveCanvasGroup(cgPetStoreView, true);
		}
	}

	public void ShowPetInventory() {
		if (PetsManager.instance.petActiveInWorld != null) {
			SetPetPreview();

			ViewManager.instance.bannerCompanion.HideMessageNow();

			BuildInventoryView();
			ViewManager.instance.ActiveCanvasGroup(cgPetInventoryView, true);
		}
	}

	public void HideStore() {
		ViewManager.instance.ActiveCanvasGroup(cgPetStoreView, false);
	}

	public void HideInventory() {
		HidePetPreview();
		ViewManager.instance.ActiveCanvasGroup(cgPetInventoryView, false);
	}

	/// <summary>
	/// Does nothing when there is no gyro transform or it has no NoGyro component.
	/// </summary>
	void EnableGyro(bool act) {
		if (PetsManager.instance.gyroTransform == null) {
			return;
		}

		if (noGyro == null) {
			noGyro = PetsManager.instance.gyroTransform.GetComponent<NoGyro>();
		}

		if (noGyro)	{
			if (act) {
				noGyro.enabled = true;
			} else {
				noGyro.enabled = false;
			}
		}
	}

	// -----------------------------------------------------------------------------------------------------------------------
	
	// CREACION DE PLANTILLAS PARA CADA ITEM USANDO EL CATALOGO
	public void SetInfoItem(OpenItemCatalog itemCatalog, UIPetItemStore ui, bool inWindows = false) {
		if (ui != null) {
			ui.petView = this;
			ui.itemCatalog = itemCatalog;
			ui.nameItem.text = DataManager.instance.GetTextPetCatalog(itemCatalog.name);

			if (!inWindows) {
				if (isTablet) {
					// Outside the window, name text is capped at size 10 on tablets and 8 on
					// phones.
					ui.nameItem.resizeTextMaxSize = 10;
				} else {
					ui.nameItem.resizeTextMaxSize = 8;
				}
			}

			ui.priceItem.text = itemCatalog.price.ToString();

			Sprite s = ui.SetImage(itemCatalog.name);

			HaveCoinsToBuy(ui, (int)itemCatalog.price);

			// Each card and its price are added at the same index, so RefreshEnableItemsStore can
			// pair them. The lists are cleared with the store, so a rebuilt store starts fresh.
			listUIItemsStore.Add(ui);
			listPricesItemsStore.Add((int)itemCatalog.price);

			if (s != null) {
				ui.imageItem.sprite = s;
			}
		}
	}

	public void RefreshEnableItemsStore() {
		for (int i = 0; i < listUIItemsStore.Count; i++) {
			HaveCoinsToBuy(listUIItemsStore[i], listPricesItemsStore[i]);
		}
	}

	/// <summary>
	/// A price equal to the balance still counts as affordable. When disconnected the card's state
	/// is left as it is.
	/// </summary>
	void HaveCoinsToBuy(UIPetItemStore ui, int price) {
		if (!API.disconnect) {
			if (DataManager.schoolMode) {
				if (ChildrenManager.instance.currentStudent.coins < price) {
					ui.DisableToBuyItem();
				} else {
					ui.EnableToBuyItem();
				}
			} else {
				if (ChildrenManager.instance.currentOpenChild.coins < price) {
					ui.DisableToBuyItem();
				} else {
					ui.EnableToBuyItem();
				}
			}
		}
	}

	// RECIBIRA UNA INSTANCIA DE UN PETITEM 
	// ESTA SE CAPTURA AL ITERAR SOBRE LOS ITEMS 
	// LOS INDICES DEPENDERAN DEL LAYOUT DE TABLET O PHONE
	void ProcessInfo(PetItem petItem) {
		GameObject item = Instantiate(uiPetItemStore);

		if (indexColumn == 0) {
			uiRow = Instantiate(rowContainer);
			uiRow.name = "Row_" + indexRow;
			uiRow.transform.SetParent(listPetItemStore.transform , false);

			RectTransform r = uiRow.GetComponent<RectTransform>();
			r.sizeDelta = new Vector2(widthRectContent, hCard);
			// For example, with hCard = 200 and spaceTopInit = 60, row 0 sits at y = -60 and row 1
			// at y = -260.
			r.anchoredPosition = new Vector2(0, -indexRow * hCard - spaceTopInit);
		}
		
		if (item == null) { 
			Debug.LogError(" - uiItem NULL"); 
		}

		if (uiRow == null) { 
			Debug.LogError(" - uiRow NULL"); 
		}

		item.transform.SetParent(uiRow.transform, false);

		indexColumn++;

		if (indexColumn == numColumns) {
			indexColumn = 0;
			indexRow++;
		}

		// After the last row the row index wraps to 0, ready for the next build.
		if (indexRow == numRows) {
			indexRow = 0;
		}
		
		UIPetItemStore ui = item.GetComponent<UIPetItemStore>();

		SetInfoItem(ChildrenManager.instance.FoundOpenItemCatalogFromInfoBase(petItem.id), ui);
	}

	/// <summary>
	/// Compares the second underscore-separated part of the selected pet with that of the item id.
	/// Items whose part is "all" match every pet. Both strings need an underscore, because
	/// Split('_')[1] throws IndexOutOfRangeException otherwise.
	/// </summary>
	public bool ItemForCurrentPet(string idPetItem) {
		string currentPet = "";
		if (!API.disconnect) {
			currentPet = (ChildrenManager.instance.currentPetSelected).Split('_')[1];
		}

		string detailActual = idPetItem.Split('_')[1]; // peq_..., dog_..., etc

		Debug.Log(" - ItemForCurrentPet: " + currentPet + " == " + detailActual);
		
		if (currentPet == detailActual) {
			// CREAMOS EL UI ITEM
			return true;
		} else {
			if (detailActual == "all") {
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Pads the last row with filler cards up to rows times columns. For example, 7 items in 4 rows
	/// of 2 gives 1 filler.
	/// </summary>
	void FillEmptySpace() {
		int nItems = catalog.itemsDog.Count + catalog.itemsCat.Count + catalog.itemsAll.Count;

		float maxSpaces = numRows * numColumns;

		float nFillers = maxSpaces - nItems;
		
		if (nFillers != 0) {
			for (int i = 0; i < nFillers; i++) {
				GameObject item = Instantiate(uiPetItemStoreFill);
				item.transform.SetParent(uiRow.transform, false); 
			}
		}
	}

	// INVENTORY VIEW

	public void SetPetPreview() {
		Debug.Log("<pet> = SetPetPreview()");
		if (lightARCamera != null)
			lightARCamera.SetActive(false);
		if (previewPetObj != null)
			previewPetObj.SetActive(true);
		
		if (!API.disconnect) {
			PetsManager.instance.PreviewScreen(petPreviewHotSpot);
		} else {
			PetsManager.instance.PreviewScreen(petPreviewHotSpot);
		}
	}
	
	/// <summary>
	/// Reverses SetPetPreview: the light returns and PreviewScreen gets null.
	/// </summary>
	public void HidePetPreview() {
		if (lightARCamera != null)
			lightARCamera.SetActive(true);
		if (previewPetObj != null)
			previewPetObj.SetActive(false);
		
		if (PetsManager.instance != null) {
			PetsManager.instance.PreviewScreen(null);
		} else {
			Debug.LogError(" PetsManager.instance NULL");
		}
	}

	/// <summary>
	/// Builds a fixed 6-row grid, 8 columns in landscape or 4 in portrait, where each cell is 80%
	/// of the width divided by the columns. These locals hide the store's numColumns and numRows
	/// fields.
	/// </summary>
	public void BuildInventoryView() {
		int numColumns = 0;
		int numRows = 0;
		int numItems = 0;

		float wContentInventory = 0;

		if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape) {
			numColumns = 8;
			numRows = 6;
			numItems = numRows * numColumns;

			wContentInventory = DataManager.instance.width * 80 / 100;

			// SIZE ITEMS 
			sizeItem = wContentInventory / numColumns;

			hRowContainer = sizeItem;

			sizeBar = hRowContainer * 30 / 100;
		} else if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait) {
			numColumns = 4;
			numRows = 6;
			numItems = numRows * numColumns;

			wContentInventory = DataManager.instance.width * 80 / 100;

			// SIZE ITEMS 
			if (!isTablet) {
				sizeItem = wContentInventory / numColumns;

				hRowContainer = sizeItem;

				sizeBar = hRowContainer * 30 / 100;
			} else {
				sizeItem = wContentInventory / numColumns + 1;
				
				hRowContainer = sizeItem;

				sizeBar = hRowContainer * 25 / 100;
			}
		}

		// PreLocate containers

		float spaceYRow = -hRowContainer / 2;

		// OpenItems
		int numItemsOfUser = 0;

		if (DataManager.schoolMode) {
			if (ChildrenManager.instance.currentStudent.items != null) {
				numItemsOfUser = ChildrenManager.instance.currentStudent.items.Count;
			}
		} else {
			if (ChildrenManager.instance.currentOpenChild.items != null) {
				numItemsOfUser = ChildrenManager.instance.currentOpenChild.items.Count;
			}
		}
		
		int countItem = 0;
 		int itemIndex = 0;

		// The user's items fill the first cells. The first free cell gets the plus mode and the
		// remaining free cells are empty. Only the first rows times columns items can appear.
		int numSpaceFree = numItems - numItemsOfUser;
		
		bool firstSpace = true;

		int c = 0;
		int r = 0;

		listPetItemActives.anchoredPosition = new Vector2(0, 0);

		// Destroy is deferred to the end of the frame, so the old rows are removed after the new
		// ones are added.
		foreach (Transform child in contentListItemsInv.transform) {
			GameObject.Destroy(child.gameObject);
		}

		int auxRowsCreated = 0;

		for (int i = 0; i < numRows; i++) {	// [1] Creamos contenedores vacios
			uiRowInv = Instantiate(rowContainer);
			uiRowInv.name = "Row_" + i;
			uiRowInv.transform.SetParent(contentListItemsInv.transform , false);

			RectTransform r1 = uiRowInv.GetComponent<RectTransform>();
			r1.sizeDelta = new Vector2(wContentInventory, hRowContainer);
			// Rows start half a row below the top and step down by one row height.
			r1.anchoredPosition = new Vector2(0, spaceYRow);

			auxRowsCreated++;

			HorizontalLayoutGroup hORow = uiRowInv.GetComponent<HorizontalLayoutGroup>();

			if (isTablet) {
				hORow.spacing = 25;
			} else {
				hORow.spacing = 10;
			}

			for (int h = 0; h < numColumns; h++) { // Items
				GameObject itemInv = Instantiate(uiItemInvObj);
				itemInv.name = "Item_" + h;
				UIItemInventory ui = itemInv.GetComponent<UIItemInventory>();

				ui.petView = this;

				// itemIndex and countItem rise together, so the user's items fill the grid in list
				// order, row by row.
				if (countItem < numItemsOfUser) {
					OpenItem temp;
					if (DataManager.schoolMode) {
						temp = ChildrenManager.instance.currentStudent.items[itemIndex];
					} else {
						temp = ChildrenManager.instance.currentOpenChild.items[itemIndex];
					}

					Debug.Log("<ui><pet><inventory> - " + temp.itemCatalog.name + " " + temp.itemCatalog.quantity);

					ui.itemCatalog = ChildrenManager.instance.FoundOpenItemCatalogFromInfoBase(temp.itemCatalog.name);
					ui.petItem = GetPetItemFromCatalog(temp.itemCatalog.name);

					ui.SetModeItem();
					ui.SetSprite(temp.itemCatalog.name);
					ui.SetQuantity(temp.quantity.ToString(), sizeBar);

					countItem++;
					itemIndex++;
				} else {
					if (c < numSpaceFree) {
						if (firstSpace) {
							firstSpace = false;
							ui.SetModePlus();
						} else {
							ui.SetModeEmpty();
						}

						c++;
					}
				}

				itemInv.GetComponent<RectTransform>();
				itemInv.transform.SetParent(r1, false);
			}

			spaceYRow -= hRowContainer;
		}

		RectTransform r2 = contentListItemsInv.GetComponent<RectTransform>();
		// For example, 6 rows of 80 give a content height of 7.5 * 80 = 600.
		r2.sizeDelta = new Vector2(wContentInventory, (auxRowsCreated + 1.5f) * hRowContainer);
		r2.anchoredPosition = new Vector2(0, 0);

		BuildBannerItemsRefresh();
	}

	/// <summary>
	/// Draws the pet's active items as a horizontal row. Its sizes come from the last
	/// BuildInventoryView; until one has run they are zero. Old entries are deactivated, not
	/// destroyed.
	/// </summary>
	public void BuildBannerItemsRefresh() {
		Debug.Log("<pet> = BuildBannerItemsRefresh()");

		if (listPetItemActives.transform.childCount > 0) {
			for (int i = listPetItemActives.transform.childCount - 1; i >= 0; i--) {
				listPetItemActives.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		float heightRectContent = 0;

		if (!isTablet) {
			heightRectContent = hRowContainer;
		} else {
			heightRectContent = hRowContainer * 75 / 100;
		}
		
		// -----------------------------------------------------------------------------------------------------------------------		

		float spaceSize = sizeItem * 80 / 100;
		
		// For example, with sizeItem = 80: spaceSize is 64, the first x is 32 and the gap is 20,
		// so items sit at x = 32, 116, 200.
		float spaceInX = spaceSize / 2;
		float gapX = sizeItem / 4;
		
		float wRectPetItemActives = 0;
		List<string> itemsAcitves = new List<string>();

		// While disconnected the banner is given zero width and no items.
		if (!API.disconnect) {
			wRectPetItemActives = sizeItem * ChildrenManager.instance.currentOpenPet.activeItems.Count + spaceInX;
			itemsAcitves = ChildrenManager.instance.currentOpenPet.activeItems;
		} else {
			wRectPetItemActives = 0;
			itemsAcitves = new List<string>();
		}

		listPetItemActives.sizeDelta = new Vector2(wRectPetItemActives, heightRectContent);

		foreach (var item in itemsAcitves) {
			GameObject itActived = Instantiate(uiPetItemActived);
			UIPetItemActived uiItAcitved = itActived.GetComponent<UIPetItemActived>();
			
			SetSprite(uiItAcitved.imageItem, item);

			uiItAcitved.petView = this;
			uiItAcitved.itemCatalog = ChildrenManager.instance.FoundOpenItemCatalogFromInfoBase(item);
			uiItAcitved.petItem = GetPetItemFromCatalog(item);

			itActived.transform.SetParent(listPetItemActives.transform, false);

			RectTransform rItem = itActived.GetComponent<RectTransform>();
			rItem.sizeDelta = new Vector2(spaceSize, spaceSize);
			rItem.anchoredPosition = new Vector2(spaceInX, 0);

			spaceInX += spaceSize + gapX;
		}
	}


	/// <summary>
	/// Searches the dog, cat and all lists in that order and returns the first id match, or null
	/// when nothing matches.
	/// </summary>
	public PetItem GetPetItemFromCatalog(string id) {
		foreach (var petItem in catalog.itemsDog) {
			if (petItem.id == id) {
				return petItem;
			}
		}

		foreach (var petItem in catalog.itemsCat) {
			if (petItem.id == id) {
				return petItem;
			}
		}

		foreach (var petItem in catalog.itemsAll) {
			if (petItem.id == id) {
				return petItem;
			}
		}

		return null;
	}
	
	/// <summary>
	/// Resources.Load returns null when no sprite exists at that path, which leaves the image with
	/// no sprite.
	/// </summary>
	public void SetSprite(Image imageItem, string id) {
		if (imageItem != null) {
			imageItem.sprite = Resources.Load(pathSprite + id, typeof(Sprite)) as Sprite;
		}
	}
}
