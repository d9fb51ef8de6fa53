/*
 * Fires the blink trigger at random intervals of 2 to 7 seconds; the first blink comes on the
 * first frame.
 */
using UnityEngine;

public class CompanionEyesBlink : MonoBehaviour
{
    Animator animator;
    public string blink_eyes_trigger = "blink_eyes";
    float interval;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        interval -= Time.deltaTime;
        if (interval < 0)
        {
            interval = Random.Range(2f, 7f);
            animator.SetTrigger(blink_eyes_trigger);
        }
    }
}
