/*
 * Turns each CompanionAnimations enum member into its name string once, during static
 * initialization, so animation names can be passed around as plain strings. Each string always
 * equals its enum member's name, so renaming a member changes the string. The fields are static
 * but not readonly, so any code can reassign them.
 */
using UnityEngine;

public class CompanionConstants
{
    public static string HELLO_ANIM = CompanionAnimations.say_hello.ToString();
    public static string CELEBRATE_ANIM = CompanionAnimations.celebrate.ToString();
    public static string REACH_ANIM = CompanionAnimations.reach.ToString();
    public static string WALK_ANIM = CompanionAnimations.walk.ToString();
    public static string PARACHUTE_ANIM = CompanionAnimations.parachute.ToString();
    public static string RUN_ANIM = CompanionAnimations.run.ToString();
    public static string SLEEP_ANIM = CompanionAnimations.sleep.ToString();
    public static string SAD_ANIM = CompanionAnimations.sad.ToString();
    public static string TRANSFORM_ANIM = CompanionAnimations.transform.ToString();
    public static string IDLE_ANIM = CompanionAnimations.idle.ToString();
    public static string WITH_UMBRELLA = CompanionAnimations.WithUmbrella.ToString();
    public static string SHAKING = CompanionAnimations.shaking.ToString();
    public static string DANCE_ANIM = CompanionAnimations.dance.ToString();
    public static string GRAB_FROM_GROUND = CompanionAnimations.grab_from_ground.ToString();
    public static string LEFT_HAND_UP = CompanionAnimations.left_hand_up.ToString();
    public static string FLOATING_ANIM = CompanionAnimations.floating.ToString();

    /// <summary>
    /// A sound path kept next to the animation names; unlike them, it is not derived from the enum.
    /// </summary>
    public static string HELLO_SOUND_PATH = "Sounds/ES/Test/Teacher/Names/name_robot";
}
