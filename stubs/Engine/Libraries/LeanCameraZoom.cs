// Stands in for Lean Touch's LeanCameraZoom: the camera's zoom (orthographic size or field of view), kept within its range.
namespace Lean.Touch
{
    public class LeanCameraZoom : UnityEngine.MonoBehaviour
    {
        public float Zoom = 50f;
        public float ZoomMin = 10f;
        public float ZoomMax = 60f;

        void LateUpdate()
        {
            Zoom = UnityEngine.Mathf.Clamp(Zoom, ZoomMin, ZoomMax);
            var camera = GetComponent<UnityEngine.Camera>();
            if (camera == null) return;
            if (camera.orthographic) camera.orthographicSize = Zoom;
            else camera.fieldOfView = Zoom;
        }
    }
}
