/*
 * Clicking the object plays its particle systems and its configured clip, and sets a flag that
 * drives a small recoil of parentObject. While the flag is set, Update starts two coroutines each
 * frame. One takes an immediate LerpSpring step toward a point 0.2 units along negative x. The
 * other waits one second, steps back toward the start position and clears the flag. Both pass
 * velocityStart by reference, so the spring's velocity carries between the outward and return
 * steps.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GlobalEffectPlayer : MonoBehaviour
{
    public GameObject parentObject;
    public ParticleSystem[] particlesToPlay;
    public AnimationClip animationToPlay;
    private Vector3 velocityStart;
    private Vector3 initialPos;
    private Vector3 newPos;
    private Vector3 posMultiplier;
    private bool startAnimation = false;
    private Animation m_animation;

    private void Awake()
    {
        m_animation = GetComponent<Animation>();
    }

    // Use this for initialization
    void Start()
    {
        initialPos = parentObject.transform.position;
        // Offset for the recoil target: for a parent at (1, 0, 0), newPos becomes (0.8, 0, 0).
        posMultiplier = new Vector3(0.2f, 0, 0);
        newPos = parentObject.transform.position - posMultiplier;

        // A clip can only be registered on an Animation component, so a configured clip with no
        // component is reported instead.
        if (m_animation == null && animationToPlay != null)
        {
            Debug.LogError(" >>>> Asset " + transform.name + " Requires Animation Component because animation clips were configured.");
        }
        else if (m_animation != null && animationToPlay != null)
        {
            m_animation.AddClip(animationToPlay, animationToPlay.name);
            m_animation.clip = animationToPlay;

        }
    }

    void Update()
    {
        if (startAnimation)
        {
            StartCoroutine(moveBack());
            StartCoroutine(moveForward());
        }
    }

    private void OnMouseDown()
    {
        startAnimation = true;
        foreach (var obj in particlesToPlay)
        {
            obj.Play();
        }
        if (m_animation != null)
        {
            m_animation.Play();
        }
    }

    IEnumerator moveBack()
    {
        parentObject.transform.position = MotionEffects.LerpSpring(parentObject.transform.position, newPos, ref velocityStart, 0.7f, 0.3f);
        yield return new WaitForSeconds(0.0f);
    }

    IEnumerator moveForward()
    {

        yield return new WaitForSeconds(1f);
        parentObject.transform.position = MotionEffects.LerpSpring(parentObject.transform.position, initialPos, ref velocityStart, 0.7f, 0.3f);
        startAnimation = false;
        yield return new WaitForSeconds(0.0f);
    }
}
