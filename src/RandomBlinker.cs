/*
 * Fires the animator's "blink" trigger after random waits, using intervalRange.x as the minimum
 * and y as the maximum.
 */
using UnityEngine;

public class RandomBlinker : MonoBehaviour
{

	public Animator animator;
	public Vector2 intervalRange = new Vector2(1.5f, 4);

	float wait;

	void Start ()
	{
        wait = Random.Range(intervalRange.x, intervalRange.y);
	}
	
	void Update ()
	{
	    wait -= Time.deltaTime;

	    if (wait < 0)
	    {
	        wait = Random.Range(intervalRange.x, intervalRange.y);
	        animator.SetTrigger("blink");
	    }
	}
}
