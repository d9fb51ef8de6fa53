using UnityEngine;

public class RigidbodyFloat : MonoBehaviour
{
	private Rigidbody rb;
	public Transform sea;
	public float force = 2000f;

	// Use this for initialization
	void Start()
	{
		rb = GetComponent<Rigidbody>();
	}

	void FixedUpdate()
	{
		Vector3 actionPoint = rb.centerOfMass + transform.position;
		if (actionPoint.y < sea.position.y)
		{
			// Push grows linearly with depth: 0.5 units below the sea gives 1000 upward.
			rb.AddForce(Vector3.up * (sea.position.y - actionPoint.y) * force);
		}
	}

	// Update is called once per frame
	void Update()
	{
	}


}
