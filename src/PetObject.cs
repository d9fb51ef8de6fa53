/*
 * Runs a pet's behaviour as a per-frame state machine in Update. Each frame it reads the current
 * pet's sleep and play values from ChildrenManager, decides whether to nap, toggles the heart
 * hint, and every idleWaitTime seconds picks a random action. FollowItem and LookDragItem hand it
 * items to chase, which it may carry back to the camera. Movement goes through MoveTo, which only
 * advances while the Animator plays a walk or run clip, and AnimationHandler maps a state plus the
 * object's name to triggers and sounds. Vector3.zero in targetWalk and null in petObjectItemChase
 * mean no target.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PetObject : MonoBehaviour
{
    public Transform mouthPoint;
    public Transform neckPoint;
    public Transform headPoint;
    public PetEye petEye;
    public Color eyeLidColor;

    /// <summary>
    /// Public for other scripts but hidden in the Inspector; preview mode switches it to kinematic.
    /// </summary>
    [HideInInspector]
    public Rigidbody rb;
    Animator am;
    AudioSource au;

    /// <summary>
    /// The item being chased or carried. It is cleared when the chase ends, by StopAllMovements, or
    /// when the pet leaves the play area.
    /// </summary>
    PetObjectItem petObjectItemChase;
    PetObjectItem petObjectItemLook;
    /// <summary>
    /// These hold Time.timeSinceLevelLoad deadlines: the next random action, the start of a chase,
    /// and the earliest voluntary nap.
    /// </summary>
    float waitTimeBeforeAI;
    float waitTimeBeforeChaseItem;
    float waitTimeBeforeSleep;

    public float scaleModifierForCostumes = 0.1f;
    public GameObject clothes;
    /// <summary>
    /// In seconds: a random action every 5, a 1 s pause before chasing, and 30 s before a voluntary
    /// nap.
    /// </summary>
    private float idleWaitTime = 5, chaseWaitTime = 1, sleepWaitTime = 30;
    /// <summary>
    /// Refreshed from the current pet every Update; Action reads sleepAmount to decide on resting.
    /// </summary>
    private float sleepAmount = 100, playAmount = 100;

    private bool isSleeping, wasWalkingToSleep;
    /// <summary>
    /// Seconds accumulated while asleep; every 10 grants 1 energy.
    /// </summary>
    private float sleepTimeAmount;
    Vector3 targetWalk = Vector3.zero;
    /// <summary>
    /// The last state passed to AnimationHandler, used to skip repeats of run, stare_drag and
    /// sleep.
    /// </summary>
    string lastAnimation = "";
    private bool isReturningItem;

    public bool inPreviewMode;
    float smoothLookTimeStamp;
    /// <summary>
    /// Saved by EnablePreviewMode and restored by DisablePreviewMode.
    /// </summary>
    Transform prevParent;
    Vector3 prevPosition;
    /// <summary>
    /// Counts clicks on the pet; the sixth click triggers a reaction and resets the count.
    /// </summary>
    int petTouchCount = 0;
    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        am = GetComponent<Animator>();
        au = GetComponent<AudioSource>();

        petEye.Init(eyeLidColor);
        SetWaitTimeAI();
    }
    void Start()
    {
        // No voluntary nap is allowed in the first 30 s after the level loads.
        waitTimeBeforeSleep = Time.timeSinceLevelLoad + sleepWaitTime;
    }
    void Update()
    {
        // The pet stays inert in the MenuHouses scene.
        if (SceneManager.GetActiveScene().name== ViewManager.SCENE.MenuHouses.ToString()) { return; }
        if (inPreviewMode)
        {
            // Preview holds a fixed 150° yaw and skips all behaviour below.
            transform.localRotation = Quaternion.Euler(0, 150, 0);
            return;
        }
        if (transform.position.y<-10)
        {
            // A pet that falls below y -10 is put back at height 10 over the same x and z.
            transform.position = new Vector3(transform.position.x,10,transform.position.z);
        }

        sleepAmount = ChildrenManager.instance.currentOpenPet.sleep;
        playAmount = ChildrenManager.instance.currentOpenPet.play;
        // Below minSleepRequired the pet naps. Above 10 sleep, it naps only once
        // waitTimeBeforeSleep has passed and gains nothing on waking. At 10 or less it naps at
        // once, and the coroutine adds 2 when it ends; for example, at sleep 8 the pet lies down
        // immediately.
        if (sleepAmount < PetsManager.instance.minSleepRequired)
        {
            if (isSleeping == false)
            {
                if (sleepAmount > 10)
                {
                    if (Time.timeSinceLevelLoad > waitTimeBeforeSleep)
                    {
                        isSleeping = true;
                        StopAllMovements("sleep");
                        // Stopping by name first leaves a single wake-up timer; the string form is
                        // required because only coroutines started by name can be stopped by name.
                        StopCoroutine("AwakeFromSleepCR");
                        StartCoroutine("AwakeFromSleepCR", 0);
                    }
                }
                else
                {
                    isSleeping = true;
                    StopAllMovements("sleep");
                    StopCoroutine("AwakeFromSleepCR");
                    StartCoroutine("AwakeFromSleepCR", 2);
                }                
            }
            else
            {
                // While napping, every 10 s adds 1 energy to the pet.
                sleepTimeAmount += Time.deltaTime;
                if (sleepTimeAmount > 10)
                {
                    ChildrenManager.instance.currentOpenPet.AddEnergy(1);
                    sleepTimeAmount = 0;
                }
            }
        }
        else
        {
            // Reaching the threshold wakes the pet immediately; a pending wake-up coroutine still
            // runs later.
            if (isSleeping == true)
            {
                isSleeping = false;
                StopAllMovements("idle");
            }
        }


        if (PetHint.instance!=null)
        {
            if (isSleeping)
            {
                PetHint.instance.HideHint();
                // Returning here makes a sleeping pet skip chasing, walking and random actions for
                // the frame.
                return;
            }
            else
            {
                if (playAmount < PetsManager.instance.minLoveRequired)
                {
                    PetHint.instance.ShowHint(PetsManager.instance.iconHeart);
                }
                else
                {
                    PetHint.instance.HideHint();
                }
            }           
        }
        
        // Random actions wait for the idle deadline and never start while an item is being chased.
        if (Time.timeSinceLevelLoad > waitTimeBeforeAI && petObjectItemChase == null)
        {
            Action();
            SetWaitTimeAI();
        }

        // Leaving the play area drops the chase target: ±30 on x and z in AR, ±10 otherwise. A
        // walk target is kept.
        if (PetsManager.instance.inARMode)
        {
            if (transform.position.x > 30 || transform.position.x < -30 ||
                transform.position.z > 30 || transform.position.z < -30)
            {
                petObjectItemChase = null;
            }
        }
        else
        {
            if (transform.position.x > 10 || transform.position.x < -10 ||
                transform.position.z > 10 || transform.position.z < -10)
            {
                petObjectItemChase = null;
            }
        }


        if (petObjectItemChase != null && isReturningItem==false)
        {
            // Chasing clears any walk target so the targetWalk step at the end doesn't pull the
            // pet elsewhere.
            targetWalk = Vector3.zero;
            if (Time.timeSinceLevelLoad > waitTimeBeforeChaseItem              
                )
            {
                var target = petObjectItemChase.transform.position;
                target.y = transform.position.y;
                // radiusOfDetection widens the arrival threshold inside MoveTo.
                if (MoveTo(target, petObjectItemChase.radiusOfDetection))
                {
                    SetWaitTimeAI();
                    // Reaching the chased item while wasWalkingToSleep is set puts the pet to
                    // sleep on the spot: 10 energy now and 15 sleep when the nap ends.
                    if (wasWalkingToSleep)
                    {
                        ///////////==========Behaviour when reach a bed to sleep   
                        isSleeping = true;
                        StopAllMovements("sleep");
                        ChildrenManager.instance.currentOpenPet.AddEnergy(10);
                        StopCoroutine("AwakeFromSleepCR");
                        StartCoroutine("AwakeFromSleepCR", 15);
                        return;///////////=========================
                    }

                    if (petObjectItemChase.doAnimationOnReached)
                    {
                        //Ejecuta animación que esté marcada para cuando es reconocido pero en estado llegar a el objeto
                        AnimationHandler(petObjectItemChase.referenceItemName);
                    }
                    else if (petObjectItemChase.doAnimationOnReturned == false)                    
                    {
                        //Si no se ejecuta ninguna animación al llegar a el objeto, ponerlo en idle
                        AnimationHandler("idle");                                              
                    }                    

                    // Items flagged putInMouth are attached to mouthPoint to be carried.
                    if (petObjectItemChase.putInMouth)
                    {
                        petObjectItemChase.PutInMouth(mouthPoint);
                    }

                    if (petObjectItemChase.lookUserOnReached)
                    {
                        SmoothLookAt(Camera.main.transform.position,true);
                    }

                    // Keeping petObjectItemChase set lets the return step release or destroy the
                    // item on arrival; otherwise the item is finished with here.
                    if (petObjectItemChase.returnToUserOnCatch)
                    {
                        isReturningItem = true;
                    }
                    else
                    {
                        if (petObjectItemChase.destroyIfReachedByPet)
                        {
                            petObjectItemChase.DestroyItem();
                        }

                        if (petObjectItemChase.loopHitOnReached)
                        {
                            petObjectItemChase.HitWithPet();
                        }

                        petObjectItemChase = null;
                    }
                }
                else
                {
                    //Si no ha llegado al objeto, ejecuta la animación de ir corriendo
                    AnimationHandler("run");
                }
            }
        }

        // The drop point is 1.5 units in front of the main camera and is re-read every frame as
        // the camera moves.
        if (isReturningItem)
        {
            /////=============Estado de regresar item a dueño
            if (MoveTo(Camera.main.transform.position + Camera.main.transform.forward * 1.5f))
            {
                // The item may already be cleared by the play-area check or StopAllMovements, so
                // both flags are reset either way.
                if (petObjectItemChase != null)
                {
                    if (petObjectItemChase.lookUserOnReturned)
                    {
                        SmoothLookAt(Camera.main.transform.position,true);
                    }

                    if (petObjectItemChase.doAnimationOnReturned)
                    {
                        //Ejecuta animación que esté marcada para cuando es reconocido pero en estado de regresar con el dueño
                        AnimationHandler(petObjectItemChase.referenceItemName + "_return");
                    }
                    else
                    {
                        AnimationHandler("idle");
                    }

                    if (petObjectItemChase.destroyIfReturnedToOwner)
                    {
                        petObjectItemChase.DestroyItem();
                    }
                    else
                    {
                        petObjectItemChase.ReleaseOfMouth();
                    }
                }

                petObjectItemChase = null;
                isReturningItem = false;
            }
            else
            {
                //Si no ha regresado con el dueño, el ejecuta animación de correr
                AnimationHandler("run");
            }
        }

        // Pushing the AI deadline back each frame stops random actions from interrupting the walk
        // to the house.
        if (wasWalkingToSleep == true && isSleeping == false)
        {
            //Reinicia el idle para que pueda volver a dormir
            SetWaitTimeAI();
        }

        if (targetWalk != Vector3.zero)
        {
            // Returning an item takes priority over the walk target. Reaching the walk target ends
            // any trip to the house and goes idle.
            if (isReturningItem == false)
            {
                if (MoveTo(targetWalk))
                {
                    wasWalkingToSleep = false;
                    StopAllMovements("idle");
                }
            }
        }
    }
    /// <summary>
    /// Needs a collider on the pet; ignored in preview, while asleep, or while carrying an item
    /// back.
    /// </summary>
    private void OnMouseDown()
    {        
        if (inPreviewMode) { return; }
        if (isSleeping) { return; }
        if (isReturningItem) { return; }
        PetTouchedByPlayer();
    }

    void SetWaitTimeAI()
    {
        waitTimeBeforeAI = Time.timeSinceLevelLoad + idleWaitTime;
    }

    public void Action()
    {
        if (inPreviewMode) { return; }
        if (isSleeping) { return; }        
        // Range(0,100) returns 0–99, so values 51–99 (49%) walk. The other 51% perform. When
        // sleepAmount is under 50, that 51% splits again: 49% head for the house and 51% perform.
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            ActionWalk();
        }
        else
        {
            if (sleepAmount<50)
            {                
                var houseLocation = PetsManager.instance.housePosition;
                if (UnityEngine.Random.Range(0, 100) > 50)
                {
                    ActionWantToRest(houseLocation);
                }
                else
                {
                    ActionPerformance();
                }
            }
            else
            {
                ActionPerformance();
            }
        }
    }
    public void ActionWalk()
    {        
        // Integer Range(-5,5) yields -5 to 4, so after +1 each coordinate is -4 to 5 in world
        // space; y stays at the current height.
        targetWalk =new Vector3 (UnityEngine.Random.Range(-5, 5) + 1, transform.position.y, UnityEngine.Random.Range(-5, 5) + 1);
        AnimationHandler("walk");    
    }
   
    public void ActionPerformance()
    {
        SmoothLookAt(Camera.main.transform.position,true);
        // StopAllMovements also clears walk and chase targets and restarts the idle countdown.
        StopAllMovements("performance");
    }    

    public void ActionWantToRest(Vector3 houseLocation)
    {               
        if (inPreviewMode) { return; }
        if (isSleeping) { return; }
        // Positions are compared on x and z only, so a pet already on the house spot does nothing.
        var target = transform.position;
        var target2 = houseLocation;
        target.y = 0; 
        target2.y = 0;
        if (target == target2)
        {
            return;
        }
        wasWalkingToSleep = true;
        targetWalk = houseLocation;
        AnimationHandler("walk");        
    }
    

    public void ActionStareNewItem(PetObjectItem item)
    {
        if (inPreviewMode) { return; }
        if (isSleeping) { return; }
        StopAllMovements("stare_item");
        SmoothLookAt(item.transform.position, true);               
    }

    public void ActionGiveItToOwner( PetObjectItem item)
    {
        // The drop point is fixed at call time, 1.5 units in front of the camera.
        targetWalk = Camera.main.transform.position + Camera.main.transform.forward * 1.5f;
        AnimationHandler("walk");
    }

    /// <summary>
    /// Waits sleepNapTime, adds sleepRestAmount to the pet's sleep and refreshes the indicator,
    /// then restarts the 30 s sleep delay and clears both sleep flags. If sleep is still under the
    /// threshold, the next Update naps again: at once when sleep is 10 or less, otherwise after 30
    /// s.
    /// </summary>
    IEnumerator AwakeFromSleepCR(int sleepRestAmount = 0)
    {
        yield return new WaitForSeconds(PetsManager.instance.sleepNapTime);
        if (sleepRestAmount>0)
        {
            ChildrenManager.instance.currentOpenPet.sleep += sleepRestAmount;
            UIPetValueIndicator.instance.ChangeValueFilled(ChildrenManager.instance.currentOpenPet.sleep);
        }
        waitTimeBeforeSleep = Time.timeSinceLevelLoad + sleepWaitTime;
        isSleeping = false;
        wasWalkingToSleep = false;
        StopAllMovements("idle");
    }
    /// <summary>
    /// Clears both targets and restarts the idle countdown; isReturningItem and wasWalkingToSleep
    /// are left unchanged.
    /// </summary>
    void StopAllMovements(string animationState = "idle")
    {
        targetWalk = Vector3.zero;
        petObjectItemChase = null;
        SetWaitTimeAI();
        AnimationHandler(animationState);
    }

    /// <summary>
    /// With simulate, a coroutine keeps turning toward the target for about a second. Without it, a
    /// single Slerp step is applied, which MoveTo repeats every frame while walking.
    /// </summary>
    void SmoothLookAt(Vector3 target,bool simulate = false)
    {
        if (inPreviewMode) { return; }
        if (isSleeping) { return; }
        if (simulate)
        {
            smoothLookTimeStamp = 0; 
            StopCoroutine("SmoothLookAtCR");
            StartCoroutine("SmoothLookAtCR",target);
        }
        else
        {
            SmoothLookAtDo(target);
        }
    }
    void SmoothLookAtDo(Vector3 target)
    {
        // Height is ignored so only yaw changes; a zero target, or one straight above the pet,
        // leaves rotation as it is.
        if (target == Vector3.zero) { return; }
        Vector3 targetOri = transform.position;
        target.y = 0;
        targetOri.y = 0;
        if ((target - targetOri) == Vector3.zero)
        {
            return;
        }
        Quaternion targetRotation = Quaternion.LookRotation(target - targetOri);
        // Each frame covers 6·deltaTime of the remaining angle, for example 10% at 60 fps.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 6 * Time.deltaTime);
    }

    IEnumerator SmoothLookAtCR(Vector3 target)
    {
        while (true)
        {
            // After more than one second of accumulated frame time, it asks Unity to stop this
            // coroutine by name.
            if (smoothLookTimeStamp>1)
            {
                StopCoroutine("SmoothLookAtCR");
            }
            SmoothLookAtDo(target);            
            yield return null;
            smoothLookTimeStamp += Time.deltaTime;            
        }
    }

    /// <summary>
    /// Snaps yaw toward the target with no smoothing.
    /// </summary>
    void LookAtAxis(Vector3 target)
    {
        if (inPreviewMode) { return; }
        if (isSleeping) { return; }
        var tar = target;
        tar.y = transform.position.y;
        transform.LookAt(tar);
    }

    /// <summary>
    /// Steps at most 1.5·deltaTime toward the target at the pet's own height and reports arrival.
    /// While the layer-0 clip is not one of the listed walk, run or sniff clips it returns false
    /// without moving, so movement waits for the Animator transition. With no clip info it moves
    /// anyway.
    /// </summary>
    bool MoveTo(Vector3 target,float radius = 0)
    {
        var animInfo = am.GetCurrentAnimatorClipInfo(0);
        if (animInfo.Length!=0)
        {
            var clipName = animInfo[0].clip.name;
            if (
                clipName== "p_dog_sniff"||
                clipName == "p_dog_walk" ||
                clipName == "p_dog_run" ||

                clipName == "pet_cat_run" ||
                clipName == "pet_cat_walk"
                )
            {

            }
            else
            {
                return false;
            }
        }

        float speed = 1.5f;
        var nowPos = transform.position;
        var targetPos = target;
        targetPos.y = nowPos.y;
        if (targetPos == nowPos)
        {
            return true;
        }
        transform.position = Vector3.MoveTowards(nowPos, targetPos, Time.deltaTime * speed);
        SmoothLookAt(target);

        // Arrival is judged on the distance before this step: it must be under 0.03 + radius/50,
        // so a radius of 10 gives 0.23 units.
        if (Vector3.Distance(nowPos, targetPos) < ((speed / 50) + radius /50))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The pet idles for chaseWaitTime before Update starts running toward the item.
    /// </summary>
    public void FollowItem(PetObjectItem petObjectItem)
    {

        if (inPreviewMode) { return; }
        if (isSleeping) { return; }
        AnimationHandler("idle");
        waitTimeBeforeChaseItem = Time.timeSinceLevelLoad + chaseWaitTime;
        petObjectItemLook = null;
        petObjectItemChase = petObjectItem;
    }

    public void LookDragItem(PetObjectItem petObjectItem)
    {
        if (inPreviewMode) { return; }
        if (isSleeping) { return; }
        //we're waiting for an item to follow?
        if (petObjectItemChase!=null)
        {
            // While a chase is pending, the pet glances at the dragged item, otherwise at the
            // camera; StopAllMovements then clears the chase.
            SmoothLookAt(petObjectItem.transform.position);
        }
        else
        {
            SmoothLookAt(Camera.main.transform.position);
        }
        StopAllMovements("stare_drag");
        SetWaitTimeAI();
        petObjectItemLook = petObjectItem;
    }

    void PetTouchedByPlayer()
    {
        RaycastHit hit;
        // The tap effect plays at the point hit on petLayer, if there is one.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, PetsManager.instance.petLayer))
        {
            PetsManager.instance.fxPetTap.Stop();
            PetsManager.instance.fxPetTap.Play();
            PetsManager.instance.fxPetTap.transform.position = hit.point;
        }
        petTouchCount++;
        // Every sixth click reacts with a sound and a look at the camera. When play is below
        // minLoveRequired, it also plays the love effect and adds 5 play.
        if (petTouchCount > 5)
        {
            if (playAmount < PetsManager.instance.minLoveRequired)
            {       
                PetsManager.instance.PlaySound("touched");
                PetsManager.instance.fxPetLove.Stop();
                PetsManager.instance.fxPetLove.Play();
                SmoothLookAt(Camera.main.transform.position,true);
                ChildrenManager.instance.currentOpenPet.AddPlay(5);
                StopAllMovements("touched");
            }
            else
            {
                PetsManager.instance.PlaySound("touched");       
                SmoothLookAt(Camera.main.transform.position,true);
                StopAllMovements("touched");
            }
            petTouchCount = 0;
        }
    }

    public void SetClothes(bool on)
    {
        clothes.SetActive(on);
    }

    /// <summary>
    /// Builds the Animator key from the state and the GameObject's name; for example, "walk" on
    /// "pet_dog_1" gives "walk_pet_dog_1", which randomly triggers walk or sniff. Repeats of run,
    /// stare_drag and sleep are skipped, while other states retrigger on every call. A key with no
    /// matching case fires no state trigger but still updates lastAnimation.
    /// </summary>
    void AnimationHandler(string state = "")
    {
        if (lastAnimation == state)
        {
            if (state == "run")
            {
                return;
            }
            else if (state == "stare_drag")
            {
                return;
            }
            else if (state == "sleep")
            {
                return;
            }
        }
        var key = state+"_" + transform.name;
        am.SetTrigger("refresh");
        am.SetTrigger("refresh");
        am.SetTrigger("refresh");
        // Sleep sets the is_sleeping bool and closes the eyes; any other state clears the bool and
        // opens them.
        if (state == "sleep")
        {
            petEye.CloseEyes();
            am.SetBool("is_sleeping", true);
        }
        else
        {
            am.SetBool("is_sleeping", false);
            petEye.OpenEyes();
            switch (key)
            {
                #region pet dog
                case "idle_pet_dog_1":
                    am.SetInteger("idle_state", UnityEngine.Random.Range(0, 3));
                    am.SetTrigger(GetRandomState(new string[] { "idle"}));
                    break;
                case "walk_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "walk","sniff" }));
                    break;
                case "run_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "run" }));
                    break;
                case "performance_pet_dog_1":
                    // bite_tail is listed twice, so it is picked 2 times in 6.
                    am.SetTrigger(GetRandomState(new string[] { "bite_tail", "roll", "up_two_legs", "up_left_leg","woof" , "bite_tail" }));
                    break;
                case "touched_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "up_two_legs", "jump_woof_happy", "up_left_leg" }));
                break;
                case "stare_item_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "curious", "jump_woof_happy", "woof" }));
                break;
                case "stare_drag_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "up_two_legs", "up_left_leg" }));
                    break;
                case "pet_dog_bone_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "jump", "jump_woof_happy", "roll", "drinking" }));
                break;
                case "pet_dog_bone_return_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "jump", "jump_woof_happy" }));
                break;
                case "pet_dog_cookies_pet_dog_1":
                    am.SetTrigger(GetRandomState(new string[] { "drinking", "jump_woof_happy"}));
                break;
                #endregion
                #region pet cat
                case "idle_pet_cat_1":
                    am.SetInteger("idle_state", UnityEngine.Random.Range(0, 3));
                    am.SetTrigger(GetRandomState(new string[] { "idle" }));
                    break;
                case "walk_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "walk", "sniff" }));
                    break;
                case "run_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "run" }));
                    break;
                case "performance_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "bite_tail", "roll", "up_two_legs", "up_left_leg", "woof", "bite_tail" }));
                    break;
                case "touched_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "up_two_legs", "jump_woof_happy", "up_left_leg" }));
                    break;
                case "stare_item_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "curious", "jump_woof_happy", "woof" }));
                    break;
                case "stare_drag_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "up_two_legs", "up_left_leg" }));
                    break;
                case "pet_cat_cookies_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "drinking", "jump_woof_happy" }));
                    break;
                case "pet_cat_milk_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "drinking"}));
                    break;

                case "pet_cat_bed_normal_pet_cat_1":
                    am.SetTrigger(GetRandomState(new string[] { "sleeping" }));
                    break;
                #endregion
                default:
                    break;
            }
        }
        lastAnimation = state;
    }
    /// <summary>
    /// Picks uniformly, since integer Range excludes Length, and by default plays the sound with
    /// the same name.
    /// </summary>
    string GetRandomState(string[] randomStates,bool sound = true)
    {
        string stateName = randomStates[UnityEngine.Random.Range(0, randomStates.Length)];
        if (sound== true)        
        {
            PetsManager.instance.PlaySound(stateName);
        }
        return stateName;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Bumping into scenery, matched by exact object name, sends the pet on a new random walk.
        switch (collision.transform.name)
        {           
            case "hills_1":
            case "hills_2":
            case "hills_3":
            case "hills_4":
            case "hills_5":
            case "hills_6":            
            case "land_tree_basic":            
            case "tree_trunk":            
            case "pet_dog_house":
            case "pet_cat_house":
                //Stop and walk to a random direction
                StopAllMovements();
                ActionWalk();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Saves position and parent, snaps the pet to the hotspot's origin, and makes the body
    /// kinematic so physics leaves it alone; Update then holds a fixed rotation.
    /// </summary>
    public void EnablePreviewMode(Transform hotspot)
    {
        StopAllMovements();
        prevPosition = transform.position;
        inPreviewMode = true;
        prevParent = transform.parent;
        transform.SetParent(hotspot);
        transform.localPosition = Vector3.zero;
        rb.isKinematic = true;
    }
    public void DisablePreviewMode()
    {
        transform.SetParent(prevParent);
        // The pet is put back 1 unit above where preview began.
        prevPosition.y += 1;
        transform.position = prevPosition;
        inPreviewMode = false;        
        rb.isKinematic = false;
    }
}
