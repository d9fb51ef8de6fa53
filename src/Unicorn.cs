/*
 * Plays a sound as the animator enters the fly state and another as it enters the idle state, once
 * per entry, using a pair of flags. A click starts the flight only while the unicorn is idle.
 */
using UnityEngine;

public class Unicorn : WelveLorCharacter
{
    int unicornIdle = Animator.StringToHash("Unicorn State.unicorn_idle");
    int unicornFly = Animator.StringToHash("Unicorn State.unicorn_fly");

    bool unicornInIdle = true;
    bool unicornInFly = true;

    GameObject particlesRainbow;

    void Start()
    {
        
    }

    void Update()
    {
        stateInfo = anim.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.fullPathHash == unicornFly && unicornInFly)
        {
            unicornInFly = false;
            unicornInIdle = true;
            // Integer Random.Range excludes its upper bound, so fly uses clip 2 or 3 and idle uses
            // clip 0 or 1; clips needs four entries and sounds needs two.
            sounds[0].clip = clips[Random.Range(2, 4)];
            sounds[0].Play();
        }
        else if (stateInfo.fullPathHash == unicornIdle && unicornInIdle)
        {
            unicornInIdle = false;
            unicornInFly = true;
            sounds[1].clip = clips[Random.Range(0, 2)];
            // The idle sound is delayed by 0 or 1 whole seconds.
            sounds[1].PlayDelayed(Random.Range(0, 2));
        }
    }

    void OnMouseDown()
    {
        if (stateInfo.fullPathHash == unicornIdle)
        {
            anim.SetTrigger("go");
            unicornInFly = true;
        }
    }
}
