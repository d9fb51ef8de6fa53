/*
 * Makes a dog wander around a target: it picks a random point within movementArea of the target,
 * turns toward it in Update, moves toward it in FixedUpdate and picks a new point on arrival or on
 * hitting an obstacle, companion or vehicle. ChangeAnimations reschedules itself every few
 * seconds, switching to a different movement animation with its matching speed. It sometimes
 * barks, and when randomIdle or randomSleep is set it may pause for 20 to 39 seconds. FollowHelper
 * retargets the dog onto another transform with a new wander radius.
 */
using UnityEngine;
using System.Collections;

public class DogMovement : MonoBehaviour
{
    public GameobjectNode[] helpingPathNodes;
    private Rigidbody rb;
    public Transform target;
    private Vector3 targetAreaPoint;
    private Transform t;
    public bool followTarget = false;
    public Transform targetMovementPositionForDebug;
    Vector3 direction;
    Animator animatr;
    Camera cam;
    float currentSpeed;
    int animationIndex;
    public float movementArea = 1.5f;
    private static string[] movementAnimations = new string[]{"run", "sniff", "walk"};
    /// <summary>
    /// Matched to movementAnimations by index: run 2, sniff 0.5, walk 1.
    /// </summary>
    public float[] speedByAnimations = new float[]{2f, 0.5f, 1f};
    public AudioClip[] barkClips;
    private AudioSource audioSrc;
    [Header("FOR MULTIPLE TARGETS")]
    public bool randomTargets = false;
    public Transform[] targets;
    public bool randomIdle;
    public bool randomSleep;
    /// <summary>
    /// While true, speed is 0 and UpdateTargetPosition keeps the old point.
    /// </summary>
    bool randomIdleOrSleep = false;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        t = transform;
        cam = Camera.main;
        animatr = GetComponent<Animator>();
        audioSrc = GetComponent<AudioSource>();
        if (ABManager.GetInstance() != null)
            barkClips = ABManager.GetInstance().GetList<AudioClip>("sounds/characters/dog").ToArray();
        else
            barkClips = new AudioClip[]{
                Resources.Load<AudioClip>("AssetBundle/Experiences/Models/dog/Sounds/dog_1"),
                Resources.Load<AudioClip>("AssetBundle/Experiences/Models/dog/Sounds/dog_2"),
                Resources.Load<AudioClip>("AssetBundle/Experiences/Models/dog/Sounds/dog_3"),
                Resources.Load<AudioClip>("AssetBundle/Experiences/Models/dog/Sounds/dog_4"), 
                Resources.Load<AudioClip>("AssetBundle/Experiences/Models/dog/Sounds/dog_5")
            };
    }

    private void Start()
    {
       UpdateTargetPosition();
       StartCoroutine(ChangeAnimations());
    }
    
    void Update()
    {
        if (followTarget)
        {
            // Compared on x and z only, because target points always have y 1.
            if (Vector2.Distance(new Vector2(t.position.x, t.position.z), new Vector2(targetAreaPoint.x, targetAreaPoint.z)) < 0.1f)
            {
                UpdateTargetPosition();
            }

            direction = targetAreaPoint - t.position;
            direction.y = 0;
            direction = direction.normalized;
            var targetRot = Quaternion.LookRotation(direction);
            // A factor of deltaTime * 4 eases the turn over several frames instead of snapping.
            t.rotation = Quaternion.Slerp(t.rotation, targetRot, Time.deltaTime * 4f);
        }
    }

    void FixedUpdate()
    {
        if (followTarget)
        {
            // One fixedDeltaTime step per physics step, so speed follows real time whatever the frame rate.
            rb.MovePosition(t.position + direction * currentSpeed * Time.fixedDeltaTime);
        }
    }

    public void FollowTarget(Transform newTarget)
    {
        target = newTarget;
        Debug.Log("New Target: " + target.name);
        followTarget = true;
        // Setting the point to the current position makes the next Update see a distance of 0 and
        // pick a point around the new target at once.
        targetAreaPoint = t.position;
    }

    public void OnCollisionEnter(Collision collision)
    {
        ValidateCollisions(collision);
    }

    public void OnCollisionStay(Collision collision)
    {
        ValidateCollisions(collision);
    }

    private void ValidateCollisions(Collision collision)
    {
        if (collision.gameObject.CompareTag("OBSTACLE") || collision.gameObject.CompareTag("COMPANION") || collision.gameObject.CompareTag("Vehicle"))
        {
            UpdateTargetPosition();
        }
    }
    private void UpdateTargetPosition()
    {
        if (!randomIdleOrSleep)
        {
            if (randomTargets)
            {
                target = targets[Random.Range(0, targets.Length)];
            }
            // With movementArea 1.5 the point lands anywhere within 1.5 units of the target on the
            // ground plane.
            var areaPoint = Random.insideUnitCircle * movementArea;
            targetAreaPoint = new Vector3(target.position.x + areaPoint.x, 1f, target.position.z + areaPoint.y);
            // targetMovementPositionForDebug must be assigned, since it is moved on every new
            // point.
            targetMovementPositionForDebug.position = targetAreaPoint;
        }
    }

    IEnumerator ChangeAnimations()
    {
        animatr.SetTrigger("refresh");
        if (randomSleep)
        {
            animatr.SetBool("is_sleeping", false);
        }
        // If the dog is moving, values 0 to 7 out of 10 keep it moving (80%), and 8 or 9 make it
        // idle, or asleep when randomSleep is set. If it is already idle, this round ends the idle
        // state, so a pause lasts one round.
        if (randomIdle || randomSleep)
        {
            if (!randomIdleOrSleep)
            {
                randomIdleOrSleep = false;
                if (Random.Range(0, 10) < 8)
                {
                    //Keeps moving
                }
                else //Decides to Idle or sleep
                {
                    randomIdleOrSleep = true;
                    currentSpeed = 0;
                    if (randomSleep)
                    {
                        animatr.SetBool("is_sleeping", true);
                    }
                }
            }
            else
            {
                randomIdleOrSleep = false;
            }
        }
        else
        {
            randomIdleOrSleep = false;
        }

        if (!randomIdleOrSleep)
        {
            int newAnimation;
            // Redraws until the animation differs; animationIndex starts at 0, so the first choice
            // is sniff or walk.
            do
            {
                newAnimation = Random.Range(0, movementAnimations.Length);
            } while (animationIndex == newAnimation);
            animationIndex = newAnimation;
            animatr.SetTrigger(movementAnimations[animationIndex]);
            currentSpeed = speedByAnimations[animationIndex];
            // A one-in-five chance to bark each moving round.
            if (Random.Range(0,5) == 0)
            {
                //Play dog bark
                Debug.Log("Playing dog bark");
                // Picks index 0 to 4, so barkClips needs at least five entries.
                audioSrc.clip = barkClips[Random.Range(0, 5)];
                audioSrc.Play();
            }
        }

        if (randomIdleOrSleep)
        {
            // Int overloads: idle waits 20 to 39 seconds, moving waits 3 to 7.
            yield return new WaitForSeconds(Random.Range(20, 40));
        }
        else
        {
            yield return new WaitForSeconds(Random.Range(3, 8));
        }
        
        // Starts a fresh coroutine instead of looping, so each round is its own coroutine.
        StartCoroutine(ChangeAnimations());
    }
    
    public void FollowHelper(Transform helper, float movementArea)
    {
        FollowTarget(helper);
        // Assigned after FollowTarget, but the new point is only chosen on the next Update, so it
        // already uses this radius.
        this.movementArea = movementArea;
    }
}
