/*
 * A draggable 3D piece for a completion activity whose settings come from the parent
 * DynamicCompletion. On mouse down the piece follows the cursor on a camera-facing plane. On
 * release it snaps into place with a right-colour flash and sound if it is within tolerance of its
 * starting local position. Otherwise it eases back to where it was picked up. Init must run before
 * Update or the mouse handlers, because they use the renderer arrays that Init fills.
 */
using UnityEngine;

public class DynamicCompletionPiece : MonoBehaviour
{
	Vector3 piecePos, pieceScale, initialPosition, initialScale;
	Quaternion initialRotation;
	float showingRight;
	Vector3 lastMousePosition;
	DynamicCompletion dynamic;
	MeshRenderer[] renderers;
	Material[] originalMaterials;

	[HideInInspector]
	public bool inPlace;
	bool dragging;
	float returning;

	void Start()
	{
		dynamic = GetComponentInParent<DynamicCompletion>();
	}

	// Update is called once per frame
	void Update()
	{
		// Counts down the right-answer flash, then puts each renderer's own material back.
		if (showingRight > 0)
		{
			showingRight -= Time.deltaTime;
			if (showingRight <= 0)
			{
				for (int i = 0; i < renderers.Length; i++)
				{
					renderers[i].material = originalMaterials[i];
				}
			}
		}
		if (returning > 0)
		{
			returning -= Time.deltaTime;
			if (returning < 0)
				returning = 0;
			// Each frame moves the piece from its current position toward piecePos, keeping a
			// fraction equal to the remaining time; at returning 0.5 it lands halfway.
			transform.position = Vector3.Lerp(piecePos, transform.position, returning);

			// Snaps home early once within tolerance, then restores the pre-drag scale and layer.
			if (returning == 0 || (transform.position - piecePos).magnitude <= dynamic.tolerance)
			{
				transform.position = piecePos;
				returning = 0;

				transform.localScale = pieceScale;

				foreach(MeshRenderer r in renderers){
					r.gameObject.layer = 0;
				}
			}
		}
		if (dragging)
		{
			Camera c = Camera.main;
			Ray r = c.ScreenPointToRay(Input.mousePosition);
			Vector3 normal = c.transform.forward;
			// Intersects the mouse ray with the plane through the piece facing the camera; only
			// the change since last frame is applied, so the grab offset is kept.
			Vector3 current = r.origin - r.direction * (Vector3.Dot(r.origin - transform.position, normal) / Vector3.Dot(r.direction, normal));
			transform.position += (current - lastMousePosition);
			lastMousePosition = current;
		}
	}
	private void OnMouseDown()
	{
		// Placed pieces and pieces still easing back ignore clicks.
		if (inPlace || returning > 0)
			return;

		Camera c = Camera.main;
		Ray r = c.ScreenPointToRay(Input.mousePosition);
		Vector3 normal = c.transform.forward;

		Vector3 cp = r.origin - r.direction * (Vector3.Dot(r.origin - transform.position, normal) / Vector3.Dot(r.direction, normal));
		lastMousePosition = cp;
		dragging = true;
		// Stores the pickup position and scale, because a failed drop returns the piece there.
		piecePos = transform.position;
		pieceScale = transform.localScale;
		transform.localScale = initialScale;
		foreach (MeshRenderer r2 in renderers)
		{
			r2.gameObject.layer = dynamic.overLayer;
		}
	}

	private void OnMouseExit()
	{
	}

	private void OnMouseUp()
	{
		dragging = false;
		// Checks against the local position recorded by Init, so only the home spot counts as
		// correct.
		if ((transform.localPosition - initialPosition).magnitude < dynamic.tolerance)
		{
			inPlace = true;

			transform.localPosition = initialPosition;
			showingRight = dynamic.greenFlashTime;
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].material = dynamic.materialRight;
			}
			dynamic.rightAudio.Play();

			foreach (MeshRenderer r in renderers)
			{
				r.gameObject.layer = 0;
			}

		}
		else
		{
			// Starts a return that takes at most one second, driven by Update.
			returning = 1;
		}
	}

	/// <summary>
	/// Records the home transform and caches each renderer's material so the flash can be undone.
	/// </summary>
	public void Init()
	{
		initialPosition = transform.localPosition;
		initialRotation = transform.localRotation;
		initialScale = transform.localScale;
		renderers = GetComponentsInChildren<MeshRenderer>();
		originalMaterials = new Material[renderers.Length];
		for (int i = 0; i < renderers.Length; i++)
		{
			originalMaterials[i] = renderers[i].material;
		}
	}

	/// <summary>
	/// Maps the eight corners of each child mesh's local bounds into world space and encloses them
	/// all; with no meshes it returns an empty bounds at the origin.
	/// </summary>
	public Bounds ComputeBounds()
	{
		Bounds ret = new Bounds();
		bool start = false;

		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();

		Vector3[] corners = new Vector3[]{
			new Vector3(-1,-1,-1),
			new Vector3(1,-1,-1),
			new Vector3(1,1,-1),
			new Vector3(-1,1,-1),
			new Vector3(-1,-1,1),
			new Vector3(1,-1,1),
			new Vector3(1,1,1),
			new Vector3(-1,1,1)};

		foreach (MeshFilter mf in filters)
		{
			Bounds b = mf.sharedMesh.bounds;

			foreach (Vector3 p in corners)
			{
				Vector3 local = new Vector3(p.x * b.extents.x, p.y * b.extents.y, p.z * b.extents.z) + b.center;
				local = mf.transform.localToWorldMatrix.MultiplyPoint(local);

				if (!start)
				{
					ret = new Bounds(local, Vector3.zero);
					start = true;
				}
				else
				{
					ret.Encapsulate(local);
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// For each mesh, adds its bounds reach from its own pivot, scaled relative to this object, to
	/// that pivot's local distance from here; the largest is converted to world size using only the
	/// x scale.
	/// </summary>
	public float ComputeRadius()
	{
		float ret = 0;

		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();

		foreach (MeshFilter mf in filters)
		{
			float r = (mf.sharedMesh.bounds.extents.magnitude + mf.sharedMesh.bounds.center.magnitude) * (mf.transform.lossyScale.x / transform.lossyScale.x) + transform.worldToLocalMatrix.MultiplyPoint(mf.transform.position).magnitude;
			ret = Mathf.Max(ret, r);
		}

		ret *= transform.lossyScale.x;
		return ret;
	}


	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, ComputeRadius());
		Gizmos.color = Color.red;
		Bounds b = ComputeBounds();
		Gizmos.DrawWireCube(b.center, b.extents * 2);
	}
}
