// Stand-in for the engine's Light, LayerMask, GL, Graphics, BoundingSphere, GraphicsBuffer and WebCamTexture: state only, nothing draws.
using System;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // Layer names as a blank project has them; user layers get no names.
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < Names.Length; i++) if (Names[i].Length > 0 && Names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < Names.Length ? Names[layer] : "";
    }

    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public class GraphicsBuffer : IDisposable
    {
        public void Dispose() { }
    }

    public static class GL
    {
        public const int LINES = 1;

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadIdentity() { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) { }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    // No camera devices on this machine.
    public class WebCamTexture : Texture
    {
        public WebCamTexture() { }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            width = requestedWidth;
            height = requestedHeight;
        }

        public static WebCamDevice[] devices => new WebCamDevice[0];
        public bool isPlaying { get; private set; }
        public bool videoVerticallyMirrored => false;
        public int videoRotationAngle => 0;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
