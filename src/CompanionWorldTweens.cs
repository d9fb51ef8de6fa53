/*
 * Drives scripted movement of the shared companion (CompanionWorldCore.instance), not of this
 * object. A public start method disables the companion's navigation agent, plays an animation,
 * turns it toward the target, stores origin and target, and sets activeTween. LateUpdate then
 * moves the companion each frame in the matching branch. A parabola or move-to tween ends by
 * itself: it sets activeTween to NONE, can re-enable the agent after 0.15 s, and sends "Done" to
 * the callback object. A levitation never ends by itself; it lasts until another start method
 * replaces activeTween.
 */
using UnityEngine;

public class CompanionWorldTweens : MonoBehaviour
{
    public enum TWEEN
    {
        NONE,
        PARABOLA,
        MOVE_TO,
        LEVITATE
    }

    /// <summary>
    /// Selects the branch LateUpdate runs each frame; NONE leaves the companion's position alone.
    /// </summary>
    public TWEEN activeTween;

    /// <summary>
    /// Used both as the arc height and as the end value of parabolaDeltaTime, so it also sets how
    /// long the arc lasts.
    /// </summary>
    float parabolaHeigth = 4f;
    float parabolaDeltaTime;
    float parabolaSpeed;
    Vector3 parabolaOrigin;
    Vector3 parabolaTarget;
    GameObject parabolaCallback;

    float moveToDeltaTime;
    float moveToSpeed;
    Vector3 moveToOrigin;
    Vector3 moveToTarget;
    GameObject moveToCallback;
    bool moveToEnableOnComplete;

    float levitateDeltaTime;
    float levitateSpeed;
    Vector3 levitateOrigin;
    Vector3 levitateTarget;
    bool levitateOnTop;


