/*
 * Walks the object forward when the user double-clicks or double-taps, tweening it walkDistance
 * along its facing with iTween over walkTime at its starting height. A false canWalk, a pointer
 * over UI, or a collider just ahead blocks or cancels the walk. Vector3.zero serves as the "none"
 * value for both the click position and walkToPosition.
 */
using UnityEngine;

public class PetCameraWalker : MonoBehaviour
{
    public static PetCameraWalker instance;

    public LayerMask ignoredLayers;
    public float walkDistance= 2;
    public float walkTime = 3;
    public bool walkBounceEffect;

    private Vector3 walkToPosition;
    private float yPosition;
    private float clickTimeStamp;
    private readonly float doubleClickDelay= 0.2f;
    public bool canWalk;

    private void Awake()
    {
        // The static instance lets other scripts toggle canWalk; the last object to run Awake owns
        // it.
        instance = this;
    }
    void Start()
    {
        yPosition = transform.position.y;
        canWalk = true;
    }

    void Update()
    {
        if (canWalk ==false) { return; }
        if (InputUtils.IsPointerOverGameObject()) { return; }

        // The probe point is 2 units ahead at height 0.5; any collider within 0.3 of it, on any
        // layer, cancels the walk.
        var obstacleCheck = (transform.position + transform.forward * 2) ;
        obstacleCheck.y = 0.5f;
        if (Physics.CheckSphere(obstacleCheck, 0.3f))
        {
            StopWalk();
            return;
        }

        if (DoubleClick())
        {
            walkToPosition = transform.position + transform.forward * walkDistance;
            // y is pinned to the height captured in Start, so walks never climb or sink.
            walkToPosition.y = yPosition;
        }
        if (walkToPosition!=Vector3.zero)
        {
            iTween.MoveUpdate(
                gameObject, iTween.Hash(
                "position", walkToPosition, 
                "time", walkTime,
                "easetype", "linear"));
            if (walkBounceEffect) { iTween.MoveBy(gameObject, iTween.Hash("speed", 0.1f, "y", 0.05f, "easeType", "easeInOutSine", "loopType", "pingPong")); }
            // Coming within 0.5 units of the target counts as arrival and ends the tween.
            if (Vector3.Distance( transform.position , walkToPosition)<0.5f) { StopWalk(); }
        }
    }
    void StopWalk()
    {
        walkToPosition = Vector3.zero;
        iTween.Stop(gameObject);
    }
    /// <summary>
    /// A second press within doubleClickDelay (0.2 s) of the previous one counts, and every press
    /// re-arms the window. On touch platforms, any frame with a touch down counts as a press. The
    /// double click is rejected if its ray hits anything on ignoredLayers or if its screen position
    /// is exactly (0,0).
    /// </summary>
    bool DoubleClick()
    {
        var doubleClickPos = Vector3.zero;
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Time.time < clickTimeStamp)
                {
                    var t = Input.GetTouch(0);
                    doubleClickPos = t.position;
                }
                clickTimeStamp = Time.time + doubleClickDelay;
            }
        }
        else
        {            
            if (Input.GetMouseButtonDown(0))
            {
                if (Time.time < clickTimeStamp)
                {
                    doubleClickPos = Input.mousePosition;
                }
                clickTimeStamp = Time.time + doubleClickDelay;
            }
        }

        var ray = Camera.main.ScreenPointToRay(doubleClickPos);
        RaycastHit hit;
        if (doubleClickPos != Vector3.zero && Physics.Raycast(ray, out hit, Mathf.Infinity, ignoredLayers) == false)
        {
            return true;
        }
        return false;
    }
}
