/*
 * Drives the player. Update moves it forward at the game speed, eases it toward the chosen lane
 * and jump height, and reads swipes or arrow keys. LateUpdate makes the camera follow and casts a
 * ray behind the player so that passed roads are handed to NewRoad. Triggers report coins,
 * obstacles and power-ups to the main script, which also holds the lanes, speed and status read
 * here. A jump sets a high target and holds it for 0.6 seconds, then lowers it until the player
 * lands.
 */
using UnityEngine;

public class KIN_VIS_Runner_Player : MonoBehaviour
{
    public Challenge_KIN_VIS_Runner_Pets_1 mainScript;

    private Animator m_animator;

    /// <summary>
    /// Index into the main script's xPositions; it starts at 1, the middle of the three lanes.
    /// </summary>
    private int xPositionIndex = 1;
    /// <summary>
    /// Height targeted during a jump; 0.1 is the ground height used throughout.
    /// </summary>
    private float yPositionMax = 0.8f;
    private float yActualPos = 0.1f;
    private bool grounded = true;
    /// <summary>
    /// Step per frame for MoveTowards. Lane changes set it to 0.05, rising sets it to 0.025 and
    /// falling back sets it to 0.02; while grounded it keeps whatever was set last.
    /// </summary>
    public float maxDistanceDelta;
    private float xActualPos;

    //Swipe related
    private Vector2 fingerStartPos = Vector2.zero;
    private float fingerStartTime;
    private float minSwipeDist = 25f;
    private float maxSwipeTime = 0.5f;
    private bool isSwipe;
    
    /// <summary>
    /// Time until which the player stays at jump height before descending.
    /// </summary>
    private float momentumTime;
    
    private void Awake()
    {
        mainScript = Challenge_KIN_VIS_Runner_Pets_1.instance;
        m_animator = GetComponent<Animator>();
    }