    //--------------------------------------------------------------------------
    void LateUpdate()
    {
        switch (activeTween)
        {
            case TWEEN.PARABOLA:
                // The progress passed to the arc is parabolaDeltaTime divided by the height. At
                // speed 1 and height 4, after 2 s the progress is 0.5. At 4 s, FloorToInt gives 4,
                // which equals CeilToInt(4), and the tween stops.
                parabolaDeltaTime += Time.deltaTime * parabolaSpeed;
                CompanionWorldCore.instance.transform.position = MathParabola.Parabola(parabolaOrigin, parabolaTarget, parabolaHeigth, parabolaDeltaTime/parabolaHeigth);

                // time === height
                if(Mathf.FloorToInt(parabolaDeltaTime) == Mathf.CeilToInt(parabolaHeigth))
                {
                    StopAllTweens();

                    if (parabolaCallback != null)
                    {
                        parabolaCallback.SendMessage("Done", SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
            case TWEEN.MOVE_TO:
                // MoveTowards clamps to the target, so the accumulated value is the distance
                // travelled from the fixed origin. With moveToSpeed 2 that is 2 units per second.
                moveToDeltaTime += Time.deltaTime * moveToSpeed;
                CompanionWorldCore.instance.transform.position = Vector3.MoveTowards(moveToOrigin, moveToTarget, moveToDeltaTime);

                if (Vector3.Distance(CompanionWorldCore.instance.transform.position, moveToTarget) < 0.1f)
                {

                    // Re-enables the agent only when the caller asked for it; MoveTo's default is
                    // false.
                    StopAllTweens(moveToEnableOnComplete);

                    if (moveToCallback != null)
                    {
                        moveToCallback.SendMessage("Done", SendMessageOptions.DontRequireReceiver);
                    }
                }

                break;
            case TWEEN.LEVITATE:
                levitateDeltaTime += Time.deltaTime * levitateSpeed;

                // First phase: rise toward the target at levitateSpeed units per second. Once
                // within 0.1, the clock resets and the hover phase begins.
                if (!levitateOnTop)
                {
                    CompanionWorldCore.instance.transform.position = Vector3.MoveTowards(levitateOrigin, levitateTarget, levitateDeltaTime);

                    if (Vector3.Distance(CompanionWorldCore.instance.transform.position, levitateTarget) < 0.1f)
                    {
                        levitateDeltaTime = 0f;
                        levitateOnTop = true;
                    }
                }
                else {
                    // Hovers between the target and half a unit above it. PingPong over 1 makes a
                    // full up-and-down cycle take 2 time units, which is 2.5 s at speed 0.8.
                    CompanionWorldCore.instance.transform.position = Vector3.Slerp(levitateTarget, levitateTarget + Vector3.up/2f, Mathf.PingPong(levitateDeltaTime, 1f));

                }

                break;
            default:
                break;
        }
    }
    //--------------------------------------------------------------------------
    void StopAllTweens(bool enableAgent = true)
    {
        // Clearing activeTween first stops LateUpdate from moving the companion on the next frame,
        // even before the agent comes back.
        activeTween = TWEEN.NONE;

        if(enableAgent)
        {
            // Started by name so that every start method can cancel it with StopCoroutine by the
            // same name.
            StartCoroutine("StopAllTweensDelayed");
        }
    }

    //--------------------------------------------------------------------------
    System.Collections.IEnumerator StopAllTweensDelayed()
    {
        // The agent is turned back on only after this short pause.
        yield return new WaitForSeconds(0.15f);
        CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
    }

    //--------------------------------------------------------------------------
    public void Parabola(Vector3 target, float speed = 1f, GameObject callback = null)
    {
        // Cancels a pending agent re-enable from an earlier tween, so the agent does not switch on
        // in the middle of this arc.
        StopCoroutine("StopAllTweensDelayed");

        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("celebrate", false);
        CompanionWorldCore.instance.LookAtAxis(target);

        // Range with ints excludes 100, so 51 to 99 plays the sound: 49 of 100 outcomes.
        int r = UnityEngine.Random.Range(0, 100);
        if (r > 50)
        {
            CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio("effect_weee");
        }

        // The arc starts from wherever the companion is now, so a tween that is cut off hands over
        // smoothly from its last position.
        parabolaOrigin = CompanionWorldCore.instance.transform.position;
        parabolaTarget = target;
        parabolaSpeed = speed;
        parabolaDeltaTime = 0f;
        parabolaCallback = callback;

        activeTween = TWEEN.PARABOLA;
    }

    //--------------------------------------------------------------------------
    public void MoveTo(Vector3 target, string animation = "walk", GameObject callback = null, bool enableAgentOnComplete = false)
    {
        StopCoroutine("StopAllTweensDelayed");

        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate(animation, true);
        CompanionWorldCore.instance.LookAtAxis(target);

        moveToDeltaTime = 0f;
        // Fixed speed of 2 units per second; callers cannot change it.
        moveToSpeed = 2f;

        moveToOrigin = CompanionWorldCore.instance.transform.position;
        moveToTarget = target;
        moveToCallback = callback;
        moveToEnableOnComplete = enableAgentOnComplete;

        activeTween = TWEEN.MOVE_TO;
    }

    //--------------------------------------------------------------------------
    public void LevitateTo(Vector3 target)
    {
        StopCoroutine("StopAllTweensDelayed");

        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("floating", false);
        CompanionWorldCore.instance.LookAtAxis(target);

        levitateOnTop = false;
        levitateDeltaTime = 0f;
        // Levitation has no callback and never re-enables the agent; both of those happen only
        // through a later tween.
        levitateSpeed = .8f;
        levitateOrigin = CompanionWorldCore.instance.transform.position;
        levitateTarget = target;

        activeTween = TWEEN.LEVITATE;
    }

    //--------------------------------------------------------------------------
    public void LookAtTarget(Vector3 target)
    {
        // Only cancels a pending agent re-enable; it does not set activeTween or move anything.
        StopCoroutine("StopAllTweensDelayed");
    }
}
