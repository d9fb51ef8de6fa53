/*
 * Animates one background element: it pulses its scale and orbits the parent's center, easing
 * toward an undamped target each physics step, and during go-back scales position and size
 * linearly toward zero.
 */
using UnityEngine;

public class TracingBackgroundAnimatorElement : MonoBehaviour
{

    Vector3 initScale, undampedPosition;
    TracingBackgroundAnimator parent;
    float velocityFactor;
    float scaleArgument;
    Vector3 initGoBackPos;
    // Start is called before the first frame update
    void Start()
    {
        scaleArgument = Random.Range(0, 2 * Mathf.PI);
        parent = GetComponentInParent<TracingBackgroundAnimator>();
        initScale = transform.localScale;
        float a = Random.Range(0, 2 * Mathf.PI);
        transform.localScale *= 1 + parent.scaleIncrease * Random.value;
        transform.localPosition = undampedPosition = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * Random.Range(parent.minDistance, parent.range);

        velocityFactor = Random.Range(-1f, 1f);
    }

    private void FixedUpdate()
    {
        if (!parent.goBack)
        {
            transform.localScale = initScale + Vector3.one * parent.scaleIncrease * (Mathf.Cos(scaleArgument) * .5f + .5f);
            scaleArgument += Time.fixedDeltaTime * parent.scaleVelocity;


            // Adding the perpendicular (y, -x) turns the target clockwise for a positive factor;
            // as an Euler step it also grows the radius slightly.
            undampedPosition += new Vector3(undampedPosition.y, -undampedPosition.x, 0) * parent.velocityFactor * velocityFactor * Time.fixedDeltaTime;
        }

        // Closes a dampingFactor share of the remaining gap each step: 0.1 closes 10%.
        transform.localPosition = Vector3.Lerp(transform.localPosition, undampedPosition, parent.dampingFactor);
    }

    public void StartGoBack()
    {
        initGoBackPos = undampedPosition;
        initScale = transform.localScale;
    }

    /// <summary>
    /// t = 0.5 puts the target halfway from the snapshot to the center, at half the snapshot scale.
    /// </summary>
    public void SetGoBackTime(float t)
    {
        undampedPosition = initGoBackPos * t;
        transform.localScale = initScale* t;
    }
}
