/*
 * Blinks 2D eyes by scaling them. WaitToBlink loops forever, waits a random time between the min
 * and max seconds, then starts Blink and stops any blink still running. Blink flattens each eye's
 * scale toward (1, 0, 0) and then restores it to one.
 */
using System.Collections;
using UnityEngine;

public class RandomBlinker2D : MonoBehaviour
{
    public Transform[] eyes;
    public float minSecondsToBlink = 5;
    public float maxSecondsToBlink = 10;
    public float millisecondsBlinking = 250;

    IEnumerator blinking;

    Vector3 closedEyes = new Vector3(1, 0, 0);

    void Start ()
    {
        StartCoroutine(WaitToBlink());
    }

    IEnumerator WaitToBlink()
    {
        Debug.Log("Wait to blink started");
        while (true)
        {
            yield return new WaitForSeconds(  Random.Range(minSecondsToBlink,maxSecondsToBlink)  );
            if (blinking != null)
            {
                StopCoroutine(blinking);
            }
            blinking = Blink();

            StartCoroutine(blinking);
        }
    }

    IEnumerator Blink()
    {
        Debug.Log("Blinking");
        float interpolator=0;

        while (interpolator<1)
        {
            // Each phase lasts about millisecondsBlinking. At 60 fps and 250 ms the step is about
            // 0.067, so a phase takes roughly 15 frames. Lerp starts from the current scale each
            // frame, so the eye moves faster than linear.
            interpolator += Time.deltaTime * 1000 / millisecondsBlinking;

            foreach (Transform eye in eyes) {
                eye.localScale= Vector3.Lerp(eye.localScale, closedEyes, interpolator);
            }

            yield return null;
        }

        interpolator=0;
        while(interpolator<1)
        {
            interpolator+= Time.deltaTime*1000/millisecondsBlinking;

            foreach (Transform eye in eyes) {
                eye.localScale= Vector3.Lerp(eye.localScale, Vector3.one, interpolator);
            }

            yield return null;
        }
    }
}
