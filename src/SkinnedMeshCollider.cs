using UnityEngine;

public class SkinnedMeshCollider : MonoBehaviour {
	private SkinnedMeshRenderer meshRenderer;
	private MeshCollider col;
	private Mesh bakedMesh;

	void Awake () {
		meshRenderer = GetComponent<SkinnedMeshRenderer>();
		col = GetComponent<MeshCollider>();
		UpdateCollider();
	}

	/// <summary>
	/// Bakes the current pose into a fresh mesh; clearing sharedMesh first makes the collider
	/// reload it.
	/// </summary>
	public void UpdateCollider() {
		//Each time the SkinnedMeshRenderer changes, it seems we have to do this to update it:
		Mesh colliderMesh = new Mesh();
		meshRenderer.BakeMesh(colliderMesh);
		col.sharedMesh = null;
		col.sharedMesh = colliderMesh;
		if (bakedMesh != null) Destroy(bakedMesh);
		bakedMesh = colliderMesh;
	}
}
