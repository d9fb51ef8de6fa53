/*
 * Follows the left mouse button every frame. A press arms a flag, and each held frame stores the
 * cursor position. The first held frame after a press also saves that position as the start. On
 * release the last stored position is logged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMouseMove : MonoBehaviour {
    private Vector2 mousesPos;
    private Vector2 mousesPosFirst;
    private Vector2 mousesPosLast;
    private bool    beginTrackinkPos = false;
    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            this.beginTrackinkPos = true;
            Debug.Log("<mouse> - Touching the mouse button");
        }

        if (Input.GetMouseButton(0)) {
            // GetMouseButton is also true on the press frame, so the first position is taken on
            // that same frame.
            GetMousesPosition();
        }

        if (Input.GetMouseButtonUp(0)) {
            Debug.LogWarning("<mouse> - Leave the mouse button. Lasr position: "+this.mousesPos.ToString());
        }
    }

    public void GetMousesPosition() {
        this.mousesPos =(Vector2)Input.mousePosition;

        if (this.beginTrackinkPos) {
            this.beginTrackinkPos = false;

            this.mousesPosFirst = this.mousesPos;
            Debug.LogWarning("<mouse> = First Position: " + this.mousesPosFirst.ToString());
        }
    }
}
