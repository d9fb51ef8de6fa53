/*
 * Moves this object around the outline of the target rect's four world corners, with a sideways
 * sine wobble, and eases toward that point each physics step. Start sets a random speed,
 * direction, starting edge and starting point along it. FixedUpdate then moves the point along the
 * edge and wraps to the next corner.
 */
using UnityEngine;

public class Animator2dObjectsRot : MonoBehaviour
{
	public Vector2 velocity = new Vector2(0.1f, 0.3f);
	public float blending = 0.1f;
	Vector3[] cornels = new Vector3[4];
	float vel;
	Canvas canvas;
	public RectTransform rect;
	Vector3 X;
	int idx;
	float t;
	float cl;
	Vector3 V;
	float vt;
	float rt = 1, rl = 1, rf = 2;
	public Vector2 randomForce = new Vector2(0, 1);
	public Vector2 randomLength = new Vector2(1, 2);
	float scale;



	void NextSegment()
	{
		idx = (idx + 1) % cornels.Length;
		// V is the edge from the current corner to the next, and cl is its length; FixedUpdate
		// divides by cl.
		V = cornels[(idx + 1) % cornels.Length] - cornels[idx];
		cl = V.magnitude;
	}

	void Start()
	{
		vel = Random.Range(velocity.x, velocity.y);
		rect.GetWorldCorners(cornels);
		if (Random.value > 0.5f)
		{
			Vector3[] reversedCorners = new Vector3[4];
			for (int i = 0; i < 4; i++)
			{
				reversedCorners[i] = cornels[4 - i - 1];
			}
			cornels = reversedCorners;
		}
		X = transform.position;
		// The diagonal length scales the speed, so larger rects are traversed proportionally
		// faster.
		scale = (cornels[0] - cornels[2]).magnitude;
		idx = Random.Range(0, 4);
		NextSegment();
		t = Random.value;
	}

	private void FixedUpdate()
	{
		// t is the fraction of the current edge covered, so the object moves vel*scale world units
		// per second whatever the edge length.
		t += Time.fixedDeltaTime * vel * scale / cl;
		if (t > 1)
		{
			t = 0;
			NextSegment();
		}

		rt += Time.fixedDeltaTime / rl;
		if (rt > 1)
		{
			rt = 0;
			rl = Random.Range(randomLength.x, randomLength.y);
			rf = Random.Range(randomForce.x, randomForce.y);
		}
		X = cornels[idx] + V * t;
		// (V.y, -V.x) is perpendicular to the edge and as long as it, so the wobble grows with
		// edge length; rf is its amplitude and rl its period in seconds.
		X += new Vector3(V.y, -V.x) * rf * Mathf.Sin(rt * Mathf.PI * 2);

		transform.position = Vector3.Lerp(transform.position, X, blending);
	}

	// Update is called once per frame
	void Update()
	{
	}

}
