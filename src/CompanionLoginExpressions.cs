/*
 * Drives a companion character's expressions by firing named trigger parameters on its Animator,
 * with one public method per expression so other code or UI events can call them by name.
 */
using UnityEngine;

public class CompanionLoginExpressions : MonoBehaviour {

    public Animator animator;

    /// <summary>
    /// Replaces any Animator assigned in the inspector with the one on this GameObject, so such a
    /// component must exist there before the Set methods are called.
    /// </summary>
    void Awake() {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Each trigger name must match a trigger parameter in the Animator controller.
    /// </summary>
    public void SetIdleAnimation() {
        animator.SetTrigger("idle");
    }

    public void SetShakingHandsAnimation() {
        animator.SetTrigger("shaking_hands");
    }

    public void SetHidingEyesAnimation() {
        animator.SetTrigger("hiding_eyes");
    }

    public void SetWaitingHappyAnimation() {
        animator.SetTrigger("waiting_happy");
    }

    public void SetFloatingAnimation() {
        animator.SetTrigger("floating");
    }

    public void SetSurprisedAnimation() {
        animator.SetTrigger("surprised");
    }

    public void SetAnxiousAnimation() {
        animator.SetTrigger("anxious");
    }

    public void SetStandingRightFootAnimation() {
        animator.SetTrigger("standing_right_foot");
    }

    public void SetStandingLeftFootAnimation() {
        animator.SetTrigger("standing_left_foot");
    }

    public void SetWaitingBoredAnimation() {
        animator.SetTrigger("waiting_bored");
    }

    public void SetCrazyEyesAnimation() {
        animator.SetTrigger("crazy_eyes");
    }

    public void SetCelebrateAnimation() {
        animator.SetTrigger("celebrate");
    }

    public void SetTransformationAnimation() {
        animator.SetTrigger("transformation");
    }

    /// <summary>
    /// A trigger stays set until a transition consumes it.
    /// </summary>
    public void SetHelloAnimation() {
        animator.SetTrigger("hello");
    }
}
