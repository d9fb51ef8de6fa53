/*
 * Tracks entry into two animator states and flips a pair of flags once each time one of them is
 * entered. A click sets a random animation id from GetRandomAnimation(2) and fires the "go"
 * trigger.
 */
using UnityEngine;

public class Turtle : WelveLorCharacter
{
    int turtleIdle = Animator.StringToHash("Turtle State.turtle_idle");
    int turtleMoveDownUp = Animator.StringToHash("Turtle State.turtle_move_down_up");
    int turtlePirouette = Animator.StringToHash("Turtle State.turtle_pirouette");

    bool turtleInMoveDownUp = true;
    bool turtleInPirouette = true;

    void Start()
    {
        
    }

    void Update()
    {
        // Full-path hashes include the layer and state name, so the constants above must match the
        // Animator's names exactly.
        stateInfo = anim.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.fullPathHash == turtleMoveDownUp && turtleInMoveDownUp)
        {
            turtleInMoveDownUp = false;
            turtleInPirouette = true;
        }
        else if (stateInfo.fullPathHash == turtlePirouette && turtleInPirouette)
        {
            turtleInPirouette = false;
            turtleInMoveDownUp = true;
        }
    }

    void OnMouseDown()
    {
        anim.SetInteger("id", GetRandomAnimation(2));
        anim.SetTrigger("go");
    }
}
