/*
 * Plays a sound once as the animator enters the howl or running state and clears the matching bool
 * so it doesn't fire again. InIdle resets when the idle state comes back. A click while idle sets
 * the howl bool.
 */
using UnityEngine;

public class Wolf : WelveLorCharacter
{
    int idle = Animator.StringToHash("Wolf State.wolf_idle");
    int walking = Animator.StringToHash("Wolf State.wolf_walking");
    int running = Animator.StringToHash("Wolf State.wolf_running");
    int howl = Animator.StringToHash("Wolf State.wolf_howl");

    bool InIdle = true;

    void Start()
    {
        
    }

    void Update()
    {
        stateInfo = anim.GetCurrentAnimatorStateInfo(0);
        if(stateInfo.fullPathHash == howl && InIdle)
        {
            anim.SetBool("howl", false);
            InIdle = false;
            sounds[1].clip = clips[0];
            sounds[1].Play();
        }
        if (stateInfo.fullPathHash == running && InIdle)
        {
            anim.SetBool("running", false);
            InIdle = false;
            // Running picks clip 1, 2 or 3 because the upper bound is excluded; howl always uses
            // clip 0.
            sounds[1].clip = clips[Random.Range(1, 4)];
            sounds[1].Play();
        }
        if(stateInfo.fullPathHash == idle && !InIdle)
        { 
            InIdle = true;
            anim.SetBool("howl", false);
        }
    }

    void OnMouseDown()
    {
        if(stateInfo.fullPathHash == idle)
        {
            anim.SetBool("howl", true);
        }
    }
}
