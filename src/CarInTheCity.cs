/*
 * Drives one car along a chain of corner objects it is parented to, moving its rigidbody forward
 * each physics step at a speed that coroutines ease toward a target. The public trigger handlers
 * choose that target: they stop the car for a companion or pet, make it follow a car ahead,
 * subscribe it to a traffic lightpost whose change events re-check whether it may move, apply
 * speed caps, and start the turn toward the next corner. The other methods rely on the rigidbody,
 * wheels and audio source that Start sets up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class CarInTheCity : MonoBehaviour
{
    Rigidbody rb;
    [HideInInspector]
    public Transform transform;
    /// <summary>
    /// Top speed set in the inspector. maxSpeed is the current cap, lowered by reductors and
    /// restored by accelerators, and currentSpeed is the eased value actually driven.
    /// </summary>
    public float speed = 15;
    float currentSpeed;
    float maxSpeed;
    Transform[] wheels;
    Vector3 wheelRotation;
    /// <summary>
    /// World x-axis torque applied when braking hard, scaled by how fast the car is going.
    /// </summary>
    Vector3 BREAK_IMPULSE = new Vector3(100000, 0, 0);
    public TileTrafficLightpost trafficLightpost;
    UnityAction trafficLightpostChangeEvent;
    CarTrafficSpeedControl lastTrafficSpeedControl;
    /// <summary>
    /// Car this one is following. While it is set, FixedUpdate copies the leader's speed instead of
    /// Move ramping to maxSpeed.
    /// </summary>
    CarInTheCity behindOtherCar;

    public Action actionOnMove;
    public Action actionOnDestroy;

    AudioClip engineSound;
    AudioClip breakSound;
    AudioSource audioSource;

    /// <summary>
    /// False after Stop and true after Move. A follower reads it to decide whether to copy the
    /// leader's speed or use zero.
    /// </summary>
    bool moving = true;

    /// <summary>
    /// False while CornerRotation turns the car. This suspends the heading and lane-centering
    /// corrections in FixedUpdate and LateUpdate.
    /// </summary>
    bool straight = true;

    bool stoppedByCitizen;
    bool stoppedByPet;

    public Action onDestroyEvent;


    /// <summary>
    /// Set by an AVOID trigger. It lets ValidateIfMove move the car whatever the lightpost reports,
    /// until a new lightpost is taken.
    /// </summary>
    bool overAvoidArea;

    /// <summary>
    /// Instance ID of the last applied speed control, so a control met again in a row is not
    /// applied twice.
    /// </summary>
    int speedControlId;

    IEnumerator Start()
    {
        rb = GetComponent<Rigidbody>();
        if(!rb)
        {
            // These defaults are used only when the prefab has no Rigidbody: a heavy mass and
            // speculative continuous collision.
            rb = gameObject.AddComponent<Rigidbody>();
            rb.mass = 1000;
            rb.angularDrag = 10f;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
        }

        transform = GetComponent<Transform>();
        // Instantiate appends "(Clone)" to the name, and the child paths below start with the
        // prefab's own name, so the suffix is stripped first.
        string prefabName = gameObject.name.Replace("(Clone)", "");
        currentSpeed = speed;
        maxSpeed = speed;

        wheels = new Transform[]
        {
            transform.Find(prefabName+"/car_wheels/car_wheel_1"),
            transform.Find(prefabName+"/car_wheels/car_wheel_2"),
            transform.Find(prefabName+"/car_wheels/car_wheel_3"),
            transform.Find(prefabName+"/car_wheels/car_wheel_4")
        };
        // Degrees per second of wheel spin at full speed. With speed 15 this is 5400, which
        // FixedUpdate scales by currentSpeed/speed.
        wheelRotation = new Vector3(360 * speed, 0, 0);

        //Tags
        transform.Find(prefabName + "/car_chasis").tag = "Vehicle";

        //Sounds
        engineSound = Resources.Load<AudioClip>("Sounds/Effects/vehicle_engine_1");
        breakSound = Resources.Load<AudioClip>("Sounds/Effects/vehicle_break_1");
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = engineSound;
        audioSource.spatialBlend = 1;
        audioSource.maxDistance = 750;
        audioSource.Play();

        // Kept in a field so the same delegate is added in SetLightpost and removed on
        // invalidation and in OnDestroy.
        trafficLightpostChangeEvent = TrafficLightListener;

        // Hands this car to the child trigger components.
        GetComponentInChildren<CarLargeDistanceTrigger>().carScr = this;
        GetComponentInChildren<CarShortDistanceTrigger>().carScr = this;

        // Physics acts on the car for its first second. After that the rigidbody turns kinematic
        // and only MovePosition and MoveRotation move it.
        yield return new WaitForSeconds(1);
        rb.isKinematic = true;
    }

    private void FixedUpdate()
    {
        // Distance bands: beyond 5 units the follow link is dropped and the car re-checks whether
        // to move, and under 3.5 it takes the leader's speed. Between the two, currentSpeed is
        // left as it is.
        if (behindOtherCar && Vector3.Distance(transform.position, behindOtherCar.transform.position) > 5)
        {
            behindOtherCar.actionOnMove = null;
            behindOtherCar = null;
            ValidateIfMove();
        }
        else if (behindOtherCar && !stoppedByCitizen && !stoppedByPet && Vector3.Distance(transform.position, behindOtherCar.transform.position) < 3.5f)
        {
            // A stopped leader gives 0 even if its own currentSpeed is still easing down.
            currentSpeed = behindOtherCar.moving ? behindOtherCar.currentSpeed : 0;
        }

        if (Mathf.Abs(currentSpeed) > 0)
        {
            for (int count = 0; count < 4; count++)
            {
                // Example: at full speed with a 0.02 s step, each wheel turns 5400 × 0.02 = 108
                // degrees.
                wheels[count].Rotate(wheelRotation * Time.deltaTime * currentSpeed / speed);
            }

            rb.MovePosition(rb.position + transform.forward * currentSpeed * Time.fixedDeltaTime);

            if (straight)
            {
                // Eases the heading back toward the parent corner's rotation by a fraction of
                // about 4 × step each time, so the car realigns after a turn.
                Quaternion newRotation = Quaternion.Slerp(rb.rotation, transform.parent.rotation, Time.deltaTime * 4);
                rb.MoveRotation(newRotation);
            }

        }
        // Reads the x component of the rotation quaternion, not an angle. A value of 0.125 matches
        // a tilt of about 14 degrees about x, and past it the spin is cancelled.
        if (Mathf.Abs(transform.rotation.x) > .125f)
        {
            rb.angularVelocity = Vector3.zero;

        }
    }

    Vector3 pos;
    private void LateUpdate()
    {
        if (straight)
        {
            pos = transform.localPosition;
            // Pulls the car toward the parent's local x of 0 by a deltaTime fraction each frame.
            // For example, x = 1 at a 0.02 s frame becomes 0.98.
            pos.x = Mathf.Lerp(transform.localPosition.x, 0, Time.deltaTime);
            transform.localPosition = pos;
        }
    }

    void SetLightpost(TileTrafficLightpost lightpost)
    {
        trafficLightpost = lightpost;
        // From here on, TrafficLightListener runs on every change of this lightpost.
        trafficLightpost.lightsChangeEvent.AddListener(trafficLightpostChangeEvent);
    }

    void TrafficLightListener()
    {
        // Only a change that makes IsGreen false re-checks moving. A change that makes it true
        // leaves the car as it is.
        if (trafficLightpost != null && !trafficLightpost.IsGreen())
        {
            ValidateIfMove();
        }
    }

    void ValidateIfMove()
    {
        // The car moves only when neither a companion nor a pet stops it and, in addition, there
        // is no lightpost, IsGreen is false, or the car is over an avoid area.
        if (!stoppedByCitizen && !stoppedByPet && (trafficLightpost == null || !trafficLightpost.IsGreen() || overAvoidArea))
            Move();
    }

    void Move()
    {
        moving = true;
        // A follower gets its speed from FixedUpdate instead, so no ramp is started.
        if (behindOtherCar == null)
        {
            SetSpeed(maxSpeed, 1);
        }
    }

    void Stop()
    {
        moving = false;
        // Ramps the speed to zero over 0.2 s.
        SetSpeed(0, .2f);
    }

    public void HandleShortDistanceTriggerEnter(Collider other)
    {
        // An avoid area lets the car move and keeps it ignoring the lightpost state.
        if (other.gameObject.CompareTag("AVOID") && !stoppedByCitizen && !stoppedByPet)
        {
            Move();
            overAvoidArea = true;
        }
        if (other.gameObject.CompareTag("StreetLightpostValidator"))
        {
            TrafficLightpostStopTrigger tlpt = other.gameObject.GetComponent<TrafficLightpostStopTrigger>();

            // Takes the lightpost only when it is new for this car and its validator is on the
            // route of the corner the car is parented to.
            if (!Equals(trafficLightpost, tlpt.trafficLightPost) && transform.parent.GetComponent<CarTrafficCornerController>().routeLightpostValidator.Contains(other.gameObject))
            {
                overAvoidArea = false;
                SetLightpost(tlpt.trafficLightPost);
                if (trafficLightpost.IsGreen())
                {
                    Stop();
                }
            }
        }

        if (other.CompareTag("StreetCorner"))
        {
            CarTrafficCornerController cs = other.GetComponent<CarTrafficCornerController>();

            // Turns at the parent corner or at any corner on its route, and never starts a second
            // turn while one is running.
            if (Equals(transform.parent, cs.transform) || transform.parent.GetComponent<CarTrafficCornerController>().routeCorners.Contains(cs))
            {
                if (!handlingCornerRotation)
                {
                    StartCoroutine(CornerRotation(cs));
                }
            }
        }

        if (other.CompareTag("StreetSpeedControl") )
        {
            lastTrafficSpeedControl = other.GetComponent<CarTrafficSpeedControl>();

            // Applies only controls listed on the parent corner, and not the one just applied.
            if (transform.parent.GetComponent<CarTrafficCornerController>().speedControls.Contains(lastTrafficSpeedControl) && !Equals(lastTrafficSpeedControl.GetInstanceID(), speedControlId))
            {
                speedControlId = lastTrafficSpeedControl.GetInstanceID();
                switch (lastTrafficSpeedControl.type)
                {
                    case TrafficSpeedControl.REDUCTOR:
                        maxSpeed = lastTrafficSpeedControl.maxSpeed;
                        // The cap always drops. The speed itself eases down over 0.5 s only while
                        // the car is moving, so a stopped car resumes at the new cap.
                        if (moving) SetSpeed(lastTrafficSpeedControl.maxSpeed, .5f);
                        break;

                    case TrafficSpeedControl.ACCELERATOR:
                        maxSpeed = speed;
                        // Restores the full cap and eases to speed over 4 s.
                        SetSpeed(speed, 4);
                        break;
                }
            }
        }

        if (other.CompareTag("StreetLightpostInvalidator"))
        {
            // Drops the lightpost only when this invalidator is on the route, then re-checks,
            // since having no lightpost allows moving.
            if (trafficLightpost != null && transform.parent.GetComponent<CarTrafficCornerController>().routeLightpostInvalidator.Contains(other.gameObject))
            {
                trafficLightpost.lightsChangeEvent.RemoveListener(trafficLightpostChangeEvent);
                trafficLightpost = null;
                ValidateIfMove();
            }
        }

    }

    public void HandleLargeDistanceTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("COMPANION"))
        {
            Debug.Log("Collision with Companion");
            if (moving)
            {
                // Example: at half speed the torque is 50000 on x. The last factor flips the sign
                // when speed is negative.
                rb.AddTorque(BREAK_IMPULSE * (currentSpeed / speed) * (speed > 0 ? 1 : -1));

                if (AudioManager.instance != null)
                {
                    AudioManager.instance.PlayClip(breakSound);
                }
                else
                {
                    audioSource.PlayOneShot(breakSound);
                }
                
            }
            // Stop runs even if the car was already standing. The flag then blocks ValidateIfMove
            // and following until the exit handler clears it.
            Stop();
            stoppedByCitizen = true;
        }
        else if (other.gameObject.CompareTag("PetObject"))
        {
            if (moving)
            {
                rb.AddTorque(BREAK_IMPULSE * (currentSpeed / speed) * (speed > 0 ? 1 : -1));


                if (AudioManager.instance != null)
                {
                    AudioManager.instance.PlayClip(breakSound);
                }
                else
                {
                    audioSource.PlayOneShot(breakSound);
                }
            }
            Stop();
            stoppedByPet = true;
        }
        else if (other.gameObject.CompareTag("Vehicle" ) && !stoppedByCitizen && !stoppedByPet )
        {
            CarInTheCity tmp = other.attachedRigidbody.GetComponent<CarInTheCity>();
            if (tmp != null)
            {
                // Follows only a car on the same corner or on the next corner. The lambda makes
                // the leader's actionOnMove re-check this car.
                if (Equals(tmp.transform.parent, transform.parent) || Equals(tmp.transform.parent, transform.parent.GetComponent<CarTrafficCornerController>().nextCorner.transform))
                {
                    behindOtherCar = tmp;
                    behindOtherCar.actionOnMove = () => {
                        ValidateIfMove();
                    };
                }
            }
        }
    }

    public void HandleLargeDistanceTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("COMPANION"))
        {
            if (behindOtherCar != null)
            {
                // Leaving a companion or pet drops any follow link and clears the leader's
                // callback before re-checking.
                behindOtherCar.actionOnMove = null;
                behindOtherCar = null;
            }
            stoppedByCitizen = false;
            ValidateIfMove();
        }
        else if (other.gameObject.CompareTag("PetObject"))
        {
            if (behindOtherCar != null)
            {
                behindOtherCar.actionOnMove = null;
                behindOtherCar = null;
            }
            stoppedByPet = false;
            ValidateIfMove();
        }
    }

    IEnumerator speedControl;

    void SetSpeed(float speedValue, float duration)
    {
        // Only one ramp runs at a time, because a new call cancels the one in progress.
        if (speedControl != null)
            StopCoroutine(speedControl);

        speedControl = SetSpeedRoutine(speedValue, duration);
        StartCoroutine(speedControl);
    }

    IEnumerator SetSpeedRoutine(float speedValue, float duration)
    {
        float interpolator = 0f;
        float lastSpeed = currentSpeed;
        while (interpolator < 1)
        {
            // Advances by fixedDeltaTime/duration each frame, starting from the speed at the time
            // of the call. For example, duration 0.2 with a 0.02 step finishes in 10 frames.
            interpolator += Time.fixedDeltaTime / duration;
            var t = LerpUtils.EaseOut(interpolator);
            currentSpeed = Mathf.Lerp(lastSpeed, speedValue, t);
            yield return null;
        }
    }

    bool handlingCornerRotation;
    IEnumerator CornerRotation(CarTrafficCornerController pointA)
    {
        if (pointA.nextCorner != null)
        {
            straight = false;
            handlingCornerRotation = true;
            CarTrafficCornerController pointB = pointA.nextCorner;
            // Reparenting to the next corner makes its local x the lateral distance still to
            // cross.
            transform.SetParent(pointB.transform);
            float crossingXDistance = transform.localPosition.x;

            while (Mathf.Abs(transform.localPosition.x) > .2f)
            {
                // t grows from 0 to 1 as local x shrinks. For example, starting at x = 6, x = 3
                // gives t = 0.5, halfway between the two corners' rotations. The loop ends once
                // |x| is within 0.2.
                float t = 1 - (transform.localPosition.x / crossingXDistance);
                Quaternion newRotation = Quaternion.Slerp(pointA.transform.rotation, pointB.transform.rotation, t);

                rb.MoveRotation(newRotation);

                yield return new WaitForFixedUpdate();
            }
            handlingCornerRotation = false;
            straight = true;
        }
    }

    private void OnDestroy()
    {
        // Notifies actionOnDestroy, unsubscribes from any lightpost, then raises onDestroyEvent.
        if (actionOnDestroy != null)
        {
            actionOnDestroy();
        }

        if (trafficLightpost != null)
            trafficLightpost.lightsChangeEvent.RemoveListener(trafficLightpostChangeEvent);

        if(onDestroyEvent != null)
            onDestroyEvent.Invoke();
    }

}
