/*
 * Plays a repeating ripple of expanding, fading circles. Start sets the border width of every
 * circle from a per-device value. ShowCircles sets a flag and starts a loop that launches each
 * circle's animation in turn, waiting timeBetweenCircles between launches and timeToRepeat between
 * rounds. Each circle grows from its parent's center point to a rectangle enlarged by
 * addPercentageValue on every side, and fades toward toColor in the second half. StopCircles
 * clears the flag, which the loop checks only between rounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using static UnityEngine.GraphicsBuffer;
using static UnityEngine.UI.Image;

public class RadianceCircles : MonoBehaviour
{
    public float scaleAnimationDuration = 1f;
    public float timeBetweenCircles = 0.25f;
    public float timeToRepeat = 2f;

    /// <summary>
    /// Fraction of the parent's size added on each side at full scale; 0.5 makes the circle end at
    /// twice the parent's width and height.
    /// </summary>
    public float addPercentageValue = 0.5f;

    public Color fromColor = Color.white;
    public Color toColor = new Color(1f, 1f, 1f, 0);

    public RectTransform[] circles;

    private bool show;

    public float phoneBorderWidth;
    public float tabletBorderWidth;
    public float iphoneXBorderWidth;


    public void Start()
    {
        switch(ViewManager.instance.GetDeviceType())
        {
            case DeviceType.STANDARD_PHONE:
                this.SetBorderWidth(this.phoneBorderWidth);
                break;
            case DeviceType.TABLET:
                this.SetBorderWidth(this.tabletBorderWidth);
                break;
            case DeviceType.IPHONEX:
                this.SetBorderWidth(this.iphoneXBorderWidth);
                break;
        }
    }

    private void SetBorderWidth(float width)
    {
        for(int i = 0; i < circles.Length; i++)
        {
            // Each circle needs a ProceduralImage component, or this line throws.
            circles[i].GetComponent<ProceduralImage>().BorderWidth = width;
        }
    }

    /// <summary>
    /// Every call starts its own routine, which runs until StopCircles clears the flag.
    /// </summary>
    public void ShowCircles()
    {
        this.show = true;
        StartCoroutine(ShowCirclesRoutine());
    }

    /// <summary>
    /// Does not interrupt a round in progress; launched circles finish their animations, and the
    /// loop ends at its next check of the flag.
    /// </summary>
    public void StopCircles()
    {
        this.show = false;
    }

    private IEnumerator ShowCirclesRoutine()
    {
        while(this.show)
        {
            // Launches are staggered: each circle starts, then the routine waits
            // timeBetweenCircles frames-worth of time before starting the next, so the animations
            // overlap.
            for (int i = 0;i < circles.Length; i++)
            {
                StartCoroutine(AnimateCircle(circles[i]));

                float timming = timeBetweenCircles;
                while(timming > 0)
                {
                    timming -= Time.deltaTime;
                    yield return null;
                }
            }

            float reloadTimming = timeToRepeat;
            while(reloadTimming > 0)
            {
                reloadTimming -= Time.deltaTime;
                yield return null;
            }

        }
    }

    /// <summary>
    /// Starts with both anchors at the parent's center, so the circle has zero size. It then moves
    /// them out to the enlarged rectangle over scaleAnimationDuration seconds.
    /// </summary>
    private IEnumerator AnimateCircle(RectTransform circle)
    {
        float interpolator = 0;
        float timming = scaleAnimationDuration;

        Vector2 toAnchorMin = new Vector2(0 - addPercentageValue, 0 - addPercentageValue);
        Vector2 toAnchorMax = new Vector2(1 + addPercentageValue, 1 + addPercentageValue);

        var circleImage = circle.GetComponent<Image>();
        circleImage.color = fromColor;
        Vector2 anchorCenter = new Vector2(0.5f, 0.5f);

        while (interpolator < 1)
        {
            // Anchors
            interpolator += Time.deltaTime / timming;
            // Vector2.Lerp clamps its factor, so a last step that overshoots 1 still stops exactly
            // at the target anchors.
            circle.anchorMin = Vector2.Lerp(anchorCenter, toAnchorMin, interpolator);
            circle.anchorMax = Vector2.Lerp(anchorCenter, toAnchorMax, interpolator);
            // Zero offsets make the rect follow its anchors exactly, so the size comes only from
            // the anchor interpolation.
            circle.offsetMin = Vector2.zero;
            circle.offsetMax = Vector2.zero;

            // Color
            if(interpolator > 0.5f)
            {
                // Maps the second half of the animation onto the full fade; for example, an
                // interpolator of 0.75 gives a color factor of 0.5.
                float colorInterpolator = (interpolator - 0.5f) / 0.5f;
                circleImage.color = Color.Lerp(fromColor, toColor, colorInterpolator);
            }

            yield return null;
        }
    }
}
