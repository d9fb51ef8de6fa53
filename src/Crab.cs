using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

/// <summary>
/// Tap flow: OnMouseDown only arms the animation from idle; Update then waits for the hands-up
/// state, so the sound plays once per tap that started in idle.
/// </summary>
public class Crab : WelveLorCharacter {
    #region Private Variables
    //animations
    int idle = Animator.StringToHash("Crab State.crab_idle");
    int walking = Animator.StringToHash("Crab State.crab_walking");
    int running = Animator.StringToHash("Crab State.crab_runnig");
    int handUp = Animator.StringToHash("Crab State.crab_hands_up");

    //animation bool
    bool InIdle = true;
    #endregion

    #region Unity Methods
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        stateInfo = anim.GetCurrentAnimatorStateInfo(0);

        //if object is in hands up state, reset the trigger and play the sound once
        if (stateInfo.fullPathHash == handUp && InIdle) {
            anim.SetBool("hands up", false);
            // Clearing InIdle keeps the sound from replaying every frame while hands-up stays
            // current.
            InIdle = false;
            sounds[1].clip = clips[0];
            sounds[1].Play();
        }
    }

    //when obect has been clicked
    private void OnMouseDown() {
        // stateInfo is read from the last Update, so a tap during any other state is ignored.
        if (stateInfo.fullPathHash == idle) {
            InIdle = true;
            anim.SetBool("hands up", true);
        }
    }
    #endregion
}
