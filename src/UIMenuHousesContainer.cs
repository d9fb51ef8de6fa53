/*
 * Slides one hub house toward the viewer and back. MoveToFront remembers the local position and
 * sets a target with the same x, y of -0.5 and z of 5. Update then steps toward that target each
 * frame until it is reached, and MoveToBack sends the house to the remembered spot. Step sizes are
 * fixed once in Start from that frame's deltaTime.
 */
using UnityEngine;

public class UIMenuHousesContainer : MonoBehaviour {

	public UIMenuHousesCircle circle;

	float speedFront 	= 10f;
	float speedBack 	= 15f;
	Vector3 vectorToFront;
	float stepToFront;
	float stepToBack;
	public bool inFront;

	public GameObject padlock;

	Vector3 lastPosition;

	bool goFront;
	bool goBack;

	// Use this for initialization
	void Start () {
		lastPosition = transform.localPosition;
		stepToFront = speedFront * Time.deltaTime;
		stepToBack = speedBack * Time.deltaTime;
	}
	
	// Update is called once per frame
	void Update () {

		if (goFront)
		{
			if (transform.localPosition!=vectorToFront)
			{
				transform.position = Vector3.MoveTowards (transform.position, vectorToFront, stepToFront);
			}
			else
			{
				goFront = false;
			}
		}

		if (goBack)
		{
			if (transform.localPosition!=lastPosition)
			{
				transform.position = Vector3.MoveTowards (transform.position, lastPosition, stepToFront);
			}
			else
			{
				goBack = false;
			}
		}
	}

	public void MoveToFront()
	{
		lastPosition = transform.localPosition;
		vectorToFront = new Vector3(lastPosition.x,-.5f,5f);
		goFront = true;
		goBack = false;
		inFront = true;
	}

	public void MoveToBack()
	{
		// A house whose remembered position is the origin does not start moving back.
		if (lastPosition!=Vector3.zero)
		{
			goFront = false;
			goBack = true;
			inFront = false;
		}
	}

}
