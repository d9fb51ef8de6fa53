using UnityEngine;

/// <summary>
/// Loops audio while the target is within mindis and stops it outside.
/// </summary>
public class NearSound : MonoBehaviour
{
	public Transform target;
	public float mindis;
	public AudioSource audio;
	// Use this for initialization
	void Start ()
	{
		if(target == null)
			target = GameObject.FindGameObjectWithTag("COMPANION").transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Squared distances avoid a square root; mindis 2 compares against 4.
		if((target.position - this.transform.position).sqrMagnitude < mindis*mindis)
		{
			if(!audio.isPlaying)
				audio.Play();
				
		}
		else
		{
			if(audio.isPlaying)
				audio.Stop();
		}
	}
}
