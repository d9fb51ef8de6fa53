/*
 * Draws one numbered dot of the current shape: it stores its number and joined flag, turns to face
 * the main camera every frame, and recolors itself from the activity's colors when the controller
 * marks it dragged, normal, connected or in error; its size is fixed at four times the activity's
 * lineWidth.
 */
using UnityEngine;

public class MFG_NumberSphere : MonoBehaviour
{
    TextMesh textMesh;

    /// <summary>
    /// 1-based position in the shape's dot order, set by SetSphere.
    /// </summary>
    public int num;


    public bool joined;

    MeshRenderer mesh;

    Vector3 initScale;

    void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        textMesh = transform.GetChild(0).GetComponent<TextMesh>();
        transform.localScale = Vector3.one * K6_MLV_MFG.instance.lineWidth * 4;
        initScale = transform.localScale;
    }

    public void SetSphere(Vector3 pos, int number)
    {
        transform.position = pos;
        textMesh.text = number.ToString();
        num = number;

        mesh.material.color = K6_MLV_MFG.instance.dotIncomplete;
    }

    public void SetDragged()
    {
        mesh.material.color = K6_MLV_MFG.instance.dotDrag;
    }

    /// <summary>
    /// Joined spheres keep their connected color and scale.
    /// </summary>
    public void SetNormalized()
    {
        if (joined)
            return;

        mesh.material.color = K6_MLV_MFG.instance.dotIncomplete;
        transform.localScale = initScale;
    }

    public void SetConnected()
    {
        mesh.material.color = K6_MLV_MFG.instance.dotComplete;
        transform.localScale = initScale;
    }

    public void SetError()
    {
        mesh.material.color = K6_MLV_MFG.instance.dotError;
    }

    void Update()
    {
        transform.LookAt(Camera.main.transform.position);
    }
}
