/*
 * Places the arrow at A, aims it at B using the direction to the camera as its up hint, and sets
 * blend shape 0 of the target mesh to the A–B distance times scale plus offset.
 */
using UnityEngine;

public class Arrow25D : MonoBehaviour
{

    public float scale = 1.0f;
    public SkinnedMeshRenderer target;
    public float offset;

    public void SetPoints(Vector3 A, Vector3 B, float fac = 1.0f, Transform cam = null)
    {
        if (cam == null)
            cam = Camera.main.transform;
        
        // A fac below 1 pulls both ends toward the midpoint; for example, A=0, B=4 and fac 0.5
        // give A=1, B=3.
        if (fac < 1f)
        {
            Vector3 _c = (A + B) * 0.5f;
            A = (A - _c) * fac + _c;
            B = (B - _c) * fac + _c;
        }

        transform.position = A;
        transform.LookAt(B, (cam.transform.position - transform.position).normalized);
        transform.localScale = new Vector3(1f, 1f, 1f);

        float m = (A - B).magnitude;

        target.SetBlendShapeWeight(0, m*scale + offset);
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
