/*
 * Models a wheelchair companion moved by physics, with animation and voice clips loaded through
 * VFS from an asset bundle or a Resources folder chosen by language. AddImpulse pushes it forward
 * with a force and a delayed balancing torque; after a random number of pushes it plays a tired
 * pause. Update slows positive z motion and starts FixRotation when the pitch tips past 45
 * degrees. SetKinematic, called when a helper takes the chair, stores the local pose that
 * LateUpdate re-applies each frame, and SetMovibleByPhysics releases it. Obstacle contact stops
 * the helper's movement and now and then plays a complaint clip.
 */
using System.Collections;
using UnityEngine;

public class CompanionOnWheelchair : MonoBehaviour
{
    public Vector3 wheelchairImpulse;
    public CompanionOnWheelchairAnimations initialAnimation;

    [HideInInspector]
    public Animator animatr;
    private Rigidbody rb;
    private Transform t;
    public GameobjectNode[] helpingPathNodes;
    private CapsuleCollider col;
    private RotationByVelocity[] wheels;
    
    /// <summary>
    /// Pushes allowed before a tired pause; redrawn from 3 to 7 after each pause, since the int
    /// Random.Range excludes its upper bound.
    /// </summary>
    private int impulseRepeats = 4;
    /// <summary>
    /// Pitch torque applied 0.15 s after each push by AddBalance.
    /// </summary>
    Vector3 balanceOnImpulse = new Vector3(-2.5f, 0, 0);

    AudioClip[] collisionClips;
    private AudioSource audioSrc;
    public Transform dialoguePosition;
    public Transform protection;
    VFS vfs;

    private void Start()
    {
        vfs = new VFS();
        // With an asset bundle manager, the language folder and the root are added as bundle
        // locations; otherwise a single Resources folder for the language is used.
        if (ABManager.GetInstance() != null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }
        else
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");

        rb = GetComponent<Rigidbody>();
        t = transform;
        animatr = GetComponent<Animator>();
        col = GetComponent<CapsuleCollider>();
        audioSrc = GetComponent<AudioSource>();

        // An AudioSource is required because collision clips are played through it.
        if(audioSrc == null)
        {
            audioSrc = gameObject.AddComponent<AudioSource>();
        }
        

        switch (initialAnimation)
        {
            
            case CompanionOnWheelchairAnimations.Idle:
                SetIdle();
                break;
            case CompanionOnWheelchairAnimations.Moving:
                animatr.SetBool("frustrated", false);
                animatr.SetBool("moving", true);
                break;
            case CompanionOnWheelchairAnimations.Frustrated:
                animatr.SetBool("frustrated", true);
                animatr.SetBool("moving", false);
                break;
        }
        StartCoroutine(BlinkEyes());
        wheels = GetComponentsInChildren<RotationByVelocity>();

        // Index 0 and 1 are the clips that OnCollisionEnter picks from at random.
        collisionClips = new AudioClip[]{
            vfs.Get<AudioClip>("companion_expression_take_me_carefully", true),
            vfs.Get<AudioClip>("companion_expression_ouch", true)
        };

        audioSrc.playOnAwake = false;
        audioSrc.loop = false;
        audioSrc.volume = 0.6f;

    }

    private void Update()
    {
        // Only forward z speed is damped: each frame velocity moves deltaTime / 2 of the way to
        // zero, about 0.8% per frame at 60 fps.
        if (rb.velocity.z > 0)
        {
            rb.velocity = Vector3.Lerp(rb.velocity, Vector3.zero, Time.deltaTime / 2);
        }
        // localEulerAngles.x runs from 0 to 360, so this catches a pitch between 45 and 180 or
        // between 180 and 315 (beyond -45); 50 triggers a fix, while 330 (-30) does not.
        if ((t.localEulerAngles.x > 45 && t.localEulerAngles.x < 180) || (t.localEulerAngles.x < 315 && t.localEulerAngles.x > 180))
        {
            // fixingRotation keeps a second FixRotation from starting while one runs.
            if (!fixingRotation)
            {
                StartCoroutine(FixRotation());
            }

        }
        if (helperCharacter != null)
        {
            //This is for debug
            Debug.DrawRay(t.position, t.forward);
        }

    }

    bool fixingRotation = false;
    public bool acceptHelp = false;
    [HideInInspector]
    public CharacterMovementSimple helperCharacter;
    private int currentRepeats = 0;

    private void LateUpdate()
    {
        // From SetKinematic until SetMovibleByPhysics, the local X, Z and yaw are forced back every frame after
        // physics. Only height and pitch stay free.
        if (fixedTransform)
        {
            t.localPosition = new Vector3(kinematicPos.x, t.localPosition.y, kinematicPos.z);
            t.localEulerAngles = new Vector3(t.localEulerAngles.x, kinematicRot.y, 0);
        }
    }

