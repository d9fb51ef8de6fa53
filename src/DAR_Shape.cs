/*
 * Drags this object with the pointer; pressing disables the noGyro component if present, sets
 * touching3D and hands this transform to CSharpscaling, while releasing restores all three.
 */
using UnityEngine;

public class DAR_Shape : MonoBehaviour
{
    private void OnMouseDown()
    {
        if (K5_GME_DAR.instance.noGyro != null)
        {
            K5_GME_DAR.instance.noGyro.enabled = false;
        }
        K5_GME_DAR.instance.touching3D = true;
        CSharpscaling.ScaleTransform = transform;
    }

    private void OnMouseUp()
    {
        if (K5_GME_DAR.instance.noGyro != null)
        {
            K5_GME_DAR.instance.noGyro.enabled = true;
        }
        K5_GME_DAR.instance.touching3D = false;
        CSharpscaling.ScaleTransform = null;
    }

    private void OnMouseDrag()
    {

        // Keeps the object's current screen depth, so dragging moves it only across the screen at
        // an unchanged camera distance.
        float dist = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;

        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, dist));                
    }
}
