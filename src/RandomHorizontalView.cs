/*
 * Mirrors the object on x with about even odds and resets the other scale axes to one.
 */
using UnityEngine;

public class RandomHorizontalView : MonoBehaviour
{
    void Start ()
    {
	    transform.localScale= new Vector3(Random.Range(0f,1f) > 0.5 ? 1 : -1, 1f,1f);
	}
	
	
}
