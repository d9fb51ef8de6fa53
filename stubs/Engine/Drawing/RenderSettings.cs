// Stand-in for the engine's scene lighting settings: plain values, nothing is lit.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static float ambientIntensity = 1f;
    }
}
