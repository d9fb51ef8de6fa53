/*
 * Each frame, lifts the view container and the companion above the on-screen keyboard while it is
 * visible, and puts both back once it closes. statusMovedCanvas makes the reset run once per lift.
 * lastPositionCompanion holds the companion's position from before the lift.
 */
using UnityEngine;

public class LsuKeyboard : MonoBehaviour 
{
	private LsuManager mainScript;
    private Rect areaKeyboard;
	private bool statusMovedCanvas;
	private Vector3 lastPositionCompanion;
	private bool doneLastPosition;

	void Start()
	{
		mainScript = LsuManager.instance;
    }
	
	void Update()
	{
		if (TouchScreenKeyboard.visible)
        {
			areaKeyboard = TouchScreenKeyboard.area;
			if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the reported area is replaced by an estimate of half the screen
                // height minus a tenth, in integer pixels. For example, 2000 gives 1000 - 200 =
                // 800.
                areaKeyboard = new Rect(0f, 0f, Screen.width, Screen.height/2 - Screen.height/10);
			}
			MoveCanvasOpenKeyboard();
        }
        else
        {
			if (statusMovedCanvas)
            {
				MoveCanvasClosedKeyboard();
			}
		}
	}
	
	private void MoveCanvasOpenKeyboard()
    {
		statusMovedCanvas = true;
		if (areaKeyboard.height != 0)
        {
			// Dividing by the canvas scale turns keyboard pixels into canvas units. A zero height
			// skips the move.
			mainScript.lsuUiElements.containerView.localPosition = new Vector2(0f, areaKeyboard.height / mainScript.lsuUiElements.mainCanvas.localScale.x);
			MoveUpCompanionByKeyboard();
		}
    }
	
	void MoveUpCompanionByKeyboard()
    {
		// The position is captured only on the first lifted frame, so later frames don't overwrite
		// it with an already lifted value.
		if (!doneLastPosition)
        {
			doneLastPosition = true;
			lastPositionCompanion = mainScript.lsuCompanion.companion.transform.localPosition;
		}
		
		float yLocPos = (areaKeyboard.height + areaKeyboard.height / 10f) / mainScript.lsuUiElements.mainCanvas.localScale.x;
		// The keyboard height plus 10%, in canvas units, is divided by 52.5 for the local Y. For
		// example, 800 px at scale 1 gives 880 / 52.5 ≈ 16.8.
		yLocPos = yLocPos / 52.5f;
		mainScript.lsuCompanion.companion.transform.localPosition = new Vector3(lastPositionCompanion.x, yLocPos, lastPositionCompanion.z);
	}
	
	void MoveNormalCompanionByKeyboard()
    {
		doneLastPosition = false;
		mainScript.lsuCompanion.companion.transform.localPosition = lastPositionCompanion;
	}

	private void MoveCanvasClosedKeyboard()
    {
		if (statusMovedCanvas)
        {
			statusMovedCanvas = false;
			mainScript.lsuUiElements.containerView.localPosition = new Vector2(0f, 0f);
			MoveNormalCompanionByKeyboard();
		}
	}
}
