/*
 * Drives one draggable action tile in a coding sequence: its remove button, its run overlay and
 * status icon, its stack count label and its direction audio clip. Start loads language-specific
 * assets through a VFS and finds the parent CodingSequenceControl, which later receives arrays of
 * actions when the remove button is toggled. When a tile is stacked, button requests go to the
 * last CodingActionOption found among its children, so only the top of the stack reacts. During a
 * run, RunAction shows the overlay, ShowRunStatusIcon replaces it with a success or error icon,
 * and StopAction clears both.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CodingActionOption : DragUI, IPointerUpHandler {

	public CodingOptionType codingOptionType;
	public Transform slot;
	[HideInInspector]
	public Transform lastPlacedSlot;
    public Button removeBtn;
    public Transform runStatus;
    public GameObject runStatusSuccessIcon;
    public GameObject runStatusErrorIcon;
    public GameObject overlay;

    public Action onDeleted;

	public bool isAction;
    private Animator a;

	[Header("Stack")]
	public Text stackQtty;
	public bool stacked;
    private CodingSequenceControl codingSequenceControl;

    public Image raycastImage;

    private VFS vfs;

    /// <summary>
    /// Uses asset bundles with the language folder searched before the root when ABManager is
    /// present; otherwise it uses one language-specific local path.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        vfs = new VFS();

        if(ABManager.GetInstance() != null)
        {
			vfs.useAB = true;
			vfs.AddLocation("/" + DataManager.lang + "/");
			vfs.AddLocation("/");
        }
        else
        {
			vfs.AddLocation ("AssetBundle/Companion/Directions/" + DataManager.lang + "/");
        }

		removeBtn.onClick.AddListener(() => StartCoroutine(DeleteAction()));
        
        codingSequenceControl = gameObject.GetComponentInParent<CodingSequenceControl>();
        
        a = gameObject.GetComponent<Animator>();

        // Only the four MOVE ids get a clip, and none are loaded in debug mode; any other id
        // leaves audioClip as the base class set it.
        if(!CodingManager.instance.debugMode)
        {
            switch(id)
            {
                case "MOVE_UP":
					audioClip = vfs.Get<AudioClip> ("ahead");
                    break;

                case "MOVE_DOWN":
					audioClip = vfs.Get<AudioClip> ("behind");
                    break;

                case "MOVE_LEFT":
					audioClip = vfs.Get<AudioClip> ("left");
                    break;

                case "MOVE_RIGHT":
					audioClip = vfs.Get<AudioClip> ("right");
                    break;
            }
        }
    }

	public void ShowRemoveButton(){

		// GetComponentsInChildren includes this object, so a length above 1 means at least one
		// nested action; the last entry in the array receives the call.
		if (stacked && GetComponentsInChildren<CodingActionOption>().Length > 1) {
			CodingActionOption[] actions = GetComponentsInChildren<CodingActionOption> ();
			if (actions.Length > 1) {
				actions [actions.Length - 1].ShowRemoveButton ();
			}
		} else {
            removeBtn.gameObject.SetActive(true);
            a.SetTrigger("trembling");
        }
	}

	public void HideRemoveButton(){
		
		if (stacked && GetComponentsInChildren<CodingActionOption>().Length > 1) {
			CodingActionOption[] actions = GetComponentsInChildren<CodingActionOption> ();
			if (actions.Length > 1) {
				actions [actions.Length - 1].HideRemoveButton ();
			}
		} else {
            removeBtn.gameObject.SetActive(false);
            a.SetTrigger("reset");
        }
	}

	public void ToggleRemoveButton(){
		Debug.Log ("TOOGLE REMOVE BTN: " + gameObject.name);
		if (stacked && GetComponentsInChildren<CodingActionOption>().Length > 1) {
			CodingActionOption[] actions = GetComponentsInChildren<CodingActionOption> ();
			if (actions.Length > 1) {

				// Passes the stack's actions to the sequence control before the last one's button
				// is flipped, so the toggle reads that button's current active state.
				codingSequenceControl.HideRemoveButtonAllActions (actions);

				if (!actions [actions.Length - 1].removeBtn.gameObject.activeSelf)
					actions [actions.Length - 1].ShowRemoveButton ();
				else
					actions [actions.Length - 1].HideRemoveButton ();
			}
		} else {

			// Uses the same call as the stacked case, with only this tile in the array.
			codingSequenceControl.HideRemoveButtonAllActions (new CodingActionOption []{this});

			if (!removeBtn.gameObject.activeSelf)
				ShowRemoveButton ();
			else
				HideRemoveButton ();
		}

	}

    /// <summary>
    /// Detaches from the parent before onDeleted runs, so anything that walks the former parent's
    /// children no longer finds this tile; destruction then waits one frame.
    /// </summary>
    public IEnumerator DeleteAction()
    {
        _t.SetParent(null);
        onDeleted();
        
        yield return null;
        
        Destroy(gameObject);
    }

    public void RunAction()
    {
        overlay.SetActive(true);
	}	
        
    public void ShowRunStatusIcon(bool success)
    {
        StartCoroutine(ShowStatusIconRtn(success));
    }

    IEnumerator ShowStatusIconRtn(bool success)
    {
        overlay.SetActive(false);
        
        // The icon is shown only on a tile with no nested actions (the count of 1 is this tile
        // itself); stacked tiles just lose the overlay.
        if(GetComponentsInChildren<CodingActionOption>().Length == 1)
        {
            if(success)
            {
                runStatusSuccessIcon.SetActive(true);
                runStatusErrorIcon.SetActive(false);
            }
            else
            {
                runStatusSuccessIcon.SetActive(false);
                runStatusErrorIcon.SetActive(true);
                a.SetTrigger("trembling");
            }

            float interpolator = 0f;
            float duration = 0.25f;

            runStatus.localScale = Vector3.zero;
            runStatus.gameObject.SetActive(true);

            // Scales the icon from zero to one over 0.25 s with an ease-out curve; at 60 fps each
            // frame adds about 0.067, so it takes about 15 frames.
            while( interpolator < 1f)
            {
                interpolator += Time.deltaTime / duration;

                float t = LerpUtils.EaseOut(interpolator);
                runStatus.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t);
                yield return null;
            }
        }
    }

    public void StopAction()
    {
		overlay.SetActive(false);
        HideRunStatusIcon();
    }

    public void HideRunStatusIcon()
    {
        runStatus.gameObject.SetActive(false);
        a.SetTrigger("reset");
    }

    /// <summary>
    /// A count above 1 shows the number and stops raycastImage from catching pointer events; 1 or
    /// less hides the label and restores raycasts.
    /// </summary>
    public void Stack(int stackQtty)
	{
		if (stackQtty > 1) {
			this.stackQtty.gameObject.SetActive (true);
			this.stackQtty.text = stackQtty.ToString ();
			raycastImage.raycastTarget = false;
		} else {
			this.stackQtty.gameObject.SetActive (false);
			raycastImage.raycastTarget = true;
		}
	}        
}
