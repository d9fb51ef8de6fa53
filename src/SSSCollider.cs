using UnityEngine;

/// <summary>
/// Screen-size sphere collider: keeps the object's trigger sphere and its highlight hl at least min_radius
/// of the half screen height in radius, so small items far away stay touchable.
/// </summary>
public class SSSCollider : MonoBehaviour
{
    public GameObject hl;
    public float min_radius;

    SphereCollider sphere;
    float radius;
    Vector3 hlScale;

    void Start()
    {
        sphere = GetComponent<SphereCollider>();
        radius = sphere.radius;
        hlScale = hl.transform.localScale;
    }

    void LateUpdate()
    {
        Camera cam = Camera.main;
        float distance = Vector3.Distance(cam.transform.position, transform.TransformPoint(sphere.center));
        float needed = min_radius * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float factor = Mathf.Max(1, needed / (radius * transform.lossyScale.x));

        sphere.radius = radius * factor;
        hl.transform.localScale = hlScale * factor;
    }
}
