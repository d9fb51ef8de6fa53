/*
 * Lets the player drag a 3D object with the mouse onto a target box collider, lifting it toward
 * the camera while it is held and placing it on the target's bottom face when the cursor reaches
 * the target. Update keeps a resting point P and moves it by mouse motion projected onto a plane
 * facing the camera. Each frame it sets the drawn position to P, pulled toward the camera by a
 * lift factor between 0 and 1. OnMouseDown starts a drag only when rightOption is true and
 * otherwise raises onError. OnMouseUp before the target is reached puts P back where the drag
 * began and raises onError.
 */
using UnityEngine;
using System;

public class DragToArea : MonoBehaviour
{
    bool dragging;
    Vector3 lastMousePosition;
    Vector3 initPos;
    float toOffset;
    Vector3 lastPos;

    public Action onComplete;
    public Action onError;

    public BoxCollider target;

    /// <summary>
    /// Used only as the radius of the yellow editor gizmo; dragging is not bounded by it.
    /// </summary>
    public float limit = 1;

    public float nearOffset = 1;

    /// <summary>
    /// Rate of the lift factor per second: with 2, the object rises fully toward the camera in 0.5
    /// s and settles back in the same time.
    /// </summary>
    public float offsetVelocity = 1;

    public bool rightOption = true;

    public bool center;

    public AudioSource grabSound;

    public AudioSource putSound;

    /// <summary>
    /// Adds a child named "outline" under each mesh and skinned mesh renderer in the hierarchy,
    /// drawing the same mesh with outlineMaterial. Parenting with worldPositionStays false gives
    /// the child its parent's transform, so it overlaps the source.
    /// </summary>
    public void CreateOutlines(Material outlineMaterial)
    {
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < meshRenderers.Length; i++)
        {
            MeshRenderer meshRenderer = meshRenderers[i];
            GameObject outlineObject = new GameObject("outline");
            outlineObject.transform.SetParent(meshRenderer.transform, false);
            var filter = outlineObject.AddComponent<MeshFilter>();
            var renderer = outlineObject.AddComponent<MeshRenderer>();
            filter.mesh = meshRenderer.GetComponent<MeshFilter>().mesh;
            renderer.material = outlineMaterial;

            // One slot per source material, so every submesh is drawn with the outline material.
            Material[] materials = new Material[meshRenderer.materials.Length];
            for (int j = 0; j < meshRenderer.materials.Length; j++)
            {
                materials[j] = outlineMaterial;
            }

            renderer.materials = materials;
        }

