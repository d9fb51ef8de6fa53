/*
 * Steers the companion between lanes at ±sideStepSize from keyboard or swipe input and reacts to
 * what it touches. Each frame it checks the controller's gameStatus. Outside playing it idles or
 * celebrates and ignores input. While playing it walks at an animation speed tied to the road
 * speed and eases toward the chosen lane. A note is played when touched, a LastNote also wins, and
 * an obstacle ends the game.
 */
using UnityEngine;

public class RUN_Companion : MonoBehaviour
{
    private enum SIDE
    {
        Left,
        Right
    }
    /// <summary>
    /// Starts as Left while newPos is the centre, so from the centre only a right move is accepted
    /// unless firstNoteAtPosition set a lane.
    /// </summary>
    private SIDE side;
    /// <summary>
    /// Target lane position that the companion eases toward every frame.
    /// </summary>
    private Vector3 newPos;
    private bool autoMoveFirstTime = true;
    private CompanionBehavior companionBehavior;

    // Mobile Input
    private Vector2 fingerStartPos = Vector2.zero;
    private float fingerStartTime = 0f;
    private bool isSwipe = false;
    /// <summary>
    /// A swipe counts only if it travels more than 25 pixels and ends within half a second.
    /// </summary>
    float minSwipeDist = 25f;
    float maxSwipeTime = 0.5f;

    void Awake()
    {
        companionBehavior = GetComponent<CompanionBehavior>();
    }

    private void Start()
    {
        transform.position = Vector3.zero;
    }

    void Update()
    {

        if (K5_GME_RUN.instance.gameStatus == K5_GME_RUN.GAME_STATUS.lose)
        {
            companionBehavior.SetAnimationSpeed(1);
            companionBehavior.SetIdle();
            return;
        }
        else if (K5_GME_RUN.instance.gameStatus == K5_GME_RUN.GAME_STATUS.win)
        {
            companionBehavior.SetAnimationSpeed(1);
            companionBehavior.Celebrate();
            return;
        }
        else if (K5_GME_RUN.instance.gameStatus != K5_GME_RUN.GAME_STATUS.playing)
        {
            companionBehavior.SetAnimationSpeed(1);
            companionBehavior.SetIdle();
            return;
        }

        // On the first playing frame, puts the companion in the lane that firstNoteAtPosition
        // gives.
        if (autoMoveFirstTime)
        {
            if (K5_GME_RUN.instance.firstNoteAtPosition == -1)
            {
                side = SIDE.Left;
                newPos = new Vector3(-K5_GME_RUN.instance.sideStepSize, 0, 0);
            }
            else if (K5_GME_RUN.instance.firstNoteAtPosition == 1)
            {
                side = SIDE.Right;
                newPos = new Vector3(K5_GME_RUN.instance.sideStepSize, 0, 0);
            }
            autoMoveFirstTime = false;
        }

        // The walk animation scales with road speed: speed 14 gives 7.
        companionBehavior.SetAnimationSpeed(K5_GME_RUN.instance.speed / 2);
        companionBehavior.AnimateWalk();


        // Touch input on Android and iOS only; keyboard input everywhere else, including the
        // editor.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            InputMobile();
        }
        else
        {
            InputEditor();
        }     

        // Each frame covers deltaTime × 10 of the remaining distance, about a sixth at 60 fps, so
        // a lane change eases in instead of snapping.
        transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 10);

    }

    /// <summary>
    /// Resets the spawned prefab's transform to the origin with no rotation and unit scale; Start
    /// sets the position to zero again.
    /// </summary>
    public void Init()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    #region Input

    /// <summary>
    /// Loads the headphones accessory prefab by its key and puts it on the companion's avatar.
    /// </summary>
    private void SetCompanionHeadphonesDJ()
    {
        GameObject accessory = Resources.Load<GameObject>(AccessoriesPaths.accessoriesPath["music_companion_headphones"]);
        companionBehavior.gameObject.GetComponent<AvatarProfile>().avatarAccessories.WearItem(accessory);
    }


    /// <summary>
    /// A key moves only toward the other lane, so repeated presses in one direction do nothing;
    /// each accepted move hides the drag hint.
    /// </summary>
    void InputEditor()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            if (side == SIDE.Right)
            {
                newPos = new Vector3(-K5_GME_RUN.instance.sideStepSize, 0, 0);
                side = SIDE.Left;
                K5_GME_RUN.instance.secondHandHint.HideHand();
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            if (side == SIDE.Left)
            {
                newPos = new Vector3(K5_GME_RUN.instance.sideStepSize, 0, 0);
                side = SIDE.Right;
                K5_GME_RUN.instance.secondHandHint.HideHand();
            }

        }

    }
    void InputMobile()
    {

        // Began records the start time and position, and Ended accepts the swipe if it is fast and
        // long enough. The larger axis decides: a move of (60, 20) in 0.3 s goes right, while (10,
        // 40) counts as vertical and is ignored. Canceled clears isSwipe, so that touch cannot
        // count.
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        /* this is a new touch */
                        isSwipe = true;
                        fingerStartTime = Time.time;
                        fingerStartPos = touch.position;
                        break;

                    case TouchPhase.Canceled:
                        /* The touch is being canceled */
                        isSwipe = false;
                        break;

                    case TouchPhase.Ended:

                        float gestureTime = Time.time - fingerStartTime;
                        float gestureDist = (touch.position - fingerStartPos).magnitude;

                        if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
                        {
                            Vector2 direction = touch.position - fingerStartPos;
                            Vector2 swipeType = Vector2.zero;
                            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                            {
                                swipeType = Vector2.right * Mathf.Sign(direction.x);
                            }
                            else
                            {
                                swipeType = Vector2.up * Mathf.Sign(direction.y);
                            }

                            if (swipeType.x != 0.0f)
                            {
                                if (swipeType.x > 0.0f)
                                {
                                    // MOVE RIGHT
                                    if (side == SIDE.Left)
                                    {
                                        newPos = new Vector3(K5_GME_RUN.instance.sideStepSize, 0, 0);
                                        side = SIDE.Right;
                                        K5_GME_RUN.instance.secondHandHint.HideHand();
                                    }
                                    
                                }
                                else
                                {
                                    // MOVE LEFT
                                    if (side == SIDE.Right)
                                    {
                                        newPos = new Vector3(-K5_GME_RUN.instance.sideStepSize, 0, 0);
                                        side = SIDE.Left;
                                        K5_GME_RUN.instance.secondHandHint.HideHand();
                                    }
                                }
                            }
                        }
                        break;
                }
        }
    }

    #endregion

    private void OnTriggerEnter(Collider other)
    {
        // The note is deactivated so it triggers only once, then played by its object name.
        if (other.CompareTag("Note"))
        {
            other.gameObject.SetActive(false);
            K5_GME_RUN.instance.runNotes.PlayNote(other.name);

        }
        else if (other.CompareTag("LastNote"))
        {
            // Played like a normal note, then the game is won.
            other.gameObject.SetActive(false);
            K5_GME_RUN.instance.runNotes.PlayNote(other.name);
            K5_GME_RUN.instance.GameWin();
        }
        else if (other.CompareTag("OBSTACLE"))
        {
            // Only sets the loss; the obstacle stays active and the companion switches to idle on
            // its next Update.
            K5_GME_RUN.instance.GameOver();
        }
    }
}
