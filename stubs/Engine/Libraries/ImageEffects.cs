// Stands in for the Standard Assets image effects GlobalFog and DepthOfField: their settings, with nothing drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : UnityEngine.MonoBehaviour
    {
        public float height = 1f;
        public float heightDensity = 2f;
    }

    public class DepthOfField : UnityEngine.MonoBehaviour
    {
        public float aperture = 0.5f;
    }
}
