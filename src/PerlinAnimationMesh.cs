using UnityEngine;

public class PerlinAnimationMesh : MonoBehaviour
{
	Mesh mesh;
	Mesh meshInitial;
	Vector3[] initialVertices;

	public float perlinScale = 4.56f;
	public float waveSpeed = 1.0f;
	public float waveHeight = 2f;

	public bool verticalDistort;
	public bool horizontalDistort = true;

	int noiseSeed;
	// Start is called before the first frame update
	void Start()
	{
		// Keeps the starting vertices so each frame offsets from the rest shape and drift does not
		// build up.
		meshInitial = GetComponent<MeshFilter>().mesh;
		initialVertices = meshInitial.vertices;
		// A random seed shifts the noise sample so several copies ripple out of step.
		noiseSeed = Random.Range(0, 10000);
	}

	// Update is called once per frame
	void Update()
	{
		AnimateMesh();
	}

	void AnimateMesh()
	{
		if (!mesh)
		{
			mesh = GetComponent<MeshFilter>().mesh;
		}

		Vector3[] vertices = mesh.vertices;

		for (int i = 0; i < vertices.Length; i++)
		{
			// Calculate the new y position
			float x = vertices[i].x * perlinScale + Time.timeSinceLevelLoad * waveSpeed;
			float y = vertices[i].y * perlinScale + Time.timeSinceLevelLoad * waveSpeed;
			// Set the new vertex position
			if (horizontalDistort)
			{
				// PerlinNoise returns roughly 0 to 1; subtracting 0.5 centres it. With waveHeight
				// 2 the offset is about -1 to +1.
				vertices[i].z = initialVertices[i].z + (Mathf.PerlinNoise(x + noiseSeed, y + noiseSeed) - 0.5f) * waveHeight;
			}
			if (verticalDistort)
			{
				// When vertical distortion is on, the y written here changes the sample point on
				// the next frame.
				vertices[i].y = initialVertices[i].y + (Mathf.PerlinNoise(x + noiseSeed, y + noiseSeed) - 0.5f) * waveHeight;
			}
		}

		// Assign the modified vertices back to the mesh
		mesh.vertices = vertices;
	}
}
