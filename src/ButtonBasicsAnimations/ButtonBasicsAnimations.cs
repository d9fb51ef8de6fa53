/*
 * Start remembers the designed scale, then runs the appearance while animating is set. Update's
 * heartbeat stays off whenever animating is true, so it never fights a display or removal
 * animation. DestroyAnimated cancels any running appearance and plays Display in reverse before
 * removing the object.
 */
using System.Collections;
using UnityEngine;

namespace ButtonBasicsAnimations
{
    /// <summary>
    /// A 3D button's own animations: it appears (growing from nothing, or fading in), beats while idle,
    /// and leaves the same way it came before it destroys itself.
    /// </summary>
    public class ButtonBasicsAnimations : MonoBehaviour
    {
        public DisplayingAnimations displayingAnimation;
        public IdleAnimations idleAnimation;
        public float displayDuration = 0.4f;
        public float heartbeatScale = 0.08f;
        public float heartbeatPeriod = 1f;

        Vector3 baseScale;
        bool animating;
        float idleTime;

        IEnumerator Start()
        {
            baseScale = transform.localScale;
            animating = true;
            yield return StartCoroutine(Display(true));
            animating = false;
        }

        void Update()
        {
            if (animating || idleAnimation != IdleAnimations.HEARTBEAT)
                return;

            // One beat per period: a quick swell in the first half, rest in the second.
            idleTime += Time.deltaTime;
            // Negative halves of the sine clamp to 0. Example: with period 1 and scale 0.08, the
            // object is 1.08 times its base scale at 0.25 s and plain base scale from 0.5 s to 1
            // s.
            float beat = Mathf.Max(0, Mathf.Sin(idleTime / heartbeatPeriod * Mathf.PI * 2));
            transform.localScale = baseScale * (1 + heartbeatScale * beat);
        }

        public void SetIdleStatic()
        {
            idleAnimation = IdleAnimations.NONE;
            // Restores the base scale only outside an animation, so a display in progress isn't
            // snapped.
            if (!animating)
                transform.localScale = baseScale;
        }

        public void SetIdleHeartbeat()
        {
            idleAnimation = IdleAnimations.HEARTBEAT;
            // Resetting the clock starts the beat from sin(0) = 0, so the swell begins smoothly
            // from the base scale.
            idleTime = 0;
        }

        public void DestroyAnimated()
        {
            StopAllCoroutines();
            animating = true;
            StartCoroutine(DestroyCR());
        }

        IEnumerator DestroyCR()
        {
            yield return StartCoroutine(Display(false));
            Destroy(gameObject);
        }

        IEnumerator Display(bool show)
        {
            if (displayingAnimation == DisplayingAnimations.BY_SCALE)
            {
                if (show)
                    transform.localScale = Vector3.zero;
                // Showing starts from zero size; hiding shrinks from whatever scale the object has
                // at that moment.
                yield return StartCoroutine(transform.ScaleAnim(show ? baseScale : Vector3.zero, displayDuration, LERP_TYPE.EASE_OUT));
            }
            else if (displayingAnimation == DisplayingAnimations.BY_OPACITY)
            {
                foreach (Renderer r in GetComponentsInChildren<Renderer>())
                {
                    // Renderer.materials yields per-renderer copies. Every material fades in
                    // parallel, the appearance first zeroing alpha, and the single wait below
                    // covers all of them. Any other display mode returns at once.
                    foreach (Material m in r.materials)
                    {
                        Color to = m.color;
                        to.a = show ? 1 : 0;
                        if (show)
                            m.color = new Color(to.r, to.g, to.b, 0);
                        StartCoroutine(m.MaterialColorAnim(to, "_Color", displayDuration));
                    }
                }
                yield return new WaitForSeconds(displayDuration);
            }
        }
    }
}
