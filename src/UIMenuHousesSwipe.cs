/*
 * Runs the 3D hub carousel of ten houses. indexSwipe selects the current house, and MoveRight,
 * MoveLeft and MoveToHouseTouch slide this object with iTween by multiples of spaceBetweenHouses
 * while tweening the camera background to that house's colour. After each move the index is
 * wrapped into 0..9, the selected house comes forward, the others go back, and three houses are
 * laid out on the side being approached. SetKeyIntelligence then maps the index to a key that
 * configures the play button and world to load. A coroutine polling every 0.1 s clears
 * movingCamera once the position stops changing, which lets the next swipe through.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using UnityEngine.UI;
using System.Linq;

public class UIMenuHousesSwipe : MonoBehaviour {

	[Header("UI")]
	public UIMenuHouses 					uIMenuHouses;
	public UIMenuHousesButtonPlay			uIMenuHousesButtonPlay;
	public UIMenuHousesAboveText			aboveText;

	[Header("BACKGROUND")]
	public Camera 							camera;
	public float 							swipeSpeed;
	/// <summary>
	/// Being static, the index keeps its value when this component is recreated. Start recomputes
	/// it only when uIMenuHouses.slugSwipe is empty.
	/// </summary>
	public static int 						indexSwipe;
	private int 							indexColor;
	/// <summary>
	/// housesContainer and intelligencesColor need at least ten entries. The literal 9 used
	/// elsewhere equals HOUSE_COUNT - 1.
	/// </summary>
	private const int 						HOUSE_COUNT = 10; 
	private Color 							cameraBgColor;
	public Color[] 							intelligencesColor;
	private bool 							firstTimeSwipe;
	public Image 							blocker;

	/// <summary>
	/// Accumulates the total x offset this object has moved. Each move copies it into
	/// currentPosCenter before the side houses are laid out.
	/// </summary>
	private float 							initPosCamera;
	GameObject 								oldHouseMove2;
	GameObject 								oldHouseMove;
	GameObject 								currentHouseMove;
	GameObject 								nextHouseMove;
	GameObject 								nextHouseMove2;
	float 									currentPosCenter;
	int 									auxOld;
	int 									auxNext;
	Vector3 								lastPosCamera;
	private bool 							movingCamera;

	private bool							movedByTouch;
	private int 							indexByTouch;
	private int 							posToMove;
	private float							oldPosCamera;

	[Header("HOUSES")]
	public float spaceBetweenHouses;
	public List<GameObject> 	housesContainer;
	private int					housesBySide = 3;
	private float				housePosZ = 6f;
	private GameObject			currentHouse;
	private GameObject			oldHouse;
	public string				keyHouseSwipe;

	[Header("PETS")]
	public GameObject			petCat;
	public PetObject 			petObjectCat;
	public GameObject			petDog;
	public PetObject			petObjectDog;
	public GameObject			containerPets;
	private PetObject			petObjectSelected;
	private bool				petEnable;

	void Start()
	{
		initPosCamera = 0;
		lastPosCamera = transform.position;

		uIMenuHouses.SetCameraPerspective();

		if (ViewManager.instance.IsDesktop())
		{
			// Desktop and portrait screens get fixed camera positions. Any other case keeps the
			// position set in the scene.
			camera.gameObject.transform.position = new Vector3( 0f , .2f , 0.08f );
		}
		else
		if (ViewManager.instance.GetOrientation()==ViewManager.ORIENTATION_SCREEN.portrait)
		{
			camera.gameObject.transform.position = new Vector3(0f,.5f,0.08f);
		}

		// Runs before SetKeyIntelligence, so ReviewPetEnable inside it sees whatever keyHouseSwipe
		// held at that point.
		Set3DPetSelected();

		if (string.IsNullOrEmpty(uIMenuHouses.slugSwipe))
		{
			PrepareIndexSwipe();
			SetKeyIntelligence( indexSwipe );
		}

		indexColor = indexSwipe;

		uIMenuHouses.SetParametersCloud();

		SetHouseByIndex();

		firstTimeSwipe = false;

		if (DataManager.instance.InFreeMode())
		{
			ActivedPadLocks( true );
		}
		else
		{
			ActivedPadLocks( false );
		}

		// Starts the polling loop that releases movingCamera after each move.
		StartCoroutine( ReviewPositionCamera() );
	}

	public void PrepareIndexSwipe()
	{
		if(!DataManager.OnboardingCompleted())
		{
			indexColor = indexSwipe = 0;
		}
		else
		{
			// PlayerPrefs.GetInt returns 0 when the key is absent. The stored value is not
			// range-checked here.
			indexSwipe = PlayerPrefs.GetInt( DataManager.INDEX_WORLD_OPEN );
			indexColor = indexSwipe;
		}

		Debug.Log("<menuhouseswipe> - PrepareIndexSwipe() "+indexColor.ToString()+" "+indexSwipe.ToString());
	}

	public void SetCurrentHouses()
	{
		currentHouseMove = housesContainer[ indexSwipe ];
		// The current house is placed at the old currentPosCenter. The centre is then reset to 0
		// before each side is laid out, because each Enable call shifts it by one spacing.
		currentHouseMove.transform.localPosition = new Vector3(currentPosCenter, 0f, housePosZ);
		currentHouseMove.SetActive( true );
		uIMenuHouses.SetTextCloud( indexSwipe );
		currentPosCenter = 0f;
		EnableLeftHouses();
		currentPosCenter = 0f;
		EnableRightHouses();
	}

	/// <summary>
	/// Lays out the housesBySide houses to the right of the current one, wrapping past index 9.
	/// With indexSwipe 8 and three per side, it places houses 9, 0 and 1 at one, two and three
	/// spacings from currentPosCenter. Afterwards the centre moves one spacing right.
	/// </summary>
	public void EnableRightHouses()
	{
		int z = 0;
		if ((indexSwipe+1) == HOUSE_COUNT)
		{
			auxNext = 0;
		}
		else
		{
			auxNext = indexSwipe + 1;
		}

		for ( int i = 1; i <= housesBySide; i++ )
		{
			if (indexSwipe+i>9)
			{
				z = i + indexSwipe - HOUSE_COUNT;
			}
			else
			{
				z = indexSwipe + i;
			}

			nextHouseMove = housesContainer[ z ];
			nextHouseMove.transform.localPosition = new Vector3(currentPosCenter + (spaceBetweenHouses * i), 0f, housePosZ);
			if (!nextHouseMove.activeInHierarchy)
			{
				nextHouseMove.SetActive( true );
			}
		}

		currentPosCenter += spaceBetweenHouses;
	}

	/// <summary>
	/// This mirrors EnableRightHouses. With indexSwipe 1, it places houses 0, 9 and 8 at one, two
	/// and three spacings to the left, then moves the centre one spacing left.
	/// </summary>
	public void EnableLeftHouses()
	{
		int z = 0;
		if ((indexSwipe-1) < 0)
		{
			auxOld = 9;
		}
		else
		{
			auxOld = indexSwipe - 1;
		}

		for ( int i = 1; i <= housesBySide ; i++ )
		{
			if (indexSwipe-i<0)
			{
				z = (HOUSE_COUNT + (indexSwipe - i));
			}
			else
			{
				z = indexSwipe - i;
			}

			oldHouseMove = housesContainer[ z ];
			oldHouseMove.transform.localPosition = new Vector3( currentPosCenter - (spaceBetweenHouses * i), 0f , housePosZ);
			if (!oldHouseMove.activeInHierarchy)
			{
				oldHouseMove.SetActive( true );
			}
		}

		currentPosCenter -= spaceBetweenHouses;
	}

	public void MoveRight()
	{
		if (DataManager.OnboardingCompleted())
		{
			// The drag hint is hidden and recorded in PlayerPrefs the first time a swipe happens
			// after the touch hint has been seen.
			if ( (DataManager.HINT_DRAG_HUB_APP==0) && (DataManager.HINT_TOUCH_HUB_APP==1) )
			{
				uIMenuHouses.handDragHub.HideHand();
				DataManager.HINT_DRAG_HUB_APP=1;
				PlayerPrefs.SetInt( DataManager.HINT_DRAG_HUB , 1 );
			}

			// A tween still running on this object means a move is in progress, so the swipe is
			// ignored.
			if (iTween.Count(gameObject)>0)
			{
				return;
			}

			if (!movingCamera)
			{
				Debug.Log("- Move Right: "+(indexSwipe+1).ToString());

				movedByTouch = false;

				aboveText.Hide(false);

				// This stays true until the polling coroutine sees the object stop, which blocks
				// further swipes.
				movingCamera = true;

				cameraBgColor = camera.backgroundColor;

				if (!firstTimeSwipe)
				{
					firstTimeSwipe = true;
				}

				// The centre is advanced before EnableRightHouses, so the houses ahead are laid
				// out around the destination rather than the start.
				initPosCamera += spaceBetweenHouses;
				currentPosCenter = initPosCamera;
				// The tween length scales with the current frame time. For example, a swipeSpeed
				// of 30 at 60 fps gives about 0.5 s.
				iTween.MoveBy( gameObject , iTween.Hash( "x" , spaceBetweenHouses , "time" , swipeSpeed*Time.deltaTime , "easeType" , "easeInOutQuad" ) );

				indexSwipe++;
				indexColor++;
				// ReviewIndexs wraps indexSwipe and copies it into indexColor, so the colour index
				// tracks the house after wrapping.
				ReviewIndexs();
				SetKeyIntelligence( indexSwipe );
				AnimateHousesRight();
				EnableRightHouses();

				// On each update, iTween calls ChangeColor by name with the interpolated colour,
				// so the camera background blends toward the new house's colour.
				iTween.ValueTo( gameObject , iTween.Hash(    "from"  , cameraBgColor,
															 "to"    , intelligencesColor[ indexColor ],
															 "time"  , swipeSpeed*Time.deltaTime ,
															 "easeType"	, "easeInOutQuad" ,
															 "onupdate" , "ChangeColor" ) );
			}
		}
	}

	public void MoveLeft()
	{
		if (DataManager.OnboardingCompleted())
		{
			if ( (DataManager.HINT_DRAG_HUB_APP==0) && (DataManager.HINT_TOUCH_HUB_APP==1) )
			{
				uIMenuHouses.handDragHub.HideHand();
				DataManager.HINT_DRAG_HUB_APP=1;
				PlayerPrefs.SetInt( DataManager.HINT_DRAG_HUB , 1 );
			}

			if (iTween.Count(gameObject)>0)
			{
				return;
			}

			if (!movingCamera)
			{
				Debug.Log("- Move Left: "+(indexSwipe-1).ToString());

				movedByTouch = false;

				aboveText.Hide(false);

				movingCamera = true;

				cameraBgColor = camera.backgroundColor;

				if (!firstTimeSwipe)
				{
					firstTimeSwipe = true;
				}

				// The centre moves back before EnableLeftHouses, so the houses behind are laid out
				// around the destination.
				initPosCamera -= spaceBetweenHouses;
				currentPosCenter = initPosCamera;
				iTween.MoveBy( gameObject , iTween.Hash( "x" , -spaceBetweenHouses , "time" , swipeSpeed*Time.deltaTime, "easeType" , "easeInOutQuad" ) );
				indexSwipe--;
				indexColor--;
				ReviewIndexs();
				SetKeyIntelligence( indexSwipe );
				AnimateHousesLeft();
				EnableLeftHouses();

				iTween.ValueTo( gameObject , iTween.Hash(    "from"  , cameraBgColor,
															 "to"    , intelligencesColor[ indexColor ],
															 "time"  , swipeSpeed*Time.deltaTime,
															 "easeType"	, "easeInOutQuad",
															 "onupdate" , "ChangeColor" ) );
			}
		}
	}

	private void DoReviewPositionCamera()
	{
		// If the position matches the sample taken 0.1 s earlier, the slide is considered
		// finished: movingCamera is cleared and the blocker is hidden.
		if (transform.position==lastPosCamera)
		{
			movingCamera = false;

			blocker.enabled = false;

			lastPosCamera = transform.position;
		}
		else
		{
			lastPosCamera = transform.position;
		}
		
	}

	private IEnumerator ReviewPositionCamera()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.1f);

			DoReviewPositionCamera();
		}
	}

	private void ReviewIndexs()
	{
		// The index wraps by a single step (10 becomes 0, -1 becomes 9), which is enough for
		// one-step swipes.
		if (indexSwipe > 9)
		{
			indexSwipe = 0;
		}
		else
		if (indexSwipe < 0)
		{
			indexSwipe = 9;
		}

		indexColor = indexSwipe;
	}

	/// <summary>
	/// Sets up the initial layout without tweens. The background colour is applied at once, and the
	/// current house is brought forward.
	/// </summary>
	private void SetHouseByIndex()
	{
		Debug.Log("<menuhouse><menuhouseswipe> = SetHouseByIndex: "+indexSwipe.ToString());
		SetCurrentHouses();
		ChangeColor( intelligencesColor[ indexColor ] );
		AnimateHousesRight();
		aboveText.Show();
	}

	/// <summary>
	/// Compares world x positions. It returns true when the house at destiny lies further right
	/// than the house at index.
	/// </summary>
	public bool RightHouse( int index , int destiny )
	{
		if (housesContainer[ index ].transform.position.x < housesContainer[ destiny ].transform.position.x)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves several houses at once toward a tapped house. Unlike the swipe methods, it does not
	/// check movingCamera or running tweens.
	/// </summary>
	public void MoveToHouseTouch( int i )
	{
		if (DataManager.ONBOARDING_COMPLETED_APP==0)
		{
			return;
		}

		// Swipe MoveTo
		ReviewIndexs();

		movedByTouch = true;
		indexByTouch = i;

		if ( RightHouse( indexSwipe , i) )
		{
			if (indexSwipe>i)
			{
				// The step count wraps around. From house 8 to house 1 going right gives (10 - 8)
				// + 1 = 3 steps.
				posToMove = ((HOUSE_COUNT - indexSwipe) + i);
			}
			else
			{
				posToMove = (i - indexSwipe);
			}

			Debug.LogWarning("<house> - Move Right "+posToMove.ToString()+" position(s) from "+indexSwipe.ToString()+" to "+i.ToString()) ;

			// If the house is forward

			movingCamera = true;
			cameraBgColor = camera.backgroundColor;

			// The total slide distance is the spacing multiplied by the step count. For example,
			// three steps at a spacing of 2 moves 6 units.
			float posByHouse = (spaceBetweenHouses * posToMove);

			initPosCamera += posByHouse;
			iTween.MoveBy( gameObject , iTween.Hash( "x" , posByHouse , "time" , swipeSpeed*Time.deltaTime , "easeType" , "easeInOutQuad" ) );

			currentPosCenter = initPosCamera;

			indexSwipe = indexColor = i;
			AnimateHousesRight();
			EnableRightHouses();

			iTween.ValueTo( gameObject , iTween.Hash(    "from"  , cameraBgColor,
														 "to"    , intelligencesColor[ indexColor ],
														 "time"  , swipeSpeed*Time.deltaTime,
														 "easeType"	, "easeInOutQuad",
														 "onupdate" , "ChangeColor" ) );

			SetKeyIntelligence( indexSwipe );

			oldPosCamera = initPosCamera;

			return;
		}

		if (indexSwipe<i)
		{
			// From house 2 to house 7 going left gives (10 - 7) + 2 = 5 steps.
			posToMove = ((HOUSE_COUNT - i) + indexSwipe);
		}
		else
		{
			posToMove = (indexSwipe - i);
		}

		Debug.LogWarning("<house> - Move Left "+posToMove.ToString()+" position(s) from "+indexSwipe.ToString()+" to "+i.ToString()) ;

		// If the house is back

		movingCamera = true;
		cameraBgColor = camera.backgroundColor;

		float posByHouse2 = (spaceBetweenHouses * posToMove);

		initPosCamera -= posByHouse2;
		iTween.MoveBy( gameObject , iTween.Hash( "x" , (-posByHouse2) , "time" , swipeSpeed*Time.deltaTime, "easeType" , "easeInOutQuad" ) );

		currentPosCenter = initPosCamera;

		// The index is set straight to the tapped house, so no wrapping is needed when i is
		// between 0 and 9.
		indexSwipe = indexColor = i;
		AnimateHousesLeft();
		EnableLeftHouses();

		iTween.ValueTo( gameObject , iTween.Hash(    "from"  , cameraBgColor,
													 "to"    , intelligencesColor[ indexColor ],
													 "time"  , swipeSpeed*Time.deltaTime,
													 "easeType"	, "easeInOutQuad",
													 "onupdate" , "ChangeColor" ) );

		SetKeyIntelligence( indexSwipe );

		oldPosCamera = initPosCamera;
	}

	/// <summary>
	/// Every active house in front, other than the one at pos, hides its circles and moves back.
	/// </summary>
	public void HideAllHouses( int pos )
	{
		for(int i=0;i<HOUSE_COUNT;i++)
		{
			if (pos!=i)
			{
				UIMenuHousesContainer uIMenuHousesContainer = housesContainer[ i ].GetComponent<UIMenuHousesContainer>();
				if ( housesContainer[ i ].activeSelf && uIMenuHousesContainer.inFront )
				{
					uIMenuHousesContainer.circle.HideCircles();
					uIMenuHousesContainer.MoveToBack();
				}
			}
		}
	}

	/// <summary>
	/// Sets the active state of each house's padlock to the given flag. Houses lacking a
	/// UIMenuHousesContainer or a padlock are skipped.
	/// </summary>
	public void ActivedPadLocks( bool a )
	{
		Debug.Log("<menuhouseswipe><house> - ActivedPadLocks() "+a.ToString());
		for(int i=0;i<HOUSE_COUNT;i++)
		{
			UIMenuHousesContainer uIMenuHousesContainer = housesContainer[ i ].GetComponent<UIMenuHousesContainer>();
			if ((uIMenuHousesContainer!=null) && (uIMenuHousesContainer.padlock!=null))
			{
				if (uIMenuHousesContainer.gameObject.name=="INTRA")
				{
					uIMenuHousesContainer.padlock.SetActive( a );
				}
				else
				{
					uIMenuHousesContainer.padlock.SetActive( a );
				}
			}
		}
	}

	/// <summary>
	/// Sends the other houses back, brings the house at indexSwipe forward with its circles, and
	/// updates the cloud text.
	/// </summary>
	public void AnimateHousesRight()
	{
		Debug.Log("<menuhouseswipe>  AnimateHousesRight() - currentIndexSwipe: "+indexSwipe.ToString());
		HideAllHouses( indexSwipe );
		currentHouse = housesContainer[ indexSwipe ];
		UIMenuHousesContainer uIMenuHousesContainer = currentHouse.GetComponent<UIMenuHousesContainer>();
		uIMenuHousesContainer.circle.DisplayCircles();
		uIMenuHousesContainer.MoveToFront();
		uIMenuHouses.SetTextCloud( indexSwipe );
	}

	public void AnimateHousesLeft()
	{
		Debug.Log("<menuhouseswipe>  AnimateHousesLeft() - currentIndexSwipe : "+indexSwipe.ToString());
		HideAllHouses( indexSwipe );
		currentHouse = housesContainer[ indexSwipe ];
		UIMenuHousesContainer uIMenuHousesContainer = currentHouse.GetComponent<UIMenuHousesContainer>();
		uIMenuHousesContainer.circle.DisplayCircles();
		uIMenuHousesContainer.MoveToFront();
		uIMenuHouses.SetTextCloud( indexSwipe );
	}

	public void SetKeyIntelligence( int num )
	{
		Debug.LogWarning("<menuhouseswipe> = SetKeyIntelligence() "+num.ToString());

		// Indices 0 to 9 map to keys, and any other value gives null. The key is also copied into
		// uIMenuHouses.slugSwipe.
		switch ( num )
		{
			case 0:
				keyHouseSwipe = "LIN";
				break;
			case 1:
				keyHouseSwipe = "MAT";
				break;
			case 2:
				keyHouseSwipe = "KIN";
				break;
			case 3:
				keyHouseSwipe = "NAT";
				break;
			case 4:
				keyHouseSwipe = "VIS";
				break;
			case 5:
				keyHouseSwipe = "MUS";
				break;
			case 6:
				keyHouseSwipe = "INTRA";
				break;
			case 7:
				keyHouseSwipe = "INTER";
				break;
			case 8:
				keyHouseSwipe = "COMPANION";
				break;
			case 9:
				keyHouseSwipe = "PET";
				break;
			default:
				keyHouseSwipe = null;
				break;
		}

		uIMenuHouses.slugSwipe = keyHouseSwipe;

		Debug.Log("<menuhouse><menuhouseswipe> - SetKeyIntelligence() " + keyHouseSwipe);

		// For COMPANION the play button is hidden, and for PET it is shown unlocked with a target
		// chosen by ReviewPetEnable.
		if (keyHouseSwipe=="COMPANION")
		{
			uIMenuHousesButtonPlay.nextStepToLoad = UIMenuHousesButtonPlay.TO_LOAD.Companion;
			ShowButtonPlay( false );
			uIMenuHouses.textAdvices.text = "";
		}
		else
		if (keyHouseSwipe=="PET")
		{
			ReviewPetEnable();
			uIMenuHouses.textAdvices.text = "";
			uIMenuHousesButtonPlay.isUnlock = true;
			ShowButtonPlay( true );
		}
		else
		{
			// Only change the status of the intelligence guild button if the child is playing in Free Mode
			if (DataManager.instance.InFreeMode())
			{
				if (!string.IsNullOrEmpty( keyHouseSwipe ))
				{
					if (keyHouseSwipe=="LIN")
					{
						uIMenuHousesButtonPlay.isUnlock = true;
						uIMenuHousesButtonPlay.nextStepToLoad = UIMenuHousesButtonPlay.TO_LOAD.World;
					}
					else
					{
						uIMenuHousesButtonPlay.isUnlock = false;
					}
				}
			}
			else
			{
				uIMenuHousesButtonPlay.isUnlock = true;
				uIMenuHousesButtonPlay.nextStepToLoad = UIMenuHousesButtonPlay.TO_LOAD.World;
			}

			// The world to load is set for every key that reaches this branch, including null.
			DataManager.instance.worldToLoad = DataManager.instance.GetFileWorldByIntelligence( keyHouseSwipe );

			Debug.Log("<menuhouseswipe><menuhouse><world> - SetKeyIntelligence() " + keyHouseSwipe + " nextStepToLoad: "+uIMenuHousesButtonPlay.nextStepToLoad.ToString() );

			ShowButtonPlay( true );
		}
	}

	public void Set3DPetSelected()
	{
		Debug.Log("<menuhouseswipe><pet> = Set3DPetSelected() "+ChildrenManager.instance.currentPetSelected);

		// With no pet selected, the container is shown and both pet models are hidden. With a pet
		// id, the container is hidden.
		if (string.IsNullOrEmpty( ChildrenManager.instance.currentPetSelected ))
		{
			Debug.Log("<menuhouseswipe><pet>  - This child not have pet selected for the moment.");
			petEnable = false;
			containerPets.SetActive( true );
			petDog.SetActive( false );
			petCat.SetActive( false );
		}
		else
		if (!string.IsNullOrEmpty( ChildrenManager.instance.currentPetSelected ))
		{
			petEnable = true;
			containerPets.SetActive( false );

			// Only the two ids checked here switch models. Any other non-empty id passes the
			// previous petObjectSelected, which may be null, to SetPetItemsActived.
			if ( ChildrenManager.instance.currentPetSelected.Equals( "pet_cat_1") )
			{
				petDog.SetActive( false );
				petObjectSelected = petObjectCat;
				petCat.SetActive( true );
			}
			else
			if ( ChildrenManager.instance.currentPetSelected.Equals( "pet_dog_1") )
			{
				petCat.SetActive( false );
				petObjectSelected = petObjectDog;
				petDog.SetActive( true );
			}

			uIMenuHouses.SetPetItemsActived( petObjectSelected );
		}

		ReviewPetEnable();
	}

	public void ReviewPetEnable()
	{
		Debug.Log("<menuhouseswipe><pet> - ReviewPetEnable() " + petEnable.ToString() + " " + keyHouseSwipe);
		// Changes the play target only while the PET house is selected: PetView when a pet exists,
		// otherwise Selector.
		if (keyHouseSwipe=="PET")
		{
			if (petEnable)
			{
				uIMenuHousesButtonPlay.nextStepToLoad = UIMenuHousesButtonPlay.TO_LOAD.PetView;
			}
			else
			{
				uIMenuHousesButtonPlay.nextStepToLoad = UIMenuHousesButtonPlay.TO_LOAD.Selector;
			}
		}
	}

	public void ChangeColor( Color color )
	{
		camera.backgroundColor = color;
	}

	private void ShowButtonPlay( bool s )
	{
		uIMenuHousesButtonPlay.gameObject.SetActive( s );
		// The button text is refreshed after each visibility change.
		uIMenuHousesButtonPlay.RefreshTextButton();
	}
}
