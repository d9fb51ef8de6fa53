/*
 * Plays one preset animation on a companion: on Start it fires the Animator trigger that matches
 * fixedAnimation.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CompanionFixedAnimation : MonoBehaviour
{
    public CompanionAnimations fixedAnimation;
    Animator animator;
    private void Start()
    {
        animator = GetComponent<Animator>();
        SetFixedAnimation();
    }
    /// <summary>
    /// Maps each enum value to its trigger. run and WithUmbrella fire nothing, and any value not
    /// listed falls through without a trigger.
    /// </summary>
    void SetFixedAnimation()
    {
        switch (fixedAnimation)
        {
            case CompanionAnimations.idle:
                animator.SetTrigger(CompanionConstants.IDLE_ANIM);
                break;
            case CompanionAnimations.celebrate:
                animator.SetTrigger(CompanionConstants.CELEBRATE_ANIM);
                break;
            case CompanionAnimations.reach:
                animator.SetTrigger(CompanionConstants.REACH_ANIM);
                break;
            case CompanionAnimations.sad:
                animator.SetTrigger(CompanionConstants.SAD_ANIM);

                break;
            case CompanionAnimations.say_hello:
                animator.SetTrigger(CompanionConstants.HELLO_ANIM);
                break;
            case CompanionAnimations.shaking:
                animator.SetTrigger(CompanionConstants.SHAKING);
                break;
            case CompanionAnimations.sleep:
                animator.SetTrigger(CompanionConstants.SLEEP_ANIM);
                break;
            case CompanionAnimations.transform:
                animator.SetTrigger(CompanionConstants.TRANSFORM_ANIM);
                break;
            case CompanionAnimations.walk:
                animator.SetTrigger(CompanionConstants.WALK_ANIM);
                break;
            case CompanionAnimations.run:
            case CompanionAnimations.WithUmbrella:
                break;
        }
    }
    /// <summary>
    /// Sets the Animator's "speed" float parameter, not its overall playback speed.
    /// </summary>
    public void SetAnimationsSpeed(float speed)
    {
        animator.SetFloat("speed", speed);
    }
}
