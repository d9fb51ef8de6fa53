using UnityEngine;

[ExecuteInEditMode]
public class CameraOrthographicSizes : MonoBehaviour
{
    public float[] sizes;
    public int sizeIndex;
    public Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        UpdateSize();
    }

    void UpdateSize() {
        // Applied only at Start; sizeIndex must lie within sizes.
        cam.orthographicSize = sizes[sizeIndex];
    }
}
