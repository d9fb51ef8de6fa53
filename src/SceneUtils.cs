/*
 * Static helpers for scene work: pointer picking on a camera-facing plane, material and child
 * lookup by name, world bounds of meshes, axis alignment, delayed calls, and coroutines that tween
 * rotation, position, scale and emission. The coroutines do nothing until a caller passes them to
 * StartCoroutine. They advance once per frame using Time.deltaTime and snap to the exact end value
 * after the loop, so a duration of 0 jumps straight to the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SceneUtils {

    /// <summary>
    /// Returns the first material whose name contains the text; renderer.materials creates
    /// per-renderer instances.
    /// </summary>
    /// <summary>
    /// Where the pointer's ray from the main camera meets the plane facing the camera through worldPos,
    /// as Drag3DSimple.GetWorldPositionOnPlane finds it.
    /// </summary>
    public static Vector3 PointerOnPlane(Vector3 worldPos)
    {
        // The plane faces the camera and passes through worldPos, so a dragged point stays at that
        // depth; the Raycast result is ignored and GetPoint uses whatever distance it set.
        Camera cam = Camera.main;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        float distance;
        new Plane(cam.transform.forward, worldPos).Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    public static Material FindMaterial(Transform root, string name)
    {
        Renderer[] renderers = root.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            // Matching with Contains lets a base name also find the " (Instance)" copies;
            // renderers are searched in GetComponentsInChildren order, root included.
            foreach (var material in renderer.materials)
            {
                if (material.name.Contains(name)) return material;
            }
        }
        return null;
    }

    static IEnumerator ExecDelayed(System.Action fr, float delay)
    {
        yield return new WaitForSeconds(delay);
        fr();
    }

    /// <summary>
    /// Runs fr after delay seconds of scaled time; the coroutine belongs to o, so deactivating or
    /// destroying o cancels it.
    /// </summary>
    public static void ExecDelayed(this MonoBehaviour o, System.Action fr, float delay)
    {
        o.StartCoroutine(ExecDelayed(fr, delay));
    }

	public static IEnumerator RotateObject(GameObject ob, Quaternion target, float dur)
    {
        Quaternion startPos = ob.transform.rotation;
        float t = 0;
        while (t < dur)
        {
            // Interpolates from the rotation captured at the start, not the current one; with dur
            // 0.5, t 0.25 gives the halfway rotation.
            ob.transform.rotation = Quaternion.Lerp(startPos, target, t / dur);
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        ob.transform.rotation = target;
    }

	public static Bounds ComputeBounds(Transform transform)
    {
        //
        // Bounds will calculated from the RenderMeshes, bacause skinnedmeshes could get a wrong initialicing
        // if they are frustrum culled. this could happend if the bones in istalled in the wrong way.
        // in addtion the meshfliter in the corresponding gameobject will have added during design, diffrend to 
        // the skinned one.
        //

        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        // The seed bounds at the transform's position are returned only when no mesh is found; the
        // first corner replaces them, so the root position is not forced into the result.
        bool empty = true;
        MeshFilter[] mfCom = transform.GetComponentsInChildren<MeshFilter>();

        Vector3[] corners = {
            new Vector3(-1, -1, -1), new Vector3(1, -1, -1),
            new Vector3(1, 1, -1),new Vector3(-1, 1, -1),
            new Vector3(-1, -1, 1),  new Vector3(1, -1, 1),
            new Vector3(1, 1, 1),  new Vector3(-1, 1, 1)
        };

        foreach (var mf in mfCom)
        {
            if (mf.sharedMesh == null) continue;
            Bounds bound = mf.sharedMesh.bounds;
            foreach (Vector3 corner in corners)
            {
                // Each of the 8 corners of the mesh's local box is moved into world space, so the
                // result encloses the rotated box as a world axis-aligned box.
                Vector3 nvector = new Vector3(corner.x * bound.extents.x, corner.y * bound.extents.y, corner.z * bound.extents.z) + bound.center;
                nvector = (mf.transform.localToWorldMatrix).MultiplyPoint(nvector);
                if (empty)
                {
                    bounds = new Bounds(nvector, Vector3.zero);
                    empty = false;
                }
                bounds.Encapsulate(nvector);
            }
        }

        SkinnedMeshRenderer[] smec = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var sme in smec)
        {
            Bounds bound = sme.sharedMesh.bounds;
            foreach (Vector3 corner in corners)
            {
                Vector3 nvector = new Vector3(corner.x * bound.extents.x, corner.y * bound.extents.y, corner.z * bound.extents.z) + bound.center;
                nvector = (sme.transform.localToWorldMatrix).MultiplyPoint(nvector);
                if (empty)
                {
                    bounds = new Bounds(nvector, Vector3.zero);
                    empty = false;
                }
                bounds.Encapsulate(nvector);
            }
        }
        return bounds;
    }

    /// <summary>
    /// A depth-first search that checks parent itself first and returns the first exact name match
    /// anywhere below it, or null; unlike Transform.Find with a plain name, it is not limited to
    /// direct children.
    /// </summary>
    public static Transform GetObject(this Transform parent, string name)
    {
        // if we found the object, then return our current
        // transform in the recursion stack
        if (parent.gameObject.name == name)
        {
            return parent;
        }

        // otherwise, recurse on all children
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            Transform o = GetObject(child, name);
            if (o != null)
                return o;
        }

        return null;
    }

    public static Transform Find2(this Transform t, string name)
    {
        return GetObject(t, name);
    }

    public static void AlignAxis(Transform t, Vector3 axis, Vector3 target)
    {
        Vector3 vectorInWorldSpace = t.localToWorldMatrix.MultiplyVector(axis).normalized;
        // The clamp keeps Acos inside its domain when rounding pushes the dot product just past
        // ±1; the angle is converted from radians to degrees for Rotate.
        float dotValue = Mathf.Clamp(Vector3.Dot(vectorInWorldSpace, target), -0.999999f, 0.999999f);
        Vector3 axisInWorldSpace = Vector3.Cross(vectorInWorldSpace, target).normalized;
        t.Rotate(axisInWorldSpace, Mathf.Acos(dotValue) * 180 / Mathf.PI);
    }

	public static IEnumerator MoveObjectQuadratic(GameObject ob, Vector3 control, Vector3 target, float gotoDuration)
	{
		Vector3 startPos = ob.transform.position;
		float t = 0;
		while (t < gotoDuration)
		{
			float k = t / gotoDuration;
			// The nested Lerps trace a quadratic Bézier curve: at k 0.5 the point is 0.25 start +
			// 0.5 control + 0.25 target.
			ob.transform.position = Vector3.Lerp(Vector3.Lerp(startPos, control, k), Vector3.Lerp(control, target, k), k);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		ob.transform.position = target;
	}

	public static IEnumerator ScaleUpDownObject(GameObject ob, float scale, float duration)
	{
		Vector3 startScl = ob.transform.localScale;
		float t = 0;
		while (t < duration)
		{
			// The blend 1 - (2k - 1)^2 is 0 at the start and end and 1 at the midpoint; at k 0.25
			// it is 0.75.
			ob.transform.localScale = Vector3.Lerp(startScl, startScl * scale, 1 - Mathf.Pow(t / duration * 2 - 1, 2));
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		ob.transform.localScale = startScl;
	}

	public static IEnumerator MoveObjectLog(Transform ob, Transform target, float gotoDuration, System.Action onEnd = null)
	{
		float t = 0;
		while (t < gotoDuration)
		{
			t += Time.deltaTime;
			if (t < 1e-6f)
				t += 0.0001f;
			// Lerps toward the target's current position, so a moving target is followed. The
			// factor (e^(2k) - e) / (e^2 - e) is negative below k 0.5, which Lerp clamps to 0, so
			// nothing moves in the first half. At k 0.75 the factor is about 0.38.
			ob.position = Vector3.Lerp(ob.position, target.position, (Mathf.Exp(2 * t / gotoDuration) - Mathf.Exp(1)) / (Mathf.Exp(2) - Mathf.Exp(1)));
			yield return new WaitForEndOfFrame();
		}
		ob.transform.position = target.position;
        if (onEnd != null) onEnd();
	}

    public static IEnumerator MoveObject(Transform ob, Transform A, Transform target, float gotoDuration, System.Action onEnd = null)
    {
        // Places ob on A first, then rereads A and target every frame, so either may move during
        // the tween.
        ob.position = A.position;
        float t = 0;
        while (t < gotoDuration)
        {
            ob.transform.position = Vector3.Lerp(A.position, target.position, t / gotoDuration);
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        ob.transform.position = target.position;
        if (onEnd != null) onEnd();
    }
    
	public static IEnumerator MoveObject(GameObject ob, Vector3 target, float gotoDuration, System.Action onEnd = null)
	{
		Vector3 startPos = ob.transform.position;
		float t = 0;
		while (t < gotoDuration)
		{
			ob.transform.position = Vector3.Lerp(startPos, target, t / gotoDuration);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		ob.transform.position = target;
        if (onEnd != null) onEnd();
	}

	public static IEnumerator MoveObjectLocal(GameObject ob, Vector3 target, float gotoDuration)
	{
		Vector3 startPos = ob.transform.localPosition;
		float t = 0;
		while (t <gotoDuration)
		{
			ob.transform.localPosition = Vector3.Lerp(startPos, target, t / gotoDuration);
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		ob.transform.localPosition = target;
	}

	public static IEnumerator EmissiveHighlight(GameObject ob, Color color, float duration = 1.0f, float tblend = 0.3f) {
        float t = 0;

        Renderer[] renderers = ob.GetComponentsInChildren<Renderer>();

        while (t < tblend)
        {
			foreach (Renderer renderer in renderers)
            {
                // renderer.material gives each renderer its own material copy, so only this
                // object's renderers change; the emission ramps from black to color over tblend.
                renderer.material.SetColor("_EmissionColor", color * t / tblend);
            }
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
		foreach (Renderer renderer in renderers)
		{
			renderer.material.SetColor("_EmissionColor", color);
		}
		yield return new WaitForSeconds (duration);

        // The fade-out counts t back down from where the fade-in stopped, so it also takes about
        // tblend before the colour is set to black.
        while (t > 0)
        {
            foreach (Renderer renderer in renderers)
            {
                renderer.material.SetColor("_EmissionColor", color * t / tblend);
            }
            t -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
		foreach (Renderer renderer in renderers)
		{
			renderer.material.SetColor("_EmissionColor", color * 0);
		}
	}

	public static IEnumerator EmissiveTo(GameObject ob, Color color, float duration = 1.0f) 
    {
        float t = 0;

        Renderer[] renderers = ob.GetComponentsInChildren<Renderer>();

        while (t < duration)
        {
            foreach (Renderer renderer in renderers)
            {
                // Ramps up from black, not from the current emission, over duration.
                renderer.material.SetColor("_EmissionColor", color * t / duration);
            }
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        foreach (Renderer renderer in renderers)
        {
            renderer.material.SetColor("_EmissionColor", color);
        }
    }
}
