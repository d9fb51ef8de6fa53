/*
 * Drives a companion character's animation and physics from outside calls: after AcceptHelp, the
 * helper's move and stop callbacks switch it between walking and idle. While walking with a
 * helper, the animator speed follows the helper's walk speed. WalkAlone needs AcceptHelp to have
 * run first.
 */
using UnityEngine;

public class CompanionGrandPa : MonoBehaviour {

    public GameobjectNode[] helpingPathNodes;

    public Rigidbody rb;

    public SphereCollider col;

    public Animator animtr;

    private CharacterMovementSimple helperMvmtScr;

    private bool walking;

    private void Awake() {
        // Only rb is looked up here, so col and animtr must be assigned in the Inspector.
        rb = GetComponent<Rigidbody>();
    }

    public void SetKinematic() {
        rb.isKinematic = true;
        col.enabled = false;
    }

    public void SetSadEyes() {
        animtr.SetBool("sad", true);
    }

    public void SetNormalEyes() {
        animtr.SetBool("sad", false);
    }

    public void AcceptHelp(CharacterMovementSimple helperMvmtScr) {
        animtr.SetBool("receiving_help", true);
        this.helperMvmtScr = helperMvmtScr;
        // This replaces any callbacks the helper already had.
        helperMvmtScr.onMove = () => Walk();
        helperMvmtScr.onStop = () => Idle();
    }

    public void Walk() {
        animtr.SetBool("walk", true);
        walking = true;
    }

    public void WalkAlone() {
        // Clearing the callbacks stops the helper's later moves from animating this character.
        helperMvmtScr.onStop = null;
        helperMvmtScr.onMove = null;
        helperMvmtScr = null;
        animtr.SetBool("walk", true);
        animtr.SetBool("receiving_help", false);
        walking = true;
    }

    public void Idle() {
        animtr.SetBool("walk", false);
        walking = false;
    }

    public void Update() {
        // After WalkAlone the helper is null, so the speed keeps its last value.
        if(walking == true && helperMvmtScr != null)
            animtr.SetFloat("speed", helperMvmtScr.walkSpeed);
    }

    public void SetMovibleByPhysics() {
        rb.isKinematic = false;
        col.enabled = true;
        animtr.SetBool("receiving_help", false);
    }
}
