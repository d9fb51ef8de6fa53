// Stand-in for the engine's UnityEngine.Rendering enums that the game sets on renderers and materials, and for RenderSettings.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}

namespace UnityEngine
{
    // The scene's lighting settings; nothing is lit, the values are kept.
    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1f;
    }
}
