/*
 * Each frame, sends the material a visibility range for its shader, starting half objectSize short
 * of the camera distance and spanning objectSize × percentageVisibility.
 */
using UnityEngine;

public class DistanceFade : MonoBehaviour
{
	private Camera cam;
	private Transform camT;
	private Transform t;

	private MeshRenderer meshRenderer;
	private Material mat;

	public float objectSize;
	private float middleSize;

	[Range(0f, 1f)]
	public float percentageVisibility;

	// Start is called before the first frame update
	void Start()
	{
		cam = Camera.main;
		camT = cam.transform;
		t = transform;

		meshRenderer = GetComponent<MeshRenderer>();
		mat = meshRenderer.material;

		middleSize = objectSize / 2;
	}

	// Update is called once per frame
	void Update()
	{
		// Example: distance 10, objectSize 4, visibility 0.5 give 8 and 10.
		float minVisDistance = Vector3.Distance(camT.position, t.position) - middleSize;

		mat.SetFloat("_MinVisDistance", minVisDistance);
		mat.SetFloat("_MaxVisDistance", minVisDistance + objectSize * percentageVisibility);
	}
}
