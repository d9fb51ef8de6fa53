/*
 * Attaches objects as children of this transform on the layer named by
 * DataManager.LAYER_OBJ_ONLY_CAM and remembers the most recent one. DestroyObjectInCamera removes
 * only that remembered object.
 */
using UnityEngine;

public class CameraObject3DLoader : MonoBehaviour
{
    public GameObject lastObjectInCam;
    // Use this for initialization
    void Start()
    {

    }

    public void PutObjectInCamera(GameObject obj)
    {
        obj.layer = LayerMask.NameToLayer(DataManager.LAYER_OBJ_ONLY_CAM);
        // Only the latest object is kept; placing a second one makes the first unreachable through
        // this field.
        lastObjectInCam = obj;
        obj.transform.SetParent(transform, false);
        obj.transform.localPosition = new Vector3(0, 0.98f, 4.16f);
    }

    public void PutObjectInCameraPosition(GameObject obj, Vector3 vec, bool rotate = true)
    {
        obj.layer = LayerMask.NameToLayer(DataManager.LAYER_OBJ_ONLY_CAM);
        // GetComponentsInChildren includes obj itself. Only descendants on layer 0 move to obj's
        // layer; any other layer is kept.
        foreach (Transform item in obj.GetComponentsInChildren<Transform>())
        {
            if(item.gameObject.layer == 0)
                item.gameObject.layer = obj.layer;            
        }
        lastObjectInCam = obj;
        // SetParent with false keeps local values, so the position below is relative to this
        // transform.
        obj.transform.SetParent(transform, false);
        obj.transform.localPosition = vec;
        // Sets the world yaw to 30 degrees less than its value after reparenting and zeroes pitch
        // and roll.
        if(rotate)
            obj.transform.eulerAngles = new Vector3(0,obj.transform.eulerAngles.y  - 30, 0);
    }

    public void DestroyObjectInCamera()
    {
        Destroy(lastObjectInCam);
    }

}