        for (int i = 0; i < skinnedMeshRenderers.Length; i++)
        {
            SkinnedMeshRenderer meshRenderer = skinnedMeshRenderers[i];
            GameObject outlineObject = new GameObject("outline");
            outlineObject.transform.SetParent(meshRenderer.transform, false);
            var filter = outlineObject.AddComponent<MeshFilter>();
            var renderer = outlineObject.AddComponent<MeshRenderer>();
            // Skinned renderers have no MeshFilter, so their shared mesh is used; a plain
            // MeshRenderer draws it without skinning.
            filter.mesh = meshRenderer.sharedMesh;
            renderer.material = outlineMaterial;

            Material[] materials = new Material[meshRenderer.materials.Length];
            for (int j = 0; j < meshRenderer.materials.Length; j++)
            {
                materials[j] = outlineMaterial;
            }

            renderer.materials = materials;
        }
    }
    /// <summary>
    /// Offset from this object's position to the bottom centre of its own BoxCollider, captured at
    /// mouse down and applied when the drop is placed.
    /// </summary>
    private Vector3 downOffset;
    /// <summary>
    /// Lift factor between 0 and 1 that scales how far toward the camera the object is drawn from
    /// P.
    /// </summary>
    private float approch;
    void Start()
    {
        initPos = transform.position;
        P = initPos;
    }

    /// <summary>
    /// Copies the current transform position into P; Update rebuilds transform.position from P each
    /// frame, so an object moved from outside would otherwise jump back.
    /// </summary>
    public void ResetPos()
    {
        P = transform.position;
    }

    Vector3 P;

    bool clicked;

    internal Action onObjectGrab;

    private void Update()
    {
        Camera cam = Camera.main;

        // onObjectGrab fires once per lift, on the frame Mathf.Min brings approch to exactly 1;
        // later frames skip this branch because approch is no longer below 1.
        if ((clicked) && approch < 1)
        {
            approch = Mathf.Min(1, approch + Time.deltaTime * offsetVelocity);
            if(approch == 1 && onObjectGrab != null)
            {
                onObjectGrab();
            }
        }
        else if (!clicked && approch > 0)
        {
            approch = Mathf.Max(0, approch - Time.deltaTime * offsetVelocity);
        }

        if (dragging)
        {

            Ray mouseRay = cam.ScreenPointToRay(Input.mousePosition);

            Vector3 camt = cam.transform.forward;

            // Intersects the mouse ray with the plane through P perpendicular to the camera's
            // forward, giving the cursor's point at the object's depth.
            Vector3 mousePosition = mouseRay.origin - mouseRay.direction * (Vector3.Dot(mouseRay.origin - P, camt) / Vector3.Dot(mouseRay.direction, camt));

            Vector3 d = mousePosition - lastMousePosition;

            // Strips motion along the camera forward so P only slides parallel to the view; the
            // first delta is measured from a point projected through transform.position, which can
            // lie off this plane.
            d -= camt * Vector3.Dot(camt, d);

            P += d;

            lastMousePosition = mousePosition;

            RaycastHit hit;

            // Arrival is tested with the mouse ray against the target, not with the object's own
            // collider.
            if (target.Raycast(mouseRay, out hit, Mathf.Infinity))
            {
                dragging = false;
                ReleaseGrab();

                // In the target's local space, y goes to the box's bottom face and x and z either
                // snap to its centre or are clamped to the middle half: with center.x 0 and size.x
                // 2, a local x of 0.8 becomes 0.5.
                Vector3 finalPos = target.transform.worldToLocalMatrix.MultiplyPoint(P - downOffset);
                finalPos.y = target.center.y - target.size.y * 0.5f;

                if (center)
                {
                    finalPos.x = target.center.x;
                    finalPos.z = target.center.z;
                }
                else
                {
                    finalPos.x = Mathf.Clamp(finalPos.x, target.center.x - target.size.x * .25f, target.center.x + target.size.x * .25f);
                    finalPos.z = Mathf.Clamp(finalPos.z, target.center.z - target.size.z * .25f, target.center.z + target.size.z * .25f);
                }

                P = target.transform.localToWorldMatrix.MultiplyPoint(finalPos) - downOffset;
                if (onComplete != null)
                {
                    Debug.Log(" - Correct");
                    onComplete();
                }
            }
        }

        // With nearOffset 1 and approch 0.5, the object is drawn 0.5 units from P toward the
        // camera.
        transform.position = P + (cam.transform.position - P).normalized * approch * nearOffset;
    }

    void OnMouseDown()
    {
        // Set before the rightOption check, so a wrong object still lifts and plays the grab sound
        // before onError is raised.
        clicked = true;

        if (grabSound != null)
            grabSound.Play();

        if (!rightOption)
        {
            if (onError != null)
            {
                onError();
            }
            return;
        }
        Camera cam = Camera.main;

        Ray mouseRay = cam.ScreenPointToRay(Input.mousePosition);

        Vector3 camt = cam.transform.forward;

        Vector3 mousePosition = mouseRay.origin - mouseRay.direction *
            (Vector3.Dot(mouseRay.origin - transform.position, camt)
            / Vector3.Dot(mouseRay.direction, camt));
        lastMousePosition = mousePosition;
        dragging = true;
        // lastPos records where the drag started, so OnMouseUp can return P there if the target is
        // never reached.
        toOffset = nearOffset;
        lastPos = P;
        RaycastHit hit;
        GetComponent<Collider>().Raycast(new Ray(transform.position + Vector3.up * 1000, -Vector3.up), out hit, Mathf.Infinity);

        // Needs a BoxCollider on the same GameObject; without one GetComponent returns null and
        // the next line throws.
        var box = GetComponent<BoxCollider>();
        downOffset = transform.localToWorldMatrix.MultiplyPoint(box.center + Vector3.down * box.size.y * 0.5f) - transform.position;
    }
    
    void OnMouseUp()
    {
        // Also runs after a wrong-option click, which sets clicked without starting a drag.
        if (clicked)
        {
            ReleaseGrab();
        }

        // Still dragging means the mouse ray never hit the target, so the release counts as wrong.
        if (dragging)
        {
            P = lastPos;
            if (onError != null)
            {
                Debug.Log(" - Wrong");
                onError();
            }
        }

        dragging = false;
    }

    void ReleaseGrab()
    {
        if (putSound != null)
            putSound.Play();
        clicked = false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, limit);
    }
}