    private void LateUpdate()
    {
        if (mainScript == null)
        {
            return;
        }

        if (mainScript.cameraTransform == null)
        {
            return;
        }
        
        // The camera follows a ground-level point under the player, plus cameraOffset.
        var targetPosition = this.transform.position;
        targetPosition.y = 0;
        var finalOffset = targetPosition + mainScript.cameraOffset;

        // x and y close cameraSmoothSpeed of the gap each frame; with 0.125, a 0.8 lane change
        // moves the camera 0.1 on the first frame. z is set outright so the camera never trails
        // the forward motion.
        var pos = Vector3.Lerp(mainScript.cameraTransform.position, finalOffset, mainScript.cameraSmoothSpeed);

        var posSmooth = new Vector3(pos.x, pos.y, finalOffset.z);
        mainScript.cameraTransform.position = posSmooth;

        if (mainScript.lookAt)
        {
            mainScript.cameraTransform.LookAt(this.transform.position + mainScript.lookAtOffset);
        }

        //ROAD CHECK
        Vector3 from = new Vector3(0, 2, this.transform.position.z - 5), direction = Vector3.down;

        // The ray starts 5 units behind the player, so a road is handed over only once the player
        // is past it. The hit collider's parent must carry the road component.
        RaycastHit hit;
        if (Physics.Raycast(from, direction, out hit, Mathf.Infinity,mainScript.layerMaskRoad))
        {
            Debug.DrawRay(@from, direction * hit.distance, Color.yellow);
            mainScript.NewRoad(hit.transform.parent.GetComponent<KIN_VIS_Runner_Road>());
        }
        else
        {
            Debug.DrawRay(@from, direction * 1000, Color.white);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (mainScript.gameStatus == Challenge_KIN_VIS_Runner_Pets_1.gamestatus.Playing)
        {
            m_animator.SetFloat("speed", mainScript.gameSpeed);
            m_animator.SetBool("grounded", grounded);
            // gameSpeed divided by half of itself is 2 for any nonzero speed, so this always sets
            // the animator speed to 2.1.
            m_animator.speed = (mainScript.gameSpeed / (mainScript.gameSpeed / 2)) + 0.1f;

            var vect = new Vector3(xActualPos, yActualPos, transform.position.z);
            // Only x and y move here, by at most maxDistanceDelta per frame. The z step that
            // follows scales with gameSpeed and frame time.
            transform.position = Vector3.MoveTowards(transform.position, vect, maxDistanceDelta);

            transform.position += new Vector3(0, 0, mainScript.gameSpeed) * Time.deltaTime;
            
            // The exact comparisons work because MoveTowards returns the target itself once it is
            // within one step. Rising from 0.1 to 0.8 at 0.025 takes 28 frames. After momentumTime
            // the target drops to 0.1, and the fall at 0.02 takes 35 frames before the player
            // counts as grounded.
            if (!grounded)
            {
                if (transform.position.y == yPositionMax)
                {
                    if (momentumTime < Time.time)
                    {
                        maxDistanceDelta = 0.02f;
                        yActualPos = 0.1f;
                    }
                }
                else
                {
                    maxDistanceDelta = 0.025f;
                }

                if (transform.position.y == 0.1f)
                {
                    m_animator.SetBool("jumping", false);
                    grounded = true;
                }
            }

            
            // Touch input is read only on iOS and Android builds; every other platform, including
            // the editor, uses the arrow keys.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.Android)
            {
                if (Input.touchCount > 0)
                {
                    foreach (Touch touch in Input.touches)
                    {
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

                            // A swipe counts if it ends within 0.5 seconds and travels more than
                            // 25 pixels. The larger axis decides the direction, so a drag of (40,
                            // -10) goes right and a downward swipe does nothing.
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

                                    if (swipeType.x != 0)
                                    {
                                        if (swipeType.x > 0)
                                        {
                                            GoRight();
                                        }
                                        else
                                        {
                                            GoLeft();
                                        }
                                    }

                                    // Like the Up key, a swipe jump is checked against
                                    // grounded, so it cannot restart a jump in mid-air.
                                    if (swipeType.y != 0 && swipeType.y > 0 && grounded)
                                    {
                                        Jump();
                                    }
                                }

                                break;
                        }
                    }
                }
            }
            else
            {
                // Left wins over right in the same frame. Up is checked separately, so a lane
                // change and a jump can start together.
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    GoLeft();
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    GoRight();
                }

                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    if (grounded)
                    {
                        Jump();
                    }
                }
            }

            // The lane is copied after this frame's move, so sideways motion starts on the next
            // frame.
            xActualPos = mainScript.xPositions[xPositionIndex];

            if (grounded)
            {
                mainScript.PlayRunningSound();
            }
        }
        else if(mainScript.gameStatus == Challenge_KIN_VIS_Runner_Pets_1.gamestatus.GameOver)
        {
            // After a crash the animation is stopped, the jump state is cleared, and the player is
            // set back on the ground at its current x and z.
            m_animator.SetFloat("speed", 0);
            m_animator.SetBool("grounded", true);
            m_animator.SetBool("jumping", false);
            m_animator.SetBool("alive", false);
            m_animator.speed = 1;

            momentumTime = 0;
            yActualPos = 0.1f;
            grounded = true;
            
            transform.position = new Vector3(transform.position.x,0.1f,transform.position.z);
        }
        else if(mainScript.gameStatus == Challenge_KIN_VIS_Runner_Pets_1.gamestatus.Init)
        {
            m_animator.SetBool("alive", true);
        }
    }

    /// <summary>
    /// Moves one lane left unless already at index 0. It also sets the height target to the ground,
    /// so a lane change during a jump brings the player down early.
    /// </summary>
    void GoLeft()
    {
        if (xPositionIndex > 0)
        {
            mainScript.PlayMoveSound();
            yActualPos = 0.1f;
            maxDistanceDelta = 0.05f;
            xPositionIndex--;
        }
    }

    /// <summary>
    /// Mirrors GoLeft, stopping at the last index of xPositions.
    /// </summary>
    void GoRight()
    {
        if (xPositionIndex < mainScript.xPositions.Length - 1)
        {
            mainScript.PlayMoveSound();
            yActualPos = 0.1f;
            maxDistanceDelta = 0.05f;
            xPositionIndex++;
        }
    }

    /// <summary>
    /// Both callers invoke this only while grounded. The 0.8 target is held until momentumTime, 0.6
    /// seconds later, before Update starts the fall.
    /// </summary>
    void Jump()
    {
        mainScript.PlayJumpSound();
        
        momentumTime = Time.time + 0.6f;
        grounded = false;
        yActualPos = yPositionMax;
        m_animator.SetBool("jumping", true);
    }

    /// <summary>
    /// HIT objects are hidden and counted as coins. OBSTACLE ends the run with the crash effects
    /// unless a power-up is active, in which case it is passed through. DynamicObject is always
    /// hidden, but it does not restart a power-up that is already active.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "HIT":
                other.gameObject.SetActive(false);
                mainScript.AddCoin();
                break;
            case "OBSTACLE":
                if (mainScript.powerUpActive) return;
                mainScript.PlayCrashSound();
                mainScript.gameStatus = Challenge_KIN_VIS_Runner_Pets_1.gamestatus.GameOver;
                break;
            case "DynamicObject":
                other.gameObject.SetActive(false);
                if (mainScript.powerUpActive) return;
                mainScript.ActivatePower();
                break;
        }
    }
}
