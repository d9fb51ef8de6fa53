/*
 * Drives a drag-and-drop coding puzzle: the player drags action options into a row of slots, and
 * the play button walks the character through them in order. InitUI must run first, because it
 * enables the options the level needs, picks a one- or two-row layout (which fills the shared
 * slots list), sizes both grids and attaches the drag callbacks. Dropping a palette option clones
 * it into a slot, dragging a placed clone shifts or swaps its neighbours, and ReorderAllActions
 * keeps the slots gapless, optionally nesting equal neighbours into stacks. Run reads the placed
 * options in hierarchy order, steps through them one by one using walkToNextTile, and records
 * runningActionIndex for the success and stop calls.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using System;

/// <summary>
/// Inspector row pairing an action with its option object; InitUI rewrites enabled and then uses it
/// to show or hide gameObject.
/// </summary>
[Serializable]
public class CodingActionsSetup
{
	public CodingActions action;
	public GameObject gameObject;
	public bool enabled;
}


public class CodingSequenceControl : MonoBehaviour
{

	public Button playButton;
	public Animator playBtnAnimator;

	public GameObject actions;
	/// <summary>
	/// Active sequence slots, the first five or first ten of allActionsSlots. Every slot search and
	/// reorder walks this list in index order, so index order is sequence order.
	/// </summary>
	List<Transform> slots;
	public List<Transform> allActionsSlots;
	public RectTransform canvas;

	private const float BASE_ASPECT = 0.5622189f;
	private const float MARGIN_BASE = 10f;
	private const int ACTIONS_PER_LINE = 5;

	[Header("UI RESPONSIVE COMPONENTS")]
	public RectTransform sequenceControlRect;
	public RectTransform optionsRect;
	public RectTransform sequenceActionsRect;
	public RectTransform actionsRect;
	public GridLayoutGroup optionsGrid;
	public GridLayoutGroup actionsGrid;
	public RectTransform playBtnContainerComplementRect;
	public RectTransform playBtnRect;
	public FreeModifier borderRadius;

	private CanvasGroup canvasGroup;
	public CanvasGroup optionsCanvas;

	/// <summary>
	/// Entries with these actions keep their Inspector enabled value when InitUI clears the others.
	/// </summary>
	private CodingActions[] ACTIONS_ALWAYS_SHOWN =
		new[] { CodingActions.REPEAT };

	[Header("LEVEL SETUP")]
	public CodingActionsSetup[] actionsSetup;

	public bool twoLines;
	/// <summary>
	/// When true, adjacent actions with equal id are nested under the first one instead of each
	/// taking its own slot.
	/// </summary>
	public bool stackActions;

	public Action actionOptionDragEvent;
	public Action actionAddedEvent;
	public Action runningSequenceEvent;

	void Awake ()
	{
		canvasGroup = GetComponent<CanvasGroup> ();
	}

	void Start ()
	{
		// A second click stops the earlier Run coroutine and restarts it instead of running two at
		// once.
		playButton.onClick.AddListener (() => {
			if (runningSequence != null)
				StopCoroutine (runningSequence);
			runningSequence = Run ();
			StartCoroutine (runningSequence);
		});
	}
	/// <summary>
	/// Reset on pointer down and set on the first hover over another slot, so remove buttons are
	/// hidden once per drag.
	/// </summary>
	bool onDragOnce;

	public IEnumerator runningSequence;
	int runningActionIndex;
	CodingActionOption[] runningActionsList;
	/// <summary>
	/// Set by the player's movementFinished callback, or directly for non-move steps; Run waits on
	/// it between steps.
	/// </summary>
	bool walkToNextTile;

	/// <summary>
	/// Expects actionsSetup entries 0 to 3 to be the up, down, left and right options, matching the
	/// switch below.
	/// </summary>
	public void InitUI (string[] levelDirections, int directionsQtty)
	{
		int activeActionsQtty = 0;
		int i;

		// Esconde ou exibe as a√ß√µes b√°sicas
		for (i = 0; i < actionsSetup.Length; i++) {
			if (!ACTIONS_ALWAYS_SHOWN.Contains (actionsSetup [i].action))
				actionsSetup [i].enabled = false;
		}

		// Exibe as ações envolvidas na fase
		for (i = 0; i < levelDirections.Length; i++) {
			// Each direction code turns on its entry by fixed index; other codes are ignored.
			switch (levelDirections [i]) {
			case "U":
				actionsSetup [0].enabled = true;
				break;
			case "D":
				actionsSetup [1].enabled = true;
				break;
			case "L":
				actionsSetup [2].enabled = true;
				break;
			case "R":
				actionsSetup [3].enabled = true;
				break;
			}
		}

		// Example: 5 directions gives one row, 6 gives two rows.
		twoLines = directionsQtty > ACTIONS_PER_LINE;

		if (!twoLines)
			SetOneLineActionsSequence ();
		else
			SetTwoLinesActionsSequence ();

		foreach (CodingActionsSetup action in actionsSetup) {
			if (action.enabled)
				activeActionsQtty++;
		}

		Vector3[] corners = new Vector3[4];

		// Ajusta as op√ß√µes ----------------
		optionsRect.GetWorldCorners (corners);

		// Corner 1 is top-left and corner 0 bottom-left. Example: height 100 gives margin 10 and
		// childSize 80; three active options need 3*80 + 2*10 + 20 = 280 width.
		float height = corners [1].y - corners [0].y;
		int margin = Mathf.CeilToInt (height * .1f);
		float childSize = height - margin * 2;
		float gridWidth = activeActionsQtty * childSize + (activeActionsQtty - 1) * margin + margin * 2;

		// Define o tamanho dos elementos da grade
		optionsGrid.cellSize = Vector2.one * childSize;
		optionsGrid.spacing = Vector2.one * margin;

		// Ajusta as margens
		optionsGrid.padding.top = optionsGrid.padding.bottom = margin;
		optionsGrid.padding.right = optionsGrid.padding.left = margin;

		// Ajusta o tamanho da √°rea das op√ß√µes
		optionsRect.sizeDelta = new
		   Vector2 (gridWidth, height);

		// With both vertical offsets zero the height follows the anchors, replacing the height
		// given to sizeDelta; only its width is kept.
		optionsRect.offsetMin = new Vector2 (optionsRect.offsetMin.x, 0f);
		optionsRect.offsetMax = new Vector2 (optionsRect.offsetMax.x, 0f);

		// Ajusta as sequ√™ncias -----------
		actionsRect.GetWorldCorners (corners);

		height = corners [1].y - corners [0].y;
		// Two rows share three margins (top, between, bottom). Example: height 200, margin 10
		// gives (200 - 30) / 2 = 85 per cell.
		float sequenceChildSize = twoLines ? (height - margin * 3) / 2f : height - margin * 2;

		// Define o tamanho dos elementos da grade
		actionsGrid.cellSize = Vector2.one * sequenceChildSize;
		actionsGrid.spacing = Vector2.one * margin;

		// Ajusta as margens
		actionsGrid.padding.top = actionsGrid.padding.bottom = margin;
		actionsGrid.padding.right = actionsGrid.padding.left = margin;

		// Ajusta o tamanho da √°rea da sequ√™ncia
		sequenceActionsRect.sizeDelta = new
		   Vector2 (ACTIONS_PER_LINE * sequenceChildSize + (ACTIONS_PER_LINE - 1) * margin + margin * 2, height * 2);
		sequenceActionsRect.offsetMin = new Vector2 (sequenceActionsRect.offsetMin.x, 0f);
		sequenceActionsRect.offsetMax = new Vector2 (sequenceActionsRect.offsetMax.x, 0f);

		// Reposiciona os elementos
		sequenceActionsRect.anchoredPosition = new Vector2 (-((childSize * 1.1f) + (margin * 2)) / 2f, 0f);

		foreach (CodingActionsSetup action in actionsSetup) {
			// Palette options clone themselves through AddAction when dropped on a target; slot
			// stores their home parent, so OnDropAction can return them there.
			action.gameObject.SetActive (action.enabled);
			CodingActionOption actionOption = action.gameObject.GetComponentInChildren<CodingActionOption> ();
			actionOption.actionDroppedOnTarget = (DragUI dragUIScr) => {
				StartCoroutine (AddAction (dragUIScr));
			};
			actionOption.actionOnPointerDown = ActionPointerDown;
			actionOption.actionOnDrag = ActionWhileDragging;
			actionOption.actionOnPointerUp = OnDropAction;
			actionOption.slot = actionOption.transform.parent;
		}

		playBtnContainerComplementRect.sizeDelta = new Vector2 (childSize, playBtnContainerComplementRect.sizeDelta.y);
		playBtnContainerComplementRect.anchoredPosition = new Vector2 (childSize / 2f - margin, 0f);

		playBtnRect.sizeDelta = new Vector2 (childSize + (margin * 4), playBtnRect.sizeDelta.y);
		playBtnRect.anchoredPosition = new Vector2 (childSize / 2f + margin, 0f);
	}

	/// <summary>
	/// Keeps the first five slots, hides the rest, and anchors the sequence below the options in
	/// the lower part of the area.
	/// </summary>
	private void SetOneLineActionsSequence ()
	{
		slots = new List<Transform> ();
		slots = allActionsSlots.Take (ACTIONS_PER_LINE).ToList ();

		for (int i = ACTIONS_PER_LINE; i < allActionsSlots.Count; i++)
			allActionsSlots [i].gameObject.SetActive (false);

		sequenceActionsRect.anchorMax = new Vector2 (.5f, .35f);
		sequenceActionsRect.anchoredPosition = Vector2.zero;

		optionsRect.anchorMin = new Vector2 (.5f, .35f);
		optionsRect.anchorMax = new Vector2 (.5f, .65f);
		optionsRect.anchoredPosition = Vector2.zero;

		playBtnRect.anchorMin = new Vector2 (1, 0);
		playBtnRect.anchorMax = new Vector2 (1, 1);
		playBtnRect.anchoredPosition = Vector2.zero;

		playBtnContainerComplementRect.anchorMin = new Vector2 (1, 0);
		playBtnContainerComplementRect.anchorMax = new Vector2 (1, 1);
		playBtnContainerComplementRect.anchoredPosition = Vector2.zero;

		borderRadius.Radius = new Vector4 (20, 0, 0, 20);
	}

	private void SetTwoLinesActionsSequence ()
	{
		slots = new List<Transform> ();
		slots = allActionsSlots.Take (ACTIONS_PER_LINE * 2).ToList ();

		// Starting at the sixth slot, every remaining slot is activated, including any beyond the
		// ten kept in slots.
		for (int i = ACTIONS_PER_LINE; i < allActionsSlots.Count; i++)
			allActionsSlots [i].gameObject.SetActive (true);

		sequenceActionsRect.anchorMax = new Vector2 (.5f, .7f);
		sequenceActionsRect.anchoredPosition = Vector2.zero;

		optionsRect.anchorMin = new Vector2 (.5f, .7f);
		optionsRect.anchorMax = new Vector2 (.5f, 1f);
		optionsRect.anchoredPosition = Vector2.zero;

		playBtnRect.anchorMin = new Vector2 (1, 0.5f);
		playBtnRect.anchorMax = new Vector2 (1, 1);
		playBtnRect.anchoredPosition = Vector2.zero;

		playBtnContainerComplementRect.anchorMin = new Vector2 (1, 0.5f);
		playBtnContainerComplementRect.anchorMax = new Vector2 (1, 1);
		playBtnContainerComplementRect.anchoredPosition = Vector2.zero;

		borderRadius.Radius = new Vector4 (20, 0, 20, 20);
	}

	/// <summary>
	/// Waiting one frame lets the option destroyed in CreateAction leave the hierarchy, since
	/// Destroy only takes effect at the end of the frame, so the reorder and stack check no longer
	/// see it.
	/// </summary>
	IEnumerator AddAction (DragUI optionDropped)
	{
		CodingActionOption option = optionDropped.GetComponent<CodingActionOption> ();
		CreateAction (optionDropped, optionDropped.gameObject);
		yield return null;
		ReorderAllActions ();
		if (actionAddedEvent != null)
			actionAddedEvent ();
	}

	/// <summary>
	/// Clones the dropped object. A target already holding the same id with stacking on gets the
	/// clone nested under its last option; a target holding another action has it replaced; an
	/// empty target is ignored and the clone goes to the first empty slot, keeping the sequence
	/// gapless.
	/// </summary>
	void CreateAction (DragUI dragScr, GameObject objToCreate)
	{
		Transform slotToPlaceOption = dragScr.targetDropped.transform;

		GameObject go = Instantiate (objToCreate);
		CodingActionOption option = go.GetComponent<CodingActionOption> ();
		// The clone takes the event system and raycaster from the dragged original when its own
		// are null.
		if (option.m_EventSystem == null)
			option.m_EventSystem = dragScr.m_EventSystem;

		if (option.m_Raycaster == null)
			option.m_Raycaster = dragScr.m_Raycaster;

		CodingActionOption[] optionsOnTarget = slotToPlaceOption.GetComponentsInChildren<CodingActionOption> ();
		if (optionsOnTarget != null && optionsOnTarget.Length > 0) {
			CodingActionOption currentDragX = dragScr.GetComponent<CodingActionOption> ();
			if (optionsOnTarget [0].id.Equals (currentDragX.id) && stackActions) {
				CreateStack (optionsOnTarget [optionsOnTarget.Length - 1], option, optionsOnTarget.Length);
			} else {
				Destroy (optionsOnTarget [0].gameObject);
				SetActionToSlot (slotToPlaceOption, option, true);
			}
		} else {
			slotToPlaceOption = GetFirstEmptySlot ();
			SetActionToSlot (slotToPlaceOption, option, true);
		}

		// Stretches the clone to fill its slot.
		RectTransform goRt = go.GetComponent<RectTransform> ();
		goRt.anchorMin = Vector2.zero;
		goRt.anchorMax = Vector2.one;
		goRt.offsetMin = Vector2.zero;
		goRt.offsetMax = Vector2.zero;

		option.actionOnPointerDown = ActionPointerDown;
		option.actionOnDrag = ActionWhileDragging;
		// Placed clones use HandleActionDropEvent instead of AddAction, so dragging them moves
		// them rather than making copies.
		option.actionDroppedOnTarget = HandleActionDropEvent;
		option.actionOnPointerUp = OnDropAction;
		option.onDeleted = delegate {
			ReorderAllActions ();
		};
	}

	void ActionPointerDown (DragUI actionDragScr)
	{
		CodingActionOption[] myOptions = actionDragScr.GetComponentsInChildren<CodingActionOption> ();
		// lastPlacedSlot records where the drag began; HandleActionDropEvent compares against it
		// to treat a drop back in place as a tap.
		myOptions [0].lastPlacedSlot = myOptions [0].slot;
		if (myOptions [0].stacked) {
			HideRemoveButtonAllActions (myOptions);
		} else {
			HideRemoveButtonAllActions (myOptions);
		}

		// Reparenting to the canvas draws the dragged object above the slots and leaves its slot
		// empty for GetFirstEmptySlot and SetActionToSlot.
		actionDragScr.transform.SetParent (canvas);
		onDragOnce = false;
		if (actionOptionDragEvent != null)
			actionOptionDragEvent ();
	}

	void OnDropAction (DragUI actionDragScr)
	{
		CodingActionOption action = actionDragScr.GetComponent<CodingActionOption> ();
		// A placed action that is still not under this controller after the drop goes to the first
		// empty slot; a palette option goes back to its home slot.
		if (action.isAction) {
			if (action._t.GetComponentInParent<CodingSequenceControl> () == null) {
				Transform slot = GetFirstEmptySlot ();
				SetActionToSlot (slot, action);
				ReorderAllActions ();
			}
		} else {
			action._t.SetParent (action.slot);
			action._t.localPosition = Vector3.zero;
			ReorderAllActions ();
		}
	}

	void ActionWhileDragging (DragUI actionDragScr)
	{
		// With every slot filled, dragging does not rearrange anything.
		if (GetFirstEmptySlot () != null) {
			CodingActionOption action = actionDragScr.GetComponent<CodingActionOption> ();
			GameObject goOnTop = null;
			bool dragInCorrectTarget = false;
			List<GameObject> raycastObjs = actionDragScr.GetRaycastResults ();

			// A DRAGGING_OBJ hit is a slot under the pointer; UI_Complement counts as a valid area
			// without giving a slot.
			for (int i = 0; i < raycastObjs.Count; i++) {
				switch (raycastObjs [i].tag) {
				case "DRAGGING_OBJ":
					goOnTop = raycastObjs [i];
					dragInCorrectTarget = true;
					break;
				case "UI_Complement":
					dragInCorrectTarget = true;
					break;
				}
			}

			// Outside any valid area a placed action gives up its slot, and the others close the
			// gap.
			if (!dragInCorrectTarget) {
				if (action.isAction)
					action.slot = null;
				ReorderAllActions ();
				return;
			}

			if (goOnTop != null && !goOnTop.transform.Equals (action.slot)) {
				Transform mySlot = goOnTop.transform;

				int indOnTop = slots.IndexOf (mySlot);
				int indOnCurrent = slots.IndexOf (action.slot);

				if (!onDragOnce) {
					HideRemoveButtonAllActions (null, action);
					onDragOnce = true;
				}
				// Example: dragging from slot 1 over slot 3, or a palette option (index -1),
				// compacts and then shifts slot 3 onward right to open a gap. Dragging from slot 1
				// over slot 2 swaps instead, moving the occupant into the dragged action's old
				// slot.
				if (Mathf.Abs (indOnTop - indOnCurrent) > 1 || indOnCurrent == -1) {
					ReorderAllActions ();
					GrantSlotSpace (indOnTop);
					if (action.isAction) {
						action.slot = mySlot;
						action.SetInitialPosition (mySlot.transform.position);
					}
				} else {
					CodingActionOption optionOnTop = mySlot.GetComponentInChildren<CodingActionOption> ();
					if (optionOnTop != null && action.isAction) {
						// Without force this only moves when the old slot is empty, which holds
						// because the dragged object was moved to the canvas at pointer down.
						SetActionToSlot (action.slot, optionOnTop);
						action.slot = mySlot;
						action.SetInitialPosition (mySlot.transform.position);
					}
				}
			}
		}
	}

	void HandleActionDropEvent (DragUI actionDragScr)
	{
		CodingActionOption action = actionDragScr.GetComponent<CodingActionOption> ();
		// A target with no option under it is swapped for the first empty slot.
		Transform objBelow = actionDragScr.targetDropped.transform;
		if (objBelow.GetComponentInChildren<CodingActionOption> () == null)
			objBelow = GetFirstEmptySlot ();
		actionDragScr._t.SetParent (objBelow);

		// Dropping back into the starting slot counts as a tap: it shows this action's remove
		// button alone and opens a loop's editor.
		if (action.slot.Equals (action.lastPlacedSlot)) {
			actionDragScr.ResetPosition ();
			HideRemoveButtonAllActions (action.GetComponentsInChildren<CodingActionOption> ());
			action.ToggleRemoveButton ();
			if (action.codingOptionType == CodingOptionType.ACTION_LOOP)
				action.GetComponent<CodingLoopOption> ().ToggleLoopEditor ();
		} else {
			action.slot = objBelow;
			actionDragScr._t.localPosition = Vector3.zero;
			actionDragScr.SetInitialPosition (actionDragScr._t.position);
		}
		ReorderAllActions ();
	}

	/// <summary>
	/// Returns the first slot, in sequence order, with no option in its subtree, or null when all
	/// are filled.
	/// </summary>
	Transform GetFirstEmptySlot ()
	{
		for (int i = 0; i < slots.Count; i++) {
			if (slots [i].GetComponentInChildren<CodingActionOption> () == null)
				return slots [i];
		}
		return null;
	}

	Transform GetLeftEmptySlot (int slotIndex)
	{
		for (int i = slotIndex; i > 0; i--) {
			if (slots [i - 1].GetComponentInChildren<CodingActionOption> () != null)
				return slots [i];
		}
		return null;
	}

	/// <summary>
	/// Each empty slot pulls in the next occupied later slot; startCheck resumes the scan past the
	/// last one moved. Example: [A, _, B, _, C] moves B to slot 1 and C to slot 2, then finds
	/// nothing from slot 5 and stops, leaving [A, B, C, _, _].
	/// </summary>
	void ReorderAllActions ()
	{
		Debug.LogWarning ("--- Reordering All Actions ---");
		if (stackActions) {
			ValidateStack ();
		}
		int startCheck = 0;
		for (int i = 0; i < slots.Count; i++) {
			if (slots [i].GetComponentInChildren<CodingActionOption> () == null) {
				bool encontrouAction = false;
				for (int j = (startCheck == 0 ? (i + 1) : startCheck); j < slots.Count; j++) {
					CodingActionOption optionToSwap = slots [j].GetComponentInChildren<CodingActionOption> ();
					if (optionToSwap != null) {
						startCheck = j + 1;
						SetActionToSlot (slots [i], optionToSwap);
						encontrouAction = true;
						break;
					}
				}
				if (!encontrouAction)
					break;
			}
		}
	}

	/// <summary>
	/// Recursion walks the options in hierarchy order, one level per element. Example ids [U, U, U,
	/// D]: CreateStack(U0, U1, 2), then CreateStack(U1, U2, 3), then U against D clears U2.stacked
	/// and resets the count to 1.
	/// </summary>
	void ValidateStack (CodingActionOption[] actionList = null, int index = 0, int stackQtty = 1)
	{
		Debug.LogWarning ("--- Validating Stack ---");
		if (actionList == null) {
			actionList = actions.GetComponentsInChildren<CodingActionOption> ();
			foreach (CodingActionOption a in actionList) {
				Debug.LogWarning ("Action: " + a.id);
			}
		}
		if (actionList.Length > 0 && index + 1 < actionList.Length) {
			if (actionList [index].id.Equals (actionList [index + 1].id) && stackActions) {
				CreateStack (actionList [index], actionList [index + 1], ++stackQtty);
			} else {
				stackQtty = 1;
				actionList [index].stacked = false;
			}
			ValidateStack (actionList, ++index, stackQtty);
		}
	}

	/// <summary>
	/// The parent is marked stacked only when stackQtty is 2. The child moves under the parent,
	/// raised 8 units for counts up to 3, and takes the parent's slot, so it no longer fills a slot
	/// of its own.
	/// </summary>
	void CreateStack (CodingActionOption parentAction, CodingActionOption childAction, int stackQtty)
	{
		Debug.LogWarning ("--- Creating Stack ---");
		Debug.LogWarning (childAction.id + ": Stacked");
		parentAction.stacked = stackQtty - 1 == 1;
		childAction.stacked = false;
		childAction._t.SetParent (parentAction._t);
		childAction._t.localPosition = new Vector3 (0f, (stackQtty <= 3 ? 8 : 0f), 0f);
		childAction.Stack (stackQtty);
		childAction.slot = parentAction.slot;
	}

	/// <summary>
	/// Runs from the last slot down to slotIndex, moving each occupant one slot right, so each move
	/// lands in a slot already emptied.
	/// </summary>
	void GrantSlotSpace (int slotIndex)
	{
		for (int i = slots.Count - 1; i >= slotIndex; i--) {
			CodingActionOption objOnSlot = slots [i].GetComponentInChildren<CodingActionOption> ();
			if (objOnSlot != null)
				SetActionToSlot (slots [i + 1], objOnSlot);
		}
	}

	/// <summary>
	/// Without force, it only moves into a non-null, empty slot; force skips both checks. isAction
	/// marks the option as a placed sequence element.
	/// </summary>
	void SetActionToSlot (Transform slot, CodingActionOption actionOption, bool force = false)
	{
		if ((slot != null && slot.GetComponentInChildren<CodingActionOption> () == null) || force) {
			actionOption.slot = slot;
			actionOption._t.SetParent (slot);
			actionOption._t.localPosition = Vector3.zero;
			actionOption.SetInitialPosition (slot.position);
			actionOption.isAction = true;
		}
	}

	/// <summary>
	/// Also hides include, which may be a dragged option that is not yet under actions; options in
	/// except keep their buttons.
	/// </summary>
	public void HideRemoveButtonAllActions (CodingActionOption[] except = null, CodingActionOption include = null)
	{
		List<CodingActionOption> actionsToHide = actions.GetComponentsInChildren<CodingActionOption> ().ToList ();
		if (include != null)
			actionsToHide.Add (include);
		
		for (int i = 0; i < actionsToHide.Count; i++) {
			if (except == null || !except.Contains (actionsToHide [i]))
				actionsToHide [i].HideRemoveButton ();
		}
	}

	/// <summary>
	/// Turning off blocksRaycasts on this object's CanvasGroup stops pointer input; the options
	/// fade out over 0.4 seconds.
	/// </summary>
	public void DisableUIInteraction (bool hideUI = true)
	{
		canvasGroup.blocksRaycasts = false;
		if (hideUI)
			StartCoroutine (UnityComplements.CanvasGroupAlphaAnim (optionsCanvas, 0f, .4f, LERP_TYPE.LINEAR));
	}

	public void EnableUIInteraction ()
	{
		canvasGroup.blocksRaycasts = true;
		StartCoroutine (UnityComplements.CanvasGroupAlphaAnim (optionsCanvas, 1f, .4f, LERP_TYPE.LINEAR));
	}

	/// <summary>
	/// With no placed actions it goes straight to the success check. Each move step walks one unit
	/// on world axes (up +Z, down -Z, right +X, left -X); other ids finish at once.
	/// </summary>
	IEnumerator Run ()
	{
		runningActionsList = actions.GetComponentsInChildren<CodingActionOption> ();
		if (runningActionsList.Length != 0) {
			CodingManager.instance.worldCreator.ResetTilesTriggers ();
			CharacterMovementSimple player = CodingManager.instance.worldCreator.playerInstance.GetComponent<CharacterMovementSimple> ();
			// Replaces the player's movementFinished callback, so each finished walk releases the
			// wait below.
			player.movementFinished = new Action<CharacterMovementSimple> ((CharacterMovementSimple a) => { walkToNextTile = true; });
			if (runningSequenceEvent != null)
				runningSequenceEvent ();

			float distanceToWalk = 1f;

			playBtnAnimator.SetTrigger ("run");
			DisableUIInteraction ();
			HideRemoveButtonAllActions ();

			// RunAction is called on every step before any movement begins.
			for (int i = 0; i < runningActionsList.Count (); i++) {
				runningActionsList [i].RunAction ();
			}

			for (int i = 0; i < runningActionsList.Count (); i++) {
				runningActionIndex = i;
				// Cleared before WalkTo, so only this step's completion releases the wait.
				walkToNextTile = false;
				
				switch (runningActionsList [i].id) {
				case "MOVE_UP":
					player.WalkTo (player.t.position + Vector3.forward * distanceToWalk);
					break;

				case "MOVE_DOWN":
					player.WalkTo (player.t.position - Vector3.forward * distanceToWalk);
					break;

				case "MOVE_RIGHT":
					player.WalkTo (player.t.position + Vector3.right * distanceToWalk);
					break;

				case "MOVE_LEFT":
					player.WalkTo (player.t.position - Vector3.right * distanceToWalk);
					break;

				default:
					walkToNextTile = true;
					break;
				}
				yield return new WaitUntil (() => walkToNextTile);
			}
		}
		// Both coroutines start now, so the reset runs 2 seconds from here, 1 second after the
		// return begins.
		if (!CodingManager.instance.successfulSequence) {
			StartCoroutine (CodingManager.instance.worldCreator.ReturnPlayerToStart (1f));
			StartCoroutine (ResetRunningSequence (2f));
		}
	}

	/// <summary>
	/// Marks the current step with a failure icon and restores the UI after 3 seconds;
	/// runningActionsList comes from the last Run.
	/// </summary>
	public void StopRunningSequence ()
	{
		if (runningSequence != null)
			StopCoroutine (runningSequence);
		runningActionsList [runningActionIndex].ShowRunStatusIcon (false);
		StartCoroutine (ResetRunningSequence (3f));
	}

	/// <summary>
	/// After the delay every step is stopped and input restored; destroyActions also removes the
	/// first child of each slot.
	/// </summary>
	IEnumerator ResetRunningSequence (float delay = 0, bool destroyActions = false)
	{
		yield return new WaitForSeconds (delay);
		for (int i = 0; i < runningActionsList.Count (); i++) {
			runningActionsList [i].StopAction ();
		}

		EnableUIInteraction ();
		playBtnAnimator.SetTrigger ("reset");
		if (destroyActions) {
			for (int i = 0; i < slots.Count; i++) {
				if (slots [i].childCount > 0)
					Destroy (slots [i].GetChild (0).gameObject);
			}
		}
	}

	public void SuccessAction (GameObject gameObject)
	{
		// runningActionIndex is the step Run is waiting on.
		runningActionsList [runningActionIndex].ShowRunStatusIcon (true);
	}

	/// <summary>
	/// Resets at once and removes every placed action.
	/// </summary>
	public void CleanSequence ()
	{
		StartCoroutine (ResetRunningSequence (0, true));
	}
}