    public void AddImpulse()
    {
        // acceptHelp is set by SetIdle, so once the chair is idle, pushes are ignored.
        if (!acceptHelp && isActiveAndEnabled)
        {
            // Pre-increment: with impulseRepeats 4, calls 1 to 4 push, and call 5 starts the pause
            // and resets the count.
            if (++currentRepeats > impulseRepeats)
            {
                currentRepeats = 0;
                impulseRepeats = Random.Range(3, 8);
                StartCoroutine(TiredImpulsing());
            }
            else
            {
                rb.AddForce(wheelchairImpulse);
                StartCoroutine(AddBalance());
            }
        }
    }

    IEnumerator AddBalance()
    {
        yield return new WaitForSeconds(0.15f);
        rb.AddTorque(balanceOnImpulse);
    }

    IEnumerator BlinkEyes()
    {
        while (true)
        {
            // Int overload of Random.Range, so the wait is 2, 3 or 4 seconds.
            yield return new WaitForSeconds(Random.Range(2, 5));
            animatr.SetTrigger("blink_eyes");
        }
    }

    IEnumerator TiredImpulsing()
    {
        animatr.SetBool("moving", false);
        animatr.SetBool("frustrated", true);
        // Waits 5 to 9 whole seconds; afterwards only moving is turned back on.
        yield return new WaitForSeconds(Random.Range(5, 10));
        animatr.SetBool("moving", true);
    }

    /// <summary>
    /// Each frame it slerps the local rotation toward identity with a factor that reaches 1 after
    /// about 1 second. It stops early once the pitch is back between 0 and 45 or between 315 and
    /// 360.
    /// </summary>
    IEnumerator FixRotation()
    {
        Debug.Log("Fixing rotation coroutine invoked");
        fixingRotation = true;
        float interpolator = 0f;
        float duration = 1f;
        while (interpolator < 1)
        {
            if ((t.localEulerAngles.x < 45 && t.localEulerAngles.x > 0 || t.localEulerAngles.x > 315 && t.localEulerAngles.x < 360))
            {
                break; //Fix done
            }
            interpolator += Time.deltaTime / duration;
            t.localRotation = Quaternion.Slerp(t.localRotation, Quaternion.identity, interpolator);
            Debug.Log("Fixing rotation");
            yield return null;
        }
        fixingRotation = false;
    }

    public void SetIdle()
    {
        acceptHelp = true;
        animatr.SetBool("frustrated", false);
        animatr.SetBool("moving", false);
    }

    bool fixedTransform = false;
    Vector3 kinematicPos, kinematicRot;

    /// <summary>
    /// Makes the chair heavy and highly damped and stores its local pose for LateUpdate. The
    /// constraints leave only vertical movement and pitch free, matching what LateUpdate does not
    /// override. The protection object moves to the helper, and every wheel is switched to manual
    /// velocity driven by the helper.
    /// </summary>
    public void SetKinematic(CharacterMovementSimple characterMovementSimple)
    {
        fixedTransform = true;
        rb.mass = 100;
        rb.drag = 1;
        rb.angularDrag = 100;
        kinematicPos = t.localPosition;
        kinematicRot = t.localEulerAngles;
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        col.material = null;
        this.helperCharacter = characterMovementSimple;
        protection.SetParent(characterMovementSimple.transform);
        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].SetToManualVelocity(this.helperCharacter);
        }

    }

    /// <summary>
    /// Counts obstacle hits between clips; the post-increment test passes when the count is 41, so
    /// a clip plays on the 42nd hit and only if nothing is already playing.
    /// </summary>
    int collisionsWithObstacles;
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "OBSTACLE")
        {
            Debug.Log("WHEELCHAIR COLLIDED WITH OBSTACLE");
            if (helperCharacter != null)
            {
                helperCharacter.StopMovement(true);
                // The chair stays kinematic while touching the obstacle until OnCollisionExit,
                // which clears it even when there was no helper.
                rb.isKinematic = true;
            }
            if (collisionsWithObstacles++ > 40)
            {
                collisionsWithObstacles = 0;
                if (!audioSrc.isPlaying)
                {
                    audioSrc.clip = collisionClips[Random.Range(0, collisionClips.Length)];
                    audioSrc.Play();
                }
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.tag == "OBSTACLE")
        {
            Debug.Log("WHEELCHAIR STAY IN OBSTACLE");
            if (helperCharacter != null)
            {
                helperCharacter.StopMovement(true);
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "OBSTACLE")
        {
            Debug.Log("WHEELCHAIR EXITS OF OBSTACLE");
            rb.isKinematic = false;
        }
    }

    //WHEN USER STOP HELPING THIS COMPANION
    public void SetMovibleByPhysics()
    {
        fixedTransform = false;
        rb.isKinematic = false;
        helperCharacter = null;
        animatr.SetBool("moving", true);
        col.enabled = true;
        // Position and yaw are free again; only pitch and roll stay frozen.
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

    }
}
