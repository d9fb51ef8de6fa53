/*
 * Turns a tap or left click into a world action, polled every frame once onboarding is complete
 * and input is enabled. The screen point is raycast through the companion's camera against
 * touchable layers and ignored over UI. The hit tile's tag then decides between notifying the
 * tile, walking the agent there, or showing the active hint. Quick successive taps raise the
 * agent's speed and play the run animation, while a slow tap restores normal speed.
 */
using UnityEngine;

public class CompanionWorldInput : MonoBehaviour
{
    public enum TOUCH_SURFACE
    {
        DEFAULT,
        WATER
    }

    public LayerMask touchableMasks;
    public LayerMask uiLayerMask;
    public ParticleSystem groundIconIndicator;

    [HideInInspector]
    public TOUCH_SURFACE touchSurface;
    [HideInInspector]
    public bool touched;
    [HideInInspector]
    public Vector3 touchPosition;
    [HideInInspector]
    public Vector3 touchPositionWater;

    private bool inputDisabled;

    private int tripleTouch;
    private float touchTime;

    void Start()
    {

    }

    void Update()
    {
        GetUserWorldTouch();
    }

    void GetUserWorldTouch()
    {
        if (inputDisabled)
        {
            return;
        }

        /* CHECK IF ONBOARDING CAN SKIP */
        if (DataManager.ONBOARDING_COMPLETED_APP == 0)
        {
            return;
        }

        // This reset comes after the two early returns, so while input is disabled or onboarding
        // is pending, touched keeps its last value.
        touched = false;

        Vector3 inputPosition = Vector3.zero;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // Only a single-finger touch in its Began phase counts; multi-finger touches are
            // ignored.
            if (Input.touchCount == 1)
            {
                Touch t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Began)
                {
                    touched = true;
                    inputPosition = (Vector3)t.position;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                touched = true;
                inputPosition = Input.mousePosition;
            }
        }

        if (touched)
        {


            RaycastHit hit;
            // Hits are limited to touchableMasks and discarded when the pointer is over UI;
            // touchPosition and touchTime change only on an accepted hit.
            if (Physics.Raycast(CompanionWorldCore.instance.GetCamera().ScreenPointToRay(inputPosition), out hit, Mathf.Infinity, touchableMasks)
                && !InputUtils.IsPointerOverGameObject())
            {
                touchPosition = hit.point;

                // We add clicked check touch points TILES
                switch (hit.transform.tag)
                {
                    // Water tiles react but the companion does not move, and the tap streak
                    // restarts.
                    case "TileWater":
                        hit.transform.SendMessage("Interaction", SendMessageOptions.DontRequireReceiver);
                        touchPositionWater = hit.point;
                        tripleTouch = 0;
                        break;

                    case "TileWaterPool":
                        // Trigger events on WaterPool
                        hit.transform.SendMessage("Interaction", SendMessageOptions.DontRequireReceiver);
                        touchPositionWater = hit.point;

                        MoveAgentByTouch(hit);
                        break;

                    case "HintBaloon":
                        // We are CLICKING on the UI, don't move the companion in response
                        if (HintSystemManager.instance.activeHint)
                        {
                            HintSystemManager.instance.ShowHintLocation();
                        }
                        break;

                    default:
                        MoveAgentByTouch(hit);
                        break;
                }

                // Taps at 10.0, 10.2 and 10.4 give tripleTouch 0, 1 and 2, so the third quick tap
                // sets speed 2 and runs. A fourth quick tap makes it 3 without retriggering, and
                // any tap more than 0.3 s after the previous one sets speed 1 and resets the
                // count.
                if (touchTime + 0.3f > Time.time)
                {
                    tripleTouch++;
                    if (tripleTouch == 2)
                    {
                        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentSpeed(2.0f);

                        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("run");
                    }
                }
                else
                {
                    // Normalize Agent speed.
                    CompanionWorldCore.instance.m_companionWorldAgent.SetAgentSpeed(1.0f);
                    tripleTouch = 0;
                }

                touchTime = Time.time;
            }
            else
            {
                Debug.LogWarning("<companion> - Touch OK but no Raycast to be used.");
            }
        }
    }

    /// <summary>
    /// Restarts the indicator particle facing along the hit normal and pushed 0.15 along it, so it
    /// sits just off the surface.
    /// </summary>
    private void ShowGroundIndicator(RaycastHit raycast)
    {
        if (inputDisabled)
        {
            return;
        }

        groundIconIndicator.Stop();

        groundIconIndicator.transform.localPosition = raycast.point;
        groundIconIndicator.transform.localRotation = Quaternion.LookRotation(raycast.normal, Vector3.up);
        groundIconIndicator.transform.localPosition += groundIconIndicator.transform.forward * 0.15f;
        groundIconIndicator.Play();
    }

    /// <summary>
    /// The indicator is shown even when ignoreUserInput or UI stops the move.
    /// </summary>
    private void MoveAgentByTouch(RaycastHit raycast)
    {
        Debug.Log("MoveAgentByTouch");
        ShowGroundIndicator(raycast);

        CompanionWorldAgent agent = CompanionWorldCore.instance.m_companionWorldAgent;

        if (!agent.ignoreUserInput && !InputUtils.IsPointerOverGameObject())
        {
            switch (agent.agentFloor)
            {
                case CompanionWorldAgent.AGENT_FLOOR.Land:
                    agent.MoveAgent(raycast.point);
                    break;
                case CompanionWorldAgent.AGENT_FLOOR.Boat:
                    // Distance is taken in full 3D, and from the boat a close tap just
                    // switches the agent back to land without walking.
                    if (Vector3.Distance(transform.position, raycast.point) < 2.0f)
                    {
                        agent.SetAgentFloor(CompanionWorldAgent.AGENT_FLOOR.Land);
                    }
                    else
                    {
                        Debug.Log("MoveAgentByTouch() Boat: Player is too far of the shore.");
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Nothing in this class clears the flag, so input stays off for the component's lifetime.
    /// </summary>
    public void DisableInput()
    {
        inputDisabled = true;
    }
}
