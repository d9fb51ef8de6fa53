/*
 * Static helpers for randomness, angles, spline interpolation and fitting a transform, plus a
 * separate mesh-size helper. RandomSequenceGenerator draws from RandomPermut, so every value in
 * its range comes once before a new random order starts. LerpAngle builds on AngleDiff, which
 * builds on FixAngle. All the random helpers use UnityEngine.Random and follow its seed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MathUtils {
	
	/// <summary>
	/// Yields the integers from start to end inclusive in shuffled rounds. SetLimits discards any
	/// round in progress. Without SetLimits both limits are zero and every call returns 0. For
	/// example, limits 3..5 give a permutation of 0..2 shifted up by 3.
	/// </summary>
	public class RandomSequenceGenerator {
		int s, e;
		int[] perm = null;
		int permi;
		
		public void SetLimits(int start, int end)
		{
			s = start; e = end;
			perm = null;
			permi = 0;
		}
		
		public int GetNext()
		{
			if (perm == null || permi >= perm.Length)
			{
				// A fresh permutation is made only when the last one is used up, so values repeat
				// only across rounds.
				perm = MathUtils.RandomPermut(e - s + 1);
				permi = 0;
			}
			return perm[permi++] + s;
		}
	}

	/// <summary>
	/// Evaluates the Catmull-Rom segment between p2 and p3, with p1 and p4 as neighbours. s=0
	/// leaves 2*p2*0.5 = p2, and s=1 leaves 2*p3*0.5 = p3.
	/// </summary>
	public static Vector3 CatmullRom3D(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float s)      
	{
		float a = s * s;
       	float b = a * s;
       	return(
	     (-1 * b + 2 * a - s) * p1 +
	     ( 3 * b -  5 * a + 2) * p2 +
	     (-3 * b + 4 * a + s) * p3 +
    	 ( 1 * b -     a    ) * p4) * 0.5f;
	}

	public static void Swap<T> (ref T a, ref T b) { T t = a; a = b; b = t; }

	public static Vector3 RandomVector3() {
		return new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
	}

	/// <summary>
	/// Shifts an angle in degrees by one turn into [-180, 180]. It adjusts once, so inputs must lie
	/// within (-540, 540). For example, 270 becomes -90.
	/// </summary>
	public static float FixAngle(float x)
	{
		if (x > 180.0f) x = -360.0f + x;
		if (x < -180.0f) x = 360.0f + x;
		return x;
	}

	/// <summary>
	/// Signed shortest turn from a to b. For example, a=170 and b=-170 give -340, which is fixed to
	/// 20.
	/// </summary>
	public static float AngleDiff(float a, float b)
	{
		return FixAngle(b - a);
	}

	/// <summary>
	/// Returns 0..n-1 reordered by n random pairwise swaps. n=0 gives an empty array.
	/// </summary>
	public static int[] RandomPermut(int n) {
		int[] a = new int[n];
		for (int i = 0; i < n; ++i) a[i] = i;
		for (int i = 0; i < n; ++i) {
			int j = Random.Range(0, n);
			int k = Random.Range(0, n);
			int b = a[j];
			a[j] = a[k];
			a[k] = b;
		}
		return a;
	}

	public static T PeekRandom<T> (T[] v) {
		return v[Random.Range(0, v.Length)];
	}
	
	/// <summary>
	/// Takes the first subn entries of a full permutation, giving subn distinct values below n.
	/// subn must not exceed n.
	/// </summary>
	public static int[] RandomPermut(int n, int subn) {
		int[] a = new int[subn];
		int[] p = RandomPermut(n);
		System.Array.Copy(p, a, subn);
		return a;
	}

	/// <summary>
	/// Steps from a along the shortest turn toward b, and the result is not wrapped. For example,
	/// 350 to 10 at t=0.5 gives 350 + 20*0.5 = 360.
	/// </summary>
	public static float LerpAngle(float a, float b, float t)
	{
		return a + AngleDiff(a, b) * t;
	}
	
	/// <summary>
	/// Same pairwise-swap scheme as RandomPermut, applied in place.
	/// </summary>
	public static void Shuffle<T>(T[] v) {
		for (int i = 0; i < v.Length; ++i) {
			int j = Random.Range(0, v.Length);
			int k = Random.Range(0, v.Length);
			T tmp = v[j];
			v[j] = v[k];
			v[k] = tmp;
		}
	}


	public static void Shuffle<T> (List<T> v) {
        for (int i = 0; i < v.Count; ++i) {
            int j = Random.Range(0, v.Count);
            int k = Random.Range(0, v.Count);
            T tmp = v[j];
            v[j] = v[k];
            v[k] = tmp;
        }
    }

	/// <summary>
	/// Rotates the transform about the world axis perpendicular to its rotated source direction and
	/// target, bringing them closer by at most maxRot degrees. The cosine is clamped to keep Acos
	/// finite. The angle is right only for a unit-length target. When the directions are parallel
	/// the cross product is near zero and no rotation happens.
	/// </summary>
	public static void AlignAxis(Transform transform, Vector3 source, Vector3 target, float maxRot)
	{
		var worldDir = transform.localToWorldMatrix.MultiplyVector(source).normalized;
		var axis = Vector3.Cross (worldDir, target);
		var cos = Vector3.Dot (worldDir, target);
		var angle = Mathf.Min(maxRot, Mathf.Acos(Mathf.Clamp(cos,-0.99999f,0.99999f))*180/Mathf.PI);
		if( axis.sqrMagnitude > 1e-11f){
			transform.Rotate(axis.normalized, angle,Space.World);
		}
	}

	/// <summary>
	/// Centres o on its parent and scales it so the half-diagonal of its combined renderer bounds
	/// equals objectSize. It then shifts o so the bounds centre lands on the parent position. This
	/// needs a parent and at least one renderer, since otherwise extents are zero. For example,
	/// extents magnitude 0.6 with objectSize 0.3 halves the scale.
	/// </summary>
	public static void FixObjectIntoSphere(GameObject o, float objectSize = 0.3f) {
		o.transform.localPosition = Vector3.zero;
		Bounds bounds = new Bounds();
		bool boundsAssigned = false;
		foreach (var r in o.GetComponentsInChildren<Renderer>(true)) {
			if (!boundsAssigned) {
				bounds = r.bounds;
				boundsAssigned = true;
			} else {
				bounds.Encapsulate(r.bounds);
			}
		}

		float scale = objectSize / bounds.extents.magnitude;
		o.transform.localScale *= scale;
		o.transform.position -= (bounds.center - o.transform.parent.transform.position) * scale;

	}
}


public class MeshSize{
	/// <summary>
	/// Returns the x and y spans of the union of world-space bounds of the MeshRenderers on meshObj
	/// and its children. The min and max values start at zero before any renderer is read.
	/// </summary>
	public static float[] GetMeshSize(GameObject meshObj){
		float[] coordenates = new float[2];
		float minX = 0;
		float maxX = 0;
		float minY = 0;
		float maxY = 0;

		MeshRenderer meshRenderer = meshObj.GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			minX = meshRenderer.bounds.min.x;
			maxX = meshRenderer.bounds.max.x;
			minY = meshRenderer.bounds.min.y;
			maxY = meshRenderer.bounds.max.y;
		}

		MeshRenderer[] meshRenderers = meshObj.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer child in meshRenderers)
		{
			if (child.bounds.min.x < minX) minX = child.bounds.min.x;
			if (child.bounds.max.x > maxX) maxX = child.bounds.max.x;
			if (child.bounds.min.y < minY) minY = child.bounds.min.y;
			if (child.bounds.max.y > maxY) maxY = child.bounds.max.y;
		}

		coordenates[0] = maxX - minX;
		coordenates[1] = maxY - minY;
		return coordenates;
	}
}
